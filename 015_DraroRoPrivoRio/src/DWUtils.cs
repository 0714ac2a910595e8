using System;
using System.Data;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Text;

namespace DraroRo.PrivoRio
{
	public class DWUtils
	{
		//wizard retension constants
		
		//html identifiers
			private const string ReportPageReportElement = "KeySelect";
			private const string OtherReportPageReportElement = "SELECTED";
			private const string ReportDetailsReportElement = "ReportList";
			private const string ReportsByCompAgentElement = "AgentID";
			private const string ReportsByGroupGroupElement = "GroupID";
			private const string ReportDetailsCompElement = "KeySelect";
			private const string PackageListPackageElement = "PackageSelect";
			private const string GroupMBPackageElement = "KeySelect";
			private const string PackageListReportElement = "bulletin";
			private const string DeployByPkgTaskElement = "KeySelect";
		
		//page identifier
			private const string ComputersListPageIdentifier = "comp";
			private const string ReportPageListIdentifier = "rep";
			private const string ReportDetailsPageIdentifier = "reportdetails";
			private const string PackageListPageIdentifier = "pkg";
			private const string PackageInfoPageIdentifier = "packagedetail2";
			private const string DeployByPkgPageIdentifier = "packagedetail1";
			private const string ReportsByCompPageIdentifier = "computerdetails2";
			private const string CompPageDeploymentIdentifier = "computerdetails4";
			private const string ReportsByGroupPageIdentifier = "groupdetails2";
			private const string GroupMembersPageIdentifier = "groupdetails4";
			private const string GroupMandatoryPageIdentifier = "groupdetails5";
			private const string GroupPageDeployIdentifier = "grpinfo1";
			

		//session attribute identifiers
			private const string GroupEntrySP = "spUI_LoadTempGroupList";
			private const string ReportEntrySP = "spUI_LoadTempReportList";
			private const string PkgEntrySP = "spUI_LoadTempPackageList";
			private const string AgentEntrySP = "spUI_LoadTempAgentList";

			private const string ReportEntryParamName = "@ReportIDs";
			private const string AgentEntryParamName = "@AgentIDs";
			private const string PkgEntryParamName = "@PackageIDs";
			private const string GroupEntryParamName = "@GroupIDs";

			private const string AgentClearSP = "spUI_ClearTempAgentList";
			private const string GroupClearSP = "spUI_ClearTempGroupList";
			private const string PackageClearSP = "spUI_ClearTempPackageList";
			private const string ReportClearSP = "spUI_ClearTempReportList";
			
        /// <summary>
        /// Largest comma list sent in one procedure call. It is also the VarChar size of that
        /// parameter, which is why lists are cut into chunks no longer than this.
        /// </summary>
        private const int MaxLimit = 8000;
        
        //Help stored procedure
        private const string HelpSP = "sp_Help_GetPage";
        
        /// <summary>
		/// method to get the help file URL from the database
		/// </summary>
		public static string GetHelpURL(string HelpPage, string SqlConnString)
		{
            // Returns the Output column of the first row, or an empty string when no row comes
            // back or any step fails. Errors are published, not thrown. The reader and connection
            // are closed in finally on every path.
            SqlConnection MyConnection = null;
			SqlDataReader MyDataReader = null;
			SqlParameter pageParam;
			string sURL = "";

			try
			{
				pageParam = new SqlParameter("@refURL", System.Data.SqlDbType.VarChar, 255);
				pageParam.Direction = ParameterDirection.Input;
				pageParam.Value = Convert.ToString(HelpPage);

				MyConnection = new SqlConnection(SqlConnString);
				MyConnection.Open();

				MyDataReader = DBHelper.ExecuteDataReader(HelpSP, MyConnection, pageParam);

				if (MyDataReader.Read())
				{
					sURL = MyDataReader["Output"].ToString();
				}
			}
			catch (System.Exception ex)
			{
				Publish.PublishException(ex);
			}
			finally
			{
				if ((MyDataReader != null) && (!MyDataReader.IsClosed))
				{
					MyDataReader.Close();
				}
				if ((MyConnection != null) && (MyConnection.State != ConnectionState.Closed))
				{
					MyConnection.Close();
				}
			}

			return sURL;
		}

