/*
 * Runs a continuous UHF tag scan through the reader on Program.Logic, lists each tag ID with its
 * count in a grid, and lets the user pick one tag once scanning has stopped. Reader events arrive
 * through four handlers that move onto the UI thread. Progress replaces the scan list and rebinds
 * the grid, and completion restores the buttons and clears the reader thread reference. Clicking a
 * row while no scan runs copies that tag's ID and data to Program.Logic and closes the form with
 * OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RFID;
using RFID_U;

namespace TelteLor
{
    public class frmUHFScan : Form
    {
        /// <summary>
        /// Non-null only while a scan runs; the grid click handlers check this to block selection
        /// during a scan.
        /// </summary>
        ReadThreadU mReadThread = null;
        /// <summary>
        /// Feeds the grid and is the list SelectTag indexes by grid row, so both must keep the same
        /// order.
        /// </summary>
        List<TagDataHolder> mScans = new List<TagDataHolder>();
        private Button btnReadData;
        private Button btnStopScan;
        private Button btnClearData;
        private DataGrid dgScanData;
        private ComboBox cmbIDType;
        private Label label1;
        /// <summary>
        /// True only while the constructor sets the initial combo selection.
        /// </summary>
        bool mInUpdate = false;
        private BindingSource tagDataHolderBindingSource;
        private System.Windows.Forms.Timer tmrReadTimer;
        private System.ComponentModel.IContainer components = null;

        public frmUHFScan()
        {
            InitializeComponent();
            btnStopScan.Enabled = false;
            btnReadData.Enabled = true;
            btnClearData.Enabled = true;
            setDataGridColumnStyles();
            mInUpdate = true;
            cmbIDType.SelectedIndex = 0;
            mInUpdate = false;
        }

        private void setDataGridColumnStyles()
        {
            dgScanData.TableStyles.Clear();
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            // Must equal the table name given to CreateDataTable in setDataToGrid, or the grid
            // does not apply these headers and widths.
            tableStyle.MappingName = "TagDataHolder";

            DataGridTextBoxColumn column = new DataGridTextBoxColumn();
            column.HeaderText = "EPC #";
            column.MappingName = "TagID";
            column.Width = 160;
            tableStyle.GridColumnStyles.Add(column);

            column = new DataGridTextBoxColumn();
            column.HeaderText = "Count";
            column.MappingName = "Count";
            column.Width = 40;
            tableStyle.GridColumnStyles.Add(column);
            dgScanData.TableStyles.Add(tableStyle);
        }

        private void btnReadData_Click(object sender, EventArgs e)
        {
            mScans = new List<TagDataHolder>();
            setDataToGrid();
            tmrReadTimer.Enabled = true;
            // If the reader returns null, no events are hooked and the buttons stay as they are,
            // although the timer is already enabled.
            mReadThread = (ReadThreadU)Program.Logic.RFID.ReadContinuous((uint)Program.Logic.TemplateHolder.DataOffset, Program.Logic.TemplateHolder.DataLength, 2);
            if (mReadThread != null)
            {
                btnReadData.Enabled = false;
                btnClearData.Enabled = false;
                cmbIDType.Enabled = false;
                btnStopScan.Enabled = true;
                // The combo text becomes the thread's mode. The combo is hidden, so it keeps the
                // first item chosen in the constructor.
                mReadThread.Mode = cmbIDType.Text;
                mReadThread.ReadCompleteEvent += new ReadThread.ReadCompleteDelegate(handleReadComplete);
                mReadThread.ReadErrorEvent += new ReadThread.ReadErrorDelegate(handleReadError);
                mReadThread.ReadDataProgressEvent += new ReadThreadU.ReadDataCallbackDelegate(handleReadProgress);
                mReadThread.ReadUHFDataCompleteEvent += new ReadThreadU.ReadUHFDataCompleteDelegate(handleReadUHFComplete);
                mReadThread.StartReading();
            }
        }

        private void handleReadUHFComplete(bool aComplete)
        {
            // When called from another thread, BeginInvoke reposts the same call onto the UI
            // thread without waiting for it.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ReadThreadU.ReadUHFDataCompleteDelegate(handleReadUHFComplete), new object[] { aComplete });
            }
            else
            {
                // The final list comes from the thread itself. Clearing mReadThread afterwards is
                // what allows row selection again.
                mScans = mReadThread.Scans;
                btnReadData.Enabled = true;
                btnStopScan.Enabled = false;
                btnClearData.Enabled = true;
                cmbIDType.Enabled = true;
                if (mScans == null || mScans.Count == 0) MessageBox.Show(TelteLor.Properties.Resources.TagIDNotPresent);
                mReadThread = null;
            }
        }
        private void handleReadProgress(List<TagDataHolder> aHolder)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ReadThreadU.ReadDataCallbackDelegate(handleReadProgress), new object[] { aHolder });
            }
            else
            {
                // Each report replaces the whole list rather than adding to it, so the grid shows
                // the reader's latest snapshot.
                mScans = aHolder;
                setDataToGrid();
            }
        }

        private void handleReadComplete(string aReadData)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ReadThread.ReadCompleteDelegate(handleReadComplete), new object[] { aReadData });
            }
            else
            {
                Program.PlaySuccess();
                ShowDataFromDevice(aReadData, true);
            }
        }
        private void handleReadError(int aErr, string aErrMessage)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ReadThread.ReadErrorDelegate(handleReadError), new object[] { aErr, aErrMessage });
            }
            else
            {
                Program.PlayFail();
                MessageBox.Show(TelteLor.Properties.Resources.ReadError + " " + aErrMessage);
            }
        }

        private void ShowDataFromDevice(string aData, bool aValid)
        {
        }

        private void btnStopScan_Click(object sender, EventArgs e)
        {
            // Only asks the thread to stop. The buttons are re-enabled in handleReadUHFComplete,
            // not here.
            if (mReadThread != null) mReadThread.StopReading();
        }

        private void cmbIDType_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void btnClearData_Click(object sender, EventArgs e)
        {
            mScans = new List<TagDataHolder>();
            // With no data source the grid is empty, and SelectTag's null check blocks selection
            // until the next scan binds it.
            dgScanData.DataSource = null;
        }

        private void dgScanData_Click(object sender, EventArgs e)
        {
            if (mReadThread == null) SelectTag();
        }
        private void SelectTag()
        {
            // Guards against no current row, an unbound grid, and a row index beyond the list.
            if (dgScanData.CurrentRowIndex >= 0 && dgScanData.DataSource != null && mScans.Count > dgScanData.CurrentRowIndex)
            {
                try
                {
                    TagDataHolder tdh = mScans[dgScanData.CurrentRowIndex];
                    if (tdh != null)
                    {
                        Program.Logic.EPCNumber = tdh.TagID;
                        ((RFIDInterfaceU)Program.Logic.RFID).TagID = Program.Logic.EPCNumber;
                        ((RFIDInterfaceU)Program.Logic.RFID).TagData = tdh.TagData;
                    }
                    // The form closes with OK even when the holder is null, in which case
                    // Program.Logic is left unchanged.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error in selection: " + ex.Message);
                }
            }
        }

        private void dgScanData_DoubleClick(object sender, EventArgs e)
        {
            // Any exception raised here is swallowed, unlike on the single-click path.
            try
            {
                if (mReadThread == null) SelectTag();
            }
            catch (Exception ex)
            {
            }
        }
        private void setDataToGrid()
        {
            // Rebuilds the table from mScans on each call and reapplies the column style to match
            // it.
            dgScanData.DataSource = Program.CreateDataTable<TagDataHolder>(mScans, "TagDataHolder");
            setDataGridColumnStyles();
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnReadData = new System.Windows.Forms.Button();
            this.btnStopScan = new System.Windows.Forms.Button();
            this.btnClearData = new System.Windows.Forms.Button();
            this.tagDataHolderBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dgScanData = new System.Windows.Forms.DataGrid();
            this.cmbIDType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tmrReadTimer = new System.Windows.Forms.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.tagDataHolderBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // btnReadData
            // 
            this.btnReadData.Location = new System.Drawing.Point(9, 11);
            this.btnReadData.Name = "btnReadData";
            this.btnReadData.Size = new System.Drawing.Size(77, 35);
            this.btnReadData.TabIndex = 48;
            this.btnReadData.Text = "Scan";
            this.btnReadData.Click += new System.EventHandler(this.btnReadData_Click);
            // 
            // btnStopScan
            // 
            this.btnStopScan.Location = new System.Drawing.Point(92, 11);
            this.btnStopScan.Name = "btnStopScan";
            this.btnStopScan.Size = new System.Drawing.Size(77, 35);
            this.btnStopScan.TabIndex = 47;
            this.btnStopScan.Text = "Stop";
            this.btnStopScan.Click += new System.EventHandler(this.btnStopScan_Click);
            // 
            // btnClearData
            // 
            this.btnClearData.Location = new System.Drawing.Point(51, 244);
            this.btnClearData.Name = "btnClearData";
            this.btnClearData.Size = new System.Drawing.Size(134, 27);
            this.btnClearData.TabIndex = 49;
            this.btnClearData.Text = "Clear Report";
            this.btnClearData.Click += new System.EventHandler(this.btnClearData_Click);
            // 
            // tagDataHolderBindingSource
            // 
            this.tagDataHolderBindingSource.DataSource = typeof(RFID_U.TagDataHolder);
            // 
            // dgScanData
            // 
            this.dgScanData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgScanData.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.dgScanData.DataSource = this.tagDataHolderBindingSource;
            this.dgScanData.Location = new System.Drawing.Point(6, 52);
            this.dgScanData.Name = "dgScanData";
            this.dgScanData.Size = new System.Drawing.Size(226, 186);
            this.dgScanData.TabIndex = 50;
            this.dgScanData.Click += new System.EventHandler(this.dgScanData_Click);
            // 
            // cmbIDType
            // 
            this.cmbIDType.Items.Add("TID");
            this.cmbIDType.Items.Add("EPC");
            this.cmbIDType.Items.Add("RES");
            this.cmbIDType.Items.Add("User");
            this.cmbIDType.Location = new System.Drawing.Point(178, 23);
            this.cmbIDType.Name = "cmbIDType";
            this.cmbIDType.Size = new System.Drawing.Size(57, 23);
            this.cmbIDType.TabIndex = 51;
            this.cmbIDType.Visible = false;
            this.cmbIDType.SelectedIndexChanged += new System.EventHandler(this.cmbIDType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(178, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 20);
            this.label1.Text = "ID Type";
            this.label1.Visible = false;
            // 
            // tmrReadTimer
            // 
            this.tmrReadTimer.Interval = 1500;
            // 
            // frmUHFScan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 274);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbIDType);
            this.Controls.Add(this.dgScanData);
            this.Controls.Add(this.btnClearData);
            this.Controls.Add(this.btnReadData);
            this.Controls.Add(this.btnStopScan);
            this.Name = "frmUHFScan";
            this.Text = "UHF Scan";
            ((System.ComponentModel.ISupportInitialize)(this.tagDataHolderBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
