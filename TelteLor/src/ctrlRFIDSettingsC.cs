/*
 * Shows and edits the RFID reader, barcode and auto-save settings. InitializeDisplay copies values
 * from Program.RFIDConfig, Program.BarcodeConfig and Program.UserConfig into the controls.
 * btnSave_Click writes the RFID panel and the auto-save flag back, and btnSaveBarcode_Click writes
 * only the barcode panel. Cancel rereads the stored values, dropping unsaved edits. Clearing a tag
 * opens frmClearTag, behind a password prompt when a password is configured. Exceptions are
 * written to Common.Logger instead of being shown.
 */
using System;
using System.Drawing.Printing;
using System.Data.Sql;
using System.Linq;
using System.Windows.Forms;

namespace TelteLor
{
    public partial class ctrlRFIDSettingsC : UserControl
    {
        public ctrlRFIDSettingsC()
        {
            InitializeComponent();
            // Runs after InitializeComponent, since it sets the controls that method creates.
            InitializeDisplay();
        }

        private void InitializeDisplay()
        {
            // One try covers every setting, so an exception partway through, such as calling
            // Contains on a missing value, is logged and leaves the later controls as they were.
            try
            {
                string val = Program.RFIDConfig.getAppSettingValue("usecrccheck");

                // Contains is used, not equality, and a value holding neither word leaves the
                // checkbox unchanged.
                if (val.Contains("false"))
                {
                    cbUseCRCCheck.Checked = false;
                }
                if (val.Contains("true"))
                {
                    cbUseCRCCheck.Checked = true;
                }

                bool bContinuous = false;
                try
                {
                    // A value that is not a valid boolean is ignored and leaves the box unchecked.
                    bContinuous = Convert.ToBoolean(Program.RFIDConfig.getAppSettingValue("continuous"));
                }
                catch (Exception)
                { }

                chkContinuous.Checked = bContinuous;

                val = Program.RFIDConfig.getAppSettingValue("codetagtype");

                // If neither tag type matches, both radio buttons keep their current state.
                if (val.Contains("_04_05"))
                    rb12204.Checked = true;
                if (val.Contains("_11_32"))
                    rb12211.Checked = true;

                val = Program.RFIDConfig.getAppSettingValue("soundonerror");
                if (val.Contains("true"))
                    cbSoundErr.Checked = true;
                if (val.Contains("false"))
                    cbSoundErr.Checked = false;

                val = Program.RFIDConfig.getAppSettingValue("soundonsuccess");
                if (val.Contains("true"))
                    cbSoundOnSuccess.Checked = true;
                if (val.Contains("false"))
                    cbSoundOnSuccess.Checked = false;


                // The barcode error sound is off unless the value contains "true", while the
                // success sound further down is on unless it contains "false".
                val = Program.BarcodeConfig.getAppSettingValue("soundonerror");
                if (val.Contains("true"))
                    chkBarcodeError.Checked = true;
                else
                    chkBarcodeError.Checked = false;

                string strReadTimeout = Program.RFIDConfig.getAppSettingValue("readtimeout");
                int iReadTimeout = 0;

                // A missing or empty timeout selects item 1, which saves back as 5.
                if ((strReadTimeout != null) && (strReadTimeout.Length > 0))
                {
                    try
                    {
                        iReadTimeout = Convert.ToInt32(strReadTimeout);
                        // The stored timeout divided by 5 picks the item, so "10" gives index 2
                        // and "1" gives 0. Indexes outside the five items 0 to 4 throw, and the
                        // catch leaves the selection as it was.
                        cmbReadTimeout.SelectedIndex = iReadTimeout / 5;
                    }
                    catch (Exception)
                    { }
                }
                else
                    cmbReadTimeout.SelectedIndex = 1;

                val = Program.BarcodeConfig.getAppSettingValue("soundonsuccess");
                if (val.Contains("false"))
                    chkBarcodeSuccess.Checked = false;
                else
                    chkBarcodeSuccess.Checked = true;

                string asStr = Program.UserConfig.getAppSettingValue("AutoSaveOnRead");
                chkAutoSave.Checked = asStr.Contains("true");
            }
            catch (Exception ex)
            {
                Common.Logger.append("ctrlRFIDSettingsC - " + ex.Message, Common.Logger.ALL);
            }
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Keys are set one at a time, so an exception here leaves the keys already set
                // with their new values.
                Program.RFIDConfig.setAppSettingValue("continuous",
                    chkContinuous.Checked  ? "true" : "false");

                Program.RFIDConfig.setAppSettingValue("usecrccheck",
                cbUseCRCCheck.Checked ? "true" : "false");

                if (rb12211.Checked)
                    Program.RFIDConfig.setAppSettingValue("codetagtype", "_11_32");
                else
                    Program.RFIDConfig.setAppSettingValue("codetagtype", "_04_05");

                if (cbSoundErr.Checked)
                    Program.RFIDConfig.setAppSettingValue("soundonerror", "true");
                else
                    Program.RFIDConfig.setAppSettingValue("soundonerror", "false");

                if (cbSoundOnSuccess.Checked)
                    Program.RFIDConfig.setAppSettingValue("soundonsuccess", "true");
                else
                    Program.RFIDConfig.setAppSettingValue("soundonsuccess", "false");

                // Auto-save goes to the user settings, not the RFID ones.
                Program.UserConfig.setAppSettingValue("AutoSaveOnRead", chkAutoSave.Checked ? "true" : "false");
                
                // Turns the item index back into a timeout, the inverse of the load: index 0 gives
                // 1, index 3 gives 15, and no selection (-1) gives 5.
                int idx = cmbReadTimeout.SelectedIndex;
                if (idx == 0)
                    idx = 1;
                else if (idx > 0)
                    idx *= 5;
                else
                    idx = 5;

                Program.RFIDConfig.setAppSettingValue("readtimeout", idx.ToString());
            }
            catch (Exception ex)
            {
                Common.Logger.append("frmRFIDSettingsC - Save - " + ex.Message, Common.Logger.ALL);
            }
            
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Rereading the stored values throws away unsaved changes in both panels.
            InitializeDisplay();
        }

