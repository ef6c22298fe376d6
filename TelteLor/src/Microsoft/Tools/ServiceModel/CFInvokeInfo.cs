namespace Microsoft.Tools.ServiceModel
{
    /// <summary>
    /// The SOAP action of one call and whether its request and response bodies are wrapped in the
    /// operation's element (the XmlRoot of the request and response classes).
    /// </summary>
    public class CFInvokeInfo
    {
        public string Action;
        public bool RequestIsWrapped;
        public string ReplyAction;
        public bool ResponseIsWrapped;
    }
}
