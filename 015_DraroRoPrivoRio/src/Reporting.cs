using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Data.SqlTypes;


namespace DraroRo.PrivoRio
{
	/// <summary>
	/// A default DateTime of 1/1/0001 in StartDate or EndDate means the date is unset.
	/// SaveParameterData skips saving that date.
	/// </summary>
	public struct DualDateTime
	{
		public DateTime StartDate;
		public DateTime EndDate;
		public bool UTCFlag;

		public DualDateTime(DateTime StartDateTime, DateTime EndDateTime, bool UTC)
		{
			StartDate = StartDateTime;
			EndDate = EndDateTime;
			UTCFlag = UTC;
		}
	}

	/// <summary>
	/// Stages one client's report selections in per-client temp tables and fetches report lists and
	/// parameters. GetReport runs the procedure chosen by the last GetReportListTitle call.
	/// </summary>
	public class Reporting
	{


		//Master Reporting SP
		private const string GetReportingListSP = "spRPT_GetReportList";
		private const string GetReportParamListSP = "spRPT_GetReportParameters";
        private const string GetPackageListSP = "spRPT_GetPackageList";
        private const string GetComputerListSP = "spRPT_GetComputerList";
        private const string GetGroupListSP = "spRPT_GetGroupList";
        private const string GetVulnerableListSP = "spRPT_GetVulnerabilityList";
        private const string GetDeployListSP = "spRPT_GetDeploymentList";

        //Save SP
        private const string SavePackageListSP = "spUI_LoadTempPackageList";
        private const string SaveGroupListSP = "spUI_LoadTempGroupList";
        private const string SaveCompListSP = "spUI_LoadTempAgentList";
        private const string SaveVulnListSP = "spUI_LoadTempReportList";
        private const string SaveParamItemSP = "spUI_LoadTempParameterList";
        private const string SaveParamDateSP = "spUI_LoadTempDateParameterList";
        private const string SaveDeployListSP = "spUI_LoadTempDeploymentList";


        //Clear this user's temp list
        private const string ClearPackageListSP = "spUI_ClearTempPackageList";
        private const string ClearGroupListSP = "spUI_ClearTempGroupList";
        private const string ClearCompListSP = "spUI_ClearTempAgentList";
        private const string ClearVulnListSP = "spUI_ClearTempReportList";
        private const string ClearDeployListSP = "spUI_ClearTempDeploymentList";
        private const string ClearParamItemSP = "spUI_ClearTempParameterList";

        //Reports
        private const string ReportPkgCompSP = "spRPT_PackageComplianceDetail";

		private const string SavePackageParamName = "@PackageIDs";
		private const string SaveCompParamName = "@AgentIDs";
		private const string SaveGroupParamName = "@GroupIDs";
		private const string SaveVulnParamName = "@ReportIDs";
		private const string SaveDeployParamName = "@DeploymentIDs";

        /// <summary>
        /// Stays empty until GetReportListTitle succeeds. GetReport then has no procedure name to
        /// run.
        /// </summary>
        private string ReportListSP = "";		

		private const string DefaultTitleImage = "/images/icons/application_reports.jpg";

		private string DBConnString = "";
		/// <summary>
		/// Upper length for each CSV chunk sent to a save procedure. SaveCSVListToDB splits longer
		/// lists at a comma.
		/// </summary>
		private int MaxSqlStringLimit = 7500;

		private int ConnectionTimeout = 15;
		private int CommandTimeout = 30;

		public Reporting(string ConnectionString)
		{
			DBConnString = ConnectionString;
			ConnectionTimeout = 15;
			CommandTimeout = 30;
		}

		public Reporting(string ConnectionString, int ConnTimeout, int CmdTimeout)
		{
			DBConnString = ConnectionString;
			ConnectionTimeout = ConnTimeout;
			CommandTimeout = CmdTimeout;
		}

