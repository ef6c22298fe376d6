/*
 * Lets the user view and change RFID reader and barcode scanner settings, and opens the
 * tag-clearing dialog. The constructor builds the controls, then InitializeDisplay copies values
 * from Program.RFIDConfig, Program.BarcodeConfig and Program.UserConfig into them. Two buttons
 * write the values back. btnSave stores the RFID and user values and btnSaveBarcode stores the
 * barcode values, so each panel is saved on its own. Cancel reloads the display from
 * configuration, which drops unsaved edits. Errors while loading or saving are logged, not shown
 * to the user.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TelteLor
{
	public class ctrlRFIDSettingsM : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkContinuous;
		private System.Windows.Forms.CheckBox cbSoundOnSuccess;
		private System.Windows.Forms.CheckBox cbSoundOnError;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox cbUseCRCCheck;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnSaveBarcode;
		private System.Windows.Forms.CheckBox chkBarcodeError;
		private System.Windows.Forms.CheckBox chkBarcodeSuccess;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton radAll;
		private System.Windows.Forms.RadioButton radISO;
		private System.Windows.Forms.RadioButton radMifare;
		private System.Windows.Forms.Button btnClearTag;
		private System.Windows.Forms.CheckBox chkAutoSave;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbReadTimeout;
	
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlRFIDSettingsM));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbReadTimeout = new System.Windows.Forms.ComboBox();
            this.chkAutoSave = new System.Windows.Forms.CheckBox();
            this.btnClearTag = new System.Windows.Forms.Button();
            this.radAll = new System.Windows.Forms.RadioButton();
            this.radISO = new System.Windows.Forms.RadioButton();
            this.radMifare = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.chkContinuous = new System.Windows.Forms.CheckBox();
            this.cbSoundOnSuccess = new System.Windows.Forms.CheckBox();
            this.cbSoundOnError = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbUseCRCCheck = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnSaveBarcode = new System.Windows.Forms.Button();
            this.chkBarcodeError = new System.Windows.Forms.CheckBox();
            this.chkBarcodeSuccess = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.cmbReadTimeout);
            this.panel1.Controls.Add(this.chkAutoSave);
            this.panel1.Controls.Add(this.btnClearTag);
            this.panel1.Controls.Add(this.radAll);
            this.panel1.Controls.Add(this.radISO);
            this.panel1.Controls.Add(this.radMifare);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.chkContinuous);
            this.panel1.Controls.Add(this.cbSoundOnSuccess);
            this.panel1.Controls.Add(this.cbSoundOnError);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cbUseCRCCheck);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbReadTimeout
            // 
            this.cmbReadTimeout.Items.Add(resources.GetString("cmbReadTimeout.Items"));
            this.cmbReadTimeout.Items.Add(resources.GetString("cmbReadTimeout.Items1"));
            this.cmbReadTimeout.Items.Add(resources.GetString("cmbReadTimeout.Items2"));
            this.cmbReadTimeout.Items.Add(resources.GetString("cmbReadTimeout.Items3"));
            this.cmbReadTimeout.Items.Add(resources.GetString("cmbReadTimeout.Items4"));
            resources.ApplyResources(this.cmbReadTimeout, "cmbReadTimeout");
            this.cmbReadTimeout.Name = "cmbReadTimeout";
            // 
            // chkAutoSave
            // 
            resources.ApplyResources(this.chkAutoSave, "chkAutoSave");
            this.chkAutoSave.Name = "chkAutoSave";
            // 
            // btnClearTag
            // 
            resources.ApplyResources(this.btnClearTag, "btnClearTag");
            this.btnClearTag.Name = "btnClearTag";
            this.btnClearTag.Click += new System.EventHandler(this.btnClearTag_Click);
            // 
            // radAll
            // 
            resources.ApplyResources(this.radAll, "radAll");
            this.radAll.Name = "radAll";
            // 
            // radISO
            // 
            resources.ApplyResources(this.radISO, "radISO");
            this.radISO.Name = "radISO";
            // 
            // radMifare
            // 
            resources.ApplyResources(this.radMifare, "radMifare");
            this.radMifare.Name = "radMifare";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // chkContinuous
            // 
            resources.ApplyResources(this.chkContinuous, "chkContinuous");
            this.chkContinuous.Name = "chkContinuous";
            // 
            // cbSoundOnSuccess
            // 
            resources.ApplyResources(this.cbSoundOnSuccess, "cbSoundOnSuccess");
            this.cbSoundOnSuccess.Name = "cbSoundOnSuccess";
            // 
            // cbSoundOnError
            // 
            resources.ApplyResources(this.cbSoundOnError, "cbSoundOnError");
            this.cbSoundOnError.Name = "cbSoundOnError";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbUseCRCCheck
            // 
            resources.ApplyResources(this.cbUseCRCCheck, "cbUseCRCCheck");
            this.cbUseCRCCheck.Name = "cbUseCRCCheck";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel2.Controls.Add(this.btnSaveBarcode);
            this.panel2.Controls.Add(this.checkBox3);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.chkBarcodeError);
            this.panel2.Controls.Add(this.chkBarcodeSuccess);
            this.panel2.Controls.Add(this.label6);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // btnSaveBarcode
            // 
            resources.ApplyResources(this.btnSaveBarcode, "btnSaveBarcode");
            this.btnSaveBarcode.Name = "btnSaveBarcode";
            this.btnSaveBarcode.Click += new System.EventHandler(this.btnSaveBarcode_Click);
            // 
            // chkBarcodeError
            // 
            resources.ApplyResources(this.chkBarcodeError, "chkBarcodeError");
            this.chkBarcodeError.Name = "chkBarcodeError";
            // 
            // chkBarcodeSuccess
            // 
            resources.ApplyResources(this.chkBarcodeSuccess, "chkBarcodeSuccess");
            this.chkBarcodeSuccess.Name = "chkBarcodeSuccess";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // checkBox3
            // 
            resources.ApplyResources(this.checkBox3, "checkBox3");
            this.checkBox3.Name = "checkBox3";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // ctrlRFIDSettingsM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ctrlRFIDSettingsM";
            resources.ApplyResources(this, "$this");
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		
		public ctrlRFIDSettingsM()
		{
			InitializeComponent();
			// InitializeDisplay uses the controls that InitializeComponent creates, so this order
			// must stay.
			InitializeDisplay();
		}

		//Sets the initial values displayed in the controls
		private void InitializeDisplay()
		{
			// One try covers every setting, so an exception from any step (for example a null
			// setting value reaching Contains) skips all the settings after it and is only logged.
			try
			{
				//Set the UseCRC value
				string settingUseCRC = Program.RFIDConfig.getAppSettingValue("usecrccheck");
				// Values are matched by substring. A value containing neither word leaves the box
				// as it was, and one containing both ends up checked because the true test runs
				// second.
				if ( settingUseCRC.Contains("false") )
				{
					cbUseCRCCheck.Checked = false;
				}
				if ( settingUseCRC.Contains("true") )
				{
					cbUseCRCCheck.Checked = true;
				}

				//Set the Continuous value
				bool isContinuous = false;
				// An unparsable value falls back to false through the empty catch, and a null
				// string converts to false without throwing.
				try { isContinuous = System.Convert.ToBoolean(Program.RFIDConfig.getAppSettingValue("continuous")); } catch(Exception) {}
				chkContinuous.Checked = isContinuous;

				//Set the Card Type Values
				string cardTypeValue = Program.RFIDConfig.getAppSettingValue("codetagtype");
				// btnSave stores iso15693, mifare or alltypes. Alltypes matches neither test and
				// lands on radAll, as does any unknown value.
				if ( cardTypeValue.Contains("mifare") )
					radMifare.Checked = true;
				else if ( cardTypeValue.Contains("iso15693") )
					radISO.Checked = true;
				else 
					radAll.Checked = true;

				//Set the Sound on Error
				string settingSoundOnError = Program.RFIDConfig.getAppSettingValue("soundonerror");
				if ( settingSoundOnError.Contains("true") )
					cbSoundOnError.Checked = true;
				if ( settingSoundOnError.Contains("false") )
					cbSoundOnError.Checked = false;

				//Set the Sound on Success
				string settingSoundOnSuccess = Program.RFIDConfig.getAppSettingValue("soundonsuccess");
				if ( settingSoundOnSuccess.Contains("true") )
					cbSoundOnSuccess.Checked = true;
				if ( settingSoundOnSuccess.Contains("false") )
					cbSoundOnSuccess.Checked = false;

				//Set the read timeout
				string settingReadTimeout = Program.RFIDConfig.getAppSettingValue("readtimeout");
				if ( settingReadTimeout != null && settingReadTimeout.Length > 0 )
				{
					try
					{
						int timeout = System.Convert.ToInt32(settingReadTimeout);
						// The index is the seconds divided by 5 with integer division: 10 gives
						// index 2, 7 gives 1, and 1 (what btnSave stores for index 0) gives 0. A
						// value of 25 or more gives an index past the five items, so the
						// assignment throws and the catch keeps the current selection.
						cmbReadTimeout.SelectedIndex = (timeout / 5);  //1==5, 2=10 sec etc.
					}
					catch(Exception)
					{
						//ignore the error and use default
					}
				}
				else
					cmbReadTimeout.SelectedIndex = 1; //default



				//Set the Barcode Settings
				//Set the Sound on Error
				settingSoundOnError = Program.BarcodeConfig.getAppSettingValue("soundonerror");
				// The barcode defaults are not symmetric. Sound on error is on only when the value
				// contains true, while sound on success below is on unless the value contains
				// false, so a missing or odd value gives error off and success on.
				if ( settingSoundOnError.Contains("true") )
					chkBarcodeError.Checked = true;
				else 
					chkBarcodeError.Checked = false;

				//Set the Sound on Success
				settingSoundOnSuccess = Program.BarcodeConfig.getAppSettingValue("soundonsuccess");
				if ( settingSoundOnSuccess.Contains("false") )
					chkBarcodeSuccess.Checked = false;
				else 
					chkBarcodeSuccess.Checked = true;

				//Auto Save
				string autoSave = Program.UserConfig.getAppSettingValue("AutoSaveOnRead");
				chkAutoSave.Checked = autoSave.Contains("true");
			}
			catch(Exception ex)
			{
				Common.Logger.append("ctrlRFIDSettingsM - " + ex.Message, Common.Logger.ALL);
			}			
		}
		
		private void radioButton2_CheckedChanged (object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Writes only the RFID panel values and AutoSaveOnRead; the barcode checkboxes are saved
		/// by btnSaveBarcode.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				//Save the Continuous value
				Program.RFIDConfig.setAppSettingValue("continuous",chkContinuous.Checked ? "true" : "false");

				//Save the UseCRC value
				Program.RFIDConfig.setAppSettingValue("usecrccheck",cbUseCRCCheck.Checked ? "true" : "false");

				//Save the CardType
				if ( radISO.Checked )
					Program.RFIDConfig.setAppSettingValue("codetagtype","iso15693");
				else if ( radMifare.Checked )
					Program.RFIDConfig.setAppSettingValue("codetagtype","mifare");
				else //radAll
					Program.RFIDConfig.setAppSettingValue("codetagtype","alltypes");
			
				//Save the Sound on Error
				if ( cbSoundOnError.Checked )
					Program.RFIDConfig.setAppSettingValue("soundonerror","true");
				else
					Program.RFIDConfig.setAppSettingValue("soundonerror","false");

				//Save the Sound on Success
				if ( cbSoundOnSuccess.Checked )
					Program.RFIDConfig.setAppSettingValue("soundonsuccess","true");
				else
					Program.RFIDConfig.setAppSettingValue("soundonsuccess","false");

				//Save the read timeout
				int timeout = cmbReadTimeout.SelectedIndex;  //0 == not set, 1==5, 2=10 sec etc.
				// This is the inverse of the load mapping: index 0 stores 1, index 3 stores 15,
				// and no selection (-1) stores 5, which reloads as index 1.
				if ( timeout == 0 )
					timeout = 1;
				else if ( timeout > 0 )
					timeout = timeout * 5;
				else //index<0 (ie <1)
					timeout = 5;
				Program.RFIDConfig.setAppSettingValue("readtimeout",timeout.ToString());

				//Auto Save
				Program.UserConfig.setAppSettingValue("AutoSaveOnRead",chkAutoSave.Checked ? "true" : "false");
			}
			catch(Exception ex)
			{
				Common.Logger.append("ctrlRFIDSettingsM - Save - " + ex.Message, Common.Logger.ALL);
			}			
		}

		/// <summary>
		/// Discards edits by reading the stored values again; nothing is written.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			InitializeDisplay();
		}

		private void btnSaveBarcode_Click(object sender, System.EventArgs e)
		{
			try
			{
				//Use crc needs to be false..this is not an option for the user..
				Program.BarcodeConfig.setAppSettingValue("usecrccheck","false");

				//Save the Sound on Error
				if ( chkBarcodeError.Checked )
					Program.BarcodeConfig.setAppSettingValue("soundonerror","true");
				else
					Program.BarcodeConfig.setAppSettingValue("soundonerror","false");

				//Save the Sound on Success
				if ( chkBarcodeSuccess.Checked )
					Program.BarcodeConfig.setAppSettingValue("soundonsuccess","true");
				else
					Program.BarcodeConfig.setAppSettingValue("soundonsuccess","false");
				// Hands the updated config object to the scanner now in use. A scanner that is not
				// an ImagerInterface is cast to BarcodeInterface; if it is neither, the cast
				// throws and the catch logs it.
				if (Program.Logic.BarcodeScanner != null)
				{
					if (Program.Logic.BarcodeScanner is Imager.ImagerInterface)
						((Imager.ImagerInterface)Program.Logic.BarcodeScanner).Settings = Program.BarcodeConfig;
					else
						((Barcode.BarcodeInterface)Program.Logic.BarcodeScanner).Settings = Program.BarcodeConfig;

				}
          
			}
			catch(Exception ex)
			{
				Common.Logger.append("ctrlRFIDSettingsM - Save Barcode - " + ex.Message, Common.Logger.ALL);
			}
		}


		private void btnClearTag_Click(object sender, System.EventArgs e)
		{
			// An empty ClearPassword opens the clear dialog directly. Otherwise the entered
			// password must match exactly: a wrong one shows a message, and a cancelled prompt
			// denies access silently.
			bool bAccessAllowed = false;
			string pwd = Program.UserConfig.getAppSettingValue("ClearPassword");
			if (pwd.Length == 0) //no password available
				bAccessAllowed = true;
			else
			{
				frmPassword f = new frmPassword();
				if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					if (f.PasswordEntered != pwd)
					{
						System.Windows.Forms.MessageBox.Show(Properties.Resources.InvalidPassword, Properties.Resources.ClearTag);
					}
					else
						bAccessAllowed = true;
				}
				f.Dispose();
			}

			if (bAccessAllowed)
			{
				// The clear dialog is modal and is disposed once it closes; it asks separately for
				// WritePassword before writing.
				frmClearTag f = new frmClearTag();
				f.ShowDialog();
				f.Dispose();
			}
		}

	}
}
