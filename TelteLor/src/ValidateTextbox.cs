/*
 * Checks an edited data value when the box loses focus, against a format type, a byte length and a
 * signed flag set beforehand. Text types are limited in character count and binary to eight 0/1
 * digits. Hex is limited to two digits per byte, integers to the signed or unsigned range of their
 * byte length, and BCD to two digits per byte made of digits, signs or points. Float and double
 * must parse with Convert. Any failure shows a localized message, returns focus and selects the
 * text, and SkipValidate turns all of this off.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Common;

namespace TelteLor
{
    public class ValidateTextbox : TextBox
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Compared lower-cased in OnLostFocus, so "EPC" and "epc" are the same type.
        /// </summary>
        string mFormatType = "ascii";
        /// <summary>
        /// Length in bytes for the hex, integer and BCD types, and in characters for the text
        /// types.
        /// </summary>
        int mLength = 1;
        bool mSigned = false;
        /// <summary>
        /// Stored and returned only; the validation here does not read it.
        /// </summary>
        DataItem mItem = null;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        /// <summary>
        /// When true, OnLostFocus neither validates nor calls the base handler, so LostFocus
        /// listeners are not raised either.
        /// </summary>
        public bool SkipValidate = false;
        public ValidateTextbox()
        {
            InitializeComponent();
        }

        public ValidateTextbox(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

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

        protected override void OnLostFocus(EventArgs e)
        {
            bool valid = true;
            string msg = string.Empty;
            if (!SkipValidate)
            {
                base.OnLostFocus(e);
                // Empty text is accepted without any check.
                if (this.Text.Length == 0) return;
                // min and max hold the signed range and minU and maxU the unsigned one. Only the
                // integer case fills them.
                long min = 0;
                long max = 0;
                long minU = 0;
                long maxU = 0;
                switch (mFormatType.ToLower())
                {
                    case "ascii":
                    case "epc":
                    case "tid":
                    case "accesspassword":
                    case "killpassword":
                    case "user":
                        {
                            if (this.Text.Length > mLength)
                            {
                                valid = false;
                                msg = Properties.Resources.ValidateTextTooLong + " " + mLength.ToString();
                            }
                            break;
                        }
                    // Allows up to eight characters, each '0' or '1'. For example, "1012" fails on
                    // the '2'.
                    case "binary":
                        {
                            if (this.Text.Length > 8)
                            {
                                valid = false;
                                msg = Properties.Resources.ValidateBinaryTooLong;
                            }
                            if (valid)
                            {
                                foreach (char c in this.Text)
                                {
                                    if (c < '0' || c > '1')
                                    {
                                        valid = false;
                                        msg = Properties.Resources.ValidateBinaryBadCharacters;
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    case "hex":
                        {
                            // Spaces, "0x" prefixes and commas are removed and letters upper-cased
                            // first, so "0x12, 0xab" becomes "12AB" and counts as four digits.
                            string data = this.Text.Replace(" ", "").Replace("0x", "").Replace(",", "").ToUpper();
                            // Two hex digits per byte, so with FormatLength 4 up to eight digits
                            // pass.
                            if (data.Length > mLength * 2)
                            {
                                valid = false;
                                msg = Properties.Resources.ValidateHexTooLong + " " + mLength.ToString();
                            }
                            if (valid)
                            {
                                foreach (char c in data)
                                {
                                    // Accepts only the ASCII ranges '0'-'9' (0x30-0x39) and
                                    // 'A'-'F' (0x41-0x46). Lower case was already upper-cased
                                    // above.
                                    if ((c > 0x2F && c < 0x3A) || ((c > 0x40) && (c < 0x47))) continue;
                                    valid = false;
                                    msg = Properties.Resources.ValidateHexBadCharacters;
                                    break;
                                }
                            }
                            break;
                        }
                    case "byte":
                        {
                            try
                            {
                                // Convert.ToUInt32 throws on non-digits, negative values and
                                // values beyond uint range, so those go to the catch. A parsed
                                // value then needs only the upper check; for example, "300" fails
                                // with the limit 255.
                                uint ebyte = Convert.ToUInt32(this.Text);
                                if (ebyte < 0)
                                {
                                    valid = false;
                                    msg = Properties.Resources.ValidateGreaterThan + " " + 0;
                                }
                                else if (ebyte > 255)
                                {
                                    valid = false;
                                    msg = Properties.Resources.ValidateLessThan + " " + 255;
                                }
                            }
                            catch (Exception)
                            {
                                valid = false;
                                // The detail is set only when there is a hyphen. Other parse
                                // failures show the general invalid-data text with an empty
                                // detail.
                                if (this.Text.Contains("-")) msg = Properties.Resources.ValidateNotNegative;
                            }
                            break;
                        }
                    case "long":
                    case "int":
                        {

                            long i;
                            try
                            {
                                // Non-numeric text, or a value outside long range, throws and is
                                // reported as not numeric.
                                i = Convert.ToInt64(this.Text);
                                // Bounds follow two's complement for the byte count: length 2
                                // gives -32768..32767 signed or 0..65535 unsigned. Lengths other
                                // than 1 to 4 leave every bound at zero, so only 0 passes.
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
                                if (mSigned)
                                {
                                    if (i > max)
                                    {
                                        valid = false;
                                        msg = Properties.Resources.ValidateLessThan + " " + max.ToString();
                                    }
                                    else if (i < min)
                                    {
                                        valid = false;
                                        msg = Properties.Resources.ValidateGreaterThan + " " + min.ToString();
                                    }
                                }
                                else
                                {
                                    // Example: unsigned length 1 with "-5" fails as below 0, and
                                    // with "256" fails as above 255.
                                    if (i > maxU)
                                    {
                                        valid = false;
                                        msg = Properties.Resources.ValidateLessThan + " " + maxU.ToString();
                                    }
                                    else if (i < minU)
                                    {
                                        valid = false;
                                        msg = Properties.Resources.ValidateGreaterThan + " " + minU.ToString();
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                valid = false;
                                msg = Properties.Resources.ValidateMustBeNumeric;
                            }
                            break;
                        }
                    case "bcd":
                        {
                            DataHolder h = new DataHolder();
                            // Two digits per byte, rounding up. "12345" needs (5+1)/2 = 3 bytes,
                            // so with FormatLength 2 it fails and the message names 4 digits.
                            if (((this.Text.Length + 1) / 2) > mLength)
                            {
                                valid = false;
                                msg = Properties.Resources.ValidateBCDTooManyDigits + " " + (mLength * 2).ToString();
                            }
                            if (valid)
                            {
                                try
                                {
                                    // A non-empty return is the error text for the first bad
                                    // character.
                                    msg = ValidateBCDString(this.Text);
                                    if (msg.Length > 0) valid = false;
                                }
                                catch (Exception)
                                {
                                    valid = false;
                                    msg = Properties.Resources.ValidateBCDInvalidCharacters;
                                }
                            }
                            break;
                        }
                    // Only checks that Convert.ToSingle parses the text with the current culture.
                    // The parsed value is discarded, and the exception message is added to the
                    // error.
                    case "float":
                        {
                            float f;
                            try
                            {
                                f = Convert.ToSingle(this.Text);
                            }
                            catch (Exception ex)
                            {
                                valid = false;
                                msg = Properties.Resources.ValidateFloatIncorrectFormat + " " + ex.Message;
                            }
                            break;
                        }
                    case "double":
                        {
                            double d;
                            try
                            {
                                d = Convert.ToDouble(this.Text);
                            }
                            catch (Exception ex)
                            {
                                valid = false;
                                msg = Properties.Resources.ValidateDoubleIncorrectFormat + " " + ex.Message;
                            }
                            break;
                        }
                    // Any type not listed, after lower-casing, fails every non-empty entry.
                    default:
                        {
                            valid = false;
                            msg = Properties.Resources.ValidateUnknownDataType + " " + mFormatType;
                            break;
                        }
                }
            }
            // Focus returns and the text is selected so the user corrects it in place. Losing
            // focus again repeats the check.
            if (!valid)
            {
                MessageBox.Show(Properties.Resources.ValidateInvalidData + " " + msg + ". " + Properties.Resources.ValidatePleaseCorrect, Properties.Resources.ValidateDataEntry);
                this.Focus();
                this.SelectAll();
            }
        }
        /// <summary>
        /// Validates bcd string to see if it is proper bcd format or not.
        /// </summary>
        /// <param name="aData">aData to be validate</param>
        /// <returns></returns>
        private string ValidateBCDString(string aData)
        {
            string retVal = string.Empty;
            // Stops at the first character CheckBCDByte rejects. For example, "12a4" returns the
            // message quoting 'a', and a string with no bad characters returns empty.
            for (int p = 0; p < aData.Length; p++)
            {
                char v = aData[p];
                if (!CheckBCDByte(v))
                {
                    retVal = Properties.Resources.ValidateBCDCharacterInvalid + " '" + v.ToString() + "'";
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Accepts '+', '-', '.' and '0'-'9'. For characters below '0' the byte subtraction wraps
        /// to a value above 9, and anything above '9' fails the second test. For example, ' ' gives
        /// 32-48, which wraps to 240 and is rejected.
        /// </summary>
        private bool CheckBCDByte(char aValue)
        {
            bool good = true;
            byte b = (byte)aValue;
            if (aValue == '+') return true;
            if (aValue == '-') return true;
            if (aValue == '.') return true;
            b = (byte)(b - '0');
            if (b > 9 || aValue > '9') good = false;
            return good;
        }

    }
}
