/*
 * Lets a user who has group-creation access create a new custom group or update an existing one,
 * with a name, a description and a comma-separated computer list, and shows the save results in a
 * grid. On first load the client ID from the user profile goes into a hidden label. On every
 * postback that label keys the session-cached group table and the profile check. Cancel clears
 * both session entries so the next visit reloads them.
 */
using System;
using System.ComponentModel;
using System.Data;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using  DraroRo.PrivoRio;

using PLTrace = DraroRo.PrivoRio.Publish;

namespace DraroRo.VELVALIO.Groups
{
	/// <summary>
	/// Summary description for GroupMgMt.
	/// </summary>
	public class GroupMgMt : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.RadioButtonList rblActionType;
		protected System.Web.UI.WebControls.TextBox tbGroupName;
		protected System.Web.UI.WebControls.DropDownList ddlGroupName;
		protected System.Web.UI.WebControls.TextBox tbGroupDesc;
		protected System.Web.UI.WebControls.DropDownList ddlGroupList1;
		protected System.Web.UI.WebControls.TextBox tbCompList;
		protected System.Web.UI.WebControls.CheckBox cbBaseline;
		protected System.Web.UI.WebControls.DropDownList ddlBaseline;
		/// <summary>
		/// Hidden on the client by a display:none style but kept in view state, so it carries the
		/// client ID from the first request into every postback.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblClientID;
		protected System.Web.UI.WebControls.Button butSave;
		protected System.Web.UI.WebControls.DataGrid dgStatus;
		protected System.Web.UI.WebControls.Button butCan;

