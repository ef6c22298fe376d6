/*
 * Holds one field's list of name/value option pairs, filled from separator-delimited input lines
 * that name the field or from explicit pairs, and printed one pair per line. The first two
 * constructors start from an empty name and an empty list through initialize.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace TelteLor
{
    /// <summary>
    /// Contains the options list for 1 field name (i.e. color)
    /// </summary>
    public class FieldOptions
    {
        private string mFieldName;
        private List<FieldOptionDict> mOptions;

        

        public string FieldName
        {
            get { return mFieldName; }
            set { mFieldName = value; }
        }

        public List<FieldOptionDict> Options
        {
            get { return mOptions; }
            set { mOptions = value; }
        }

        public FieldOptions()
        {
            initialize();
            FieldName = string.Empty;
            Options = new List<FieldOptionDict>();
        }

        public FieldOptions(string aFieldName)
        {
            initialize();
            FieldName = aFieldName;
        }

        /// <summary>
        /// Does not call initialize, so Options is exactly the list passed in, null included;
        /// ToString tolerates a null list.
        /// </summary>
        public FieldOptions(string aFieldName, List<FieldOptionDict> aOptions)
        {
            FieldName = aFieldName;
            Options = aOptions;
        }


        /// <summary>
        /// Accepts a line only when it splits into at least three parts and the first part matches
        /// FieldName ignoring case; any later parts are ignored. Example: "Color;red;1" with ';' on
        /// a field named "color" adds name "red", value "1"; "size;S;2" is skipped.
        /// </summary>
        public void AddOption(string aInputLine, char aSeparator)
        {
            string[] buff = aInputLine.Split(aSeparator);
            if (buff.Length > 2 && FieldName.ToLower() == buff[0].ToLower())
            {
                Options.Add(new FieldOptionDict(buff[1], buff[2])); 
            }
        }

        public void AddOption(string aName, string aValue)
        {
            Options.Add(new FieldOptionDict(aName, aValue));   
        }

        /// <summary>
        /// Removes only the first option whose name matches exactly, case included; an unknown name
        /// leaves the list unchanged.
        /// </summary>
        public void RemoveOption(string aName)
        {
            if (Options.FindIndex(x => x.Name == aName) >= 0)
                Options.RemoveAt(Options.FindIndex(x => x.Name == aName)); 
        }

        private void initialize()
        {
            mFieldName = string.Empty;
            mOptions = new List<FieldOptionDict>();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Options != null && Options.Count > 0)
            {
                foreach (FieldOptionDict dict in Options)
                {
                    sb.AppendLine(dict.ToString());
                }
            }
            return sb.ToString();
        }
    }
}
