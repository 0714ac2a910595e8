/*
 * A fixed-size dialog that loads one account row through AccountManager, shows its name, display
 * name and enabled state, and writes them back. LoadAccount must run before SaveAccount because it
 * stores the name the account was loaded under. The update finds the row by that stored name, so
 * editing the name box renames the account. OK and Cancel close the dialog through their
 * DialogResult, and the caller decides whether to save.
 */
namespace LandaTor
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Edits an account's name, display name and status.
	/// </summary>
	public class AccountForm : BaseForm
	{
		private System.Windows.Forms.Label labelAccountName;
		private System.Windows.Forms.TextBox textBoxAccountName;
		private System.Windows.Forms.Label labelDisplayName;
		private System.Windows.Forms.TextBox textBoxDisplayName;
		private System.Windows.Forms.CheckBox checkBoxEnabled;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Empty until LoadAccount runs; SaveAccount sends it as the old name to find the row.
		/// </summary>
		private string m_AccountName = "";

		public AccountForm()
		{
			this.labelAccountName = new System.Windows.Forms.Label();
			this.textBoxAccountName = new System.Windows.Forms.TextBox();
			this.labelDisplayName = new System.Windows.Forms.Label();
			this.textBoxDisplayName = new System.Windows.Forms.TextBox();
			this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelAccountName.Text = "Account Name:";
			this.labelAccountName.SetBounds(8, 12, 96, 20);
			this.textBoxAccountName.SetBounds(108, 10, 300, 20);
			this.labelDisplayName.Text = "Display Name:";
			this.labelDisplayName.SetBounds(8, 40, 96, 20);
			this.textBoxDisplayName.SetBounds(108, 38, 300, 20);
			this.checkBoxEnabled.Text = "Enabled";
			this.checkBoxEnabled.SetBounds(108, 66, 120, 20);
			this.buttonOK.Text = "OK";
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.SetBounds(252, 96, 75, 23);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.SetBounds(333, 96, 75, 23);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(416, 128);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.labelAccountName, this.textBoxAccountName, this.labelDisplayName, this.textBoxDisplayName, this.checkBoxEnabled, this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Account";
		}

		public bool LoadAccount(string accountName)
		{
			// A new AccountManager is made for each call and disposed when the using block ends.
			using (AccountManager accountManager = new AccountManager())
			{
				// Takes the first row of the first table. For an unknown account there is no row
				// and the indexer throws, so true is the only value ever returned.
				DataRow row = accountManager.Read(accountName).Tables[0].Rows[0];
				m_AccountName = accountName;
				// Columns are taken by position: 2 is the account name, 3 the status and 4 the
				// display name. A result set with its columns in another order breaks these casts.
				textBoxAccountName.Text = (string)row.ItemArray[2];
				// The stored status is compared with the enum's number. Enabled is 0, so a stored
				// 0 ticks the box and any other value clears it.
				checkBoxEnabled.Checked = Convert.ToInt32(row.ItemArray[3]) == (int)AccountManager.StatusCodes.Enabled;
				textBoxDisplayName.Text = (string)row.ItemArray[4];
				return true;
			}
		}

		public bool SaveAccount()
		{
			using (AccountManager accountManager = new AccountManager())
			{
				// Unticked maps to Disabled, which goes to the database as 1.
				AccountManager.StatusCodes status = checkBoxEnabled.Checked ? AccountManager.StatusCodes.Enabled : AccountManager.StatusCodes.Disabled;
				return accountManager.Update(m_AccountName, textBoxAccountName.Text, status, textBoxDisplayName.Text);
			}
		}
	}
}
