/*
 * A numeric up-down box that checks its text on losing focus against the autoincrementmin and
 * autoincrementmax values of the bound data item. Item and FormatType must be set first: only
 * "int" or "long" formats pass, out-of-range numbers are replaced by the nearest limit, and any
 * error shows a message and returns focus to the box.
 */
using System;
using System.Windows.Forms;

namespace TelteLor
{
    public class ValidateIncrementbox : NumericUpDown
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The default "ascii" is not an accepted format, so every nonempty value fails until
        /// FormatType is set to int or long.
        /// </summary>
        private string mFormatType = "ascii";
        private int mLength = 1;
        /// <summary>
        /// Selects which pair of limits OnLostFocus applies.
        /// </summary>
        private bool mSigned = false;
        private Common.DataItem mItem = null;

        public ValidateIncrementbox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding to the container lets it dispose this control along with its other components.
        /// </summary>
        public ValidateIncrementbox(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
	
        public Common.DataItem Item
        {
            get { return mItem; }
            set { mItem = value; }
        }
		
        protected override void OnLostFocus(EventArgs e)
        {
            bool good = true;
            string errString = string.Empty;
            
            // The base handler runs first, so normal focus handling happens even when validation
            // fails.
            base.OnLostFocus(e);
           // Empty text is never checked, and mItem is read only past this point, so it must be
           // set for any nonempty input.
           if (this.Text.Length == 0) return;
            
           
            // Get Increment vars.
            // ------------------------------------------------
            long autoincrementmin = mItem.GetItemInt("autoincrementmin");
            long autoincrementmax = mItem.GetItemInt("autoincrementmax");
            long autoincrementmin_u = mItem.GetItemInt("autoincrementmin");
            long autoincrementmax_u = mItem.GetItemInt("autoincrementmax");
            long num;

            // Example with limits 1 and 100: "250" becomes "100" with a message built from
            // ValidateLessThan and 100, "0" becomes "1", and "abc" fails Convert.ToInt64 and
            // reports ValidateMustBeNumeric.
            switch (mFormatType.ToLower())
            {
                case "long":
                case "int":
                    try
                    {
                        num = Convert.ToInt64(this.Text);
                        if (mSigned)
                        {
                            if (num > autoincrementmax)
                            {
                                Text = autoincrementmax.ToString();
                                good = false;
                                errString = Properties.Resources.ValidateLessThan + " " + autoincrementmax.ToString();
                            }
                            else if (num < autoincrementmin)
                            {
                                Text = autoincrementmin.ToString();
                                good = false;
                                errString = Properties.Resources.ValidateGreaterThan + " " + autoincrementmin.ToString();
                            }
                        }
                        else
                        {
                            if (num > autoincrementmax_u)
                            {
                                Text = autoincrementmax_u.ToString();
                                good = false;
                                errString = Properties.Resources.ValidateLessThan + " " + autoincrementmax_u.ToString();
                            }
                            else if (num < autoincrementmin_u)
                            {
                                Text = autoincrementmin_u.ToString();
                                good = false;
                                errString = Properties.Resources.ValidateGreaterThan + " " + autoincrementmin_u.ToString();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        good = false;
                        errString = Properties.Resources.ValidateMustBeNumeric;
                    }
                    break;
                default:
                    good = false;
                    errString = Properties.Resources.ValidateUnknownDataType + " " + mFormatType;
                    break;
            }
            if (!good)
            {
                MessageBox.Show(Properties.Resources.ValidateInvalidData + " " + errString + ". " + Properties.Resources.ValidatePleaseCorrect, Properties.Resources.ValidateDataEntry);
                // Returns focus so the user stays in the box until the value is corrected.
                Focus();
            }
        }

        /// <summary>
        /// Returns an empty string when every character passes CheckBCDByte, otherwise a message
        /// naming the first bad character.
        /// </summary>
        private string ValidateBCDString(string aData)
        {
            string errString = string.Empty;
            char ch;
            for (int i = 0; i < aData.Length; i++)
            {
                ch = aData[i];
                if (!CheckBCDByte(ch))
                {
                    errString = Properties.Resources.ValidateBCDCharacterInvalid + " '" + ch.ToString() + "'";
                    break;
                }
            }
            return errString;
        }

        /// <summary>
        /// Accepts '+', '-', '.' and the digits. Subtracting 48 from the byte wraps below zero, so
        /// characters under '0' also land above 9: a space (32) becomes 240 and fails, 'A' (65)
        /// becomes 17 and fails.
        /// </summary>
        private bool CheckBCDByte(char aValue)
        {
            bool valid = true;
            byte value = (byte)aValue;
            if (aValue == '+') return true;
            else if (aValue == '-') return true;
            else if (aValue == '.') return true;
            else
            {
                value -= 48;
                if (value > 9) valid = false;
                return valid;
            }
        }
    }
}
