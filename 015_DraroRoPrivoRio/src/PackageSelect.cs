/*
 * Prepares and saves software package deployments for a web wizard. It loads package, summary and
 * flag tables into a dsDeploy dataset and splits each package's raw flag string into displayed,
 * selectable and custom flags. It then orders the selected packages so chained ones come first,
 * picks reboot icons for them, and sends the result to stored procedures. The dataset passed by
 * ref is the shared state: its Packages, FlagData, DeployData, ScheduleData and NotificationData
 * tables are read and edited in place. FillDataSet and FillFlagData must run before ParseFlagData,
 * which reads both Packages and FlagData. EditDeployments works the other way, copying a stored
 * deployment back into the single-row tables.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using DraroRo.VELVALIO;

namespace DraroRo.PrivoRio
{
	public class PackageSelect
	{
		private const string SaveSP			= "spUI_SavePageInfoForUser";
		private const string HelpPage		= "DW2";
		private const string DeployPage		= "Deployment Wizard";
		private const int PaginationNumber	= 1;

		private const string SummarySP		= "spDeploy_GetPackageSummary";
		private const string PackagesSP		= "spDeploy_GetPackageList";
		private const string PackageResultsSP = "spDeploy_GetPackageReportResults";
		private const string CachePackageSP	= "sp_Packages_RefreshCache";
		private const string ReplRunningSP	= "sp_Subscription_GetStatus";
		private const string FlagDataSP		= "spDeploy_DeploymentFlagDetail";
		private const string SaveDeploySP	= "spDeploy_DeployPackage"; 
		private const string EditDeploySP	= "spDeploy_EditDeployment";
		private const string IsManualSP		= "sp_Packages_IsManual";

		/// <summary>
		/// Cache for the help link, filled on the first read of GetHelpURL.
		/// </summary>
		private string HelpURL				= "";
		/// <summary>
		/// Empty unless the string-taking constructor is used; the database calls in this class all
		/// pass this value.
		/// </summary>
		private string SqlConnString		= "";
		private string Title					= "Packages Selection";

		/// <summary>
		/// Leaves SqlConnString empty, so only members that do not reach the database are usable on
		/// such an instance.
		/// </summary>
		public PackageSelect()
		{
		}

		public PackageSelect( string SqlConnectionString )
		{
			SqlConnString = SqlConnectionString;
		}

		public string PageTitle 
		{
			get { return Title;
			}
		}
	
		/// <summary>
		/// Looks up the link for page key HelpPage once and caches it. An empty lookup result
		/// leaves the cache empty, so the lookup repeats on the next read.
		/// </summary>
		public string GetHelpURL 
		{
			get 
			{
				if ( HelpURL.Length == 0 ) 
				{
					HelpURL = DWUtils.GetHelpURL( HelpPage, SqlConnString );
				}

				return HelpURL;
			}
		}


		/// <summary>
		/// Scans the view in its current order and returns the Order_Number of the first row whose
		/// SelectedFlags lack "-c", the first package past the chained group. Callers in this class
		/// pass views sorted by Order_Number, so the result is a position. Example: rows 1 and 2
		/// chained and row 3 not gives 3; all three chained gives 4.
		/// </summary>
		public int GetFirstOrderableNumber( ref DataView dvFirst )
		{
			int FirstOrderableNumber = 1;
			bool IsFound = false;

			for( int k = 0; k < dvFirst.Count && !IsFound; k++ )
			{
				if ( !DWUtils.SearchForFlaginFlagText( "-c", dvFirst[k]["SelectedFlags"].ToString() ) )
				{
					// The cast needs an int in Order_Number, so callers number every selected row
					// before calling this.
					FirstOrderableNumber = (int) dvFirst[k]["Order_Number"];
					IsFound = true;
				}
			}

			if (!IsFound)
			{
				// Reached when every row carries -c, or when the view is empty, which yields 1.
				FirstOrderableNumber = dvFirst.Count + 1;
			}

			return FirstOrderableNumber;
		}

		/// <summary>
		/// Returns the Order_Number of the last row in view order, which is the highest number for
		/// a view sorted ascending by Order_Number. Needs at least one row, because an empty view
		/// makes the index -1.
		/// </summary>
		public int GetLastOrderableNumber( ref DataView dvLast )
		{
			int LastOrderableNumber = 1;


			LastOrderableNumber = (int) dvLast[dvLast.Count - 1]["Order_Number"];

			return LastOrderableNumber;
		}

		public bool CachePackage( string PackageList )
		{
			SqlParameter parm1 = null; 
			SqlParameter parm2 = null; 
			bool rVal = true;

			try
			{
				parm1 = GetStringInputParameter( "@packageList", 4000, PackageList );
				parm2 = GetIntInputParameter( "@deleteFile", 0 );

				DBHelper.ExecuteNonQuery( CachePackageSP, SqlConnString, parm1, parm2 );
			}
			catch (Exception ex)
			{
				rVal = false;
				Publish.PublishException(ex);
			}

			return rVal;
		}

		/// <summary>
		/// Opens its own connection and reads all rows of the subscription status procedure. Any
		/// row whose SubAgentStatus is exactly "Running" makes the result true. On an exception the
		/// error is published and the value found so far is returned. The finally block closes the
		/// reader before its connection.
		/// </summary>
		public bool ReplicationIsRunning()
		{
			SqlConnection cn = null;
			SqlDataReader dr = null;
			bool retVal = false;

			try
			{
				cn = new SqlConnection( this.SqlConnString );
				cn.Open();

				dr = DBHelper.ExecuteDataReader(ReplRunningSP, cn);
				while(dr.Read()) 
				{
					if (dr["SubAgentStatus"].ToString() == "Running")
					{
						retVal = true;
					}
				}
			}
			catch ( Exception e )
			{
				Publish.PublishException(e);
			}       
			finally
			{
				if (dr != null) 
				{ 
					if (!dr.IsClosed) 
					{
						dr.Close(); 
					}
				}
				
				if (cn != null)
				{
					if ( cn.State != ConnectionState.Closed)
					{
						cn.Close();
					}
				}
			}


			return retVal;

		}
		/// <summary>
		/// Builds one deployment for the Packages row at PackageTableID, using the first row of
		/// DeployData, ScheduleData and NotificationData, then runs the deploy procedure. Text
		/// fields are cut to fixed maximum lengths and Y/N fields to one character before they
		/// become parameters. On success GoodCount, BadCount and TaskID receive the first result
		/// row and true is returned; a null table returns false. Only the parameter building and
		/// the procedure call sit inside the try, so errors while preparing the text fields reach
		/// the caller.
		/// </summary>
		public bool SaveDeployments( ref dsDeploy dsTemp, ref UserProfile UserObj, ref int GoodCount, ref int BadCount, ref string TaskID, int PackageTableID)
		{
			DataTable dt = null;
			bool rVal = false;
			// Depends on the user's StartPage: 0 when that name contains "pkg" or "package", 1
			// otherwise.
			int UseReportResults = GetReportFlag ( UserObj.StartPage );
			// PackageTableID indexes Packages.Rows directly, so it must be the table index stored
			// by FillDataSet, not a view position.
			string PackageName = dsTemp.Tables["Packages"].Rows[ PackageTableID ]["PackageName"].ToString();

			//	Task_Name (deploymentPrefix)
			string TaskName = dsTemp.Tables["DeployData"].Rows[0]["DeploymentPrefix"].ToString();
			// The prefix may hold the literal "{Package Name}". For example, "Patch {Package
			// Name}" with package "Foo" gives "Patch Foo", and the 255 cap below applies after
			// this replacement.
			TaskName = TaskName.Replace( "{Package Name}", PackageName );
			if ( TaskName.Length > 255 )
			{
				TaskName = TaskName.Substring( 0, 255 );
			}

			//	Task_Details (Notes)
			string TaskDescription = dsTemp.Tables["DeployData"].Rows[0]["Notes"].ToString();
			// Notes are kept to at most 2000 characters.
			if ( TaskDescription.Length > 2000 )
			{
				TaskDescription = TaskDescription.Substring( 0, 2000 );
			}

			//	Suppress_Reboot
			//	Force_Reboot
			//	Force_Chain
			//	Suppress_Chain
			//	Repair_Permissions
			//	Suppress_Repair
			string ColFlags = dsTemp.Tables["Packages"].Rows[ PackageTableID ]["SelectedFlags"]
				+ " " + dsTemp.Tables["Packages"].Rows[ PackageTableID ]["DisplayedFlags"]
				+ " " + dsTemp.Tables["Packages"].Rows[ PackageTableID ]["CustomFlags"];

			// ColFlags joins the three flag columns with single spaces, so an empty middle column
			// leaves a double space: "-c", "" and "-2" give "-c  -2". The combined text is then
			// capped at 128 characters.
			if ( ColFlags.Length > 128 )
			{
				ColFlags = ColFlags.Substring( 0, 128 );
			}

			/**************** Notifications ******************/
			//	User_Notify_Message
			string UNotifyMe						= dsTemp.Tables["NotificationData"].Rows[0]["DeploymentNotify"].ToString();
			// Only the first character is kept; an empty value stays empty and so fails the "Y"
			// test below.
			if ( UNotifyMe.Length > 0 )
			{
				UNotifyMe = UNotifyMe.Substring( 0, 1 );
			}
			// These user-notification fields stay null unless notification is on, and are passed
			// to the procedure as they are.
			string UMessage							= null;
			string UAgentNotify						= null;
			string UAllowSnooze						= null;
			string UAgentSnooze						= null;
			string WillRebootText					= dsTemp.Tables["Packages"].Rows[ PackageTableID ]["WillReboot"].ToString();

			// Compared after ToUpper, so "y" also turns notification on.
			if ( UNotifyMe.ToUpper() == "Y" )
			{
				// A short-lived connection reads the two configuration texts appended below; it is
				// opened only when user notification is on.
				SqlConnection cn = new SqlConnection( this.SqlConnString );
				cn.Open();
				string ManualInstallText = DBHelper.GetConfigItem( cn, "ManuallInstallText" );
				string MayRebootText = DBHelper.GetConfigItem( cn, "MayRebootText" );
				cn.Close();

				UMessage = dsTemp.Tables["NotificationData"].Rows[0]["DeploymentMessage"].ToString();
				// Messages use the placeholder "(%Package_Name%)", not the "{Package Name}" form
				// of the task name.
				UMessage = UMessage.Replace( "(%Package_Name%)", PackageName );

				// The 500 cap applies before the manual-install and may-reboot texts are added, so
				// the final message can be longer; its parameter is sized from the final length.
				if ( UMessage.Length > 500 )
				{
					UMessage = UMessage.Substring(0, 500);
				}

				// Manual-install packages get the configured manual-install text, after one space.
				if( IsPackageManualInstall( ref dsTemp, PackageTableID ) )
				{
					UMessage += " ";
					UMessage += ManualInstallText;
				}

				// WillReboot holds icon markup from CalcWillRebootMesg, and the alt texts "The
				// computer may reboot during..." and "...may reboot after..." contain this phrase.
				// "Reboot may occur" does not contain it, since the words come in a different
				// order.
				if( WillRebootText.IndexOf ( "may reboot" ) > -1 )
				{
					UMessage += " ";
					UMessage += MayRebootText;
				}

				// Each agent and snooze setting is cut to its first character to match the size-1
				// parameters below.
				UAgentNotify = dsTemp.Tables["NotificationData"].Rows[0]["DeploymentUseAgentNotify"].ToString();
				if ( UAgentNotify.Length > 0 )
				{
					UAgentNotify = UAgentNotify.Substring( 0, 1 );
				}

				UAllowSnooze = dsTemp.Tables["NotificationData"].Rows[0]["DeploymentAllowSnooze"].ToString();
				if ( UAllowSnooze.Length > 0 )
				{
					UAllowSnooze = UAllowSnooze.Substring( 0, 1 );
				}

				UAgentSnooze = dsTemp.Tables["NotificationData"].Rows[0]["DeploymentUseAgentSnooze"].ToString();
				if ( UAgentSnooze.Length > 0 )
				{
					UAgentSnooze = UAgentSnooze.Substring( 0, 1 );
				}
			}


			/**************** Reboot Notifications ******************/
			//	Restart_Notify_Message
			string RNotifyMe						= dsTemp.Tables["NotificationData"].Rows[0]["RebootNotify"].ToString();
			// Same one-character rule as the user notify setting.
			if ( RNotifyMe.Length > 0 )
			{
				RNotifyMe = RNotifyMe.Substring( 0, 1 );
			}
			string RMessage							= null;
			string RAgentNotify						= null;
			string RAllowSnooze						= null;
			string RAgentSnooze						= null;

			// Reboot details are filled only when the setting is "Y" and WillReboot mentions a
			// reboot that may or will happen. Otherwise the R fields stay null even with
			// notification on.
			if ( RNotifyMe.ToUpper() == "Y" )
			{
				// if WillReboot is MAY or WILL, then give config data
				bool bWillReboot = false;
				// "will reboot" matches the will-occur alt texts. The dirty-state texts say "until
				// it has been rebooted" and match neither phrase.
				if ( WillRebootText.IndexOf ( "may reboot" ) > -1 || WillRebootText.IndexOf ( "will reboot" ) > -1 )
				{
					bWillReboot = true;
				}

				if ( bWillReboot )
				{
					RMessage = dsTemp.Tables["NotificationData"].Rows[0]["RebootMessage"].ToString();
					RMessage = RMessage.Replace( "(%Package_Name%)", PackageName );
					// Reboot messages allow up to 1000 characters, twice the user-message cap.
					if ( RMessage.Length > 1000 )
					{
						RMessage = RMessage.Substring(0, 1000);
					}

					RAgentNotify = dsTemp.Tables["NotificationData"].Rows[0]["RebootUseAgentNotify"].ToString();
					if ( RAgentNotify.Length > 0 )
					{
						RAgentNotify = RAgentNotify.Substring( 0, 1 );
					}

					RAllowSnooze = dsTemp.Tables["NotificationData"].Rows[0]["RebootAllowSnooze"].ToString();
					if ( RAllowSnooze.Length > 0 )
					{
						RAllowSnooze = RAllowSnooze.Substring( 0, 1 );
					}

					RAgentSnooze = dsTemp.Tables["NotificationData"].Rows[0]["RebootUseAgentSnooze"].ToString();
					if ( RAgentSnooze.Length > 0 )
					{
						RAgentSnooze = RAgentSnooze.Substring( 0, 1 );
					}
				}
			}


			/**************** Finish up ******************/
			int UMessageLength = 0;
			// These lengths size the NVarChar message parameters; a null message gets size 0.
			if ( UMessage != null ) 
			{
				UMessageLength = UMessage.Length;
			}

			int RMessageLength = 0;
			if ( RMessage != null ) 
			{
				RMessageLength = RMessage.Length;
			}

			try 
			{
				// Sent as @deploymentID. EditDeployments writes this column when it loads a stored
				// deployment; otherwise it holds whatever the dataset started with.
				string TempTaskID = dsTemp.Tables["DeployData"].Rows[0]["TaskID"].ToString();


				// Manner and StartType go out as @sequential and @localTime, and EditDeployments
				// reads them back from the Sequential and LocalTime columns. ScheduleID and
				// EndDate pass raw column objects, so DBNull leaves the int unset or sends
				// 1900-01-01. The explicit (int) and (DateTime) casts need non-null values.
				SqlParameter[] Params = 
               {																																				
				   GetStringInputParameter	( "@deploymentID",					36,				TempTaskID ),
				   GetIntInputParameter		( "@ClientID",						UserObj.DeployID ),
				   GetIntInputParameter		( "@UseReportResults",				UseReportResults ),
				   GetIntInputParameter		( "@scheduleID",					dsTemp.Tables["DeployData"].Rows[0]["ScheduleID"] ),
				   GetStringInputParameter	( "@accountID",						36,				UserObj.Account_ID ),
				   GetStringInputParameter	( "@name",							TaskName.Length,	TaskName ),
				   
				   GetStringInputParameter	( "@description",					TaskDescription.Length,	TaskDescription ),		
				   GetIntInputParameter		( "@type",							0 ),
				   GetStringInputParameter	( "@typeID",						36,				dsTemp.Tables["Packages"].Rows[ PackageTableID ]["PackageID"].ToString() ),
				   GetStringInputParameter	( "@userID",						36,				UserObj.Contact_ID ),

				   GetIntInputParameter		( "@sequential",					(int) dsTemp.Tables["DeployData"].Rows[0]["Manner"] ),
				   GetIntInputParameter		( "@localTime",						(int) dsTemp.Tables["DeployData"].Rows[0]["StartType"] ),
				   GetDateTimeInputParameter( "@startDate",						(DateTime) dsTemp.Tables["ScheduleData"].Rows[0]["StartDate"], false ),
				   GetDateTimeInputParameter( "@endDate",						dsTemp.Tables["ScheduleData"].Rows[0]["EndDate"], false ),
				   GetIntInputParameter		( "@occurrence",					(int) dsTemp.Tables["ScheduleData"].Rows[0]["Occurrence"] ),

				   GetIntInputParameter		( "@frequency",						(int) dsTemp.Tables["ScheduleData"].Rows[0]["Frequency"] ),
				   GetIntInputParameter		( "@mon",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Mon"] ),
				   GetIntInputParameter		( "@tue",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Tue"] ),
				   GetIntInputParameter		( "@wed",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Wed"] ),
				   GetIntInputParameter		( "@thur",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Thur"] ),

				   GetIntInputParameter		( "@fri",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Fri"] ),
				   GetIntInputParameter		( "@sat",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Sat"] ),
				   GetIntInputParameter		( "@sun",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Sun"] ),
				   GetIntInputParameter		( "@day",							(int) dsTemp.Tables["ScheduleData"].Rows[0]["Day"] ),
				   GetIntInputParameter		( "@weekday",						(int) dsTemp.Tables["ScheduleData"].Rows[0]["Weekday"] ),
				   GetIntInputParameter		( "@weekendDay",					(int) dsTemp.Tables["ScheduleData"].Rows[0]["WeekendDay"]),
				   GetIntInputParameter		( "@dayNumber",						(int) dsTemp.Tables["ScheduleData"].Rows[0]["DayNumber"]),
				   GetIntInputParameter		( "@weekNumber",					(int) dsTemp.Tables["ScheduleData"].Rows[0]["WeekNumber"]),
				   GetIntInputParameter		( "@timeFrequency",					(int) dsTemp.Tables["ScheduleData"].Rows[0]["TimeFrequency"]),
				   GetIntInputParameter		( "@timeType",						(int) dsTemp.Tables["ScheduleData"].Rows[0]["TimeType"]),
				   GetIntInputParameter		( "@concurrentDownload",			(int) dsTemp.Tables["DeployData"].Rows[0]["ConcurrentDownload"]),
				   GetStringInputParameter	( "@flags",							ColFlags.Length,	ColFlags),

				   GetStringInputParameter	( "@DeploymentNotify",				1,					UNotifyMe),
				   GetUnicodeStringInputParameter	( "@DeploymentMessage",				UMessageLength,		UMessage),
				   GetStringInputParameter	( "@DeploymentUseAgentNotify",		1,					UAgentNotify),
				   GetIntInputParameter		( "@DeploymentNotificationDuration",(int) dsTemp.Tables["NotificationData"].Rows[0]["DeploymentNotificationDuration"]),
				   GetStringInputParameter	( "@DeploymentAllowSnooze",			1,					UAllowSnooze),
				   GetStringInputParameter	( "@DeploymentUseAgentSnooze",		1,					UAgentSnooze),
				   GetIntInputParameter		( "@DeploymentSnoozeDuration",		(int) dsTemp.Tables["NotificationData"].Rows[0]["DeploymentSnoozeDuration"]),
				   GetIntInputParameter		( "@DeploymentSnoozeLimit",			(int) dsTemp.Tables["NotificationData"].Rows[0]["DeploymentSnoozeLimit"]),
				   GetStringInputParameter	( "@RebootNotify",					1,					RNotifyMe),
				   GetUnicodeStringInputParameter	( "@RebootMessage",					RMessageLength,		RMessage),
				   GetStringInputParameter	( "@RebootUseAgentNotify",			1,					RAgentNotify),
				   GetIntInputParameter		( "@RebootNotificationDuration",	(int) dsTemp.Tables["NotificationData"].Rows[0]["RebootNotificationDuration"]),
				   GetStringInputParameter	( "@RebootAllowSnooze",				1,					RAllowSnooze),
				   GetStringInputParameter	( "@RebootUseAgentSnooze",			1,					RAgentSnooze),
				   GetIntInputParameter		( "@RebootSnoozeDuration",			(int) dsTemp.Tables["NotificationData"].Rows[0]["RebootSnoozeDuration"]),
				   GetIntInputParameter		( "@RebootSnoozeLimit",				(int) dsTemp.Tables["NotificationData"].Rows[0]["RebootSnoozeLimit"]),				
				   GetIntInputParameter		( "@SuspendOnFail",					(int) dsTemp.Tables["DeployData"].Rows[0]["SuspendOnFail"]),
				   GetIntInputParameter		( "@PatchAgain",					(int) dsTemp.Tables["DeployData"].Rows[0]["PatchAgain"])
               };

				dt = DBHelper.ExecuteDataTable( SaveDeploySP, SqlConnString, Params);

				if ( dt != null )
				{
					// Only the first result row is read; it must carry int Good and Bad counts and
					// a TaskID.
					GoodCount = (int) dt.Rows[0]["Good"];
					BadCount = (int) dt.Rows[0]["Bad"];
					TaskID = dt.Rows[0]["TaskID"].ToString();
					rVal = true;
				}
			}
			catch ( Exception ex ) 
			{
				Publish.PublishException(ex);
			}

			dt = null;
			return rVal;
		}

		/// <summary>
		/// Loads a stored deployment into the single-row DeployData, ScheduleData and
		/// NotificationData tables for editing, and each table is written only when it has exactly
		/// one row. Every reader row whose ClientID equals EditDeploymentID is copied in, so later
		/// matching rows overwrite the fields they set. A row for any other client makes the result
		/// false. With no rows at all the result stays true and the tables are unchanged.
		/// </summary>
		public bool EditDeployments(string SelectedTaskID, ref dsDeploy dsTemp, int EditDeploymentID )
		{
			bool IsFound = true;
			SqlConnection cn = null;
			SqlDataReader dr = null;
			SqlParameter parm1, parm2;
			DataTable dt = null;
			DataTable dtNotice = null;
			DataTable dtSchedule = null;
			DataRow drd = null;
			DataRow dr3 = null;
			DataRow drs = null;
			string sStartTime, sEndTime;


			try 
			{
				// @TaskID is a varchar without an explicit size, so ADO.NET sizes it from the
				// value.
				parm1 = new SqlParameter("@TaskID",  SqlDbType.VarChar);
				parm1.Direction = ParameterDirection.Input;
				parm1.Value = SelectedTaskID;

				parm2 = new SqlParameter("@ClientID",  SqlDbType.Int);
				parm2.Direction = ParameterDirection.Input;
				parm2.Value = EditDeploymentID;

				cn = new SqlConnection( SqlConnString );
				cn.Open();

				dr = DBHelper.ExecuteDataReader( EditDeploySP, cn, parm1, parm2 );
		
				while( dr.Read() )
				{
					int ThisClientID = (int) dr["ClientID"];

					if ( ThisClientID == EditDeploymentID )
					{
						dt = dsTemp.Tables["DeployData"];
						
						if ( dt.Rows.Count == 1 )
						{
							drd = dt.Rows[0];
							drd.BeginEdit();

							drd["TaskID"]				= SelectedTaskID;
							// Mirrors the mapping in SaveDeployments: LocalTime returns to
							// StartType and Sequential to Manner. Values are written as strings,
							// and conversion is left to the DeployData column types.
							drd["StartType"]			= dr["LocalTime"].ToString();
							drd["Manner"]				= dr["Sequential"].ToString();
							drd["DeploymentName"]		= dr["Name"].ToString();
							drd["Notes"]				= dr["Description"].ToString();
							drd["ConcurrentDownload"]	= dr["ConcurrentDownload"].ToString();
							drd["Flags"]				= dr["Flags"].ToString();
							drd["SuspendOnFail"]		= dr["SuspendOnFail"].ToString();
							drd["PatchAgain"]			= dr["PatchAgain"].ToString();

							drd.EndEdit();
						}


						dtSchedule = dsTemp.Tables["ScheduleData"];
						
						if ( dtSchedule.Rows.Count == 1 )
						{
							dr3 = dtSchedule.Rows[0];
							dr3.BeginEdit();

							// A database null gives "" from ToString, so a missing start or end
							// date keeps the dataset's current date. Dates stored as text are
							// parsed by Convert.ToDateTime using the current culture.
							sStartTime = dr["StartDate"].ToString();
							if ( sStartTime != "" )
							{
								dr3["StartDate"] = System.Convert.ToDateTime( sStartTime );
							}
							
							sEndTime = dr["EndDate"].ToString();
							if ( sEndTime != "" )
							{
								dr3["EndDate"] = System.Convert.ToDateTime( sEndTime );
							}

							dr3["Occurrence"]		= dr["Occurrence"];
							dr3["Frequency"]		= dr["Frequency"];
							dr3["Mon"]				= dr["Mon"];
							dr3["Tue"]				= dr["Tue"];
							dr3["Wed"]				= dr["Wed"];
							dr3["Thur"]				= dr["Thur"];
							dr3["Fri"]				= dr["Fri"];
							dr3["Sat"]				= dr["Sat"];
							dr3["Sun"]				= dr["Sun"];
							dr3["Day"]				= dr["Day"];
							dr3["Weekday"]			= dr["Weekday"];
							dr3["WeekendDay"]		= dr["Weekendday"];
							dr3["DayNumber"]		= dr["DayNumber"];
							dr3["WeekNumber"]		= dr["WeekNumber"];
							dr3["TimeFrequency"]	= dr["TimeFrequency"];
							dr3["TimeType"]			= dr["TimeType"];
							dr3.EndEdit();
						}

						dtNotice = dsTemp.Tables["NotificationData"];
						if ( dtNotice.Rows.Count == 1 ) 
						{
							drs = dtNotice.Rows[0];
							drs.BeginEdit();

							//***************	User notifications info	***************
							string UserNotify = dr["DeploymentNotify"].ToString();

							drs["DeploymentNotify"] = UserNotify;

							if ( UserNotify == "Y" )
							{
								drs["DeploymentMessage"] = dr["DeploymentMessage"].ToString();

								// The agent flag and duration are copied only for "N"; for any
								// other value the dataset keeps its current ones. Example: a
								// stored "Y" leaves DeploymentUseAgentNotify as it was before the
								// call.
								string UserAgent = dr["DeploymentUseAgentNotify"].ToString();
								if ( UserAgent.ToUpper() == "N" )
								{
									drs["DeploymentUseAgentNotify"] = UserAgent;
									drs["DeploymentNotificationDuration"] = dr["DeploymentNotificationDuration"];
								}

								// Snooze follows the same pattern: the allow flag is copied only
								// for "Y", and the agent-snooze flag with its duration and limit
								// only when that flag is also "N".
								string UserSnooze = dr["DeploymentAllowSnooze"].ToString();
								if ( UserSnooze.ToUpper() == "Y" )
								{
									drs["DeploymentAllowSnooze"] = UserSnooze;

									string UserAgtSnooze = dr["DeploymentUseAgentSnooze"].ToString();
									if ( UserAgtSnooze.ToUpper() == "N" )
									{
										drs["DeploymentUseAgentSnooze"] = UserAgtSnooze;
										drs["DeploymentSnoozeDuration"] = dr["DeploymentSnoozeDuration"];
										drs["DeploymentSnoozeLimit"] = dr["DeploymentSnoozeLimit"];
									}
								}
							}

							//***************	Restart notifications info	***************
							string RebootNotify = dr["RebootNotify"].ToString();
							// Reboot notification fields follow the same rules as the user ones
							// above.
							drs["RebootNotify"] = RebootNotify;

							if ( RebootNotify == "Y" )
							{
								drs["RebootMessage"] = dr["RebootMessage"].ToString();

								string RebootAgent = dr["RebootUseAgentNotify"].ToString();
								if ( RebootAgent.ToUpper() == "N" )
								{
									drs["RebootUseAgentNotify"] = RebootAgent;
									drs["RebootNotificationDuration"] = dr["RebootNotificationDuration"];
								}

								string RebootSnooze = dr["RebootAllowSnooze"].ToString();
								if ( RebootSnooze.ToUpper() == "Y" )
								{
									drs["RebootAllowSnooze"] = RebootSnooze;

									string RebootAgtSnooze = dr["RebootUseAgentSnooze"].ToString();
									if ( RebootAgtSnooze.ToUpper() == "N" )
									{
										drs["RebootUseAgentSnooze"] = RebootAgtSnooze;
										drs["RebootSnoozeDuration"] = dr["RebootSnoozeDuration"];
										drs["RebootSnoozeLimit"] = dr["RebootSnoozeLimit"];
									}
								}
							}

							drs.EndEdit();
						}
					}
					else
					{
						// Once false, no later matching row sets the result back to true.
						IsFound = false;
					}
				}

				cn.Close();
			}
			catch ( Exception ex ) 
			{
				// Rows copied before the error stay edited, but the call reports false.
				Publish.PublishException(ex);
				IsFound = false;
			}
			finally
			{
				dt = null;
				drd = null;
				dtNotice = null;
				drs = null;
				dtSchedule = null;
				dr3 = null;
			}

			return IsFound;
		}

		#region Input Utilities

		/// <summary>
		/// A DBNull becomes 1900-01-01, and a real value can be moved to UTC with ToUniversalTime.
		/// Example: a DBNull EndDate sends 1900-01-01 00:00. Any other non-DateTime object makes
		/// the cast throw, and a null reference throws at GetType.
		/// </summary>
		private SqlParameter GetDateTimeInputParameter( string ParamName, object theDate, bool ConvertUTC )
		{
			SqlParameter parm = new SqlParameter( ParamName, SqlDbType.DateTime );
			parm.Direction = ParameterDirection.Input;

			if (theDate.GetType() != System.Type.GetType("System.DBNull")) 
			{
				if (ConvertUTC)
				{
					theDate = ((System.DateTime) theDate).ToUniversalTime();
				}

				parm.Value = (DateTime) theDate;
			}
			else
			{
				parm.Value = new DateTime( 1900, 01, 01 );
			}

			return parm;
		}

		/// <summary>
		/// DBNull leaves Value unset; anything else must be a boxed int, because unboxing a long or
		/// a string throws.
		/// </summary>
		private SqlParameter GetIntInputParameter( string ParamName, object IntValue )
		{
			SqlParameter parm = new SqlParameter( ParamName, SqlDbType.Int);
			parm.Direction = ParameterDirection.Input;

			if ( IntValue.GetType() != System.Type.GetType("System.DBNull")) 
			{
				parm.Value = (int) IntValue;
			}
			return parm;
		}

		/// <summary>
		/// The size caps the varchar: SaveDeployments passes 1 for Y/N fields and the string's own
		/// length for texts it has already cut.
		/// </summary>
		private SqlParameter GetStringInputParameter( string ParamName, int size, string Value)
		{
			SqlParameter parm = new SqlParameter(ParamName, SqlDbType.VarChar, size);
			parm.Direction = ParameterDirection.Input;
			parm.Value = Value;

			return parm;
		}

		/// <summary>
		/// NVarChar keeps the notification messages in Unicode; the size comes from the caller.
		/// </summary>
		private SqlParameter GetUnicodeStringInputParameter( string ParamName, int size, string Value)
		{
			SqlParameter parm = new SqlParameter(ParamName, SqlDbType.NVarChar, size);
			parm.Direction = ParameterDirection.Input;
			parm.Value = Value;

			return parm;
		}
		#endregion

		#region PackageSelect page-specific Utils
		/// <summary>
		/// Renumbers all selected packages from 1. Those whose SelectedFlags contain "-c" come
		/// first in name order, then the rest, also by name. Each renumbered row has WillReboot
		/// cleared and WillRebootYesOrNoDammit set false before CalcWillRebootMesg recomputes them.
		/// Example: Alpha (-c), Beta and Gamma (-c) become Alpha 1, Gamma 2, Beta 3, and Gamma is
		/// the last chained row.
		/// </summary>
		public void ReOrderSelectedPackages(ref dsDeploy dsTemp)
		{
			DataView dvSelected = null;
			DataView dvRebootCountDataview = null;
			int FirstOrderableNumber;
			int NextOrderableNumber;
			bool RebootIsRequired = false;
			string SelectedFlags = "";
			string DisplayedFlags = "";
			DataRow dr = null;
			int OrderNumber = 0;
			string WillRebootString = "";
			DIRTYNESS Dirtyness = DIRTYNESS.CLEAN;

			dvRebootCountDataview = new DataView(dsTemp.Tables["FlagData"],"WillReboot <> 0",null, DataViewRowState.CurrentRows);

			//get packages that are selected
			dvSelected = new DataView(dsTemp.Tables["Packages"], "Selected = true", "PackageName asc", DataViewRowState.CurrentRows);
			
			// Nothing changes when no package is selected.
			if ( dvSelected.Count != 0 )
			{
				//put the q-chained packages first
				for ( int col = 0; col < dvSelected.Count; col++ )
				{
					if ( DWUtils.SearchForFlaginFlagText( "-c", dvSelected[col]["SelectedFlags"].ToString() ) )
					{
						// These edits touch neither the Selected filter nor the PackageName sort
						// key, so rows keep their positions in the view while the loops number
						// them.
						dr = dvSelected[col].Row;
						OrderNumber = OrderNumber + 1;
						dr.BeginEdit();
						dr["Order_Number"] = OrderNumber;
						dr["WillReboot"] = "";
						dr["WillRebootYesOrNoDammit"] = false;
						dr.EndEdit();

						if ( !RebootIsRequired )
						{
							RebootIsRequired = true;
						}
					}
				}
				for ( int row = 0; row < dvSelected.Count; row++ )
				{
					SelectedFlags = dvSelected[row]["SelectedFlags"].ToString();
					DisplayedFlags = dvSelected[row]["DisplayedFlags"].ToString();

					if ( !DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) )
					{
						//change the order number of the non-chained package to count+1;
						dr = dvSelected[row].Row;
						OrderNumber = OrderNumber + 1;
						dr.BeginEdit();
						dr["Order_Number"] = OrderNumber;
						dr["WillReboot"] = "";
						dr["WillRebootYesOrNoDammit"] = false;
						dr.EndEdit();

						if ( !RebootIsRequired )
						{
							RebootIsRequired = true;
						}
					}

					// With IsLastChainable false none of the end-of-chain rules apply, so each
					// package gets its own message. The shared Dirtyness left by this loop is the
					// starting state for the last-row check in the final pass.
					bool bWillReboot = false;
					WillRebootString = CalcWillRebootMesg(SelectedFlags,
															DisplayedFlags, 
															dvSelected[row]["CustomFlags"].ToString(),
															false,
															ref dsTemp, 
															ref Dirtyness,
															ref bWillReboot);

					// Only a changed message is written back.
					if ( WillRebootString != dvSelected[row]["WillReboot"].ToString() )
					{
						dr = dvSelected[row].Row;
						dr.BeginEdit();
						dr["WillReboot"] = WillRebootString;
						dr["WillRebootYesOrNoDammit"] = bWillReboot;
						dr.EndEdit();
					}
				}

				//reset dataview to have the non-chained packages on end
				dvSelected = new DataView(dsTemp.Tables["Packages"], "Selected = true", "Order_Number asc", DataViewRowState.CurrentRows);

				// Rebuilt in Order_Number order, so the chained group sits at the front and
				// GetFirstOrderableNumber returns the position just past it.
				FirstOrderableNumber = GetFirstOrderableNumber(ref dvSelected); 
				// NextOrderableNumber - 1 is the view index of the last chained row. Example:
				// Alpha 1 and Gamma 2 chained, Beta 3 not, gives First 3, Next 2 and index 1
				// (Gamma). When the first row is unchained, First is 1, Next stays 1 and index 0
				// counts as last chainable.
				if ( FirstOrderableNumber != 1 )
				{
					NextOrderableNumber = FirstOrderableNumber - 1;
				}
				else
				{
					NextOrderableNumber = FirstOrderableNumber;
				}

				bool bDone = false;
				for ( int row = 0; row < dvSelected.Count && !bDone; row++ )
				{
					// RowDirt starts CLEAN for each row, so CalcWillRebootMesg judges the row
					// alone. The running chain state stays in Dirtyness and takes in RowDirt at
					// the end of the loop.
					DIRTYNESS RowDirt = DIRTYNESS.CLEAN;
					SelectedFlags = dvSelected[row]["SelectedFlags"].ToString();
					DisplayedFlags = dvSelected[row]["DisplayedFlags"].ToString();

					bool IsLastChainable = false;
					if ( (NextOrderableNumber - 1) == row )
					{
						IsLastChainable = true;
					}
					bool bWillReboot = false;
					WillRebootString = CalcWillRebootMesg(SelectedFlags, 
															DisplayedFlags,
															dvSelected[row]["CustomFlags"].ToString(),
															IsLastChainable,
															ref dsTemp,
															ref RowDirt,
															ref bWillReboot);

					// At the last chained row, if the chain so far is DIRTY, the new message
					// replaces the stored one and WillRebootYesOrNoDammit is forced true whatever
					// bWillReboot says.
					if ( IsLastChainable )
					{
						if ( Dirtyness == DIRTYNESS.DIRTY )
						{
							string previousRebootMesg = dvSelected[ (NextOrderableNumber - 1) ]["WillReboot"].ToString();
							if ( Dirtyness == DIRTYNESS.DIRTY && WillRebootString != previousRebootMesg )
							{
								dr = dvSelected[ (NextOrderableNumber - 1) ].Row;
								dr.BeginEdit();
								dr["WillReboot"] = WillRebootString;
								dr["WillRebootYesOrNoDammit"] = true;
								dr.EndEdit();
							}
						}
					}

					// Merges the row into the chain state so it never drops from DIRTY: NOTSURE
					// raises only CLEAN, DIRTY overrides both, and CLEAN leaves the state as it
					// is.
					if ( RowDirt == DIRTYNESS.NOTSURE )
					{
						if ( Dirtyness != DIRTYNESS.DIRTY )
						{
							Dirtyness = DIRTYNESS.NOTSURE;
						}
					}
					else if ( RowDirt == DIRTYNESS.DIRTY )
					{
						Dirtyness = DIRTYNESS.DIRTY;
					}
				}
			}
		}

		/// <summary>
		/// Works like ReOrderSelectedPackages, but the front group is the packages whose
		/// DisplayedFlags contain "-dc", and those get "-c" added through SmartFlagAction. Without
		/// ForceFlag it runs only if some selected package has no Order_Number; with ForceFlag any
		/// selected package triggers it. Once triggered, every selected package is renumbered, and
		/// WillReboot is not cleared before recomputing. The result is true whenever renumbering
		/// ran, because each numbered row sets RebootIsRequired.
		/// </summary>
		public bool OrderSelectedPackages( bool ForceFlag, ref dsDeploy dsTemp )
		{
			DataView dvSelected = null;
			DataView dvRebootCountDataview = null;
			int FirstOrderableNumber;
			int NextOrderableNumber;
			bool RebootIsRequired = false;
			string SelectedFlags = "";
			string DisplayedFlags = "";
			DataRow dr = null;
			int OrderNumber = 0;
			string WillRebootString = "";
			DIRTYNESS Dirtyness = DIRTYNESS.CLEAN;

			// ISNULL(Order_Number, -9) = -9 matches unnumbered rows and also any row already
			// numbered -9.
			if( ForceFlag == false )
			{
			//get packages that are selected
			dvSelected = new DataView(dsTemp.Tables["Packages"], "Selected = true and ISNULL(Order_Number, -9) = -9 ", "PackageName asc", DataViewRowState.CurrentRows);
			}
			else
			{
			dvSelected = new DataView(dsTemp.Tables["Packages"], "Selected = true","PackageName asc", DataViewRowState.CurrentRows);
			}

			// Blank or DBNull WillRebootYesOrNoDammit becomes false, but only for rows in this
			// first view; with ForceFlag false, rows that already have a number keep their value.
			for ( int kk = 0; kk < dvSelected.Count; kk++ )
			{
				DataRow drr = dvSelected[kk].Row;

				if ( drr["WillRebootYesOrNoDammit"].ToString().Length == 0 )
				{
					drr["WillRebootYesOrNoDammit"] = false;
				}
			}

			if ( dvSelected.Count != 0 )
			{
				dvRebootCountDataview = new DataView(dsTemp.Tables["FlagData"],"WillReboot <> 0",
					null, DataViewRowState.CurrentRows);


				//get packages that are selected
				dvSelected = new DataView(dsTemp.Tables["Packages"], 
					"Selected = true" ,
					"PackageName asc", DataViewRowState.CurrentRows);


				//put the packages that must be chained first
				for ( int row = 0; row < dvSelected.Count; row++ )
				{
					// Packages showing "-dc" are numbered first, in name order. Any that lack "-c"
					// get it appended and then pass through SmartFlagAction("Chainable"), which
					// may add -z and drops -1 and -r. Example: "-1 -r" with displayed "-zd -dc"
					// ends up holding -c and -z but not -1 or -r.
					if ( DWUtils.SearchForFlaginFlagText( "-dc", dvSelected[row]["DisplayedFlags"].ToString() ) )
					{
						dr = dvSelected[row].Row;

						if ( !DWUtils.SearchForFlaginFlagText( "-c", dr["SelectedFlags"].ToString() ) )
						{
							dr.BeginEdit();
							// Adding a string to the object cell concatenates text; a DBNull cell
							// gives just " -c".
							dr["SelectedFlags"] += " -c";
							dr["SelectedFlags"] = SmartFlagAction( "Chainable", true, dr["SelectedFlags"].ToString(), dr["DisplayedFlags"].ToString() );
							dr.EndEdit();
						}
						
						OrderNumber = OrderNumber + 1;
						dr.BeginEdit();
						dr["Order_Number"] = OrderNumber;
						dr.EndEdit();

						if ( !RebootIsRequired )
						{
							RebootIsRequired = true;
						}
					}
				}

				//display the packageinfo for the dataset
				for ( int row = 0; row < dvSelected.Count; row++ )
				{
					SelectedFlags = dvSelected[row]["SelectedFlags"].ToString();
					DisplayedFlags = dvSelected[row]["DisplayedFlags"].ToString();

					// The split here uses -dc in DisplayedFlags, not the -c in SelectedFlags that
					// ReOrderSelectedPackages uses.
					if ( !DWUtils.SearchForFlaginFlagText( "-dc", DisplayedFlags ) )
					{
						//change the order number of the non-chained package to count+1;
						dr = dvSelected[row].Row;
						OrderNumber = OrderNumber + 1;
						dr.BeginEdit();
						dr["Order_Number"] = OrderNumber;
						dr.EndEdit();

						if ( !RebootIsRequired )
						{
							RebootIsRequired = true;
						}
					}

					// Computed with IsLastChainable false and the shared Dirtyness, as in
					// ReOrderSelectedPackages.
					bool bWillReboot = false;
					WillRebootString = CalcWillRebootMesg(SelectedFlags, 
															DisplayedFlags,
															dvSelected[row]["CustomFlags"].ToString(),
															false,
															ref dsTemp,
															ref Dirtyness,
															ref bWillReboot);

					if ( WillRebootString != dvSelected[row]["WillReboot"].ToString() )
					{
						dr = dvSelected[row].Row;
						dr.BeginEdit();
						dr["WillReboot"] = WillRebootString;
						dr["WillRebootYesOrNoDammit"] = bWillReboot;
						dr.EndEdit();

						if ( !RebootIsRequired )
						{
							RebootIsRequired = true;
						}
					}
				}

				//reset dataview to have the non-chained packages on end
				dvSelected = new DataView(dsTemp.Tables["Packages"], "Selected = true", "Order_Number asc", DataViewRowState.CurrentRows);

				// Same search for the last chained row as in ReOrderSelectedPackages.
				FirstOrderableNumber = GetFirstOrderableNumber(ref dvSelected); 
				if ( FirstOrderableNumber != 1 )
				{
					NextOrderableNumber = FirstOrderableNumber - 1;
				}
				else
				{
					NextOrderableNumber = FirstOrderableNumber;
				}

				bool bDone = false;
				for ( int row = 0; row < dvSelected.Count && !bDone; row++ )
				{
					DIRTYNESS RowDirt = DIRTYNESS.CLEAN;
					SelectedFlags = dvSelected[row]["SelectedFlags"].ToString();
					DisplayedFlags = dvSelected[row]["DisplayedFlags"].ToString();
					string pname = dvSelected[row]["PackageName"].ToString();
					string order = dvSelected[row]["Order_Number"].ToString();

					bool IsLastChainable = false;
					if ( (NextOrderableNumber - 1) == row )
					{
						IsLastChainable = true;
					}

					bool bWillReboot = false;
					WillRebootString = CalcWillRebootMesg(SelectedFlags, 
															DisplayedFlags,
															dvSelected[row]["CustomFlags"].ToString(),
															IsLastChainable,
															ref dsTemp,
															ref RowDirt,
															ref bWillReboot);

					// Same last-row rewrite and state merge as in ReOrderSelectedPackages.
					if ( IsLastChainable )
					{
						if ( Dirtyness == DIRTYNESS.DIRTY )
						{
							string previousRebootMesg = dvSelected[ (NextOrderableNumber - 1) ]["WillReboot"].ToString();
							if ( Dirtyness == DIRTYNESS.DIRTY && WillRebootString != previousRebootMesg )
							{
								dr = dvSelected[ (NextOrderableNumber - 1) ].Row;
								dr.BeginEdit();
								dr["WillReboot"] = WillRebootString;
								dr["WillRebootYesOrNoDammit"] = true;
								dr.EndEdit();
							}
						}
					}
					
					if ( RowDirt == DIRTYNESS.NOTSURE )
					{
						if ( Dirtyness != DIRTYNESS.DIRTY )
						{
							Dirtyness = DIRTYNESS.NOTSURE;
						}
					}
					else if ( RowDirt == DIRTYNESS.DIRTY )
					{
						Dirtyness = DIRTYNESS.DIRTY;
					}
				}
			}

			return RebootIsRequired;
		}

		/// <summary>
		/// Builds HTML img tags for the Packages row at PackageTableID. It adds the DeployOnly icon
		/// when ManualInstall parses true, the RebootIsRequired icon for -2 in CustomFlags and the
		/// RebootMayOccur icon for -3. It then adds one icon for each SelectedFlags token that
		/// matches a FlagData SelectFlag. If nothing was added, a blank default image is returned,
		/// so the result is never empty.
		/// </summary>
		public string GetBehaviorImages( int PackageTableID, ref dsDeploy dsTemp )
		{
			System.Text.StringBuilder sReturn = new System.Text.StringBuilder();
			string remainingFlags = "";
			int spaceindex;
			string curFlag = "";
			bool flagFound = false;
			bool isManualInstall = false;
			string manual = "";

			//get icons for system flags
			manual = dsTemp.Tables["Packages"].Rows[ PackageTableID ]["ManualInstall"].ToString();
			if ( manual.Length > 0 )
			{
				// Convert.ToBoolean takes "True" or "False" in any case; other text throws here.
				isManualInstall = System.Convert.ToBoolean ( manual );
				if ( isManualInstall )
				{
					flagFound = false;
					// Only the first FlagData row with this name is used; a missing row adds
					// nothing.
					for (int n = 0; n < dsTemp.Tables["FlagData"].Rows.Count && !flagFound; n++ )
					{
						if ( dsTemp.Tables["FlagData"].Rows[n]["FlagName"].ToString() == "DeployOnly" )
						{
							flagFound = true;
							// Icon path and tooltip come from the FlagData Icon and FlagDesc
							// columns.
							sReturn.Append ( "<img src='" + dsTemp.Tables["FlagData"].Rows[n]["Icon"].ToString() + "' border=0 width=25 height=20 title='" + dsTemp.Tables["FlagData"].Rows[n]["FlagDesc"].ToString() + "'/>" );
						}
					}
				}
			}

			//if package requires reboot, then give package the warning
			manual = dsTemp.Tables["Packages"].Rows[ PackageTableID ]["CustomFlags"].ToString();
			// -2 and -3 are tested separately, so a package with both shows both icons.
			if ( DWUtils.SearchForFlaginFlagText("-2", manual) )
			{
				flagFound = false;
				for (int n = 0; n < dsTemp.Tables["FlagData"].Rows.Count && !flagFound; n++ )
				{
					if ( dsTemp.Tables["FlagData"].Rows[n]["FlagName"].ToString() == "RebootIsRequired" )
					{
						flagFound = true;
						sReturn.Append ( "<img src='" + dsTemp.Tables["FlagData"].Rows[n]["Icon"].ToString() + "' border=0 width=25 height=20 title='" + dsTemp.Tables["FlagData"].Rows[n]["FlagDesc"].ToString() + "'/>" );
					}
				}
			}

			//if package may require a reboot, then give package the warning
			manual = dsTemp.Tables["Packages"].Rows[ PackageTableID ]["CustomFlags"].ToString();
			if ( DWUtils.SearchForFlaginFlagText("-3", manual) )
			{
				flagFound = false;
				for (int n = 0; n < dsTemp.Tables["FlagData"].Rows.Count && !flagFound; n++ )
				{
					if ( dsTemp.Tables["FlagData"].Rows[n]["FlagName"].ToString() == "RebootMayOccur" )
					{
						flagFound = true;
						sReturn.Append ( "<img src='" + dsTemp.Tables["FlagData"].Rows[n]["Icon"].ToString() + "' border=0 width=25 height=20 title='" + dsTemp.Tables["FlagData"].Rows[n]["FlagDesc"].ToString() + "'/>" );
					}
				}
			}

			//parse and get icons for regular flags
			remainingFlags = dsTemp.Tables["Packages"].Rows[ PackageTableID ]["SelectedFlags"].ToString();
			if ( remainingFlags != "" )
			{
				while ( remainingFlags.Length > 0 )
				{
					// Splits at each " -" from the left: "-c -z" yields "-c", then "-z". A flag
					// with a value, such as "-x 5", stays one token and matches only a SelectFlag
					// with that exact text.
					spaceindex = remainingFlags.IndexOf ( " -" );
					if ( spaceindex == -1 )
					{
						curFlag = remainingFlags;
						remainingFlags = "";
					}
					else
					{
						curFlag = remainingFlags.Substring ( 0, spaceindex ).Trim();
						remainingFlags = remainingFlags.Substring ( spaceindex ).Trim();
					}

					flagFound = false;
					for (int n = 0; n < dsTemp.Tables["FlagData"].Rows.Count && !flagFound; n++ )
					{
						if ( dsTemp.Tables["FlagData"].Rows[n]["SelectFlag"].ToString() == curFlag.ToString() )
						{
							flagFound = true;
							sReturn.Append ( "<img src='" + dsTemp.Tables["FlagData"].Rows[n]["Icon"].ToString() + "' border=0 width=25 height=20 title='" + dsTemp.Tables["FlagData"].Rows[n]["FlagDesc"].ToString() + "'/>" );
						}
					}
				}
			}

			//give a blank image for packages that don't have any flags set
			if ( sReturn.Length == 0 ) 
			{
				sReturn.Append ( "<img src='/images/icons/Blank.gif' border=0 width=18 height=18 title='Default Installation'/>" );
			}

			return sReturn.ToString();
		}

		/// <summary>
		/// Returns the SelectFlag of the first FlagData row named FlagName, or "" when none
		/// matches.
		/// </summary>
		public string GetSelectedPackageFlag( string FlagName, ref dsDeploy dsTemp )
		{
			bool IsFound = false;
			string ResultFlag = "";

			for (int n = 0; n < dsTemp.Tables["FlagData"].Rows.Count && !IsFound; n++ )
			{
				if ( FlagName == dsTemp.Tables["FlagData"].Rows[n]["FlagName"].ToString() )
				{
					ResultFlag = dsTemp.Tables["FlagData"].Rows[n]["SelectFlag"].ToString();
					IsFound = true;
				}
			}

			return ResultFlag;
		}

		/// <summary>
		/// Finds a package's PackageTable_ID, its index in Packages as set by FillDataSet, from its
		/// PackageID. With IsSelected only selected rows are searched, in Order_Number order;
		/// otherwise all rows, by name. The first match wins, and -1 means not found.
		/// </summary>
		public int GetPackageTableID( string PackageID, bool IsSelected, ref dsDeploy dsTemp )
		{
			bool IsFound = false;
			DataView dv = null;
			string DataViewCriteria = "";
			string DataViewSort = "PackageName asc";
			int PackageTable_ID = -1;
			
			if ( IsSelected )
			{
				DataViewCriteria = "Selected=true";
				DataViewSort = "Order_Number asc";
			}

			dv = new DataView( dsTemp.Tables["Packages"], DataViewCriteria, DataViewSort, DataViewRowState.CurrentRows );
			
			if ( dv != null )
			{
				for (int n = 0; n < dv.Count && !IsFound; n++ )
				{
					if ( dv[n]["PackageID"].ToString() == PackageID )
					{
						IsFound = true;
						string sTemp = dv[n]["PackageTable_ID"].ToString();
						PackageTable_ID = System.Convert.ToInt32 ( sTemp );
					}
				}
			}

			return PackageTable_ID;
		}
		#endregion

		#region Package Flag Utils
		/// <summary>
		/// Builds a Queue that ParseFlagData uses only as a lookup set. It holds one string per
		/// FlagData row from DisplayFlag or SelectFlag, in row order, blanks included, and its
		/// Contains compares strings by value.
		/// </summary>
		private System.Collections.Queue GetFlagCollection( ref dsDeploy dsTemp, bool IsDisplayFlags )
		{
			System.Collections.Queue RetVal = new System.Collections.Queue();

			string CollVal = "";
			if ( IsDisplayFlags )
			{
				CollVal = "DisplayFlag";
			}
			else
			{
				CollVal = "SelectFlag";
			}

			for (int n = 0; n < dsTemp.Tables["FlagData"].Rows.Count; n++ )
			{
				RetVal.Enqueue ( dsTemp.Tables["FlagData"].Rows[n][CollVal].ToString() );
			}

			return RetVal;
		}

		/// <summary>
		/// Splits each selected package's raw PackageFlags into DisplayedFlags, SelectedFlags and
		/// CustomFlags, and writes the same values to the Dup columns. Rows that already have any
		/// of the three filled are skipped, so a repeat call leaves them alone. Tokens are taken
		/// from the right, so each list is in reverse source order. Example: "-x -2 -3", with -x
		/// only among SelectFlags, gives Selected "-x" and Custom "-3 -2". Returns true if any row
		/// was written.
		/// </summary>
		public bool ParseFlagData( ref dsDeploy dsTemp )
		{
			string pFlags = "";
			string rFlags = "";
			string SelectFlags = "";
			string displayFlags = "";

			DataView dv = null;
			System.Collections.Queue DisplayFlags;
			System.Collections.Queue SelFlags;

			int spaceIndex = 0;

			string CurFlag = "";

			DataRow dr = null;
			bool HasChanged = false;
			bool bFlagHasChanged = false;

			DisplayFlags = GetFlagCollection(ref dsTemp, true);
			SelFlags = GetFlagCollection(ref dsTemp, false);

			dv = new DataView ( dsTemp.Tables["Packages"], 
								"Selected=true",
								"PackageName asc",
								DataViewRowState.CurrentRows );

			for( int row = 0; row < dv.Count; row++ )
			{
				//skip ones that already have flags info
				if ( dv[row]["DisplayedFlags"].ToString().Trim().Length == 0 &&
					 dv[row]["SelectedFlags"].ToString().Trim().Length == 0 &&
					 dv[row]["CustomFlags"].ToString().Trim().Length == 0 )
				{
					pFlags = dv[row]["PackageFlags"].ToString().Trim();
					displayFlags = "";
					SelectFlags = "";
					rFlags = "";
					CurFlag = "";

					bFlagHasChanged = false;
					while ( pFlags.Length > 0 )
					{
						bFlagHasChanged = true;
						// LastIndexOf(" -") takes one token off the right end; "-x 5" stays whole
						// because its inner space is not followed by "-".
						spaceIndex = pFlags.LastIndexOf ( " -" );
						
						if ( spaceIndex != -1 )
						{
							//grab token from the far right
							CurFlag = pFlags.Substring( spaceIndex ).Trim();

							//what remains is rest
							pFlags = pFlags.Substring( 0, spaceIndex ).Trim();
						}
						else
						{
							CurFlag = pFlags.Trim();
							pFlags = "";
						}

						// -2 and -3 always go to the custom list; they are tested before the
						// FlagData lists, so FlagData cannot claim them.
						if ( CurFlag == "-2" || CurFlag == "-3" )
						{
							if ( rFlags.Length == 0 )
							{
								rFlags = CurFlag;
							}
							else
							{
								rFlags = rFlags + " " + CurFlag;
							}
						}
						else if ( DisplayFlags.Contains ( CurFlag ) )
						{
							if ( displayFlags.Length == 0 )
							{
								displayFlags = CurFlag;
							}
							else
							{
								displayFlags = displayFlags + " " + CurFlag;
							}
						}
						else if ( SelFlags.Contains ( CurFlag ) )
						{
							if ( SelectFlags.Length == 0 )
							{
								SelectFlags = CurFlag;
							}
							else
							{
								SelectFlags = SelectFlags + " " + CurFlag;
							}
						}
						else
						{
							if ( rFlags.Length == 0 )
							{
								rFlags = CurFlag;
							}
							else
							{
								rFlags = rFlags + " " + CurFlag;
							}
						}
					}

					// True only when PackageFlags was not blank, so rows with no raw flags are not
					// written.
					if ( bFlagHasChanged )
					{
						dr = dv[row].Row;
						dr.BeginEdit();
						dr["DisplayedFlags"] = displayFlags;
						dr["SelectedFlags"] = SelectFlags;
						dr["CustomFlags"] = rFlags;
						dr["DupDisplayedFlags"] = displayFlags;
						dr["DupSelectedFlags"] = SelectFlags;
						dr["DupCustomFlags"] = rFlags;
						dr.EndEdit();

						HasChanged = true;
					}
				}
			}

			return HasChanged;
		}

		/// <summary>
		/// Loads FlagData from the flag-detail procedure with no parameters. The icon, note,
		/// availability and parsing helpers all read this table, so it must be filled first.
		/// </summary>
		public bool FillFlagData( ref dsDeploy dsTemp )
		{
			bool RetVal = false;

			RetVal = DBHelper.FillDataTableofDsDeploy(
				FlagDataSP, 
				SqlConnString, 
				ref dsTemp,
				"FlagData",
				null);

			return RetVal;
		}
		#endregion

		#region Packages Display
		/// <summary>
		/// Fetches per-platform results for one package and adds a computed Platform_Info column.
		/// The column holds the OS name, or the short name when the name is null, plus "-" and the
		/// service pack when that is non-empty. Example: name null, short name "Srv", pack "SP2"
		/// gives "Srv-SP2". Adding throws if the result already has a Platform_Info column.
		/// </summary>
		public DataTable GetPkgAnalysis( int ClientID, string PackageID, string PageName )
		{
			SqlParameter parm1 = null;
			SqlParameter parm2 = null;
			SqlParameter parm3 = null;
			DataTable dt = null;

			parm1 = DBHelper.GetIntInputParameter("@ClientID", ClientID);
			parm2 = DBHelper.GetStringInputParameter("@PackageID", PackageID);
			parm3 = DBHelper.GetIntInputParameter("@UseReportResults", GetReportFlag( PageName ) );

			dt = DBHelper.ExecuteDataTable( PackageResultsSP, 
											SqlConnString,
											parm1, parm2, parm3 );

			dt.Columns.Add( "Platform_Info", 
							System.Type.GetType("System.String"), 
							"IIF (LEN(ServicePack) > 0, ISNULL (OperatingSystem_Name, OperatingSystem_ShortName) + '-' + ServicePack, ISNULL (OperatingSystem_Name, OperatingSystem_ShortName) )" );

			return dt;
		}

		/// <summary>
		/// Returns the confirmation summary for the client, with UseReportResults chosen from the
		/// page name as in the other queries.
		/// </summary>
		public DataTable GetConfirmPkgAnalysis( int ClientID, string PageName )
		{
			SqlParameter parm1 = null;
			SqlParameter parm2 = null;
			DataTable dt = null;
			string SQL = "";

			SQL = "spDeploy_GetConfirmationSummary";

			parm1 = DBHelper.GetIntInputParameter("@ClientID", ClientID);
			parm2 = DBHelper.GetIntInputParameter("@UseReportResults", GetReportFlag( PageName ) );

			dt = DBHelper.ExecuteDataTable(	SQL, 
											SqlConnString,
											parm1, parm2 );

			return dt;
		}

		/// <summary>
		/// Fills PackageSummary, then fills Packages only if the first fill succeeded, and returns
		/// the result of the last fill attempted.
		/// </summary>
		public bool FillDataSet( ref dsDeploy dsTemp, int ClientID, string Page )
		{
			DataRow dr = null;
			SqlParameter parm1 = null;
			SqlParameter parm2 = null;
			bool RetVal = false;

			parm1 = DBHelper.GetIntInputParameter("@ClientID", ClientID);
			parm2 = DBHelper.GetIntInputParameter("@UseReportResults", GetReportFlag( Page ) );

			RetVal = DBHelper.FillDataTableofDsDeploy(
				SummarySP, 
				SqlConnString, 
				ref dsTemp,
				"PackageSummary", 
				parm1, parm2);

			if ( RetVal )
			{
				parm1 = DBHelper.GetIntInputParameter("@ClientID", ClientID);
				parm2 = DBHelper.GetIntInputParameter("@UseReportResults", GetReportFlag( Page ) );

				RetVal = DBHelper.FillDataTableofDsDeploy(
					PackagesSP, 
					SqlConnString, 
					ref dsTemp,
					"Packages", 
					parm1, parm2);

				//use package_tableid to track which row the package belongs to in the table
				for( int n=0; n < dsTemp.Tables["Packages"].Rows.Count; n++ )
				{
					dr = dsTemp.Tables["Packages"].Rows[n];
					dr.BeginEdit();
					// Set after the fill, so the ID equals the row's index in table order whatever
					// view later filters or sorts it. This lets callers index Rows[PackageTableID]
					// directly.
					dr["PackageTable_ID"] = n;
					dr.EndEdit();
				}
			}

			return RetVal;
		}

		/// <summary>
		/// Returns 0 when the page name contains "pkg" or "package" and 1 otherwise; the match is
		/// case-sensitive. Example: "pkg_detail" gives 0, while "PackageSelect" gives 1 because of
		/// the capital P. Each call also publishes the page and the result as an INFO message.
		/// </summary>
		private int GetReportFlag( string thePage )
		{
			int RetVal = 0;

			if ( thePage.IndexOf ( "pkg" ) == -1 &&
				thePage.IndexOf ( "package" ) == -1 )
			{
				RetVal = 1;
			}
			else
			{
				RetVal = 0;
			}

			Publish.PublishMessage( "Page=" + thePage.ToString() + "\r\nReturn Value=" + RetVal.ToString(), "INFO" );
			return RetVal;
		}

		/// <summary>
		/// Joins the DeploymentMessage of each FlagData row whose SelectFlag is in
		/// SelectedFlagList, in FlagData row order. A part follows ", " unless the text so far ends
		/// in '.', ',' or ';', in which case one space is used, and a final '.' is added if
		/// missing. Example: "Chained" then "Reboot suppressed" gives "Chained, Reboot
		/// suppressed."; "Chained." then "Repair" gives "Chained. Repair.".
		/// </summary>
		public string GetSelectedFlagNotes( ref dsDeploy dsTemp, string SelectedFlagList )
		{
			string sResult = "";

			for( int n = 0; n < dsTemp.Tables["FlagData"].Rows.Count; n++ )
			{
				if ( DWUtils.SearchForFlaginFlagText ( dsTemp.Tables["FlagData"].Rows[n]["SelectFlag"].ToString(), SelectedFlagList ) )
				{
					// An empty first message leaves sResult empty, so the next match counts as the
					// first and the last-character read never sees an empty string.
					if ( sResult.Length == 0 )
					{
						sResult = dsTemp.Tables["FlagData"].Rows[n]["DeploymentMessage"].ToString();
					}
					else
					{
						char LastChar = sResult[sResult.Length - 1];
						if ( LastChar != '.' && LastChar != ',' && LastChar != ';' )
						{
							sResult += ", ";
						}
						else
						{
							sResult += " ";
						}
						sResult += dsTemp.Tables["FlagData"].Rows[n]["DeploymentMessage"].ToString();
					}
				}
			}

			// Any non-empty result ends with a period; an empty result stays empty.
			if ( sResult.Length > 0 )
			{
				char LastChar = sResult[sResult.Length - 1];
				if ( LastChar != '.' )
				{
					sResult += ".";
				}
			}

			return sResult;
		}

		/// <summary>
		/// SaveDeployments uses this to decide whether to append the configured manual-install
		/// text.
		/// </summary>
		public bool IsPackageManualInstall( ref dsDeploy dsTemp, int PackageTable_ID )
		{
			string value;
			bool result = false;

			// A -1 id returns false. An empty ManualInstall value gives false, but text that
			// is not a boolean throws.
			if ( PackageTable_ID > -1 ) 
			{
				value = dsTemp.Tables["Packages"].Rows[ PackageTable_ID ]["ManualInstall"].ToString();
				if ( value.Length > 0 )
				{
					result = System.Convert.ToBoolean( value );
				}
			}
			
			return result;
		}

		/// <summary>
		/// Appends the fixed manual-install notice, with HTML emphasis, only when the ManualInstall
		/// cell holds a boxed true. A string "True", DBNull or a -1 index leaves the notes
		/// unchanged.
		/// </summary>
		public string AddManualInstallNotes( ref dsDeploy dsTemp, int PackageTable_ID, string ExistingNotes )
		{
			object value = null;
			string NewNotes = ExistingNotes;

			if ( PackageTable_ID > -1 ) 
			{
				value = dsTemp.Tables["Packages"].Rows[ PackageTable_ID ]["ManualInstall"];

				if ( value.GetType() != System.Type.GetType("System.DBNull") &&
					value.GetType() == System.Type.GetType("System.Boolean") )
				{
					if ( (bool)value == true )
					{
						NewNotes += " Due to the nature of this upgrade, user intervention is required during the installation process. For this reason, deploying this upgrade will only copy the upgrade to the targeting computers. A shortcut to the upgrade setup executable will be created on the desktop of each targeted computer. <font color=#ff0000><strong>To apply this upgrade, you must log into the targeted computers and activate the shortcut.</strong></font>";
					}
				}
			}

			return NewNotes;
		}

		/// <summary>
		/// -2 wins over -3, so a package with both gets only the required-reboot sentence.
		/// </summary>
		public string AddInMandatoryRebootNotes ( string FlagsString, string ExistingNotes )
		{
			string NewNotes = ExistingNotes;

			if ( DWUtils.SearchForFlaginFlagText( "-2", FlagsString ) )
			{
				NewNotes += " <font color=red><strong>This installation requires a reboot in order to complete.</strong></font>";
			}
			else if ( DWUtils.SearchForFlaginFlagText( "-3", FlagsString ) )
			{
				NewNotes += " <font color=red><strong>This installation may reboot in order to complete depending if the patch determines if it needs to reboot or not.</strong></font>";
			}

			return NewNotes;
		}

		/// <summary>
		/// Returns "This behavior cannot be changed" if FlagName is a custom flag (like -3 and -2 that cannot be changed)
		/// </summary>
		/// <returns></returns>
		public string GetCustomFlagNotes( string FlagName, string CustomFlagList, string IsManualInstallString )
		{
			string result = "";

			// IsManualInstallString goes through Convert.ToBoolean, so it must be "True"/"False"
			// in any case, or null.
			if ( IsCustomSpecFlag( FlagName, CustomFlagList, IsManualInstallString ) )
			{
				result = "&nbsp;<font color=red>This behavior cannot be changed.</font>";
			}

			return result;
		}

		/// <summary>
		/// Returns true if FlagName is a custom flag (like -3 and -2 that cannot be changed)
		/// </summary>
		/// <returns></returns>
		public bool IsCustomSpecFlag ( string FlagName, string CustomFlagList, string IsManualInstallString )
		{
			bool IsManualInstall = false;
			bool bResult = false;

			// Convert.ToBoolean returns false for null and throws for empty or non-boolean text.
			IsManualInstall = System.Convert.ToBoolean( IsManualInstallString );

			// Only three flag names can be locked: DeployOnly by the manual-install value,
			// RebootMayOccur by -3 and RebootIsRequired by -2 in the custom list. Any other name
			// gives false.
			if( (FlagName == "DeployOnly" && IsManualInstall != false) ||
				(FlagName == "RebootMayOccur" && DWUtils.SearchForFlaginFlagText("-3", CustomFlagList)) ||
				(FlagName == "RebootIsRequired" && DWUtils.SearchForFlaginFlagText("-2", CustomFlagList)) )
			{
				bResult = true;
			}

			return bResult;
		}

		/// <summary>
		/// For one flag name, sets RetFlag to whether its checkbox is checked and IsCheckboxEnabled
		/// to whether it is enabled, and returns the attribute text. A locked custom flag is
		/// checked and enabled. Otherwise the box is checked when its SelectFlag appears in
		/// SelectFlagList, and disabled with "disabled" returned when neither its SelectFlag nor
		/// its DisplayFlag is present. A name missing from FlagData gives "", unchecked and
		/// enabled.
		/// </summary>
		public string IsFlagAvailable 
			( 
			ref dsDeploy dsTemp, 
			ref bool RetFlag, 
			ref bool IsCheckboxEnabled, 
			string FlagName, 
			string IsManualInstallString, 
			string SelectFlagList, 
			string DisplayFlagList, 
			string CustomFlagList 
			)
		{
			string sFlag = "";
			string DisplayFlag = "";
			string MyRetString = "";
			DataView dv = null;
			bool TempSelectSupp = false;
			bool TempDisplaySupp = false;
				
			RetFlag = false;
			IsCheckboxEnabled = true;

			// Single quotes are doubled so the DataView filter reads the name as one string
			// literal; a null name filters on "".
			dv = new DataView( dsTemp.Tables["FlagData"], "FlagName = '" + ( FlagName == null ? "" : FlagName.Replace( "'", "''" ) ) + "'", null, DataViewRowState.CurrentRows );

			if( dv != null && dv.Count > 0 )
			{
				sFlag = dv[0]["SelectFlag"].ToString();
				DisplayFlag = dv[0]["DisplayFlag"].ToString();

				TempSelectSupp = false;
				TempDisplaySupp = false;

				TempSelectSupp = DWUtils.SearchForFlaginFlagText( sFlag, SelectFlagList );
				TempDisplaySupp = DWUtils.SearchForFlaginFlagText( DisplayFlag, DisplayFlagList );

				if ( IsCustomSpecFlag( FlagName, CustomFlagList, IsManualInstallString ) )
				{
					RetFlag = true;
				}
				else if( !TempSelectSupp && !TempDisplaySupp ) 
				{
					MyRetString = "disabled";
					IsCheckboxEnabled = false;
				}

				if( !RetFlag )
				{
					if( TempSelectSupp )
					{
						RetFlag = true;
					}
					else
					{
						RetFlag = false;
					}
				}
			}

			return MyRetString;
		}

		/// <summary>
		/// Sets or clears "-sc" on each selected chained package whose -sc state differs from
		/// IsSelected, passes the result through SmartFlagAction("SuppressChainReboot") and stores
		/// a new WillReboot message and flag. It then recomputes the last chained row with
		/// IsLastChainable true and the Dirtyness gathered from the changed rows, so that row can
		/// show the end-of-chain reboot.
		/// </summary>
		public void ResetChainPkgs ( bool IsSelected, ref dsDeploy dsTemp )
		{
			DataView dvSelected = null;
			DataRow dr = null;
			int FirstOrderableNumber = 0;
			int NextOrderableNumber = 0;
			string sPFlags = "";
			string sRFlags = "";
			DIRTYNESS Dirtyness = DIRTYNESS.CLEAN;

			//get packages that are selected
			dvSelected = new DataView(dsTemp.Tables["Packages"], "Selected=true","Order_Number asc", DataViewRowState.CurrentRows);
			FirstOrderableNumber = GetFirstOrderableNumber(ref dvSelected);

			// Example: rows 1–3 chained and row 4 not gives First 4, Next 3, index 2. With no
			// chained front group First is 1 and Next 0, so no row in the loop counts as last
			// chainable.
			NextOrderableNumber = FirstOrderableNumber - 1;

			for ( int col = 0; col < dvSelected.Count; col++ )
			{
				dr = dvSelected[col].Row;
				// Only chained rows whose -sc presence disagrees with IsSelected change. Example:
				// IsSelected true edits a "-c" row but skips a "-c -sc" row.
				if( DWUtils.SearchForFlaginFlagText( "-c",  dr["SelectedFlags"].ToString() ) &&
					IsSelected != DWUtils.SearchForFlaginFlagText( "-sc",  dr["SelectedFlags"].ToString() ) )
				{
					if ( IsSelected )
					{
						sPFlags = SmartFlagAction ( "SuppressChainReboot", IsSelected, DWUtils.AddToText( "-sc",  dr["SelectedFlags"].ToString() ), dr["DisplayedFlags"].ToString() );
					} 
					else
					{
						sPFlags = SmartFlagAction ( "SuppressChainReboot", IsSelected, DWUtils.RemoveFromText( "-sc",  dr["SelectedFlags"].ToString() ), dr["DisplayedFlags"].ToString() );
					}

					bool bWillReboot = false;
					bool IsLastChainable = false;
					if ( ( NextOrderableNumber - 1 ) == col )
					{
						IsLastChainable = true;
					}
					// Dirtyness carries over only across the changed rows, since unchanged rows
					// skip this call.
					sRFlags = CalcWillRebootMesg(dr["SelectedFlags"].ToString(),
												dr["DisplayedFlags"].ToString(), 
												dr["CustomFlags"].ToString(), 
												IsLastChainable,
												ref dsTemp, 
												ref Dirtyness,
												ref bWillReboot);

					dr.BeginEdit();
					dr["SelectedFlags"] = sPFlags;
					dr["WillReboot"] = sRFlags;
					dr["WillRebootYesOrNoDammit"] = bWillReboot;
					dr.EndEdit();
				}
			}

			// First is recomputed after the edits. When it is 1, Next keeps its earlier value, and
			// the range check below decides whether a row is picked.
			FirstOrderableNumber = GetFirstOrderableNumber(ref dvSelected);
			if ( FirstOrderableNumber > 1 )
			{
				NextOrderableNumber = FirstOrderableNumber - 1;
			}

			dr = null;
			if ( NextOrderableNumber > 0 && NextOrderableNumber <= dvSelected.Count )
			{
				dr = dvSelected[NextOrderableNumber - 1].Row;
			}

			if ( dr != null )
			{
				bool bWillReboot = false;
				//Recalculate the WillReboot message
				sRFlags = CalcWillRebootMesg(dr["SelectedFlags"].ToString(), 
											dr["DisplayedFlags"].ToString(), 
											dr["CustomFlags"].ToString(), 
											true, 
											ref dsTemp, 
											ref Dirtyness,
											ref bWillReboot);

				dr.BeginEdit();
				dr["WillReboot"] = sRFlags;
				dr["WillRebootYesOrNoDammit"] = bWillReboot;
				dr.EndEdit();
			}
		}

		/// <summary>
		/// Picks the reboot icon markup for one package and updates the chain state. The first
		/// matching rule wins, in this order: -z selected, -1 selected, -3 custom, -4 custom, -2
		/// custom with -1d displayed and no -zd, plain -2 custom, then end-of-chain rules for a
		/// DIRTY or NOTSURE chain. Dirtyness and bWillReboot are set on every path, and "" means no
		/// icon. Example: a last chained package with no -sc and no reboot flags, entering DIRTY,
		/// gets the after-installation will-reboot icon and leaves CLEAN.
		/// </summary>
		private string CalcWillRebootMesg( 
											string SelectedFlags, 
											string DisplayedFlags,	
											string OtherFlags, 
											bool IsLastChainable, 
											ref dsDeploy dsTemp, 
											ref DIRTYNESS Dirtyness,
											ref bool bWillReboot )
		{
			string RebootMesg = "";

			if ( DWUtils.SearchForFlaginFlagText( "-z", SelectedFlags ) )
			{
				// Under -z, a custom -2, -3 or -4 leads to the same chain-dependent choice; with
				// none of them the package gets no icon and a CLEAN chain.
				if ( DWUtils.SearchForFlaginFlagText( "-2", OtherFlags ) || 
					 DWUtils.SearchForFlaginFlagText( "-3", OtherFlags ) ||			//-3 and -4 act the same way for this code path
					 DWUtils.SearchForFlaginFlagText( "-4", OtherFlags ) )
				{
					if ( DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) )
					{
						// In a chain only the last package, and only without -sc, gets the
						// will-reboot icon and resets the chain to CLEAN. Earlier links mark it
						// DIRTY with bWillReboot false.
						if ( IsLastChainable && !DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) )
						{
							RebootMesg = "<img src='/images/icons/reboot_will_occur.gif' alt='The computer will reboot during the installation of this package.'>";
							Dirtyness = DIRTYNESS.CLEAN;
							bWillReboot = true;
						}
						else
						{
							RebootMesg = "<img src='/images/icons/reboot_required_dirty_chain.gif' alt='This package will install but no other non-chainable deployments will be given to this computer until it has been rebooted.'>";
							Dirtyness = DIRTYNESS.DIRTY;
							bWillReboot = false;
						}
					}
					else
					{
						RebootMesg = "<img src='/images/icons/reboot_required_dirty.gif' alt='This package will install but no other deployments will be given to this computer until it has been rebooted.'>";
						Dirtyness = DIRTYNESS.DIRTY;
						bWillReboot = false;
					}
				}
				else 
				{
					Dirtyness = DIRTYNESS.CLEAN;
					bWillReboot = false;
				}
			}
			else if ( DWUtils.SearchForFlaginFlagText( "-1", SelectedFlags ) )
			{
				RebootMesg = "<img src='/images/icons/reboot_will_occur.gif' alt='The computer will reboot during the installation of this package.'>";
				Dirtyness = DIRTYNESS.CLEAN;
				bWillReboot = true;
			}
			else if ( DWUtils.SearchForFlaginFlagText( "-3", OtherFlags ) )
			{
				// The -3 will-reboot case needs a chained, last, non -sc package entering DIRTY.
				// It then leaves NOTSURE rather than CLEAN.
				if ( DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) && 
					 IsLastChainable && 
					 !DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) &&
					 Dirtyness == DIRTYNESS.DIRTY )
				{
					RebootMesg = "<img src='/images/icons/reboot_will_occur.gif' alt='The computer will reboot during the installation of this package.'>";
					Dirtyness = DIRTYNESS.NOTSURE;
					bWillReboot = true;
				}
				else
				{
					RebootMesg = "<img src='/images/icons/reboot_may_occur.gif' alt='The computer may reboot during the installation of this package.  The package itself will determine if it needs to reboot or not.'>";
					Dirtyness = DIRTYNESS.CLEAN;
					bWillReboot = true;
				}
			}
			else if ( DWUtils.SearchForFlaginFlagText( "-4", OtherFlags ) )
			{
				if ( DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) )
				{
					if ( IsLastChainable && !DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) )
					{
						RebootMesg = "<img src='/images/icons/reboot_will_occur.gif' alt='The computer will reboot during the installation of this package.'>";
						Dirtyness = DIRTYNESS.CLEAN;
						bWillReboot = true;
					}
					else
					{
						RebootMesg = "<img src='/images/icons/reboot_may_occur_dirty.gif' alt='Reboot may occur. <br>Reboot is required for chain.'>";
						Dirtyness = DIRTYNESS.DIRTY;
						bWillReboot = true;
					}
				}
				else
				{
					// Unchained -4 still marks the chain DIRTY, while unchained -3 leaves it
					// CLEAN.
					RebootMesg = "<img src='/images/icons/reboot_may_occur.gif' alt='The computer may reboot during the installation of this package.  The package itself will determine if it needs to reboot or not.'>";
					Dirtyness = DIRTYNESS.DIRTY;
					bWillReboot = true;
				}
			}
			else if ( DWUtils.SearchForFlaginFlagText( "-2", OtherFlags ) && 
				!DWUtils.SearchForFlaginFlagText( "-zd", DisplayedFlags ) && 
				DWUtils.SearchForFlaginFlagText( "-1d", DisplayedFlags ) )
			{
				// This rule needs -1d displayed and -zd absent. A -2 package without them falls to
				// the next rule and simply gets the will-reboot icon.
				if ( DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) )
				{
					if ( IsLastChainable && !DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) )
					{
						RebootMesg = "<img src='/images/icons/reboot_will_occur.gif' alt='The computer will reboot during the installation of this package.'>";
						Dirtyness = DIRTYNESS.CLEAN;
						bWillReboot = true;
					}
					else
					{
						RebootMesg = "<img src='/images/icons/reboot_required_dirty_chain.gif' alt='This package will install but no other non-chainable deployments will be given to this computer until it has been rebooted.'>";
						Dirtyness = DIRTYNESS.DIRTY;
						bWillReboot = false;
					}
				}
				else
				{
					RebootMesg = "<img src='/images/icons/reboot_required_dirty.gif' alt='This package will install but no other deployments will be given to this computer until it has been rebooted.'>";
					Dirtyness = DIRTYNESS.DIRTY;
					bWillReboot = false;
				}
			}
			else if ( DWUtils.SearchForFlaginFlagText( "-2", OtherFlags ) )
			{
				RebootMesg = "<img src='/images/icons/reboot_will_occur.gif' alt='The computer will reboot during the installation of this package.'>";
				Dirtyness = DIRTYNESS.CLEAN;
				bWillReboot = true;
			}
			else if ( IsLastChainable && !DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) && Dirtyness == DIRTYNESS.DIRTY )
			{
				// These last two rules fire only when the caller passes DIRTY or NOTSURE from
				// earlier links along with IsLastChainable, as ResetChainPkgs does for its final
				// row.
				RebootMesg = "<img src='/images/icons/reboot_will_occur.gif' alt='The computer will reboot after the installation of this package to finish the Q-Chain.'>";
				Dirtyness = DIRTYNESS.CLEAN;
				bWillReboot = true;
			}
			else if ( IsLastChainable && !DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) && Dirtyness == DIRTYNESS.NOTSURE )
			{
				RebootMesg = "<img src='/images/icons/reboot_may_occur_dirty.gif' alt='The computer may reboot after the installation of this package to finish the Q-Chain.'>";
				Dirtyness = DIRTYNESS.CLEAN;
				bWillReboot = true;
			}
			else
			{
				Dirtyness = DIRTYNESS.CLEAN;
				bWillReboot = false;
			}

			return RebootMesg;
		}

		/// <summary>
		/// Returns SelectedFlags adjusted for one checkbox change. Chaining adds -z when -zd is
		/// displayed and drops -1 and -r; unchaining drops -sc. Force reboot drops -sc, -c and -z;
		/// suppressing reboot drops -1, while unsuppressing drops -sc and -c. Suppressing chained
		/// reboot ensures -c, adds -z under -zd and drops -1, and repair and suppress-repair each
		/// drop the other's flag. Callers in this class add or remove the toggled flag first, and
		/// unknown names return the input unchanged.
		/// </summary>
		public string SmartFlagAction (
			string FlagName,
			bool IsSelected,
			string SelectedFlags,
			string DisplayedFlags )
		{
			switch ( FlagName )
			{
				case "Chainable":
					if ( IsSelected )
					{
						//chained and also -zd (displayed) --> -z
						if ( DWUtils.SearchForFlaginFlagText( "-zd", DisplayedFlags ) && !DWUtils.SearchForFlaginFlagText( "-z", SelectedFlags ) )
						{
							// Appended with a leading space, so flags stay separated for the " -"
							// splitting in GetBehaviorImages and ParseFlagData.
							SelectedFlags += " -z";
						}

						//chained removes always reboot
						if ( DWUtils.SearchForFlaginFlagText( "-1", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-1", SelectedFlags );
						}

						//chained removes repair permissions
						if ( DWUtils.SearchForFlaginFlagText( "-r", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-r", SelectedFlags );
						}
					}
					else
					{
						//not chained removes suppress chained reboot
						if ( DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-sc", SelectedFlags );
						}
					}
					break;
				case "ForceReboot":
					if ( IsSelected )
					{
						if ( DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-sc", SelectedFlags );
						}
						if ( DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-c", SelectedFlags );
						}
						if ( DWUtils.SearchForFlaginFlagText( "-z", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-z", SelectedFlags );
						}
					}
					break;
				case "SuppressReboot":
					if ( IsSelected )	//suppress
					{
						if ( DWUtils.SearchForFlaginFlagText( "-1", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-1", SelectedFlags );
						}
					}
					else
					{
						if ( DWUtils.SearchForFlaginFlagText( "-sc", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-sc", SelectedFlags );
						}
						if ( DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-c", SelectedFlags );
						}
					}
					break;
				case "SuppressChainReboot":
					if ( IsSelected )	//suppress chained reboot
					{
						if ( !DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags ) )
						{
							SelectedFlags += " -c";  //chained flag
						}
						if ( DWUtils.SearchForFlaginFlagText( "-zd", DisplayedFlags ) && !DWUtils.SearchForFlaginFlagText( "-z", SelectedFlags ) )
						{
							SelectedFlags += " -z";
						}
						if ( DWUtils.SearchForFlaginFlagText( "-1", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-1", SelectedFlags );
						}
					}
					break;
				case "RepairPermissions":
					if ( IsSelected )	//always repair
					{
						if ( DWUtils.SearchForFlaginFlagText( "-sr", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-sr", SelectedFlags );
						}
					}
					break;
				case "SuppressRepair":
					if ( IsSelected ) //suppress repair
					{
						if ( DWUtils.SearchForFlaginFlagText( "-r", SelectedFlags ) )
						{
							SelectedFlags = DWUtils.RemoveFlagFromFlagList( "-r", SelectedFlags );
						}
					}
					break;
			}

			return SelectedFlags;
		}
		#endregion

		/// <summary>
		/// Reads the "6.1Checkboxes" configuration item on a connection opened and closed around
		/// the call.
		/// </summary>
		public string Get6_1Checkboxes () 
		{
			SqlConnection cn = new SqlConnection( this.SqlConnString );
			cn.Open();
			string sCheckboxes = DBHelper.GetConfigItem( cn, "6.1Checkboxes" );
			cn.Close();

			return sCheckboxes;
		}

		/// <summary>
		/// Chain reboot state passed by ref through CalcWillRebootMesg. The ordering loops merge
		/// row states so the chain state never drops from DIRTY, and NOTSURE replaces only CLEAN.
		/// </summary>
		public enum DIRTYNESS
		{
			CLEAN, NOTSURE, DIRTY
		};
	}
}