		#region Public Methods
		/// <summary>
		/// A non-numeric ClientID is logged and treated as 0, and the report still runs. Returns
		/// null if the procedure fails.
		/// </summary>
		public DataTable GetReport(int ReportID, string ClientID, string ContactID)
		{
			DataTable  dt = null;
			string strSP = "";
			int intClientId = 0;

			strSP = ReportListSP;


			if (ClientID.Length > 0)
			{
				try
				{
					// A bad format raises FormatException, not InvalidCastException, so that error
					// reaches the general catch below.
					intClientId = Convert.ToInt32(ClientID);
				}
				/*********************************************************/
				/* SPECIAL NOTE:  There are special cond. that require   */
				/* that 'convert.toint32' must be put into a try/catch   */
				/* in order for it to throw an err.  Otherwise, is       */
				/* throws out of the DLL method and is NOT caught by     */
				/* the following catches in this block.			     */
				/*********************************************************/
				catch (InvalidCastException)
				{
					Publish.PublishMessage("Unable to save the parameters.  Invalid ClientID.",
						"ERR", "PLUS Application Reporting");
				}
				catch(Exception e)
				{
					Publish.PublishException(e, "PLUS Application Reporting");
				}
			}
		
			try 
			{
				// Create parameters for the SP. (ClientID and ContactID)  
				SqlParameter[] CommandParam = new SqlParameter[2];
				CommandParam[0] = DBHelper.GetIntInputParameter("@ClientID", intClientId);
				CommandParam[1] = DBHelper.GetUnicodeStringInputParameter("@ContactID", ContactID);

				dt = DBHelper.ExecuteDataTable( strSP, DBConnString ,ConnectionTimeout,CommandTimeout, CommandParam);

			}
			catch (Exception e)
			{
				StringBuilder sb = new StringBuilder();	
				sb.Append("Unable to generate report: ");
				sb.Append(strSP);
				sb.Append("\r\n");
				sb.Append(e.Message.ToString() );
				Publish.PublishMessage(sb.ToString(),"ERR","PLUS Application Reporting");
			}
						
			return dt;
		}

		/// <summary>
		/// Sends the CSV in chunks of up to MaxSqlStringLimit characters. For example, with a limit
		/// of 7500 and a 10000-character list, the first chunk ends at the last comma at or before
		/// index 7500, and the rest is sent in the next call. Stops at the first failed chunk and
		/// returns false. An empty list returns true without any call. CSVList must not be null.
		/// </summary>
		public bool SaveCSVListToDB(string CSVList, string SqlSP, string ParamName, int ClientID)
		{
			bool b = true;
			string strCSV;
			int delimIndex;
		
			if (CSVList.Length > 0)
			{
				while (CSVList.Length > 0 && b != false)
				{
					if (CSVList.Length > MaxSqlStringLimit)
					{
						// The comma is dropped, so no chunk starts or ends with a delimiter. A
						// list longer than the limit with no comma in range is sent whole, over
						// the limit.
						delimIndex = CSVList.LastIndexOf(",",MaxSqlStringLimit);
						if (delimIndex == -1)
						{
							strCSV = CSVList;
							CSVList = "";
						}
						else
						{
							strCSV = CSVList.Substring(0, delimIndex);
							CSVList = CSVList.Substring(delimIndex+1);
						}
					}
					else
					{
						strCSV = CSVList;
						CSVList = "";
					}
					
					try 
					{
						DWUtils.SaveEntryData(SqlSP, ConnectionTimeout , CommandTimeout, DBConnString, ParamName, ClientID, strCSV);
					}
					catch (Exception e)
					{
						Publish.PublishException(e, "PLUS Application Reporting");
						b = false;
					}
				}			
			}

			return b;
		}

		/// <summary>
		/// Clears and then rebuilds this client's temp tables in a fixed order: parameters,
		/// packages, groups, computers, vulnerabilities, deployments, dates, and the UTC flag. The
		/// first failed CSV save skips every later step, and the result reports that failure.
		/// Failed date or UTC saves are only logged.
		/// </summary>
		public bool SaveParameterData(string PackageCSV, string GroupsCSV, string ComputersCSV,
			string VulnerableCSV, string DeployCSV, DualDateTime DateTimeObj, string ClientID, string ContactID)
		{
			int intClientID = 0;
			bool sqlSaveSuccess = false;
			
			if (ClientID.Length > 0)
			{
				try
				{
					intClientID = Convert.ToInt32(ClientID);
				}
				catch (InvalidCastException)
				{
					Publish.PublishMessage("Unable to save the parameters.  Invalid ClientID.",
                        "ERR", "PLUS Application Reporting");
				}
				catch(Exception e)
				{
					Publish.PublishException(e, "PLUS Application Reporting");
				}
			}

			//Clear Parameter List
			DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout, CommandTimeout, ClearParamItemSP, 
				DBHelper.GetIntInputParameter("@ClientID", intClientID) );

