/*
 * Shows and edits the settings of an RFIDInterfaceU reader, plus the barcode sound settings. The
 * constructor loads Program.UConfig into Config and fills the controls. Filling them briefly opens
 * the reader to list its supported transmit power levels, and the finally block closes it again.
 * Saving checks the fields in a fixed order and copies each one into Config as it passes. Only
 * when every check passes is the config written to Program.UConfigFile, handed to the reader, and
 * the tag reports and EPCNumber cleared. Other buttons clear reports behind an optional password,
 * reset the reader to factory settings, or store the barcode sound flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelteLor
{
    public partial class ctrlRFIDSettingsU : UserControl
    {
        /// <summary>
        /// Set from Program.UConfig in InitializeDisplay, and again in btnSaveU_Click if it is
        /// still null.
        /// </summary>
        private Common.RFIDUConfig Config { get; set; }
        public ctrlRFIDSettingsU()
        {
            // InitializeComponent has to run first, because updateDisplay writes into the controls
            // it creates.
            InitializeComponent();
            Config = null;
            InitializeDisplay();
        }
        private void InitializeDisplay()
        {
            Config = Program.UConfig;
            updateDisplay();
        }
        private void updateDisplay()
        {
            try
            {
                // Any exception in this block stops the remaining controls from being filled; the
                // catch only logs it. Any setting value that contains "true" checks the box.
                string Value = Program.UserConfig.getAppSettingValue("AutoSaveOnRead");
                chkAutoSave.Checked = Value.Contains("true");
                txtMaxIDLength.Text = Config.MaxTagIDLength.ToString();
                txtMaxSizeMemBank.Text = Config.MaxSizeMemoryBank.ToString();
                txtMaxTagCount.Text = Config.MaximumTagCount.ToString();
                txtTransmitPower.Text = Config.TransmitPower.ToString();
                cmbRFModeTable.Text = Config.RFModeTable.ToString();
                // A negative stored session, such as -1 saved for text that was not in the list,
                // shows as the first item.
                cmbSession.SelectedIndex = Config.Session >= 0 ? Config.Session : 0;
                txtTagPopulation.Text = Config.TagPopulation.ToString();
                txtTagTransitTime.Text = Config.TagTransitTime.ToString();

                // Program.Logic.RFID is cast to RFIDInterfaceU without a type check; a different
                // type throws here and is logged.
                bool Available = ((RFID.RFIDInterfaceU)Program.Logic.RFID).IsStateAwareAvail;
                chkStateAware.Enabled = Available;
                // If state-aware mode is unavailable, the checkbox keeps whatever checked state it
                // already had. Setting Checked to a new value raises CheckStateChanged, which runs
                // chkStateAware_CheckStateChanged.
                if(Available)
                    chkStateAware.Checked = Config.StateAware;

                // Both state combos are enabled and filled only when the feature is available and
                // Config.StateAware is set; otherwise their text is cleared.
                cmbInvState.Enabled = Available && Config.StateAware;
                cmbSLFlag.Enabled = Available && Config.StateAware;
                cmbInvState.Text = Available && Config.StateAware ? Config.InventoryState : "";
                cmbSLFlag.Text = Available && Config.StateAware ? Config.SLFlag : "";
                
                chkRFIDUNoBeep.Checked = Config.TurnOffBeep;
                chkRadioPower.Checked = Config.RadioPower;

                ((RFID.RFIDInterfaceU)Program.Logic.RFID).Initialize();
                // The reader is initialized only so its capabilities can be read. Its power levels
                // become the combo's items, and saving reads the power from this combo, not from
                // txtTransmitPower.
                List<int> PowerLevels = ((RFID.RFIDInterfaceU)Program.Logic.RFID).Reader.ReaderCapabilities.TransmitPowerLevelValues.ToList();
                cmbTransmitPower.DataSource = PowerLevels;
                // IndexOf returns -1 when the stored power is not among the reader's levels, which
                // leaves nothing selected.
                cmbTransmitPower.SelectedIndex = PowerLevels.IndexOf(Config.TransmitPower);

            }
            catch (Exception exc)
            {
                Common.Logger.append("ctrlRFIDSettingsU - " + exc.Message, Common.Logger.ALL);
            }
            finally
            {
                ((RFID.RFIDInterfaceU)Program.Logic.RFID).CloseReader();
            }
        }

        /// <summary>
        /// Each valid field is written into Config as soon as it passes. Earlier fields therefore
        /// keep their new values even when a later check fails and nothing is saved.
        /// </summary>
        private void btnSaveU_Click(object sender, EventArgs e)
        {
            try
            {
                if (Config == null)
                    Config = Program.UConfig;
                // The antenna is set to 1 on every save.
                Config.AntennaID = 1;
                int val;
                // The first failed check shows its own message and clears OK. The checks gated on
                // OK are then skipped, and NotSaved is shown at the end.
                Boolean OK = true;
                // Validate input fields
                try
                {
                    // Empty or non-numeric text throws FormatException, and values outside the int
                    // range throw OverflowException; both are caught below.
                    val = Convert.ToInt32(txtMaxIDLength.Text);
                    // Zero is accepted; only negative values are rejected.
                    if (val >= 0)
                        Config.MaxTagIDLength = val;
                    else
                    {
                        OK = false;
                        MessageBox.Show("ID Length Error: " + Properties.Resources.GreaterThanZero);
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("ID Length Error: " + exc.Message);
                    OK = false;
                }
                if (OK)
                {
                    try
                    {
                        val = Convert.ToInt32(txtMaxSizeMemBank.Text);
                        if (val >= 0)
                            Config.MaxSizeMemoryBank = val;
                        else
                        {
                            OK = false;
                            MessageBox.Show("Memory Size Error: " + Properties.Resources.GreaterThanZero);
                        }
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Memory Size Error: " + exc.Message);
                        OK = false;
                    }
                }
                if (OK)
                {
                    try
                    {
                        val = Convert.ToInt32(txtMaxTagCount.Text);
                        // The accepted range is 1 to 4096.
                        if (val > 0 && val <= 4096)
                            Config.MaximumTagCount = val;
                        else
                        {
                            OK = false;
                            MessageBox.Show("Max Tag Count: " + Properties.Resources.Validate4096);
                        }
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Max Tag Count Error: " + exc.Message);
                        OK = false;
                    }
                }
                if (OK)
                {
                    try
                    {
                        val = Convert.ToInt32(cmbTransmitPower.Text);
                        // The power must be 500 to 3000 in steps of 10. For example, 2950 passes,
                        // 2955 fails because 2955 % 10 = 5, and 3010 fails. The user can type a
                        // value that is not in the reader's list.
                        if (val < 500 || val > 3000 || (val % 10) > 0)
                        {
                            OK = false;
                            MessageBox.Show("Transmit Power " + Properties.Resources.ValidateMustBeInRange + " 500 - 3000 ");
                        }
                        else 
                            Config.TransmitPower = val;
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Transmit Power Error: " + exc.Message);
                        OK = false;
                    }
                }
                if (OK)
                {
                    try
                    {
                        val = Convert.ToInt32(cmbRFModeTable.Text);
                        // The range 0 to 18 covers the 19 entries loaded into cmbRFModeTable.
                        if (val >= 0 && val <= 18)
                            Config.RFModeTable = val;
                        else
                        {
                            OK = false;
                            MessageBox.Show("RF Mode Table " + Properties.Resources.ValidateMustBeInRange + " 0 - 18 ");
                        }
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("RF Mode Table Error:" + exc.Message);
                        OK = false;
                    }
                }
                // This runs even after an earlier failure. Text that matches no item is stored as
                // -1.
                Config.Session = cmbSession.Items.IndexOf(cmbSession.Text);
                try
                {
                    // Tag population has no range check and is parsed even if OK is already false;
                    // only a parse failure stops the save.
                    Config.TagPopulation = Convert.ToInt32(txtTagPopulation.Text);
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Tag Population Error: " + exc.Message);
                    OK = false;
                }
                if (OK)
                {
                    try
                    {
                        val = Convert.ToInt32(txtTagTransitTime.Text);
                        // The accepted range is 0 to 10000.
                        if (val >= 0 && val <= 10000)
                            Config.TagTransitTime = val;
                        else
                        {
                            OK = false;
                            MessageBox.Show("Tag Transit Time " + Properties.Resources.ValidateMustBeInRange + " 0 - 10000 ");
                        }
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Tag Transit Time Error: " + exc.Message);
                        OK = false;
                    }
                }
                if (OK)
                {
                    Config.StateAware = chkStateAware.Checked;
                    // When state-aware is off, both state values are stored as empty strings.
                    Config.InventoryState = Config.StateAware ? cmbInvState.Text : "";
                    Config.SLFlag = Config.StateAware ? cmbSLFlag.Text : "";
                    Config.TurnOffBeep = chkRFIDUNoBeep.Checked;

                    // The RFID success sound is stored as the inverse of the no-beep box.
                    Program.RFIDConfig.setAppSettingValue("soundonsuccess", chkRFIDUNoBeep.Checked ? "false" : "true");

                    Config.RadioPower = chkRadioPower.Checked;

                    // The file is written first, then the same Config is given to the reader and
                    // saved there, and old reports and the current EPC are cleared.
                    Config.SaveConfig(Program.UConfigFile);

                    ((RFID.RFIDInterfaceU)Program.Logic.RFID).Config = Config;
                    ((RFID.RFIDInterfaceU)Program.Logic.RFID).SaveConfig();
                    ((RFID.RFIDInterfaceU)Program.Logic.RFID).ClearReports();
                    Program.Logic.EPCNumber = string.Empty;
                    Program.UserConfig.setAppSettingValue("AutoSaveOnRead", chkAutoSave.Checked ? "true" : "false");
                }
                else
                    MessageBox.Show(Properties.Resources.NotSaved);
            }
            catch (Exception exc)
            {
                // Failures here are only logged; the user sees no message.
                Common.Logger.append("ctrlRFIDSettingsU - Save - " + exc.Message, Common.Logger.ALL);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {

            }
            catch (Exception exc)
            {
                Common.Logger.append("frmRFIDSettingsU - Save - " + exc.Message, Common.Logger.ALL);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Refills every control from Program.UConfig, which also reopens and closes the reader
            // to reload the power list.
            InitializeDisplay();
        }

        private void btnSaveBarcode_Click(object sender, EventArgs e)
        {
            try
            {
                // CRC checking is always written as false.
                Program.BarcodeConfig.setAppSettingValue("usecrccheck", "false");
                if (chkRFIDUBarcodeError.Checked)
                    Program.BarcodeConfig.setAppSettingValue("soundonerror", "true");
                else
                    Program.BarcodeConfig.setAppSettingValue("soundonerror", "false");
                if (chkRFIDUBarcodeSuccess.Checked)
                    Program.BarcodeConfig.setAppSettingValue("soundonsuccess", "true");
                else
                    Program.BarcodeConfig.setAppSettingValue("soundonsuccess", "false");
            }
            catch (Exception exc)
            {
                Common.Logger.append("ctrlRFIDSettingsU - Save Barcode - " + exc.Message, Common.Logger.ALL);
            }
        }


        private void btnClearTag_Click(object sender, EventArgs e)
        {
            // Password if configured
            string Password = Program.UserConfig.getAppSettingValue("ClearPassword");
            // An empty ClearPassword setting means reports are cleared without a prompt.
            Boolean ClearEPCs = Password.Length == 0;

            if (!ClearEPCs)
            {
                frmPassword frmpwd = new frmPassword();
                // Closing the dialog without OK leaves ClearEPCs false, so nothing is cleared and
                // no message is shown.
                if (frmpwd.ShowDialog() == DialogResult.OK)
                {
                    // The entered password must match the stored one exactly.
                    if (frmpwd.PasswordEntered != Password)
                    {
                        MessageBox.Show(Properties.Resources.InvalidPassword, Properties.Resources.ClearReports);
                    }
                    else
                        ClearEPCs = true;
                }
            }

            // Clearing only happens when the current reader interface is an RFIDInterfaceU.
            if (ClearEPCs && Program.Logic.RFID != null && Program.Logic.RFID is RFID.RFIDInterfaceU)
            {
                ((RFID.RFIDInterfaceU)Program.Logic.RFID).ClearReports();
                Program.Logic.EPCNumber = string.Empty;
            }
        }

        private void btnFactorDefaults_Click(object sender, EventArgs e)
        {
            // Resets the reader and clears its reports and the current EPC. The controls and
            // Config are not reloaded here.
            if (Program.Logic.RFID != null && Program.Logic.RFID is RFID.RFIDInterfaceU)
            {
                ((RFID.RFIDInterfaceU)Program.Logic.RFID).ResetToFactory();
                ((RFID.RFIDInterfaceU)Program.Logic.RFID).ClearReports();
                Program.Logic.EPCNumber = string.Empty;
            }
        }

        private void chkStateAware_CheckStateChanged(object sender, EventArgs e)
        {
            // Availability is read again, so the state combos follow the checkbox only while the
            // reader reports state-aware support.
            bool Available = ((RFID.RFIDInterfaceU)Program.Logic.RFID).IsStateAwareAvail;
            chkStateAware.Enabled = Available;
            cmbInvState.Enabled = Available && chkStateAware.Checked;
            cmbSLFlag.Enabled = Available && chkStateAware.Checked;
        }
    }
}
