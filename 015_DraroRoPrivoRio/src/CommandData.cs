using System;
using System.Data;
using DraroRo.VELVALIO.Common;
using DraroRo.VELVALIO.Utilities;

namespace DraroRo.PrivoRio
{
	///<summary>
	///CommandData performs Command Deployment operations for the Deployment Wizard pages.
	///</summary>
	public class CommandData
	{
		#region Private Fields

		private const string HelpSP = "sp_Help_GetPage";
		private const string SaveSP = "spUI_SavePageInfoForUser";
		private const string HelpPage = "DW3";
		private const string DeployPage = "Deployment Wizard";

		/// <summary>
		/// An empty string means the help link has not been looked up yet, so the first read of
		/// GetHelpURL fetches it and later reads reuse it.
		/// </summary>
		private string HelpURL = "";
		private string SQLConnString = "";

		/// <summary>
		/// Gets the Command Data Stored Procedure name from Web.Config
		/// </summary>
		private string GetCommandDataSP
		{
			get
			{
				return DraroRo.VELVALIO.Services.WSConfigurationUtils.CurrentReadWriteService.DeployLoadCommandDetailsSQL;
			}
		}
		#endregion

		public CommandData()
		{

		}
		/// <summary>
		/// Every database call in this class uses this string, so the parameterless constructor
		/// leaves them with an empty connection string.
		/// </summary>
		public CommandData(string SqlConnectionString)
		{
			SQLConnString = SqlConnectionString;
		}

		/// <summary>
		/// Retrieve the Help URL from Text file or from the database
		/// </summary>
		public string GetHelpURL
		{
			get
			{
				// If the lookup comes back empty, the next read tries the lookup again.
				if (HelpURL.Length == 0)
				{
					//if help.txt does not exist in the root folder then get the 
					//help file from database otherwise return the URL from help.txt
					if (!DraroRo.VELVALIO.Services.WSConfigurationUtils.CurrentReadWriteService.GetHelpTxt(Globals.HELPTXT_KEY_DWIZARD, ref HelpURL, SQLConnString))
					{
						// This runs only when GetHelpTxt returns false, and it looks up the help
						// link by the DW3 page key.
						HelpURL = DWUtils.GetHelpURL(HelpPage, SQLConnString);
					}
				}

				return HelpURL;
			}
		}

		/// <summary>
		/// Returns the constructed SqlParameter Array object
		/// </summary>
		private System.Data.SqlClient.SqlParameter[] GetSavePageParameterArray()
		{
			System.Data.SqlClient.SqlParameter[] SqlParams	= null;
			System.Data.SqlClient.SqlParameter param		= null;
			
			// The three parameters go into the save procedure in this fixed order: page group,
			// page, then entry number.
			SqlParams = new System.Data.SqlClient.SqlParameter[3];			

			param				= new System.Data.SqlClient.SqlParameter("@SAPPAGE", typeof(System.String));
			param.Value			= DeployPage;
			param.Direction		= ParameterDirection.Input;
			SqlParams[0]		= param;

			param				= new System.Data.SqlClient.SqlParameter("@SPAGE", typeof(System.String));
			param.Value			= GlobalValues.COMMANDTEMPLATE;
			param.Direction		= ParameterDirection.Input;
			SqlParams[1]		= param;

			param				= new System.Data.SqlClient.SqlParameter("@NENTRYNUMBER", typeof(System.Int32));
			param.Value			= GlobalValues.COMMANDTEMPLATEID;
			param.Direction		= ParameterDirection.Input;
			SqlParams[2]		= param;
			
			return SqlParams;
		}

		/// <summary>
		/// Saves the Default page settings.
		/// </summary>
		public bool SaveDefaultPageSettings()
		{
			System.Data.SqlClient.SqlParameter[] SqlParams	= GetSavePageParameterArray();

			// The rows this call returns land in the shared GlobalValues.TempDataTable, which
			// overwrites whatever it held before.
			return DBHelper.FillSimpleDataTable(SaveSP, SQLConnString, ref GlobalValues.TempDataTable, SqlParams);
		}

		/// <summary>
		/// Loads the details of the current command template, GlobalValues.COMMANDTEMPLATEID, into
		/// the Commands table of dsTemp.
		/// </summary>
		public bool FillDataSet(ref dsDeploy dsTemp)
		{
			System.Data.SqlClient.SqlParameter param			= null;
			param				= new System.Data.SqlClient.SqlParameter("@COMMANDTEMPLATEID", typeof(System.Int32));
			param.Value			= GlobalValues.COMMANDTEMPLATEID;
			param.Direction		= ParameterDirection.Input;


			return DBHelper.FillDataTableofDsDeploy(GetCommandDataSP, SQLConnString, ref dsTemp, 
								Globals.COMMANDS_TABLE, param);
		}

	}
}
