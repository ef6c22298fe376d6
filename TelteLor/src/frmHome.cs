/*
 * Drives the main tabbed screen for tag reads, writes, queries and files. The operation tab shows
 * one row per visible field of Program.Logic.DataHolder. Reads replace that holder through
 * ShowDataFromDevice, and writes copy the rows back with UpdateDataHolder before packing. The read
 * and write trigger, barcode and ReadThread handlers re-post themselves with BeginInvoke when
 * called off the UI thread, and trigger presses are routed by tab index to the button handlers. A
 * non-null mReadThread marks a running continuous read, which disables writing and pins the
 * operation tab. Field boxes are found by the "optb" prefix plus ControlNameFromLabel.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.ServiceModel;
using System.Reflection;
using System.Collections.Generic;

using Common;
using RFID;
using Barcode;
using Imager;

namespace TelteLor
{
    /// <summary>
    /// The form keeps only UI state of its own: the read thread, the trigger, the logging file name
    /// and the query result lists. Templates, configuration, the reader and the current DataHolder
    /// are all read from the static Program members, so any other code that changes Program.Logic
    /// changes what this form shows on its next redraw.
    /// </summary>
    public class frmHome : System.Windows.Forms.Form
    {
        /// <summary>
        /// Serves as both the row label and the lookup key for the tag-ID box on "u" heads. Its
        /// control name becomes "optbEPCNum" through ControlNameFromLabel. The read, write and
        /// query paths all fetch the tag ID with GetTextboxControlValue(EPCLabel), so changing this
        /// text changes every one of those lookups together.
        /// </summary>
        private const string EPCLabel = "EPC#";
        /// <summary>
        /// This is the width of the label column; field boxes start 2 pixels to its right.
        /// </summary>
        private int mLabelWidth = 80;
        /// <summary>
        /// Created and shown by the constructor before the form's own controls exist. It is given
        /// pnlAbout through Initialized and brought forward again with Activate as the last step of
        /// start-up.
        /// </summary>
        private Splash mSplash = null;
        private string mOperator = string.Empty;
        /// <summary>
        /// One shared font object is assigned to every label the three add helpers create, so all
        /// field labels on the operation panel use the same face and size.
        /// </summary>
        private System.Drawing.Font mLabelFont = new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Regular);
        /// <summary>
        /// Non-null only between the press that starts a continuous read and the press that stops
        /// it. btnReadData_Click uses it to choose between start and stop, updateOperationDisplay
        /// keeps Write disabled while it is set, tabMain_SelectedIndexChanged forces tab 0, and
        /// frmHome_Closing stops it when the form closes.
        /// </summary>
        private ReadThread mReadThread = null;
        /// <summary>
        /// initializeTriggers reassigns this for each trigger it creates, so afterwards it refers
        /// to the last Trigger made: the Write trigger, or the Scanner trigger when no barcode
        /// scanner exists. The deregistration in initializeTriggers and all the clean-up in
        /// frmHome_Closing go through that one object.
        /// </summary>
        private Trigger mTrigger = null;
        /// <summary>
        /// The y position of the next row on the operation panel; LoadDataHolder resets it to 1.
        /// </summary>
        private int mVerticalPosition = 1;
        /// <summary>
        /// The designer's container. The SearchTextbox and ToggleButton controls are constructed
        /// with it, and Dispose disposes it only when called with disposing true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// When empty, the next logged read creates a new log file name.
        /// </summary>
        private string mDataLoggingFilename = string.Empty;
        /// <summary>
        /// Backing field of the Filename property. The constructor sets it to a minute-stamped .xml
        /// name and ShowDataFromDevice replaces it with a second-stamped .csv name after each read.
        /// </summary>
        private string mSystemFileName = string.Empty;
        /// <summary>
        /// Backing field of the Path property. The constructor sets it from the "basepath" setting
        /// joined with the template holder's name.
        /// </summary>
        private string mSystemPath = string.Empty;
        /// <summary>
        /// DataHolders returned by the last part query. clearPartQuery and performPQuery assign a
        /// new list rather than clearing the old one, and updatePQueryResults builds its rows from
        /// whatever list is current.
        /// </summary>
        private ArrayList mPQueryResults = new ArrayList();
        /// <summary>
        /// Records read from the selected database CSV by cmbDBQueryDatabase_SelectedIndexChanged.
        /// Its first record decides which template fields the database field lists offer, and while
        /// it is empty the Search button stays disabled.
        /// </summary>
        private ArrayList mDatabaseItems = new ArrayList();
        /// <summary>
        /// Records matched by the last database search. updateDBQueryResults builds the list rows
        /// from it, enableDBControls uses its count for the arrows, and btnDBQueryLoad_Click picks
        /// a record from it with the selected list row's index.
        /// </summary>
        private ArrayList mDBQueryResults = new ArrayList();
        /// <summary>
        /// -1 means no position; every redraw of the database results resets it.
        /// </summary>
        private int mDBQueryIdx = -1;

        /// <summary>
        /// Blink timer for picStatus during a non-"u" read. The designer sets a 500 ms interval and
        /// wires tmrReadTimer_Tick, which alternates gray and yellow until a result color is set.
        /// </summary>
        private System.Windows.Forms.Timer tmrReadTimer;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.TabControl tabMain;
        private System.Windows.Forms.TabPage tabOperation;
        private System.Windows.Forms.TabPage tabPartQuery;
        private System.Windows.Forms.TabPage tabDBQuery;
        private System.Windows.Forms.TabPage tabFiles;
        /// <summary>
        /// LoadDataHolder clears every child of this panel before rebuilding it, so cmbListValue,
        /// which the designer places here, is removed on the first rebuild. The "optb" lookups,
        /// UpdateDataHolder and getNextControl search only this panel's children.
        /// </summary>
        public System.Windows.Forms.Panel pnlDataPanel;
        private System.Windows.Forms.Button btnReadData;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.PictureBox picStatus;
        private System.Windows.Forms.Button btnWriteData;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cmbTemplate;
        private System.Windows.Forms.Label lblPQueryTemplate;
        private System.Windows.Forms.Button btnPQueryRead;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox picPQueryStatus;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbPQueryField3;
        private System.Windows.Forms.ComboBox cmbPQueryField2;
        private System.Windows.Forms.ComboBox cmbPQueryField1;
        public System.Windows.Forms.Panel pnlPQueryResults;
        private System.Windows.Forms.TabPage tabHardware;
        private System.Windows.Forms.TabPage tabHelp;
        public System.Windows.Forms.Panel pnlDBQueryResults;
        private System.Windows.Forms.ComboBox cmbDBQueryField3;
        private System.Windows.Forms.ComboBox cmbDBQueryField2;
        private System.Windows.Forms.ComboBox cmbDBQueryField1;
        private System.Windows.Forms.Button btnDBQuerySearch;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.PictureBox picDBQueryResult;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnDBQueryLoad;
        private System.Windows.Forms.ComboBox cmbDBQueryDatabase;
        private System.Windows.Forms.Label lblDBQueryNumFound;
        private System.Windows.Forms.PictureBox picDBQueryResultsUp;
        private System.Windows.Forms.Label lblDBQueryResultNumber;
        private System.Windows.Forms.PictureBox picDBQueryResultsDown;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblFilesTemplate;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button btnFilesSave;
        private System.Windows.Forms.Button btnFilesOpen;
        private System.Windows.Forms.Panel pnlHardware;
        private System.Windows.Forms.Panel pnlHelp;
        private System.Windows.Forms.WebBrowser webHelp;
        private System.Windows.Forms.TabPage tabAbout;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button bntFilesExport;
        private System.Windows.Forms.Button btnFilesImport;
        private SearchTextbox txtDBQueryField3;
        private SearchTextbox txtDBQueryField2;
        private SearchTextbox txtDBQueryField1;
        private ToggleButton btnDBQueryLogic2;
        private ToggleButton btnDBQueryLogic1;
        private SearchTextbox txtPQueryField3;
        private SearchTextbox txtPQueryField2;
        private SearchTextbox txtPQueryField1;
        private ToggleButton btnPQueryLogic2;
        private ToggleButton btnPQueryLogic1;
        private System.Windows.Forms.ListBox lstPQueryResults;
        private System.Windows.Forms.ListBox lstDBResults;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbListValue;
        private System.Windows.Forms.CheckBox chkDataLogging;
        private System.Windows.Forms.Panel pnlAbout;
        private System.Windows.Forms.CheckBox chkSingleTagLoggin;
        private System.Windows.Forms.Label label15;

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container only when called with disposing true, then lets the base
        /// form dispose its own controls and handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, applies size, position and text from the form's resources with
        /// ApplyResources, and wires all event handlers. Layout stays suspended on each container
        /// while properties are set and is resumed without an immediate layout pass at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHome));
            this.tmrReadTimer = new System.Windows.Forms.Timer();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabOperation = new System.Windows.Forms.TabPage();
            this.cmbTemplate = new System.Windows.Forms.ComboBox();
            this.pnlDataPanel = new System.Windows.Forms.Panel();
            this.cmbListValue = new System.Windows.Forms.ComboBox();
            this.btnReadData = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.picStatus = new System.Windows.Forms.PictureBox();
            this.btnWriteData = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.tabPartQuery = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.pnlPQueryResults = new System.Windows.Forms.Panel();
            this.lstPQueryResults = new System.Windows.Forms.ListBox();
            this.cmbPQueryField3 = new System.Windows.Forms.ComboBox();
            this.cmbPQueryField2 = new System.Windows.Forms.ComboBox();
            this.cmbPQueryField1 = new System.Windows.Forms.ComboBox();
            this.lblPQueryTemplate = new System.Windows.Forms.Label();
            this.btnPQueryRead = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.picPQueryStatus = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPQueryField3 = new SearchTextbox(this.components);
            this.txtPQueryField2 = new SearchTextbox(this.components);
            this.txtPQueryField1 = new SearchTextbox(this.components);
            this.btnPQueryLogic2 = new ToggleButton(this.components);
            this.btnPQueryLogic1 = new ToggleButton(this.components);
            this.tabDBQuery = new System.Windows.Forms.TabPage();
            this.label9 = new System.Windows.Forms.Label();
            this.pnlDBQueryResults = new System.Windows.Forms.Panel();
            this.lstDBResults = new System.Windows.Forms.ListBox();
            this.picDBQueryResultsDown = new System.Windows.Forms.PictureBox();
            this.picDBQueryResultsUp = new System.Windows.Forms.PictureBox();
            this.lblDBQueryResultNumber = new System.Windows.Forms.Label();
            this.lblDBQueryNumFound = new System.Windows.Forms.Label();
            this.btnDBQueryLoad = new System.Windows.Forms.Button();
            this.cmbDBQueryDatabase = new System.Windows.Forms.ComboBox();
            this.cmbDBQueryField3 = new System.Windows.Forms.ComboBox();
            this.cmbDBQueryField2 = new System.Windows.Forms.ComboBox();
            this.cmbDBQueryField1 = new System.Windows.Forms.ComboBox();
            this.btnDBQuerySearch = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.picDBQueryResult = new System.Windows.Forms.PictureBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtDBQueryField3 = new SearchTextbox(this.components);
            this.txtDBQueryField2 = new SearchTextbox(this.components);
            this.txtDBQueryField1 = new SearchTextbox(this.components);
            this.btnDBQueryLogic2 = new ToggleButton(this.components);
            this.btnDBQueryLogic1 = new ToggleButton(this.components);
            this.tabFiles = new System.Windows.Forms.TabPage();
            this.chkSingleTagLoggin = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.chkDataLogging = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.bntFilesExport = new System.Windows.Forms.Button();
            this.btnFilesImport = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.btnFilesSave = new System.Windows.Forms.Button();
            this.btnFilesOpen = new System.Windows.Forms.Button();
            this.lblFilesTemplate = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tabHardware = new System.Windows.Forms.TabPage();
            this.pnlHardware = new System.Windows.Forms.Panel();
            this.tabHelp = new System.Windows.Forms.TabPage();
            this.pnlHelp = new System.Windows.Forms.Panel();
            this.webHelp = new System.Windows.Forms.WebBrowser();
            this.tabAbout = new System.Windows.Forms.TabPage();
            this.pnlAbout = new System.Windows.Forms.Panel();
            this.tabMain.SuspendLayout();
            this.tabOperation.SuspendLayout();
            this.pnlDataPanel.SuspendLayout();
            this.tabPartQuery.SuspendLayout();
            this.pnlPQueryResults.SuspendLayout();
            this.tabDBQuery.SuspendLayout();
            this.pnlDBQueryResults.SuspendLayout();
            this.tabFiles.SuspendLayout();
            this.tabHardware.SuspendLayout();
            this.tabHelp.SuspendLayout();
            this.pnlHelp.SuspendLayout();
            this.tabAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tmrReadTimer
            // 
            this.tmrReadTimer.Interval = 500;
            this.tmrReadTimer.Tick += new System.EventHandler(this.tmrReadTimer_Tick);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.InitialDirectory = "/Flash/TelteLor";
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabOperation);
            this.tabMain.Controls.Add(this.tabPartQuery);
            this.tabMain.Controls.Add(this.tabDBQuery);
            this.tabMain.Controls.Add(this.tabFiles);
            this.tabMain.Controls.Add(this.tabHardware);
            this.tabMain.Controls.Add(this.tabHelp);
            this.tabMain.Controls.Add(this.tabAbout);
            resources.ApplyResources(this.tabMain, "tabMain");
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
            // 
            // tabOperation
            // 
            this.tabOperation.Controls.Add(this.cmbTemplate);
            this.tabOperation.Controls.Add(this.pnlDataPanel);
            this.tabOperation.Controls.Add(this.btnReadData);
            this.tabOperation.Controls.Add(this.lblStatus);
            this.tabOperation.Controls.Add(this.picStatus);
            this.tabOperation.Controls.Add(this.btnWriteData);
            this.tabOperation.Controls.Add(this.label11);
            resources.ApplyResources(this.tabOperation, "tabOperation");
            this.tabOperation.Name = "tabOperation";
            // 
            // cmbTemplate
            // 
            resources.ApplyResources(this.cmbTemplate, "cmbTemplate");
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.SelectedIndexChanged += new System.EventHandler(this.cmbTemplate_SelectedIndexChanged);
            // 
            // pnlDataPanel
            // 
            resources.ApplyResources(this.pnlDataPanel, "pnlDataPanel");
            this.pnlDataPanel.Controls.Add(this.cmbListValue);
            this.pnlDataPanel.Name = "pnlDataPanel";
            // 
            // cmbListValue
            // 
            resources.ApplyResources(this.cmbListValue, "cmbListValue");
            this.cmbListValue.Name = "cmbListValue";
            // 
            // btnReadData
            // 
            resources.ApplyResources(this.btnReadData, "btnReadData");
            this.btnReadData.Name = "btnReadData";
            this.btnReadData.Click += new System.EventHandler(this.btnReadData_Click);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // picStatus
            // 
            this.picStatus.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.picStatus, "picStatus");
            this.picStatus.Name = "picStatus";
            // 
            // btnWriteData
            // 
            resources.ApplyResources(this.btnWriteData, "btnWriteData");
            this.btnWriteData.Name = "btnWriteData";
            this.btnWriteData.Click += new System.EventHandler(this.btnWriteData_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // tabPartQuery
            // 
            this.tabPartQuery.Controls.Add(this.label6);
            this.tabPartQuery.Controls.Add(this.pnlPQueryResults);
            this.tabPartQuery.Controls.Add(this.cmbPQueryField3);
            this.tabPartQuery.Controls.Add(this.cmbPQueryField2);
            this.tabPartQuery.Controls.Add(this.cmbPQueryField1);
            this.tabPartQuery.Controls.Add(this.lblPQueryTemplate);
            this.tabPartQuery.Controls.Add(this.btnPQueryRead);
            this.tabPartQuery.Controls.Add(this.label1);
            this.tabPartQuery.Controls.Add(this.picPQueryStatus);
            this.tabPartQuery.Controls.Add(this.label2);
            this.tabPartQuery.Controls.Add(this.label5);
            this.tabPartQuery.Controls.Add(this.txtPQueryField3);
            this.tabPartQuery.Controls.Add(this.txtPQueryField2);
            this.tabPartQuery.Controls.Add(this.txtPQueryField1);
            this.tabPartQuery.Controls.Add(this.btnPQueryLogic2);
            this.tabPartQuery.Controls.Add(this.btnPQueryLogic1);
            resources.ApplyResources(this.tabPartQuery, "tabPartQuery");
            this.tabPartQuery.Name = "tabPartQuery";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // pnlPQueryResults
            // 
            resources.ApplyResources(this.pnlPQueryResults, "pnlPQueryResults");
            this.pnlPQueryResults.Controls.Add(this.lstPQueryResults);
            this.pnlPQueryResults.Name = "pnlPQueryResults";
            // 
            // lstPQueryResults
            // 
            resources.ApplyResources(this.lstPQueryResults, "lstPQueryResults");
            this.lstPQueryResults.Name = "lstPQueryResults";
            // 
            // cmbPQueryField3
            // 
            resources.ApplyResources(this.cmbPQueryField3, "cmbPQueryField3");
            this.cmbPQueryField3.Name = "cmbPQueryField3";
            this.cmbPQueryField3.SelectedIndexChanged += new System.EventHandler(this.cmbPQueryField3_SelectedIndexChanged);
            // 
            // cmbPQueryField2
            // 
            resources.ApplyResources(this.cmbPQueryField2, "cmbPQueryField2");
            this.cmbPQueryField2.Name = "cmbPQueryField2";
            this.cmbPQueryField2.SelectedIndexChanged += new System.EventHandler(this.cmbPQueryField2_SelectedIndexChanged);
            // 
            // cmbPQueryField1
            // 
            resources.ApplyResources(this.cmbPQueryField1, "cmbPQueryField1");
            this.cmbPQueryField1.Name = "cmbPQueryField1";
            this.cmbPQueryField1.SelectedIndexChanged += new System.EventHandler(this.cmbPQueryField1_SelectedIndexChanged);
            // 
            // lblPQueryTemplate
            // 
            resources.ApplyResources(this.lblPQueryTemplate, "lblPQueryTemplate");
            this.lblPQueryTemplate.Name = "lblPQueryTemplate";
            // 
            // btnPQueryRead
            // 
            resources.ApplyResources(this.btnPQueryRead, "btnPQueryRead");
            this.btnPQueryRead.Name = "btnPQueryRead";
            this.btnPQueryRead.Click += new System.EventHandler(this.btnPQueryRead_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // picPQueryStatus
            // 
            this.picPQueryStatus.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.picPQueryStatus, "picPQueryStatus");
            this.picPQueryStatus.Name = "picPQueryStatus";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtPQueryField3
            // 
            resources.ApplyResources(this.txtPQueryField3, "txtPQueryField3");
            this.txtPQueryField3.Name = "txtPQueryField3";
            // 
            // txtPQueryField2
            // 
            resources.ApplyResources(this.txtPQueryField2, "txtPQueryField2");
            this.txtPQueryField2.Name = "txtPQueryField2";
            // 
            // txtPQueryField1
            // 
            resources.ApplyResources(this.txtPQueryField1, "txtPQueryField1");
            this.txtPQueryField1.Name = "txtPQueryField1";
            // 
            // btnPQueryLogic2
            // 
            resources.ApplyResources(this.btnPQueryLogic2, "btnPQueryLogic2");
            this.btnPQueryLogic2.Name = "btnPQueryLogic2";
            this.btnPQueryLogic2.State = "AND";
            // 
            // btnPQueryLogic1
            // 
            resources.ApplyResources(this.btnPQueryLogic1, "btnPQueryLogic1");
            this.btnPQueryLogic1.Name = "btnPQueryLogic1";
            this.btnPQueryLogic1.State = "AND";
            // 
            // tabDBQuery
            // 
            this.tabDBQuery.Controls.Add(this.label9);
            this.tabDBQuery.Controls.Add(this.pnlDBQueryResults);
            this.tabDBQuery.Controls.Add(this.picDBQueryResultsDown);
            this.tabDBQuery.Controls.Add(this.picDBQueryResultsUp);
            this.tabDBQuery.Controls.Add(this.lblDBQueryResultNumber);
            this.tabDBQuery.Controls.Add(this.lblDBQueryNumFound);
            this.tabDBQuery.Controls.Add(this.btnDBQueryLoad);
            this.tabDBQuery.Controls.Add(this.cmbDBQueryDatabase);
            this.tabDBQuery.Controls.Add(this.cmbDBQueryField3);
            this.tabDBQuery.Controls.Add(this.cmbDBQueryField2);
            this.tabDBQuery.Controls.Add(this.cmbDBQueryField1);
            this.tabDBQuery.Controls.Add(this.btnDBQuerySearch);
            this.tabDBQuery.Controls.Add(this.label7);
            this.tabDBQuery.Controls.Add(this.picDBQueryResult);
            this.tabDBQuery.Controls.Add(this.label8);
            this.tabDBQuery.Controls.Add(this.txtDBQueryField3);
            this.tabDBQuery.Controls.Add(this.txtDBQueryField2);
            this.tabDBQuery.Controls.Add(this.txtDBQueryField1);
            this.tabDBQuery.Controls.Add(this.btnDBQueryLogic2);
            this.tabDBQuery.Controls.Add(this.btnDBQueryLogic1);
            resources.ApplyResources(this.tabDBQuery, "tabDBQuery");
            this.tabDBQuery.Name = "tabDBQuery";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // pnlDBQueryResults
            // 
            resources.ApplyResources(this.pnlDBQueryResults, "pnlDBQueryResults");
            this.pnlDBQueryResults.Controls.Add(this.lstDBResults);
            this.pnlDBQueryResults.Name = "pnlDBQueryResults";
            // 
            // lstDBResults
            // 
            resources.ApplyResources(this.lstDBResults, "lstDBResults");
            this.lstDBResults.Name = "lstDBResults";
            this.lstDBResults.SelectedIndexChanged += new System.EventHandler(this.lstDBResults_SelectedIndexChanged);
            // 
            // picDBQueryResultsDown
            // 
            resources.ApplyResources(this.picDBQueryResultsDown, "picDBQueryResultsDown");
            this.picDBQueryResultsDown.Name = "picDBQueryResultsDown";
            this.picDBQueryResultsDown.Click += new System.EventHandler(this.picDBQueryResultsDown_Click);
            // 
            // picDBQueryResultsUp
            // 
            resources.ApplyResources(this.picDBQueryResultsUp, "picDBQueryResultsUp");
            this.picDBQueryResultsUp.Name = "picDBQueryResultsUp";
            this.picDBQueryResultsUp.Click += new System.EventHandler(this.picDBQueryResultsUp_Click);
            // 
            // lblDBQueryResultNumber
            // 
            resources.ApplyResources(this.lblDBQueryResultNumber, "lblDBQueryResultNumber");
            this.lblDBQueryResultNumber.Name = "lblDBQueryResultNumber";
            // 
            // lblDBQueryNumFound
            // 
            resources.ApplyResources(this.lblDBQueryNumFound, "lblDBQueryNumFound");
            this.lblDBQueryNumFound.Name = "lblDBQueryNumFound";
            // 
            // btnDBQueryLoad
            // 
            resources.ApplyResources(this.btnDBQueryLoad, "btnDBQueryLoad");
            this.btnDBQueryLoad.Name = "btnDBQueryLoad";
            this.btnDBQueryLoad.Click += new System.EventHandler(this.btnDBQueryLoad_Click);
            // 
            // cmbDBQueryDatabase
            // 
            resources.ApplyResources(this.cmbDBQueryDatabase, "cmbDBQueryDatabase");
            this.cmbDBQueryDatabase.Name = "cmbDBQueryDatabase";
            this.cmbDBQueryDatabase.SelectedIndexChanged += new System.EventHandler(this.cmbDBQueryDatabase_SelectedIndexChanged);
            // 
            // cmbDBQueryField3
            // 
            resources.ApplyResources(this.cmbDBQueryField3, "cmbDBQueryField3");
            this.cmbDBQueryField3.Name = "cmbDBQueryField3";
            this.cmbDBQueryField3.SelectedIndexChanged += new System.EventHandler(this.cmbDBQueryField3_SelectedIndexChanged);
            // 
            // cmbDBQueryField2
            // 
            resources.ApplyResources(this.cmbDBQueryField2, "cmbDBQueryField2");
            this.cmbDBQueryField2.Name = "cmbDBQueryField2";
            this.cmbDBQueryField2.SelectedIndexChanged += new System.EventHandler(this.cmbDBQueryField2_SelectedIndexChanged);
            // 
            // cmbDBQueryField1
            // 
            resources.ApplyResources(this.cmbDBQueryField1, "cmbDBQueryField1");
            this.cmbDBQueryField1.Name = "cmbDBQueryField1";
            this.cmbDBQueryField1.SelectedIndexChanged += new System.EventHandler(this.cmbDBQueryField1_SelectedIndexChanged);
            // 
            // btnDBQuerySearch
            // 
            resources.ApplyResources(this.btnDBQuerySearch, "btnDBQuerySearch");
            this.btnDBQuerySearch.Name = "btnDBQuerySearch";
            this.btnDBQuerySearch.Click += new System.EventHandler(this.btnDBQuerySearch_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // picDBQueryResult
            // 
            this.picDBQueryResult.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.picDBQueryResult, "picDBQueryResult");
            this.picDBQueryResult.Name = "picDBQueryResult";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // txtDBQueryField3
            // 
            resources.ApplyResources(this.txtDBQueryField3, "txtDBQueryField3");
            this.txtDBQueryField3.Name = "txtDBQueryField3";
            // 
            // txtDBQueryField2
            // 
            resources.ApplyResources(this.txtDBQueryField2, "txtDBQueryField2");
            this.txtDBQueryField2.Name = "txtDBQueryField2";
            // 
            // txtDBQueryField1
            // 
            resources.ApplyResources(this.txtDBQueryField1, "txtDBQueryField1");
            this.txtDBQueryField1.Name = "txtDBQueryField1";
            // 
            // btnDBQueryLogic2
            // 
            resources.ApplyResources(this.btnDBQueryLogic2, "btnDBQueryLogic2");
            this.btnDBQueryLogic2.Name = "btnDBQueryLogic2";
            this.btnDBQueryLogic2.State = "AND";
            // 
            // btnDBQueryLogic1
            // 
            resources.ApplyResources(this.btnDBQueryLogic1, "btnDBQueryLogic1");
            this.btnDBQueryLogic1.Name = "btnDBQueryLogic1";
            this.btnDBQueryLogic1.State = "AND";
            // 
            // tabFiles
            // 
            this.tabFiles.Controls.Add(this.chkSingleTagLoggin);
            this.tabFiles.Controls.Add(this.label15);
            this.tabFiles.Controls.Add(this.chkDataLogging);
            this.tabFiles.Controls.Add(this.label3);
            this.tabFiles.Controls.Add(this.label4);
            this.tabFiles.Controls.Add(this.bntFilesExport);
            this.tabFiles.Controls.Add(this.btnFilesImport);
            this.tabFiles.Controls.Add(this.label14);
            this.tabFiles.Controls.Add(this.label13);
            this.tabFiles.Controls.Add(this.btnFilesSave);
            this.tabFiles.Controls.Add(this.btnFilesOpen);
            this.tabFiles.Controls.Add(this.lblFilesTemplate);
            this.tabFiles.Controls.Add(this.label12);
            this.tabFiles.Controls.Add(this.label10);
            resources.ApplyResources(this.tabFiles, "tabFiles");
            this.tabFiles.Name = "tabFiles";
            // 
            // chkSingleTagLoggin
            // 
            resources.ApplyResources(this.chkSingleTagLoggin, "chkSingleTagLoggin");
            this.chkSingleTagLoggin.Name = "chkSingleTagLoggin";
            this.chkSingleTagLoggin.CheckStateChanged += new System.EventHandler(this.chkSingleTagLoggin_CheckStateChanged);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // chkDataLogging
            // 
            resources.ApplyResources(this.chkDataLogging, "chkDataLogging");
            this.chkDataLogging.Name = "chkDataLogging";
            this.chkDataLogging.CheckStateChanged += new System.EventHandler(this.chkDataLogging_CheckStateChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // bntFilesExport
            // 
            resources.ApplyResources(this.bntFilesExport, "bntFilesExport");
            this.bntFilesExport.Name = "bntFilesExport";
            this.bntFilesExport.Click += new System.EventHandler(this.bntFilesExport_Click);
            // 
            // btnFilesImport
            // 
            resources.ApplyResources(this.btnFilesImport, "btnFilesImport");
            this.btnFilesImport.Name = "btnFilesImport";
            this.btnFilesImport.Click += new System.EventHandler(this.btnFilesImport_Click);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // btnFilesSave
            // 
            resources.ApplyResources(this.btnFilesSave, "btnFilesSave");
            this.btnFilesSave.Name = "btnFilesSave";
            this.btnFilesSave.Click += new System.EventHandler(this.btnFilesSave_Click);
            // 
            // btnFilesOpen
            // 
            resources.ApplyResources(this.btnFilesOpen, "btnFilesOpen");
            this.btnFilesOpen.Name = "btnFilesOpen";
            this.btnFilesOpen.Click += new System.EventHandler(this.btnFilesOpen_Click);
            // 
            // lblFilesTemplate
            // 
            resources.ApplyResources(this.lblFilesTemplate, "lblFilesTemplate");
            this.lblFilesTemplate.Name = "lblFilesTemplate";
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // tabHardware
            // 
            this.tabHardware.Controls.Add(this.pnlHardware);
            resources.ApplyResources(this.tabHardware, "tabHardware");
            this.tabHardware.Name = "tabHardware";
            // 
            // pnlHardware
            // 
            resources.ApplyResources(this.pnlHardware, "pnlHardware");
            this.pnlHardware.Name = "pnlHardware";
            // 
            // tabHelp
            // 
            this.tabHelp.Controls.Add(this.pnlHelp);
            resources.ApplyResources(this.tabHelp, "tabHelp");
            this.tabHelp.Name = "tabHelp";
            // 
            // pnlHelp
            // 
            this.pnlHelp.Controls.Add(this.webHelp);
            resources.ApplyResources(this.pnlHelp, "pnlHelp");
            this.pnlHelp.Name = "pnlHelp";
            // 
            // webHelp
            // 
            resources.ApplyResources(this.webHelp, "webHelp");
            this.webHelp.Name = "webHelp";
            // 
            // tabAbout
            // 
            this.tabAbout.Controls.Add(this.pnlAbout);
            resources.ApplyResources(this.tabAbout, "tabAbout");
            this.tabAbout.Name = "tabAbout";
            // 
            // pnlAbout
            // 
            resources.ApplyResources(this.pnlAbout, "pnlAbout");
            this.pnlAbout.Name = "pnlAbout";
            // 
            // frmHome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmHome";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmHome_Closing);
            this.tabMain.ResumeLayout(false);
            this.tabOperation.ResumeLayout(false);
            this.pnlDataPanel.ResumeLayout(false);
            this.tabPartQuery.ResumeLayout(false);
            this.pnlPQueryResults.ResumeLayout(false);
            this.tabDBQuery.ResumeLayout(false);
            this.pnlDBQueryResults.ResumeLayout(false);
            this.tabFiles.ResumeLayout(false);
            this.tabHardware.ResumeLayout(false);
            this.tabHelp.ResumeLayout(false);
            this.pnlHelp.ResumeLayout(false);
            this.tabAbout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Initialization and Destruction

        /// <summary>
        /// aLogic supplies the data holder for the first panel build and the barcode scanner to
        /// hook. The other start-up steps read Program.Logic and the Program configuration objects
        /// directly. The order matters: templates before the panel, the panel before the query and
        /// file tabs, and triggers last.
        /// </summary>
        public frmHome(AppLogic aLogic)
        {
            // The splash is shown before InitializeComponent so it stays visible through the whole
            // start-up.
            mSplash = new Splash();
            // TopMost keeps the splash above the main form while InitializeComponent and the tab
            // setup run, since the main form is created underneath it.
            mSplash.TopMost = true;
            mSplash.Show();
            InitializeComponent();

            string screenTitle = Program.UserConfig.getAppSettingValue("ScreenName");
            // An empty ScreenName keeps the title from the resources.
            if (screenTitle.Length > 0)
            {
                this.Text = screenTitle;
            }

            // When this selects the current template, cmbTemplate_SelectedIndexChanged loads it
            // and rebuilds the query and file tabs from inside the constructor. The calls that
            // follow then rebuild the panel and those tabs once more from the resulting state.
            initializeOperation();

            mSplash.Initialized(pnlAbout);

            // aInit is true, so auto-increment fields start at their defaults.
            LoadDataHolder(aLogic.DataHolder, true);

            // clearDBQuery builds the database field lists before any database is loaded.
            // initializeDBQueryDataList then selects the current database, which can load its
            // records and rebuild those lists through cmbDBQueryDatabase_SelectedIndexChanged.
            clearDBQuery();
            initializeDataManagement();
            initializeDBQueryDataList();
            // The settings control placed on the Hardware tab depends on Program.Logic.HeadType,
            // so the head type must be known before the form is built.
            initializeHardwareTab();
            try
            {
                // A failure setting up the help page is logged and does not stop start-up.
                initializeHelpTab();
            }
            catch (Exception ex)
            {
                Logger.append(ex.Message, Logger.ERROR);
            }
            // Trigger handlers are attached only after every panel and list exists, so a press
            // routed to a button handler finds the controls it reads already built.
            initializeTriggers();

            // Joins the "basepath" setting, a backslash and the template holder's name. For
            // example, a basepath of "<basepath>" and a template holder named Parts give
            // "<basepath>\Parts".
            mSystemPath = Program.AppConfig.getAppSettingValue("basepath") + @"\" + Program.Logic.TemplateHolder.Name;
            // For example, template "Parts" at 09:05 gives "<SavePath>\Parts_<short
            // date>_09.05.xml". Only "/" in the date is replaced with "-".
            Filename = System.IO.Path.Combine(Program.SavePath, Program.CurrentTemplateName  + "_" + System.DateTime.Now.ToShortDateString().Replace("/", "-") + "_" + System.DateTime.Now.ToString("HH.mm") + ".xml" );
            // Sets the Read and Write buttons from the licence and template state. When the
            // holder's data is valid, it also rebuilds the panel a second time, with aInit false,
            // so values loaded earlier are kept.
            updateOperationDisplay();

            if (aLogic.BarcodeScanner != null)
            {
                // A scanner that is not an ImagerInterface is cast to BarcodeInterface, and any
                // other type makes the cast throw.
                if (aLogic.BarcodeScanner is ImagerInterface)
                {
                    ((ImagerInterface)aLogic.BarcodeScanner).BarcodeReadEvent += new ImagerInterface.BarcodeRead(BarcodeReadEvent);
                }
                else
                {
                    ((BarcodeInterface)aLogic.BarcodeScanner).BarcodeReadEvent += new BarcodeInterface.BarcodeRead(BarcodeReadEvent);
                }
            }

            // Brings the splash to the front again at the end of start-up, after the main form has
            // been built and shown beneath it.
            mSplash.Activate();
        }

        /// <summary>
        /// Signature used to re-post BarcodeReadEvent onto the UI thread with the same array of
        /// barcodes.
        /// </summary>
        private delegate void barcodeReadEventDelegate(string[] aBarcodes);
        /// <summary>
        /// Puts a scanned barcode into whichever TextBox has focus when the scan arrives. When
        /// GetFocusControl finds no focused TextBox, the scan is dropped without any message.
        /// </summary>
        private void BarcodeReadEvent(string[] aBarcodes)
        {
            // The scanner event is re-posted to the UI thread with BeginInvoke before any control
            // is touched.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new barcodeReadEventDelegate(BarcodeReadEvent), new object[] { aBarcodes });
            }
            else
            {
                // Focus is checked when the event is handled on the UI thread, not when the scan
                // happened, so the target is the box the operator is in at that moment.
                Control focused = GetFocusControl();
                if (focused != null)
                {
                    // Only a field box on the operation panel (an "optb" ValidateTextbox) spreads
                    // a long barcode over the fields that follow it. Any other focused textbox
                    // receives the whole first barcode.
                    if (focused is ValidateTextbox && focused.Name.StartsWith("optb"))
                    {
                        // Only the first barcode in the array is used.
                        string barcode = aBarcodes[0];
                        List<DataItem> dataItems = Program.Logic.DataHolder.Data;
                        ValidateTextbox activeCtrl = (ValidateTextbox)focused;
                        DataItem active = activeCtrl.Item;
                        // Spreads one barcode over consecutive field boxes, each taking at most
                        // its field's "length" characters. For example, "ABCDEFGH" on fields of
                        // length 3 and 5 gives "ABC" and "DEFGH". A field with length 0 takes
                        // nothing, and the whole rest moves on to the next box.
                        while (barcode.Length > 0 && active != null  && activeCtrl != null)
                        {
                            // Each pass takes at most the current field's length. For example,
                            // "AB" on a length-5 field gives Substring(0, Min(2, 5)) = "AB". Since
                            // 2 is not greater than 5, the remainder becomes empty and the loop
                            // ends after this box.
                            int len = active.GetItemInt("length");
                            activeCtrl.Text = barcode.Substring(0, Math.Min(barcode.Length, len));
                            if (barcode.Length > len)
                            {
                                barcode = barcode.Substring(len);
                            }
                            else
                            {
                                barcode = "";
                            }
                            // active is cleared before the next box is looked up, so the loop
                            // stops as soon as getNextControl returns null and no further field
                            // exists.
                            active = null;
                            activeCtrl = getNextControl(activeCtrl);
                            if (activeCtrl != null)
                            {
                                active = activeCtrl.Item;
                            }
                        }
                        // Characters left over after the last field box are not placed anywhere;
                        // the operator gets a warning instead.
                        if (barcode.Length > 0)
                        {
                            MessageBox.Show(Properties.Resources.BarcodeInsufficientSpace,
                                Properties.Resources.BarcodeRead,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1);
                        }
                    }
                    else
                    {
                        focused.Text = aBarcodes[0];
                    }
                }
            }
        }
        /// <summary>
        /// Used only by the barcode spreading in BarcodeReadEvent to find the box that continues a
        /// long barcode. It goes by position in the panel's control list, and TabIndex values are
        /// not consulted.
        /// </summary>
        private ValidateTextbox getNextControl(ValidateTextbox aControl)
        {
            ValidateTextbox treturn = null;
            // This relies on panel control order. LoadDataHolder adds fields in data order, each
            // box before its label, so the next "optb" ValidateTextbox is the next field. Returns
            // null when aControl is the last such box or is not on the panel.
            int index = pnlDataPanel.Controls.IndexOf(aControl);
            if (index >= 0)
            {
                // The search starts just after aControl. The "oplbl" labels and any control that
                // is not a ValidateTextbox with the "optb" prefix are passed over until a matching
                // box is found.
                for (int i = index + 1; i < pnlDataPanel.Controls.Count; i++)
                {
                    Control ctrl = pnlDataPanel.Controls[i];
                    if (ctrl.Name.StartsWith("optb") && ctrl is ValidateTextbox)
                    {
                        treturn = (ValidateTextbox)ctrl;
                        break;
                    }
                }
            }
            return treturn;
        }
        /// <summary>
        /// Tab pages are scanned in their order in tabMain, and the first focused TextBox found is
        /// returned. Both the barcode event and the scanner trigger depend on this to find their
        /// target.
        /// </summary>
        protected Control GetFocusControl()
        {
            Control focusedControl = null;
            // Searches only two levels: controls placed directly on a tab page, and the children
            // of a Panel that sits directly on a tab page. Deeper controls, and focused controls
            // that are not TextBox instances, give null.
            foreach (System.Windows.Forms.TabPage pg in tabMain.TabPages)
            {
                foreach (Control ctl in pg.Controls)
                {
                    if (ctl.Focused && ctl is System.Windows.Forms.TextBox)
                    {
                        focusedControl = ctl;
                        break;
                    }
                    if (ctl is System.Windows.Forms.Panel)
                    {
                        foreach (Control c2 in ctl.Controls)
                        {
                            if (c2.Focused && c2 is System.Windows.Forms.TextBox)
                            {
                                focusedControl = c2;
                                break;
                            }
                        }
                        // A break leaves only the innermost loop, so each level checks
                        // focusedControl again to end the outer loops once a match is found.
                        if (focusedControl != null) break;
                    }
                }
                if (focusedControl != null) break;
            }

            return focusedControl;
        }

        private void initializeHardwareTab()
        {
            UserControl ctrl = null;

            // Each head type gets its own settings control. The one chosen is added to
            // pnlHardware, the only child of the Hardware tab.
            switch (Program.Logic.HeadType)
            {
                case HeadType.CLIENT_UHF:
                    ctrl = new ctrlRFIDSettingsU();
                    break;

                case HeadType.CLIENT_MODBASE:
                    ctrl = new ctrlRFIDSettingsM();
                    break;

                case HeadType.CLIENT:
                // The default branch covers CLIENT and any other head type.
                default:
                    ctrl = new ctrlRFIDSettingsC();
                    break;
            }
            if (ctrl != null) pnlHardware.Controls.Add(ctrl);
        }

        /// <summary>
        /// The help page is loaded from a fixed file name inside Program.HelpPath. A path the Uri
        /// constructor rejects throws here, and the constructor logs that error and continues
        /// start-up.
        /// </summary>
        private void initializeHelpTab()
        {
            webHelp.Url = new Uri(System.IO.Path.Combine(Program.HelpPath, "TelteLor-Help.html"));
        }

        private void initializeTriggers()
        {
            // An exception ends registration without notice; any trigger after the failing step
            // stays unregistered.
            try
            {
                // Each Trigger is constructed with a consumer name, has its Pressed handler
                // attached, and is then registered under that same name, so the handler is in
                // place before presses can arrive.
                mTrigger = new Trigger("TelteLor Read");
                mTrigger.Pressed += new Trigger.TriggerHandler(OnReadTriggerPressed);
                mTrigger.RegisterConsumer("TelteLor Read");

                // From here mTrigger refers to the Write trigger. The Read trigger object is no
                // longer held by this field, and only the object held last is deregistered and
                // disposed at close.
                mTrigger = new Trigger("TelteLor Write");
                mTrigger.Pressed += new Trigger.TriggerHandler(OnWriteTriggerPressed);
                mTrigger.RegisterConsumer("TelteLor Write");

                // The scanner and camera consumers are deregistered only when the scanner is an
                // ImagerInterface; frmHome_Closing registers them again. With no scanner, a
                // "TelteLor Scanner" trigger is registered instead.
                if (Program.Logic.BarcodeScanner != null &&
                    Program.Logic.BarcodeScanner is ImagerInterface
                    )
                {
                    // These deregistrations go through whichever Trigger mTrigger holds at this
                    // point, which is the Write trigger.
                    mTrigger.DeregisterConsumer("Decoded Scanner");
                    mTrigger.DeregisterConsumer("Imager - Decode");
                    mTrigger.DeregisterConsumer("Imager - Preview");
                    mTrigger.DeregisterConsumer("Color Camera - Decode");
                    mTrigger.DeregisterConsumer("Color Camera - Preview");
                }
                else if (Program.Logic.BarcodeScanner == null)
                {
                    mTrigger = new Trigger("TelteLor Scanner");
                    mTrigger.Pressed += new Trigger.TriggerHandler(OnScannerEvent);
                    mTrigger.RegisterConsumer("TelteLor Scanner");
                }
            }
            catch (Exception){ }
        }

        #endregion

        /// <summary>
        /// Handles the "TelteLor Scanner" trigger, which initializeTriggers registers only when no
        /// barcode scanner is present.
        /// </summary>
        private void OnScannerEvent(object sender, TriggerEventArgs eventArgs)
        {
            Control ctrl = GetFocusControl();
            if (ctrl != null && ctrl is TextBox)
            {
                // The focused box's own text is used as the barcode, so text already in it is
                // spread over the following fields as a scan would be.
                string barcode = ((TextBox)ctrl).Text;
                BarcodeReadEvent(new string[] { barcode });
            }
        }
        /// <summary>
        /// Signature used to re-post OnWriteTriggerPressed to the UI thread with its original
        /// sender and arguments.
        /// </summary>
        private delegate void writeButtonEventTriggered(object sender, TriggerEventArgs eventArgs);
        /// <summary>
        /// A write trigger press acts only while the operation tab is selected. On any other tab it
        /// does nothing, and nothing is shown.
        /// </summary>
        protected void OnWriteTriggerPressed(object sender, TriggerEventArgs eventArgs)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new writeButtonEventTriggered(OnWriteTriggerPressed), new object[] { sender, eventArgs });
            }
            else
            {
                // First check to see if this is the operation tab
                if (tabMain.SelectedIndex == 0)
                {
                    this.btnWriteData_Click(this, new System.EventArgs());
                }
            }
        }
        /// <summary>
        /// Signature used to re-post OnReadTriggerPressed to the UI thread with its original sender
        /// and arguments.
        /// </summary>
        private delegate void readButtonEventTriggered(object sender, TriggerEventArgs eventArgs);
        protected void OnReadTriggerPressed(object sender, TriggerEventArgs eventArgs)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new readButtonEventTriggered(OnReadTriggerPressed), new object[] { sender, eventArgs });
            }
            else
            {
                // Without a licence the read trigger is ignored on every tab, so neither a read
                // nor a search starts.
                if (Program.Licensed)
                {
                    // Tab indexes follow the order the pages are added to tabMain in
                    // InitializeComponent: 0 is operation, 1 is part query and 2 is database
                    // query. Reordering the pages changes what a trigger press does. On any other
                    // tab the read trigger does nothing.
                    if (tabMain.SelectedIndex == 0)
                    {
                        // First check to see if this is the operation tab
                        this.btnReadData_Click(this, new System.EventArgs());
                    }
                    else if (tabMain.SelectedIndex == 1)
                    {
                        this.btnPQueryRead_Click(this, new System.EventArgs());
                    }
                    else if (tabMain.SelectedIndex == 2)
                    {
                        this.btnDBQuerySearch_Click(this, new System.EventArgs());
                    }
                }
            }
        }
        /// <summary>
        /// On close, the TelteLor consumers are removed, the scanner and camera consumers are
        /// registered again, any continuous read is stopped, and the trigger is disposed. Each
        /// registration group has its own try block, so a failure in the first group does not skip
        /// the second.
        /// </summary>
        private void frmHome_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // If the first Trigger constructor threw during start-up, mTrigger is still null
                // here and these calls throw. The empty catch discards that error.
                mTrigger.DeregisterConsumer("TelteLor Read");
                mTrigger.DeregisterConsumer("TelteLor Write");
            }
            catch (Exception) { }
            try
            {
                mTrigger.RegisterConsumer("Decoded Scanner");
                mTrigger.RegisterConsumer("Imager - Decode");
                mTrigger.RegisterConsumer("Imager - Preview");
                mTrigger.RegisterConsumer("Color Camera - Decode");
                mTrigger.RegisterConsumer("Color Camera - Preview");
            }
            catch (Exception) { }
            // A running continuous read is stopped before the trigger object is disposed.
            if (mReadThread != null) mReadThread.StopReading();
            if (mTrigger != null) mTrigger.Dispose();
            // Clearing the field after disposal means a repeated Closing fails inside the try
            // blocks and skips the dispose, instead of disposing the same object twice.
            mTrigger = null;
        }

        
        #region Properties
        

        /// <summary>
        /// Operator property
        /// </summary>
        public string Operator
        {
            // Stores and returns the operator name as given, with no checking. Nothing else in
            // this form reads it.
            set { mOperator = value; }
            get { return mOperator; }
        }


        /// <summary>
        /// Path property
        /// </summary>
        public string Path
        {
            // Holds the value the constructor builds from "basepath" and the template holder's
            // name. It is not read elsewhere in this form.
            set { mSystemPath = value; }
            get { return mSystemPath; }
        }


        /// <summary>
        /// Filename property
        /// </summary>
        public string Filename
        {
            // The constructor and ShowDataFromDevice overwrite this. The save and logging paths in
            // this form build their own names with saveDefaultName or prepareToSave and do not
            // read it.
            set { mSystemFileName = value; }
            get { return mSystemFileName; }
        }
        #endregion

        #region CheckBoxData handling functions

        private TabPage getCurrentTab()
        {
            return tabMain.TabPages[tabMain.SelectedIndex];
        }

        /// <summary>
        /// Called when the selected tab is changed.
        /// Keeps the operation tab selected while a continuous read is running.
        /// </summary>
        private void tabMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            TabPage tp = getCurrentTab();
            // Setting SelectedIndex back to 0 raises this handler once more. With index 0 the
            // condition is false, so this does not loop.
            if (mReadThread != null && tabMain.SelectedIndex > 0)
                tabMain.SelectedIndex = 0;
        }
        #endregion     

        /// <summary>
        /// Signature used to re-post setOperationStatusColor to the UI thread with the requested
        /// color.
        /// </summary>
        private delegate void setOperationStatusColorDelegate(System.Drawing.Color aColor);
        /// <summary>
        /// Fills the template list and selects the current template. Selecting it is the step that
        /// can load the template through the combo's change handler.
        /// </summary>
        private void initializeOperation()
        {
            // Populate the Template dropdown with tempate names.
            cmbTemplate.Items.Clear();
            // Template names appear in the order Program.Templates enumerates its keys, with no
            // sorting applied here.
            IDictionaryEnumerator ide = Program.Templates.GetEnumerator();
            while (ide.MoveNext())
            {
                cmbTemplate.Items.Add(ide.Key);
            }
            // When the current name is among the items, this selection can raise
            // cmbTemplate_SelectedIndexChanged, which loads the template while the form is still
            // being built.
            cmbTemplate.SelectedItem = Program.CurrentTemplateName;
        }

        private void tmrReadTimer_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped for the repaint and restarted afterwards, so the next tick
            // comes a full interval (500 ms) later.
            tmrReadTimer.Enabled = false;
            // The status blinks only between gray and yellow. Once a read sets green or red, ticks
            // leave the color alone.
            if (picStatus.BackColor == System.Drawing.Color.Gray)
                setOperationStatusColor(System.Drawing.Color.Yellow);
            else if (picStatus.BackColor == System.Drawing.Color.Yellow)
                setOperationStatusColor(System.Drawing.Color.Gray);
            tmrReadTimer.Enabled = true;
        }
        /// <summary>
        /// Can be called from ReadThread callbacks as well as from the UI thread. Off the UI
        /// thread, it posts itself and returns before the color has changed.
        /// </summary>
        private void setOperationStatusColor(System.Drawing.Color aColor)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new setOperationStatusColorDelegate(setOperationStatusColor), new object[]{aColor});
            }
            else
            {
                picStatus.BackColor = aColor;
                // Refresh paints at once, so the color shows even when the UI thread then blocks
                // in Thread.Sleep or in a tag read.
                picStatus.Refresh();
            }
        }

        /// <summary>
        /// Rebuilds the operation panel from the fields of a data holder.
        /// </summary>
        /// <param name="aDH">the data holder whose visible fields are shown</param>
        /// <param name="aInit">true to use the default values of auto increment fields</param>
        /// <returns>true if successful</returns>
        public bool LoadDataHolder(DataHolder aDH, bool aInit)
        {
            bool treturn = true;
            // The panel is hidden and its layout suspended while every control is removed and
            // rebuilt. A failure part way through leaves the fields added so far, and the method
            // returns false.
            pnlDataPanel.SuspendLayout();
            pnlDataPanel.Visible = false;
            pnlDataPanel.Controls.Clear();
            // Rows restart at y 1; each added field moves mVerticalPosition down by 25 pixels.
            mVerticalPosition = 1;
            try
            {
                // i becomes each control's TabIndex and counts every row attempted, including one
                // whose helper failed. The EPC# box on "u" heads gets 0 and the first data field
                // gets 1.
                int i = 0;

                // For head types starting with lowercase "u", an EPC# box comes first. It holds 20
                // ascii characters, has no DataItem, skips validation and is right-aligned.
                if (Program.RFIDHeadType.StartsWith("u"))
                {
                    AddTextBoxWithLabel(EPCLabel, "20", Program.Logic.EPCNumber, "ascii", false, null, i++, false);
                }
                foreach (DataItem item in aDH.Data)
                {
                    // Only fields marked visible are shown.
                    if (((System.String)item.GetItem("visible")).CompareTo("true") == 0)
                    {
                        // The branches are checked in this order, so a field marked both
                        // usefieldvaluelist and autoincrement becomes a value-list combo box, not
                        // an increment box.
                        if (item.GetItemBool("usefieldvaluelist"))
                        {
                            // The field's code is lowered before it becomes the control's
                            // FormatType, so "ASCII" and "ascii" in a template give the same
                            // format.
                            AddComboBoxWithLabel(item.GetItemString("name"), item.GetItemString("length"), item.GetItemString("value"), item.GetItemString("code").ToLower(), item.GetItemBool("signed"), item, i++);
                        }
                        else if (item.GetItemBool("autoincrement"))
                        {
                            // aInit is passed on as aUseDefault. On a first load, each counter
                            // shows its autoincrementdefault rather than its stored value.
                            AddAutoIncrementWithLabel(item.GetItemString("name"), item.GetItemString("length"), item.GetItemString("value"), item.GetItemString("code").ToLower(), item.GetItemBool("signed"), item, i++, aInit);
                        }
                        else
                        {
                            // Ordinary fields pass true for aValidate, so they are validated and
                            // left-aligned, unlike the EPC# box.
                            AddTextBoxWithLabel(item.GetItemString("name"), item.GetItemString("length"), item.GetItemString("value"), item.GetItemString("code").ToLower(), item.GetItemBool("signed"), item, i++, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.append("frmHome - LoadDataHolder - " + ex.Message, Logger.ALL);
                treturn = false;
            }
            // ResumeLayout(true) runs one layout pass over all the new rows before the panel is
            // shown again.
            pnlDataPanel.ResumeLayout(true);
            pnlDataPanel.Visible = true;
            return treturn;
        }

        /// <summary>
        /// Adds one field row (box, then label) at mVerticalPosition and moves down one row;
        /// returns false on failure.
        /// </summary>
        private bool AddTextBoxWithLabel(
            string aName,
            string aLength,
            string aValue,
            string aType,
            bool aSigned,
            DataItem aItem,
            int aControlCount,
            bool aValidate)
        {
            bool treturn = true;
            try
            {
                // First the label
                string label = aName;
                // With SCALE 1, the box is 23 pixels high and rows are 25 apart. Raising SCALE
                // multiplies both together, but not the widths or the 82-pixel box offset.
                int SCALE = 1;
                int BOX_HEIGHT = 23 * SCALE;
                int VPOS_OFFSET = 25 * SCALE;

                ValidateTextbox tb = new ValidateTextbox();
                // Boxes are named "optb" and labels "oplbl", each followed by
                // ControlNameFromLabel. Name lookups, barcode spreading and UpdateDataHolder all
                // depend on the "optb" prefix.
                tb.Name = "optb" + ControlNameFromLabel(aName);
                // Layout: the label sits at x 1 and is 80 wide; the box sits at x 82 (mLabelWidth
                // + 2) and is 126 wide and 23 high. Rows are 25 apart, so the third field is at y
                // 51.
                tb.Location = new System.Drawing.Point(mLabelWidth + 2, mVerticalPosition);
                tb.Size = new System.Drawing.Size(126, BOX_HEIGHT);
                tb.WordWrap = false;
                tb.Multiline = false;
                tb.Text = aValue;
                tb.FormatType = aType;
                // A non-numeric length throws here, before the box is added. The field is then
                // left out and the row position is not advanced.
                tb.FormatLength = Convert.ToInt32(aLength);
                tb.Signed = aSigned;
                // The DataItem link is what UpdateDataHolder writes through and what the barcode
                // spreading reads lengths from. For the EPC# box it is null.
                tb.Item = aItem;
                tb.TabIndex = aControlCount;
                // With aValidate false (the EPC# box), validation is skipped and the text is
                // right-aligned.
                tb.SkipValidate = !aValidate;
                tb.TextAlign = aValidate ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                pnlDataPanel.Controls.Add(tb);


                System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
                lbl.Name = "oplbl" + ControlNameFromLabel(aName);
                lbl.Location = new System.Drawing.Point(1, mVerticalPosition);
                lbl.Size = new System.Drawing.Size(mLabelWidth, BOX_HEIGHT);
                lbl.Font = mLabelFont;
                lbl.Text = label;
                pnlDataPanel.Controls.Add(lbl);

                // The row position advances only after both controls are added. An exception after
                // the box is added leaves it on the panel without its label, and the next row is
                // drawn at the same y.
                mVerticalPosition += VPOS_OFFSET;
            }
            catch (Exception ex)
            {
                // The error is logged and returned as false. LoadDataHolder does not check that
                // value and goes on with the next field, so its own result stays true.
                Logger.append("frmHome - AddTextBoxWithLabel - " + ex.Message, Logger.ALL);
                treturn = false;
            }
            return treturn;
        }

        /// <summary>
        /// Uses the same row layout for a field with a value list.
        /// </summary>
        private bool AddComboBoxWithLabel(
            string aName,
            string aLength,
            string aValue,
            string aType,
            bool aSigned,
            DataItem aItem,
            int aControlCount)
        {
            bool treturn = true;
            try
            {
                // First the label
                string label = aName;
                int SCALE = 1;
                int BOX_HEIGHT = 23 * SCALE;
                int VPOS_OFFSET = 25 * SCALE;

                // The combo box also gets the "optb" prefix, so UpdateDataHolder writes its
                // Selected value back and name lookups treat it as a field.
                ValidateComboBox cb = new ValidateComboBox();
                cb.Name = "optb" + ControlNameFromLabel(aName);
                cb.Location = new System.Drawing.Point(mLabelWidth + 2, mVerticalPosition);
                cb.Size = new System.Drawing.Size(126, BOX_HEIGHT);
                cb.FormatType = aType;
                cb.FormatLength = Convert.ToInt32(aLength);
                cb.Signed = aSigned;
                // Options come from the entry whose FieldName equals the field name. The stored
                // value is matched against option values and the option's Name is shown; an
                // unmatched value shows the first option.
                cb.FieldOptions = Program.FieldOptionList.List.Find(x => x.FieldName == aName) ?? new FieldOptions(aName);
                cb.Item = aItem;
                // For example, options Red with value "1" and Blue with value "2", and a stored
                // "2", give idx 1. The combo then selects index 1 and shows "Blue".
                int idx = cb.FieldOptions.Options.FindIndex(x => x.Value == aValue);
                if (idx >= 0)
                {
                    cb.SelectedIndex = idx;
                    cb.Text = cb.FieldOptions.Options[idx].Name;
                }
                else
                {
                    if (cb.Items.Count > 0) cb.SelectedIndex = 0;
                    cb.Text = (cb.FieldOptions.Options != null && cb.FieldOptions.Options.Count > 0) ? cb.FieldOptions.Options[0].Name : "";
                }
                cb.TabIndex = aControlCount;
                pnlDataPanel.Controls.Add(cb);


                System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
                lbl.Name = "oplbl" + ControlNameFromLabel(aName);
                lbl.Location = new System.Drawing.Point(1, mVerticalPosition);
                lbl.Size = new System.Drawing.Size(mLabelWidth, BOX_HEIGHT);
                lbl.Font = mLabelFont;
                lbl.Text = label;
                pnlDataPanel.Controls.Add(lbl);

                mVerticalPosition += VPOS_OFFSET;
            }
            catch (Exception ex)
            {
                Logger.append("frmHome - AddTextBoxWithLabel - " + ex.Message, Logger.ALL);
                treturn = false;
            }
            return treturn;
        }

        /// <summary>
        /// Uses the same row layout for an auto-increment field, shown as a ValidateIncrementbox.
        /// </summary>
        private bool AddAutoIncrementWithLabel(
            string aName,
            string aLength,
            string aValue,
            string aType,
            bool aSigned,
            DataItem aItem,
            int aControlCount,
            bool aUseDefault)
        {
            bool treturn = true;
            try
            {
                // First the label
                string label = aName;
                int SCALE = 1;
                int BOX_HEIGHT = 23 * SCALE;
                int VPOS_OFFSET = 25 * SCALE;

                ValidateIncrementbox ai = new ValidateIncrementbox();
                ai.Name = "optb" + ControlNameFromLabel(aName);
                ai.Location = new System.Drawing.Point(mLabelWidth + 2, mVerticalPosition);
                ai.Size = new System.Drawing.Size(126, BOX_HEIGHT);
                ai.FormatType = aType;
                ai.FormatLength = Convert.ToInt32(aLength);
                ai.Signed = aSigned;
                ai.Item = aItem;
                ai.TabIndex = aControlCount;
                // Limits and step come from the field's autoincrementmin, autoincrementmax and
                // autoincrementstep entries. They are set before Value is assigned below.
                ai.Minimum = aItem.GetItemDecimal("autoincrementmin");
                ai.Maximum = aItem.GetItemDecimal("autoincrementmax");
                ai.Increment = aItem.GetItemDecimal("autoincrementstep");
                // The default is used on a first load (aUseDefault) or when no value is stored;
                // otherwise the stored value is kept. Text that is not a decimal gives Value =
                // Minimum; for example, minimum 1 with default "x" gives 1.
                if (aValue == null || aValue.Trim().Length == 0 || aUseDefault)
                    ai.Text = aItem.GetItemString("autoincrementdefault");
                else
                    ai.Text = aValue;
                decimal defaultValue = ai.Minimum;
                try { defaultValue = Convert.ToDecimal(ai.Text); }
                catch (Exception) { }
                ai.Value = defaultValue;
                pnlDataPanel.Controls.Add(ai);


                System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
                lbl.Name = "oplbl" + ControlNameFromLabel(aName);
                lbl.Location = new System.Drawing.Point(1, mVerticalPosition);
                lbl.Size = new System.Drawing.Size(mLabelWidth, BOX_HEIGHT);
                lbl.Font = mLabelFont;
                lbl.Text = label;
                pnlDataPanel.Controls.Add(lbl);

                mVerticalPosition += VPOS_OFFSET;
            }
            catch (Exception ex)
            {
                Logger.append("frmHome - AddTextBoxWithLabel - " + ex.Message, Logger.ALL);
                treturn = false;
            }
            return treturn;
        }

        /// <summary>
        /// Turns raw tag data into the operation display. A new holder parses aData, quickDataSave
        /// runs when aSave is true and any of AutoSaveOnRead, data logging or single-tag logging is
        /// on, and the panel is redrawn. For example, with only single-tag logging checked, each
        /// saving read writes its own file.
        /// </summary>
        private void ShowDataFromDevice(string aData, bool aSave)
        {
            Cursor.Current = Cursors.WaitCursor;
            // A DataHolder built from the template replaces the current one before the read data
            // is parsed.
            Program.Logic.DataHolder = new DataHolder(Program.Logic.TemplateHolder);
            // Parsing fills the new holder, so screen edits not yet copied back with
            // UpdateDataHolder are lost when a read arrives.
            Program.Logic.DataHolder.ParseData(aData);

            // Handle Auto Save if specified
            if (aSave && (Program.UserConfig.getAppSettingBool("AutoSaveOnRead") || chkDataLogging.Checked || chkSingleTagLoggin.Checked))
                quickDataSave();

            updateOperationDisplay();
            Cursor.Current = Cursors.Default;
            // After each read, the default Filename becomes a .csv name with seconds, such as
            // "<SavePath>\Parts_<date>_14.03.27.csv" for template "Parts". The constructor sets an
            // .xml name to the minute.
            Filename = System.IO.Path.Combine(Program.SavePath, Program.CurrentTemplateName + "_" + System.DateTime.Now.ToShortDateString().Replace("/", "-") + "_" + System.DateTime.Now.ToString("HH.mm.ss") + ".csv");
        }
        /// <summary>
        /// Called after reads, template changes, file opens and database loads to bring the buttons
        /// and the panel back in step with Program.Logic.
        /// </summary>
        private void updateOperationDisplay()
        {
            // Read needs a template name and a licence. Write also needs no continuous read
            // running and a memory bank other than "tid" in any letter case.
            btnReadData.Enabled = Program.Logic.TemplateHolder.Name.Length > 0 && Program.Licensed ? true : false;
            btnWriteData.Enabled = Program.Logic.TemplateHolder.Name.Length > 0 && Program.Licensed && mReadThread == null && Program.Logic.TemplateHolder.MemoryBank.ToLower() != "tid" ? true : false;
            // The panel is rebuilt only for valid data, with aInit false, so auto-increment fields
            // keep their current values instead of their defaults.
            if (Program.Logic.DataHolder.IsDataValid)
                LoadDataHolder(Program.Logic.DataHolder, false);
        }

        /// <summary>
        /// Copies the value of each "optb" control back into the DataHolder before a write, save or
        /// export. It returns false only when an exception stopped the walk.
        /// </summary>
        public bool UpdateDataHolder()
        {
            bool treturn = true;
            DataItem item = null;
            try
            {
                // Only "optb" controls are written back. A control tied to a DataItem writes to it
                // directly; for a combo the Selected value is stored, not the displayed Text.
                foreach (Control x in pnlDataPanel.Controls)
                {
                    if (x.Name.StartsWith("optb"))
                    {
                        bool bFound = false;
                        // The text is read before the type checks, so the name-based fallback
                        // below stores the displayed text.
                        string textval = x.Text;
                        if (x is ValidateTextbox)
                        {
                            item = ((ValidateTextbox)x).Item;
                            if (item != null)
                            {
                                item.SetItem("Value", textval);
                                bFound = true;
                            }
                        }
                        else if (x is ValidateComboBox)
                        {
                            item = ((ValidateComboBox)x).Item;
                            if (item != null)
                            {
                                item.SetItem("Value", ((ValidateComboBox)x).Selected);
                                bFound = true;
                            }
                        }
                        else if (x is ValidateIncrementbox)
                        {
                            item = ((ValidateIncrementbox)x).Item;
                            if (item != null)
                            {
                                item.SetItem("Value", textval);
                                bFound = true;
                            }
                        }
                        // A control without a DataItem, such as the EPC# box, is matched by
                        // comparing its name with the control name each data field would get; the
                        // first match wins.
                        if (!bFound)
                        {
                            IEnumerator ie = Program.Logic.DataHolder.Data.GetEnumerator();
                            while (ie.MoveNext() && !bFound) // Trolling for matches
                            {
                                item = (DataItem)ie.Current;
                                // Uses the same mapping as the add helpers. For example, field
                                // "Lot #" maps to "LotNum", so it matches the control
                                // "optbLotNum".
                                if ("optb" + ControlNameFromLabel((string)item.GetItem("Name")) == x.Name)
                                {
                                    item.SetItem("Value", textval);
                                    bFound = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception stops the walk; controls before it have already written
                // their values.
                Logger.append("frmHome - UpdateDataHolder - " + ex.Message, Logger.ALL);
                treturn = false;
            }
            return treturn;
        }
        private string ControlNameFromLabel(string aLabel)
        {
            // For example, "Lot #/Bin" becomes "LotNum-Bin" and "EPC#" becomes "EPCNum". Distinct
            // field names can map to one control name, as "A B" and "AB" do, and name lookups then
            // find the first.
            return aLabel.Replace(" ", "").Replace("/", "-").Replace("#", "Num");
        }
        /// <summary>
        /// Takes a label text, not a control name, and maps it the same way the add helpers do. For
        /// example, GetTextboxControlValue("EPC#") looks for "optbEPCNum".
        /// </summary>
        private string GetTextboxControlValue(string aLabelName)
        {
            string treturn = string.Empty;
            try
            {
                foreach (Control x in pnlDataPanel.Controls)
                {
                    // Returns empty when no box has that name or the box is empty. Only
                    // ValidateTextbox controls are checked.
                    if (x is ValidateTextbox && x.Name.StartsWith("optb") && x.Name == "optb" + ControlNameFromLabel(aLabelName))
                    {
                        string val = x.Text;
                        if (val != null && val.Length > 0)
                        {
                            treturn = val;
                        }
                        // The loop stops at the first box whose name matches, even when that box
                        // is empty, so a later box with the same name is never checked.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.append("frmHome - GetControlValue - " + ex.Message, Logger.ALL);
            }
            return treturn;
        }

        /// <summary>
        /// Results from the continuous ReadThread are re-posted to the UI thread. Each one goes
        /// through ShowDataFromDevice with saving on, so logging can write once per read.
        /// </summary>
        private void handleReadComplete(string aReadData)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke returns at once, so the read thread is not held up while the UI
                // thread plays the sound, parses the data and redraws.
                this.BeginInvoke(new ReadThread.ReadCompleteDelegate(handleReadComplete), new object[] { aReadData });
            }
            else
            {
                Program.PlaySuccess();
                setOperationStatusColor(System.Drawing.Color.Green);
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
                // Read errors only turn the status red; no message is shown.
                setOperationStatusColor(System.Drawing.Color.Red);
            }
        }

        #region Operation Tab

        /// <summary>
        /// Called when the combo box selection is changed.
        /// </summary>
        private void cmbTemplate_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Load the template from the combo box.
            if (cmbTemplate.SelectedItem != null)
            {
                if (chkDataLogging.Checked)
                {
                    // Clearing the log file name makes the next logged read start a new file for
                    // the new template, because quickDataSave creates a name when it is empty.
                    mDataLoggingFilename = string.Empty;
                }
                Cursor.Current = Cursors.WaitCursor;
                // The shown name is mapped to a template file. SetTemplate loads that file, and
                // the same path is what gets stored as LastTemplate.
                string filename = Program.GetTemplateFromName((string)cmbTemplate.SelectedItem);
                // The holder SetTemplate returns is used here only for its HasFields flag; the
                // panel itself is drawn from Program.Logic.DataHolder.
                DataHolder dh = Program.Logic.SetTemplate(filename);
                // aInit is true, so auto-increment fields of the newly chosen template start from
                // their defaults.
                if (dh.HasFields) LoadDataHolder(Program.Logic.DataHolder, true);
                updateOperationDisplay();
                // LastTemplate is stored only for a template with fields, so an empty template is
                // never recorded.
                if (dh.HasFields) Program.AppConfig.setAppSettingValue("LastTemplate", filename); 
                else
                {
                    Logger.append("Selected template " + filename + " and the template has no fields", Logger.INFO);
                    MessageBox.Show(Properties.Resources.SelectedTemplateEmpty,
                        Properties.Resources.SelectTemplate,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                }

                // The query tabs and the file tab show template fields and the template name, so
                // they are rebuilt after every template change.
                clearPartQuery();
                clearDBQuery();
                initializeDBQueryDataList();
                initializeDataManagement();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Reached from the Read button and from the read trigger on tab 0, and in both cases it
        /// runs on the UI thread.
        /// </summary>
        private void btnReadData_Click(object sender, System.EventArgs e)
        {
            // The same button starts and stops a continuous read. While mReadThread is set, a
            // press stops the read, unhooks both handlers and enables writing again.
            if (mReadThread != null)
            {
                // The blink timer stops before the thread does, so no tick recolors the status
                // once the continuous read is over.
                tmrReadTimer.Enabled = false;
                btnReadData.Text = "Read";
                mReadThread.StopReading();
                // Removing with a new delegate works because delegates compare equal when they
                // have the same target and method, so this detaches the handler added at start.
                mReadThread.ReadCompleteEvent -= new ReadThread.ReadCompleteDelegate(handleReadComplete);
                mReadThread.ReadErrorEvent -= new ReadThread.ReadErrorDelegate(handleReadError);
                mReadThread = null;
                btnWriteData.Enabled = Program.Licensed;
            }
            else
            {
                bool useContinuous = false;
                try
                {
                    setOperationStatusColor(System.Drawing.Color.Yellow);
                    // Keeps the yellow status on screen for half a second before the blocking
                    // read. The UI thread handles no input during this time.
                    Thread.Sleep(500);
                    if (Program.RFIDHeadType.ToLower().StartsWith("u"))
                    {
                        // On "u" heads a read needs a tag ID in the EPC# box. Without one, the
                        // scan dialog is shown instead and no read happens on this press.
                        string tagId = this.GetTextboxControlValue(EPCLabel).Trim();
                        // The tag ID is set on the reader before either a single or a continuous
                        // read. The cast requires the reader to be an RFIDInterfaceU; anything
                        // else throws, and the catch turns the status gray.
                        if (tagId.Length > 0)
                        {
                            ((RFIDInterfaceU)Program.Logic.RFID).TagID = tagId;
                            // Only the exact lowercase string "true" turns continuous reading on;
                            // "True" or "1" gives a single read.
                            useContinuous = Program.RFIDConfig.getAppSettingValue("continuous") == "true";
                            if (useContinuous)
                            {
                                // The "u" path reads from Program.Logic.MemoryBank; the other path
                                // passes 0 as the bank.
                                mReadThread = Program.Logic.RFID.ReadContinuous((uint)Program.Logic.TemplateHolder.DataOffset, Program.Logic.TemplateHolder.DataLength, Program.Logic.MemoryBank);
                                // Handlers are attached before StartReading, so they are in place
                                // before the thread starts.
                                mReadThread.ReadCompleteEvent += new ReadThread.ReadCompleteDelegate(handleReadComplete);
                                mReadThread.ReadErrorEvent += new ReadThread.ReadErrorDelegate(handleReadError);
                                btnReadData.Text = "Stop";
                                mReadThread.StartReading();
                                btnWriteData.Enabled = false;
                            }
                            else
                            {
                                string readData = "";
                                // On "u" heads a beep also plays when TurnOffBeep is "false" in
                                // any letter case. The other path beeps only on soundonsuccess or
                                // soundonerror.
                                if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlaySuccess();
                                // Read runs on the UI thread and blocks it until the reader
                                // answers. Its offset and length come from the current template.
                                readData = Program.Logic.RFID.Read((uint)Program.Logic.TemplateHolder.DataOffset, Program.Logic.TemplateHolder.DataLength);
                                tmrReadTimer.Enabled = false;
                                // An empty string from Read signals failure; GetErrorString
                                // supplies the reason.
                                if (readData == "")
                                {
                                    setOperationStatusColor(System.Drawing.Color.Red);
                                    if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlayFail();
                                    MessageBox.Show("Error - " + Program.Logic.RFID.GetErrorString());
                                }
                                else
                                {
                                    setOperationStatusColor(System.Drawing.Color.Green);
                                    if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlaySuccess();
                                    ShowDataFromDevice(readData, true);
                                }
                            }
                        }
                        else
                        {
                            // On OK the display is refreshed, but no read is made on this press;
                            // the operator presses Read again.
                            frmUHFScan dlg = new frmUHFScan();
                            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                this.updateOperationDisplay();
                            }
                        }
                    }
                    else
                    {
                        // The timer blinks the status while the read runs. A single read stops it
                        // once the result is in; a continuous read leaves it running until Stop is
                        // pressed.
                        tmrReadTimer.Enabled = true;
                        useContinuous = Program.RFIDConfig.getAppSettingValue("continuous") == "true";
                        if (useContinuous)
                        {
                            mReadThread = Program.Logic.RFID.ReadContinuous((uint)Program.Logic.TemplateHolder.DataOffset, Program.Logic.TemplateHolder.DataLength, 0);
                            mReadThread.ReadCompleteEvent += new ReadThread.ReadCompleteDelegate(handleReadComplete);
                            mReadThread.ReadErrorEvent += new ReadThread.ReadErrorDelegate(handleReadError);
                            btnReadData.Text = "Stop";
                            mReadThread.StartReading();
                            btnWriteData.Enabled = false;
                        }
                        else
                        {
                            string readData = "";
                            if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true") Program.PlaySuccess();
                            readData = Program.Logic.RFID.Read((uint)Program.Logic.TemplateHolder.DataOffset, Program.Logic.TemplateHolder.DataLength);
                            tmrReadTimer.Enabled = false;
                            if (readData == "")
                            {
                                setOperationStatusColor(System.Drawing.Color.Red);
                                if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                                MessageBox.Show("Error - " + Program.Logic.RFID.GetErrorString());
                            }
                            else
                            {
                                setOperationStatusColor(System.Drawing.Color.Green);
                                if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true") Program.PlaySuccess();
                                ShowDataFromDevice(readData, true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the attempt with a gray status and a log entry, and no
                    // message is shown.
                    tmrReadTimer.Enabled = false;
                    setOperationStatusColor(System.Drawing.Color.Gray);
                    Common.Logger.append("frmHome - btnReadData_Click - " + ex.Message, Logger.ALL);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Reached from the Write button and from the write trigger on tab 0. A confirmed write
        /// shows yellow, copies the screen into the holder, packs it and writes it at the
        /// template's data offset, then shows green or red.
        /// </summary>
        private void btnWriteData_Click(object sender, System.EventArgs e)
        {
            string writeData = "";
            string password = Program.UserConfig.getAppSettingValue("WritePassword");
            bool performAction = false;
            // When WritePassword is set, the entered text must match it exactly; a wrong entry or
            // a cancelled dialog writes nothing. Without a password, a Yes/No confirmation is
            // asked instead.
            if (password.Length > 0)
            {
                frmPassword dlg = new frmPassword();
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (dlg.PasswordEntered == password)
                    {
                        performAction = true;
                    }
                    else MessageBox.Show(Properties.Resources.InvalidPassword,
                        Properties.Resources.WriteData,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                }
                // The password dialog is disposed after the check whether it returned OK or not.
                dlg.Dispose();
            }
            else
            {
                // Yes is the first button and the default, so pressing Enter confirms the write.
                if (MessageBox.Show(Properties.Resources.WriteDataConfirm,
                    Properties.Resources.WriteData,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    performAction = true;
            }
            if (performAction)
            {
                // Yellow is shown and held for half a second before the write, as it is before a
                // read.
                setOperationStatusColor(System.Drawing.Color.Yellow);
                Thread.Sleep(500);
                try
                {
                    if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlaySuccess();
                    // Here the lowered head type must equal "u"; the read path accepts any type
                    // starting with "u".
                    if (Program.RFIDHeadType.ToLower() == "u")
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        string tagId = this.GetTextboxControlValue(EPCLabel).Trim();
                        if (tagId.Length == 0)
                        {
                            frmUHFScan dlg = new frmUHFScan();
                            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                this.updateOperationDisplay();
                            }
                        }
                        // The box is read again because the scan dialog path can rebuild the panel
                        // through updateOperationDisplay, which replaces the EPC# box.
                        tagId = this.GetTextboxControlValue(EPCLabel).Trim();
                        if (tagId.Length > 0)
                        {
                            // Screen values are copied into the data holder before packing, so
                            // edits not yet saved are the ones written. If the copy fails, nothing
                            // is written and no message appears.
                            if (this.UpdateDataHolder())
                            {
                                writeData = Program.Logic.DataHolder.PackData(Program.RFIDHeadType.ToLower());
                                // An empty packed string is treated as nothing to write.
                                if (writeData.Length > 0)
                                {
                                    ((RFIDInterfaceU)Program.Logic.RFID).TagID = tagId;
                                    if (Program.Logic.RFID.Write((uint)Program.Logic.TemplateHolder.DataOffset, writeData))
                                    {
                                        setOperationStatusColor(System.Drawing.Color.Green);
                                        if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlaySuccess();
                                    }
                                    else
                                    {
                                        setOperationStatusColor(System.Drawing.Color.Red);
                                        if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlayFail();
                                        string msg = Program.Logic.RFID.GetErrorString();
                                        // The failure box appears only when the reader supplies an
                                        // error text. The red status and the fail sound happen
                                        // either way.
                                        if (msg.Length > 0) MessageBox.Show(Properties.Resources.WriteDataFailed + ": " + msg);
                                    }
                                }
                                else
                                {
                                    setOperationStatusColor(System.Drawing.Color.Red);
                                    if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlayFail();
                                    MessageBox.Show(Properties.Resources.WriteDataNoData,
                                        Properties.Resources.WriteData,
                                        MessageBoxButtons.OK, MessageBoxIcon.Information,
                                        MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            // Reached when the EPC# box is still empty after the scan dialog.
                            // Nothing is written, and the operator is told no tag is present.
                            setOperationStatusColor(System.Drawing.Color.Red);
                            if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true" || Program.RFIDConfig.getAppSettingValue("TurnOffBeep").ToLower() == "false") Program.PlayFail();
                            MessageBox.Show(Properties.Resources.NoDCPresent,
                                Properties.Resources.WriteData,
                                MessageBoxButtons.OK, MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1);
                        }
                        Cursor.Current = Cursors.Default;
                    }
                    else
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        if (this.UpdateDataHolder())
                        {
                            writeData = Program.Logic.DataHolder.PackData(Program.RFIDHeadType.ToLower());
                            if (writeData.Length > 0)
                            {
                                if (Program.Logic.RFID.Write((uint)Program.Logic.TemplateHolder.DataOffset, writeData))
                                {
                                    setOperationStatusColor(System.Drawing.Color.Green);
                                    if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true") Program.PlaySuccess();
                                }
                                else
                                {
                                    setOperationStatusColor(System.Drawing.Color.Red);
                                    if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                                    string msg = Program.Logic.RFID.GetErrorString();
                                    if (msg.Length > 0) MessageBox.Show(Properties.Resources.WriteDataFailed + ": " + msg);
                                }
                            }
                            else
                            {
                                setOperationStatusColor(System.Drawing.Color.Red);
                                if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                                MessageBox.Show(Properties.Resources.WriteDataNoData,
                                    Properties.Resources.WriteData,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information,
                                    MessageBoxDefaultButton.Button1);
                            }
                        }
                        Cursor.Current = Cursors.Default;
                    }
                }
                catch (Exception ex)
                {
                    // An exception during a write is logged, turns the status red and is shown to
                    // the operator. Read exceptions, by contrast, only turn the status gray.
                    Logger.append("frmHome - btnWriteData_Click - " + ex.Message, Logger.ALL);
                    setOperationStatusColor(System.Drawing.Color.Red);
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(Properties.Resources.WriteDataFailed + ": " + ex.Message);
                }
            }
        }

        #endregion

        #region Query Tab

        #region Partial Query
        /// <summary>
        /// Resets the part query tab for the current template. The search boxes go back to ascii
        /// with length 0, results are emptied, the field lists are rebuilt from the template and
        /// the dependent controls are disabled.
        /// </summary>
        private void clearPartQuery()
        {
            lblPQueryTemplate.Text = Program.CurrentTemplateName;
            mPQueryResults = new ArrayList();

            txtPQueryField1.Text = "";
            txtPQueryField1.FormatType = "ascii";
            txtPQueryField1.FormatLength = 0;
            txtPQueryField1.Signed = false;
            txtPQueryField2.Text = "";
            txtPQueryField2.FormatType = "ascii";
            txtPQueryField2.FormatLength = 0;
            txtPQueryField2.Signed = false;
            txtPQueryField3.Text = "";
            txtPQueryField3.FormatType = "ascii";
            txtPQueryField3.FormatLength = 0;
            txtPQueryField3.Signed = false;

            btnPQueryLogic1.Enabled = false;
            btnPQueryLogic2.Enabled = false;

            picPQueryStatus.BackColor = System.Drawing.Color.Gray;

            cmbPQueryField2.Enabled = false;
            cmbPQueryField3.Enabled = false;
            btnPQueryRead.Enabled = false;

            lstPQueryResults.Items.Clear();

            // Rebuilding the lists clears their items and selections, so enablePQueryControls then
            // finds no field chosen and leaves the cascade disabled.
            initializePQueryFieldLists();
            enablePQueryControls();
        }
        private void initializePQueryFieldLists()
        {
            cmbPQueryField1.Items.Clear();
            cmbPQueryField2.Items.Clear();
            cmbPQueryField3.Items.Clear();

            // Index 0 is a blank entry meaning no field; the handlers treat SelectedIndex > 0 as a
            // field chosen.
            cmbPQueryField1.Items.Add("");
            cmbPQueryField2.Items.Add("");
            cmbPQueryField3.Items.Add("");

            DataHolder templateHolder = Program.Logic.TemplateHolder;
            // Field names come from the template, not from the last read, so the lists stay the
            // same from one tag to the next.
            foreach (DataItem item in templateHolder.Data)
            {
                string name = item.GetItemString("Name");
                // Fields with an empty or "true" visible value are offered; a name already listed
                // is not added twice.
                if (item.GetItemString("visible").Length == 0 || item.GetItemBool("visible"))
                    {
                        if (!cmbPQueryField1.Items.Contains(name)) cmbPQueryField1.Items.Add(item.GetItemString("Name"));
                        if (!cmbPQueryField2.Items.Contains(name)) cmbPQueryField2.Items.Add(item.GetItemString("Name"));
                        if (!cmbPQueryField3.Items.Contains(name)) cmbPQueryField3.Items.Add(item.GetItemString("Name"));
                    }
            }
        }
        private void QueryFieldSelected(ComboBox aCombo, TextBox aData)
        {
            // The current datahold should be reflected in another datalist.
            // This datalist should be accessed and any new data filled in appropriately
            DataHolder currentHolder = Program.Logic.DataHolder;
            // i assumes item 0 is the blank entry. For example, with items "", Lot and Bin and Lot
            // selected, i is 0. It is only used as a range check against the holder's field count.
            int i = aCombo.SelectedIndex - 1;
            string val = (string)aCombo.SelectedItem;
            // Copies the current tag's value for the chosen field into the search box, with the
            // caret at the end. The blank entry copies nothing, and EPC# keeps the tag ID it was
            // given, since no field of the record holds it.
            if (val != null && val.Length > 0 && val != EPCLabel && i >= 0 && i < currentHolder.Data.Count)
            {
                // The value is looked up by field name in the current tag's holder; i is not used
                // as an index.
                DataItem item = currentHolder.GetField(val);
                aData.Text = item.GetItemString("value");
                aData.Focus();
                aData.SelectionStart = aData.Text.Length;
            }

        }
        #region Query Display Management
        private void enablePQueryControls()
        {
            // The controls cascade: field 2 opens once field 1 is chosen, field 3 once field 2 is,
            // and each logic toggle once the field after it is chosen.
            btnPQueryRead.Enabled = cmbPQueryField1.SelectedIndex > 0;
            pnlPQueryResults.Visible = lstPQueryResults.Items.Count > 0;
            txtPQueryField1.Enabled = cmbPQueryField1.SelectedIndex > 0;
            txtPQueryField2.Enabled = cmbPQueryField2.SelectedIndex > 0;
            txtPQueryField3.Enabled = cmbPQueryField3.SelectedIndex > 0;
            cmbPQueryField2.Enabled = cmbPQueryField1.SelectedIndex > 0;
            cmbPQueryField3.Enabled = cmbPQueryField2.SelectedIndex > 0;
            btnPQueryLogic1.Enabled = cmbPQueryField2.SelectedIndex > 0;
            btnPQueryLogic2.Enabled = cmbPQueryField3.SelectedIndex > 0;
        }
        /// <summary>
        /// Collects up to three field and value pairs, plus the State of each logic toggle (set to
        /// "AND" by the designer), and runs Program.Logic.performQuery over the current tag's
        /// holder.
        /// </summary>
        private void performPQuery()
        {
            string f1 = string.Empty;
            string f2 = string.Empty;
            string f3 = string.Empty;
            string op1 = string.Empty;
            string op2 = string.Empty;
            string d1 = string.Empty;
            string d2 = string.Empty;
            string d3 = string.Empty;
            // ">= 0" also takes the blank entry, whose empty name then counts as no field in the
            // Length checks below.
            if (cmbPQueryField1.SelectedIndex >= 0)
                f1 = (string)cmbPQueryField1.SelectedItem;
            if (cmbPQueryField2.SelectedIndex >= 0)
                f2 = (string)cmbPQueryField2.SelectedItem;
            if (cmbPQueryField3.SelectedIndex >= 0)
                f3 = (string)cmbPQueryField3.SelectedItem;
            // Operators and values are passed only for fields in use; unused ones go as empty
            // strings.
            if (f2.Length > 0)
                op1 = btnPQueryLogic1.State;
            if (f3.Length > 0)
                op2 = btnPQueryLogic2.State;
            if (f1.Length > 0)
                d1 = txtPQueryField1.Text;
            if (f2.Length > 0)
                d2 = txtPQueryField2.Text;
            if (f3.Length > 0)
                d3 = txtPQueryField3.Text;
            ArrayList data = new ArrayList();
            // The part query runs over a one-item list holding only the current tag's DataHolder.
            data.Add(Program.Logic.DataHolder);
            mPQueryResults = Program.Logic.performQuery(data, f1, d1, f2, d2, op1, f3, d3, op2);
            // Green means at least one holder matched and red means none did.
            picPQueryStatus.BackColor = mPQueryResults.Count > 0 ? System.Drawing.Color.Green : System.Drawing.Color.Red;
            updatePQueryResults();
        }
        private void updatePQueryResults()
        {
            string f1 = string.Empty;
            string f2 = string.Empty;
            string f3 = string.Empty;
            if (cmbPQueryField1.SelectedIndex >= 0)
                f1 = (string)cmbPQueryField1.SelectedItem;
            if (cmbPQueryField2.SelectedIndex >= 0)
                f2 = (string)cmbPQueryField2.SelectedItem;
            if (cmbPQueryField3.SelectedIndex >= 0)
                f3 = (string)cmbPQueryField3.SelectedItem;

            lstPQueryResults.Items.Clear();

            // Each matched field gets its own row. For example, field Lot matching values A1 and
            // B2 gives "Lot: A1, B2".
            foreach (DataHolder item in mPQueryResults)
            {
                string outputString = string.Empty;
                // The match flags are read from Program.Logic after performQuery. Only a flagged
                // field with matched entries adds a row.
                if (Program.Logic.Field1Match)
                {
                    ArrayList matched = item.GetMatchedFields(f1);
                    if (matched.Count > 0)
                    {
                        outputString = f1 + ": ";
                        for (int i = 0; i < matched.Count; i++)
                        {
                            if (i > 0) outputString += ", ";
                            outputString += ((DataItem)matched[i]).GetItemString("value");
                        }
                        lstPQueryResults.Items.Add(outputString);
                    }
                }
                // Fields 2 and 3 must also be chosen. Unlike the database list, a field chosen
                // twice here gives two identical rows.
                if (Program.Logic.Field2Match && f2.Length > 0)
                {
                    ArrayList matched = item.GetMatchedFields(f2);
                    if (matched.Count > 0)
                    {
                        outputString = f2 + ": ";
                        for (int i = 0; i < matched.Count; i++)
                        {
                            if (i > 0) outputString += ", ";
                            outputString += ((DataItem)matched[i]).GetItemString("value");
                        }
                        lstPQueryResults.Items.Add(outputString);
                    }
                }
                if (Program.Logic.Field3Match && f3.Length > 0)
                {
                    ArrayList matched = item.GetMatchedFields(f3);
                    if (matched.Count > 0)
                    {
                        outputString = f3 + ": ";
                        for (int i = 0; i < matched.Count; i++)
                        {
                            if (i > 0) outputString += ", ";
                            outputString += ((DataItem)matched[i]).GetItemString("value");
                        }
                        lstPQueryResults.Items.Add(outputString);
                    }
                }
            }
            lstPQueryResults.Visible = lstPQueryResults.Items.Count > 0;
            // On "u" heads the tag ID is inserted at the top once there is any row. Visibility is
            // decided before the insert.
            if (Program.RFIDHeadType == "u" && lstPQueryResults.Items.Count > 0)
                lstPQueryResults.Items.Insert(0, GetTextboxControlValue(EPCLabel));
            enablePQueryControls();
        }
        #endregion
        /// <summary>
        /// Reads the tag once, shows its data without saving it, then runs the part query against
        /// that data.
        /// </summary>
        private void btnPQueryRead_Click(object sender, System.EventArgs e)
        {
            // An unlicensed press only shows the NotLicensed message and reads nothing.
            if (Program.Licensed)
            {
                // On "u" heads a tag ID must already be in the EPC# box; otherwise the search
                // stops with a red status.
                if (Program.RFIDHeadType == "u")
                {
                    string tagId = this.GetTextboxControlValue(EPCLabel).Trim();
                    if (tagId.Length == 0)
                    {
                        picPQueryStatus.BackColor = System.Drawing.Color.Red;
                        this.picPQueryStatus.Refresh();
                        if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                        MessageBox.Show(Properties.Resources.TagIDNotPresent);
                        return;
                    }
                }
                string readData = "";

                // The yellow status is painted with Refresh before the half-second pause, because
                // the UI thread sleeps and then blocks in Read without repainting.
                picPQueryStatus.BackColor = System.Drawing.Color.Yellow;
                this.picPQueryStatus.Refresh();
                Thread.Sleep(500);
                try
                {
                    if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true") Program.PlaySuccess();
                    readData = Program.Logic.RFID.Read((uint)Program.Logic.TemplateHolder.DataOffset, Program.Logic.TemplateHolder.DataLength);
                    if (readData == "")
                    {
                        picPQueryStatus.BackColor = System.Drawing.Color.Red;
                        if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                        // On "u" heads an empty read is reported as a missing tag ID rather than
                        // with the reader's error text.
                        if (Program.RFIDHeadType == "u")
                            MessageBox.Show(Properties.Resources.TagIDNotPresent);
                        else
                        {
                            MessageBox.Show("Error - " + Program.Logic.RFID.GetErrorString());
                        }
                    }
                    else
                    {
                        if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true") Program.PlaySuccess();
                        // Data from a part-query read is shown but not auto-saved or logged (aSave
                        // false); the query then runs against it.
                        ShowDataFromDevice(readData, false);
                        performPQuery();
                    }
                }
                catch (Exception ex)
                {
                    // An exception leaves a gray status and a log entry, and the operator sees no
                    // message.
                    tmrReadTimer.Enabled = false;
                    picPQueryStatus.BackColor = System.Drawing.Color.Gray;
                    Common.Logger.append("frmHome - btnReadData_Click - " + ex.Message, Logger.ALL);
                }
                finally
                {
                }
            }
            else MessageBox.Show(Properties.Resources.NotLicensed);
        }
        /// <summary>
        /// Gives the search box the chosen template field's code, length and signed settings, so
        /// what is typed follows that field's format.
        /// </summary>
        private void cmbPQueryField1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataItem item = Program.Logic.TemplateHolder.GetField((string)cmbPQueryField1.SelectedItem);
            txtPQueryField1.FormatType = item.GetItemString("code");
            txtPQueryField1.FormatLength = item.GetItemInt("length");
            txtPQueryField1.Signed = item.GetItemBool("signed");
            // Choosing the blank entry clears field 2 and resets the whole part query.
            if (cmbPQueryField1.SelectedIndex <= 0)
            {
                txtPQueryField1.Text = "";
                // Setting field 2 back to the blank raises its handler when it was not already
                // blank, and that handler in turn resets field 3.
                cmbPQueryField2.SelectedIndex = 0;
                clearPartQuery();
            }
            enablePQueryControls();
            QueryFieldSelected(cmbPQueryField1, txtPQueryField1);
        }

        /// <summary>
        /// Same steps for field 2. Clearing it also resets field 3 and the whole part query.
        /// </summary>
        private void cmbPQueryField2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataItem item = Program.Logic.TemplateHolder.GetField((string)cmbPQueryField2.SelectedItem);
            txtPQueryField2.FormatType = item.GetItemString("code");
            txtPQueryField2.FormatLength = item.GetItemInt("length");
            txtPQueryField2.Signed = item.GetItemBool("signed");
            if (cmbPQueryField2.SelectedIndex <= 0)
            {
                txtPQueryField2.Text = "";
                cmbPQueryField3.SelectedIndex = 0;
                clearPartQuery();
            }
            enablePQueryControls();
            QueryFieldSelected(cmbPQueryField2, txtPQueryField2);
        }

        private void cmbPQueryField3_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataItem item = Program.Logic.TemplateHolder.GetField((string)cmbPQueryField3.SelectedItem);
            txtPQueryField3.FormatType = item.GetItemString("code");
            txtPQueryField3.FormatLength = item.GetItemInt("length");
            txtPQueryField3.Signed = item.GetItemBool("signed");
            // Field 3 has no field after it, so only its own box is cleared before the part query
            // is reset.
            if (cmbPQueryField3.SelectedIndex <= 0)
            {
                txtPQueryField3.Text = "";
                clearPartQuery();
            }
            enablePQueryControls();
            QueryFieldSelected(cmbPQueryField3, txtPQueryField3);
        }
        #endregion

        #region Database Query
        /// <summary>
        /// Resets the search boxes to ascii with length 1, hides the result arrows and shows zero
        /// results.
        /// </summary>
        private void clearDBQuery()
        {
            txtDBQueryField1.Text = "";
            txtDBQueryField1.FormatType = "ascii";
            txtDBQueryField1.FormatLength = 1;
            txtDBQueryField1.Signed = false;
            txtDBQueryField2.Text = "";
            txtDBQueryField2.FormatType = "ascii";
            txtDBQueryField2.FormatLength = 1;
            txtDBQueryField2.Signed = false;
            txtDBQueryField3.Text = "";
            txtDBQueryField3.FormatType = "ascii";
            txtDBQueryField3.FormatLength = 1;
            txtDBQueryField3.Signed = false;
            picDBQueryResultsDown.Visible = false;
            picDBQueryResultsUp.Visible = false;
            lblDBQueryResultNumber.Visible = false;
            pnlDBQueryResults.Visible = true;
            lstDBResults.Items.Clear();
            lblDBQueryNumFound.Text = "0 Results found";
            // The lists are rebuilt from mDatabaseItems, which this method does not clear, so a
            // database already loaded stays searchable after a reset.
            initializeDBQueryFieldLists();

            btnDBQueryLoad.Enabled = false;
            btnDBQuerySearch.Enabled = false;
            cmbDBQueryField2.Enabled = false;
            cmbDBQueryField3.Enabled = false;
            btnDBQueryLogic1.Enabled = false;
            btnDBQueryLogic2.Enabled = false;

            // The controls switched off above are then recomputed from the rebuilt lists, whose
            // selections are now cleared.
            enableDBControls();
        }
        private void initializeDBQueryDataList()
        {
            // Populate the Template dropdown with Database names.
            cmbDBQueryDatabase.Items.Clear();
            IDictionaryEnumerator ide = Program.Databases.GetEnumerator();
            while (ide.MoveNext())
            {
                cmbDBQueryDatabase.Items.Add(ide.Key);
            }
            // Selecting the current database name can raise
            // cmbDBQueryDatabase_SelectedIndexChanged, which reads that database's CSV into
            // mDatabaseItems.
            cmbDBQueryDatabase.SelectedItem = Program.CurrentDatabaseName;
        }
        private void initializeDBQueryFieldLists()
        {
            cmbDBQueryField1.Items.Clear();
            cmbDBQueryField2.Items.Clear();
            cmbDBQueryField3.Items.Clear();

            cmbDBQueryField1.Items.Add("");
            cmbDBQueryField2.Items.Add("");
            cmbDBQueryField3.Items.Add("");
            // On "u" heads EPC# is always at index 1 of each list, and the field handlers rely on
            // SelectedIndex == 1 meaning EPC#.
            if (Program.RFIDHeadType == "u")
            {
                cmbDBQueryField1.Items.Add(EPCLabel);
                cmbDBQueryField2.Items.Add(EPCLabel);
                cmbDBQueryField3.Items.Add(EPCLabel);
            }

            DataHolder templateHolder = Program.Logic.TemplateHolder;
            // A field is offered only when the first database record has a field of the same name.
            // With no database loaded, the lists hold just the blank entry, plus EPC# on "u"
            // heads.
            DataHolder databaseBlank = mDatabaseItems != null && mDatabaseItems.Count > 0 ? (DataHolder)mDatabaseItems[0] : null;
            foreach (DataItem item in templateHolder.Data)
            {
                string name = item.GetItemString("Name");
                bool use = false;
                if (databaseBlank != null)
                {
                    // The returned item's name is compared with the one asked for, so an item
                    // whose name differs is treated as not present in the database.
                    DataItem found = databaseBlank.GetField(name);
                    string fieldname = found.GetItemString("Name");
                    if (fieldname == name) use = true;
                }
                // Visibility follows the same rule as the part query: an empty "visible" entry or
                // "true" offers the field.
                if (use && (item.GetItemString("visible").Length == 0 || item.GetItemBool("visible")))
                {
                    if (!cmbDBQueryField1.Items.Contains(name)) cmbDBQueryField1.Items.Add(name);
                    if (!cmbDBQueryField2.Items.Contains(name)) cmbDBQueryField2.Items.Add(name);
                    if (!cmbDBQueryField3.Items.Contains(name)) cmbDBQueryField3.Items.Add(name);
                }
            }
        }
        /// <summary>
        /// Runs the search over mDatabaseItems with the chosen fields, typed values and logic
        /// toggles, then colors the status and redraws the results.
        /// </summary>
        private void performDBQuery()
        {
            // On "u" heads even a search not on EPC# needs a tag ID.
            if (Program.RFIDHeadType == "u")
            {
                string tagId = this.GetTextboxControlValue(EPCLabel).Trim();
                if (tagId.Length == 0)
                {
                    picDBQueryResult.BackColor = System.Drawing.Color.Red;
                    this.picDBQueryResult.Refresh();
                    if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                    MessageBox.Show(Properties.Resources.TagIDNotPresent);
                    return;
                }
            }
            string f1 = string.Empty;
            string f2 = string.Empty;
            string f3 = string.Empty;
            string op1 = string.Empty;
            string op2 = string.Empty;
            string d1 = string.Empty;
            string d2 = string.Empty;
            string d3 = string.Empty;
            if (cmbDBQueryField1.SelectedIndex >= 0)
                f1 = (string)cmbDBQueryField1.SelectedItem;
            if (cmbDBQueryField2.SelectedIndex >= 0)
                f2 = (string)cmbDBQueryField2.SelectedItem;
            if (cmbDBQueryField3.SelectedIndex >= 0)
                f3 = (string)cmbDBQueryField3.SelectedItem;
            if (f2.Length > 0)
                op1 = btnDBQueryLogic1.State;
            if (f3.Length > 0)
                op2 = btnDBQueryLogic2.State;
            if (f1.Length > 0)
                d1 = txtDBQueryField1.Text;
            if (f2.Length > 0)
                d2 = txtDBQueryField2.Text;
            if (f3.Length > 0)
                d3 = txtDBQueryField3.Text;
            // The query runs over every record read from the selected database CSV.
            mDBQueryResults = Program.Logic.performQuery(mDatabaseItems, f1, d1, f2, d2, op1, f3, d3, op2);
            picDBQueryResult.BackColor = mDBQueryResults.Count > 0 ? System.Drawing.Color.Green : System.Drawing.Color.Red;
            updateDBQueryResults();
        }
        /// <summary>
        /// Reads the tag, shows it without saving, refills the chosen search boxes from it and runs
        /// the database search. btnDBQuerySearch_Click calls it when ReadBeforeQuery is set and the
        /// device is licensed.
        /// </summary>
        private void dbQueryRead(object sender, System.EventArgs e)
        {
            if (Program.Licensed)
            {
                if (Program.RFIDHeadType == "u")
                {
                    string tagId = this.GetTextboxControlValue(EPCLabel).Trim();
                    if (tagId.Length == 0)
                    {
                        picDBQueryResult.BackColor = System.Drawing.Color.Red;
                        this.picDBQueryResult.Refresh();
                        if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                        MessageBox.Show(Properties.Resources.TagIDNotPresent);
                        return;
                    }
                }
                string readData = "";

                picDBQueryResult.BackColor = System.Drawing.Color.Yellow;
                this.picDBQueryResult.Refresh();
                Thread.Sleep(500);
                try
                {
                    if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true") Program.PlaySuccess();
                    readData = Program.Logic.RFID.Read((uint)Program.Logic.TemplateHolder.DataOffset, Program.Logic.TemplateHolder.DataLength);
                    if (readData == "")
                    {
                        if (Program.RFIDConfig.getAppSettingValue("soundonerror") == "true") Program.PlayFail();
                        picDBQueryResult.BackColor = System.Drawing.Color.Red;
                        if (Program.RFIDHeadType == "u")
                            MessageBox.Show(Properties.Resources.TagIDNotPresent);
                        else
                        {
                            MessageBox.Show("Error - " + Program.Logic.RFID.GetErrorString());
                        }
                    }
                    else
                    {
                        if (Program.RFIDConfig.getAppSettingValue("soundonsuccess") == "true") Program.PlaySuccess();
                        ShowDataFromDevice(readData, false);
                        // The search boxes are refilled from the freshly read tag before the
                        // query, replacing anything typed.
                        QueryFieldSelected(cmbDBQueryField1, txtDBQueryField1);
                        QueryFieldSelected(cmbDBQueryField2, txtDBQueryField2);
                        QueryFieldSelected(cmbDBQueryField3, txtDBQueryField3);
                        performDBQuery();
                    }
                }
                catch (Exception ex)
                {
                    tmrReadTimer.Enabled = false;
                    picDBQueryResult.BackColor = System.Drawing.Color.Gray;
                    Common.Logger.append("dbQueryRead - " + ex.Message, Logger.ALL);
                }
                finally
                {
                }
            }
            else MessageBox.Show(Properties.Resources.NotLicensed);
        }
        private void updateDBQueryResults()
        {
            string f1 = string.Empty;
            string f2 = string.Empty;
            string f3 = string.Empty;
            if (cmbDBQueryField1.SelectedIndex >= 0)
                f1 = (string)cmbDBQueryField1.SelectedItem;
            if (cmbDBQueryField2.SelectedIndex >= 0)
                f2 = (string)cmbDBQueryField2.SelectedItem;
            if (cmbDBQueryField3.SelectedIndex >= 0)
                f3 = (string)cmbDBQueryField3.SelectedItem;
            
            // Compute and update the number of results badge.
            lblDBQueryNumFound.Text = mDBQueryResults.Count.ToString() + " Results found";

            lstDBResults.Items.Clear();
            // Every redraw starts from the top, so mDBQueryIdx returns to -1 each time.
            mDBQueryIdx = -1;
            // Each record gives one row. Matched fields are joined with "; " and a field chosen
            // twice is listed once, as in "Lot: A1; Bin: 7". A record with no matched field adds
            // no row.
            foreach (DataHolder item in mDBQueryResults)
            {
                string outputString = string.Empty;
                if (Program.Logic.Field1Match)
                {
                    ArrayList matched = item.GetMatchedFields(f1);
                    if (matched.Count > 0)
                    {
                        outputString = f1 + ": ";
                        for (int i = 0; i < matched.Count; i++)
                        {
                            if (i > 0) outputString += ", ";
                            outputString += ((DataItem)matched[i]).GetItemString("value");
                        }
                    }
                }
                if (Program.Logic.Field2Match && f2.Length > 0 && f2 != f1)
                {
                    ArrayList matched = item.GetMatchedFields(f2);
                    if (matched.Count > 0)
                    {
                        if (outputString.Length > 0) outputString += "; ";
                        outputString += f2 + ": ";
                        for (int i = 0; i < matched.Count; i++)
                        {
                            if (i > 0) outputString += ", ";
                            outputString += ((DataItem)matched[i]).GetItemString("value");
                        }
                    }
                }
                if (Program.Logic.Field3Match && f3.Length > 0 && f3 != f2 && f3 != f1)
                {
                    ArrayList matched = item.GetMatchedFields(f3);
                    if (matched.Count > 0)
                    {
                        if (outputString.Length > 0) outputString += "; ";
                        outputString += f3 + ": ";
                        for (int i = 0; i < matched.Count; i++)
                        {
                            if (i > 0) outputString += ", ";
                            outputString += ((DataItem)matched[i]).GetItemString("value");
                        }
                    }
                }
                if (outputString.Length > 0) lstDBResults.Items.Add(outputString);
            }
            lstDBResults.Visible = lstDBResults.Items.Count > 0;
            enableDBControls();
        }
        private void enableDBControls()
        {
            // Search needs a loaded database and a first field. The arrows need more than two
            // results: down while mDBQueryIdx + 2 is below the count, up while mDBQueryIdx is
            // above 0. Load needs a selected row.
            btnDBQuerySearch.Enabled = mDatabaseItems.Count > 0 && cmbDBQueryField1.SelectedIndex > 0;
            picDBQueryResultsDown.Enabled = mDBQueryResults.Count > 2 && mDBQueryIdx + 2 < mDBQueryResults.Count;
            picDBQueryResultsUp.Enabled = mDBQueryResults.Count > 2 && mDBQueryIdx > 0;
            btnDBQueryLoad.Enabled = lstDBResults.SelectedIndex >= 0;
            pnlDBQueryResults.Visible = lstDBResults.Items.Count > 0;
            txtDBQueryField1.Enabled = cmbDBQueryField1.SelectedIndex > 0;
            txtDBQueryField2.Enabled = cmbDBQueryField2.SelectedIndex > 0;
            txtDBQueryField3.Enabled = cmbDBQueryField3.SelectedIndex > 0;
            cmbDBQueryField2.Enabled = cmbDBQueryField1.SelectedIndex > 0;
            cmbDBQueryField3.Enabled = cmbDBQueryField2.SelectedIndex > 0;
            btnDBQueryLogic1.Enabled = cmbDBQueryField2.SelectedIndex > 0;
            btnDBQueryLogic2.Enabled = cmbDBQueryField3.SelectedIndex > 0;
        }

        private void cmbDBQueryDatabase_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (Program.Databases.ContainsKey((string)cmbDBQueryDatabase.SelectedItem))
            {
                // Program.Databases maps each name shown in the list to the FileInfo of its CSV
                // file, and the full path of that file is what gets read.
                FileInfo fi = (FileInfo)Program.Databases[(string)cmbDBQueryDatabase.SelectedItem];
                string fileName = fi.FullName;
                // Records are read against the current template. The error box appears only when
                // nothing was read and the reader left a message. The field lists are rebuilt
                // because they depend on the first record.
                mDatabaseItems = Program.Logic.ReadDBCSV(Program.Logic.TemplateHolder, fileName, false);
                if (mDatabaseItems.Count == 0 && Program.Logic.ReadErrorMsg.Length > 0)
                {
                    MessageBox.Show(Program.Logic.ReadErrorMsg, "Select Database");
                }
                initializeDBQueryFieldLists();
                enableDBControls();
            }
        }

        /// <summary>
        /// Reached from the Search button and from the read trigger on tab 2.
        /// </summary>
        private void btnDBQuerySearch_Click(object sender, System.EventArgs e)
        {
            // When DBPassword is set, it is asked for on every search, including searches started
            // by the read trigger.
            string password = Program.UserConfig.getAppSettingValue("DBPassword");
            bool performSearch = true;
            // With DBPassword set, a wrong entry or a cancelled dialog blocks the search.
            if (password.Length > 0)
            {
                frmPassword dlg = new frmPassword();
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (dlg.PasswordEntered != password)
                    {
                        performSearch = false;
                        MessageBox.Show(Properties.Resources.InvalidPassword,
                            Properties.Resources.DBQuery,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    performSearch = false;
                }
                dlg.Dispose();
            }
            if (performSearch)
            {
                // With ReadBeforeQuery and a licence, the tag is read first and its values become
                // the search terms; otherwise the typed values are used.
                if (Program.ReadBeforeQuery && Program.Licensed) dbQueryRead(sender, e);
                else performDBQuery();
            }
        }

        /// <summary>
        /// Copies the selected result into the active holder, redraws the operation panel and
        /// switches to the operation tab.
        /// </summary>
        private void btnDBQueryLoad_Click(object sender, System.EventArgs e)
        {
            if (lstDBResults.SelectedIndex >= 0)
            {
                int idx = lstDBResults.SelectedIndex;
                // The index is checked against mDBQueryResults as well, since the list rows and
                // the result array are separate collections.
                if (idx >= 0 && idx < mDBQueryResults.Count)
                {
                    DataHolder dh = (DataHolder)mDBQueryResults[idx];
                    DataHolder active = Program.Logic.DataHolder;
                    // Values are copied by field name into the active DataHolder; fields the
                    // active holder lacks are skipped.
                    foreach (DataItem item in dh.Data)
                    {
                        if (active.HasField(item.GetItemString("name")))
                        {
                            DataItem activeItem = active.GetField(item.GetItemString("name"));
                            // Only the "value" entry is copied. Length, code and the other entries
                            // of the active field stay as the template set them.
                            activeItem.SetItem("value", item.GetItem("value"));
                        }
                    }
                    updateOperationDisplay();
                    // The panel is reloaded here because updateOperationDisplay rebuilds it only
                    // when the data is valid.
                    LoadDataHolder(Program.Logic.DataHolder, false);
                    tabMain.SelectedIndex = 0;
                }
            }
            else MessageBox.Show(Properties.Resources.LoadDataSelectRow,
                Properties.Resources.LoadData);
        }

        /// <summary>
        /// Formats the search box from the chosen template field, then overrides that format for
        /// EPC# on "u" heads.
        /// </summary>
        private void cmbDBQueryField1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataItem item = Program.Logic.TemplateHolder.GetField((string)cmbDBQueryField1.SelectedItem);
            txtDBQueryField1.FormatType = item.GetItemString("code");
            txtDBQueryField1.FormatLength = item.GetItemInt("length");
            txtDBQueryField1.Signed = item.GetItemBool("signed");
            if (cmbDBQueryField1.SelectedIndex <= 0)
            {
                txtDBQueryField1.Text = "";
                // Resetting field 2 passes down to field 3 through its handler, and clearDBQuery
                // then rebuilds all three lists.
                cmbDBQueryField2.SelectedIndex = 0;
                clearDBQuery();
            }
            // Index 1 is EPC# on "u" heads. The box gets the tag ID with ascii format and length
            // 12.
            if (Program.RFIDHeadType == "u" && cmbDBQueryField1.SelectedIndex == 1)
            {
                txtDBQueryField1.Text = GetTextboxControlValue(EPCLabel);
                txtDBQueryField1.FormatType = "ascii";
                txtDBQueryField1.FormatLength = 12;
                txtDBQueryField1.Signed = false;
                // Choosing EPC# as field 1 also resets field 2 to the blank entry.
                cmbDBQueryField2.SelectedIndex = 0;
            }
            enableDBControls();
            QueryFieldSelected(cmbDBQueryField1, txtDBQueryField1);
        }

        /// <summary>
        /// Same steps for field 2, with the EPC# override when it is at index 1.
        /// </summary>
        private void cmbDBQueryField2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataItem item = Program.Logic.TemplateHolder.GetField((string)cmbDBQueryField2.SelectedItem);
            txtDBQueryField2.FormatType = item.GetItemString("code");
            txtDBQueryField2.FormatLength = item.GetItemInt("length");
            txtDBQueryField2.Signed = item.GetItemBool("signed");
            // Unlike field 1, a blank field 2 does not clear the query or rebuild the lists; it
            // only resets field 3 and empties its own box.
            if (cmbDBQueryField2.SelectedIndex <= 0)
            {
                cmbDBQueryField3.SelectedIndex = 0;
                txtDBQueryField2.Text = "";
            }
            if (Program.RFIDHeadType == "u" && cmbDBQueryField2.SelectedIndex == 1)
            {
                txtDBQueryField2.Text = GetTextboxControlValue(EPCLabel);
                txtDBQueryField2.FormatType = "ascii";
                txtDBQueryField2.FormatLength = 12;
                txtDBQueryField2.Signed = false;
                cmbDBQueryField3.SelectedIndex = 0;
            }
            enableDBControls();
            QueryFieldSelected(cmbDBQueryField2, txtDBQueryField2);
        }

        private void cmbDBQueryField3_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataItem item = Program.Logic.TemplateHolder.GetField((string)cmbDBQueryField3.SelectedItem);
            txtDBQueryField3.FormatType = item.GetItemString("code");
            txtDBQueryField3.FormatLength = item.GetItemInt("length");
            txtDBQueryField3.Signed = item.GetItemBool("signed");
            if (cmbDBQueryField3.SelectedIndex <= 0)
            {
                txtDBQueryField3.Text = "";
            }
            if (Program.RFIDHeadType == "u" && cmbDBQueryField3.SelectedIndex == 1)
            {
                txtDBQueryField3.Text = GetTextboxControlValue(EPCLabel);
                txtDBQueryField3.FormatType = "ascii";
                txtDBQueryField3.FormatLength = 12;
                txtDBQueryField3.Signed = false;
            }
            enableDBControls();
            QueryFieldSelected(cmbDBQueryField3, txtDBQueryField3);
        }

        private void lstDBResults_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Selecting a result row is what enables the Load button.
            enableDBControls();
        }

        private void picDBQueryResultsUp_Click(object sender, System.EventArgs e)
        {
            if (mDBQueryIdx > 0)
                mDBQueryIdx--;
            updateDBQueryResults();
        }

        private void picDBQueryResultsDown_Click(object sender, System.EventArgs e)
        {

        }
        #endregion

        #endregion

        #region Files Tab #3

        /// <summary>
        /// Shows the current template name on the Files tab. It is called at start-up and after
        /// each template change.
        /// </summary>
        private void initializeDataManagement()
        {
            lblFilesTemplate.Text = Program.CurrentTemplateName;
        }
        private bool quickDataSave()
        {
            bool treturn = false;
            // There are three modes. Data logging keeps one file for the session, named on first
            // use. Single-tag logging or AutoSaveOnRead make a new file per call. Otherwise a new
            // timestamped file is saved with false as the second argument.
            if (chkDataLogging.Checked)
            {
                // The name is made only when none is set, so later logged reads go to the same
                // file name until the template or the logging mode changes.
                if (mDataLoggingFilename.Length == 0) mDataLoggingFilename = saveDefaultName("CSV");
                // The earlier cursor is put back rather than Default, because the caller
                // ShowDataFromDevice already shows a wait cursor and resets it itself.
                Cursor prior = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                treturn = Program.Logic.SaveCSVFile(mDataLoggingFilename, true);
                Cursor.Current = prior;
            }
            else if (chkSingleTagLoggin.Checked || Program.UserConfig.getAppSettingBool("AutoSaveOnRead"))
            {
                Cursor prior = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                treturn = Program.Logic.SaveCSVFile(saveDefaultName("CSV"), true);
                Cursor.Current = prior;
            }
            else
            {
                // The fixed yyyy-MM-dd pattern does not depend on the device's culture, unlike the
                // ToShortDateString names used for the Filename property.
                string saveFilename = System.IO.Path.Combine(Program.SavePath, Program.CurrentTemplateName + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss"));
                saveFilename += ".csv";
                Cursor prior = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                treturn = Program.Logic.SaveCSVFile(saveFilename, false);
                Cursor.Current = prior;
            }
            return treturn;
        }
        private string saveDefaultName(string aType)
        {
            string deffilename = string.Empty;
            // For example, template "Parts" gives "<SavePath>\Parts_yyyy-MM-dd_HH.mm.ss.csv"
            // filled with the current time. Names resolve to the second, so two calls within one
            // second give the same name.
            deffilename = System.IO.Path.Combine(Program.SavePath, Program.CurrentTemplateName + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss"));
            // Only "XML" in this exact case gives .xml; any other type gives .csv.
            if (aType == "XML")
                deffilename += ".xml";
            else
                deffilename += ".csv";
            return deffilename;
        }

        /// <summary>
        /// Shows the save dialog for "CSV" or "XML" and returns the chosen path, asking before it
        /// overwrites an existing file.
        /// </summary>
        private string prepareToSave(string aType)
        {
            string filename = string.Empty;
            // FileInfo splits the default timestamped name into the folder the dialog opens in and
            // the file name it proposes.
            FileInfo deffile = new FileInfo(saveDefaultName(aType));
            saveFileDialog1.InitialDirectory = deffile.DirectoryName;
            saveFileDialog1.FileName = deffile.Name;
            saveFileDialog1.Filter = aType == "XML" ? Properties.Resources.XMLFiles + " (.xml)|*.xml" : Properties.Resources.CSVFiles + " (.csv)|*.csv";
            // The dialog offers the default timestamped name. A cancelled dialog or a declined
            // overwrite returns empty, which callers treat as nothing to save.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string newFileName = saveFileDialog1.FileName;
                FileInfo fi = new FileInfo(newFileName);
                if (newFileName != "")
                {
                    if (File.Exists(newFileName))
                    {
                        // The overwrite question defaults to Cancel (Button2).
                        if (MessageBox.Show(Properties.Resources.WriteFileOverwrite + " " + fi.Name + "?",
                            Properties.Resources.WriteFileOverwriteConfirm,
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) == DialogResult.OK)
                            filename = newFileName;
                    }
                    else filename = newFileName;
                }
            }
            return filename;
        }

        /// <summary>
        /// Shows the open dialog for "CSV" or "XML" and returns the chosen path only when that file
        /// exists.
        /// </summary>
        private string prepareToOpen(string aType)
        {
            string filename = string.Empty;
            // The dialog opens in Program.SavePath, the folder the save helpers use for their
            // default names.
            openFileDialog1.InitialDirectory = Program.SavePath;
            openFileDialog1.FileName = string.Empty;
            openFileDialog1.Filter = aType == "XML" ? Properties.Resources.XMLFiles + " (.xml)|*.xml" : Properties.Resources.CSVFiles + " (.csv)|*.csv";
            // Returns empty when the dialog is cancelled or the chosen file does not exist;
            // callers treat empty as nothing to open.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string newFileName = openFileDialog1.FileName;
                FileInfo fi = new FileInfo(newFileName);
                if (newFileName != "")
                {
                    if (!File.Exists(newFileName))
                    {
                        MessageBox.Show(fi.Name + " " + Properties.Resources.DoesNotExist,
                            Properties.Resources.OpenFile,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1);
                    }
                    else filename = newFileName;
                }
            }
            return filename;
        }

        /// <summary>
        /// Opens a CSV through Program.Logic.OpenCSVFile and, on success, shows it on the operation
        /// tab. On failure, the reader's error message is shown.
        /// </summary>
        private void btnFilesOpen_Click(object sender, System.EventArgs e)
        {
            string filename = prepareToOpen("CSV");
            if (filename.Length > 0)
            {
                Cursor.Current = Cursors.WaitCursor;
                bool success = Program.Logic.OpenCSVFile(filename);
                if (!success)
                {
                    // The cursor is reset before the message box so the error is not shown under a
                    // wait cursor.
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(Program.Logic.ReadErrorMsg, Properties.Resources.OpenFile);
                }
                else
                {
                    updateOperationDisplay();
                    tabMain.SelectedIndex = 0;
                }
                Cursor.Current = Cursors.Default;
            }
            // The display is refreshed once more after the dialog, even when it was cancelled and
            // nothing was opened.
            updateOperationDisplay();
        }

        /// <summary>
        /// Saves the current holder to a CSV file the operator picks. It does nothing when the
        /// holder is missing or has no fields.
        /// </summary>
        private void btnFilesSave_Click(object sender, System.EventArgs e)
        {
            DataHolder dh = Program.Logic.DataHolder;
            // Save and export run only when the current holder has fields.
            if (dh != null && dh.HasFields)
            {
                string filename = prepareToSave("CSV");
                if (filename.Length > 0)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Screen edits are copied into the data holder first; if that fails, nothing
                    // is saved and a warning is shown.
                    bool success = this.UpdateDataHolder();
                    if (!success)
                    {
                        MessageBox.Show(Properties.Resources.ProblemUpdateFromScreen,
                            Properties.Resources.SaveFile,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        // false here matches the timestamped save in quickDataSave, while the two
                        // logging modes pass true.
                        Program.Logic.SaveCSVFile(filename, false);
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Imports an XML file through Program.Logic.OpenFile and, on success, shows it on the
        /// operation tab.
        /// </summary>
        private void btnFilesImport_Click(object sender, System.EventArgs e)
        {
            string filename = prepareToOpen("XML");
            if (filename.Length > 0)
            {
                Cursor.Current = Cursors.WaitCursor;
                bool success = Program.Logic.OpenFile(filename);
                if (!success)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(Program.Logic.ReadErrorMsg, Properties.Resources.ImportFile);
                }
                else
                {
                    updateOperationDisplay();
                    tabMain.SelectedIndex = 0;
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Exports the current holder to XML through SaveFile after copying screen edits back. It
        /// follows the Save steps but uses the XML dialog.
        /// </summary>
        private void bntFilesExport_Click(object sender, System.EventArgs e)
        {
            DataHolder dh = Program.Logic.DataHolder;
            if (dh != null && dh.HasFields)
            {
                string filename = prepareToSave("XML");
                if (filename.Length > 0)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    bool success = this.UpdateDataHolder();
                    if (!success)
                    {
                        MessageBox.Show(Properties.Resources.ProblemUpdateFromScreen,
                            Properties.Resources.ExportFile,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        Program.Logic.SaveFile(filename);
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void chkDataLogging_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (chkDataLogging.Checked)
            {
                // The two logging modes exclude each other, and setting the other box's Checked
                // raises its handler too. Turning logging on with no template shows a message and
                // unchecks the box again, which clears the file name.
                chkSingleTagLoggin.Checked = false;
                // A new timestamped name is made each time logging is switched on, so each logging
                // session starts its own file.
                if (Program.CurrentTemplateName.Length == 0)
                {
                    MessageBox.Show(Properties.Resources.SelectTemplate);
                    chkDataLogging.Checked = false;
                }
                else
                    mDataLoggingFilename = saveDefaultName("CSV");
            }
            else
                mDataLoggingFilename = string.Empty;
        }

        /// <summary>
        /// Single-tag logging makes quickDataSave write a new file for every read that saves,
        /// instead of one shared session file.
        /// </summary>
        private void chkSingleTagLoggin_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (chkSingleTagLoggin.Checked)
            {
                // Clearing the name and unchecking data logging ends any logging session before
                // single-tag mode starts.
                mDataLoggingFilename = string.Empty;
                chkDataLogging.Checked = false;
                if (Program.CurrentTemplateName.Length == 0)
                {
                    MessageBox.Show(Properties.Resources.SelectTemplate);
                    chkSingleTagLoggin.Checked = false;
                }
            }
        }
        #endregion
    }
}
