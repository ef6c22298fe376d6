using System;
using System.Windows.Forms;

namespace TelteLor
{
    /// <summary>
    /// Button that flips its caption between "AND" and "OR" on each click.
    /// </summary>
    public class ToggleButton : Button
    {
        /// <summary>
        /// Starts as "AND". The setter below does not change Text, so the caption only shows the
        /// state after the first click.
        /// </summary>
        private string mState = "AND";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ToggleButton()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding to the container lets the container dispose this button along with its other
        /// components.
        /// </summary>
        public ToggleButton(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        public string State
        {
            get { return mState; }
            set { mState = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            // Click handlers run before the flip, so they still read the old State. Any value
            // other than "AND" flips to "AND".
            base.OnClick(e);
            if (mState == "AND")
                mState = "OR";
            else
                mState = "AND";
            this.Text = mState;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
