namespace LandaTor
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The console's forms show their messages through these, captioned by the form's title.
	/// </summary>
	public class BaseForm : Form
	{
		public BaseForm()
		{
		}

		protected void ShowMessageBox(string text)
		{
			MessageBox.Show(this, text, this.Text);
		}

		protected void ShowMessageBox(string text, string caption)
		{
			MessageBox.Show(this, text, caption);
		}

		protected DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons)
		{
			return MessageBox.Show(this, text, caption, buttons);
		}
	}
}
