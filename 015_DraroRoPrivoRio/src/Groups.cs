/*
 * Wraps stored procedures for computer groups: reading a group's description, listing its member
 * computers as one CSV string, listing groups with a row index, and saving a group. SaveGroup
 * builds an Action/Status results table and passes it by ref through CreateGroup, SaveGroupDesc
 * and GroupAddCompList, in that order. Each step appends rows to that table and returns false to
 * skip the later steps. Computers are added through a staging list keyed by ClientID: it is
 * cleared, loaded in chunks, committed into the group, then cleared again. All database calls read
 * SqlConnString, so it must be set through the constructor or DBConnString before any method runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DraroRo.PrivoRio
{
	public class Groups
	{
		#region Private Constants
		private const string GroupsSP = "spDeploy_GetComputerGroupList";
		private const string GroupDescSP = "spGroups_GetDesc";
		private const string GroupCompListSP = "spGroups_GetComputerMembers";
		private const string GroupNewSaveSP = "spGroups_ManualCreation";
		private const string GroupSaveDescSP = "spGroups_SetDesc";
		private const string GroupAddSaveSP = "spGroups_AddComputersFromTempList";
		private const string ClearGroupList = "spUI_ClearTempGroupList";
		private const string ClearCompListSP = "spUI_ClearTempAgentList";
		private const string LoadGroupList = "spUI_LoadTempGroupList";
		private const string LoadCompListSP = "spUI_LoadTempAgentList";
		private const string LoadCompNListSP = "spUI_LoadTempAgentNameList";
		/// <summary>
		/// Passed as the source argument to Publish.PublishMessage in most error paths here;
		/// GetGroupDesc passes its own source text instead.
		/// </summary>
		private const string Location = "Group Business Object";
		#endregion

		#region Private Variables
		/// <summary>
		/// Stays empty when the parameterless constructor is used, until DBConnString is assigned.
		/// </summary>
		private string SqlConnString = "";
		#endregion

		#region Public Properties
		public string DBConnString
		{
			get{ return SqlConnString;}
			set{	SqlConnString = value;}
		}
		#endregion

		#region Constructor
		public Groups(string DBConnString)
		{
			SqlConnString = DBConnString;
		}

		public Groups()
		{}
		#endregion

		#region Public Functions
		public string GetGroupDesc(int GroupID)
		{
			string strOutput = "";
			object objReturn = null;

			try
			{
				objReturn = DBHelper.ExecuteScalar(GroupDescSP, SqlConnString, DBHelper.GetIntInputParameter("@Group_ID",GroupID));
				// The exact type must be string; any other scalar type, DBNull included, leaves
				// strOutput as "".
				if (objReturn.GetType() == System.Type.GetType("System.String"))
					strOutput = objReturn.ToString();
			}
			catch (Exception ex)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Unable to get the description for the following group.\r\n");
				sb.Append("GroupID = ");
				sb.Append(GroupID.ToString());
				sb.Append("\r\n");
				sb.Append(ex.Message.ToString());
				Publish.PublishMessage(sb.ToString(), "ERR","PLUS: Advanced Group Management");
				// Callers receive this text in place of a description, so the return value alone
				// does not show that the lookup failed.
				strOutput = "Unable to get the description from the database for the group. See the DraroRo Update's event log for more information.";
			}

			return strOutput;
		}

		/// <summary>
		/// Returns "" for a group with no members. If reading fails part way, the error text is
		/// queued after any names already read, so the CSV can mix computer names with the message.
		/// </summary>
		public string GetComputerMembershipInCSVList(int GroupID)
		{
			string strOutput = "";
			Queue Q = new Queue();
			SqlDataReader dr = null;
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(SqlConnString);
				dr = DBHelper.ExecuteDataReader(GroupCompListSP, conn, DBHelper.GetIntInputParameter("@GroupID", GroupID));
				while (dr.Read())
				{
					Q.Enqueue(dr["ComputerName"].ToString());
				}
			}
			catch (Exception ex)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Unable to get the computer membership for the group.  Group ID=");
				sb.Append(GroupID);
				sb.Append("\r\n");
				sb.Append(ex.Message.ToString());
				Publish.PublishMessage(sb.ToString(), "ERR", Location);
				Q.Enqueue("Unable to get the computer membership for the group.  See the DraroRo Update's Event Log for more details.");
			}
			finally
			{
				// The reader is closed before its connection; both checks allow for a failure
				// before either object was created.
				if (dr != null && !dr.IsClosed)
					dr.Close();
				if (conn != null && conn.State != ConnectionState.Closed)
					conn.Close();
			}

			if (Q.Count > 0)
				strOutput = WebUtils.QueueToCSVString(Q);
                
			return strOutput;
		}

		/// <summary>
		/// Adds a zero-based RowID column after the procedure returns. This method catches no
		/// exceptions, so database errors reach the caller.
		/// </summary>
		public DataTable GetGroupTable(int ClientID, string Contact_ID)
		{
			DataTable dt = new DataTable("Groups");
			DataRow RowState = null;
			dt = DBHelper.ExecuteDataTable(GroupsSP, SqlConnString, DBHelper.GetIntInputParameter("@ClientID",ClientID), DBHelper.GetStringInputParameter("@ContactID",Contact_ID));
			dt.Columns.Add("RowID", System.Type.GetType("System.Int32"));

			// Example: three returned rows get RowID 0, 1 and 2 in the order the procedure
			// returned them.
			for (int i=0; i < dt.Rows.Count; i++)
			{
				RowState = dt.Rows[i];
				RowState.BeginEdit();
				RowState["RowID"] = i;
				RowState.EndEdit();
			}
			// Commits the RowID edits so every row reports RowState Unchanged to later consumers.
			dt.AcceptChanges();
            
			return dt;
		}

		/// <summary>
		/// When CreateFlag is false, the GroupID argument is used as given. When it is true,
		/// CreateGroup overwrites it; it can be -1 only if creation failed, and then the later
		/// steps are skipped. The results table is returned whether or not a step failed.
		/// </summary>
		public DataTable SaveGroup(bool CreateFlag, int GroupID, string GroupName, string GroupDesc, string CompList, int ClientID, string ContactID)
		{
			DataTable dt = CreateResultsTable();
			bool Success = true;
			if (CreateFlag)
				Success = CreateGroup(ref dt, GroupName, ContactID, out GroupID);
			if (Success)
				Success = SaveGroupDesc(ref dt, GroupID, GroupDesc, ContactID);
			if (Success)
				Success = GroupAddCompList(ref dt, GroupID, CompList, ClientID, ContactID);

			return dt;
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Returns false if clearing, loading, committing or the commit result fails. The final
		/// clearing of the staging list runs regardless and does not change the result.
		/// </summary>
		private bool GroupAddCompList(ref DataTable dt, int GroupID, string CompCSV, int ClientID, string ContactID)
		{
			bool Success = true;
			DataRow RowState		= null;
			// Most characters sent in one @AgentNames value, unless a chunk contains no comma.
			int MaxVarCharSize		= 4000;
			string TmpStr			= "";
			int CharLocation		= 0;
			DataTable Results		= null;

			try
			{
				DBHelper.ExecuteNonQuery(ClearCompListSP, SqlConnString, DBHelper.GetIntInputParameter("@ClientID",ClientID));
			}
			catch (Exception ex)
			{
				StringBuilder sb	= new StringBuilder();
				sb.Append("Unable add computers to the group.  Unable to clear out the staging table.");
				sb.Append("\r\n");
				sb.Append(ex.Message.ToString());
				Publish.PublishMessage(sb.ToString(), "ERR",Location);
				sb.Replace("\r\n","<BR>");
				// Each results row is accepted as soon as it is added, so the table never holds
				// pending changes.
				RowState = dt.NewRow();
				RowState.BeginEdit();
				RowState["Action"] = "Adding Computers";
				RowState["Status"] = sb.ToString();
				RowState.EndEdit();
				dt.Rows.Add(RowState);
				dt.AcceptChanges();
				Success = false;
			}

			if (Success)
			{
				// A failed chunk sets Success to false, which ends the loop and leaves the rest of
				// the list unsent.
				while (CompCSV.Length > 0 && Success != false)
				{
					if (CompCSV.Length > MaxVarCharSize)
					{
						// Searches backward from index 4000. Example: in a 5000-character list
						// whose last comma at or before 4000 is at 3990, characters 0–3989 are
						// sent, that comma is dropped, and the loop continues from index 3991.
						// With no comma in range, the whole remainder is sent at once.
						CharLocation = CompCSV.LastIndexOf(",",MaxVarCharSize);
						if (CharLocation == -1)
						{
							TmpStr = CompCSV;
							CompCSV = "";
						}
						else
						{
							TmpStr = CompCSV.Substring(0,CharLocation);
							CompCSV = CompCSV.Substring(CharLocation + 1);
						}
					}
					else
					{
						TmpStr = CompCSV;
						CompCSV = "";
					}

					try
					{
						// Each returned row names a computer that could not be matched; it is
						// reported as "Computer not found" while the loop continues.
						Results = DBHelper.ExecuteDataTable(LoadCompNListSP, SqlConnString, DBHelper.GetIntInputParameter("@ClientID",ClientID), DBHelper.GetUnicodeStringInputParameter("@AgentNames",TmpStr));
					}
					catch (Exception ex)
					{
						StringBuilder sb    = new StringBuilder();
						sb.Append("Unable add computers to the group.  Unable to add computers to the staging table.");
						sb.Append("\r\n");
						sb.Append(ex.Message.ToString());
						Publish.PublishMessage(sb.ToString(), "ERR",Location);
						sb.Replace("\r\n","<BR>");
						RowState = dt.NewRow();
						RowState.BeginEdit();
						RowState["Action"] = "Adding Computers";
						RowState["Status"] = sb.ToString();
						RowState.EndEdit();
						dt.Rows.Add(RowState);
						dt.AcceptChanges();
						Success = false;
					}

					if (Success)
					{
						for (int i=0; i < Results.Rows.Count; i++)
						{
							RowState = dt.NewRow();
							RowState.BeginEdit();
							RowState["Action"] = "Adding Computer:" + Results.Rows[i]["InvalidAgentName"].ToString();
							RowState["Status"] = "Computer not found";
							RowState.EndEdit();
							dt.Rows.Add(RowState);
							dt.AcceptChanges();
						}
					}
				}
			}

			if (Success)
			{
				try
				{
					// Moves the staged computers into the group. Each returned row carries an
					// AgentName and a Message, and these are copied into the results table.
					Results = DBHelper.ExecuteDataTable(GroupAddSaveSP, SqlConnString, DBHelper.GetIntInputParameter("@ClientID", ClientID), DBHelper.GetIntInputParameter("@GroupID", GroupID), DBHelper.GetStringInputParameter("@ContactID", ContactID));
				}
				catch (Exception ex)
				{
					StringBuilder sb    = new StringBuilder();
					sb.Append("Unable add computers to the group.  Unable to add computers to the staging table.");
					sb.Append("\r\n");
					sb.Append(ex.Message.ToString());
					Publish.PublishMessage(sb.ToString(), "ERR",Location);
					sb.Replace("\r\n","<BR>");
					RowState = dt.NewRow();
					RowState.BeginEdit();
					RowState["Action"] = "Adding Computers";
					RowState["Status"] = sb.ToString();
					RowState.EndEdit();
					dt.Rows.Add(RowState);
					dt.AcceptChanges();
					Success = false;
				}

				if (Success)
				{
					// An empty result means no computer was added, so the step counts as failed
					// even though the call succeeded.
					if (Results.Rows.Count == 0)
					{
						StringBuilder sb    = new StringBuilder();
						sb.Append("No agents were added to the group.");
						Publish.PublishMessage(sb.ToString(), "ERR",Location);
						sb.Replace("\r\n","<BR>");
						RowState = dt.NewRow();
						RowState.BeginEdit();
						RowState["Action"] = "Adding Computers";
						RowState["Status"] = sb.ToString();
						RowState.EndEdit();
						dt.Rows.Add(RowState);
						dt.AcceptChanges();
						Success = false;
					}
					else
					{
						for (int i=0; i < Results.Rows.Count; i++)
						{
							RowState = dt.NewRow();
							RowState.BeginEdit();
							RowState["Action"] = "Adding Computer:" + Results.Rows[i]["AgentName"].ToString();
							RowState["Status"] = Results.Rows[i]["Message"].ToString();
							RowState.EndEdit();
							dt.Rows.Add(RowState);
							dt.AcceptChanges();
						}
					}
				}
			}

			try
			{
				// Runs whether or not the earlier steps succeeded, so this ClientID's staging list
				// starts empty on the next call.
				DBHelper.ExecuteNonQuery(ClearCompListSP, SqlConnString, DBHelper.GetIntInputParameter("@ClientID",ClientID));
			}
			catch (Exception ex)
			{
				StringBuilder sb    = new StringBuilder();
				sb.Append("Unable to clear out the staging table.");
				sb.Append("\r\n");
				sb.Append(ex.Message.ToString());
				Publish.PublishMessage(sb.ToString(), "ERR",Location);
				sb.Replace("\r\n","<BR>");
				RowState = dt.NewRow();
				RowState.BeginEdit();
				RowState["Action"] = "Adding Computers";
				RowState["Status"] = sb.ToString();
				RowState.EndEdit();
				dt.Rows.Add(RowState);
				dt.AcceptChanges();
			}
            
			return Success;
		}

		private bool SaveGroupDesc(ref DataTable dt, int GroupID, string GroupDesc, string ContactID)
		{
			bool Success = true;
			DataRow RowState = null;

			try
			{
				// @ModCheck is always passed as 0.
				DBHelper.ExecuteNonQuery(GroupSaveDescSP,SqlConnString, DBHelper.GetIntInputParameter("@Group_ID", GroupID), DBHelper.GetUnicodeStringInputParameter("@Desc", GroupDesc), DBHelper.GetStringInputParameter("@Contact_ID", ContactID), DBHelper.GetIntInputParameter("@ModCheck", 0));
			}
			catch (Exception ex)
			{
				StringBuilder sb    = new StringBuilder();
				sb.Append("Unable to save the description for the group.");
				sb.Append("\r\n");
				sb.Append("Description=");
				sb.Append(GroupDesc);
				sb.Append(ex.Message.ToString());
				Publish.PublishMessage(sb.ToString(), "ERR",Location);
				sb.Replace("\r\n","<BR>");
				RowState = dt.NewRow();
				RowState.BeginEdit();
				RowState["Action"] = "Save Description";
				RowState["Status"] = sb.ToString();
				RowState.EndEdit();
				dt.Rows.Add(RowState);
				dt.AcceptChanges();
				Success = false;
			}

			// A success row is written only when the update raised no exception.
			if (Success)
			{
				RowState = dt.NewRow();
				RowState.BeginEdit();
				RowState["Action"] = "Save Description";
				RowState["Status"] = "Saved";
				RowState.EndEdit();
				dt.Rows.Add(RowState);
				dt.AcceptChanges();
			}

			return Success;
		}

		/// <summary>
		/// GroupID starts at -1 and is set only from the first returned row. That row's Status is
		/// recorded before GroupID is read, so a bad GroupID yields two rows: the status row and an
		/// error row.
		/// </summary>
		private bool CreateGroup(ref DataTable dt, string GroupName, string ContactID, out int GroupID)
		{
			DataTable Results		= null;
			DataRow RowState		= null;
			bool Success			= true;
			GroupID					= -1;

			try
			{
				Results = DBHelper.ExecuteDataTable(GroupNewSaveSP,SqlConnString, DBHelper.GetStringInputParameter("@Contact_ID",ContactID), DBHelper.GetStringInputParameter("@GroupName",GroupName));
			}
			catch (Exception ex)
			{
				StringBuilder sb    = new StringBuilder();
				sb.Append("Unable to create the group.  Group Name=");
				sb.Append(GroupName);
				sb.Append("\r\n");
				sb.Append(ex.Message.ToString());
				Publish.PublishMessage(sb.ToString(), "ERR",Location);
				sb.Replace("\r\n","<BR>");
				RowState = dt.NewRow();
				RowState.BeginEdit();
				RowState["Action"] = "Create Group";
				RowState["Status"] = sb.ToString();
				RowState.EndEdit();
				dt.Rows.Add(RowState);
				dt.AcceptChanges();
				Success = false;
			}

			if (Success)
			{
				if (Results.Rows.Count == 0)
				{
					StringBuilder sb    = new StringBuilder();
					sb.Append("Unable to obtain the group ID.");
					Publish.PublishMessage(sb.ToString(), "ERR",Location);
					sb.Replace("\r\n","<BR>");
					RowState = dt.NewRow();
					RowState.BeginEdit();
					RowState["Action"] = "Create Group";
					RowState["Status"] = sb.ToString();
					RowState.EndEdit();
					dt.Rows.Add(RowState);
					dt.AcceptChanges();
					Success = false;
				}
				else
				{
					RowState = dt.NewRow();
					RowState.BeginEdit();
					RowState["Action"] = "Create Group";
					RowState["Status"] = Results.Rows[0]["Status"].ToString();
					RowState.EndEdit();
					dt.Rows.Add(RowState);
					dt.AcceptChanges();
					try
					{
						// This unboxing needs the column to hold a boxed Int32; a DBNull or any
						// other numeric type throws InvalidCastException, which is handled below.
						GroupID = (int)Results.Rows[0]["GroupID"];
					}
					catch (System.InvalidCastException)
					{
						StringBuilder sb    = new StringBuilder();
						sb.Append("Unable to obtain the group ID.  Group ID=");
						sb.Append(Results.Rows[0]["GroupID"]);
						sb.Append("\r\n");
						Publish.PublishMessage(sb.ToString(), "ERR",Location);
						sb.Replace("\r\n","<BR>");
						RowState = dt.NewRow();
						RowState.BeginEdit();
						RowState["Action"] = "Create Group";
						RowState["Status"] = sb.ToString();
						RowState.EndEdit();
						dt.Rows.Add(RowState);
						dt.AcceptChanges();
						Success = false;
					}
					catch (Exception ex)
					{
						StringBuilder sb    = new StringBuilder();
						sb.Append("Unable to obtain the group ID.  Group ID=");
						sb.Append(Results.Rows[0]["GroupID"]);
						sb.Append("\r\n");
						sb.Append(ex.Message.ToString());
						Publish.PublishMessage(sb.ToString(), "ERR",Location);
						sb.Replace("\r\n","<BR>");
						RowState = dt.NewRow();
						RowState.BeginEdit();
						RowState["Action"] = "Create Group";
						RowState["Status"] = sb.ToString();
						RowState.EndEdit();
						dt.Rows.Add(RowState);
						dt.AcceptChanges();
						Success = false;
					}
				}
			}

			return Success;
		}

		/// <summary>
		/// Defines the two string columns, Action and Status, that every save step fills; rows are
		/// only appended, never updated.
		/// </summary>
		private DataTable CreateResultsTable()
		{
			DataTable dt = new DataTable("Results");
			dt.Columns.Add("Action", System.Type.GetType("System.String"));
			dt.Columns.Add("Status", System.Type.GetType("System.String"));
			return dt;
		}
		#endregion
	}
}
