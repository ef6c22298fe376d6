/*
 * Keeps lists of name/value options grouped by field name, and loads them from and saves them to a
 * three-column CSV file. ReadCsv replaces List, then groups rows by their first column: the first
 * row with a new field name appends a FieldOptions entry, and each row adds a FieldOptionDict to
 * its field's entry in file order. Save writes the same structure back out with one row per
 * option. Initialize and Open both read through ReadCsv.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using CSVHelper;
using System.Windows.Forms;

namespace TelteLor
{
    public class FieldOptionList
    {
        /// <summary>
        /// Holds one entry per distinct field name after a read. ReadCsv replaces it with a new
        /// list each time it runs.
        /// </summary>
        List<FieldOptions> mList;
        string mRepository;


        public List<FieldOptions> List { get { return mList; } set { mList = value; } }
        public string Repository { get { return mRepository; } set { mRepository = value; } }


       public FieldOptionList()
        {
            List = new List<FieldOptions>();
            Repository = String.Empty;
        }

        /// <summary>
        /// Repository is set before reading, so it holds aInputFile even when the file is missing.
        /// In that case ReadCsv returns true and leaves an empty list.
        /// </summary>
        public bool Initialize(string aInputFile)
        {
            bool lSuccess = false;

            Repository = aInputFile;
            lSuccess = ReadCsv(Repository);

            return lSuccess;
        }

        public bool Save( string aOutputFile)
        {
            bool lSuccess = false;
            // The file is overwritten, not appended. Each option becomes one row under the header.
            // UTF-8 with its byte order mark, which the reader detects before its default code page.
            TextWriter tw = new StreamWriter(aOutputFile, false, Encoding.UTF8);

            // The header row is needed because a reopened file takes its first row as column
            // headers rather than as an option.
            tw.WriteLine("FieldName, ValueName, Value");

            foreach (FieldOptions lOptions in List)
            {
                foreach (FieldOptionDict lOption in lOptions.Options)
                {
                    // Every column goes through AppLogic.QuoteCSV. A field with two options writes
                    // two rows that repeat the field name, and ReadCsv joins them into one entry
                    // again.
                    tw.WriteLine(AppLogic.QuoteCSV(lOptions.FieldName) + ", " + AppLogic.QuoteCSV(lOption.Name) + ", " + AppLogic.QuoteCSV(lOption.Value));
                }
            }
            tw.Close();
            // Repository changes only after the writer has been closed.
            Repository = aOutputFile;
            lSuccess = true;

            return lSuccess;
        }

        /// <summary>
        /// Unlike Initialize, this does not set Repository itself. ReadCsv sets it only once a
        /// record has been read.
        /// </summary>
        public bool Open(string aInputFile)
        {
           return ReadCsv(aInputFile);
        }


        #region CSV Specific

        private bool ReadCsv(string aFilename)
        {
            bool lSuccess = false;

            // The list is replaced before the file is checked, so a missing file leaves List
            // empty.
            mList = new List<FieldOptions>();
            if (File.Exists(aFilename))
            {
                using (CsvReader csv = new CsvReader(new StreamReader(aFilename, Encoding.Default), true))
                {
                    try
                    {
                        int fieldCount = csv.FieldCount;
                        string[] headers = csv.GetFieldHeaders();
                        while (csv.ReadNextRecord())
                        {
                            string lField = String.Empty, lName, lValue;
                            FieldOptions lOptions;

                                lName = String.Empty;
                                lValue = String.Empty;
                                // Rows are used only when the file has at least three columns. Any
                                // columns after the third are ignored.
                                if (fieldCount >= 3)
                                {
                                    lField = csv[0];
                                    lName = csv[1];
                                    lValue = csv[2];

                                    // Rows whose field name is empty or only whitespace are
                                    // skipped. The name and value may be empty.
                                    if (lField != null && lField.Trim().Length > 0)
                                    {
                                        lOptions = null;
                                        // Field names are compared exactly. For example, the rows
                                        // A,x,1 / A,y,2 / B,z,3 give two entries: A with two
                                        // options and B with one.
                                        int lIndex = List.FindIndex(delegate(FieldOptions t) { return t.FieldName == lField; });
                                        if (lIndex < 0)
                                        {
                                            lOptions = new FieldOptions(lField);
                                            List.Add(lOptions);
                                        }
                                        else
                                            lOptions = List[lIndex];

                                        if (lOptions != null)
                                        {
                                            lOptions.Options.Add(new FieldOptionDict(lName, lValue));
                                        }
                                    }
                                }
                            // Success and Repository are set only inside the loop, so a file that
                            // has a header but no records returns false.
                            Repository = aFilename;
                            lSuccess = true;
                        }

                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
                lSuccess = true;

            return lSuccess;
        }
        #endregion
    }
}
