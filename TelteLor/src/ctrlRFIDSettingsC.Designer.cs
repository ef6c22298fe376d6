namespace TelteLor
{
    partial class ctrlRFIDSettingsC
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlRFIDSettingsC));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbReadTimeout = new System.Windows.Forms.ComboBox();
            this.chkAutoSave = new System.Windows.Forms.CheckBox();
            this.btnClearTag = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.chkContinuous = new System.Windows.Forms.CheckBox();
            this.cbSoundOnSuccess = new System.Windows.Forms.CheckBox();
            this.cbSoundErr = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbUseCRCCheck = new System.Windows.Forms.CheckBox();
            this.rb12211 = new System.Windows.Forms.RadioButton();
            this.rb12204 = new System.Windows.Forms.RadioButton();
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
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.chkContinuous);
            this.panel1.Controls.Add(this.cbSoundOnSuccess);
            this.panel1.Controls.Add(this.cbSoundErr);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cbUseCRCCheck);
            this.panel1.Controls.Add(this.rb12211);
            this.panel1.Controls.Add(this.rb12204);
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
            // cbSoundErr
            // 
            resources.ApplyResources(this.cbSoundErr, "cbSoundErr");
            this.cbSoundErr.Name = "cbSoundErr";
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
            // rb12211
            // 
            resources.ApplyResources(this.rb12211, "rb12211");
            this.rb12211.Name = "rb12211";
            // 
            // rb12204
            // 
            resources.ApplyResources(this.rb12204, "rb12204");
            this.rb12204.Name = "rb12204";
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
            this.panel2.Controls.Add(this.checkBox3);
            this.panel2.Controls.Add(this.btnSaveBarcode);
            this.panel2.Controls.Add(this.chkBarcodeError);
            this.panel2.Controls.Add(this.chkBarcodeSuccess);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.label5);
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
            // ctrlRFIDSettingsC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ctrlRFIDSettingsC";
            resources.ApplyResources(this, "$this");
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkContinuous;
        private System.Windows.Forms.CheckBox cbSoundOnSuccess;
        private System.Windows.Forms.CheckBox cbSoundErr;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbUseCRCCheck;
        private System.Windows.Forms.RadioButton rb12211;
        private System.Windows.Forms.RadioButton rb12204;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox chkBarcodeError;
        private System.Windows.Forms.CheckBox chkBarcodeSuccess;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnSaveBarcode;
        private System.Windows.Forms.Button btnClearTag;
        private System.Windows.Forms.CheckBox chkAutoSave;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbReadTimeout;
    }
}
