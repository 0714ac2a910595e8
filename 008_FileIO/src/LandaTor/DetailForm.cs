/*
 * A resizable, read-only viewer: the caller sets Detail, which can only be written, and shows the
 * form. The text box fills whatever space the Close button leaves.
 */
namespace LandaTor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Shows the whole text of a grid cell.
	/// </summary>
	public class DetailForm : BaseForm
	{
		private System.Windows.Forms.TextBox textBox;
		private System.Windows.Forms.Button buttonClose;

		public DetailForm()
		{
			this.textBox = new System.Windows.Forms.TextBox();
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox.Multiline = true;
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonClose.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Text = "Close";
			this.AcceptButton = this.buttonClose;
			// Enter and Escape both close the form through the same button.
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(480, 320);
			this.Controls.Add(this.textBox);
			// Docking handles the last-added control first, so the button takes the bottom strip
			// and the text box fills the rest; added in the other order, the text box would cover
			// the button.
			this.Controls.Add(this.buttonClose);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Detail";
		}

		public string Detail
		{
			set {textBox.Text = value;}
		}
	}
}
