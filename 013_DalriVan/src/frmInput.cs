/*
 * A fixed-size dialog that shows one value in a multi-line box, editable only when EditMode is
 * "Registry". The caller sets EditMode and CurrentString, shows the form, then reads ReturnString:
 * OK copies the box text into it, while Cancel, Escape or closing the window leaves "InputCancel".
 */
using System;
using System.Windows.Forms;

namespace DalriVan
{
	/// <summary>
	/// Shows a row's value; registry values can be changed.
	/// </summary>
	public class frmInput : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private string Mode = "";
		private string Result = "InputCancel";

		public frmInput()
		{
			this.txtValue = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtValue.Multiline = true;
			this.txtValue.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtValue.Location = new System.Drawing.Point(8, 8);
			this.txtValue.Size = new System.Drawing.Size(376, 120);
			this.txtValue.Name = "txtValue";
			this.btnOK.Location = new System.Drawing.Point(228, 136);
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.Location = new System.Drawing.Point(308, 136);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// The box does not set AcceptsReturn, so Enter presses OK instead of adding a line.
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(392, 166);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmInput";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		}

		// Only registry values can be edited; other rows are shown read only.
		public string EditMode
		{
			get { return Mode; }
			set
			{
				Mode = value;
				// The mode doubles as the window title; any value but exactly "Registry", compared
				// case-sensitively, makes the box read only.
				this.Text = value;
				txtValue.ReadOnly = (value != "Registry");
			}
		}

		public string CurrentString
		{
			set { txtValue.Text = value; }
		}

		public string ReturnString
		{
			get { return Result; }
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Result = txtValue.Text;
			// Result is set before DialogResult closes the dialog, so ReturnString holds the text
			// when the caller resumes.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}
}