		/// <name> SearchForFlaginFlagText</name>
		/// <date> 1/23/2005 </date>
		/// <value>Boolean</value>
		/// <param name="Flag">string</param>
		/// <param name="FlagString">string</param>
		/// <returns>bool</returns>
		public static bool SearchForFlaginFlagText(string Flag, string FlagString)
		{
			// True when Flag is the whole string or touches a space on either side. These are
			// substring tests, so for example "b" is found in "ab c" because "b " occurs there.
			bool bFound = false;

			if (Flag == FlagString)
			{
				bFound = true;
			}
			else if (FlagString.IndexOf(" " + Flag + " ")!=-1)
			{
				bFound = true;
			}
			else if (FlagString.IndexOf(Flag + " ")!=-1)
			{
				bFound = true;
			}
			else if (FlagString.IndexOf(" " + Flag)!=-1)
			{
				bFound = true;
			}
			return bFound;
		}
		
		/// <summary>
		/// This method removes the flag passed on to it from the flag String
		/// </summary>
		/// <name> RemoveFlagFromFlagList</name>
		/// <date> 1/18/2005 </date>
		/// <value>string</value>
		/// <history>
		/// modified method has now been improved. Post Codereview refactoring to handle cases where the
		/// flag is passed without a space in the beginning
		/// </history>
		public static string RemoveFlagFromFlagList(string Flag, string FlagList)
		{
			// Both inputs are trimmed, so the equality test and the positions below ignore outer
			// spaces.
			Flag = Flag.Trim();
			FlagList = FlagList.Trim();

			// case 1 where the flag is the only flag.
			// remove the flag occurrence
			if (Flag == FlagList)
			{
				FlagList = "";
			}
			// There are multiple flags
			//there are 2 cases here
			else
			{
				// A flag found after a space runs up to the next " -", so its value text is
				// removed with it. Example: removing "-b" from "-a 1 -b 2 -c" gives startPos 4 and
				// endPos 9, leaving "-a 1" followed by three spaces and then "-c".
				int startPos = FlagList.IndexOf(" " + Flag);
				if (startPos>-1)
				{
					int endPos = FlagList.IndexOf(" -", startPos + Flag.Length);
					if (endPos>-1)
					{
						FlagList = FlagList.Substring(0, startPos+1) + " " + FlagList.Substring(endPos);
					}
					else
					{
						// With no later flag, the text is cut from the flag onward, keeping the
						// space before it.
						FlagList = FlagList.Substring(0, startPos+1);
					}
				}
				else
				{
					// This case covers a flag at the start of the list. Example: removing "-a"
					// from "-a 1 -b" gives startPos 0 and endPos 4, leaving " -b".
					startPos = FlagList.IndexOf(Flag + " ");
					if (startPos>-1)
					{
						int endPos = FlagList.IndexOf(" -", startPos + Flag.Length);
						if (endPos > -1)
						{
							// When neither search matches, the trimmed list comes back unchanged.
							FlagList = FlagList.Substring(endPos);
						}
						else
						{
							FlagList = "";
						}
					}
				}
			}

			return FlagList;													
		}
		
		/// <summary>
		/// returns the datasetTitle 
		/// </summary>
		public static string GetDSTitle(string ClientID)
		{
			// Names are per client. For example, ClientID " 42" gives "dsDeploy42".
			return "dsDeploy" + ClientID.Trim();
		}

		/// <summary>
		/// gets the User object title based upon the clientid
		/// </summary>
		public static string GetUserTitle(string ClientID)
		{
			return "UserObj" + ClientID.Trim();
		}

