/*
 * Starts the application by checking a license key derived from network adapter bytes and the
 * saved registration fields, then loads user settings, indexes template and database files, and
 * runs the home form around one shared AppLogic. The static members act as a process-wide store of
 * configuration objects, paths and file lists that other code reads after Main has filled them,
 * while several configs load lazily on first use instead. It also builds the licensing SOAP client
 * with enlarged message limits, and offers helpers for sounds, phone cleanup and turning object
 * lists into DataTables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Text;
using ZENTAVIO;

namespace TelteLor
{
    static class Program
    {
        /// <summary>
        /// Called twice by GetMacAddress: first with a null buffer to learn the needed size in
        /// size, then with a buffer of that size.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", SetLastError = true)]
        public static extern int GetAdaptersInfo(byte[] info, ref uint size);

        [DllImport("coredll.dll")]
        private extern static int GetDeviceUniqueID(
          [In, Out] byte[] appdata,
          int cbApplictionData,
          int dwDeviceIDVersion,
          [In, Out] byte[] deviceIDOuput,
          out uint pcbDeviceIDOutput);

        [DllImport("coredll.dll")]
        private static extern int PlaySound(string szSound, IntPtr hModule, int flags);

        /// <summary>
        /// Bit flags combined with OR for PlaySound; Play_Sound uses SND_ASYNC together with
        /// SND_FILENAME.
        /// </summary>
        private enum PlaySoundFlags : int
        {
            SND_SYNC = 0,
            SND_ASYNC = 1,
            SND_NODEFAULT = 2,
            SND_MEMORY = 4,
            SND_LOOP = 8,
            SND_NOSTOP = 16,
            SND_NOWAIT = 8192,
            SND_ALIAS = 65536,
            SND_ALIAS_ID = 1114112,
            SND_FILENAME = 131072,
            SND_RESOURCE = 262148,
        }

        /// <summary>
        /// Host put in place of "localhost" in the client's default endpoint; set from AppConfig in
        /// Main and overwritten by every ConnectToService call.
        /// </summary>
        private static string mServiceAddress = string.Empty;
        private static WebLicenseSoapClient mService = null;

        public static string ServiceAddress
        {
            get { return mServiceAddress; }
            set { mServiceAddress = value; }
        }
        public static WebLicenseSoapClient Service
        {
            get { return mService; }
            set { mService = value; }
        }

        private static AppLogic mLogic = null;
        /// <summary>
        /// Cached RFID configs, one per head type (base, M, C, U); Main loads all four when
        /// templates exist, and GetRFIDConfig loads any that are still null on demand.
        /// </summary>
        private static Common.Config mRFIDConfig = null;
        private static Common.Config mRFIDConfigM = null;
        private static Common.Config mRFIDConfigC = null;
        private static Common.Config mRFIDConfigU = null;
        private static Common.RFIDUConfig mUConfig = null;
        private static Common.Config mAppConfig = null;
        private static Common.Config mUserConfig = null;
        private static Common.Config mRegistration = null;
        private static Common.Config mBarcodeConfig = null;
        /// <summary>
        /// Static initializers run in declaration order, so mSavePath and the derived paths below
        /// can use mConfigFiles; Main later rebases them on the DataPath user setting.
        /// </summary>
        private static string mAppPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        private static string mConfigFiles   = @"/Flash Disk/TelteLor";
        private static string mSavePath = mConfigFiles;
        private static string mTemplatePath = Path.Combine(mConfigFiles,"Templates");
        /// <summary>
        /// Template and database indexes: the key is the file name without extension and the value
        /// its FileInfo; SortedList keeps keys sorted and throws on a duplicate key, so Main checks
        /// ContainsKey first.
        /// </summary>
        private static SortedList mTemplateFiles = new SortedList();
        private static string mCurrentTemplate = string.Empty;
        private static FieldOptionList mFieldOptionList = new FieldOptionList();
        private static string mDatabasePath = Path.Combine(mConfigFiles,"Database");
        private static SortedList mDatabaseFiles = new SortedList();
        private static string mCurrentDatabase = string.Empty;
        private static bool mReadBeforeQuery = false;
        private static bool mAutoSaveOnRead = false;
        private static string mHelpPath = Path.Combine(mConfigFiles,"Help");
        /// <summary>
        /// Set once by Main; an unlicensed run still continues after the warning.
        /// </summary>
        public static bool Licensed = false;
        private static Form mHomeForm;

        [MTAThread]
        static void Main(string[] args)
        {
            Common.Logger.ClearLogs();
            mAppConfig = new Common.Config(AppPath + @"\AppConfig.xml");
            ServiceAddress = mAppConfig.getAppSettingValue("serviceaddress");
            string mac = GetMacAddress();
            mRegistration = RegistrationInfo;
            long key = mRegistration.getAppSettingLong("activation");
            // A failing stored key sends the user through the registration dialog, after which the
            // key is reread from a fresh Registration.xml and checked once more.
            if (!CheckKey(key))
            {
                frmRegistration dlg = new frmRegistration();
                dlg.initialize(mRegistration);
                dlg.ShowDialog();
                key = mRegistration.getAppSettingLong("activation");
                Licensed = CheckKey(key);
            }
            else
                Licensed = true;
            if(!Licensed)
                MessageBox.Show(TelteLor.Properties.Resources.NotLicensed);

            // DataPath replaces the default save root; the two flags become true only for "1",
            // false for any other nonempty value, and keep their defaults when the setting is
            // empty.
            mUserConfig = new Common.Config(Path.Combine(mConfigFiles,"userSettings.xml"));
            mSavePath = mUserConfig.getAppSettingValue("DataPath");
            string readBeforeQuery = mUserConfig.getAppSettingValue("ReadBeforeQuery");
            if (readBeforeQuery.Length > 0)
            {
                mReadBeforeQuery = readBeforeQuery == "1";
            }
            string autoSaveOnRead = mUserConfig.getAppSettingValue("AutoSaveOnRead");
            if (autoSaveOnRead.Length > 0)
            {
                mAutoSaveOnRead = autoSaveOnRead == "1";
            }

            // Templates, Database and Help folders now sit under the save path rather than under
            // mConfigFiles.
            mTemplatePath = Path.Combine(mSavePath, "Templates");
            mDatabasePath = Path.Combine(mSavePath, "Database");
            mHelpPath     = Path.Combine(mSavePath, "Help");
            
            DirectoryInfo datapath = new DirectoryInfo(mTemplatePath);
            if (datapath.Exists)
            {
                FileInfo[] files = datapath.GetFiles("*.xml");
                if (files != null && files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        // A file that throws is logged and skipped, so the remaining files are
                        // still indexed.
                        try
                        {
                            // An upper-case "XML" is normalised so the key drops the extension
                            // either way, e.g. "Tags.XML" becomes key "Tags", the same rule
                            // CurrentTemplateName uses.
                            string filename = file.Name;
                            if (filename.EndsWith("XML")) filename = filename.Replace("XML", "xml");
                            string tName = filename.Replace(".xml", "");
                            
                            if (!mTemplateFiles.ContainsKey(tName))
                                mTemplateFiles.Add(tName, file);
                        }
                        catch (Exception ex)
                        {
                            Common.Logger.append("Error building template list for file " + file.Name + ": " + ex.Message, Common.Logger.ERROR);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(TelteLor.Properties.Resources.ProgramNoTemplateFound + " " + TemplatePath + ". " + TelteLor.Properties.Resources.ProgramApplicationWillExit);
                }
            }
            else
            {
                MessageBox.Show(TemplatePath + " " + TelteLor.Properties.Resources.ProgramNoTemplateFolder + ". " + TelteLor.Properties.Resources.ProgramApplicationWillExit);
            }

            datapath = new DirectoryInfo(mDatabasePath);
            if (datapath.Exists)
            {
                FileInfo[] files = datapath.GetFiles();
                if (files != null && files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        try
                        {
                            // Drops the last four characters: "parts.db3" becomes key "parts"; a
                            // name shorter than four characters throws and is logged.
                            string tName = file.Name.Remove(file.Name.Length - 4, 4);
                            if (!mDatabaseFiles.ContainsKey(tName))
                                mDatabaseFiles.Add(tName, file);
                        }
                        catch (Exception ex)
                        {
                            Common.Logger.append("Error building database list for file " + file.Name + ": " + ex.Message, Common.Logger.ERROR);
                        }
                    }
                }
            }
            else
            {
                Common.Logger.append("Database directory " + DatabasePath + " not found", Common.Logger.INFO);
            }

            // The home form runs only when at least one template was indexed; otherwise Main goes
            // straight to the scanner cleanup.
            if (Templates != null && Templates.Count > 0)
            {
                try
                {
                    mRFIDConfig = new Common.Config(AppPath + @"\RFIDSettings.xml");
                    mRFIDConfigC = new Common.Config(AppPath + @"\RFIDSettingsC.xml");
                    mRFIDConfigM = new Common.Config(AppPath + @"\RFIDSettingsM.xml");
                    mRFIDConfigU = new Common.Config(AppPath + @"\RFIDSettingsU.xml");

                    mBarcodeConfig = new Common.Config(AppPath + @"\BarcodeSettings.xml");

                    // LastTemplate is used only if that file still exists; otherwise
                    // CurrentTemplate stays empty and AppLogic receives an empty path.
                    string lastTemplate = mAppConfig.getAppSettingValue("LastTemplate");
                    if (File.Exists(lastTemplate))
                        CurrentTemplate = lastTemplate;
                    mLogic = new AppLogic(CurrentTemplate);

                    mHomeForm = new frmHome(mLogic);
                    // Blocks until the home form closes; an exception escaping the message loop is
                    // logged and shown, and cleanup still runs.
                    Application.Run(mHomeForm);
                }
                catch (Exception ex)
                {
                    Common.Logger.append(Properties.Resources.ProgramApplicationError + " " + ex.Message, Common.Logger.ERROR);
                    MessageBox.Show(ex.Message);
                }
            }
            // Runs after the form closes or fails; reading Logic creates an AppLogic if none
            // exists yet, before the scanner is closed.
            if (Logic.BarcodeScanner != null)
            {
                try
                {
                    Logic.BarcodeScanner.CloseReader();
                }
                catch (Exception ex)
                {
                    Common.Logger.append(Properties.Resources.ProgramApplicationError + " " + ex.Message, Common.Logger.ERROR);
                }
            }
        }

        /// <summary>
        /// Does nothing while no address is known; otherwise the cached client is replaced, and
        /// becomes null if ConnectToService fails.
        /// </summary>
        public static void ReconnectToService()
        {
            if (mServiceAddress.Length > 0)
            {
                mService = null;
                mService = ConnectToService(mServiceAddress);
            }
        }

        public static WebLicenseSoapClient ConnectToService(string aServiceAddress)
        {
            mServiceAddress = aServiceAddress;
            WebLicenseSoapClient client = null;
            Common.Logger.append("ConnectToService at: " + aServiceAddress, Common.Logger.INFO);
            try
            {
                System.ServiceModel.Channels.Binding binding = WebLicenseSoapClient.CreateDefaultBinding();
                System.ServiceModel.Channels.BindingElementCollection elements = binding.CreateBindingElements();

                int count = 0;
                int found = -1;
                foreach (System.ServiceModel.Channels.BindingElement element in elements)
                {
                    if (element is System.ServiceModel.Channels.HttpTransportBindingElement)
                    {
                        found = count;
                        System.ServiceModel.Channels.HttpTransportBindingElement httpBinding = (System.ServiceModel.Channels.HttpTransportBindingElement)element;
                        httpBinding.TransferMode = TransferMode.Buffered;
                        httpBinding.MaxBufferSize = Int32.MaxValue;
                        httpBinding.MaxReceivedMessageSize = Int32.MaxValue;
                        httpBinding.MaxBufferPoolSize = Int32.MaxValue;
                    }
                    count++;
                }
                // Sets the receive limit again through the binding's own Elements collection, at
                // the index remembered in the loop.
                if (found >= 0)
                {
                    ((System.ServiceModel.Channels.HttpTransportBindingElement)(((System.ServiceModel.Channels.CustomBinding)binding).Elements[found])).MaxReceivedMessageSize = Int32.MaxValue;
                }

                string uriString = WebLicenseSoapClient.EndpointAddress.Uri.ToString();
                uriString = uriString.Replace("localhost", aServiceAddress);
                EndpointAddress endpointAddress = new EndpointAddress(uriString);
                Common.Logger.append("Connecting to service: " + uriString, Common.Logger.INFO);
                
                client = new WebLicenseSoapClient(binding, endpointAddress);
            }
            catch (System.Exception ex)
            {
                Common.Logger.append("ConnectToService - Error creating connection to ZENTAVIO Portal licensings service at " + aServiceAddress + ": " + ex.Message, Common.Logger.ERROR);
            }
            return client;
        }

        /// <summary>
        /// Turns a serial into the activation key; zero or negative serials give 0. The square uses
        /// long arithmetic, the rest double, and the cast truncates toward zero: serial 4 gives 16
        /// + 13.25 + 113 = 142.25, key 142.
        /// </summary>
        public static long GenKey(long aSerial)
        {
            long code = 0;
            try
            {
                if (aSerial > 0) code = (long)(aSerial * aSerial + 53d / aSerial + 113d * (aSerial / 4d));
            }
            catch (Exception ex)
            {
                Common.Logger.append("Exception generating code for " + aSerial.ToString() + ": " + ex.Message,Common.Logger.ERROR);
            }
            return code;
        }

        /// <summary>
        /// Recomputes the key with the GenKey formula from this device's serial and compares it
        /// exactly with aKey; a serial of 0, as when no registration fields are filled, always
        /// fails.
        /// </summary>
        public static bool CheckKey(long aKey)
        {
            bool wasOK = false;
            long serial = GetSerial();
            if (serial > 0)
            {
                try
                {
                    long code = (long)(serial * serial + 53d / serial + 113d * (serial / 4d));
                    wasOK = (code == aKey);
                }
                catch (Exception ex)
                {
                    Common.Logger.append("Exception checking license: " + ex.Message, Common.Logger.ERROR);
                }
            }
            return wasOK;
        }

        /// <summary>
        /// The decimal MAC string is split at its middle with the registration string inserted
        /// there, then each UTF-8 byte is weighted by twice its 1-based position and summed.
        /// Example: the bytes of "ab" give 97*2 + 98*4 = 586. Empty registration info gives 0; an
        /// empty MAC string leaves only the registration text.
        /// </summary>
        private static long GetSerial()
        {
            long code = 0;
            string mac = GetMacAddress();

            string info = GetRegistrationInfoStr();

            if (info.Length > 0)
            {
                string str = "";
                str = mac.Substring(0, mac.Length / 2) + info + mac.Substring(mac.Length / 2);
                int count = 1;
                byte[] ba = Encoding.UTF8.GetBytes(str);
                foreach (byte b in ba)
                {
                    code += b * (count * 2);
                    count++;
                }
            }
            return code;
        }

        /// <summary>
        /// The getter reads Registration.xml anew on every access, so callers see saved changes;
        /// the setter saves the given config to that file and ignores null.
        /// </summary>
        public static Common.Config RegistrationInfo
        {
            get
            {
                Common.Config config = new Common.Config(AppPath + @"\Registration.xml");
                return config;
            }
            set
            {
                if (value != null)
                    value.Save(AppPath + @"\Registration.xml");
            }
        }

        /// <summary>
        /// Concatenates five fields, lower-cased and trimmed, with no separator; changing any field
        /// or their order changes the serial and so the expected key.
        /// </summary>
        public static string GetRegistrationInfoStr()
        {
            string info = string.Empty;
            Common.Config config = RegistrationInfo;
            info += config.getAppSettingValue("registrationcode").ToLower().Trim();
            info += config.getAppSettingValue("contact").ToLower().Trim();
            info += config.getAppSettingValue("company").ToLower().Trim();
            info += config.getAppSettingValue("email").ToLower().Trim();
            info += config.getAppSettingValue("phone").ToLower().Trim();
            return info;
        }

        /// <summary>
        /// The base config is always loaded first and is the result for a null, empty or unknown
        /// type; "m", "c" and "u", in any case, pick their own lazily loaded file.
        /// </summary>
        public static Common.Config GetRFIDConfig(string aType)
        {
            if (mRFIDConfig == null)
                mRFIDConfig = new Common.Config(AppPath + @"\RFIDSettings.xml");
            Common.Config config = mRFIDConfig;
            if (aType != null && aType.Length > 0)
            {
                switch (aType.ToLower())
                {
                    case "m":
                        if (mRFIDConfigM == null)
                            mRFIDConfigM = new Common.Config(AppPath + @"\RFIDSettingsM.xml");
                        config = mRFIDConfigM;
                        break;
                    case "c":
                        if (mRFIDConfigC == null)
                            mRFIDConfigC = new Common.Config(AppPath + @"\RFIDSettingsC.xml");
                        config = mRFIDConfigC;
                        break;
                    case "u":
                        if (mRFIDConfigU == null)
                            mRFIDConfigU = new Common.Config(AppPath + @"\RFIDSettingsU.xml");
                        config = mRFIDConfigU;
                        break;
                    default:
                        config = mRFIDConfig;
                        break;
                }
            }
            return config;
        }

        /// <summary>
        /// Only replaces the cached object and writes nothing to disk. aType must not be null; any
        /// value other than m, c or u replaces the base config.
        /// </summary>
        public static void SetRFIDConfig(string aType, Common.Config aConfig)
        {
            switch (aType.ToLower())
            {
                case "m":
                    mRFIDConfigM = aConfig;
                    break;
                case "c":
                    mRFIDConfigC = aConfig;
                    break;
                case "u":
                    mRFIDConfigU = aConfig;
                    break;
                default:
                    mRFIDConfig = aConfig;
                    break;
            }
        }

        /// <summary>
        /// Both directions follow the current rfidtype setting, so changing RFIDHeadType switches
        /// which cached config is read or replaced.
        /// </summary>
        public static Common.Config RFIDConfig
        {
            get 
            {
                return GetRFIDConfig(RFIDHeadType);
            }
            set 
            {
                SetRFIDConfig(RFIDHeadType, value); 
            }
        }
        
        /// <summary>
        /// Returns "" when the adapter call fails. On success it reads a 32-bit count at byte 400
        /// and that many bytes from byte 404, joins them as hex and converts that to a decimal
        /// string: bytes 00-1A-2B give "001a2b", then "6699". If the conversion throws, the hex
        /// text is returned instead.
        /// </summary>
        public static string GetMacAddress()
        {
            uint len = 0;
            try
            {
                GetAdaptersInfo(null, ref len);
            }
            catch (Exception ex)
            {
                Common.Logger.append("Error getting adapter info: " + ex.Message, Common.Logger.ERROR);
            }
            byte[] bytes = new byte[len];   // Allocate the memory

            int rc = GetAdaptersInfo(bytes, ref len);
            if (rc == 0)
            {
                string macAddress = "";
                int size = BitConverter.ToInt32(bytes, 400);
                macAddress = BitConverter.ToString(bytes, 404, size);
                macAddress = macAddress.Replace("-", "").ToLower();
                try
                {
                    macAddress = Convert.ToUInt64("0x" + macAddress, 16).ToString();
                }
                catch (Exception ex)
                {
                    Common.Logger.append("Error converting mac address to long: " + ex.Message, Common.Logger.ERROR);
                }
                return macAddress;
            }
            else
                return "";
        }

        /// <summary>
        /// Keeps only digits and dots: "(01) 23-45" becomes "012345".
        /// </summary>
        public static string FixPhone(string aPhone)
        {
            return System.Text.RegularExpressions.Regex.Replace(aPhone, "[^0-9.]", "");
        }

        public static void Play_Sound(string fileName)
        {
            // SND_ASYNC returns at once while the file plays; the native result is ignored.
            Program.PlaySound(fileName, IntPtr.Zero, (int)(Program.PlaySoundFlags.SND_ASYNC | Program.PlaySoundFlags.SND_FILENAME));
        }

        public static void PlaySuccess()
        {
            System.Media.SystemSounds.Exclamation.Play();
        }

        public static void PlayFail()
        {
            System.Media.SystemSounds.Beep.Play();
        }

        public static string AppPath
        {
            get { return mAppPath; }
        }

        public static FieldOptionList FieldOptionList
        {
            get { return Program.mFieldOptionList; }
            set { Program.mFieldOptionList = value; }
        }
        
        public static string TemplatePath
        {
            get { return mTemplatePath; }
        }

        public static string CurrentTemplate
        {
            get { return mCurrentTemplate; }
            set { mCurrentTemplate = value; }
        }

        /// <summary>
        /// Built like the Templates keys so it can be looked up there; empty when no template is
        /// set.
        /// </summary>
        public static string CurrentTemplateName
        {
            get 
            {
                string name = string.Empty;
                if (CurrentTemplate.Length > 0)
                {
                    FileInfo file = new FileInfo(CurrentTemplate);
                    string filename = file.Name;
                    if (filename.Contains("XML")) filename = filename.Replace("XML", "xml");
                    name = filename.Replace(".xml", "");
                }
                return name;
            }
        }

        /// <summary>
        /// Exact key lookup in Templates; returns the full file path, or an empty string for an
        /// unknown name.
        /// </summary>
        public static string GetTemplateFromName(string aTemplateName)
        {
            string template = string.Empty;
            if (Templates.ContainsKey(aTemplateName))
            {
                template = ((FileInfo)Templates[aTemplateName]).FullName;
            }
            return template;
        }
        

        public static SortedList Templates
        {
            get { return mTemplateFiles; }
        }

        public static string DatabasePath
        {
            get { return Program.mDatabasePath; }
        }

        public static string CurrentDatabase
        {
            get { return Program.mCurrentDatabase; }
            set { Program.mCurrentDatabase = value; }
        }

        /// <summary>
        /// Strips the last four characters of the file name, the same rule Main uses for the
        /// Databases keys.
        /// </summary>
        public static string CurrentDatabaseName
        {
            get
            {
                string name = string.Empty;
                if (CurrentDatabase.Length > 0)
                {
                    FileInfo file = new FileInfo(CurrentDatabase);
                    string filename = file.Name;
                    name = filename.Remove(filename.Length - 4, 4);
                }
                return name;
            }
        }

        /// <summary>
        /// Same lookup as GetTemplateFromName, over the database index.
        /// </summary>
        public static string GetDatabaseFromName(string aDatabaseName)
        {
            string database = string.Empty;
            if (Databases.ContainsKey(aDatabaseName))
            {
                database = ((FileInfo)Databases[aDatabaseName]).FullName;
            }
            return database;
        }
        
        public static SortedList Databases
        {
            get { return mDatabaseFiles; }
        }
        


        public static bool ReadBeforeQuery
        {
            get { return mReadBeforeQuery; }
        }

       
        
        public static string HelpPath
        {
            get { return Program.mHelpPath; }
        }

        public static string SavePath
        {
            get { return mSavePath; }
            set { mSavePath = value; }
        }

        public static string UConfigFile
        {
            get
            {
                return Path.Combine(Program.AppPath, "RFIDSettingsU.xml");
            }
        }

        /// <summary>
        /// Loaded from RFIDSettingsU.xml on first access and cached for later calls.
        /// </summary>
        public static Common.RFIDUConfig UConfig
        {
            get 
            {
                if (mUConfig == null)
                    mUConfig = new Common.RFIDUConfig(UConfigFile);
                return mUConfig; 
            }
        }

        /// <summary>
        /// Main loads this only when templates exist, so other paths load it here on first use.
        /// </summary>
        public static Common.Config BarcodeConfig
        {
            get
            {
                if (mBarcodeConfig == null)
                    mBarcodeConfig = new Common.Config(AppPath + @"\BarcodeSettings.xml");
                return mBarcodeConfig;
            }
        }

        /// <summary>
        /// Normally already loaded by Main; loaded here if read before that.
        /// </summary>
        public static Common.Config AppConfig
        {
            get 
            {
                if (mAppConfig == null)
                    mAppConfig = new Common.Config(AppPath + @"\AppConfig.xml");
                return mAppConfig; 
            }
        }

        /// <summary>
        /// Stored lower-case; the setter saves AppConfig.xml at once and throws on a null value.
        /// </summary>
        public static string RFIDHeadType
        {
            get { return AppConfig.getAppSettingValue("rfidtype").ToLower(); }
            set 
            {
                AppConfig.setAppSettingValue("rfidtype", value.ToLower());
                AppConfig.Save(AppPath + @"\AppConfig.xml");
            }
        }

        public static Common.Config UserConfig
        {
            get 
            {
                if (mUserConfig == null)
                    mUserConfig = new Common.Config(Path.Combine(mConfigFiles, "userSettings.xml"));
                return mUserConfig;
            }
        }

        /// <summary>
        /// Path.Combine returns CurrentTemplate unchanged when it is a rooted path, as Main sets it
        /// from LastTemplate; a relative name is taken under AppPath.
        /// </summary>
        public static AppLogic Logic
        {
            get
            {
                if (mLogic == null)
                {
                    mLogic = new AppLogic(Path.Combine(Program.mAppPath, Program.CurrentTemplate));
                }
                return mLogic;
            }
        }
        /// <summary>
        /// Returns the Main form for the application
        /// </summary>
        public static frmHome MainForm
        {
            // Creates the home form on first use with the current mLogic, which is null if neither
            // Main nor Logic has created one yet.
            get
            {
                if (mHomeForm == null)
                    mHomeForm = new frmHome(mLogic);
                return (frmHome)mHomeForm;
            }
        }

        /// <summary>
        /// One column per public property of T, with Nullable&lt;X&gt; stored as X, and one row per
        /// item. Columns and values both come from the same properties array, so each cell lines up
        /// with its column.
        /// </summary>
        public static DataTable CreateDataTable<T>(IEnumerable<T> list, string aName)
        {
            Type type = typeof(T);
            var properties = type.GetProperties();

            DataTable dataTable = new DataTable(aName);
            foreach (System.Reflection.PropertyInfo info in properties)
            {
                dataTable.Columns.Add(new DataColumn(info.Name, Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType));
            }
            foreach (T entity in list)
            {
                object[] values = new object[properties.Length];
                for (int i = 0; i < properties.Length; i++)
                {
                    values[i] = properties[i].GetValue(entity, null);
                }

                dataTable.Rows.Add(values);
            }
            return dataTable;
        }
        
    }
}