		private const string PageLocation = "Advanced Group Management";
		private DataTable dtGroups = null;
		private DataView dvAllGroups = null;
		private DataView dvCustomGroups = null;
		private UserProfile UserObj = null;
		private bool CreateNewGroup;
		private string SQLConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
		DraroRo.PrivoRio.Groups GroupObj = null;
		private void Page_Load(object sender, System.EventArgs e)
		{
			GroupObj = new DraroRo.PrivoRio.Groups(this.SQLConnString);
			// The client-side ValidateDesc function decides whether the save postback happens at
			// all; returning false cancels it.
			this.butSave.Attributes.Add("onclick","return(ValidateDesc())");

			if (!Page.IsPostBack)
			{
				CreateNewGroup = true;
				this.rblActionType.SelectedIndex = 0;
				this.tbGroupName.Visible = true;
				this.ddlGroupName.Visible = false;
				this.ddlBaseline.Enabled = false;
				this.lblClientID.Attributes.Add("style","display:none");
				// Must run before GetGroupTable below, because it fills lblClientID, which
				// GetGroupTable parses and uses in its session key.
				UserObj = SetUserProfile();
			}
			else
			{
				UserObj= GetUserProfile();
			}
			
			// Server.Transfer ends this page's processing, so nothing below runs for a user
			// without this right.
			if (!UserObj.CheckSecurityAccess("Group Creation"))
			{
				Server.Transfer("/ErrorMessages/AccessDenied.aspx");
			}
			else
			{
				dtGroups=GetGroupTable();
				if (!Page.IsPostBack)
				{
					dvAllGroups = GetGroupsView(this.dtGroups,false);
					dvCustomGroups = GetGroupsView(this.dtGroups,true);

					SetGroupsDDL(dvCustomGroups,ref ddlGroupName);
					SetGroupsDDL(dvAllGroups,ref ddlGroupList1);
					SetGroupsDDL(dvAllGroups,ref ddlBaseline);
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.butCan.Click += new System.EventHandler(this.butCan_Click);
			this.rblActionType.SelectedIndexChanged += new System.EventHandler(this.rblActionType_SelectedIndexChanged);
			this.ddlGroupName.SelectedIndexChanged += new System.EventHandler(this.ddlGroupName_SelectedIndexChanged);
			this.tbGroupDesc.TextChanged += new System.EventHandler(this.tbGroupDesc_TextChanged);
			this.ddlGroupList1.SelectedIndexChanged += new System.EventHandler(this.ddlGroupList1_SelectedIndexChanged);
			this.cbBaseline.CheckedChanged += new System.EventHandler(this.cbBaseline_CheckedChanged);
			this.butSave.Click += new System.EventHandler(this.butSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// A GroupID of zero or below returns an empty description without a database call, which
		/// covers the -1 placeholder row.
		/// </summary>
		private string GetGroupDesc(int GroupID)
		{
			string strRetVal = "";
				//
			// Currently this logic will never be triggered as the UI will not be
			// displaying any groups where the GroupID parameter is -1
			//
			if (GroupID > 0)
			{
				strRetVal = GroupObj.GetGroupDesc(GroupID);
			}
			return strRetVal;
		}


		/// <summary>
		/// Loads the group table for the client in lblClientID at most once per session per client.
		/// On a cache miss it appends a placeholder row with GroupID and RowID -1, which the
		/// RowID-ascending views put ahead of rows with non-negative RowIDs. Throws if lblClientID
		/// is empty or not numeric.
		/// </summary>
		private DataTable GetGroupTable()
		{
			DataTable dtbl = null;
			string sessionKey = null;
			int ClientID = -1;

			sessionKey = "Groups_" +  this.lblClientID.Text;
			ClientID = System.Convert.ToInt32(this.lblClientID.Text);
			dtbl = (DataTable)Session[sessionKey];
			if (dtbl == null)
			{
				dtbl = GroupObj.GetGroupTable(System.Convert.ToInt32(ClientID),Session["Contact_ID"].ToString());

				//
				// Inject a row with a default group name and description
				//
				DataRow rowNew = dtbl.NewRow();
				rowNew.BeginEdit();
				rowNew["GroupID"]=-1;
				rowNew["GroupName"] = "Select a Group";
				rowNew["RowID"]=-1;
				rowNew["GroupType"]="Custom";
				rowNew.EndEdit();
				dtbl.Rows.Add(rowNew);
				dtbl.AcceptChanges();
				Session.Add(sessionKey,dtbl);
			}

			return dtbl;
		}

		private UserProfile SetUserProfile()
		{
			UserObj = new UserProfile(Session["Account_ID"].ToString(),Session["Contact_ID"].ToString(),this.SQLConnString);
			this.lblClientID.Text = UserObj.DeployID.ToString();
			Session.Add("UserObj",UserObj);
			return UserObj;
		}

		/// <summary>
		/// Restores the profile from the session, or rebuilds it if the entry is gone. When the
		/// hidden label and the profile disagree, the label's value overwrites DeployID and is
		/// saved back. If that conversion fails, the error is logged and the label is reset to the
		/// profile's value.
		/// </summary>
		private UserProfile GetUserProfile()
		{
			UserObj = (UserProfile)Session["UserObj"];
			if (UserObj == null)
			{
				UserObj = new UserProfile(Session["Account_ID"].ToString(),Session["Contact_ID"].ToString(),this.SQLConnString);
				Session.Add("UserObj",UserObj);
			}

			if (this.lblClientID.Text.Length == 0)
			{
				this.lblClientID.Text = UserObj.DeployID.ToString();
			}
			else if (this.lblClientID.Text != UserObj.DeployID.ToString())
			{
				try
				{
					UserObj.DeployID = System.Convert.ToInt32(this.lblClientID.Text);
					Session["UserObj"] = UserObj;
				}
				catch (System.InvalidCastException)
				{
					StringBuilder sbErrorMessage = new StringBuilder();
					sbErrorMessage.Append("Unable to convert the client ID.  Using the new one.");
					sbErrorMessage.Append("Old ID=");
					sbErrorMessage.Append("\r\n");
					sbErrorMessage.Append(this.lblClientID.Text);
					sbErrorMessage.Append(".  New ID=");
					sbErrorMessage.Append(UserObj.DeployID.ToString());
					PLTrace.PublishMessage(sbErrorMessage.ToString(), "ERR", PageLocation);
					this.lblClientID.Text = this.UserObj.DeployID.ToString();
				}
				catch (Exception err)
				{
					StringBuilder sbErrorMessage = new StringBuilder();
					sbErrorMessage.Append("Unable to convert the client ID.  Using the new one.");
					sbErrorMessage.Append("Old ID=");
					sbErrorMessage.Append("\r\n");
					sbErrorMessage.Append(this.lblClientID.Text);
					sbErrorMessage.Append(".  New ID=");
					sbErrorMessage.Append(UserObj.DeployID.ToString());
					sbErrorMessage.Append("\r\n");
					sbErrorMessage.Append(err.Message.ToString());
					PLTrace.PublishMessage(sbErrorMessage.ToString(), "ERR", PageLocation);
					this.lblClientID.Text = UserObj.DeployID.ToString();
				}
			}
			return UserObj;
		}
		/// <summary>
		/// With the flag set, only rows whose GroupType is Custom are kept; otherwise the filter is
		/// null and every row shows. Returns null for a null table.
		/// </summary>
		private DataView GetGroupsView(DataTable dt,Boolean CustomOnlyFlag)
		{
			DataView dvRetVal=null;
			string sFilter=null;

			if (CustomOnlyFlag)
			{
				sFilter = "GroupType = 'Custom'";
			}
			if (dt != null)
			{
				dvRetVal = new DataView(dt,sFilter,"RowID ASC",DataViewRowState.CurrentRows);
			}
			return dvRetVal;
		}
		/// <summary>
		/// Item values are RowIDs, which the selection and save handlers use as indexes into
		/// dtGroups.Rows, so each RowID must equal its row's position in that table.
		/// </summary>
		private void SetGroupsDDL(DataView dv, ref DropDownList ddl)
		{
			ddl.DataSource = dv;
			ddl.DataTextField = "GroupName";
			ddl.DataValueField = "RowID";
			ddl.DataBind();
		}
		/// <summary>
		/// Both branches clear the name box so text typed for a new group never reaches an update;
		/// switching to update rebinds the custom-group list from the cached table.
		/// </summary>
		private void rblActionType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.rblActionType.SelectedIndex == 0)
			{
				CreateNewGroup = true;
				this.tbGroupName.Visible = true;
				this.ddlGroupName.Visible = false;
				tbGroupName.Text = "";
				tbGroupDesc.Text = "";
			}
			else if (this.rblActionType.SelectedIndex == 1)
			{
				CreateNewGroup = false;
				this.tbGroupName.Text = "";
				this.tbGroupName.Visible = false;
				this.ddlGroupName.Visible = true;
				dvCustomGroups = GetGroupsView(dtGroups,true);
				SetGroupsDDL(this.dvCustomGroups,ref ddlGroupName);
			}
		}

		private void cbBaseline_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.cbBaseline.Checked)
			{
				this.ddlBaseline.Enabled=true;
			}
			else
			{
				this.ddlBaseline.Enabled=false;
			}
		}

