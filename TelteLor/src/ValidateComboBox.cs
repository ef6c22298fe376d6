/*
 * A drop-down that offers a fixed list of option values and checks the chosen value against a
 * configured data format when the control loses focus. A caller sets the format type, the byte
 * length and the signedness, then assigns the option list, which refills the items and selects the
 * first one. On losing focus, the selected option's value is looked up by index and tested by the
 * rules for its format. A failure is reported in a message box before focus is pulled back, and a
 * format it does not recognize fails.
 */
using System;
using System.Windows.Forms;
using Common;
using TelteLor;
using TelteLor.Properties;

namespace TelteLor
{
    public class ValidateComboBox : ComboBox
    {
        /// <summary>
        /// Format names are compared in lower case, so any casing given to FormatType works; the
        /// default accepts text up to mLength characters.
        /// </summary>
        private string mFormatType = "ascii";
        /// <summary>
        /// Meaning depends on the format: maximum characters for text formats, maximum bytes for
        /// hex and BCD (two digits per byte), and value width in bytes for int and long.
        /// </summary>
        private int mLength = 1;
        /// <summary>
        /// Only the int and long formats read this, to choose between the signed and the unsigned
        /// range.
        /// </summary>
        private bool mSigned = false;
        private DataItem mItem = null;
        private FieldOptions mFieldOptions = new FieldOptions();

        private System.ComponentModel.IContainer components = null;

        public ValidateComboBox()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the control to the given container so it is disposed along with it.
        /// </summary>
        public ValidateComboBox(System.ComponentModel.IContainer container)
            : base()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Write-only settings that take effect the next time the control loses focus.
        /// </summary>
        public string FormatType
        {
            set { mFormatType = value; }
        }
        public int FormatLength
        {
            set { mLength = value; }
        }
        public bool Signed
        {
            set { mSigned = value; }
        }

        public DataItem Item
        {
            get { return mItem; }
            set { mItem = value; }
        }

        public FieldOptions FieldOptions
        {
            get { return mFieldOptions; }
            // Items is cleared and refilled in the same order as Options, so an item's index is
            // also its index into Options; the first entry is selected when the list is non-empty.
            set
            {
                mFieldOptions = value;
                Items.Clear();
                foreach (FieldOptionDict option in mFieldOptions.Options)
                {
                    Items.Add(option);
                }
                if (Items.Count > 0) SelectedIndex = 0;
            }
        }

