// Stand-in for the CSV reader library the program was built with (not served by any registry):
// only the members the program calls. The parsing is handed to the framework's TextFieldParser.
using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace CSVHelper
{
    public enum MissingFieldAction
    {
        ParseError, ReplaceByEmpty
    }

    /// <summary>
    /// Reads comma-separated records; quoted values keep their text, unquoted values are trimmed.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private TextFieldParser mParser;
        private string[] mHeaders = new string[0];
        private string[] mRecord = new string[0];
        private MissingFieldAction mMissingFieldAction = MissingFieldAction.ParseError;

        public CsvReader(TextReader aReader, bool aHasHeaders)
        {
            mParser = new TextFieldParser(aReader);
            mParser.SetDelimiters(",");
            mParser.HasFieldsEnclosedInQuotes = true;
            mParser.TrimWhiteSpace = true;
            if (aHasHeaders && !mParser.EndOfData)
                mHeaders = mParser.ReadFields();
        }

        public MissingFieldAction MissingFieldAction
        {
            get { return mMissingFieldAction; }
            set { mMissingFieldAction = value; }
        }

        public int FieldCount
        {
            get { return mHeaders.Length; }
        }

        public string[] GetFieldHeaders()
        {
            return mHeaders;
        }

        public bool ReadNextRecord()
        {
            if (mParser.EndOfData)
                return false;
            mRecord = mParser.ReadFields();
            return true;
        }

        /// <summary>
        /// A field past the end of a short record is "" with ReplaceByEmpty, else an error.
        /// </summary>
        public string this[int aField]
        {
            get
            {
                if (aField < mRecord.Length)
                    return mRecord[aField];
                if (mMissingFieldAction == MissingFieldAction.ReplaceByEmpty)
                    return string.Empty;
                throw new IndexOutOfRangeException("Field " + aField + " is missing from the record.");
            }
        }

        public void Dispose()
        {
            mParser.Close();
        }
    }
}