		/// <summary>
		/// removes a field from a text string
		/// </summary>
		public static string RemoveFromText(string FieldToDel, string TextField)
		{
			// Fields are space-separated. If the field is not the whole text and no spaced match
			// is found, the text comes back unchanged.
			if (TextField == FieldToDel)
			{
				TextField = "";
			}
			else
			{
				int pos;
				//check for space before and after field
				if (TextField.IndexOf(" " + FieldToDel + " ")!=-1)
				{
					//remove the field and add one space back in
					pos = TextField.IndexOf(FieldToDel + " ");
					TextField = TextField.Substring(0, pos) + TextField.Substring(pos + FieldToDel.Length + 1);
				}
				else if (TextField.IndexOf(FieldToDel + " ")!=-1)
				{
					//field is at the begining of the string so truncate it
					pos = TextField.IndexOf(" " + FieldToDel + " ");
					TextField = TextField.Substring(pos + FieldToDel.Length + 2);
				}
				else if (TextField.IndexOf(" " + FieldToDel)!=-1)
				{
					//field is at the end of the string so truncate it
					pos = TextField.IndexOf(" " + FieldToDel);
					TextField = TextField.Substring(0, pos);
				}
			}
			return TextField;
		}
		/// <summary>
		/// adds a specified field to a text string
		/// </summary>
		public static string AddToText(string FieldToAdd, string TextField)
		{
			// An empty list gets no leading space. Duplicates are not checked, so adding an
			// existing field repeats it.
			if (TextField.Length == 0)
			{
				TextField = FieldToAdd;
			} 
			else 
			{
				TextField = TextField + " " + FieldToAdd;
			}
			return TextField;
		}