			//Clear Package List
			DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout, CommandTimeout, ClearPackageListSP, 
				DBHelper.GetIntInputParameter("@ClientID", intClientID) );
				
			//Save Packages
			sqlSaveSuccess = SaveCSVListToDB(PackageCSV, SavePackageListSP, SavePackageParamName, intClientID);

			//Clear and save Groups
			if (sqlSaveSuccess)
			{
				DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout, CommandTimeout, ClearGroupListSP, 
					DBHelper.GetIntInputParameter("@ClientID", intClientID) );
				sqlSaveSuccess = SaveCSVListToDB(GroupsCSV, SaveGroupListSP, SaveGroupParamName, intClientID);
			}

			//Clear and save Computers
			if (sqlSaveSuccess)
			{
				DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout, CommandTimeout, ClearCompListSP, 
					DBHelper.GetIntInputParameter("@ClientID", intClientID) );
				sqlSaveSuccess = SaveCSVListToDB(ComputersCSV, SaveCompListSP, SaveCompParamName, intClientID);
			}

			//Clear and save Vulnerable
			if (sqlSaveSuccess)
			{
				DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout, CommandTimeout, ClearVulnListSP, 
					DBHelper.GetIntInputParameter("@ClientID", intClientID) );
				sqlSaveSuccess = SaveCSVListToDB(VulnerableCSV, SaveVulnListSP, SaveVulnParamName, intClientID);
			}

            //Clear and save Deployments
            if (sqlSaveSuccess)
            {
                DBHelper.ExecuteNonQuery(DBConnString, ConnectionTimeout, CommandTimeout, ClearDeployListSP,
                    DBHelper.GetIntInputParameter("@ClientID", intClientID));
                sqlSaveSuccess = SaveCSVListToDB(DeployCSV, SaveDeployListSP, SaveDeployParamName, intClientID);
            }

			//Save StartDate
			if (DateTimeObj.StartDate != DateTime.MinValue)
			{
				if (sqlSaveSuccess)
				{
					try
					{
						// Save the start date parameter so it can be used for various report purposes.
						DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout, 
							CommandTimeout, SaveParamDateSP, 
							DBHelper.GetIntInputParameter("@ClientID", intClientID),
							DBHelper.GetStringInputParameter("@ParameterType", "StartDate"),
							DBHelper.GetDateTimeInputParameter("@ParameterValue", DateTimeObj.StartDate )
						);
					}
					catch (Exception e)
					{
						StringBuilder sb = new StringBuilder ();	
						sb.Append("Unable to save parameter: StartDate:");
						sb.Append(DateTimeObj.StartDate.ToString());
						sb.Append("\r\n");
						sb.Append(e.Message.ToString() );
						Publish.PublishMessage(sb.ToString(),"ERR","PLUS Application Reporting");
					}
				}	
			}

			//Save EndDate
			if (DateTimeObj.EndDate != DateTime.MinValue)
			{
				if (sqlSaveSuccess)
				{
					try
					{
						// Save the end date parameter so it can be used for various report purposes.
						DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout, 
							CommandTimeout, SaveParamDateSP, 
							DBHelper.GetIntInputParameter("@ClientID", intClientID),
							DBHelper.GetStringInputParameter("@ParameterType", "EndDate"),
							DBHelper.GetDateTimeInputParameter("@ParameterValue", DateTimeObj.EndDate )
							);
					}
					catch (Exception e)
					{
						StringBuilder sb = new StringBuilder ();	
						sb.Append("Unable to save parameter: EndDate:");
						sb.Append(DateTimeObj.EndDate.ToString());
						sb.Append("\r\n");
						sb.Append(e.Message.ToString() );
						Publish.PublishMessage(sb.ToString(),"ERR","PLUS Application Reporting");
					}
				}	
			}

			//Save UTCFlag
			if (sqlSaveSuccess)
			{
				try
				{
					// Save the UTC flag parameter so it can be used for various report purposes.
					DBHelper.ExecuteNonQuery( DBConnString, ConnectionTimeout,
						CommandTimeout, SaveParamItemSP, 
						DBHelper.GetIntInputParameter("@ClientID", intClientID),
						DBHelper.GetStringInputParameter("@ParameterType", "UTCFlag"),
						DBHelper.GetUnicodeStringInputParameter("@ParameterValue", DateTimeObj.UTCFlag.ToString())
						);
				}
				catch (Exception e)
				{
					StringBuilder sb = new StringBuilder ();	
					sb.Append("Unable to save parameter: UTCFlag:");
					sb.Append(DateTimeObj.UTCFlag.ToString());
					sb.Append("\r\n");
					sb.Append(e.Message.ToString() );
					Publish.PublishMessage(sb.ToString(),"ERR","PLUS Application Reporting");
				}
			}
			
			return sqlSaveSuccess;
		}

        /// <summary>
        /// Provide a list of deployments based on some search criteria. 
        /// ie search criteria is LIKE ... '%searchcriteria%  ... '
        /// </summary>
        /// <param name="SearchCritiera">Search criteria. Wild cards not allowed.</param>
        /// <param name="ContactID">User</param>
        /// <returns></returns>
        public DataTable GetDeploymentsList(string SearchCritiera, string ContactID)
        {
            DataTable dt = new DataTable("Deployments");
            bool IsEmpty = false;

            //Get the deploylist...
            dt = DBHelper.ExecuteDataTable(GetDeployListSP, DBConnString, ConnectionTimeout, CommandTimeout,
                DBHelper.GetUnicodeStringInputParameter("@ContactID", ContactID),
                DBHelper.GetUnicodeStringInputParameter("@Search", SearchCritiera));
            
            //Create the row ID and selection columns
            DataColumn dcCurRowID = new DataColumn("RowID", System.Type.GetType("System.Int32"));
            DataColumn dcCurRowSelect = new DataColumn("Selected", System.Type.GetType("System.Boolean"));

            //Add the new columns
            dt.Columns.Add(dcCurRowID);
            dt.Columns.Add(dcCurRowSelect);

            //For each dt row found earlier...
            for (int i = 0; i < dt.Rows.Count && IsEmpty == false; i++)
            {
                dt.Rows[i].BeginEdit();
                dt.Rows[i]["RowID"] = i;
                dt.Rows[i]["Selected"] = false;

                dt.Rows[i].EndEdit();
            }

            //Return the finished dt
            return dt;
        }

        /// <summary>
        ///  Provide a list of vulnerable based on some search criteria. 
        /// ie search criteria is LIKE ... '%searchcriteria%  ... '
        /// </summary>
        /// <param name="SearchCritiera">Search Criteria</param>
        /// <param name="ContactID">User</param>
        /// <returns></returns>
        public DataTable GetVulnerabilityList(string SearchCritiera, string ContactID)
        {
            DataTable dt = new DataTable("Vulnerabilities");
            bool IsEmpty = false;


            //Get the vulnerability list...
            dt = DBHelper.ExecuteDataTable(GetVulnerableListSP, DBConnString, ConnectionTimeout, CommandTimeout,
                DBHelper.GetUnicodeStringInputParameter("@ContactID", ContactID),
                DBHelper.GetUnicodeStringInputParameter("@Search", SearchCritiera));


            //Create the row ID and selection columns
            DataColumn dcCurRowID = new DataColumn("RowID", System.Type.GetType("System.Int32"));
            DataColumn dcCurRowSelect = new DataColumn("Selected", System.Type.GetType("System.Boolean"));

            //Add the new columns
            dt.Columns.Add(dcCurRowID);
            dt.Columns.Add(dcCurRowSelect);

            //For each dt row found earlier...
            for (int i = 0; i < dt.Rows.Count && IsEmpty == false; i++)
            {
                dt.Rows[i].BeginEdit();
                dt.Rows[i]["RowID"] = i;
                dt.Rows[i]["Selected"] = false;

                dt.Rows[i].EndEdit();
            }

            //Return the finished dt
            return dt;
        }

        /// <summary>
        ///  Provide a list of groups based on some search criteria. 
        /// ie search criteria is LIKE ... '%searchcriteria%  ... '
        /// </summary>
        /// <param name="SearchCritiera">Search Criteria</param>
        /// <param name="ContactID">User</param>
        /// <returns></returns>
        public DataTable GetGroupList(string SearchCritiera, string ContactID)
        {
            DataTable dt = new DataTable("Groups");
            bool IsEmpty = false;

            
            //Get the group list...
            dt = DBHelper.ExecuteDataTable(GetGroupListSP, DBConnString, ConnectionTimeout, CommandTimeout,
                DBHelper.GetUnicodeStringInputParameter("@ContactID", ContactID),
                DBHelper.GetUnicodeStringInputParameter("@Search", SearchCritiera));

            //Create the row ID and selection columns
            DataColumn dcCurRowID = new DataColumn("RowID", System.Type.GetType("System.Int32"));
            DataColumn dcCurRowSelect = new DataColumn("Selected", System.Type.GetType("System.Boolean"));
    
            //Add the new columns
            dt.Columns.Add(dcCurRowID);
            dt.Columns.Add(dcCurRowSelect);

            //For each dt row found earlier...
            for (int i = 0; i < dt.Rows.Count && IsEmpty == false; i++)
            {
                dt.Rows[i].BeginEdit();
                dt.Rows[i]["RowID"] = i;
                dt.Rows[i]["Selected"] = false;

                dt.Rows[i].EndEdit();
            }

            //Return the finished dt
            return dt;
        }

        /// <summary>
        ///  Provide a list of computers based on some search criteria. 
        /// ie search criteria is LIKE ... '%searchcriteria%  ... '
        /// </summary>
        /// <param name="SearchCriteria">Search criteria to match.</param>
        /// <param name="ContactID"></param>
        /// <returns>DataTable of list</returns>
        public DataTable GetComputerList(string SearchCriteria, string ContactID)
        {
            DataTable dt = new DataTable("Computers");
            bool IsEmpty = false;

            //Get the computer list...
            dt = DBHelper.ExecuteDataTable(GetComputerListSP, DBConnString, ConnectionTimeout, CommandTimeout,
                DBHelper.GetUnicodeStringInputParameter("@ContactID", ContactID),
                DBHelper.GetUnicodeStringInputParameter("@Search", SearchCriteria));
             
            //Create the row ID and selection columns
            DataColumn dcCurRowID = new DataColumn("RowID", System.Type.GetType("System.Int32"));
            DataColumn dcCurRowSelect = new DataColumn("Selected", System.Type.GetType("System.Boolean"));

            //Add the new columns
            dt.Columns.Add(dcCurRowID);
            dt.Columns.Add(dcCurRowSelect);

            //For each dt row found earlier...
            for (int i = 0; i < dt.Rows.Count && IsEmpty == false; i++)
            {
                dt.Rows[i].BeginEdit();
                dt.Rows[i]["RowID"] = i;
                dt.Rows[i]["Selected"] = false;

                dt.Rows[i].EndEdit();
            }

            //Return the finished dt
            return dt;
        }

        /// <summary>
        /// Provide a list of packages based on some search criteria. 
        /// ie search criteria is LIKE ... '%searchcritera%  ... '
        /// </summary>
        /// <param name="SearchCriteria">Search criteria only item not allowed is wild card</param>
        /// <param name="ContactID">User</param>
        /// <returns></returns>
        public DataTable GetPackageList(string SearchCriteria, string ContactID)

        {
            DataTable dt = new DataTable("Packages");
            bool IsEmpty = false;

            //Get the packagelist...
            dt = DBHelper.ExecuteDataTable( GetPackageListSP, DBConnString, ConnectionTimeout, CommandTimeout, 
                DBHelper.GetUnicodeStringInputParameter("@ContactID", ContactID),
                DBHelper.GetUnicodeStringInputParameter("@Search", SearchCriteria) );

            //Create the row ID and selection columns
            DataColumn dcCurRowID = new DataColumn("RowID", System.Type.GetType("System.Int32"));
            DataColumn dcCurRowSelect = new DataColumn("Selected", System.Type.GetType("System.Boolean"));
          
            //Add the new columns
            dt.Columns.Add(dcCurRowID);
            dt.Columns.Add(dcCurRowSelect);

            //For each dt row found earlier...
            for (int i=0; i < dt.Rows.Count && IsEmpty == false; i++) 
            {
             
                dt.Rows[i].BeginEdit();
                dt.Rows[i]["RowID"] = i;
                dt.Rows[i]["Selected"] = false;

                dt.Rows[i].EndEdit();
            } //end packageList


            //Return the finished dt
            return dt;
        }

        /// <summary>
        /// Gets the name of the report title based on the Report_ID.  Also
        /// sets the reporting list SP.
        /// </summary>
        /// <param name="Report_ID">Report ID</param>
        /// <param name="LanguageID">Language ID</param>
        /// <returns></returns>
        public string GetReportListTitle(int Report_ID, int LanguageID)
		{
			DataTable dt = null;
			string strTitle = "";

			try
			{			
				dt = GetReportList(LanguageID, Report_ID.ToString());
			
				// An empty result throws here and the title stays empty. The catch block logs the
				// failure and clears the procedure that GetReport runs.
				strTitle = dt.Rows[0]["Title"].ToString();
				// Side effect: sets the procedure that GetReport runs.
				ReportListSP = dt.Rows[0]["ProcedureName"].ToString();
			}
			catch (Exception ee)
			{
				StringBuilder sb = new StringBuilder ();
				sb.Append("Unable to get the report title and stored procedure.");
				sb.Append("\r\n");
				sb.Append("Report ID:");
				sb.Append(Report_ID.ToString());	
				sb.Append("\r\n");
				sb.Append("SP:");
				sb.Append(ReportListSP);
				sb.Append("\r\n");
				sb.Append(ee.Message.ToString() );
				Publish.PublishMessage(sb.ToString(),"ERR","PLUS Application Reporting");
				ReportListSP = "";
				
			}
			return strTitle;
		}
	

		public DataTable GetReportParameterList(int Report_ID)
		{
			DataTable dt = null;
			
			try
			{
				dt = DBHelper.ExecuteDataTable(GetReportParamListSP, DBConnString, ConnectionTimeout, CommandTimeout, 
					DBHelper.GetIntInputParameter("@Report_ID", Report_ID)	
				);
			}
			catch (Exception ex)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Unable to get the report parameter list.");
				sb.Append("\r\n");
				sb.Append("Report ID:");
				sb.Append(Report_ID.ToString());	
				sb.Append("\r\n");
				sb.Append("SP:");
				sb.Append(GetReportParamListSP);
				sb.Append("\r\n");
				sb.Append(ex.Message.ToString() );
			}
			// Returns null when the query fails. The error text is built but not logged.
			return dt;
		}


		/// <summary>
		/// ReportID is sent as a string parameter, so callers pass the ID as text.
		/// </summary>
		public DataTable GetReportList(int LanguageID, object ReportID)
		{
			DataTable dt = null;

			try
			{
				dt = DBHelper.ExecuteDataTable(GetReportingListSP, DBConnString, ConnectionTimeout, CommandTimeout,
					DBHelper.GetIntInputParameter("@LanguageID", LanguageID),
					DBHelper.GetStringInputParameter("@Report_ID", ReportID)
				);
			}
			catch (Exception ex)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Unable to get the report list.");
				sb.Append("\r\n");
				sb.Append("Language ID:");
				sb.Append(LanguageID.ToString());	
				sb.Append("\r\n");
				sb.Append("SP:");
				sb.Append(GetReportingListSP);
				sb.Append("\r\n");
				sb.Append(ex.Message.ToString() );
				sb.Append("\r\n");
				
			}
			return dt;
		}



        #endregion

        /// <summary>
        /// Clear everything in the temp tables for this user...
        /// </summary>
        public void ClearTemp(int SelClientID)
        {

            DBHelper.ExecuteNonQuery(ClearParamItemSP, DBConnString, DBHelper.GetIntInputParameter("@ClientID", SelClientID));							
            DBHelper.ExecuteNonQuery(ClearPackageListSP, DBConnString, DBHelper.GetIntInputParameter("@ClientID", SelClientID));
            DBHelper.ExecuteNonQuery(ClearGroupListSP, DBConnString, DBHelper.GetIntInputParameter("@ClientID", SelClientID));
            DBHelper.ExecuteNonQuery(ClearCompListSP, DBConnString, DBHelper.GetIntInputParameter("@ClientID", SelClientID));
            DBHelper.ExecuteNonQuery(ClearVulnListSP, DBConnString, DBHelper.GetIntInputParameter("@ClientID", SelClientID));
            DBHelper.ExecuteNonQuery(ClearDeployListSP, DBConnString, DBHelper.GetIntInputParameter("@ClientID", SelClientID));

        }

		/// <summary>
		/// Always the same fixed image path, regardless of the report.
		/// </summary>
		public string TitleImage
		{
			get
			{
				return DefaultTitleImage;
			}
		}

		public int ConnTimeout
		{
			get { return ConnectionTimeout; }
			set { ConnectionTimeout =  value; }
		}
		public int CmdTimeout
		{
			get { return  CommandTimeout; }
			set { CommandTimeout =  value; }
		}


	}

}
