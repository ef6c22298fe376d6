/*
 * Holds reader settings for an RFID unit as typed properties and moves them to and from a flat
 * appSettings file through Config. Construction always applies hard-coded defaults first, and the
 * file constructor then overwrites every property from the file when it exists. SaveConfig writes
 * every property back as text, with booleans as "true" or "false", so getAppSettingBool reads them
 * back unchanged. Read and Save catch their own exceptions, log them through Logger at error
 * level, and report failure as a false return.
 */
using System;

namespace Common
{
    public class RFIDUConfig
    {
      #region Private Members
       
        /// <summary>
        /// The trailing comments on these fields give the values that initialize assigns.
        /// </summary>
        private int mMaximumTagCount;//4096;
        private int mMaxTagIDLength;//64;
        private int mMaxSizeMemoryBank;//64;
        private int mAntennaID;//1;
        private int mReceiveSensitivity;// 0;
        private int mTransmitPower;// 2700 Default;
        private int mHopTableIndex;//1;
        private int mTariValue;//0;
        private int mRFModeTable;//0;
        private int mSession;//0;
        private int mTagPopulation;//100;
        private int mTagTransitTime;//0;
        private bool mStateAware;//false;
        private string mInventoryState;//STATE A;
        private string mSLFlag;//ASSERTED;
        private bool mTurnOffBeep;//true;
        private bool mRadioPower;// = true;

      #endregion

      #region Public Properties
       
        public int MaximumTagCount
        {
            get { return mMaximumTagCount; }
            set { mMaximumTagCount = value;}
        }

        public int MaxTagIDLength
        {
            get { return mMaxTagIDLength; }
            set { mMaxTagIDLength = value;}
        }

        public int MaxSizeMemoryBank
        {
            get { return mMaxSizeMemoryBank; }
            set { mMaxSizeMemoryBank = value;}
        }

        public int AntennaID
        {
            get { return mAntennaID; }
            set { mAntennaID = value;}
        }

        public int ReceiveSensitivity
        {
            get { return mReceiveSensitivity; }
            set { mReceiveSensitivity = value;}
        }

        public int TransmitPower
        {
            get { return mTransmitPower; }
            set { mTransmitPower = value;}
        }

        public int HopTableIndex
        {
            get { return mHopTableIndex; }
            set { mHopTableIndex = value;}
        }

        public int TariValue
        {
            get { return mTariValue; }
            set { mTariValue = value;}
        }

        public int RFModeTable
        {
            get { return mRFModeTable; }
            set { mRFModeTable = value;}
        }

        public int Session
        {
            get { return mSession; }
            set { mSession = value;}
        }

        public int TagPopulation
        {
            get { return mTagPopulation; }
            set { mTagPopulation = value;}
        }

        public int TagTransitTime
        {
            get { return mTagTransitTime; }
            set { mTagTransitTime = value;}
        }

        public bool StateAware
        {
            get { return mStateAware; }
            set { mStateAware = value;}
        }

        public string InventoryState
        {
            get { return mInventoryState; }
            set { mInventoryState = value;}
        }

        public string SLFlag
        {
            get { return mSLFlag; }
            set { mSLFlag = value;}
        }

        public bool TurnOffBeep
        {
            get { return mTurnOffBeep; }
            set { mTurnOffBeep = value;}
        }

        public bool RadioPower
        {
            get { return mRadioPower; }
            set { mRadioPower = value;}
        }
       #endregion
      #region Constructor
        /// <summary>
        /// Defaults only; no file is touched.
        /// </summary>
        public RFIDUConfig()
        {
            initialize();
        }
        /// <summary>
        /// A missing file leaves the defaults in place; a read error is logged rather than thrown.
        /// </summary>
        public RFIDUConfig(string aConfigFile)
        {
            initialize();
            Read(aConfigFile);
        }
      #endregion
      #region Configuration
        
        /// <summary>
        /// Public entry to the private Save; returns true only when Config.Save reports the file
        /// written.
        /// </summary>
        public bool SaveConfig(string aConfigFile)
        {
            bool lReturn = false;
            lReturn = Save(aConfigFile);
            return lReturn;
        }
        
      #endregion
      #region RFIDU Settings
        
        /// <summary>
        /// Defaults survive only when the file is absent or Read stops early on an exception,
        /// because Read assigns every property.
        /// </summary>
        private void initialize()
        {
            MaximumTagCount = 4096;
            MaxTagIDLength = 64;
            MaxSizeMemoryBank = 64;
            AntennaID = 1;
            ReceiveSensitivity = 0;
            TransmitPower = 2700;
            HopTableIndex = 1;
            TariValue = 0;
            RFModeTable = 0;
            Session = 0;
            TagPopulation = 100;
            TagTransitTime = 0;
            StateAware = false;
            InventoryState = "STATE A";
            SLFlag = "ASSERTED";
            TurnOffBeep = true;
            RadioPower = true;
        }

