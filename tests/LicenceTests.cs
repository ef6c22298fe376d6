/*
 * Exercises licence activation against the LicenseService program started under mono on port 8732,
 * and CheckKey with a key that was never issued. Both tests change shared Program state and the
 * registration file, and restore them in finally.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TelteLor;
using TelteLor.Properties;
using Xunit;
using static Tests.ProgramTests;
using static Tests.ViewTests;

namespace Tests
{
    public class LicenceTests
    {
        [Fact]
        public void ActivationRequestNamesAnEmptyFieldOrSavesTheDetailsAndShowsTheRefusal()
        {
            string lFile = Path.Combine(Program.AppPath, "Registration.xml"), lSaved = File.ReadAllText(lFile), lAddress = Program.ServiceAddress;
            Process lProcess = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Program.AppPath, "LicenseService.exe") + "\" 8732") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Blocks until the service prints its first line, so the dialog does not call it
                // before it has started.
                lProcess.StandardOutput.ReadLine();
                Program.ServiceAddress = "127.0.0.1:8732";
                frmRegistration lDialog = new frmRegistration();
                lDialog.initialize(Program.RegistrationInfo);
                Get<TextBox>(lDialog, "txtRegCode").Text = "TL-0001-2345";
                Get<TextBox>(lDialog, "txtRegName").Text = "Ann Lee";
                Get<TextBox>(lDialog, "txtRegCompany").Text = "Acme";
                Get<TextBox>(lDialog, "txtRegPhone").Text = "5550100";
                // With email still blank, the click shows one message naming that field and saves
                // nothing, so contact stays empty.
                Assert.Equal(Resources.Email + " " + Resources.MustBeEntered + "\n", Messages(() => Call(lDialog, "btnGetActivation_Click")));
                Assert.Equal("", Program.RegistrationInfo.getAppSettingValue("contact"));

                Get<TextBox>(lDialog, "txtRegEmail").Text = "ann@acme.test";
                // With every field filled, the details are saved first, and then the service's
                // refusal is shown, naming this machine's MAC address.
                Assert.Equal("Activation refused: no licence is held for serial " + Program.GetMacAddress() + ".\n", Messages(() => Call(lDialog, "btnGetActivation_Click")));
                Common.Config lRegistration = Program.RegistrationInfo;
                Assert.Equal(new[] { "TL-0001-2345", "Ann Lee", "Acme", "ann@acme.test" }, new[] { "registrationcode", "contact", "company", "email" }.Select(x => lRegistration.getAppSettingValue(x)));
                // The refusal leaves no activation value that CheckKey accepts.
                Assert.False(Program.CheckKey(lRegistration.getAppSettingLong("activation")));
            }
            finally
            {
                lProcess.Kill();
                // Writing the saved text back undoes the details that the dialog stored.
                File.WriteAllText(lFile, lSaved);
                Program.ServiceAddress = lAddress;
            }
        }

        [Fact]
        public void CheckKeyRefusesAMadeUpKey()
        {
            Common.Config lRegistration = Program.RegistrationInfo;
            string lCode = lRegistration.getAppSettingValue("registrationcode");
            lRegistration.setAppSettingValue("registrationcode", "TL-0001-2345");
            // The config is assigned back after each change, once before the check and once after
            // restoring the code.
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
