/*
 * Wraps the account procedures. Each method builds named, sized parameters from the procedure's
 * input description, runs the procedure through the inherited Database helpers and discards the
 * result text. Writes report success only when the result code is 0, while Read and List hand back
 * the DataSet without looking at the code. Status travels as the enum's integer.
 */
using System;
using System.Data;
using RalreTra;
using Procedures = LandaTor.StoredProcedures.Inputs.Account;

namespace LandaTor
{
	/// <summary>
	/// Scanner accounts in SCAN_Account, through the spScan_Account_* procedures.
	/// </summary>
	public class AccountManager : Database
	{
		/// <summary>
		/// These numbers are what the database stores, Enabled as 0 and Disabled as 1, so
		/// reordering the members changes the meaning of stored rows.
		/// </summary>
		public enum StatusCodes
		{
			Enabled,
			Disabled
		}

		public AccountManager()
		{
		}

		public bool Create(string accountName, StatusCodes status, string displayName)
		{
			// Each call gets a fresh random Guid, so creating the same name twice gives two
			// different identifiers.
			return Create(accountName, status, displayName, Guid.NewGuid());
		}

		public bool Create(string accountName, StatusCodes status, string displayName, Guid uniqueIdentifier)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Create.Parameters.accountName.Name, Procedures.Create.Parameters.accountName.Size, accountName);
			parameters.CreateInt32(Procedures.Create.Parameters.status.Name, (int)status);
			parameters.CreateString(Procedures.Create.Parameters.displayName.Name, Procedures.Create.Parameters.displayName.Size, displayName);
			parameters.CreateGuid(Procedures.Create.Parameters.UniqueIdentifier.Name, uniqueIdentifier);
			ExecuteNonQuery(out resultCode, out resultText, Procedures.Create.Name, parameters);
			return resultCode == 0;
		}

		public DataSet Read(string accountName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Read.Parameters.accountName.Name, Procedures.Read.Parameters.accountName.Size, accountName);
			return ExecuteDataSet(out resultCode, out resultText, Procedures.Read.Name, parameters);
		}

		public bool Update(string oldAccountName, string accountName, StatusCodes status, string displayName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			// The old name finds the row and the new name replaces it; passing the same name twice
			// changes only the status and display name.
			parameters.CreateString(Procedures.Update.Parameters.oldAccountName.Name, Procedures.Update.Parameters.oldAccountName.Size, oldAccountName);
			parameters.CreateString(Procedures.Update.Parameters.accountName.Name, Procedures.Update.Parameters.accountName.Size, accountName);
			parameters.CreateInt32(Procedures.Update.Parameters.status.Name, (int)status);
			parameters.CreateString(Procedures.Update.Parameters.displayName.Name, Procedures.Update.Parameters.displayName.Size, displayName);
			ExecuteNonQuery(out resultCode, out resultText, Procedures.Update.Name, parameters);
			return resultCode == 0;
		}

		public bool Delete(string accountName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Delete.Parameters.accountName.Name, Procedures.Delete.Parameters.accountName.Size, accountName);
			ExecuteNonQuery(out resultCode, out resultText, Procedures.Delete.Name, parameters);
			return resultCode == 0;
		}

		/// <summary>
		/// The procedure returns the account's status, or nothing when there is no such account.
		/// </summary>
		public bool Enabled(string accountName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Enabled.Parameters.accountName.Name, Procedures.Enabled.Parameters.accountName.Size, accountName);
			object status = ExecuteScalar(out resultCode, out resultText, Procedures.Enabled.Name, parameters);
			// A failing call, a missing account and any status other than Enabled all give false.
			// The null test must come first because Convert.ToInt32(null) gives 0, which equals
			// Enabled, so a missing account would otherwise read as enabled.
			return resultCode == 0 && status != null && Convert.ToInt32(status) == (int)StatusCodes.Enabled;
		}

		public DataSet List()
		{
			int resultCode;
			string resultText;

			// This overload sends no parameters.
			return ExecuteDataSet(out resultCode, out resultText, Procedures.List.Name);
		}
	}
}
