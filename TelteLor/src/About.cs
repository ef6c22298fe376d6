/*
 * A user control that shows the RFID driver DLL version, the configured reader type, the running
 * assembly's version and the stored activation code. The constructor only builds the layout, and
 * updateDisplay must be called to fill the value labels. The change-head button asks Program.Logic
 * to pick a reader interface and then refreshes the labels. The register button opens
 * frmRegistration on the shared Program.RegistrationInfo, then rechecks the saved code and sets
 * Program.Licensed, which the rest of the program reads.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;

using System.Reflection;

using TelteLor;
using Common;

namespace TelteLor
{
	/// <summary>
	/// About panel showing the driver DLL version, the reader head type, the application version
	/// and the activation state.
	/// </summary>
	public class About : UserControl
	{
        private PictureBox pictureBox1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label lblVersion;
        private Label lblDllVersion;
        private Label lblHeadType;
        private Label label9;
        private Label label7;
        private Label label8;
        private Button btnChangeHead;
        private Label lblActivation;
        private Label lblActivationText;
        private Button btnRegister;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only the designer layout is built here, so the value labels keep their resource text
        /// until updateDisplay runs.
        /// </summary>
        public About()
        {
            InitializeComponent();
        }

        public void updateDisplay()
        {
            // Each value is read in its own try, so one failure leaves the others displayed.
            try
            {
                lblDllVersion.Text = Program.Logic.RFID.GetDLLVersion();
            }
            catch (Exception) { }

            try
            {
                // The rfidtype setting is upper-cased after the resource prefix. If the lookup
                // returns null, ToUpper throws and the catch leaves the label as it was.
                lblHeadType.Text = TelteLor.Properties.Resources.ZENTAVIO + " " + Program.AppConfig.getAppSettingValue("rfidtype").ToUpper();
            }
            catch (Exception) { }

            try
            {
                lblVersion.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception) { }

            try
            {
                string lActivationCode = Program.RegistrationInfo.getAppSettingValue("activation");
                // A missing or empty activation value shows as "Not activated".
                if (lActivationCode != null && lActivationCode.Length > 0)
                {
                    lblActivationText.Text = "Activation:";
                    // Both branches set the same caption, so the caption is set whether or not a
                    // code exists.
                    lblActivation.Text = lActivationCode;
                }
                else
                {
                    lblActivationText.Text = "Activation:";
                    lblActivation.Text = "Not activated";
                }
            }
            catch (Exception) { }
        }

        private void btnChangeHead_Click(object sender, EventArgs e)
        {
            // The restart notice appears only when a new interface was selected. The display is
            // refreshed either way.
            if (Program.Logic.selectRFIDInterface(Program.CurrentTemplate, true, false))
                MessageBox.Show(TelteLor.Properties.Resources.RestartApplication);
            updateDisplay();
        }

        void btnRegister_Click(object sender, System.EventArgs e)
        {
            Config lConfig = Program.RegistrationInfo;
            long lActCode = lConfig.getAppSettingLong("activation"); // do not localize
            frmRegistration lRegForm = new frmRegistration();
            // The dialog writes into the Config it is given, which is why the value is read back
            // from Program.RegistrationInfo below.
            lRegForm.initialize(lConfig);
            lRegForm.ShowDialog();

            // The code is read again after the dialog closes, so anything saved there is used to
            // recheck the licence.
            lActCode = Program.RegistrationInfo.getAppSettingLong("activation"); // do not localize
            // Program.Licensed is overwritten on every return from the dialog, including when the
            // dialog was closed without changes.
            Program.Licensed = Program.CheckKey(lActCode);
            if (!Program.Licensed)
            {
                MessageBox.Show(Properties.Resources.NotLicensed);
            }
        }

        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only when called from Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblDllVersion = new System.Windows.Forms.Label();
            this.lblHeadType = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.btnChangeHead = new System.Windows.Forms.Button();
            this.lblActivation = new System.Windows.Forms.Label();
            this.lblActivationText = new System.Windows.Forms.Label();
            this.btnRegister = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // lblVersion
            // 
            this.lblVersion.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // lblDllVersion
            // 
            this.lblDllVersion.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblDllVersion, "lblDllVersion");
            this.lblDllVersion.Name = "lblDllVersion";
            // 
            // lblHeadType
            // 
            this.lblHeadType.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblHeadType, "lblHeadType");
            this.lblHeadType.Name = "lblHeadType";
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // btnChangeHead
            // 
            resources.ApplyResources(this.btnChangeHead, "btnChangeHead");
            this.btnChangeHead.Name = "btnChangeHead";
            this.btnChangeHead.Click += new System.EventHandler(this.btnChangeHead_Click);
            // 
            // lblActivation
            // 
            this.lblActivation.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblActivation, "lblActivation");
            this.lblActivation.Name = "lblActivation";
            // 
            // lblActivationText
            // 
            this.lblActivationText.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblActivationText, "lblActivationText");
            this.lblActivationText.Name = "lblActivationText";
            // 
            // btnRegister
            // 
            resources.ApplyResources(this.btnRegister, "btnRegister");
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // About
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.lblActivation);
            this.Controls.Add(this.lblActivationText);
            this.Controls.Add(this.btnChangeHead);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.lblHeadType);
            this.Controls.Add(this.lblDllVersion);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "About";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
		#endregion

    }
}
