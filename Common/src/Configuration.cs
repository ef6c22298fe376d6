/*
 * Reads and writes an application configuration XML file whose configuration root holds a Name
 * element, a userconfig element of free-form settings, and lists of template and database names.
 * Load parses each section into its own collection, copying userconfig entries both into the
 * Settings sorted list and into an in-memory Config. A failure in one section sets the result to
 * false, but the remaining sections still load. Save rebuilds the whole file from Name, Settings,
 * Templates and Databases only, so changes made solely through UserConfig are not written.
 * TemplateDataTypes holds string constants for data type names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using Common;

namespace Common
{
    /// <summary>
    /// String constants for data type names; each value is the lowercase text of its type.
    /// </summary>
    public class TemplateDataTypes
    {
        public const string cASCII = "ascii";
        public const string cString = "string";
        public const string cByte = "byte";
        public const string cInt = "int";
        public const string cLong = "long";
        public const string cFloat = "float";
        public const string cBCD = "bcd";
        public const string cBinary = "binary";
        public const string cHex = "hex";
    }
    public class AppConfiguration
    {
        /// <summary>
        /// Template names as strings; Save casts each item to string, so an item of another type
        /// makes the save fail.
        /// </summary>
        private System.Collections.ArrayList mTemplates = new System.Collections.ArrayList();
        private System.Collections.ArrayList mDatabases = new System.Collections.ArrayList();
        /// <summary>
        /// Maps each setting name to its value text; Save enumerates it in key order.
        /// </summary>
        private System.Collections.SortedList mSettings = new System.Collections.SortedList();
        /// <summary>
        /// Replaced on every Load that finds a root; its entries mirror mSettings but are never
        /// saved from this class.
        /// </summary>
        private Config mConfig = new Config();
        private string mName = string.Empty;

        public AppConfiguration()
        {
        }

        public System.Collections.ArrayList Templates
        {
            get { return mTemplates; }
            set { mTemplates = value; }
        }

        public System.Collections.ArrayList Databases
        {
            get { return mDatabases; }
            set { mDatabases = value; }
        }

        public System.Collections.SortedList Settings
        {
            get { return mSettings; }
        }

        public Config UserConfig
        {
            get { return mConfig; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// XDocument.Load is outside any try, so a missing or malformed file throws to the caller;
        /// once the document loads, the return is false only when a section fails.
        /// </summary>
        public bool Load(string aFilename)
        {
            bool lReturn = true;
            FileInfo lInfo = new FileInfo(aFilename);

            // Default name is the file name minus its last four characters, e.g. "plant.xml" gives
            // "plant"; a Name element overrides it.
            Name = lInfo.Name.Substring(0, lInfo.Name.Length - 4);

            XDocument xmlDoc = XDocument.Load(aFilename);

            XElement lRoot = xmlDoc.Element("configuration");
            if (lRoot != null)
            {
                XElement xeName = lRoot.Element("Name");
                if (xeName != null) Name = xeName.Value;


                // Fresh collections are created before each section, so nothing from an earlier
                // Load survives when the root is present.
                mConfig = new Config();
                mSettings = new System.Collections.SortedList();
                try
                {
                    XElement lUserConfig = lRoot.Element("userconfig");
                    if (lUserConfig != null)
                    {
                        IEnumerable<XElement> lItems = lUserConfig.Elements();
                        foreach (XElement lItem in lItems)
                        {
                            // The element name is the key and its text the value; a repeated name
                            // keeps the last value in both stores.
                            mConfig.setAppSettingValue(lItem.Name.ToString(), lItem.Value);
                            // ContainsKey guards Add, because SortedList.Add throws on a duplicate
                            // key.
                            if (!mSettings.ContainsKey(lItem.Name.ToString()))
                                mSettings.Add(lItem.Name.ToString(), "");
                            mSettings[lItem.Name.ToString()] = lItem.Value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    lReturn = false;
                }

                mTemplates = new System.Collections.ArrayList();
                try
                {
                    XElement lTemplateElement = lRoot.Element("templates");
                    if (lTemplateElement != null)
                    {
                        // Only direct template children are read; other children of templates are
                        // ignored.
                        IEnumerable<XElement> lItems = getNamedElements(lTemplateElement, "template");
                        if (lItems != null)
                        {
                            foreach (XElement lItem in lItems)
                            {
                                mTemplates.Add(lItem.Value);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    lReturn = false;
                }

                // Databases follow the same rules as templates, read from direct database
                // children.
                mDatabases = new System.Collections.ArrayList();
                try
                {
                    XElement lDatabaseElement = lRoot.Element("databases");
                    if (lDatabaseElement != null)
                    {
                        IEnumerable<XElement> lItems = getNamedElements(lDatabaseElement, "database");
                        if (lItems != null)
                        {
                            foreach (XElement lItem in lItems)
                            {
                                mDatabases.Add(lItem.Value);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    lReturn = false;
                }
            }

            return lReturn;
        }

        /// <summary>
        /// Returns false and logs an error when aFilename is empty or any step throws.
        /// </summary>
        public bool Save(string aFilename)
        {

            bool lReturn = true;

            if (aFilename.Length > 0)
            {
                try
                {
                    FileInfo lInfo = new FileInfo(aFilename);

                    // Name is reset from the file name, so a Name element read by Load is
                    // replaced, e.g. saving to "plant2.xml" writes Name plant2.
                    Name = lInfo.Name.Substring(0, lInfo.Name.Length - 4);

                    XDocument xmlDoc = new XDocument();
                    XElement lRoot = new XElement("configuration");
                    xmlDoc.Add(lRoot);

                    XElement lNameElement = new XElement("Name", Name);
                    lRoot.Add(lNameElement);

                    XElement lSettingsElement = new XElement("userconfig");

                    System.Collections.IDictionaryEnumerator myEnumerator = mSettings.GetEnumerator();
                    while (myEnumerator.MoveNext())
                    {
                        string lKey = (string)myEnumerator.Key;
                        string lValue = (string)myEnumerator.Value;
                        // Each key becomes an element name, so a key that is not a valid XML name
                        // throws and fails the save.
                        XElement lItem = new XElement(lKey, lValue);
                        lSettingsElement.Add(lItem);
                    }

                    lRoot.Add(lSettingsElement);

                    XElement lTemplateElement = new XElement("templates");
                    foreach (string lItem in mTemplates)
                    {
                        XElement lNameElm = new XElement("template", lItem);
                        lTemplateElement.Add(lNameElm);

                    }
                    lRoot.Add(lTemplateElement);

                    XElement lDatabaseElement = new XElement("databases");
                    foreach (string lItem in mDatabases)
                    {
                        XElement lNameElm = new XElement("database", lItem);
                        lDatabaseElement.Add(lNameElm);

                    }
                    lRoot.Add(lDatabaseElement);

                    xmlDoc.Save(aFilename);
                }
                catch (Exception ex)
                {
                    lReturn = false;
                    Logger.append("Save configuration failed. Exception: " + ex.Message, Logger.ERROR);
                }
            }
            else
            {
                lReturn = false;
                Logger.append("Save configuration failed - no filename provided", Logger.ERROR);
            }
            return lReturn;
        }

        /// <summary>
        /// Returns null for a null element so callers can test one value; otherwise the lazy
        /// sequence of direct children named aSection.
        /// </summary>
        private IEnumerable<XElement> getNamedElements(XElement aElement, string aSection)
        {
            IEnumerable<XElement> lReturn = null;

            if (aElement != null)
            {
                lReturn = aElement.Elements(aSection);
            }
            return lReturn;
        }

    }
}
