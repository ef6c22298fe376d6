/*
 * A dialog that lets the user pick one of three types, coded c, m and u. SetType preselects a
 * radio button. Pressing OK copies the checked button's code into SelectedType before the OK
 * DialogResult closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelteLor
{
	public class frmSelectType : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton radC;
		private System.Windows.Forms.RadioButton radM;
		private System.Windows.Forms.RadioButton radU;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		private string mSelectedType;


		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelectType));
			this.radC = new System.Windows.Forms.RadioButton();
			this.radM = new System.Windows.Forms.RadioButton();
			this.radU = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();

			//
			// radC
			//
			resources.ApplyResources(this.radC, "radC");
			this.radC.Name = "radC";

			//
			// radM
			//
			resources.ApplyResources(this.radM, "radM");
			this.radM.Name = "radM";

			//
			// radU
			//
			resources.ApplyResources(this.radU, "radU");
			this.radU.Name = "radU";

			//
			// btnOK
			//
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";

			//
			// frmSelectType
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.radU);
			this.Controls.Add(this.radM);
			this.Controls.Add(this.radC);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSelectType";
			this.ResumeLayout(false);
		}
		#endregion

		public string SelectedType
		{
			get
			{
				return mSelectedType;
			}

			set
			{
				mSelectedType = value;
			}
		}
		
		
		public frmSelectType()
		{
			InitializeComponent();
			// An empty string means no choice, and it stays empty if OK is pressed with no button
			// checked.
			SelectedType = string.Empty;
		}

		/// <summary>
		/// Set the type initially selected in the dialog
		/// </summary>
		/// <param name="aType">c, m, or u</param>
		public void SetType(string aType)
		{
			// The match is case-sensitive, so any other value, including upper case, leaves every
			// button unchecked.
			switch(aType)
			{
				case "c":
					radC.Checked = true;
					break;

				case "m":
					radM.Checked = true;
					break;

				case "u":
					radU.Checked = true;
					break;

			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (radC.Checked)
				SelectedType = "c";
			else if (radM.Checked)
				SelectedType = "m";
			else if (radU.Checked)
				SelectedType = "u";
		}
	}
}