        /// <summary>
        /// An absent file is not an error: the method returns true and keeps the defaults.
        /// </summary>
        private bool Read(string aConfigFile)
        {
            bool lReturn = false;
            try
            {
                if (System.IO.File.Exists(aConfigFile))
                {
                    // The path exists as given, so Config uses it directly rather than resolving
                    // it against the executable folder.
                    Config lConfig = new Config(aConfigFile);
                    // Every key is read unconditionally; absent or unparsable numbers come back as
                    // 0, absent booleans as false and absent strings as empty.
                    MaximumTagCount = lConfig.getAppSettingInt("MaximumTagCount");
                    MaxTagIDLength = lConfig.getAppSettingInt("MaxTagIDLength");
                    MaxSizeMemoryBank = lConfig.getAppSettingInt("MaxSizeMemoryBank");
                    AntennaID = lConfig.getAppSettingInt("AntennaID");
                    ReceiveSensitivity = lConfig.getAppSettingInt("ReceiveSensitivity");
                    // Example: without a file TransmitPower stays 2700, but with a file lacking
                    // that key it becomes 0, since getAppSettingInt returns 0 for an absent key.
                    TransmitPower = lConfig.getAppSettingInt("TransmitPower");
                    HopTableIndex = lConfig.getAppSettingInt("HopTableIndex");
                    TariValue = lConfig.getAppSettingInt("TariValue");
                    RFModeTable = lConfig.getAppSettingInt("RFModeTable");
                    Session = lConfig.getAppSettingInt("Session");
                    TagPopulation = lConfig.getAppSettingInt("TagPopulation");
                    TagTransitTime = lConfig.getAppSettingInt("TagTransitTime");
                    // Only values containing lowercase "true" set a flag, which matches what Save
                    // writes.
                    StateAware = lConfig.getAppSettingBool("StateAware");
                    InventoryState = lConfig.getAppSettingValue("InventoryState");
                    SLFlag = lConfig.getAppSettingValue("SLFlag");
                    TurnOffBeep = lConfig.getAppSettingBool("TurnOffBeep");
                    RadioPower = lConfig.getAppSettingBool("RadioPower");
                }
                lReturn = true;
            }
            catch (Exception ex)
            {
                Logger.append("Read RFID U Configuration file " + aConfigFile + ", error: " + ex.Message, Logger.ERROR);
            }
            return lReturn;
        }

        private bool Save(string aConfigFile)
        {
            bool lReturn = false;
            try
            {
                // A Config without a name holds the entries in memory, so none of the
                // setAppSettingValue calls below touch the disk; only the final Save writes the
                // file.
                Config lConfig = new Config();
                lConfig.setAppSettingValue("MaximumTagCount", MaximumTagCount.ToString());
                lConfig.setAppSettingValue("MaxTagIDLength", MaxTagIDLength.ToString());
                lConfig.setAppSettingValue("MaxSizeMemoryBank", MaxSizeMemoryBank.ToString());
                lConfig.setAppSettingValue("AntennaID", AntennaID.ToString());
                lConfig.setAppSettingValue("ReceiveSensitivity", ReceiveSensitivity.ToString());
                lConfig.setAppSettingValue("TransmitPower", TransmitPower.ToString());
                lConfig.setAppSettingValue("HopTableIndex", HopTableIndex.ToString());
                lConfig.setAppSettingValue("TariValue", TariValue.ToString());
                lConfig.setAppSettingValue("RFModeTable", RFModeTable.ToString());
                lConfig.setAppSettingValue("Session", Session.ToString());
                lConfig.setAppSettingValue("TagPopulation", TagPopulation.ToString());
                lConfig.setAppSettingValue("TagTransitTime", TagTransitTime.ToString());
                lConfig.setAppSettingValue("StateAware", StateAware ? "true" : "false");
                // A null InventoryState or SLFlag makes building the new add element throw, which
                // is logged and leaves the return false.
                lConfig.setAppSettingValue("InventoryState", InventoryState);
                lConfig.setAppSettingValue("SLFlag", SLFlag);
                lConfig.setAppSettingValue("TurnOffBeep", TurnOffBeep ? "true" : "false");
                lConfig.setAppSettingValue("RadioPower", RadioPower ? "true" : "false");
                // The result is that of Config.Save, which is false when the path cannot be
                // written.
                lReturn = lConfig.Save(aConfigFile);
            }
            catch (Exception ex)
            {
                Logger.append("Save RFID U Configuration file " + aConfigFile + ", error: " + ex.Message, Logger.ERROR);
            }
            return lReturn;
        }
      #endregion
    }
}
