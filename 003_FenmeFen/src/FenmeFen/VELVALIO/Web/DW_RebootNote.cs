/*
 * Drives one step of a deployment wizard that edits reboot notification settings: whether users
 * are notified, the message, a timeout taken from the agent or set in minutes, and whether and how
 * users may snooze. On first load it takes the deployment ID from the page that transferred here,
 * loads or builds a cached user profile and checks access, then copies row 0 of the cached
 * dataset's NotificationData table into the controls. On postback the change handlers enable or
 * disable dependent inputs, and Back, Next or Finish validate the inputs, write them into the same
 * row and re-cache the dataset before transferring. The dataset and profile are shared with other
 * wizard pages through the application cache, keyed by the deployment ID.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DraroRo.PrivoRio;
using FenmeFen.VELVALIO.WebComponents;

namespace FenmeFen.VELVALIO.Web
{
	// A page to setup reboot and notification options
	public class DW_RebootNote : System.Web.UI.Page
	{
		// Default sorting for the Summary list.
		private const string DefSummarySort = "Name asc";

        // The following two fields are used in Put and Get wizard:
        // Title: Web page/wizard title used to display on top of each page.
        // sourcepage: Keeps track of source web page. This field is used for "Back" wizard control.		
		private const string Title = "Reboot Notification Options";
		public DW_Intro sourcepage;

		// Reference to our WizHeader User Control
		protected WizHeaders WizHeader1;
		// Reference to our WizFooter User Control
		protected WizFooter WizFooter1;

		/// <summary>
		/// Holds the deployment ID that every cache key on this page is built from; it is set in
		/// FetchValues on first load, and on postbacks the label keeps its text through view state.
		/// </summary>
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.RadioButtonList RebootNoteOption;
		protected System.Web.UI.WebControls.Table NotifyUsersTable;
		protected System.Web.UI.WebControls.TextBox Message;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label TimeoutLabel;
		protected System.Web.UI.WebControls.RadioButton AgentTimeout;
		protected System.Web.UI.WebControls.RadioButton CustomTimeout;
		protected System.Web.UI.WebControls.TextBox CustomTimeoutMinutes;
		protected System.Web.UI.WebControls.CheckBox AllowSnooze;
		protected System.Web.UI.WebControls.Table SnoozeTable;
		protected System.Web.UI.WebControls.RadioButtonList SnoozeOption;
		protected System.Web.UI.WebControls.Table CustomSnoozeTable;
		protected System.Web.UI.WebControls.TextBox CustomSnoozeDuration;
		protected System.Web.UI.WebControls.TextBox CustomSnoozeLimit;
		protected System.Web.UI.WebControls.Label ValidatorMessage;
		protected System.Web.UI.WebControls.Table RebootNoteTable;
		protected System.Web.UI.WebControls.Label SnoozeLimitLabel;
		protected System.Web.UI.WebControls.Label SnoozeDurationLabel;

		/// <summary>
		/// Set only by FetchValues, so it stays null on postbacks.
		/// </summary>
		private DraroRo.PrivoRio.UserProfile UserObj = null;
		private bool Debug;

		/// <summary>
		/// Wizard dataset taken from the cache in GetData; SetupPage reads its NotificationData row
		/// and FillDataSet writes to it.
		/// </summary>
		private DraroRo.PrivoRio.dsDeploy dsDeployData = null;
		private string SqlConnString = "";
		private string HelpPage = "DW10";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			// Read before FetchValues and GetData, because the profile, FillDataSet and the cache
			// keys depend on it.
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
            // FetchValues needs the page that transferred here, which is only available on the
            // transfer request; later postbacks reuse the DeployID label's kept text.
            if (!Page.IsPostBack)
            {
                FetchValues();
            }

			// Call the handler methods when the user control buttons raise the events
			WizFooter1.CloseClick  += new CloseClickDelegate(WizFooter1_CloseClick); 
			// Handlers are not kept between requests, so they are attached on every load; control
			// change events are raised after Load, so attaching them here is early enough.
			WizFooter1.NextClick += new NextClickDelegate(WizFooter1_NextClick); 
			WizFooter1.BackClick += new BackClickDelegate(WizFooter1_BackClick); 
			WizFooter1.FinishClick += new FinishClickDelegate(WizFooter1_FinishClick);
			this.RebootNoteOption.SelectedIndexChanged += new System.EventHandler(this.RebootNoteOption_SelectedIndexChanged);
			this.SnoozeOption.SelectedIndexChanged += new System.EventHandler(this.SnoozeOption_SelectedIndexChanged);
			this.AgentTimeout.CheckedChanged += new System.EventHandler(this.Timeout_CheckChanged);
			this.CustomTimeout.CheckedChanged += new System.EventHandler(this.Timeout_CheckChanged);
			this.AllowSnooze.CheckedChanged += new System.EventHandler(this.AllowSnooze_CheckChanged);

			// Load the wizard
			this.GetData();

			// Filling controls from the dataset only on first load keeps a postback from
			// overwriting what the user has just entered.
			if (!Page.IsPostBack)
			{
				WizHeader1.IntroTextString = Title;
				HelpLocation.Text = DWUtils.GetHelpURL(HelpPage,SqlConnString);
				SetupPage();
				WizFooter1.RedoButtonEnable = false;
				WizFooter1.RedoButtonVisible = false;
				WizFooter1.RefreshButtonEnable = false;
				WizFooter1.RefreshButtonVisible = false;
				WizFooter1.CacheButtonEnable = false;
				WizFooter1.CacheButtonVisible = false;
				WizFooter1.AgreeButtonEnable = false;
				WizFooter1.AgreeButtonVisible = false;
				WizFooter1.AgainButtonEnable = false;
				WizFooter1.AgainButtonVisible = false;
				WizFooter1.FinishButtonEnable = true;
				WizFooter1.FinishButtonEnable = true;
				WizFooter1.BackButtonEnable = true;
				WizFooter1.BackButtonVisible = true;
				WizFooter1.NextButtonEnable = true;
				WizFooter1.NextButtonVisible = true;
				WizFooter1.CloseButtonEnable = true;
			}
		}

		private void FetchValues()
		{
			bool userValidForPage = false;

			// After Server.Transfer the request keeps the caller's file path, and Context.Handler
			// is the calling page's instance, so the path tells which page type to cast to. The
			// comparison is exact and case-sensitive; if neither path matches, DeployID keeps its
			// markup text.
			string reqPath = Page.Request.FilePath.ToString();
			if (reqPath == "/Deploy/DW_Confirm.aspx")
			{
				DW_Confirm ConfirmPage = (DW_Confirm)Context.Handler;
				DeployID.Text = Convert.ToString(ConfirmPage.DeployWizID);
			}
			else if (reqPath == "/Deploy/DW_DeployNote.aspx")
			{
				DW_DeployNote ConfirmPage = (DW_DeployNote)Context.Handler;
				DeployID.Text = Convert.ToString(ConfirmPage.DeployWizID);
			}

			// The profile is cached per deployment ID. On a miss it is built from the session IDs,
			// filled, and cached with a 30-minute sliding expiration, so any request within 30
			// minutes of the last use reuses it.
			this.UserObj = (DraroRo.PrivoRio.UserProfile)Cache[DWUtils.GetUserTitle(DeployID.Text)];
			if (this.UserObj == null)
			{
				this.UserObj = new DraroRo.PrivoRio.UserProfile();

				this.UserObj.Account_ID = Session["Account_ID"].ToString();
				this.UserObj.Contact_ID = Session["Contact_ID"].ToString();
				this.UserObj.SQLConnectionString = SqlConnString;
				this.UserObj.FillProfile();
				Cache.Insert(DWUtils.GetUserTitle(DeployID.Text), UserObj, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), CacheItemPriority.AboveNormal, null);
			}
			this.Debug = UserObj.Debug;
			userValidForPage = UserObj.UserSecurityAccess;
			// Access is refused when the session has no contact, an empty one, or the profile
			// denies security access; Response.End stops the rest of the page from running.
			if ((Session["Contact_ID"] == null)||
                (Session["Contact_ID"].ToString().Length == 0)||
				(!userValidForPage))
			{
				Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				Response.End();
			}
		}

		/// <summary>
		/// InitializeComponent attaches Page_Load to the Load event, so it has to run before Load
		/// fires.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Exposed so a page reached by Server.Transfer from here can read it through
		/// Context.Handler, as FetchValues does with its own source pages. Convert.ToInt32 throws
		/// if the label text is not a number.
		/// </summary>
		protected internal Int32 DeployWizID
		{
			get
			{
				return (Convert.ToInt32(DeployID.Text.ToString()));
			}
		}

		/// <summary>
		/// Debug is assigned only in FetchValues, which runs only on first load, so on a postback
		/// this returns the field's default, false.
		/// </summary>
		protected internal bool DebugFlag
		{
			get { return this.Debug; }
		}

		/// <summary>
		/// Must run before SetupPage and before any footer handler, since both use dsDeployData.
		/// </summary>
		private void GetData()
		{
			// Load the dataset or retrieve it from cache 
			dsDeployData = (DraroRo.PrivoRio.dsDeploy)Cache[DWUtils.GetDSTitle(DeployID.Text)];

			// On a cache miss FillDataSet copies the current control values into the new dataset.
			// It returns true whenever no exception occurs, including when NotificationData does
			// not have exactly one row, so in that case the dataset is cached unchanged; the cache
			// entry uses a 30-minute sliding expiration.
			if (dsDeployData == null) // The wizard dataset has not been previously initialized
			{
				dsDeployData = new DraroRo.PrivoRio.dsDeploy();

				if (this.FillDataSet())
				{
					Cache.Insert(DWUtils.GetDSTitle(DeployID.Text), dsDeployData, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), CacheItemPriority.AboveNormal, null);
				}
			}
		}

		/// <summary>
		/// Only a value of exactly "Y" counts as yes; any other value, including an empty or null
		/// column, counts as no. Any exception, such as a missing table, no rows, or a
		/// SelectedValue not in a list, ends setup at that point and returns false, leaving the
		/// controls partly filled; Page_Load ignores the result.
		/// </summary>
		private bool SetupPage()
		{
			bool returnValue = true;
			DataRow thisRow = null;

			try
			{
				thisRow = dsDeployData.Tables["NotificationData"].Rows[0];

				if (thisRow["RebootNotify"].ToString() == "Y")
				{
					this.RebootNoteOption.SelectedValue = "Notify";
					this.AgentTimeout.Enabled = true;
					this.CustomTimeout.Enabled = true;
					this.CustomTimeoutMinutes.Enabled = true;
					this.Message.Enabled = true;
					this.AllowSnooze.Enabled = true;
					this.SnoozeOption.Enabled = true;
					// These two checks read the Deployment columns, not the Reboot ones; the
					// RebootUseAgentSnooze block further down overrides the Enabled state of both
					// fields either way.
					if ((thisRow["DeploymentUseAgentNotify"].ToString() == "Y") &&
						(thisRow["DeploymentAllowSnooze"].ToString() == "Y"))
					{
						this.CustomSnoozeDuration.Enabled = true;
						this.CustomSnoozeLimit.Enabled = true;
					}
					this.NotifyUsersTable.Enabled = true;
				}
				else
				{
					this.RebootNoteOption.SelectedValue = "DoNotNotify";
					this.AgentTimeout.Enabled = false;
					this.CustomTimeout.Enabled = false;
					this.CustomTimeoutMinutes.Enabled = false;
					this.Message.Enabled = false;
					this.AllowSnooze.Enabled = false;
					this.SnoozeOption.Enabled = false;
					this.CustomSnoozeDuration.Enabled = false;
					this.CustomSnoozeLimit.Enabled = false;
					this.NotifyUsersTable.Enabled = false;
				}

				this.Message.Text = thisRow["RebootMessage"].ToString();

				// This runs after the notify branch, so it can override that branch's setting.
				// Example: with RebootNotify "Y" and RebootUseAgentNotify "Y", the minutes box is
				// first enabled and then disabled here.
				if (thisRow["RebootUseAgentNotify"].ToString() == "Y")
				{
					this.AgentTimeout.Checked = true;
					this.CustomTimeout.Checked = false;
					this.CustomTimeoutMinutes.Enabled = false;
				}
				else
				{
					this.AgentTimeout.Checked = false;
					this.CustomTimeout.Checked = true;
					if (this.RebootNoteOption.SelectedValue == "Notify")
					{
						this.CustomTimeoutMinutes.Enabled = true;
					}
				}
				// The stored minutes are shown even when the agent timeout is selected, so
				// switching to custom shows the earlier value.
				this.CustomTimeoutMinutes.Text = thisRow["RebootNotificationDuration"].ToString();

				if (thisRow["RebootAllowSnooze"].ToString() == "Y")
				{
					this.AllowSnooze.Checked = true;
					this.SnoozeTable.Enabled = true;
				}
				else
				{
					this.AllowSnooze.Checked = false;
					this.SnoozeTable.Enabled = false;
				}

				// As with the timeout, the custom snooze fields are enabled only when notification
				// is on; the agent option always disables them.
				if (thisRow["RebootUseAgentSnooze"].ToString() == "Y")
				{
					this.SnoozeOption.SelectedValue = "AgentSnooze";
					this.CustomSnoozeDuration.Enabled = false;
					this.CustomSnoozeLimit.Enabled = false;
					this.CustomSnoozeTable.Enabled = false;
				}
				else
				{
					this.SnoozeOption.SelectedValue = "CustomSnooze";
					if (this.RebootNoteOption.SelectedValue == "Notify")
					{
						this.CustomSnoozeDuration.Enabled = true;
						this.CustomSnoozeLimit.Enabled = true;
						this.CustomSnoozeTable.Enabled = true;
					}
				}
				this.CustomSnoozeDuration.Text = thisRow["RebootSnoozeDuration"].ToString();
				this.CustomSnoozeLimit.Text = thisRow["RebootSnoozeLimit"].ToString();
			}
			catch
			{
				returnValue = false;
			}
			finally
			{
				thisRow = null;
			}

			return returnValue;
		}
		
		/// <summary>
		/// Every setting is stored whether or not it is in use, so SetupPage can restore it later.
		/// Convert.ToInt32 parses the text the same way int.Parse does in ValidatePage, so text
		/// that validation accepted or replaced with a default converts here; other text throws and
		/// the method returns false.
		/// </summary>
		private bool FillDataSet()
		{
			bool returnValue = true;
			DataTable tmpTable = null;
			DataRow thisRow = null;

			try
			{
				//	Get the Options table.
				tmpTable = dsDeployData.Tables["NotificationData"];
				// Only a table with exactly one row is written; with zero or several rows nothing
				// changes and the method still returns true.
				if (tmpTable.Rows.Count == 1)
				{
					thisRow = tmpTable.Rows[0];

					thisRow.BeginEdit();

					if (this.RebootNoteOption.SelectedValue == "Notify")
					{
						thisRow["RebootNotify"] = "Y";
					}
					else
					{
						thisRow["RebootNotify"] = "N";
					}
					thisRow["RebootMessage"] = this.Message.Text;
					if (this.AgentTimeout.Checked)
					{
						thisRow["RebootUseAgentNotify"] = "Y";
					}
					else
					{
						thisRow["RebootUseAgentNotify"] = "N";
					}
					thisRow["RebootNotificationDuration"] = Convert.ToInt32(this.CustomTimeoutMinutes.Text);
					if (this.AllowSnooze.Checked)
					{
						thisRow["RebootAllowSnooze"] = "Y";
					}
					else
					{
						thisRow["RebootAllowSnooze"] = "N";
					}
					if (this.SnoozeOption.SelectedValue == "AgentSnooze")
					{
						thisRow["RebootUseAgentSnooze"] = "Y";
					}
					else
					{
						thisRow["RebootUseAgentSnooze"] = "N";
					}
					thisRow["RebootSnoozeDuration"] = Convert.ToInt32(this.CustomSnoozeDuration.Text);
					thisRow["RebootSnoozeLimit"] = Convert.ToInt32(this.CustomSnoozeLimit.Text);


					thisRow.EndEdit();
				}
			}
			catch
			{
				returnValue = false;
			}
			finally
			{
				tmpTable = null;
				thisRow = null;
			}

			return returnValue;
		}

		/// <summary>
		/// Each check that fails marks its label red and appends a line to ValidatorMessage, so
		/// several errors are shown at once. A field that is not in use never fails and is reset to
		/// a default instead, so FillDataSet can convert it.
		/// </summary>
		private bool ValidatePage()
		{
			this.ValidatorMessage.Text = "";

			bool returnVal = true;
			bool boolTemp1 = true;
			bool boolTemp2 = true;
			bool boolTemp3 = true;

			// Example: a 1,200-character message is rejected when Notify is selected, but with
			// DoNotNotify it is silently replaced by the default text.
			if (this.Message.Text.Length > 1000)
			{
				//	If we have to notify end users...
				if (this.RebootNoteOption.SelectedValue == "Notify")
				{
					//	Bad message.
					returnVal = false;
					this.MessageLabel.ForeColor = System.Drawing.Color.Red;
					this.ValidatorMessage.Text += "The Reboot Message may not exceed 1000 characters.<br>";
				}
				else
				{
					//	Not going to notify.  Use the default message.
					this.Message.Text = "Deployment of (%Package_Name%) requires the computer to be rebooted.";
				}
			}

			int itemp;

			try
			{
				itemp = int.Parse(this.CustomTimeoutMinutes.Text);
				// A value of 0 fails, with a red label and message text, only when the setting is
				// in use. Negative values pass.
				if ((itemp == 0) && (this.CustomTimeout.Checked) && (this.RebootNoteOption.SelectedValue == "Notify"))
				{
					boolTemp1 = false;
					this.TimeoutLabel.ForeColor = System.Drawing.Color.Red;
					this.ValidatorMessage.Text += "The Custom Timeout may not be zero.<br>";
				}
			}
			catch
			{
				//	Need to notify end users...
				if ((this.CustomTimeout.Checked) && (this.RebootNoteOption.SelectedValue == "Notify"))
				{
					//	Bad number.
					boolTemp1 = false;
					this.TimeoutLabel.ForeColor = System.Drawing.Color.Red;
					this.ValidatorMessage.Text += "The Custom Timeout must be a valid number.<br>";
				}
				else
				{
					//	Not going to notify.  Use a default value.
					boolTemp1 = true;
					this.CustomTimeoutMinutes.Text = "2";
				}
			}

			try
			{
				// Same rule as the timeout, but the field is in use only when notification is on,
				// snooze is allowed and the custom snooze option is selected.
				itemp = int.Parse(this.CustomSnoozeDuration.Text);
				if ((itemp == 0) && (this.AllowSnooze.Checked) && (this.SnoozeOption.SelectedValue == "CustomSnooze") && (this.RebootNoteOption.SelectedValue == "Notify"))
				{
					boolTemp2 = false;
					this.SnoozeDurationLabel.ForeColor = System.Drawing.Color.Red;
					this.ValidatorMessage.Text += "The Custom Snooze Duration may not be zero.<br>";
				}
			}
			catch
			{
				//	Need to notify end users...
				if ((this.AllowSnooze.Checked) && (this.SnoozeOption.SelectedValue == "CustomSnooze") && (this.RebootNoteOption.SelectedValue == "Notify"))
				{
					//	Bad number.
					boolTemp2 = false;
					this.SnoozeDurationLabel.ForeColor = System.Drawing.Color.Red;
					this.ValidatorMessage.Text += "The Custom Snooze Duration must be a valid number.<br>";
				}
				else
				{
					//	Not going to notify.  Use a default value.
					boolTemp2 = true;
					// Example: "abc" with snooze not allowed becomes "60" and the check passes.
					this.CustomSnoozeDuration.Text = "60";
				}
			}

			try
			{
				// Uses the same in-use condition as the snooze duration.
				itemp = int.Parse(this.CustomSnoozeLimit.Text);
				if ((itemp == 0) && (this.AllowSnooze.Checked) && (this.SnoozeOption.SelectedValue == "CustomSnooze") && (this.RebootNoteOption.SelectedValue == "Notify"))
				{
					boolTemp3 = false;
					this.SnoozeLimitLabel.ForeColor = System.Drawing.Color.Red;
					this.ValidatorMessage.Text += "The Custom Snooze Limit may not be zero.<br>";
				}
			}
			catch
			{
				//	Need to notify end users...
				if ((this.AllowSnooze.Checked) && (this.SnoozeOption.SelectedValue == "CustomSnooze") && (this.RebootNoteOption.SelectedValue == "Notify"))
				{
					//	Bad number.
					boolTemp3 = false;
					this.SnoozeLimitLabel.ForeColor = System.Drawing.Color.Red;
					this.ValidatorMessage.Text += "The Custom Snooze Limit must be a valid number.<br>";
				}
				else
				{
					//	Not going to notify.  Use a default value.
					boolTemp3 = true;
					this.CustomSnoozeLimit.Text = "15";
				}
			}

			returnVal = returnVal && boolTemp1 && boolTemp2 && boolTemp3;

			return returnVal;
		}

		/// <summary>
		/// Nothing is written back unless validation passes. A false result leaves the user on this
		/// page with the validator messages shown.
		/// </summary>
		private bool PageDone()
		{
			bool result = ValidatePage();

			if (result)
			{
				try
				{
					if (this.FillDataSet())
					{
						// The dataset is stored again under the same key; unlike the Insert calls,
						// the indexer passes no expiration or priority settings.
						Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
					}
					else
					{
						result = false;
					}
				}
				catch
				{
					result = false;
				}
			}

			return result;
		}

		// Handler for the user control Close click -->
		private void WizFooter1_CloseClick(Object sender, EventArgs e) 
		{
			// Return to main page
            Server.Transfer("DW_Cleanup.aspx");
		}

		// Handler for the user control Next click -->
		private void WizFooter1_NextClick(Object sender, EventArgs e) 
		{
			// Next and Finish both save and go to the confirmation page; Back also saves before
			// returning, so edits made here are kept. Close transfers without saving.
			if (this.PageDone())
			{
				Server.Transfer("DW_Confirm.aspx");
			}
		}

		// Handler for the user control Back click -->
		private void WizFooter1_BackClick(Object sender, EventArgs e) 
		{
			if (this.PageDone())
			{
				Server.Transfer("DW_DeployNote.aspx");
			}
		}

		// Handler for the user control Finish click -->
		private void WizFooter1_FinishClick(Object sender, EventArgs e) 
		{
			if (this.PageDone())
			{
				Server.Transfer("DW_Confirm.aspx");
			}
		}

		/// <summary>
		/// Mirrors the enable rules in SetupPage: in notify mode the minutes box depends on the
		/// custom timeout button, and the custom snooze fields depend on both the snooze option and
		/// the allow-snooze box. Neither snooze table is changed here.
		/// </summary>
		private void RebootNoteOption_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.RebootNoteOption.SelectedValue == "Notify")
			{
				this.AgentTimeout.Enabled = true;
				this.CustomTimeout.Enabled = true;
				if (this.CustomTimeout.Checked)
				{
					this.CustomTimeoutMinutes.Enabled = true;
				}
				this.Message.Enabled = true;
				this.AllowSnooze.Enabled = true;
				this.SnoozeOption.Enabled = true;
				if ((this.SnoozeOption.SelectedValue == "CustomSnooze") && (this.AllowSnooze.Checked))
				{
					this.CustomSnoozeDuration.Enabled = true;
					this.CustomSnoozeLimit.Enabled = true;
				}
				this.NotifyUsersTable.Enabled = true;
			}
			else
			{
				this.AgentTimeout.Enabled = false;
				this.CustomTimeout.Enabled = false;
				this.CustomTimeoutMinutes.Enabled = false;
				this.Message.Enabled = false;
				this.AllowSnooze.Enabled = false;
				this.SnoozeOption.Enabled = false;
				this.CustomSnoozeDuration.Enabled = false;
				this.CustomSnoozeLimit.Enabled = false;
				this.NotifyUsersTable.Enabled = false;
			}
		}

		/// <summary>
		/// Only the custom snooze option enables the duration and limit fields and their table; the
		/// agent option disables all three.
		/// </summary>
		private void SnoozeOption_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.SnoozeOption.SelectedValue == "CustomSnooze")
			{
				this.CustomSnoozeDuration.Enabled = true;
				this.CustomSnoozeLimit.Enabled = true;
				this.CustomSnoozeTable.Enabled = true;
			}
			else
			{
				this.CustomSnoozeDuration.Enabled = false;
				this.CustomSnoozeLimit.Enabled = false;
				this.CustomSnoozeTable.Enabled = false;
			}
		}

		/// <summary>
		/// Shared by both timeout buttons. One postback can raise it for both, one being checked
		/// and the other unchecked; running it twice gives the same result, since it depends only
		/// on AgentTimeout.
		/// </summary>
		private void Timeout_CheckChanged(object sender, System.EventArgs e)
		{
			if (this.AgentTimeout.Checked)
			{
				this.CustomTimeoutMinutes.Enabled = false;
			}
			else
			{
				this.CustomTimeoutMinutes.Enabled = true;
			}
		}

		/// <summary>
		/// Does not check the notify option; the minimum snooze fields are enabled only when the
		/// custom snooze option is selected.
		/// </summary>
		private void AllowSnooze_CheckChanged(object sender, System.EventArgs e)
		{
			if (this.AllowSnooze.Checked)
			{
				this.SnoozeOption.Enabled = true;
				if (this.SnoozeOption.SelectedValue == "CustomSnooze")
				{
					this.CustomSnoozeDuration.Enabled = true;
					this.CustomSnoozeLimit.Enabled = true;
				}
				this.SnoozeTable.Enabled = true;
			}
			else
			{
				this.SnoozeOption.Enabled = false;
				this.CustomSnoozeDuration.Enabled = false;
				this.CustomSnoozeLimit.Enabled = false;
				this.SnoozeTable.Enabled = false;
			}
		}
	}
}
