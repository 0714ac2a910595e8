/*
 * Loads computer and group lists for a deployment wizard page into a dsDeploy dataset through
 * stored procedures, and looks up this page's help URL once per instance. FillDataSet calls three
 * procedures in order: computer list, computer summary, then group list. Each call gets its own
 * ClientID and ContactID parameters, and a failed step skips the steps after it. After loading,
 * FillDataSet numbers the Computers and Groups rows by position. One connection string, set by the
 * constructor or the write-only setter, serves both GetHelpURL and FillDataSet.
 */
using System;
using System.Data;
using DraroRo.VELVALIO.Common;
using DraroRo.VELVALIO.Utilities;

namespace DraroRo.PrivoRio
{
	///<summary>
	///Computer Select performs Computer/Group selection operations for the Deployment Wizard pages.
	///</summary>
	public class ComputerSelect
	{
		#region Private Fields

		private const string HelpSP = "sp_Help_GetPage";
		private const string SaveSP = "spUI_SavePageInfoForUser";
		/// <summary>
		/// Page key passed to DWUtils.GetHelpURL to find this page's help link.
		/// </summary>
		private const string HelpPage = "DW1";
		private const string DeployPage = "Deployment Wizard";
		private const int PaginationNumber = 1;

		private string HelpURL = "";
		private string SqlConnString = "";

		private string Title = "Computers/Groups Selection";

		private const string ComputersSP = "spDeploy_GetComputerList";
		private const string GroupsSP = "spDeploy_GetComputerGroupList";
		private const string CompParentSP = "spDeploy_GetComputerSummary";

		#endregion

		public ComputerSelect()
		{
		}
		public ComputerSelect(string SqlConnectionString)
		{
			SqlConnString = SqlConnectionString;
		}

		public string PageTitle
		{
			get
			{
				return Title;
			}
		}

		public string SqlConnectionString
		{
			set
			{
				SqlConnString = value;
			}
		}

		/// <summary>
		/// Retrieve the URL for Help from the database
		/// </summary>
		public string GetHelpURL
		{
			get
			{
				// The lookup runs only while HelpURL is still empty, so a found URL is reused, and
				// an empty result is looked up again on the next read.
				if (HelpURL.Length == 0)
				{
					HelpURL = DWUtils.GetHelpURL(HelpPage, SqlConnString);
				}

				return HelpURL;
			}
		}
	
		/// <summary>
		/// Fill the dataset with computers and groups
		/// </summary>
		public bool FillDataSet(ref dsDeploy dsTemp, int ClientID, string ContactID)
		{
			System.Data.DataRow DR = null;
			System.Data.SqlClient.SqlParameter ParamClientID = null;
			System.Data.SqlClient.SqlParameter ParamContactID = null;
			bool retval = false;

			ParamClientID				= new System.Data.SqlClient.SqlParameter("@ClientID", typeof(System.Int32));
			ParamClientID.Value			= ClientID;
			ParamClientID.Direction		= ParameterDirection.Input;

			ParamContactID				= new System.Data.SqlClient.SqlParameter("@ContactID", typeof(System.String));
			ParamContactID.Value		= ContactID;
			ParamContactID.Direction	= ParameterDirection.Input;

			// Fills the Computers table, and its success flag decides whether any later step runs.
			retval = DBHelper.FillDataTableofDsDeploy(ComputersSP, SqlConnString, ref dsTemp, 
								"Computers", ParamClientID, ParamContactID);

			if (retval)
			{
				ParamClientID				= new System.Data.SqlClient.SqlParameter("@ClientID", typeof(System.Int32));
				ParamClientID.Value			= ClientID;
				ParamClientID.Direction		= ParameterDirection.Input;
				
				ParamContactID				= new System.Data.SqlClient.SqlParameter("@ContactID", typeof(System.String));
				ParamContactID.Value		= ContactID;
				ParamContactID.Direction	= ParameterDirection.Input;

				// Summary rows go into CompGroupItems; the computer rows are numbered only if this
				// call also succeeds.
				retval = DBHelper.FillDataTableofDsDeploy(CompParentSP, SqlConnString, ref dsTemp, 
								"CompGroupItems", ParamClientID, ParamContactID);

				if (retval)
				{
					// Overwrites ComputerTable_ID with the row's position, so three rows get 0, 1
					// and 2 whatever the procedure returned.
					for (int i = 0; i < dsTemp.Tables["Computers"].Rows.Count; i++)
					{
						DR = dsTemp.Tables["Computers"].Rows[i];
						DR.BeginEdit();
						DR["ComputerTable_ID"] = i;
						DR.EndEdit();
					}
				}
			}

			// Groups are loaded only when both computer steps succeeded.
			if (retval)
			{
				ParamClientID				= new System.Data.SqlClient.SqlParameter("@ClientID", typeof(System.Int32));
				ParamClientID.Value			= ClientID;
				ParamClientID.Direction		= ParameterDirection.Input;
				
				ParamContactID				= new System.Data.SqlClient.SqlParameter("@ContactID", typeof(System.String));
				ParamContactID.Value		= ContactID;
				ParamContactID.Direction	= ParameterDirection.Input;

				retval = DBHelper.FillDataTableofDsDeploy(GroupsSP, SqlConnString, ref dsTemp, 
								"Groups", ParamClientID, ParamContactID);

				// Numbers group rows from 0 in the same way, but unlike the computer loop this one
				// runs whatever the group load returned.
				for (int i = 0; i < dsTemp.Tables["Groups"].Rows.Count; i++)
				{
					DR = dsTemp.Tables["Groups"].Rows[i];
					DR.BeginEdit();
					DR["GroupTable_ID"] = i;
					DR.EndEdit();
				}
			}

			// True only when all three loads succeeded.
			return retval;
		}
	}
}
