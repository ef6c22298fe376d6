// Stand-in for the licence web service (LicensingWeb/WebLicense.asmx) that the registration
// dialog asks for activation through WebLicenseSoapClient. It plays the service as a SOAP 1.1
// server on 127.0.0.1 at the port given on the command line (default 8731) and answers
// ActivateCheck and Activate. It always refuses: both answer a refusal text, never an empty
// result and never a key. Any other call gets a SOAP fault.
// Runs until it is stopped.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace LicenseService
{
    class LicenseService
    {
        static readonly XNamespace mSoap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace mService = "http://tempuri.org/";

        static void Main(string[] args)
        {
            string lPort = args.Length > 0 ? args[0] : "8731";
            HttpListener lListener = new HttpListener();
            lListener.Prefixes.Add("http://127.0.0.1:" + lPort + "/LicensingWeb/WebLicense.asmx/");
            lListener.Start();
            Console.WriteLine("Licence service stand-in listening on 127.0.0.1:" + lPort);
            while (true)
            {
                HttpListenerContext lContext = lListener.GetContext();
                XElement lCall = XDocument.Load(lContext.Request.InputStream).Root.Element(mSoap + "Body").Elements().First();
                string lName = lCall.Name.LocalName;
                string lAnswer = null;
                if (lName == "ActivateCheck" || lName == "Activate")
                    lAnswer = "Activation refused: no licence is held for serial " + (string)lCall.Element(mService + "aSerialNumber") + ".";
                XElement lBody;
                if (lAnswer != null)
                    lBody = new XElement(mService + (lName + "Response"), new XElement(mService + (lName + "Result"), lAnswer));
                else
                {
                    lContext.Response.StatusCode = 500;
                    lBody = new XElement(mSoap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", "Unknown operation " + lName));
                }
                XDocument lReply = new XDocument(new XElement(mSoap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", mSoap), new XElement(mSoap + "Body", lBody)));
                byte[] lBytes = Encoding.UTF8.GetBytes(lReply.ToString(SaveOptions.DisableFormatting));
                lContext.Response.ContentType = "text/xml; charset=utf-8";
                lContext.Response.ContentLength64 = lBytes.Length;
                lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
                lContext.Response.Close();
            }
        }
    }
}
