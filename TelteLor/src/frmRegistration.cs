/*
 * A dialog that shows a Config's registration details in text boxes, with the machine's MAC
 * address as the serial. initialize must be called before the dialog is shown so that Registration
 * and the serial label are set. The get-activation button validates the boxes, saves every detail
 * except the activation code to Registration.xml under the application path, and then asks the
 * licence service first whether activation may proceed and then to activate. The activate button
 * validates the boxes and saves them together with the typed activation code. ValidateEntries is
 * the gate for both buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Common;
using ZENTAVIO;

namespace TelteLor
{
    /// <summary>
    /// Dialog that collects registration details, saves them to Registration.xml and can request
    /// activation from the licence web service.
    /// </summary>
    public class frmRegistration : System.Windows.Forms.Form
    {
        /// <summary>
        /// The Config that both buttons write into and save. It is set by initialize, or created by
        /// btnActivate_Click when it is still null.
        /// </summary>
        Config mRegistration;

        public Config Registration
        {
            get { return mRegistration; }
            set { mRegistration = value; }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Only the controls are built here. The caller has to call initialize afterwards, as About
        /// does before ShowDialog.
        /// </summary>
        public frmRegistration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null config leaves every box empty, and btnActivate_Click then creates one. The
        /// registration code is the only value shown without trimming.
        /// </summary>
        public void initialize(Config aRegInfo)
        {
            Registration = aRegInfo;
            // The serial shown is the MAC address. An empty one makes ValidateEntries fail without
            // any message.
            lblRegSerialValue.Text = Program.GetMacAddress();
            if (Registration != null)
            {
                txtRegCode.Text = Registration.getAppSettingValue("registrationcode");
                txtRegName.Text = Registration.getAppSettingValue("contact").Trim();
                txtRegCompany.Text = Registration.getAppSettingValue("company").Trim();
                txtRegEmail.Text = Registration.getAppSettingValue("email").Trim();
                // FixPhone is applied both here and when saving, so the box shows the same form
                // that is stored.
                txtRegPhone.Text = Program.FixPhone(Registration.getAppSettingValue("phone").Trim());
                // The stored activation code is shown so that btnActivate_Click saves it back
                // unchanged unless the user edits it.
                txtRegActivation.Text = Registration.getAppSettingValue("activation").Trim();
            }
        }

        private System.Windows.Forms.Label lblRegSerial;
        private System.Windows.Forms.Label lblRegCode;
        private System.Windows.Forms.Label lblRegName;
        private System.Windows.Forms.Label lblRegCompany;
        private System.Windows.Forms.Label lblRegEmail;
        private System.Windows.Forms.Label lblRegPhone;
        private System.Windows.Forms.Label lblRegSerialValue;
        private System.Windows.Forms.TextBox txtRegCode;
        private System.Windows.Forms.TextBox txtRegName;
        private System.Windows.Forms.TextBox txtRegCompany;
        private System.Windows.Forms.TextBox txtRegEmail;
        private System.Windows.Forms.TextBox txtRegPhone;
        private System.Windows.Forms.TextBox txtRegActivation;
        private System.Windows.Forms.Label lblRegActivation;
        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.Button btnGetActivation;

        private void btnGetActivation_Click(object sender, EventArgs e)
        {
            if (ValidateEntries())
            {
                // The details are saved before the service is contacted, so they are kept even
                // when the service cannot be reached.
                Registration.setAppSettingValue("registrationcode", txtRegCode.Text.Trim());
                Registration.setAppSettingValue("contact", txtRegName.Text.Trim());
                Registration.setAppSettingValue("company", txtRegCompany.Text.Trim());
                Registration.setAppSettingValue("email", txtRegEmail.Text.Trim());
                Registration.setAppSettingValue("phone", Program.FixPhone(txtRegPhone.Text.Trim()));
                // This is the same path that btnActivate_Click uses to create and save the Config.
                Registration.Save(Program.AppPath + "//Registration.xml");
                string mac = Program.GetMacAddress();
                string regInfo = Program.GetRegistrationInfoStr();

                // connect to web service and request activation
                WebLicenseSoapClient client = Program.ConnectToService(Program.ServiceAddress);

                // When ConnectToService returns null, nothing further happens and no message is
                // shown, but the details saved above remain.
                if (client != null)
                {
                    // An empty result means activation may go ahead. Any other text is shown to
                    // the user as is.
                    string lResult = client.ActivateCheck(Program.GetRegistrationInfoStr(), mac);
                    if (lResult.Length == 0)
                    {
                        // Activate gets the registration code just stored in the Config, together
                        // with the MAC address and the info string taken before connecting.
                        string lActivation = client.Activate(Registration.getAppSettingValue("registrationcode"), mac, regInfo);
                    }
                    else
                        MessageBox.Show(lResult);
                }
            }
        }

        /// <summary>
        /// Because this button's DialogResult is OK, clicking it closes the dialog even when
        /// validation fails and nothing is saved.
        /// </summary>
        private void btnActivate_Click(object sender, EventArgs e)
        {
            // A dialog opened with a null Config gets one bound to Registration.xml here, so the
            // save below has a target.
            if (Registration == null)
                Registration = new Config(Program.AppPath + "//Registration.xml");
            if (ValidateEntries())
            {
                // The activation key is the one About reads back after the dialog closes and
                // passes to Program.CheckKey.
                Registration.setAppSettingValue("activation", txtRegActivation.Text.Trim());
                Registration.setAppSettingValue("registrationcode", txtRegCode.Text.Trim());
                Registration.setAppSettingValue("contact", txtRegName.Text.Trim());
                Registration.setAppSettingValue("company", txtRegCompany.Text.Trim());
                Registration.setAppSettingValue("email", txtRegEmail.Text.Trim());
                Registration.setAppSettingValue("phone", Program.FixPhone(txtRegPhone.Text.Trim()));
                // The file is saved only when every check passed. Otherwise the Config's values
                // are left untouched.
                Registration.Save(Program.AppPath + "//Registration.xml");
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one message is shown
        /// at a time.
        /// </summary>
        bool ValidateEntries()
        {
            bool lValidated = true;

            // The serial check comes first and shows no message, so a missing MAC address silently
            // blocks both buttons.
            if (lblRegSerialValue.Text.Trim().Length == 0)
            {
                lValidated = false;
            }

            // registration code
            if (lValidated && txtRegCode.Text.Trim().Length == 0)
            {
                MessageBox.Show(TelteLor.Properties.Resources.RegistrationCode + " " + TelteLor.Properties.Resources.MustBeEntered);
                lValidated = false;
            }

            // contact name
            if (lValidated && txtRegName.Text.Trim().Length == 0)
            {
                // With the code filled in but the name and email empty, this check fails and the
                // later ones are skipped, so only the contact-name message appears.
                MessageBox.Show(TelteLor.Properties.Resources.ContactName + " " + TelteLor.Properties.Resources.MustBeEntered);
                lValidated = false;
            }

            // contact company name
            if (lValidated && txtRegCompany.Text.Trim().Length == 0)
            {
                MessageBox.Show(TelteLor.Properties.Resources.CompanyName + " " + TelteLor.Properties.Resources.MustBeEntered);
                lValidated = false;
            }


            // contact phone #
            if (lValidated && txtRegPhone.Text.Trim().Length == 0)
            {
                // The phone is checked before the email, so when both are empty the user is asked
                // for the phone first.
                MessageBox.Show(TelteLor.Properties.Resources.Phone + " " + TelteLor.Properties.Resources.MustBeEntered);
                lValidated = false;
            }
            // contact email
            if (lValidated && txtRegEmail.Text.Trim().Length == 0)
            {
                MessageBox.Show(TelteLor.Properties.Resources.Email + " " + TelteLor.Properties.Resources.MustBeEntered);
                lValidated = false;
            }

            // True only when the serial and all five boxes contain something other than
            // whitespace.
            return lValidated;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // The designer container is released only on an explicit Dispose.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Text and positions come from the resource file through ApplyResources. Only the two
        /// buttons get Click handlers, and only btnActivate closes the dialog by its DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRegistration));
            this.lblRegSerial = new System.Windows.Forms.Label();
            this.lblRegCode = new System.Windows.Forms.Label();
            this.lblRegName = new System.Windows.Forms.Label();
            this.lblRegCompany = new System.Windows.Forms.Label();
            this.lblRegEmail = new System.Windows.Forms.Label();
            this.lblRegPhone = new System.Windows.Forms.Label();
            this.lblRegSerialValue = new System.Windows.Forms.Label();
            this.txtRegCode = new System.Windows.Forms.TextBox();
            this.txtRegName = new System.Windows.Forms.TextBox();
            this.txtRegCompany = new System.Windows.Forms.TextBox();
            this.txtRegEmail = new System.Windows.Forms.TextBox();
            this.txtRegPhone = new System.Windows.Forms.TextBox();
            this.txtRegActivation = new System.Windows.Forms.TextBox();
            this.lblRegActivation = new System.Windows.Forms.Label();
            this.btnActivate = new System.Windows.Forms.Button();
            this.btnGetActivation = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblRegSerial
            // 
            resources.ApplyResources(this.lblRegSerial, "lblRegSerial");
            this.lblRegSerial.Name = "lblRegSerial";
            // 
            // lblRegCode
            // 
            resources.ApplyResources(this.lblRegCode, "lblRegCode");
            this.lblRegCode.Name = "lblRegCode";
            // 
            // lblRegName
            // 
            resources.ApplyResources(this.lblRegName, "lblRegName");
            this.lblRegName.Name = "lblRegName";
            // 
            // lblRegCompany
            // 
            resources.ApplyResources(this.lblRegCompany, "lblRegCompany");
            this.lblRegCompany.Name = "lblRegCompany";
            // 
            // lblRegEmail
            // 
            resources.ApplyResources(this.lblRegEmail, "lblRegEmail");
            this.lblRegEmail.Name = "lblRegEmail";
            // 
            // lblRegPhone
            // 
            resources.ApplyResources(this.lblRegPhone, "lblRegPhone");
            this.lblRegPhone.Name = "lblRegPhone";
            // 
            // lblRegSerialValue
            // 
            resources.ApplyResources(this.lblRegSerialValue, "lblRegSerialValue");
            this.lblRegSerialValue.Name = "lblRegSerialValue";
            // 
            // txtRegCode
            // 
            resources.ApplyResources(this.txtRegCode, "txtRegCode");
            this.txtRegCode.Name = "txtRegCode";
            // 
            // txtRegName
            // 
            resources.ApplyResources(this.txtRegName, "txtRegName");
            this.txtRegName.Name = "txtRegName";
            // 
            // txtRegCompany
            // 
            resources.ApplyResources(this.txtRegCompany, "txtRegCompany");
            this.txtRegCompany.Name = "txtRegCompany";
            // 
            // txtRegEmail
            // 
            resources.ApplyResources(this.txtRegEmail, "txtRegEmail");
            this.txtRegEmail.Name = "txtRegEmail";
            // 
            // txtRegPhone
            // 
            resources.ApplyResources(this.txtRegPhone, "txtRegPhone");
            this.txtRegPhone.Name = "txtRegPhone";
            // 
            // txtRegActivation
            // 
            resources.ApplyResources(this.txtRegActivation, "txtRegActivation");
            this.txtRegActivation.Name = "txtRegActivation";
            // 
            // lblRegActivation
            // 
            resources.ApplyResources(this.lblRegActivation, "lblRegActivation");
            this.lblRegActivation.Name = "lblRegActivation";
            // 
            // btnActivate
            // 
            this.btnActivate.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnActivate, "btnActivate");
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // btnGetActivation
            // 
            resources.ApplyResources(this.btnGetActivation, "btnGetActivation");
            this.btnGetActivation.Name = "btnGetActivation";
            this.btnGetActivation.Click += new System.EventHandler(this.btnGetActivation_Click);
            // 
            // frmRegistration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnGetActivation);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.txtRegActivation);
            this.Controls.Add(this.lblRegActivation);
            this.Controls.Add(this.txtRegPhone);
            this.Controls.Add(this.txtRegEmail);
            this.Controls.Add(this.txtRegCompany);
            this.Controls.Add(this.txtRegName);
            this.Controls.Add(this.txtRegCode);
            this.Controls.Add(this.lblRegSerialValue);
            this.Controls.Add(this.lblRegPhone);
            this.Controls.Add(this.lblRegEmail);
            this.Controls.Add(this.lblRegCompany);
            this.Controls.Add(this.lblRegName);
            this.Controls.Add(this.lblRegCode);
            this.Controls.Add(this.lblRegSerial);
            this.Name = "frmRegistration";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