        public string Selected
        {
            // Returns the value of the option at the selected index, or an empty string when
            // nothing is selected or the index is past the option list.
            get {
                string s = String.Empty;
                if (SelectedIndex >= 0 && SelectedIndex < FieldOptions.Options.Count)
                    s = FieldOptions.Options[SelectedIndex].Value;
                return s; 
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            bool valid = true;
            string msg = String.Empty;
            // The base handler runs before validation, so LostFocus subscribers are notified
            // before any error dialog appears.
            base.OnLostFocus(e);
            string data = String.Empty;
            if (SelectedIndex >= 0 && SelectedIndex < FieldOptions.Options.Count)
                data = FieldOptions.Options[SelectedIndex].Value;
            // An empty value skips every check and is never reported.
            if (data.Length == 0) return;
            long min = 0;
            long max = 0;
            long minU = 0;
            long maxU = 0;
            string format = mFormatType.ToLower();
            // Text-like formats only limit length; with a length of 4, a five-character value
            // fails.
            if (format == "ascii" || format == "epc" || format == "tid" || format == "accesspassword" || format == "killpassword" || format == "user")
            {
                if (data.Length > mLength)
                {
                    valid = false;
                    msg = Resources.ValidateTextTooLong + " " + mLength.ToString();
                }
            }
            else if (format == "binary")
            {
                // Binary values hold at most eight digits; characters are only checked once the
                // length test passes.
                if (data.Length > 8)
                {
                    valid = false;
                    msg = Resources.ValidateBinaryTooLong;
                }
                if (valid)
                {
                    foreach (char c in data)
                    {
                        if (c < '0' || c > '1')
                        {
                            valid = false;
                            msg = Resources.ValidateBinaryBadCharacters;
                        }
                    }
                }
            }
            else if (format == "hex")
            {
                // Spaces, commas and a lower-case 0x prefix are stripped before counting, so
                // '0x1A, 0x2B' becomes '1A2B', four digits, which fits a length of 2. An
                // upper-case 0X is not stripped and then fails the digit check.
                string check = data.Replace(" ", "").Replace("0x", "").Replace(",", "").ToUpper();
                if (check.Length > mLength * 2)
                {
                    valid = false;
                    msg = Resources.ValidateHexTooLong + " " + mLength.ToString();
                }
                if (valid)
                {
                    foreach (char c in check)
                    {
                        if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F'))
                        {
                            continue;
                        }
                        valid = false;
                        msg = Resources.ValidateHexBadCharacters;
                    }
                }
            }
            else if (format == "byte")
            {
                try
                {
                    // Convert.ToUInt32 throws for negative, non-numeric or out-of-range text, so
                    // those cases land in the catch block; values 0 to 255 pass.
                    uint value = Convert.ToUInt32(data);
                    if (value < 0)
                    {
                        valid = false;
                        msg = Resources.ValidateGreaterThan + " " + 0;
                    }
                    else if (value > 255)
                    {
                        valid = false;
                        msg = Resources.ValidateLessThan + " " + 255;
                    }
                }
                catch (Exception)
                {
                    valid = false;
                    // A minus sign in the text gets the not-negative message; other parse failures
                    // leave the message detail empty.
                    if (data.Contains("-")) msg = Resources.ValidateNotNegative;
                }
            }
            else if (format == "long" || format == "int")
            {
                try
                {
                    long value = Convert.ToInt64(data);
                    // Bounds come from the byte width: width 2 gives a signed range of -32768 to
                    // 32767 and an unsigned range of 0 to 65535.
                    switch (mLength)
                    {
                        case 1:
                            max = 127;
                            min = -128;
                            maxU = 255;
                            minU = 0;
                            break;
                        case 2:
                            max = 32767;
                            min = -32768;
                            maxU = 65535;
                            minU = 0;
                            break;
                        case 3:
                            max = 8388607;
                            min = -8388608;
                            maxU = 16777215;
                            minU = 0;
                            break;
                        case 4:
                            max = 2147483647;
                            min = -2147483648;
                            maxU = 4294967295;
                            minU = 0;
                            break;
                    }
                    // With width 2, the value 40000 passes when unsigned but fails when signed,
                    // and the message quotes 32767.
                    if (mSigned)
                    {
                        if (value > max)
                        {
                            valid = false;
                            msg = Resources.ValidateLessThan + " " + max.ToString();
                        }
                        else if (value < min)
                        {
                            valid = false;
                            msg = Resources.ValidateGreaterThan + " " + min.ToString();
                        }
                    }
                    else
                    {
                        if (value > maxU)
                        {
                            valid = false;
                            msg = Resources.ValidateLessThan + " " + maxU.ToString();
                        }
                        else if (value < minU)
                        {
                            valid = false;
                            msg = Resources.ValidateGreaterThan + " " + minU.ToString();
                        }
                    }
                }
                catch (Exception)
                {
                    // Convert.ToInt64 throws for text that is not a whole number or does not fit
                    // in a long.
                    valid = false;
                    msg = Resources.ValidateMustBeNumeric;
                }
            }
            else if (format == "bcd")
            {
                DataHolder data1 = new DataHolder();
                // Each byte holds two digits, so the digit count is rounded up to bytes: with a
                // length of 2, four characters fit, while five need three bytes and fail.
                if ((data.Length + 1) / 2 > mLength)
                {
                    valid = false;
                    msg = Resources.ValidateBCDTooManyDigits + " " + (mLength * 2).ToString();
                }
                if (valid)
                {
                    try
                    {
                        // A non-empty return names the first bad character and marks the value
                        // invalid.
                        msg = ValidateBCDString(data);
                        if (msg.Length > 0) valid = false;
                    }
                    catch (Exception)
                    {
                        valid = false;
                        msg = Resources.ValidateBCDInvalidCharacters;
                    }
                }
            }
            else if (format == "float")
            {
                try
                {
                    // The parsed value is discarded; parsing only proves the text is a valid
                    // number, and on failure the exception text is appended to the message.
                    float value = Convert.ToSingle(data);
                }
                catch (Exception exc)
                {
                    valid = false;
                    msg = Resources.ValidateFloatIncorrectFormat + " " + exc.Message;
                }
            }
            else if (format == "double")
            {
                try
                {
                    // As with float, parsing only checks the text, and the exception text explains
                    // a failure.
                    double value = Convert.ToDouble(data);
                }
                catch (Exception exc)
                {
                    valid = false;
                    msg = Resources.ValidateDoubleIncorrectFormat + " " + exc.Message;
                }
            }
            else
            {
                // Any format name not matched above is rejected, naming the type as it was set.
                valid = false;
                msg = Resources.ValidateUnknownDataType + " " + mFormatType;
            }
            if (!valid)
            {
                // After the dialog, the control takes focus back and selects all of its text so
                // the user stays on the field to correct it.
                MessageBox.Show(Resources.ValidateInvalidData + " " + msg + ". " + Resources.ValidatePleaseCorrect, Resources.ValidateDataEntry);
                Focus();
                SelectAll();
            }
        }
        /// <summary>
        /// Scans characters in order and stops at the first one CheckBCDByte rejects, returning a
        /// message that quotes it, or an empty string when all pass.
        /// </summary>
        string ValidateBCDString(string aData)
        {
            string sResult = string.Empty;
            for (int i = 0; i < aData.Length; i++)
            {
                char cData = aData[i];
                if (CheckBCDByte(cData) == false)
                {
                    sResult = Resources.ValidateBCDCharacterInvalid + " '" + cData.ToString() + "'";
                    break;
                }
            }
            return sResult;
        }
        bool CheckBCDByte(char aValue)
        {
            bool bReturn = true;
            byte byValue = (byte)aValue;

            // Sign and decimal point characters are accepted before the digit test.
            if (aValue == '+') return true;
            else if (aValue == '-') return true;
            else if (aValue == '.') return true;
            
            // Byte subtraction wraps around, so a character below '0' such as a space (0x20)
            // becomes 240 and fails the greater-than-9 test; characters above '9' are rejected by
            // the second comparison.
            byValue -= 0x30;

            if (byValue > 9 || aValue > '9') bReturn = false;

            return bReturn;
        }

        /// <summary>
        /// When called with disposing true, the designer container is disposed before the base
        /// class releases the control.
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
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