		/// <summary>
		/// Fills the description box for the chosen group; the placeholder value -1 fails the &gt;=
		/// 0 check and clears the box instead.
		/// </summary>
		private void ddlGroupName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DropDownList ddl = null;
			int WhichItem=-1;
			int GroupID = -1;

			ddl = (DropDownList)sender;
			if (ddl.SelectedIndex != -1)
			{
				WhichItem = Convert.ToInt32(ddl.SelectedValue);
			}
			if (WhichItem >= 0)
			{
				GroupID = (int)dtGroups.Rows[WhichItem]["GroupID"];
				tbGroupDesc.Text = GetGroupDesc(GroupID);
			}
			else
			{
				tbGroupDesc.Text = "";
			}
		}

		/// <summary>
		/// Appends the selected group's members to what is already in the computer list rather than
		/// replacing it: box text A,B plus members C,D gives A,B,C,D, and an empty box gives C,D.
		/// The placeholder's GroupID of -1 is skipped.
		/// </summary>
		private void ddlGroupList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DropDownList ddl = null;
			int WhichItem=-1;
			int GroupID = -1;
			StringBuilder sb = new StringBuilder();
			string tmpCL = "";

			ddl = (DropDownList)sender;
			if (ddl.SelectedIndex != -1)
			{
				WhichItem = Convert.ToInt32(ddl.SelectedValue);
			}
			if (WhichItem >= 0)
			{
				GroupID = (int)dtGroups.Rows[WhichItem]["GroupID"];
			}
			if (GroupID > 0)
			{
				//
				// Participating members of the selected group
				//
				tmpCL = this.GroupObj.GetComputerMembershipInCSVList(GroupID);
				if (tmpCL.Length  > 0)
				{
					//
					// Build the CL taking into account what is already in the box
					//
					sb.Append(this.tbCompList.Text);
					if (sb.Length > 0)
					{
						sb.Append(",");
					}
					sb.Append(tmpCL);
					this.tbCompList.Text = sb.ToString();
				}
			}
		}

		private void tbGroupDesc_TextChanged(object sender, System.EventArgs e)
		{

		}

		private void butSave_Click(object sender, System.EventArgs e)
		{
			bool bCreate= false;
			string GroupName="";
			string GroupDesc="";
			string CompList="";
			int GroupID = -1;
			int ddlWhichItem = -1;
			DataTable StatusTable = null;
			int ClientID= -1;

			// In create mode GroupID stays -1 and a name is sent; in update mode the name stays
			// empty and GroupID comes from the chosen row, staying -1 if the placeholder is
			// selected.
			ClientID = System.Convert.ToInt32(this.lblClientID.Text);
				if (this.rblActionType.SelectedIndex == 0)
				{
					bCreate = true;
					GroupName = this.tbGroupName.Text;
				}
				else
				{
					bCreate = false;
					ddlWhichItem = Convert.ToInt32(this.ddlGroupName.SelectedValue);
					if (ddlWhichItem >=0)
					{
						GroupID = Convert.ToInt32(dtGroups.Rows[ddlWhichItem]["GroupID"]);
					}
				}
				GroupDesc = tbGroupDesc.Text;
				CompList = tbCompList.Text;
				// Turns one computer per line into comma-separated form, so PC1 and PC2 on
				// separate lines become PC1,PC2.
				CompList = CompList.Replace("\r\n",",");
				StatusTable = GroupObj.SaveGroup(bCreate,GroupID,GroupName,GroupDesc,CompList,ClientID,this.UserObj.Contact_ID);
				this.dgStatus.DataSource = StatusTable;
				this.dgStatus.DataBind();
				RegisterStartupScript("showstatus","<script>ShowStatus();</script>");
				// After a save the cancel button reads Close, since its handler only clears
				// session state and closes the window.
				this.butCan.Text = "Close";
		}

		/// <summary>
		/// Removing the cached group table and profile makes the next visit reload both from the
		/// database.
		/// </summary>
		private void butCan_Click(object sender, System.EventArgs e)
		{
			Session.Remove("Groups_" +  this.lblClientID.Text);
			Session.Remove("UserObj");
			RegisterStartupScript("closeout","<script>CloseWin();</script>");
		}
	}
}
