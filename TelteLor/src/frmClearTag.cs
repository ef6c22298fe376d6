/*
 * A modal dialog that overwrites the start of the current RFID tag with a user-chosen number of
 * NUL characters. btnClear_Click checks the count typed in txtBytes and passes it to ClearTag.
 * ClearTag asks for the write password when one is set, writes through Program.Logic.RFID, and
 * reports the result by message, sound and log. The form closes only after a successful write;
 * otherwise it stays open for another try.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Common;


namespace TelteLor
{
	public class frmClearTag : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
	
		private System.Windows.Forms.TextBox txtBytes;
		private System.Windows.Forms.Button btnCancel;
        private Button btnClear;

		private System.ComponentModel.IContainer components = null;


		public frmClearTag()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Focusing and selecting the text lets the user type a count straight over any text
			// already there.
			txtBytes.Focus();
			txtBytes.SelectAll();
			// Clearing is possible only when Program.Licensed is true; Cancel works either way.
			btnClear.Enabled = Program.Licensed;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{			
			this.Close();
		}

		private void btnClear_Click(object sender, System.EventArgs e)
		{
			bool bClearSuccessful = false;
			try
			{
				int numBytes = 0;
                if (txtBytes.Text.Length > 0)
                {
                    // Non-numeric or out-of-range text makes Convert throw, and the catch shows
                    // the invalid-entry message with the form left open. Negative counts are
                    // passed on to ClearTag.
                    numBytes = Convert.ToInt32(txtBytes.Text);
                    if (numBytes == 0)
                        MessageBox.Show(Properties.Resources.ClearTagBytesZero);
                    else
                        bClearSuccessful = ClearTag(numBytes);
                }
                else
                    MessageBox.Show(Properties.Resources.ClearTagEnterBytes);
			}
			catch(Exception ex)
			{
				MessageBox.Show(Properties.Resources.ClearTagInvalidEntry + " " + ex.Message);
			}

			if (bClearSuccessful)
				this.Close();
		}

		private bool ClearTag(int aNumBytes)
		{
			bool bClearSuccessful = false;
			string tagData = "";
			// This is WritePassword, which is separate from the ClearPassword checked before this
			// dialog opened, so a user may be asked twice. Cancelling the prompt denies access
			// without a message.
			string pwd = Program.UserConfig.getAppSettingValue("WritePassword");
			bool bAccessAllowed = true;
			if (pwd.Length > 0)
			{
				frmPassword f = new frmPassword();
				if (f.ShowDialog() == DialogResult.OK)
				{
					if (f.PasswordEntered != pwd)
					{
						bAccessAllowed = false;
						MessageBox.Show(Properties.Resources.InvalidPassword);
					}
				}
				else
					bAccessAllowed = false;
			}

			if (bAccessAllowed)
			{
				try
				{
					// beep cue before we start
					if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true")
						Program.PlaySuccess();

					Cursor.Current = Cursors.WaitCursor;
					// This builds aNumBytes NUL characters, e.g. 16 gives sixteen '\0', which are
					// written from address 0. A negative count throws here; the catch logs it, shows
					// the failure and returns false, so the dialog stays open.
					tagData = tagData.PadRight(aNumBytes,'\0');

					if (tagData.Length > 0)
					{
						if (Program.Logic.RFID.Write(0, tagData))
						{
							bClearSuccessful = true;
							if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true")
								Program.PlaySuccess();
							MessageBox.Show(Properties.Resources.ClearTagSuccess);

							Common.Logger.append("frmClearTag - ClearTag successfully cleard " + aNumBytes.ToString() + " bytes", Common.Logger.ALL); 
						}
						else
						{
							if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true")
								Program.PlayFail();
							string strErr = Program.Logic.RFID.GetErrorString();
							// The failure message appears only when the reader returns non-empty
							// error text; the log entry is written either way.
							if (strErr.Length > 0)
								MessageBox.Show(Properties.Resources.ClearTagFailed + " " + strErr);

							Common.Logger.append("frmClearTag - ClearTag failed: " + strErr, Common.Logger.ALL); 
						}
					}

					Cursor.Current = Cursors.Default;
				}
				catch(Exception ex)
				{
					Common.Logger.append("frmClearTag - ClearTag error: " + ex.Message, Common.Logger.ALL);
					// The cursor is reset here as well, so a thrown write does not leave the wait
					// cursor showing.
					Cursor.Current = Cursors.Default;
					MessageBox.Show(Properties.Resources.ClearTagFailed + " " + ex.Message);
				}
			}

			return bClearSuccessful;
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmClearTag));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label1 = new System.Windows.Forms.Label();
			this.txtBytes = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.SuspendLayout();

			// 
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";

			// 
			// txtBytes
			//
			resources.ApplyResources(this.txtBytes, "txtBytes");
			this.txtBytes.Name = "txtBytes";

			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";

			// 
			// btnClear
			//
			resources.ApplyResources(this.btnClear, "btnClear");
			this.btnClear.Name = "btnClear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);

			// 
			// frmClearTag
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtBytes);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmClearTag";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion

	}
}