        private void btnSaveBarcode_Click(object sender, EventArgs e)
        {
            try
            {
                // The barcode CRC check is always written as false, since this panel has no
                // control for it.
                Program.BarcodeConfig.setAppSettingValue("usecrccheck", "false");

                if (chkBarcodeError.Checked)
                    Program.BarcodeConfig.setAppSettingValue("soundonerror", "true");
                else
                    Program.BarcodeConfig.setAppSettingValue("soundonerror", "false");

                if (chkBarcodeSuccess.Checked)
                    Program.BarcodeConfig.setAppSettingValue("soundonsuccess", "true");
                else
                    Program.BarcodeConfig.setAppSettingValue("soundonsuccess", "false");
            }
            catch (Exception ex)
            {
                Common.Logger.append("ctrlRFIDSettingsC - Save Barcode - " + ex.Message, Common.Logger.ALL);
            }
        }

        private void btnClearTag_Click(object sender, EventArgs e)
        {
            string password = Program.UserConfig.getAppSettingValue("ClearPassword");
            // An empty stored password skips the prompt.
            bool bConfirmed = password.Length == 0;

            if (!bConfirmed)
            {
                frmPassword frmPassword = new frmPassword();
                // Cancelling the dialog leaves the action unconfirmed, with no message.
                if (frmPassword.ShowDialog() == DialogResult.OK)
                {
                    if (frmPassword.PasswordEntered != password)
                        MessageBox.Show(TelteLor.Properties.Resources.InvalidPassword, TelteLor.Properties.Resources.ClearTag);
                    else
                        bConfirmed = true;
                }
                // Forms shown with ShowDialog are not disposed when they close, so both dialogs
                // are disposed here.
                frmPassword.Dispose();
            }

            if (bConfirmed)
            {
                frmClearTag frmClearTag = new frmClearTag();
                frmClearTag.ShowDialog();
                frmClearTag.Dispose();
            }
        }

    }
}