		/// <summary>
		/// used to get the proper background color for a row
		/// </summary>
		public static string ReturnRowBackColor(int count)
		{
			//sets the background color of the current row accordingly
			string bgcolor = "";
			// Even counts get the shaded colour and odd counts get white, so rows alternate. A
			// negative odd count gives a remainder of -1 and also gets white.
			if ((count % 2) == 0)
			{
				bgcolor = "#e8e5db";
			} 
			else
			{
				bgcolor = "#FFFFFF";
			}
			return bgcolor;
		}
		
		
		/// <summary>
		/// Called to reset the selected data in the results set
		/// </summary>
		/// <name>ResetSelectedData</name>
		/// <date>2005-08-09T12:53:59-07:00</date>		
		/// <param name="Key">the key rep, pkg, agt, grp</param>
		/// <param name="SQLConnectionString">the sql connection string</param>
		/// <param name="dsMain">the main data set</param>
		public static void ResetSelectedData(string Key, string DeployID, string SQLConnectionString, ref dsDeploy dsMain) 
		{
			string projEntrySP = "";
			StringBuilder sb = new StringBuilder();
			string projTable = "";
			string Tempstr = "";
			string ProjTemp = "";
			int valuePos;
			string EntrySPParam = "";
			string projColumn = "";
			SqlParameter ClientID;
			string projSQL = "";
			// Key is matched without regard to case. Any other value leaves these names empty, so
			// the work below ends in the catch and is only published.
			switch (Key.ToUpper().ToString())
			{
				case "GROUPS":
					projEntrySP = GroupClearSP;
					projTable = "Groups";
					EntrySPParam =  GroupEntrySP;
					projColumn = GroupEntryParamName;
					projSQL = ReportsByGroupGroupElement;
					break;
				case "COMPUTERS":
					projEntrySP = AgentClearSP;
					projTable = "Computers";
					EntrySPParam = AgentEntrySP;
					projColumn = AgentEntryParamName;
					projSQL = ReportsByCompAgentElement;
					break;
				case "PACKAGES":
					projEntrySP = PackageClearSP;
					projTable = "Packages";
					EntrySPParam = PkgEntrySP;
					projColumn = PkgEntryParamName;
					projSQL = "PackageID";
					break;
			}
			try 
			{
				ClientID = new SqlParameter("@ClientID", System.Data.SqlDbType.Int);
				ClientID.Direction = ParameterDirection.Input;
				ClientID.Value = DeployID;
				// The client's temporary list is cleared first, so the entries saved below replace
				// it instead of adding to it.
				DBHelper.ExecuteNonQuery(projEntrySP, SQLConnectionString, ClientID);
				for (int i=0; i<dsMain.Tables[projTable].Rows.Count; i++)
				{
					// Only rows whose Selected is true contribute their projSQL column to the
					// comma list.
					if ((bool)dsMain.Tables[projTable].Rows[i]["Selected"])
					{
						if (sb.Length > 0) sb.Append(",");
						sb.Append(dsMain.Tables[projTable].Rows[i][projSQL].ToString());
					}
				}
				// The list is cut at the last comma at or before MaxLimit, so no ID is split. A
				// list over the limit that has no comma in range is sent whole.
				Tempstr = sb.ToString();
				while (Tempstr.Length > 0) 
				{
					//either trunc the length of the string to the maximum
					if (Tempstr.Length > MaxLimit)
					{
						// Example: with a comma at 7995, characters 0 to 7994 are sent and the
						// rest after the comma is kept for the next pass.
						valuePos = Tempstr.LastIndexOf(",", MaxLimit);
						if (valuePos >= 0) 
						{
							ProjTemp = Tempstr.Substring(0, valuePos);
							Tempstr = Tempstr.Substring(valuePos+1);
						} 
						else 
						{
							ProjTemp = Tempstr;
							Tempstr = "";
						}	
					} 
					else 
					{
						//or just grab the rest of the list.
						ProjTemp = Tempstr;
						Tempstr = "";
					}
					// DeployID must parse as an int. Otherwise this throws and the exception is
					// only published.
					SaveEntryData(EntrySPParam, SQLConnectionString, projColumn, System.Convert.ToInt32(DeployID.ToString()), ProjTemp);
				}
			}
			catch (System.Exception err) 
			{
				Publish.PublishException(err);
			}
		}
		/// <summary>
		/// Called to load an entry page item
		/// </summary>
		public static void LoadEntryData(NameValueCollection RequestObj, string DeployID, string SQLConnectionString)
		{
			// Reads the page name and, for that page, the form fields that carry report, package,
			// agent and group selections. Each non-empty list is then saved to the client's
			// temporary table. An unlisted page saves nothing.
			string PageName;
			string GroupEntryData = "";
			string AgentEntryData = "";
			string ReportEntryData = "";
			string PackageEntryData = "";

			// The name is lower-cased because every page identifier constant is lower case.
			PageName = WebUtils.GetRequestData("page", RequestObj).ToLower();
			switch (PageName)
			{
				case ComputersListPageIdentifier: //comps
					AgentEntryData = WebUtils.GetRequestData(ReportsByCompAgentElement, RequestObj);
					GroupEntryData = WebUtils.GetRequestData(ReportsByGroupGroupElement, RequestObj);
					break;
				case ReportPageListIdentifier: //rep
					ReportEntryData = WebUtils.GetRequestData("KeySelect",RequestObj);
					// This page may post its reports under either field; KeySelect wins when both
					// are present.
					if (ReportEntryData.Length==0)
					{
						ReportEntryData = WebUtils.GetRequestData(OtherReportPageReportElement, RequestObj);
					}
					break; 
				case CompPageDeploymentIdentifier: //comp info
					AgentEntryData = WebUtils.GetRequestData(ReportsByCompAgentElement, RequestObj);
					break; 
				case GroupPageDeployIdentifier: //group info
					GroupEntryData = WebUtils.GetRequestData(ReportsByGroupGroupElement, RequestObj);
					break; 
				case ReportDetailsPageIdentifier: //report details
					ReportEntryData = WebUtils.GetRequestData(ReportDetailsReportElement, RequestObj);
					AgentEntryData = WebUtils.GetRequestData("KeySelect", RequestObj);
					GroupEntryData = WebUtils.GetRequestData(ReportsByGroupGroupElement, RequestObj);
					break;
				case PackageListPageIdentifier: //packages list
					ReportEntryData = WebUtils.GetRequestData(PackageListReportElement, RequestObj);
					PackageEntryData = WebUtils.GetRequestData(PackageListPackageElement, RequestObj);
					break;
				case PackageInfoPageIdentifier: //package info
					PackageEntryData = WebUtils.GetRequestData(PackageListPackageElement, RequestObj);
					break; 
				case DeployByPkgPageIdentifier: //package deploy
					PackageEntryData = WebUtils.GetRequestData(PackageListPackageElement, RequestObj);
					break; 
				case ReportsByCompPageIdentifier: //report by comp
					ReportEntryData = WebUtils.GetRequestData("KeySelect", RequestObj);
					AgentEntryData = WebUtils.GetRequestData(ReportsByCompAgentElement, RequestObj);
					break; 
				case ReportsByGroupPageIdentifier: //report by group
					ReportEntryData = WebUtils.GetRequestData("KeySelect", RequestObj);
					GroupEntryData = WebUtils.GetRequestData(ReportsByGroupGroupElement, RequestObj);
					break; 
				case GroupMembersPageIdentifier: //group member
					AgentEntryData = WebUtils.GetRequestData(ReportsByCompAgentElement, RequestObj);
					GroupEntryData = WebUtils.GetRequestData(ReportsByGroupGroupElement, RequestObj);
					break; 
				case GroupMandatoryPageIdentifier: //group mandatory
					// On this page KeySelect holds either reports or packages. A GUID as the first
					// element means packages.
					ReportEntryData = WebUtils.GetRequestData("KeySelect", RequestObj);
					//if the report data looks like a guid we actauly have package data
					if (WebUtils.IsFirstElementGuid(ReportEntryData))
					{
						PackageEntryData = ReportEntryData;
						ReportEntryData = "";
					}
					GroupEntryData = WebUtils.GetRequestData(ReportsByGroupGroupElement, RequestObj);
					break; 
			}

			// DeployID must parse as an int. A failure in this conversion happens outside
			// SaveEntryData's catch and reaches the caller.
			if (ReportEntryData.Length>0)
			{
				SaveEntryData(ReportEntrySP, SQLConnectionString, ReportEntryParamName, System.Convert.ToInt32(DeployID.ToString()), ReportEntryData);
			}
			if (PackageEntryData.Length>0)
			{
				SaveEntryData(PkgEntrySP, SQLConnectionString, PkgEntryParamName, System.Convert.ToInt32(DeployID.ToString()), PackageEntryData);
			}
			if (AgentEntryData.Length>0)
			{
				SaveEntryData(AgentEntrySP, SQLConnectionString, AgentEntryParamName, System.Convert.ToInt32(DeployID.ToString()), AgentEntryData);
			}
			if (GroupEntryData.Length>0)
			{
				SaveEntryData(GroupEntrySP, SQLConnectionString, GroupEntryParamName, System.Convert.ToInt32(DeployID.ToString()), GroupEntryData);
			}
		}

