/*
 * Wraps an XML document whose appSettings element holds add elements with key and value
 * attributes, and reads or writes single settings by key. LoadConfigurationFile resolves the path
 * and loads the document, or starts an empty appSettings document when loading fails. The typed
 * getters all find their element through getDescendant and fall back to empty, false or 0.
 * setAppSettingValue updates or adds an entry and then writes the whole document to the resolved
 * path, so a Config built with the parameterless constructor keeps changes in memory until Save is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.IO;

namespace Common
{
    public class Config
    {
        /// <summary>
        /// Name passed to LoadConfigurationFile; Add uses it to reload the document from disk
        /// before appending.
        /// </summary>
        private string mConfigName = string.Empty;
        /// <summary>
        /// Stays null after the parameterless constructor until Add creates a document.
        /// </summary>
        private XDocument mConfigDoc = null;
        /// <summary>
        /// Resolved file path; while empty, setAppSettingValue does not write to disk.
        /// </summary>
        private string mPath = string.Empty;
        public Config()
        {
        }
        public Config(string aConfigName)
        {
            LoadConfigurationFile(aConfigName);
        }

        public string Path
        {
            get { return mPath; }
            set { mPath = value; }
        }

        /// <summary>
        /// Returns false instead of throwing when the document cannot be written, including when no
        /// document exists yet.
        /// </summary>
        public bool Save(string aPath)
        {
            bool lReturn = true;
            try
            {
                mConfigDoc.Save(aPath);
            }
            catch (Exception ex)
            {
                lReturn = false;
            }
            return lReturn;
        }
        public void LoadConfigurationFile(string aConfigName)
        {
            mConfigName = aConfigName;
            mConfigDoc = new XDocument();
            try
            {
                // Try to get the path to the app settings config file.
                // If the file doesn't exist, two possibilities exist:
                // 1. The config file has been specified relative to the location of the executable;
                // 2. The config file has not yet been created
                if (!File.Exists(aConfigName))
                {
                    // A name not found as given is resolved against the folder of the executing
                    // assembly, e.g. "rfid.config" becomes that folder joined with "rfid.config".
                    string lDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    mPath = System.IO.Path.Combine(lDirectory, aConfigName);
                }
                else
                mPath = aConfigName;

                // A missing or malformed file throws here and lands in the catch, which leaves an
                // empty document with only an appSettings root; mPath keeps the resolved path, so
                // a later setAppSettingValue writes to it.
                mConfigDoc = XDocument.Load(mPath);
            }
            catch (Exception ex)
            {
                mConfigDoc = new XDocument();
                XElement lRoot = new XElement("appSettings");
                mConfigDoc.Add(lRoot);
            }
        }

        /// <summary>
        /// Returns the value attribute of the matching entry, or an empty string when the key is
        /// absent or reading fails.
        /// </summary>
        public string getAppSettingValue(string aKey)
        {
            string lValue = string.Empty;
            try
            {
                XElement lElement = getDescendant(aKey);

                if (lElement != null)
                    lValue = lElement.Attribute("value").Value;
            }
            catch (Exception ex)
            {
            }

            return lValue;
        }

        /// <summary>
        /// Matching is case-sensitive: any value containing "true" gives true, while "True" or an
        /// absent key gives false.
        /// </summary>
        public bool getAppSettingBool(string aKey)
        {
            bool lBool = false;

            try
            {
                string lValue = getAppSettingValue(aKey);
                lBool = lValue.Contains("true");
            }
            catch (Exception ex)
            {
            }
            return lBool;
        }

        /// <summary>
        /// Returns 0 when the key is absent, the value is blank or it does not parse; surrounding
        /// spaces are trimmed first, so " 42 " gives 42.
        /// </summary>
        public int getAppSettingInt(string aKey)
        {
            int lValue = 0;
            
            
            XElement lElement = getDescendant(aKey);
            
                if (lElement != null)
                {
                    string lInt = lElement.Attribute("value").Value;
                    if (lInt != null && lInt.Trim().Length > 0)
                    {
                        try
                        {
                            lValue = Convert.ToInt32(lInt.Trim());
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            

            return lValue;
        }

        /// <summary>
        /// Same rules as getAppSettingInt, but the value is parsed to 64 bits.
        /// </summary>
        public long getAppSettingLong(string aKey)
        {
            long lValue = 0;
            
            
            XElement lElement = getDescendant(aKey);
            
                if (lElement != null)
                {
                    string lLong = lElement.Attribute("value").Value;
                    if (lLong != null && lLong.Trim().Length > 0)
                    {
                        try
                        {
                            lValue = Convert.ToInt64(lLong.Trim());
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            

            return lValue;
        }

        /// <summary>
        /// An existing key has its value replaced in place; a new key goes through Add.
        /// </summary>
        public void setAppSettingValue(string aKey, string aValue)
        {
            XElement lElement = getDescendant(aKey);
            if (lElement == null)
            {
                Add(aKey, aValue);
            }
            else
                lElement.SetAttributeValue("value", aValue);

            // Each call writes the full document when a path is known, so setting many keys
            // rewrites the file once per key.
            if (mPath != null && mPath.Length > 0)
                mConfigDoc.Save(mPath);
        }

        public void Add(string aKey, string aValue)
        {
            // Reloading here replaces the in-memory document with the file's content before the
            // new entry is appended.
            if (mConfigName != null && mConfigName.Length > 0)
                LoadConfigurationFile(mConfigName);

            XElement lAppSettings = null;
            if (mConfigDoc == null)
            {
                mConfigDoc = new XDocument();
                lAppSettings = new XElement("appSettings");
                mConfigDoc.Add(lAppSettings);
            }
            else
                lAppSettings = mConfigDoc.Element("appSettings");

            if (lAppSettings == null)
            {
                lAppSettings = new XElement("appSettings");
                mConfigDoc.Add(lAppSettings);
            }

            // Entries take the form of an add element with key and value attributes, which is what
            // getDescendant searches for.
            XElement lConfigItem = new XElement("add",
                       new XAttribute("key", aKey),
                       new XAttribute("value", aValue));

            lAppSettings.Add(lConfigItem);
        }

        /// <summary>
        /// Scans the children of every appSettings element and returns the first whose key
        /// attribute equals aKey, or null; entries without a key attribute never match.
        /// </summary>
        private XElement getDescendant(string aKey)
        {
            XElement lReturn = null;

            if (mConfigDoc != null)
            {
                IEnumerable<XElement> lCollection = mConfigDoc.Descendants("appSettings").Elements();
                foreach (XElement lXEl in lCollection)
                {
                    if ((string)lXEl.Attribute("key") == aKey)
                    {
                        lReturn = lXEl;
                        break;
                    }
                }
            }
            return lReturn;
        }
       
    }
}
