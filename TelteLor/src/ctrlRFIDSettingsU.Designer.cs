namespace TelteLor
{
    partial class ctrlRFIDSettingsU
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlRFIDSettingsU));
            this.pnlRFIDUSettings = new System.Windows.Forms.Panel();
            this.chkAutoSave = new System.Windows.Forms.CheckBox();
            this.cmbTransmitPower = new System.Windows.Forms.ComboBox();
            this.chkRadioPower = new System.Windows.Forms.CheckBox();
            this.btnSaveU = new System.Windows.Forms.Button();
            this.labelU7 = new System.Windows.Forms.Label();
            this.cmbSLFlag = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbInvState = new System.Windows.Forms.ComboBox();
            this.chkStateAware = new System.Windows.Forms.CheckBox();
            this.labelU3 = new System.Windows.Forms.Label();
            this.txtTagTransitTime = new System.Windows.Forms.TextBox();
            this.labelU5 = new System.Windows.Forms.Label();
            this.txtTagPopulation = new System.Windows.Forms.TextBox();
            this.labelU2 = new System.Windows.Forms.Label();
            this.cmbSession = new System.Windows.Forms.ComboBox();
            this.labelU1 = new System.Windows.Forms.Label();
            this.labelRFIDU31 = new System.Windows.Forms.Label();
            this.cmbRFModeTable = new System.Windows.Forms.ComboBox();
            this.labelRFIDU21 = new System.Windows.Forms.Label();
            this.chkRFIDUNoBeep = new System.Windows.Forms.CheckBox();
            this.btnFactorDefaults = new System.Windows.Forms.Button();
            this.labelRFIDU9 = new System.Windows.Forms.Label();
            this.labelRFIDU8 = new System.Windows.Forms.Label();
            this.txtTransmitPower = new System.Windows.Forms.TextBox();
            this.labelRFIDU7 = new System.Windows.Forms.Label();
            this.txtMaxSizeMemBank = new System.Windows.Forms.TextBox();
            this.labelRFIDU2 = new System.Windows.Forms.Label();
            this.txtMaxIDLength = new System.Windows.Forms.TextBox();
            this.labelRFIDU3 = new System.Windows.Forms.Label();
            this.txtMaxTagCount = new System.Windows.Forms.TextBox();
            this.btnClearReports = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.labelRFIDU1 = new System.Windows.Forms.Label();
            this.pnlRFIDUBarcode = new System.Windows.Forms.Panel();
            this.btnSaveUBarcode = new System.Windows.Forms.Button();
            this.chkRFIDUBarcodeError = new System.Windows.Forms.CheckBox();
            this.chkRFIDUBarcodeSuccess = new System.Windows.Forms.CheckBox();
            this.labelRFIDU6 = new System.Windows.Forms.Label();
            this.chkRFIDUUseCRC = new System.Windows.Forms.CheckBox();
            this.labelRFIDU5 = new System.Windows.Forms.Label();
            this.pnlRFIDUSettings.SuspendLayout();
            this.pnlRFIDUBarcode.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlRFIDUSettings
            // 
            this.pnlRFIDUSettings.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pnlRFIDUSettings.Controls.Add(this.chkAutoSave);
            this.pnlRFIDUSettings.Controls.Add(this.cmbTransmitPower);
            this.pnlRFIDUSettings.Controls.Add(this.chkRadioPower);
            this.pnlRFIDUSettings.Controls.Add(this.btnSaveU);
            this.pnlRFIDUSettings.Controls.Add(this.labelU7);
            this.pnlRFIDUSettings.Controls.Add(this.cmbSLFlag);
            this.pnlRFIDUSettings.Controls.Add(this.label6);
            this.pnlRFIDUSettings.Controls.Add(this.cmbInvState);
            this.pnlRFIDUSettings.Controls.Add(this.chkStateAware);
            this.pnlRFIDUSettings.Controls.Add(this.labelU3);
            this.pnlRFIDUSettings.Controls.Add(this.txtTagTransitTime);
            this.pnlRFIDUSettings.Controls.Add(this.labelU5);
            this.pnlRFIDUSettings.Controls.Add(this.txtTagPopulation);
            this.pnlRFIDUSettings.Controls.Add(this.labelU2);
            this.pnlRFIDUSettings.Controls.Add(this.cmbSession);
            this.pnlRFIDUSettings.Controls.Add(this.labelU1);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU31);
            this.pnlRFIDUSettings.Controls.Add(this.cmbRFModeTable);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU21);
            this.pnlRFIDUSettings.Controls.Add(this.chkRFIDUNoBeep);
            this.pnlRFIDUSettings.Controls.Add(this.btnFactorDefaults);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU9);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU8);
            this.pnlRFIDUSettings.Controls.Add(this.txtTransmitPower);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU7);
            this.pnlRFIDUSettings.Controls.Add(this.txtMaxSizeMemBank);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU2);
            this.pnlRFIDUSettings.Controls.Add(this.txtMaxIDLength);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU3);
            this.pnlRFIDUSettings.Controls.Add(this.txtMaxTagCount);
            this.pnlRFIDUSettings.Controls.Add(this.btnClearReports);
            this.pnlRFIDUSettings.Controls.Add(this.label4);
            this.pnlRFIDUSettings.Controls.Add(this.labelRFIDU1);
            resources.ApplyResources(this.pnlRFIDUSettings, "pnlRFIDUSettings");
            this.pnlRFIDUSettings.Name = "pnlRFIDUSettings";
            // 
            // chkAutoSave
            // 
            resources.ApplyResources(this.chkAutoSave, "chkAutoSave");
            this.chkAutoSave.Name = "chkAutoSave";
            // 
            // cmbTransmitPower
            // 
            resources.ApplyResources(this.cmbTransmitPower, "cmbTransmitPower");
            this.cmbTransmitPower.Name = "cmbTransmitPower";
            // 
            // chkRadioPower
            // 
            resources.ApplyResources(this.chkRadioPower, "chkRadioPower");
            this.chkRadioPower.Name = "chkRadioPower";
            // 
            // btnSaveU
            // 
            resources.ApplyResources(this.btnSaveU, "btnSaveU");
            this.btnSaveU.Name = "btnSaveU";
            this.btnSaveU.Click += new System.EventHandler(this.btnSaveU_Click);
            // 
            // labelU7
            // 
            resources.ApplyResources(this.labelU7, "labelU7");
            this.labelU7.Name = "labelU7";
            // 
            // cmbSLFlag
            // 
            this.cmbSLFlag.Items.Add(resources.GetString("cmbSLFlag.Items"));
            this.cmbSLFlag.Items.Add(resources.GetString("cmbSLFlag.Items1"));
            resources.ApplyResources(this.cmbSLFlag, "cmbSLFlag");
            this.cmbSLFlag.Name = "cmbSLFlag";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cmbInvState
            // 
            this.cmbInvState.Items.Add(resources.GetString("cmbInvState.Items"));
            this.cmbInvState.Items.Add(resources.GetString("cmbInvState.Items1"));
            resources.ApplyResources(this.cmbInvState, "cmbInvState");
            this.cmbInvState.Name = "cmbInvState";
            // 
            // chkStateAware
            // 
            resources.ApplyResources(this.chkStateAware, "chkStateAware");
            this.chkStateAware.Name = "chkStateAware";
            this.chkStateAware.CheckStateChanged += new System.EventHandler(this.chkStateAware_CheckStateChanged);
            // 
            // labelU3
            // 
            resources.ApplyResources(this.labelU3, "labelU3");
            this.labelU3.Name = "labelU3";
            // 
            // txtTagTransitTime
            // 
            resources.ApplyResources(this.txtTagTransitTime, "txtTagTransitTime");
            this.txtTagTransitTime.Name = "txtTagTransitTime";
            // 
            // labelU5
            // 
            resources.ApplyResources(this.labelU5, "labelU5");
            this.labelU5.Name = "labelU5";
            // 
            // txtTagPopulation
            // 
            resources.ApplyResources(this.txtTagPopulation, "txtTagPopulation");
            this.txtTagPopulation.Name = "txtTagPopulation";
            // 
            // labelU2
            // 
            resources.ApplyResources(this.labelU2, "labelU2");
            this.labelU2.Name = "labelU2";
            // 
            // cmbSession
            // 
            this.cmbSession.Items.Add(resources.GetString("cmbSession.Items"));
            this.cmbSession.Items.Add(resources.GetString("cmbSession.Items1"));
            this.cmbSession.Items.Add(resources.GetString("cmbSession.Items2"));
            this.cmbSession.Items.Add(resources.GetString("cmbSession.Items3"));
            resources.ApplyResources(this.cmbSession, "cmbSession");
            this.cmbSession.Name = "cmbSession";
            // 
            // labelU1
            // 
            resources.ApplyResources(this.labelU1, "labelU1");
            this.labelU1.Name = "labelU1";
            // 
            // labelRFIDU31
            // 
            resources.ApplyResources(this.labelRFIDU31, "labelRFIDU31");
            this.labelRFIDU31.Name = "labelRFIDU31";
            // 
            // cmbRFModeTable
            // 
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items1"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items2"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items3"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items4"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items5"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items6"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items7"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items8"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items9"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items10"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items11"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items12"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items13"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items14"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items15"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items16"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items17"));
            this.cmbRFModeTable.Items.Add(resources.GetString("cmbRFModeTable.Items18"));
            resources.ApplyResources(this.cmbRFModeTable, "cmbRFModeTable");
            this.cmbRFModeTable.Name = "cmbRFModeTable";
            // 
            // labelRFIDU21
            // 
            resources.ApplyResources(this.labelRFIDU21, "labelRFIDU21");
            this.labelRFIDU21.Name = "labelRFIDU21";
            // 
            // chkRFIDUNoBeep
            // 
            resources.ApplyResources(this.chkRFIDUNoBeep, "chkRFIDUNoBeep");
            this.chkRFIDUNoBeep.Name = "chkRFIDUNoBeep";
            // 
            // btnFactorDefaults
            // 
            resources.ApplyResources(this.btnFactorDefaults, "btnFactorDefaults");
            this.btnFactorDefaults.Name = "btnFactorDefaults";
            this.btnFactorDefaults.Click += new System.EventHandler(this.btnFactorDefaults_Click);
            // 
            // labelRFIDU9
            // 
            resources.ApplyResources(this.labelRFIDU9, "labelRFIDU9");
            this.labelRFIDU9.Name = "labelRFIDU9";
            // 
            // labelRFIDU8
            // 
            resources.ApplyResources(this.labelRFIDU8, "labelRFIDU8");
            this.labelRFIDU8.Name = "labelRFIDU8";
            // 
            // txtTransmitPower
            // 
            resources.ApplyResources(this.txtTransmitPower, "txtTransmitPower");
            this.txtTransmitPower.Name = "txtTransmitPower";
            // 
            // labelRFIDU7
            // 
            resources.ApplyResources(this.labelRFIDU7, "labelRFIDU7");
            this.labelRFIDU7.Name = "labelRFIDU7";
            // 
            // txtMaxSizeMemBank
            // 
            resources.ApplyResources(this.txtMaxSizeMemBank, "txtMaxSizeMemBank");
            this.txtMaxSizeMemBank.Name = "txtMaxSizeMemBank";
            // 
            // labelRFIDU2
            // 
            resources.ApplyResources(this.labelRFIDU2, "labelRFIDU2");
            this.labelRFIDU2.Name = "labelRFIDU2";
            // 
            // txtMaxIDLength
            // 
            resources.ApplyResources(this.txtMaxIDLength, "txtMaxIDLength");
            this.txtMaxIDLength.Name = "txtMaxIDLength";
            // 
            // labelRFIDU3
            // 
            resources.ApplyResources(this.labelRFIDU3, "labelRFIDU3");
            this.labelRFIDU3.Name = "labelRFIDU3";
            // 
            // txtMaxTagCount
            // 
            resources.ApplyResources(this.txtMaxTagCount, "txtMaxTagCount");
            this.txtMaxTagCount.Name = "txtMaxTagCount";
            // 
            // btnClearReports
            // 
            resources.ApplyResources(this.btnClearReports, "btnClearReports");
            this.btnClearReports.Name = "btnClearReports";
            this.btnClearReports.Click += new System.EventHandler(this.btnClearTag_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // labelRFIDU1
            // 
            resources.ApplyResources(this.labelRFIDU1, "labelRFIDU1");
            this.labelRFIDU1.Name = "labelRFIDU1";
            // 
            // pnlRFIDUBarcode
            // 
            this.pnlRFIDUBarcode.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pnlRFIDUBarcode.Controls.Add(this.btnSaveUBarcode);
            this.pnlRFIDUBarcode.Controls.Add(this.chkRFIDUUseCRC);
            this.pnlRFIDUBarcode.Controls.Add(this.chkRFIDUBarcodeError);
            this.pnlRFIDUBarcode.Controls.Add(this.chkRFIDUBarcodeSuccess);
            this.pnlRFIDUBarcode.Controls.Add(this.labelRFIDU6);
            this.pnlRFIDUBarcode.Controls.Add(this.labelRFIDU5);
            resources.ApplyResources(this.pnlRFIDUBarcode, "pnlRFIDUBarcode");
            this.pnlRFIDUBarcode.Name = "pnlRFIDUBarcode";
            // 
            // btnSaveUBarcode
            // 
            resources.ApplyResources(this.btnSaveUBarcode, "btnSaveUBarcode");
            this.btnSaveUBarcode.Name = "btnSaveUBarcode";
            this.btnSaveUBarcode.Click += new System.EventHandler(this.btnSaveBarcode_Click);
            // 
            // chkRFIDUBarcodeError
            // 
            resources.ApplyResources(this.chkRFIDUBarcodeError, "chkRFIDUBarcodeError");
            this.chkRFIDUBarcodeError.Name = "chkRFIDUBarcodeError";
            // 
            // chkRFIDUBarcodeSuccess
            // 
            resources.ApplyResources(this.chkRFIDUBarcodeSuccess, "chkRFIDUBarcodeSuccess");
            this.chkRFIDUBarcodeSuccess.Name = "chkRFIDUBarcodeSuccess";
            // 
            // labelRFIDU6
            // 
            resources.ApplyResources(this.labelRFIDU6, "labelRFIDU6");
            this.labelRFIDU6.Name = "labelRFIDU6";
            // 
            // chkRFIDUUseCRC
            // 
            resources.ApplyResources(this.chkRFIDUUseCRC, "chkRFIDUUseCRC");
            this.chkRFIDUUseCRC.Name = "chkRFIDUUseCRC";
            // 
            // labelRFIDU5
            // 
            resources.ApplyResources(this.labelRFIDU5, "labelRFIDU5");
            this.labelRFIDU5.Name = "labelRFIDU5";
            // 
            // ctrlRFIDSettingsU
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlRFIDUBarcode);
            this.Controls.Add(this.pnlRFIDUSettings);
            this.Name = "ctrlRFIDSettingsU";
            resources.ApplyResources(this, "$this");
            this.pnlRFIDUSettings.ResumeLayout(false);
            this.pnlRFIDUBarcode.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlRFIDUSettings;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelRFIDU1;
        private System.Windows.Forms.Panel pnlRFIDUBarcode;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox chkRFIDUBarcodeError;
        private System.Windows.Forms.CheckBox chkRFIDUBarcodeSuccess;
        private System.Windows.Forms.Label labelRFIDU6;
        private System.Windows.Forms.Label labelRFIDU5;
        private System.Windows.Forms.Button btnSaveUBarcode;
        private System.Windows.Forms.Button btnClearReports;
        private System.Windows.Forms.Label labelRFIDU3;
        private System.Windows.Forms.TextBox txtMaxTagCount;
        private System.Windows.Forms.Label labelRFIDU8;
        private System.Windows.Forms.TextBox txtTransmitPower;
        private System.Windows.Forms.Label labelRFIDU7;
        private System.Windows.Forms.TextBox txtMaxSizeMemBank;
        private System.Windows.Forms.Label labelRFIDU2;
        private System.Windows.Forms.TextBox txtMaxIDLength;
        private System.Windows.Forms.Button btnFactorDefaults;
        private System.Windows.Forms.Label labelRFIDU9;
        private System.Windows.Forms.CheckBox chkRFIDUNoBeep;
        private System.Windows.Forms.CheckBox chkRFIDUUseCRC;
        private System.Windows.Forms.ComboBox cmbRFModeTable;
        private System.Windows.Forms.Label labelRFIDU21;
        private System.Windows.Forms.Label labelU2;
        private System.Windows.Forms.ComboBox cmbSession;
        private System.Windows.Forms.Label labelU1;
        private System.Windows.Forms.Label labelRFIDU31;
        private System.Windows.Forms.Label labelU7;
        private System.Windows.Forms.ComboBox cmbSLFlag;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbInvState;
        private System.Windows.Forms.CheckBox chkStateAware;
        private System.Windows.Forms.Label labelU3;
        private System.Windows.Forms.TextBox txtTagTransitTime;
        private System.Windows.Forms.Label labelU5;
        private System.Windows.Forms.TextBox txtTagPopulation;
        private System.Windows.Forms.Button btnSaveU;
        private System.Windows.Forms.CheckBox chkRadioPower;
        private System.Windows.Forms.ComboBox cmbTransmitPower;
        private System.Windows.Forms.CheckBox chkAutoSave;
    }
}
