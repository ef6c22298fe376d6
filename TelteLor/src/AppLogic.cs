/*
 * Connects a barcode reader and an RFID head to records shaped by an XML template, and loads,
 * saves and searches those records. The constructor picks a barcode interface and then calls
 * selectRFIDInterface, which probes for a head, creates the configured one or asks the user, and
 * once a head exists calls SetTemplate. SetTemplate reads the template into TemplateHolder with
 * its values blanked, loads the option list that sits beside it, and makes DataHolder a fresh copy
 * of the template. OpenFile, OpenCSVFile, SaveFile and SaveCSVFile then move the current
 * DataHolder to and from XML or CSV, checking incoming fields against the template and leaving any
 * user message in ReadErrorMsg. ReadDBCSV turns a CSV file into a list of DataHolders, and
 * performQuery searches such a list on up to three field/parameter pairs joined by AND/OR. Much of
 * the state is shared through static Program members such as RFIDHeadType, AppConfig,
 * FieldOptionList, CurrentTemplate and MainForm.Operator.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

using RFID;
using Imager;

using Common;

namespace TelteLor
{
    /// <summary>
    /// Owns the two hardware interfaces and the two DataHolders. Most methods read or replace
    /// mTemplateHolder and mDataHolder, so loading a new template through SetTemplate also throws
    /// away the current record.
    /// </summary>
    public class AppLogic
    {
        #region Member Variables
        /// <summary>
        /// Field layout and header read from the template file with values blanked. New records are
        /// built as copies of it.
        /// </summary>
        DataHolder mTemplateHolder = null;

        /// <summary>
        /// The current record. SetTemplate, OpenFile and the DataHolder setter replace it as a
        /// whole, while OpenCSVFile fills it in place; SaveFile and SaveCSVFile write it out.
        /// </summary>
        DataHolder mDataHolder = null; 

        public string EPCNumber = String.Empty;

        /// <summary>
        /// These three are set by ReadXML from the header of whichever file it read last, template
        /// or data file alike, and are exposed through TemplateName, StartOffset and ByteOrder.
        /// </summary>
        string mName = null;
        int mOffset = 0;
        /// <summary>
        /// Stays at BYTE0123 until a header byteorder element parses successfully.
        /// </summary>
        ByteOrder mByteOrder = ByteOrder.BYTE0123;
        /// <summary>
        /// The selected RFID head, or null when none could be created. selectRFIDInterface and
        /// initializeInterface both set it to null before they try anything.
        /// </summary>
        RFIDInterface mInterface = null;

        /// <summary>
        /// Typed as RFIDInterface but holds either an ImagerInterface or a
        /// Barcode.BarcodeInterface. It is null when the constructor could get neither one to
        /// initialize.
        /// </summary>
        RFIDInterface mBarcode = null;

        /// <summary>
        /// Holds the user-facing message from the last read. ReadXML, ReadCSV, ReadCSVLists and
        /// ReadDBCSV each clear it when they start.
        /// </summary>
        string mReadErrorMsg = String.Empty;

        /// <summary>
        /// performQuery sets each of these to true when the search on that field, taken on its own,
        /// found at least one record, whatever the AND/OR combination gives.
        /// </summary>
        bool mField1Match = false;
        bool mField2Match = false;
        bool mField3Match = false;
        #endregion Member Variables

        #region Constructor
        /// <summary>
        /// Sets up barcode scanning first and then the RFID head. Passing RFIDHeadType.Length == 0
        /// as aSelect means an empty configured head type sends the user straight to the selection
        /// dialog, while a configured one is used or probed without asking.
        /// </summary>
        public AppLogic( string aTemplateFile )
        {
            //Initialize data holder for current record being manipulated
            mTemplateHolder = new DataHolder();
            // Both holders start empty here. SetTemplate replaces them only if selectRFIDInterface
            // ends with a head in place.
            mDataHolder = new DataHolder();
            try
            {
                // A failed Initialize sets mBarcode to null so that the second barcode interface
                // below gets a try.
                mBarcode = new ImagerInterface();
                ((ImagerInterface)mBarcode).Settings = Program.BarcodeConfig;
                if (!mBarcode.Initialize())
                {
                    Logger.append( "AppLogic - Barcode Initialize failed", Logger.ALL );
                    mBarcode = null;
                }
            }
            catch (Exception e2)
            {
                Logger.append("AppLogic - initialize barcode reader failure - " + e2.Message, Logger.ALL);
            }

            // If imager is not supported, try the Motorola EB50
            if ( mBarcode == null )
            {
                // Runs only when the imager attempt left mBarcode null. If both attempts fail,
                // scanning stays unavailable and BarcodeScanner returns null.
                try
                {
                    mBarcode = new Barcode.BarcodeInterface();
                    if (!mBarcode.Initialize())
                    {
                        Logger.append("AppLogic - Barcode Initialize failed", Logger.ALL);
                        mBarcode = null;
                    }
                }
                catch (Exception e2)
                {
                    Logger.append("AppLogic - initialize barcode reader failure - " + e2.Message, Logger.ALL);
                }
            }

            // The second true makes the dialog initialize whichever head the user picks.
            selectRFIDInterface(aTemplateFile, Program.RFIDHeadType.Length == 0, true);
        }

        #region RFIDInterface Selection

        /// <summary>
        /// Returns true only when the user confirmed the selection dialog. With aSelect false and a
        /// configured key of c, m, l or u, that head is created directly. Otherwise, unless aSelect
        /// is set, it probes c, then m, then u with full initialization and keeps the first that
        /// reports initialized, writing its key to Program.RFIDHeadType. Falls back to the dialog
        /// when nothing usable results.
        /// </summary>
        public bool selectRFIDInterface(string aTemplateFile, bool aSelect, bool aInitialize)
        {
            bool changed = false;

            // Cleared first so that a failed selection leaves no stale head from an earlier call.
            mInterface = null;

            string configkey = Program.RFIDHeadType.ToLower();
            string prevkey = configkey;
            bool defaultSelected = false;
            // The probe-or-dialog path is taken when selection is forced or the key is empty or
            // unknown. Example: key "x" with aSelect false probes c, m and u; key "m" with aSelect
            // false skips to the direct creation in the else branch.
            if (aSelect || configkey == null || configkey.Length == 0 || (configkey != "c" && configkey != "m" && configkey != "l" && configkey != "u"))
            {
                // If we aren't always prompting the user for the RFID head select, look for any initializable heads,
                // otherwise just use the configured head type.
                if ( !aSelect )
                {
                    // Try to initialize the Psion Keyboard Wedge first as it is the least expensive in terms of initialize time 
                    initializeInterface("c", true);
                    // A head counts only if it was created and reports initialized. Its key is
                    // then stored in Program.RFIDHeadType so later calls take the direct path.
                    if (mInterface != null && mInterface.IsInitialized())
                    {
                        configkey = "c";
                        Program.RFIDHeadType = configkey;
                        prevkey = configkey;
                        defaultSelected = true;
                    }
                    // Each later probe runs only when the earlier ones failed, so c wins over m
                    // and m wins over u.
                    if (!defaultSelected)
                    {
                        initializeInterface("m", true);
                        if (mInterface != null && mInterface.IsInitialized())
                        {
                            configkey = "m";
                            Program.RFIDHeadType = configkey;
                            prevkey = configkey;
                            defaultSelected = true;
                        }
                    }
                    if (!defaultSelected)
                    {
                        initializeInterface("u", true);
                        if (mInterface != null && mInterface.IsInitialized())
                        {
                            configkey = "u";
                            Program.RFIDHeadType = configkey;
                            prevkey = configkey;
                            defaultSelected = true;
                        }
                    }
                }

                // Open the RFID selection dialog
                if (!defaultSelected && (aSelect || configkey == null || configkey.Length == 0))
                {
                    // Reached when no probe succeeded and selection was forced or no key is
                    // configured. An unknown non-empty key such as "x" with no probed head skips
                    // this and goes to the else branch instead.
                    changed = selectRFIDInterfaceDlg( configkey, aInitialize );
                }
                else
                {
                    // Reached with a probed key or an unknown non-empty one. A probed key creates
                    // a new object without initializing, which replaces the probed one. An unknown
                    // key or "l" yields null and opens the dialog.
                    initializeInterface(configkey, false);
                    if (mInterface == null)
                    {
                        changed = selectRFIDInterfaceDlg(configkey, aInitialize);
                    }
                }
            }
            else
            {
                // Direct creation for a valid configured key. "l" creates nothing, so it always
                // ends in the dialog.
                initializeInterface(configkey, false);
                if (mInterface == null)
                {
                    changed = selectRFIDInterfaceDlg(configkey, aInitialize);
                }
            }
            // The template is loaded only when some head ended up selected. With no head,
            // TemplateHolder and DataHolder keep their previous contents.
            if (mInterface != null && configkey == prevkey)
                SetTemplate(aTemplateFile);
            return changed;
        }
        /// <summary>
        /// Shows frmSelectType preset to the current key. On OK it saves the chosen key to the app
        /// config and, if asked, creates and initializes that head, showing HeadSelectFailed when
        /// it fails. Cancel returns false and does not touch mInterface.
        /// </summary>
        private bool selectRFIDInterfaceDlg(string aRFIDType, bool aInitialize)
        {
            bool changed = false;

            frmSelectType dlg = new frmSelectType();
            if (aRFIDType != null && aRFIDType.Length > 0)
                dlg.SetType(aRFIDType);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                changed = true;
                aRFIDType = dlg.SelectedType;

                Program.RFIDHeadType = aRFIDType;
                // The config is saved before the head is tried, so a head that then fails to
                // initialize still stays configured for the next start.
                Program.AppConfig.Save(Program.AppConfig.Path);

                if (aInitialize) 
                {
                    if (!initializeInterface(aRFIDType, false))
                    {
                        MessageBox.Show(TelteLor.Properties.Resources.HeadSelectFailed);
                    }
                } // end if
            } // end if
            return changed;
        } // end selectRFIDInterfaceDlg

        /// <summary>
        /// Creates the head for a key, passing aInitialize to the head's constructor; when
        /// aInitialize is true, a head that does not report initialized is discarded. Returns
        /// whether mInterface ended up non-null. Null, empty, "l" and unknown keys all give false.
        /// </summary>
        private bool initializeInterface(string aRFIDType, bool aInitialize)
        {
            mInterface = null;
            if ( aRFIDType != null && aRFIDType.Length > 0 )
            {
                switch ( aRFIDType )
                {
                    case "c":
                        mInterface = new RFIDInterfaceC(Program.GetRFIDConfig("c"), aInitialize);
                        break;
                    case "m":
                        mInterface = new RFIDInterfaceM(Program.GetRFIDConfig("m"), aInitialize);
                        break;
                    // "l" creates no object, so this method always returns false for it.
                    case "l":
                        break;
                    case "u":
                        // The u head also gets Program.UConfig and saves its config right after it
                        // is created, before any initialization check.
                        mInterface = new RFIDInterfaceU(Program.GetRFIDConfig("u"), aInitialize);
                        ((RFIDInterfaceU)mInterface).Config = Program.UConfig;
                        ((RFIDInterfaceU)mInterface).SaveConfig();
                        break;
                } // end switch

                // With aInitialize false the object is kept even though it was never initialized,
                // so callers cannot rely on IsInitialized afterwards.
                if ( mInterface != null && aInitialize==true && !mInterface.IsInitialized() )
                    mInterface = null;
            } // end if
            else
            {
                mInterface = null;
            } // end else

            return mInterface != null;
        } // end initializeInterface
        #endregion RFIDInterface Selection

        /// <summary>
        /// Created lazily, so it never returns null even after being set to null.
        /// </summary>
        public DataHolder TemplateHolder
        {
            get
            {
                if (mTemplateHolder == null) mTemplateHolder = new DataHolder();
                return mTemplateHolder;
            }
            set
            {
                mTemplateHolder = value;
            }
        }

        /// <summary>
        /// When null, it is rebuilt as a copy of the template if one exists, otherwise as an empty
        /// holder. Setting null therefore resets the record to template defaults on the next read.
        /// </summary>
        public DataHolder DataHolder
        {
            get
            {
                if (mDataHolder == null)
                {
                    if (mTemplateHolder != null)
                        mDataHolder = new DataHolder(TemplateHolder);
                    else
                        mDataHolder = new DataHolder();
                }
                return mDataHolder;
            }
            set
            {
                mDataHolder = value;
            }
        }

        /// <summary>
        /// Maps the template's memory bank name case-insensitively: RESERVED gives 0, EPC 1, TID 2
        /// and USER 3. An empty or unrecognized name gives 1. Example: "tid" gives 2, "Foo" gives
        /// 1.
        /// </summary>
        public int MemoryBank
        {
            // This value defaults to EPC for legacy support.
            get
            {
                int nmembank = 1;
                if (TemplateHolder.MemoryBank.Length > 0)
                {
                    switch (TemplateHolder.MemoryBank.ToUpper())
                    {
                        case "RESERVED": nmembank = 0; break;
                        case "EPC": nmembank = 1; break;
                        case "TID": nmembank = 2; break;
                        case "USER": nmembank = 3; break;
                    }
                }
                return nmembank;
            }
        }

        public RFIDInterface RFID
        {
            get { return mInterface; }
            set { mInterface = value; }
        }

        public RFIDInterface BarcodeScanner
        {
            get { return mBarcode; }
            set { mBarcode = value; }
        }

        public string TemplateName 
        { 
            get { return mName; } 
        }

        public int StartOffset 
        { 
            get { return mOffset; } 
        }

        public ByteOrder ByteOrder 
        { 
            get { return mByteOrder; } 
        }

        /// <summary>
        /// Parses the rfidtype app setting case-insensitively into HeadType. Any exception, such as
        /// a name no member matches, leaves HeadType.Invalid.
        /// </summary>
        public HeadType HeadType
        {
            get
            {
                HeadType head = HeadType.Invalid;
                try
                {
                    head = (HeadType)Enum.Parse(typeof(HeadType), Program.AppConfig.getAppSettingValue("rfidtype").ToUpper(), true);
                }
                catch (Exception)
                {
                    // we don't care if this fails
                }
                return head;
            }
        }

        public string ReadErrorMsg
        {
            get { return mReadErrorMsg; }
            set { mReadErrorMsg = value; }
        }

        public bool Field1Match
        {
            get { return mField1Match; }
        }

        public bool Field2Match
        {
            get { return mField2Match; }
        }

        public bool Field3Match
        {
            get { return mField3Match; }
        }
        #endregion Constructor

        #region File Operations
        /// <summary>
        /// Reads into a new holder and checks its fields against the template. It replaces the
        /// current record only on success, so a failed open leaves the previous record untouched
        /// even though ReadXML may have partly filled the discarded holder.
        /// </summary>
        public bool OpenFile( string aFileName )
        {
            bool success = true;

            try
            {
                DataHolder holder = new DataHolder();
                // aIgnoreValues false keeps the file's values. Passing TemplateHolder makes
                // ReadXML run the FieldsMatch check.
                success = ReadXML(holder, TemplateHolder, aFileName, false);
                if (success)
                {
                    DataHolder = holder;
                }
            }
            catch ( System.Exception e )
            {
                success = false;
                Logger.append("AppLogic - OpenFile " + e.Message, Logger.ALL);
            }

            return success;
        } // end OpenFile()

        /// <summary>
        /// Creates the target directory when missing, then writes the current record through
        /// SaveXML. Any exception, including one from directory creation, is logged and returned as
        /// false.
        /// </summary>
        public bool SaveFile( string aFileName )
        {
            bool success = true;

            try
            {
                FileInfo info = new FileInfo( aFileName );
                if (!Directory.Exists(info.DirectoryName))
                    Directory.CreateDirectory(info.DirectoryName);
                success = SaveXML( aFileName );
            }
            catch ( System.Exception e )
            {
                success = false;
                Logger.append("AppLogic - SaveFile " + e.Message, Logger.ALL);
            }

            return success;
        } // end SaveFile()

        /// <summary>
        /// Fills the current record in place rather than a copy; ReadCSV describes the column rules
        /// and the partial-update behaviour.
        /// </summary>
        public bool OpenCSVFile(string aFileName)
        {
            bool success = true;

            try
            {
                success = ReadCSV(DataHolder, aFileName, false);
            }
            catch (System.Exception e)
            {
                success = false;
                Logger.append("AppLogic - OpenCSVFile " + e.Message, Logger.ALL);
            }

            return success;
        } // end OpenCSVFile()

        /// <summary>
        /// With aAppend true the record is added as a new row of an existing file, and SaveCSV
        /// writes the header only when the file did not exist.
        /// </summary>
        public bool SaveCSVFile(string aFileName, bool aAppend)
        {
            bool success = true;

            try
            {
                FileInfo info = new FileInfo(aFileName);
                if (!Directory.Exists(info.DirectoryName))
                    Directory.CreateDirectory(info.DirectoryName);
                success = SaveCSV(aFileName, aAppend);
            }
            catch (System.Exception e)
            {
                success = false;
                Logger.append("AppLogic - SaveCSVFile " + e.Message, Logger.ALL);
            }

            return success;
        } // end SaveCSVFile()

        /// <summary>
        /// Loads every CSV row as its own DataHolder built from aDH, producing the kind of record
        /// list that performQuery searches. Every header must be a field of aDH, otherwise an empty
        /// list comes back with ReadErrorMsg set. Unlike ReadCSV, columns are matched to fields by
        /// header name, not by position, and aIgnoreValues plays no part.
        /// </summary>
        public ArrayList ReadDBCSV(DataHolder aDH, string aFileName, bool aIgnoreValues)
        {
            ArrayList holders = new ArrayList();

            ReadErrorMsg = String.Empty;
            /*It's recommended that your application wraps operations
                performed on this object in a try...catch...finally block with
                TextReader.Close in the finally statement in case of exceptions.*/
            CSVHelper.CsvReader reader = null;
            TextReader rdr = null;
            bool added = false;
            bool templateCheckOk = true;

            try
            {
                rdr = File.OpenText(aFileName);
                reader = new CSVHelper.CsvReader(rdr, true);

                // Missing cells in a short row become empty strings instead of raising an error.
                reader.MissingFieldAction = CSVHelper.MissingFieldAction.ReplaceByEmpty;
                int fieldscnt = reader.FieldCount;

                // Stops at the first header that is not a field of aDH; no rows are read in that
                // case.
                string[] headers = reader.GetFieldHeaders();
                foreach (string header in headers)
                {
                    if (!aDH.HasField(header))
                    {
                        ReadErrorMsg = TelteLor.Properties.Resources.DatabaseTemplateNotMatch;
                        Logger.append("AppLogic - ReadDBCSV - Data doesn't match the current template for field " + header, Logger.ALL);
                        templateCheckOk = false;
                        break;
                    } // end if
                } // end foreach

                if ( templateCheckOk )
                {
                    // loop through each record, adding it to the holder
                    while (reader.ReadNextRecord())
                    {
                        // Each row starts from a new holder built from aDH, so the values from one
                        // row are written into that row's own holder.
                        DataHolder holder = new DataHolder(aDH);
                        for (int i = 0; i < fieldscnt; i++)
                        {
                            if (headers[i] != null)
                            {
                                try
                                {
                                    // Errors on a single cell are swallowed, so one bad cell does
                                    // not drop the rest of its row.
                                    object obj = reader[i];
                                    if (obj != null)
                                    {
                                        DataItem item = holder.GetField(headers[i]);
                                        // An item with no name takes the column header as its
                                        // name.
                                        if (item.GetItemString("Name").Length == 0)
                                        {
                                            item.SetItem("Name", headers[i]);
                                        }
                                        item.SetItem("value", reader[i]);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        } // end for

                        // Items whose value entry is still null after the row are dropped. They
                        // are first collected and then removed in a second loop, so holder.Data is
                        // not changed while it is being enumerated.
                        ArrayList removeitems = new ArrayList();
                        foreach (DataItem i in holder.Data)
                        {
                            if (i.GetItem("value") == null)
                                removeitems.Add(i);
                        }
                        foreach (object o in removeitems)
                        {
                            DataItem i = (DataItem)o;
                            holder.Data.Remove(i);
                        }

                        holders.Add(holder);
                        added = true;
                    } // end while
                } // end if
            }
            catch (Exception e)
            {
                // An exception after at least one row keeps the rows read so far and leaves the
                // message alone; before any row it reports DatabaseNoRows. A header mismatch does
                // not reach here, since it sets its own message without throwing.
                if (!added)
                {
                    ReadErrorMsg = TelteLor.Properties.Resources.DatabaseNoRows;
                }
                Logger.append("AppLogic - ReadDBCSV - " + e.Message, Logger.ALL);
            }
            finally
            {
                if (rdr != null) rdr.Close();
            }
            return holders;
        } // end ReadDBCSV
        #endregion File Operations

        #region Data Operations
        /// <summary>
        /// Records the path in Program.CurrentTemplate, rebuilds TemplateHolder from the file and
        /// loads the option list beside it. It then replaces the current record with a fresh copy
        /// of the template, so any unsaved record is lost. With an empty path neither file is read
        /// and Program.FieldOptionList keeps its previous list.
        /// </summary>
        public DataHolder SetTemplate(string aTemplateFile)
        {
            Program.CurrentTemplate = aTemplateFile;

            // A new holder is needed because ReadXML only appends items; reusing the old one would
            // add the new template's fields to the previous template's fields.
            TemplateHolder = new DataHolder();
            if (aTemplateFile.Length > 0)
            {
                ReadTemplate(aTemplateFile);
                ReadLists(aTemplateFile);
            }

            DataHolder = new DataHolder(TemplateHolder);

            // The u head is given the same DataHolder object, so its changes and the application's
            // changes apply to one record.
            if (RFID is RFIDInterfaceU)
                ((RFIDInterfaceU)RFID).DataHolder = DataHolder;

            return TemplateHolder;
        } // end SetTemplate

        /// <summary>
        /// The option list sits next to the template under the same name with .csv:
        /// "\Templates\Tag.xml" gives "\Templates\Tag.csv", and "Tag.XML" works too. A fresh
        /// list is set even when the file is missing, so options from an earlier template never
        /// carry over.
        /// </summary>
        protected bool ReadLists(string aTemplateFile)
        {
            bool success = true;
            FileInfo file = new FileInfo(aTemplateFile);
            string name = Path.ChangeExtension(file.FullName, ".csv");
            if (File.Exists(name))
            {
                Program.FieldOptionList = new FieldOptionList();
                // success reflects FieldOptionList.Initialize on the csv file.
                success = Program.FieldOptionList.Initialize(name);
            }
            else
            {
                Program.FieldOptionList = new FieldOptionList();
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Reads the template into TemplateHolder with aIgnoreValues true, so value text is
        /// dropped, and with no template to match against.
        /// </summary>
        protected bool ReadTemplate(string aTemplateFile)
        {
            return ReadXML(TemplateHolder, null, aTemplateFile, true);
        } // end ReadTemplate

        /// <summary>
        /// Streams the file with XmlTextReader and tracks the name of the last element opened. Each
        /// field element starts a DataItem. Each element that closes right after its own text
        /// stores the name and text pair on that item, and the closing field tag appends the item
        /// to aDH.Data. Example: a field element holding name Id and value 7 gives an item with
        /// name=Id and value=7. Inside header, the text of known elements sets holder properties
        /// instead.
        /// </summary>
        protected bool ReadXML( DataHolder aDH, DataHolder aTemplate, string aFileName, bool aIgnoreValues )
        {
            bool success = true;
            ReadErrorMsg = String.Empty;
            XmlTextReader reader = null;
            try
            {
                // Create an instance of XmlTextReader and call Read to get
                // the first node.
                try
                {
                    string name = "";
                    string value = "";
                    bool inItem = false;
                    bool inHeader = false;
                    DataItem item = null;
                    reader = new XmlTextReader(aFileName);
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                name = reader.Name.ToLower();
                                if (name.CompareTo("field") == 0)
                                {
                                    inItem = true;
                                    item = new DataItem();
                                }
                                if (name.CompareTo("header") == 0)
                                    inHeader = true;
                                // Reset on every element, so an element written with an empty
                                // start and end tag stores an empty string rather than the
                                // previous element's text.
                                value = "";
                                break;
                            case XmlNodeType.Text:
                                if (!inHeader)
                                {
                                    // With aIgnoreValues set, the value element's text is dropped,
                                    // so template items end up with value set to an empty string.
                                    if (aIgnoreValues && name.CompareTo("value") == 0)
                                        value = "";
                                    else
                                        value = reader.Value;
                                }
                                else
                                {
                                    // Each header value is handled on its own. A bad one, such as
                                    // non-numeric dataoffset text or "70000", which overflows
                                    // UInt16, is logged and skipped while the remaining header
                                    // values still load.
                                    try
                                    {
                                        switch (name)
                                        {
                                            case "name":
                                                aDH.Name = reader.Value;
                                                mName = reader.Value;
                                                break;
                                            case "dataoffset":
                                                aDH.DataOffset = Convert.ToUInt16(reader.Value);
                                                mOffset = aDH.DataOffset;
                                                break;
                                            case "byteorder":
                                                // Enum.Parse accepts a member name or its numeric
                                                // text, which is how the number written by SaveXML
                                                // reads back.
                                                mByteOrder = (ByteOrder)Enum.Parse(typeof(ByteOrder), reader.Value, true);
                                                aDH.ByteOrder = mByteOrder;
                                                break;
                                            case "datalength":
                                                aDH.DataLength = Convert.ToUInt16(reader.Value);
                                                break;
                                            case "memorybank":
                                                aDH.MemoryBank = reader.Value;
                                                break;
                                            case "operator":
                                                // Updates the operator shown by the main form
                                                // globally, including when a template is read.
                                                Program.MainForm.Operator = reader.Value;
                                                break;
                                        } // end switch
                                    }
                                    catch (Exception e2)
                                    {
                                        Logger.append("AppLogic - ReadXML - HeaderTag - " + e2.Message, Logger.ALL);
                                    } // end catch
                               } // end else
                                break;
                            case XmlNodeType.EndElement:
                                // Stores the value only when the closing tag belongs to the
                                // element whose text was captured. The closing tag of the
                                // enclosing field therefore does not store anything a second time.
                                if (name.CompareTo(reader.Name) == 0)
                                {
                                    if (inItem)
                                    {
                                        item.SetItem(name, value);
                                    }
                                }
                                if (reader.Name.CompareTo("field") == 0)
                                {
                                    inItem = false;
                                    aDH.Data.Add(item);
                                }
                                if (reader.Name.CompareTo("header") == 0)
                                    inHeader = false;
                                break;
                            case XmlNodeType.Attribute:
                                break;
                        } // end switch
                    } // end while
                } // end try
                catch (Exception e)
                {
                    // Any parse error reports FileImportError and returns false. Items already
                    // appended to aDH stay there.
                    ReadErrorMsg = TelteLor.Properties.Resources.FileImportError;
                    Logger.append("AppLogic - ReadXML - " + e.Message, Logger.ALL);
                    success = false;
                }

            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            // The template check runs only after a clean parse, and a mismatch replaces the
            // message with FileImportTemplateNotMatch.
            if (success && aTemplate != null)
            {
                if (!aTemplate.FieldsMatch(aDH))
                {
                    success = false;
                    ReadErrorMsg = TelteLor.Properties.Resources.FileImportTemplateNotMatch;
                }
            }

            return success;
        } // end ReadXML

        /// <summary>
        /// Writes the current record in the layout ReadXML reads back. The header holds name,
        /// operator, offset, length and the numeric byte order. Then comes one &lt;field&gt; per
        /// item, with each entry as a child element named by its key. A key that is not a valid XML
        /// name makes the writer throw; this is logged, the file is closed and false is returned.
        /// </summary>
        protected bool SaveXML(string aFileName)
        {
            bool success = true;
            DataItem item = null;
            DataHolder holder = DataHolder;
            XmlTextWriter writer = null;
            try
            {
                IEnumerator enumerator = holder.Data.GetEnumerator();
                // A null encoding makes XmlTextWriter write UTF-8 and leave the encoding attribute
                // out of the XML declaration.
                writer = new XmlTextWriter(aFileName, null);
                writer.Formatting = Formatting.Indented;

                writer.WriteStartDocument();
                // The root element is named template for data files too. ReadXML ignores the root
                // name, so one reader handles both kinds.
                writer.WriteStartElement("template");
                writer.WriteStartElement("header");
                writer.WriteStartElement("name");
                writer.WriteString(holder.Name);
                writer.WriteEndElement();
                writer.WriteStartElement("operator");
                writer.WriteString(Program.MainForm.Operator);
                writer.WriteEndElement();
                writer.WriteStartElement("dataoffset");
                writer.WriteString(Convert.ToString(holder.DataOffset));
                writer.WriteEndElement();
                writer.WriteStartElement("datalength");
                writer.WriteString(Convert.ToString(holder.DataLength));
                writer.WriteEndElement();
                writer.WriteStartElement("byteorder");
                // The byte order is written as its numeric value; ReadXML's Enum.Parse turns it
                // back into the enum.
                writer.WriteString(Convert.ToString((int)holder.ByteOrder));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("fields");
                while (enumerator.MoveNext())
                {
                    writer.WriteStartElement("field");
                    item = (DataItem)enumerator.Current;
                    IDictionaryEnumerator dictEnumerator = item.GetEnum();
                    while (dictEnumerator.MoveNext())
                    {
                        // Each DataItem entry becomes a child element named by its key, holding
                        // the entry's value as text.
                        writer.WriteStartElement(dictEnumerator.Key.ToString(), "");
                        writer.WriteString(dictEnumerator.Value.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }
            catch (Exception e)
            {
                Logger.append("AppLogic - SaveXML - " + e.Message, Logger.ALL);
                success = false;
                // On failure the writer's underlying stream is closed directly so the file handle
                // is released.
                if (writer != null) writer.BaseStream.Close();
            }

            return success;
        } // end SaveXML
        #endregion Data Operations

        #region Data Operations
        /// <summary>
        /// Positional loader with no Timestamp handling. The column count must equal aDH's item
        /// count, every header must be a field of aDH, and column i fills item i's value. Only the
        /// names are checked, not their order. Rows overwrite one another, so after reading the
        /// items hold the last row.
        /// </summary>
        protected bool ReadCSVLists(DataHolder aDH, string aFileName)
        {
            bool success = true;
            ReadErrorMsg = String.Empty;

            /*It's recommended that your application wraps operations
                performed on this object in a try...catch...finally block with
                TextReader.Close in the finally statement in case of exceptions.*/
            CSVHelper.CsvReader reader = null;
            TextReader rdr = null;

            try
            {
                rdr = File.OpenText(aFileName);
                reader = new CSVHelper.CsvReader(rdr, true);

                // The count check comes before the header check, so a file with one extra column
                // fails with FileReadNotMatch before any header is looked at.
                int fieldscnt = reader.FieldCount;
                string[] headers = reader.GetFieldHeaders();

                if (fieldscnt == aDH.Data.Count)
                {
                    foreach (string header in headers)
                    {
                        if (!aDH.HasField(header))
                        {
                            ReadErrorMsg = TelteLor.Properties.Resources.FileReadTemplateNotMatch + " " + header;
                            Logger.append("AppLogic - ReadCSV - Data doesn't match the current template for field " + header, Logger.ALL);
                            success = false;
                            break;
                        } // end if
                    } // end foreach

                    // loop through each record, adding it to the holder
                    while (success && reader.ReadNextRecord())
                    {
                        // loop through each field in the record, adding it to the
                        // holder
                        for (int i = 0; i < fieldscnt; i++)
                        {
                            // Items are addressed by position, so the columns must appear in the
                            // same order as aDH's items.
                            aDH.Data[i].SetItem("value", reader[i]);
                        } // end for
                    } // end while
                }// end if name count same
                else
                {
                    ReadErrorMsg = TelteLor.Properties.Resources.FileReadNotMatch;
                    Logger.append("AppLogic - ReadCSV - Data doesn't match the current template ", Logger.ALL);
                    success = false;
                }
            }
            catch (Exception e)
            {
                Logger.append("AppLogic - ReadCSV - " + e.Message, Logger.ALL);
                success = false;
            }
            finally
            {
                if (rdr != null) rdr.Close();
            }
            return success;
        } // end ReadCSVLists

        /// <summary>
        /// Loads values from a CSV file into the items of aDH. The column count, less a leading
        /// Timestamp column, must equal the item count. Column i is written to item i by position,
        /// so the columns must be in the template's order. Each row overwrites the last, so after a
        /// three-row file the items hold row three. If reading fails midway, aDH keeps whatever
        /// values were already set.
        /// </summary>
        protected bool ReadCSV(DataHolder aDH, string aFileName, bool aIgnoreValues)
        {
            bool success = true;
            ReadErrorMsg = String.Empty;

            /*It's recommended that your application wraps operations
                performed on this object in a try...catch...finally block with
                TextReader.Close in the finally statement in case of exceptions.*/
            CSVHelper.CsvReader reader = null;
            TextReader rdr = null;

            try
            {
                rdr = File.OpenText(aFileName);
                reader = new CSVHelper.CsvReader(rdr, true);

                int fieldscnt = reader.FieldCount;
                string[] headers = reader.GetFieldHeaders();
                // A file written by SaveCSV starts with its "Timestamp" column, which is skipped.
                int first = fieldscnt > 0 && headers[0] == "Timestamp" ? 1 : 0;

                // Example: headers Timestamp,A,B against a two-item holder give 3 - 1 = 2 and
                // pass; A,B alone give 2 - 0 = 2 and pass too; A,B,C fail with FileReadNotMatch.
                if (fieldscnt - first == aDH.Data.Count)
                {
                    for (int h = first; h < fieldscnt; h++)
                    {
                        string header = headers[h];
                        if (!aDH.HasField(header))
                        {
                            ReadErrorMsg = TelteLor.Properties.Resources.FileReadTemplateNotMatch + " " + header;
                            Logger.append("AppLogic - ReadCSV - Data doesn't match the current template for field " + header, Logger.ALL);
                            success = false;
                            break;
                        } // end if
                    } // end foreach

                    // loop through each record, adding it to the holder
                    while (success && reader.ReadNextRecord())
                    {
                        // loop through each field in the record, adding it to the
                        // holder
                        for (int i = first; i < fieldscnt; i++)
                        {
                            // With a Timestamp column, first is 1, so column 1 fills item 0 and
                            // column 2 fills item 1.
                            aDH.Data[i - first].SetItem("value", reader[i]);
                        } // end for
                    } // end while
                }// end if name count same
                else
                {
                    ReadErrorMsg = TelteLor.Properties.Resources.FileReadNotMatch;
                    Logger.append("AppLogic - ReadCSV - Data doesn't match the current template ", Logger.ALL);
                    success = false;
                }
            }
            catch (Exception e)
            {
                Logger.append("AppLogic - ReadCSV - " + e.Message, Logger.ALL);
                success = false;
            }
            finally
            {
                if (rdr != null) rdr.Close();
            }
            return success;
        } // end ReadCSV

        /// <summary>
        /// Writes one row for the current record: a Timestamp cell, then each item's Value under a
        /// header made of its Name. Example: items A holding x,y and B holding an empty string give
        /// the header line Timestamp,A,B and a value line of the time, then "x,y" in quotes, then
        /// 0.
        /// </summary>
        protected bool SaveCSV(string aFileName, bool aAppend)
        {
            bool success = true;
            DataItem item = null;
            DataHolder holder = DataHolder;
            try
            {
                // Existence is checked before the StreamWriter creates the file; checking after
                // would make a first appended row look like an existing file and lose its header.
                bool fileExists = File.Exists(aFileName);
                StreamWriter sw = new StreamWriter(aFileName, aAppend);
                IEnumerator enumerator = holder.Data.GetEnumerator();
                String headers = "Timestamp";
                // In a .NET custom format the / and : are replaced by the current culture's date
                // and time separators.
                String values = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                while (enumerator.MoveNext())
                {
                    item = (DataItem)enumerator.Current;
                    // headers and values both start non-empty, so every item is preceded by a
                    // comma.
                    if (headers.Length > 0)
                        headers += ",";
                    headers += QuoteCSV(item.GetItemString("Name"));
                    if (values.Length > 0)
                        values += ",";

                    string value = item.GetItemString("Value");
                    // A blank value is written as 0, so reading the file back with ReadCSV gives
                    // "0" rather than an empty value.
                    if (value.Length == 0)
                        value = "0";
                    values += QuoteCSV(value);
                }

                // Equivalent to writing the header unless appending to a file that already
                // existed.
                if ((aAppend && !fileExists) || !aAppend)
                    sw.WriteLine(headers);
                sw.WriteLine(values);
                sw.Close();
            }
            catch (Exception e)
            {
                Logger.append("AppLogic - SaveCSV - " + e.Message, Logger.ALL);
                success = false;
            }

            return success;
        } // end SaveCSV

        /// <summary>
        /// A value holding a comma or a quote is enclosed in quotes, its quotes doubled, so it stays
        /// in its own column; any other value is written as it is.
        /// </summary>
        public static string QuoteCSV(string aValue)
        {
            // aValue must not be null, since IndexOf is called on it. Example: 12,5 becomes "12,5"
            // in quotes, while 12.5 is written as it is.
            if (aValue.IndexOf(',') < 0 && aValue.IndexOf('"') < 0)
                return aValue;
            return "\"" + aValue.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Clears the per-field match marks on every record so marks from an earlier query do not
        /// remain. A null list is skipped.
        /// </summary>
        private void clearMatchedFields(ArrayList aDatabase)
        {
            if (aDatabase != null)
            {
                foreach (DataHolder holder in aDatabase)
                    holder.ClearMatchedFields();
            }
        } // end clearMatchedFields

        /// <summary>
        /// Runs searchData for three field/parameter pairs and combines them: aLogic1 joins
        /// searches 1 and 2, and aLogic2 joins the result with search 3. Records collected in
        /// errors are removed from results at the end. A blank field or parameter makes its search
        /// empty. Example: search 1 finds R1 and R2, search 2 finds R3, search 3 finds R2 and R3;
        /// OR then AND gives R1, R2 and R3 minus R1, so R2 and R3.
        /// </summary>
        public ArrayList performQuery(   ArrayList aDatabase
                                       , string aField1, string aParam1
                                       , string aField2, string aParam2
                                       , string aLogic1
                                       , string aField3, string aParam3
                                       , string aLogic2 )
        {
            // Must come before the searches, since searchData marks matched fields on the records
            // it finds.
            clearMatchedFields(aDatabase);

            ArrayList results = new ArrayList();
            // aDatabase must not be null here, because searchData reads its Count.
            ArrayList firstResults = searchData(aDatabase, aField1, aParam1);
            ArrayList secondResults = searchData(aDatabase, aField2, aParam2);
            ArrayList thirdResults = searchData(aDatabase, aField3, aParam3);
            ArrayList errors = new ArrayList();

            mField1Match = firstResults.Count > 0;
            mField2Match = secondResults.Count > 0;
            mField3Match = thirdResults.Count > 0;

            // primary search results have found values
            if (firstResults.Count > 0)
            {
                // A copy of search 1, so adding to results does not change firstResults.
                results = new ArrayList(firstResults);

                // First search is OR
                if (aLogic1 == "OR")
                {
                    // add all items from second results to temp results.
                    if (secondResults.Count > 0)
                    {
                        // Combine results from first search and second search
                        foreach (DataHolder holder in secondResults)
                         {
                            // Merging skips records already present, so a record found by both
                            // searches appears once.
                            if (!results.Contains(holder))
                                results.Add(holder);
                        }


                        // Second option AND
                        if (aLogic2 == "AND")
                        {
                            // AND with search 3 is done by flagging every merged record that
                            // search 3 did not find; those records are removed at the end.
                            if (thirdResults.Count > 0)
                            {
                                foreach (DataHolder holder in results)
                                {
                                    if (!thirdResults.Contains(holder))
                                    {
                                        errors.Add(holder);
                                    }
                                }
                            }
                            else
                            {
                                // Clear results since a match did not occur
                                results.Clear();
                                // AND with an empty search 3 leaves nothing.
                                errors.Clear();
                            }
                        }
                        // Options 2 either result
                        else
                        {
                            // Combine results from 1,2,3 results
                            if (thirdResults.Count > 0)
                            {
                                foreach (DataHolder holder in thirdResults)
                                {
                                    if (!results.Contains(holder))
                                        results.Add(holder);
                                }
                            }
                        }
                    }
                    else
                        if (thirdResults.Count > 0)
                        {
                            // Search 2 found nothing, so here AND gives 1 ∩ 3 and anything else
                            // gives 1 ∪ 3.
                            if (aLogic2 == "AND")
                            {
                                foreach (DataHolder holder in results)
                                {
                                    if (!thirdResults.Contains(holder))
                                    {
                                        errors.Add(holder);
                                    }
                                }
                            }
                            else
                            {
                                if (thirdResults.Count > 0)
                                {
                                    foreach (DataHolder holder in thirdResults)
                                    {
                                        if (!results.Contains(holder))
                                            results.Add(holder);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With searches 2 and 3 both empty, AND clears the results; any other
                            // aLogic2 keeps search 1's records.
                            if (aLogic2 == "AND")
                            {
                                // Clear results since a match did not occur
                                results.Clear();
                                errors.Clear();
                            }
                        }
                }
                // first search is AND
                else if (aLogic1 == "AND")
                {
                    // If second search has results
                    if (secondResults.Count > 0)
                    {
                        // Third search OR second search
                        if ((thirdResults.Count > 0) && (aLogic2 == "OR"))
                        {
                            // Combine 2 and 3 results as the result set
                            results = new ArrayList(secondResults);

                            // 1 AND 2 OR 3 with both later searches non-empty: results become 2 ∪
                            // 3, and the loop below then flags every record not in search 1,
                            // giving (2 ∪ 3) ∩ 1.
                            foreach (DataHolder holder in thirdResults)
                            {
                                if (!results.Contains(holder))
                                    results.Add(holder);

                                if (errors.Contains(holder))
                                    errors.Remove(holder);
                            }

                            foreach (DataHolder holder in results)
                            {
                                if (!firstResults.Contains(holder))
                                    errors.Add(holder);
                            }
                        }
                        else if ((aLogic2 == "AND") && 
                                (thirdResults.Count == 0))
                        {
                            // Fresh empty lists; nothing can match AND with an empty third search.
                            results = new ArrayList();
                            errors = new ArrayList();
                        }
                        else
                        {
                            if (thirdResults.Count > 0)
                            {
                                // Here results still hold search 1. Flagging records missing from
                                // search 2 and then from search 3 gives 1 ∩ 2 ∩ 3. The Contains
                                // check keeps a record from being listed twice.
                                foreach (DataHolder holder in results)
                                {
                                    if (!secondResults.Contains(holder))
                                        errors.Add(holder);
                                }

                                foreach (DataHolder holder in results)
                                {
                                    if (!thirdResults.Contains(holder))
                                        if (!errors.Contains(holder))
                                            errors.Add(holder);
                                }
                            }
                            else
                            {
                                // Search 3 is empty and aLogic2 is not AND, so the result is 1 ∩
                                // 2.
                                foreach (DataHolder holder in results)
                                {
                                    if (!secondResults.Contains(holder))
                                        errors.Add(holder);
                                }
                            }
                        }
                     }
                    else
                    {
                        // Or
                        if (aLogic2 == "OR")
                        {
                            // add all items from third results to temp results.
                            if (thirdResults.Count > 0)
                            {
                                // Search 2 is empty. With OR, records of search 1 that search 3
                                // did not find are flagged, giving 1 ∩ 3; an empty search 3 clears
                                // everything.
                                foreach (DataHolder holder in results)
                                {
                                    if (!thirdResults.Contains(holder))
                                        errors.Add(holder);
                                }
                            }
                            else
                            {
                                // Clear results since a match did not occur
                                results.Clear();
                                errors.Clear();
                            }
                        }
                        // And or blank
                        else if ((aLogic2 == "AND") || (aLogic2 == String.Empty))
                        {
                            // Clear results since a match did not occur
                            results.Clear();
                            errors.Clear();
                        }
                    }
                }

            }
            // Only search 2 has results
            else if ((secondResults.Count > 0) && (aLogic1 == "OR"))
            {
                // Search 1 is empty and aLogic1 is OR, so search 2 becomes the base. Search 3 then
                // narrows it with AND or widens it otherwise; an empty search 3 leaves search 2 as
                // it is.
                foreach (DataHolder holder in secondResults)
                {
                    if (!results.Contains(holder))
                        results.Add(holder);
                }

                if (thirdResults.Count > 0)
                {
                    if (aLogic2 == "AND")
                    {
                        foreach (DataHolder holder in results)
                        {
                            if (!thirdResults.Contains(holder))
                                errors.Add(holder);
                        }
                    }
                    else
                    {
                        foreach (DataHolder holder in thirdResults)
                        {
                            if (!results.Contains(holder))
                                results.Add(holder);
                        }
                    }
                }
            }
            else if ((thirdResults.Count > 0) && (aLogic2 == "OR"))
            {
                // Only search 3 found anything. It is used only when both joins are OR; otherwise
                // the results stay empty.
                if (aLogic1 == "OR")
                    results = new ArrayList(thirdResults);
                else
                    results.Clear();
            }

            // Removing flagged records in a single pass at the end keeps results unchanged while
            // the branches above enumerate it.
            if (errors.Count > 0)
            {
                foreach (DataHolder holder in errors)
                {
                    if (results.Contains(holder))
                        results.Remove(holder);
                }
            }
                    
            return results;
        } // end performQuery

        /// <summary>
        /// Returns the records whose field named aField matches aParam. The field's code, length
        /// and signed settings are taken from the first record and used for all records. An empty
        /// database, field name or parameter gives an empty list, and a field missing from the
        /// first record gives none even if later records have it. aField and aParam must not be
        /// null, since their Length is read.
        /// </summary>
        private ArrayList searchData( ArrayList aDatabase, string aField, string aParam )
        {
            ArrayList results = new ArrayList();

            // Make sure there is a database to search
            if (aDatabase.Count > 0 && aField.Length > 0 && aParam.Length > 0)
            {

                DataHolder item = (DataHolder)aDatabase[0];

                // Make sure the search field exists
                if (item.HasField(aField))
                {
                    // get the current search field
                    DataItem template = item.GetField(aField);
                    // Codes ascii, string, binary and hex are compared as text, byte, int, long
                    // and bcd as int, and float as decimal. Any other code never matches.
                    string code = template.GetItemString("code");
                    int length = template.GetItemInt("length");
                    bool signed = template.GetItemBool("signed");

                    // loop through entire database
                    foreach (DataHolder holder in aDatabase)
                    {
                        int i = 0;
                        bool found = false;
                        foreach (DataItem dataitem in holder.Data)
                        {
                            // Reset for each item, so a match on one item does not carry over to
                            // the next.
                            found = false;
                            // Item names are compared ignoring case.
                            if (dataitem.GetItemString("Name").ToLower() == aField.ToLower())
                            {
                                switch (code)
                                {
                                    case "ascii": 
                                    case "string":
                                    case "binary":
                                    case "hex":
                                        found = stringCompare(dataitem.GetItemString("value"), 
                                                              aParam, length) ; 
                                        break;

                                    case "byte":
                                    case "int":
                                    case "long":
                                    case "bcd":
                                        found = integerCompare(dataitem.GetItemInt("value"), 
                                                               aParam, 
                                                               length, signed );  
                                        break;

                                   case "float":
                                        found = numericCompare(dataitem.GetItemDecimal("value"),
                                                               aParam, 
                                                               length, signed );  
                                        break;

                               } // end switch

                               if (found)
                               {
                                    // i is the item's position in holder.Data, so the mark lands
                                    // on the matching item.
                                    holder.SetFieldMatched(i);
                                    // A record is listed once even if several of its items share
                                    // the searched name and match.
                                    if (!results.Contains(holder))
                                        results.Add(holder);
                               } // end if found

                            }
                            // Incremented for every item, matching or not, so it stays equal to
                            // the item's position.
                            i++;
                        } // end foreach dataitem
                    } // end foreach holder
                }
            }
            return results;
        } // end searchData

        /// <summary>
        /// An empty or all-space value never matches. A parameter holding " - " or "&gt;" is a
        /// numeric form and matches no text. Otherwise the trimmed parameter is tried as a wildcard
        /// pattern or compared case-insensitively for equality. Example: "abc" matches " ABC ".
        /// Errors are logged and count as no match.
        /// </summary>
        private bool stringCompare(string aValue, string aSearchParam, int aLength)
        {
            bool found = false;
            if (aValue != null && aValue.Trim().Length>0)
            {
                try
                {
                    string param = aSearchParam.Trim();
                    string value = aValue.Trim();

                    if (param.Contains(" - ") ||
                        param.Contains(">") ||
                        param.Contains(">"))
                        return found;

                    // wildcard match
                    if (param.Contains("*"))
                    {
                        // Escaping first makes every other character literal. * becomes "any run"
                        // and # becomes "any one character", and the anchors require the whole
                        // value to match, ignoring case. Example: "A#C*" matches "axcd" but not
                        // "xaxc".
                        string regpattern = "^" + Regex.Escape(param).Replace(@"\*", ".*").Replace(@"\#", ".") + "$";
                        Regex regex = new Regex(regpattern, RegexOptions.IgnoreCase);
                        found = regex.IsMatch(aValue);
                    }
                    // wildcard match
                    else if (param.Contains("#"))
                    {
                        // Without *, every # must line up with one character, so the lengths must
                        // be equal: "1#3" matches "123" but not "1234". This check also keeps the
                        // indexing below within range.
                        if (param.Length != value.Length)
                            return found;

                        value = value.ToLower();
                        param = param.ToLower();

                        // Positions holding # are skipped; every other position must match exactly
                        // after lower-casing.
                        for (int i = 0; i < value.Length; i++)
                        {
                            if (param[i] != '#')
                            {
                                if (value[i] != param[i])
                                    return found;
                            } // end if
                        } // end for
                        found = true;
                    }
                    // Ignorecase
                    else
                    {
                        if (value.ToLower() == param.ToLower())
                            found = true;
                    }
                }
                catch (Exception e)
                {
                    Logger.append("Exception in string compare - " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            }
            return found;
        } // end stringCompare

        /// <summary>
        /// Reads aSearchParam as one of: "a - b", which matches strictly between a and b, so "5 -
        /// 10" matches 6 through 9; "&gt;n"; "&lt;n"; a pattern with * or # compared as text; or a
        /// plain number for equality. A parameter that will not parse as Int32 is logged and gives
        /// no match.
        /// </summary>
        private bool integerCompare(int aValue, string aSearchParam, int aLength, bool aSigned)
        {
            bool match = false;

            string param = aSearchParam.Trim();

            // Range expression
            if (param.Contains(" - "))
            {
                // Splits at the first " - ", skipping its three characters: "5 - 10" gives "5" and
                // "10", and "-5 - 3" gives "-5" and "3".
                string first = param.Substring(0, param.IndexOf(" - ")).Trim();
                string last = param.Substring(param.IndexOf(" - ") + 3).Trim();
                try
                {
                    // Create numbers from the search parameter pieces
                    int firstvalue = Convert.ToInt32(first);
                    int secondvalue = Convert.ToInt32(last);

                    // Compare the number to the range
                    if (aValue > firstvalue && aValue < secondvalue)
                        match = true;
                }
                catch (Exception e)
                {
                    Logger.append("Exception in integer range - find " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            }
            // Greater than expression
            else if (param.Contains(">"))
            {
                // All > signs are removed and the rest parsed, so "> 7" compares against 7.
                param = param.Replace(">", "").Trim();
                try
                {
                    int searchvalue = Convert.ToInt32(param);
                    if (aValue > searchvalue)
                        match = true;
                }
                catch (Exception e)
                {
                    Logger.append("Exception in integer greater than - find " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            }
            // Less than expression
            else if (param.Contains("<"))
            {
                param = param.Replace("<", "").Trim();
                try
                {
                    int searchvalue = Convert.ToInt32(param);
                    if (aValue < searchvalue)
                        match = true;
                }
                catch (Exception e)
                {
                    Logger.append("Exception in integer less than compare - find " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            }
            // Fuzzy match
            else if ((param.Contains("*")) || (param.Contains("#")))
            {
                // The value's decimal digits are matched as text, so 1234 matches "12*" and
                // "12#4".
                string value = Convert.ToString(aValue);
                match = stringCompare(value, param, aLength);
            }
            // Exact match
            else
            {
                try
                {
                    // Convert.ToInt32 throws on text like "7.5" or on values outside the Int32
                    // range; both are logged as no match.
                    int numparam = Convert.ToInt32( param );
                    // Integer compare
                    if (aValue == numparam)
                    {
                        match = true;
                    }
                }
                catch (Exception e)
                {
                    Logger.append("Exception in integer exact match - find " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            } // end else
            return match;
        }  // end integerCompare

        /// <summary>
        /// Same forms as integerCompare but parsed as decimal with the current culture's number
        /// format. Example: "1.5 - 2.5" matches 2.0 but not 2.5, and an unparsable parameter is
        /// logged and gives no match.
        /// </summary>
        private bool numericCompare(decimal aValue, string aSearchParam, int aLength, bool aSigned)
        {
            bool match = false;

            string param = aSearchParam.Trim();

            // Range expression
            if (param.Contains(" - "))
            {
                string first = param.Substring(0, param.IndexOf(" - ")).Trim();
                string last = param.Substring(param.IndexOf(" - ") + 3).Trim();
                try
                {
                    // Create numbers from the search parameter pieces
                    decimal firstvalue = Convert.ToDecimal(first);
                    // Both bounds must parse; if either fails, the whole range gives no match.
                    decimal secondvalue = Convert.ToDecimal(last);

                    // Compare the number to the range
                    if ((aValue.CompareTo(firstvalue) > 0) && (aValue.CompareTo(secondvalue) < 0))
                        match = true;
                }
                catch (Exception e)
                {
                    Logger.append("Exception in numeric range compare - " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            }
            // Greater than expression
            else if (param.Contains(">"))
            {
                param = param.Replace(">", "").Trim();
                try
                {
                    decimal searchvalue = Convert.ToDecimal(param);
                    if (aValue > searchvalue)
                        match = true;
                }
                catch (Exception e)
                {
                    Logger.append("Exception in numeric greater than compare - " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            }
            // Less than expression
            else if (param.Contains("<"))
            {
                param = param.Replace("<", "").Trim();
                try
                {
                    decimal searchvalue = Convert.ToDecimal(param);
                    if (aValue.CompareTo(searchvalue) < 0)
                        match = true;
                }
                catch (Exception e)
                {
                    Logger.append("Exception in numeric less than compare - " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            }
            // Fuzzy match
            else if ((param.Contains("*")) || (param.Contains("#")))
            {
                // decimal keeps its scale when converted to text, so 2.50 is matched as "2.50";
                // "2.5*" matches it while "2.5" with no wildcard goes to the exact compare.
                string value = Convert.ToString(aValue);
                match = stringCompare(value, param, aLength);
            }
            // Exact match
            else
            {
                try
                {
                    decimal numparam = Convert.ToDecimal(param);
                    // Numeric compare
                    if (aValue.CompareTo(numparam) == 0)
                    {
                        match = true;
                    }
                }
                catch (Exception e)
                {
                    Logger.append("Exception in numeric exact match - " + aSearchParam + " on " + aValue + ". Exception: " + e.Message, Logger.ERROR);
                }
            } // end else
            return match;
        }  // end numericCompare

        #endregion Data Operations
    } // end class AppLogic
}
