/*
 * Shows a borderless, topmost splash form that holds an About control and closes itself on a
 * timer. Both Load and Activated turn the timer on, and its first tick comes after 10000 ms. That
 * tick stops the timer and closes the form. If Initialized supplied a target panel, the tick also
 * moves the About control into that panel. Without a call to Initialized, mAboutPanel stays null
 * and nothing is moved.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using TelteLor;

namespace TelteLor
{
    public class Splash : System.Windows.Forms.Form
    {
        System.Windows.Forms.Timer tmpSplashScreen;
        System.Windows.Forms.Panel pnlSplash;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel mAboutPanel = null;
        private About mAboutControl = null;


        public Splash()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // This gives GetAboutControl a child at index 0 until Initialized replaces it.
            pnlSplash.Controls.Add(new About());
        }

        public System.Windows.Forms.UserControl GetAboutControl()
        {
            // This assumes pnlSplash has a first child and that the child is a UserControl.
            return (UserControl)pnlSplash.Controls[0];
        }

        public void Initialized(System.Windows.Forms.Panel aAboutPanel)
        {
            pnlSplash.Controls.Clear();
            mAboutControl = new About();
            pnlSplash.Controls.Add(mAboutControl);
            mAboutControl.updateDisplay();
            mAboutPanel = aAboutPanel;
        }

        private void Splash_Activated(object sender, EventArgs e)
        {
            if (!tmpSplashScreen.Enabled)
                tmpSplashScreen.Enabled = true;
        }

        private void tmpSplashScreen_Tick(object sender, EventArgs e)
        {
            // A control has only one parent, so adding it here takes it out of pnlSplash before
            // the form closes.
            if (mAboutPanel != null)
                mAboutPanel.Controls.Add(mAboutControl);
            tmpSplashScreen.Enabled = false;
            this.Close();
        }

        private void Splash_Load(object sender, EventArgs e)
        {
            if (!tmpSplashScreen.Enabled)
                tmpSplashScreen.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.tmpSplashScreen = new System.Windows.Forms.Timer();
            this.pnlSplash = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // tmpSplashScreen
            // 
            this.tmpSplashScreen.Interval = 10000;
            this.tmpSplashScreen.Tick += new System.EventHandler(this.tmpSplashScreen_Tick);
            // 
            // pnlSplash
            // 
            resources.ApplyResources(this.pnlSplash, "pnlSplash");
            this.pnlSplash.Name = "pnlSplash";
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlSplash);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "Splash";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Splash_Load);
            this.Activated += new System.EventHandler(this.Splash_Activated);
            this.ResumeLayout(false);

        }

    }
}