		/// <summary>
		/// Called to load an deployment entry page item
		/// </summary>
		public static string GetDeploymentEntry(NameValueCollection RequestObj)
		{
			string ReportEntryData = "";

			return ReportEntryData;
		}

		/// <summary>
		/// Called to load an group entry page item
		/// </summary>
		public static string GetGroupEntryData(NameValueCollection RequestObj)
		{
			string PageName;
			string GroupEntryData = "";
			
			PageName = WebUtils.GetRequestData("page", RequestObj).ToLower();
			
			return GroupEntryData;
		}

		/// <summary>
		/// Called to load an agent entry page item
		/// </summary>
		public static string GetAgentEntryData(NameValueCollection RequestObj)
		{
			string PageName;
			string AgentEntryData = "";
			
			PageName = WebUtils.GetRequestData("page", RequestObj).ToLower();
			
			return AgentEntryData;
		}

		/// <summary>
		/// Called to load an report entry page item
		/// </summary>
		public static string GetReportEntryData(NameValueCollection RequestObj)
		{
			string ReportEntryData = "";
			
			return ReportEntryData;
		}

		/// <summary>
		/// Called to load an package entry page item
		/// </summary>
		public static string GetPackageEntryData(NameValueCollection RequestObj)
		{
			string PageName;
			string PackageEntryData = "";
			
			PageName = WebUtils.GetRequestData("page", RequestObj).ToLower();

			return PackageEntryData;
		}
		/// <summary>
		/// Called to sumbit the selected item entries to the database
		/// </summary>	
		public static void SaveEntryData(string SpName, int ConnectionTimeout, int CommandTimeout, string SqlConnectionString, string ParamName, int ClientID, string SelectionList)
		{
			// Spaces become commas, so a space-separated form value reaches the procedure as a
			// comma list. Each chunk of at most MaxLimit characters is one procedure call, and an
			// empty list makes no call. Errors are published, not thrown, so chunks sent before a
			// failure stay saved.
			string EntryList = "";
			string EntrySet = "";
			SqlParameter ClientIDPrm;
			int CommaPos = 0;
			
			try
			{
				//datatype conversion
				SelectionList = SelectionList.Replace(" ",",");
			
				//set the input parameters
				ClientIDPrm = new SqlParameter("@ClientID", System.Data.SqlDbType.Int);
				ClientIDPrm.Direction = ParameterDirection.Input;
				ClientIDPrm.Value = ClientID;
				

				EntryList = SelectionList;
				
				while (EntryList.Length > 0) 
				{
					//either trunc the length of the string to the maximum
					if (EntryList.Length > MaxLimit)
					{
						CommaPos = EntryList.LastIndexOf(",", MaxLimit);
						// A comma at position 0 counts as none, so the whole remainder goes in one
						// call.
						if (CommaPos > 0) 
						{
							EntrySet = EntryList.Substring(0, CommaPos);
							EntryList = EntryList.Substring(CommaPos + 1);
						} 
						else 
						{
							EntrySet = EntryList;
							EntryList = "";
						}	
					} 
					else 
					{
						//or just grab the rest of the list.
						EntrySet = EntryList;
						EntryList = "";
					}

					// The size equals MaxLimit to match the chunk bound above.
					SqlParameter EntryPrm = new SqlParameter(ParamName, System.Data.SqlDbType.VarChar, MaxLimit);
					EntryPrm.Direction = ParameterDirection.Input;
					EntryPrm.Value = EntrySet;
					DBHelper.ExecuteNonQuery(SqlConnectionString, ConnectionTimeout, CommandTimeout, SpName, ClientIDPrm, EntryPrm);
				}
			} 
			catch (System.Exception err) 
			{
				Publish.PublishException(err);
			}
		}

			
		/// <summary>
		/// Called to sumbit the selected item entries to the database
		/// </summary>	
		public static void SaveEntryData(string SpName, string SqlConnectionString, string ParamName, int ClientID, string SelectionList)
		{
			// Same chunking as the overload above, but no connection or command timeouts are
			// passed.
			string EntryList = "";
			string EntrySet = "";
			SqlParameter ClientIDPrm;
			int CommaPos = 0;
			
			try
			{
				//datatype conversion
				SelectionList = SelectionList.Replace(" ",",");
			
				//set the input parameters
				ClientIDPrm = new SqlParameter("@ClientID", System.Data.SqlDbType.Int);
				ClientIDPrm.Direction = ParameterDirection.Input;
				ClientIDPrm.Value = ClientID;
				

				EntryList = SelectionList;
				
				while (EntryList.Length > 0) 
				{
					//either trunc the length of the string to the maximum
					if (EntryList.Length > MaxLimit)
					{
						CommaPos = EntryList.LastIndexOf(",", MaxLimit);
						if (CommaPos > 0) 
						{
							EntrySet = EntryList.Substring(0, CommaPos);
							EntryList = EntryList.Substring(CommaPos + 1);
						} 
						else 
						{
							EntrySet = EntryList;
							EntryList = "";
						}	
					} 
					else 
					{
						//or just grab the rest of the list.
						EntrySet = EntryList;
						EntryList = "";
					}

					SqlParameter EntryPrm = new SqlParameter(ParamName, System.Data.SqlDbType.VarChar, MaxLimit);
					EntryPrm.Direction = ParameterDirection.Input;
					EntryPrm.Value = EntrySet;
					DBHelper.ExecuteNonQuery(SpName, SqlConnectionString, ClientIDPrm, EntryPrm);
				}
			} 
			catch (System.Exception err) 
			{
				Publish.PublishException(err);
			}
		}
	}
}
