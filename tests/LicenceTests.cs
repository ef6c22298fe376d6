using System.Diagnostics;
using System.IO;
using TelteLor;
using ZENTAVIO;
using Xunit;

namespace Tests
{
    public class LicenceTests
    {
        [Fact]
        public void ActivationCheckShowsTheServiceRefusal()
        {
            string lService = Path.Combine(Path.GetDirectoryName(typeof(LicenceTests).Assembly.Location), "LicenseService.exe");
            ProcessStartInfo lStart = new ProcessStartInfo("mono", "\"" + lService + "\" 8732");
            lStart.UseShellExecute = false;
            lStart.RedirectStandardOutput = true;
            Process lProcess = Process.Start(lStart);
            try
            {
                lProcess.StandardOutput.ReadLine();
                Program.ServiceAddress = "127.0.0.1:8732";
                WebLicenseSoapClient lClient = Program.ConnectToService(Program.ServiceAddress);
                string lResult = lClient.ActivateCheck(Program.GetRegistrationInfoStr(), Program.GetMacAddress());
                Assert.StartsWith("Activation refused", lResult);
            }
            finally
            {
                lProcess.Kill();
            }
        }

        [Fact]
        public void CheckKeyRefusesAMadeUpKey()
        {
            Common.Config lRegistration = Program.RegistrationInfo;
            string lCode = lRegistration.getAppSettingValue("registrationcode");
            lRegistration.setAppSettingValue("registrationcode", "TL-0001-2345");
            Program.RegistrationInfo = lRegistration;
            try
            {
                Assert.False(Program.CheckKey(123456789));
            }
            finally
            {
                lRegistration.setAppSettingValue("registrationcode", lCode);
                Program.RegistrationInfo = lRegistration;
            }
        }
    }
}
