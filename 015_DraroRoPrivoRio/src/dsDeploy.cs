/*
 * Builds a DataSet of eleven tables whose columns are fixed at construction, so code that fills or
 * reads it by table and column name can rely on them existing. The constructor calls InitClass,
 * which adds each table through AddTable from a flat list of alternating column names and types,
 * then sets defaults on the Selected columns. The locale is pinned to en-US, so string comparisons
 * inside the set do not follow the machine's culture.
 */
using System;
using System.Data;

namespace DraroRo.PrivoRio
{
	///<summary>
	///dsDeploy holds the Deployment Wizard's working data between pages (typed DataSet).
	///</summary>
	[Serializable]
	public class dsDeploy : DataSet
	{
		public dsDeploy()
		{
			this.InitClass();
		}

		private void InitClass()
		{
			this.DataSetName = "dsDeploy";
			this.Locale = new System.Globalization.CultureInfo("en-US");

			AddTable("Computers", "AgentID", typeof(string), "AgentName", typeof(string), "OperatingSystem_Name", typeof(string),
				"OperatingSystem_ShortName", typeof(string), "ServicePack", typeof(string), "Platform_Info", typeof(string),
				"Status", typeof(string), "Selected", typeof(bool), "ComputerTable_ID", typeof(int));
			AddTable("Groups", "GroupID", typeof(int), "GroupName", typeof(string), "GroupType", typeof(string),
				"Selected", typeof(bool), "GroupTable_ID", typeof(int));
			// Selected is an int here and in PackageSummary but a bool in Computers, Groups and
			// Packages, so filters must compare with 1 or true to match the table.
			AddTable("CompGroupItems", "Type", typeof(int), "Sort", typeof(string), "Name", typeof(string), "Selected", typeof(int));
			AddTable("PackageSummary", "VendorName", typeof(string), "Selected", typeof(int));
			AddTable("Packages", "PackageID", typeof(string), "PackageName", typeof(string), "PackageDescription", typeof(string),
				"VendorName", typeof(string), "PackageFlags", typeof(string), "ManualInstall", typeof(bool),
				"LicenseURL", typeof(string), "CacheStatus", typeof(string), "CacheStatus_Icon", typeof(string),
				"Selected", typeof(bool), "Order_Number", typeof(int), "PackageTable_ID", typeof(int),
				"SelectedFlags", typeof(string), "DisplayedFlags", typeof(string), "CustomFlags", typeof(string),
				"DupSelectedFlags", typeof(string), "DupDisplayedFlags", typeof(string), "DupCustomFlags", typeof(string),
				"WillReboot", typeof(string), "WillRebootYesOrNoDammit", typeof(bool), "TaskID", typeof(string),
				"TotalAssigned", typeof(int), "TotalSelected", typeof(int), "TotalApplicable", typeof(int));
			AddTable("FlagData", "FlagName", typeof(string), "SelectFlag", typeof(string), "DisplayFlag", typeof(string),
				"FlagDesc", typeof(string), "Icon", typeof(string), "DeploymentMessage", typeof(string), "WillReboot", typeof(int));
			AddTable("DeployData", "TaskID", typeof(string), "DeploymentName", typeof(string), "DeploymentPrefix", typeof(string),
				"StartType", typeof(int), "Manner", typeof(int), "SuspendOnFail", typeof(int), "PatchAgain", typeof(int),
				"ConcurrentDownload", typeof(int), "Notes", typeof(string), "Flags", typeof(string), "ScheduleID", typeof(int));
			AddTable("ScheduleData", "StartDate", typeof(DateTime), "EndDate", typeof(DateTime), "Occurrence", typeof(int),
				"Frequency", typeof(int), "Mon", typeof(int), "Tue", typeof(int), "Wed", typeof(int), "Thur", typeof(int),
				"Fri", typeof(int), "Sat", typeof(int), "Sun", typeof(int), "Day", typeof(int), "Weekday", typeof(int),
				"WeekendDay", typeof(int), "DayNumber", typeof(int), "WeekNumber", typeof(int), "TimeFrequency", typeof(int),
				"TimeType", typeof(int), "HourPref", typeof(int));
			AddTable("NotificationData", "DeploymentNotify", typeof(string), "DeploymentMessage", typeof(string),
				"DeploymentUseAgentNotify", typeof(string), "DeploymentNotificationDuration", typeof(int),
				"DeploymentAllowSnooze", typeof(string), "DeploymentUseAgentSnooze", typeof(string),
				"DeploymentSnoozeDuration", typeof(int), "DeploymentSnoozeLimit", typeof(int), "RebootNotify", typeof(string),
				"RebootMessage", typeof(string), "RebootUseAgentNotify", typeof(string), "RebootNotificationDuration", typeof(int),
				"RebootAllowSnooze", typeof(string), "RebootUseAgentSnooze", typeof(string), "RebootSnoozeDuration", typeof(int),
				"RebootSnoozeLimit", typeof(int));
			AddTable("UserPreferences", "ComputerPagination", typeof(int), "PackagePagination", typeof(int),
				"AnalysisPagination", typeof(int), "OrderPagination", typeof(int), "ConfirmPagination", typeof(int),
				"SummaryPagination", typeof(int), "CachePagination", typeof(int));
			// Commands gets no columns; an empty list just adds the named table, which matches
			// Globals.COMMANDS_TABLE, leaving its schema to whatever fills it, e.g. a data adapter
			// that adds columns from a query.
			AddTable("Commands");

			// Without these defaults a new row's Selected would be DBNull, so a cast to bool would
			// throw and a filter on true would skip the row; with them, every added row starts
			// unselected.
			this.Tables["Computers"].Columns["Selected"].DefaultValue = false;
			this.Tables["Groups"].Columns["Selected"].DefaultValue = false;
			this.Tables["Packages"].Columns["Selected"].DefaultValue = false;
			this.Tables["CompGroupItems"].Columns["Selected"].DefaultValue = 0;
			this.Tables["PackageSummary"].Columns["Selected"].DefaultValue = 0;
		}

		/// <summary>
		/// columns must alternate name and Type: an odd-length list throws
		/// IndexOutOfRangeException, and a wrong element type throws InvalidCastException. Example:
		/// ("PackageSummary", "VendorName", typeof(string), "Selected", typeof(int)) runs the loop
		/// for i = 0 and i = 2 and adds two columns.
		/// </summary>
		private void AddTable(string tableName, params object[] columns)
		{
			DataTable table = new DataTable(tableName);
			for (int i = 0; i < columns.Length; i += 2)
			{
				table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
			}
			// Tables.Add throws DuplicateNameException for a name already present, so each table
			// name may be added only once.
			this.Tables.Add(table);
		}
	}
}
