/*
 * Wraps the system procedures for one account at a time, with systems keyed by account name and a
 * single MAC-or-IP address string. Each method builds sized parameters from the procedure's input
 * description and runs it through the inherited Database helpers. Writes succeed only on result
 * code 0. The reads, Exists and the counts ignore the code and use the returned set or scalar
 * directly.
 */
using System;
using System.Data;
using RalreTra;
using Procedures = LandaTor.StoredProcedures.Inputs.System;

namespace LandaTor
{
	/// <summary>
	/// Scanned systems in SCAN_System, through the spScan_System_* procedures. A system is found by
	/// its MAC address, or by its IP address when it has no MAC address.
	/// </summary>
	public class SystemRepository : Database
	{
		public SystemRepository()
		{
		}

		/// <summary>
		/// Returns the system rows of one account as the procedure gives them.
		/// </summary>
		public DataSet List(string accountName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.List.Parameters.accountName.Name, Procedures.List.Parameters.accountName.Size, accountName);
			return ExecuteDataSet(out resultCode, out resultText, Procedures.List.Name, parameters);
		}

		public DataSet Read(string accountName, string macOrIpAddress)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			// The DataSet is returned even when the result code reports failure, so callers must
			// check the tables themselves.
			parameters.CreateString(Procedures.Read.Parameters.accountName.Name, Procedures.Read.Parameters.accountName.Size, accountName);
			parameters.CreateString(Procedures.Read.Parameters.macOrIpAddress.Name, Procedures.Read.Parameters.macOrIpAddress.Size, macOrIpAddress);
			return ExecuteDataSet(out resultCode, out resultText, Procedures.Read.Name, parameters);
		}

		public bool Exists(string accountName, string macOrIpAddress)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Exists.Parameters.accountName.Name, Procedures.Exists.Parameters.accountName.Size, accountName);
			parameters.CreateString(Procedures.Exists.Parameters.macOrIpAddress.Name, Procedures.Exists.Parameters.macOrIpAddress.Size, macOrIpAddress);
			// A null scalar converts to 0 and reads as absent; any count above zero, including 2,
			// gives true.
			return Convert.ToInt32(ExecuteScalar(out resultCode, out resultText, Procedures.Exists.Name, parameters)) > 0;
		}

		/// <summary>
		/// Adds the system, or replaces the one with the same MAC (or, without a MAC, IP) address.
		/// </summary>
		public bool Post(string accountName, string macAddress, string iP, string oS, string systemName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Post.Parameters.accountName.Name, Procedures.Post.Parameters.accountName.Size, accountName);
			// Post sends the two addresses separately, while Read, Exists and Delete take one
			// combined address.
			parameters.CreateString(Procedures.Post.Parameters.macAddress.Name, Procedures.Post.Parameters.macAddress.Size, macAddress);
			parameters.CreateString(Procedures.Post.Parameters.iP.Name, Procedures.Post.Parameters.iP.Size, iP);
			parameters.CreateString(Procedures.Post.Parameters.oS.Name, Procedures.Post.Parameters.oS.Size, oS);
			parameters.CreateString(Procedures.Post.Parameters.systemName.Name, Procedures.Post.Parameters.systemName.Size, systemName);
			ExecuteNonQuery(out resultCode, out resultText, Procedures.Post.Name, parameters);
			return resultCode == 0;
		}

		/// <summary>
		/// Deletes every system of the account, with their vulnerabilities.
		/// </summary>
		public bool Delete(string accountName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			// This runs the DeleteAll procedure, so the single-argument overload clears the whole
			// account. The two-argument Delete below removes one system.
			parameters.CreateString(Procedures.DeleteAll.Parameters.accountName.Name, Procedures.DeleteAll.Parameters.accountName.Size, accountName);
			ExecuteNonQuery(out resultCode, out resultText, Procedures.DeleteAll.Name, parameters);
			return resultCode == 0;
		}

		public bool Delete(string accountName, string macOrIpAddress)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Delete.Parameters.accountName.Name, Procedures.Delete.Parameters.accountName.Size, accountName);
			parameters.CreateString(Procedures.Delete.Parameters.macOrIpAddress.Name, Procedures.Delete.Parameters.macOrIpAddress.Size, macOrIpAddress);
			ExecuteNonQuery(out resultCode, out resultText, Procedures.Delete.Name, parameters);
			return resultCode == 0;
		}

		public int Count()
		{
			int resultCode;
			string resultText;

			// CountAll takes no parameters, so this counts systems across every account. The
			// scalar is converted, so a null result counts as 0.
			return Convert.ToInt32(ExecuteScalar(out resultCode, out resultText, Procedures.CountAll.Name));
		}

		public int Count(string accountName)
		{
			SqlParameterBuilder parameters = new SqlParameterBuilder();
			int resultCode;
			string resultText;

			parameters.CreateString(Procedures.Count.Parameters.accountName.Name, Procedures.Count.Parameters.accountName.Size, accountName);
			// The same conversion, applied to one account's systems.
			return Convert.ToInt32(ExecuteScalar(out resultCode, out resultText, Procedures.Count.Name, parameters));
		}
	}
}
