/*
 * Checks a search entry when the box loses focus, using a format type, a maximum length and a
 * signed flag that are set beforehand through write-only properties. If a text type is too long,
 * an unsigned numeric type has an unspaced hyphen, or the type is unknown, the box shows a
 * message, takes focus back and selects all its text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelteLor
{
    public class SearchTextbox : TextBox
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Compared exactly, case included, against the names in OnLostFocus. Any other value fails
        /// every non-empty entry.
        /// </summary>
        string mFormatType = "ascii";
        /// <summary>
        /// Maximum character count, used only by the ascii and string types.
        /// </summary>
        int mLength = 1;
        bool mSigned = false;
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

        public SearchTextbox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the control to the given container before building its own components container. A
        /// null container throws here.
        /// </summary>
        public SearchTextbox(System.ComponentModel.IContainer container)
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

        /// <summary>
        /// The base handler runs first, so LostFocus listeners see the event before any message
        /// appears. Empty text is always accepted.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            bool valid = true;
            string msg = string.Empty;
            base.OnLostFocus(e);
            if (this.Text.Length == 0) return;
            switch (mFormatType)
            {
                case "ascii":
                case "string":
                    {
                        if (this.Text.Length > mLength)
                        {
                            valid = false;
                            msg = "Search text entered is too long for selected text field. Maximum characters is " + mLength.ToString();
                        }
                        break;
                    }
                case "byte":
                case "long":
                case "int":
                case "bcd":
                case "float":
                case "double":
                case "binary":
                case "hex":
                    {

                        if (valid)
                        {
                            // When unsigned, a hyphen may only mark a range such as "10 - 20", so
                            // "10-20" fails. When signed, hyphens are not checked, since they may
                            // be minus signs.
                            if (!mSigned)
                            {
                                if (this.Text.Contains("-") && !this.Text.Contains(" - "))
                                {
                                    valid = false;
                                    msg = "Range search (-) must have a space before and after the -";
                                }
                            }
                        }
                        break;
                    }
                default:
                    {
                        valid = false;
                        msg = "Unknown data type: " + mFormatType;
                        break;
                    }
            }
            // Focus and selection are put back so the user can retype the whole value at once.
            if (!valid)
            {
                MessageBox.Show("Invalid search parameter. " + msg + ". Please correct", "Search Field Entry");
                this.Focus();
                this.SelectAll();
            }
        }
    }
}
