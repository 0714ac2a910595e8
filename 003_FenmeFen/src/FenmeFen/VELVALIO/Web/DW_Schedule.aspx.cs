/*
 * Lets a user set when a deployment runs, either once at a chosen date and time or recurring
 * daily, weekly or monthly, with a start, an optional end, and either one time per day or a repeat
 * every N minutes or hours. Each request loads the user profile and the deployment data set from
 * the ASP.NET cache, building and caching them on a miss, and wires the control events. The first
 * request copies the single ScheduleData row into the controls. Change events rebuild the start
 * and end times through UpdateTimeDate, which keeps them as text in labels that hold their value
 * across postbacks. On Next, FillDataSet writes the controls back into the row, the data set is
 * cached again, and the request moves to DW_Options.aspx.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web.UI.WebControls;

using FenmeFen.VELVALIO.WebComponents;

namespace FenmeFen.VELVALIO.Web
{
	/// <summary>
	/// Schedule step of the deployment wizard.
	/// </summary>
	public class DW_Schedule : System.Web.UI.Page
	{
		#region Variable Definitions
		private const string DefSummarySort = "Name asc";
		/// <summary>
		/// Set as the wizard header's intro text on the first request only.
		/// </summary>
		private const string Title = "Schedule Configuration";

		public DW_Intro sourcepage;

		#region Form Controls

		#region Header Table
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		#endregion

		#region Footer Table
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		#endregion

		#region Toolbar Table
		/// <summary>
		/// Holds the deployment wizard ID. Both cache keys are built from this text, and
		/// FetchValues fills it from DW_Options when that page transfers here.
		/// </summary>
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		#endregion

		#region Schedule group
		protected System.Web.UI.WebControls.Table TableOptions;
		protected System.Web.UI.WebControls.RadioButtonList ScheduleType;
		protected System.Web.UI.WebControls.RadioButtonList Occurs;
		protected System.Web.UI.WebControls.RadioButtonList HourPref1;
		protected System.Web.UI.WebControls.Label OneTimeDate;
		/// <summary>
		/// Holds 12 or 24. Page_Load converts it back into ClockPref on every request, so it must
		/// hold an integer by then.
		/// </summary>
		protected System.Web.UI.WebControls.Label ClockPrefTxt;
		/// <summary>
		/// Start date and time as DateTime.ToString() text. Page_Load parses it into NewDate on
		/// every request, under the same culture it was written in.
		/// </summary>
		protected System.Web.UI.WebControls.Label StartDateTxt;
		/// <summary>
		/// End date and time text. A year of 1800 marks "no end date", while the time part still
		/// carries the end of the repeat window.
		/// </summary>
		protected System.Web.UI.WebControls.Label EndDateTxt;
		protected System.Web.UI.WebControls.Label DebugTxt;
		protected System.Web.UI.WebControls.Table OneTimeTable;
		protected System.Web.UI.WebControls.Table ReoccurringTable;
		protected System.Web.UI.WebControls.Table DailyFrequency;
		protected System.Web.UI.WebControls.Table WeeklyFrequency;
		protected System.Web.UI.WebControls.Table MonthlyFrequency;
		protected System.Web.UI.WebControls.DropDownList NumDays;
		protected System.Web.UI.WebControls.DropDownList NumWeeks;
		protected System.Web.UI.WebControls.DropDownList Hour;
		protected System.Web.UI.WebControls.DropDownList Minute;
		protected System.Web.UI.WebControls.DropDownList AMPM;
		protected System.Web.UI.WebControls.CheckBox NoEndDate;
		protected System.Web.UI.WebControls.Calendar OneTimeCalendar;
		protected System.Web.UI.WebControls.Calendar StartDateCalander;
		protected System.Web.UI.WebControls.Calendar EndDateCalander;
		protected System.Web.UI.WebControls.TableCell MonthlyDayOpt1;
		protected System.Web.UI.WebControls.TableCell MonthlyDayOpt2;
		protected System.Web.UI.WebControls.RadioButton MonthlyDay1;
		protected System.Web.UI.WebControls.RadioButton MonthlyDay2;
		protected System.Web.UI.WebControls.DropDownList MonthlyDay_Day;
		protected System.Web.UI.WebControls.DropDownList MonthlyDay_Month;
		protected System.Web.UI.WebControls.DropDownList MonthlyDay_Week;
		protected System.Web.UI.WebControls.DropDownList MonthlyDay_LongDay;
		protected System.Web.UI.WebControls.DropDownList MonthlyDay_Month2;
		protected System.Web.UI.WebControls.TableCell OccursEveryCell;
		protected System.Web.UI.WebControls.TableCell OccursOnceCell;
		protected System.Web.UI.WebControls.RadioButton OccursEvery;
		protected System.Web.UI.WebControls.RadioButton OccursOnce;
		protected System.Web.UI.WebControls.RadioButtonList HourPref2;
		protected System.Web.UI.WebControls.DropDownList OccursEveryNum;
		protected System.Web.UI.WebControls.DropDownList OccursEveryType;
		protected System.Web.UI.WebControls.DropDownList Hour2;
		protected System.Web.UI.WebControls.DropDownList Minute2;
		protected System.Web.UI.WebControls.DropDownList AMPM2;
		protected System.Web.UI.WebControls.DropDownList Hour3;
		protected System.Web.UI.WebControls.DropDownList Minute3;
		protected System.Web.UI.WebControls.DropDownList AMPM3;
		protected System.Web.UI.WebControls.DropDownList Hour4;
		protected System.Web.UI.WebControls.DropDownList Minute4;
		protected System.Web.UI.WebControls.DropDownList AMPM4;
		protected System.Web.UI.WebControls.CheckBox Mon;
		protected System.Web.UI.WebControls.CheckBox Tue;
		protected System.Web.UI.WebControls.CheckBox Wed;
		protected System.Web.UI.WebControls.CheckBox Thur;
		protected System.Web.UI.WebControls.CheckBox Fri;
		protected System.Web.UI.WebControls.CheckBox Sat;
		protected System.Web.UI.WebControls.CheckBox Sun;
		#endregion

		#endregion

		/// <summary>
		/// Copied from the user profile in FetchValues and exposed through DebugFlag.
		/// </summary>
		private bool Debug;
		/// <summary>
		/// Start date and time built by UpdateTimeDate from the calendars and hour/minute lists.
		/// FillDataSet stores it as StartDate.
		/// </summary>
		private DateTime NewDate;
		/// <summary>
		/// 12 or 24. It selects which hour list range (1 to 12 or 0 to 23) is in use and whether
		/// the AM/PM lists take part in building times.
		/// </summary>
		private int ClockPref;

		/// <summary>
		/// Cached per deployment ID for 30 minutes of sliding expiration. FetchValues creates it on
		/// a miss.
		/// </summary>
		private DraroRo.PrivoRio.UserProfile UserObj = null;
		/// <summary>
		/// The deployment data set shared through the cache. Only row 0 of its ScheduleData table
		/// is read or written here.
		/// </summary>
		private DraroRo.PrivoRio.dsDeploy dsDeployData = null;
		private string SqlConnString = "";
		/// <summary>
		/// Culture patterns that are combined into the display format for OneTimeDate.
		/// </summary>
		private string CultureDateFormat = "";
		private string CultureTimeFormat = "";
		/// <summary>
		/// Fallbacks kept when the culture's designators are empty. These strings are the AMPM list
		/// items and are also compared in ConvertHourTo24 and GetAMPM, so all of these places agree
		/// on the same two values.
		/// </summary>
		private string AMDesignator = "AM";
		private string PMDesignator = "PM";
		private string HelpPage = "DW6";
		#endregion

		public DW_Schedule()
		{
		}

		/// <summary>
		/// The order of the steps matters. FetchValues fills DeployID, which GetData needs for its
		/// cache key, and GetData must load the data set and designators before SetupPage fills
		/// controls from them.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// ToString throws if the "plus" app setting is missing, so the page cannot load
			// without it.
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
			FetchValues();

			#region Wire Events
			// Events are wired on every request, not only the first, because ASP.NET raises
			// postback change events after Load and handlers attached in code do not persist
			// between requests.
			WizFooter1.CloseClick += new CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.NextClick += new NextClickDelegate(WizFooter1_NextClick);
			ScheduleType.SelectedIndexChanged += new System.EventHandler(ScheduleType_SelectedIndexChanged);
			Occurs.SelectedIndexChanged += new System.EventHandler(Occurs_SelectedIndexChanged);
			HourPref1.SelectedIndexChanged += new System.EventHandler(HourPref1_SelectedIndexChanged);
			HourPref2.SelectedIndexChanged += new System.EventHandler(HourPref2_SelectedIndexChanged);
			MonthlyDay1.CheckedChanged += new System.EventHandler(MonthlyDay_CheckChanged);
			MonthlyDay2.CheckedChanged += new System.EventHandler(MonthlyDay_CheckChanged);
			OccursOnce.CheckedChanged += new System.EventHandler(FrequencyType_CheckChanged);
			OccursEvery.CheckedChanged += new System.EventHandler(FrequencyType_CheckChanged);
			NoEndDate.CheckedChanged += new System.EventHandler(NoEndDate_CheckChanged);
			OneTimeCalendar.SelectionChanged += new System.EventHandler(TimeDate_Changed);
			EndDateCalander.SelectionChanged += new System.EventHandler(TimeDate_Changed);
			StartDateCalander.SelectionChanged += new System.EventHandler(TimeDate_Changed);
			Hour.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			Minute.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			AMPM.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			Hour2.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			Minute2.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			AMPM2.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			Hour3.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			Minute3.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			AMPM3.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			Hour4.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			Minute4.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			AMPM4.SelectedIndexChanged += new System.EventHandler(TimeDate_Changed);
			#endregion

			GetData();

			// Controls are filled from the stored row only once. On postbacks they keep the user's
			// edits through view state, so the change handlers work with what was on screen.
			if (!Page.IsPostBack)
			{
				#region Set Button Variables
				WizHeader1.IntroTextString = Title;
				HelpLocation.Text = "DW6";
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
				WizFooter1.FinishButtonEnable = false;
				WizFooter1.FinishButtonVisible = false;
				WizFooter1.BackButtonEnable = false;
				WizFooter1.BackButtonVisible = false;
				WizFooter1.NextButtonEnable = true;
				WizFooter1.NextButtonVisible = true;
				WizFooter1.CloseButtonEnable = true;
				WizFooter1.NextButtonOption = true;
				#endregion
			}

			// ClockPref and NewDate are plain fields that are lost between requests, so they are
			// rebuilt from the labels before any change handler runs. Convert throws if either
			// label is empty.
			ClockPref = Convert.ToInt32(ClockPrefTxt.Text);
			NewDate = Convert.ToDateTime(StartDateTxt.Text);
		}

		#region Values

		/// <summary>
		/// Grab the values from the calling form.
		/// Use the UserRights function to determine what privileges the user has (write)
		/// </summary>
		private void FetchValues()
		{
			bool Authorized = false;
			string path = this.Page.Request.FilePath.ToString();
			// After a Server.Transfer from DW_Options, Request.FilePath still names that page and
			// Context.Handler is its instance, so the ID can be read from it. On postbacks of this
			// page, DeployID keeps its text from view state instead.
			if (path == "/Deploy/DW_Options.aspx")
			{
				DW_Options w = (DW_Options)this.Context.Handler;
				DeployID.Text = Convert.ToString(w.DeployWizID);
			}

			// The cache key comes from the deployment ID. On a miss, the profile is built from the
			// session's account and contact IDs, filled from the database and cached again.
			UserObj = (DraroRo.PrivoRio.UserProfile)Cache[DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text)];
			if (UserObj == null)
			{
				UserObj = new DraroRo.PrivoRio.UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = SqlConnString;
				UserObj.FillProfile();
				// With sliding expiration, each read within 30 minutes keeps the profile cached.
				Cache.Insert(DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text), UserObj, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), System.Web.Caching.CacheItemPriority.AboveNormal, null);
			}

			Debug = UserObj.Debug;
			Authorized = UserObj.UserSecurityAccess;
			// Access is refused when the session has no contact ID or the profile denies security
			// access. Response.End stops the rest of the page from running after the redirect.
			if (Session["Contact_ID"] == null || Session["Contact_ID"].ToString().Length == 0 || !Authorized)
			{
				// inappropriate user rights, redirect to error page.
				Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				Response.End();
			}
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so that Page_Load is attached before the
		/// Load event fires.
		/// </summary>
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Needed Properties
		/// <summary>
		/// Parses the label text on each call, so it reflects whatever FetchValues or view state
		/// left in DeployID. Convert throws if that text is empty or not a number.
		/// </summary>
		protected internal int DeployWizID
		{
			get
			{
				return Convert.ToInt32(DeployID.Text.ToString());
			}
		}

		protected internal bool DebugFlag
		{
			get
			{
				return Debug;
			}
		}
		#endregion

		#region Page Functions
		#region GetData
		/// <summary>
		/// On a cache miss, a new dsDeploy is filled from the current controls by FillDataSet. It
		/// is cached only when that fill succeeds, so a failed fill is attempted again on the next
		/// request.
		/// </summary>
		private void GetData()
		{
			dsDeployData = (DraroRo.PrivoRio.dsDeploy)Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)];
			if (dsDeployData == null)
			{
				dsDeployData = new DraroRo.PrivoRio.dsDeploy();
				if (FillDataSet())
				{
					Cache.Insert(DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text), dsDeployData, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), System.Web.Caching.CacheItemPriority.AboveNormal, null);
				}
			}

			// Passing false ignores user overrides of the regional settings. For en-US this gives
			// the patterns "M/d/yyyy" and "h:mm:ss tt".
			CultureInfo culture = new CultureInfo(CultureInfo.CurrentCulture.Name, false);
			CultureDateFormat = culture.DateTimeFormat.ShortDatePattern.ToString();
			CultureTimeFormat = culture.DateTimeFormat.LongTimePattern.ToString();

			// An empty culture designator would make an empty AMPM list item. Keeping "AM"/"PM" in
			// that case leaves both list items non-empty.
			string designator = culture.DateTimeFormat.AMDesignator;
			if (designator != "")
			{
				AMDesignator = designator;
			}
			designator = "";
			designator = culture.DateTimeFormat.PMDesignator;
			if (designator != "")
			{
				PMDesignator = designator;
			}
		}
		#endregion

		#region SetupPage
		/// <summary>
		/// Fill the controls from the schedule data.
		/// </summary>
		/// <returns>bool</returns>
		private bool SetupPage()
		{
			// Any exception while reading the row or selecting list values is caught and reported
			// as false. Controls set before the failure keep their values.
			bool blnSuccess = true;
			DataRow drSchedule = null;
			try
			{
				// Lists must be filled first because setting SelectedValue to a value that is not
				// in a list throws ArgumentOutOfRangeException.
				LoadItems();
				drSchedule = dsDeployData.Tables["ScheduleData"].Rows[0];
				// Occurrence codes match FillDataSet: 0 is one time, 1 daily, 2 weekly and 3
				// monthly. Any other value shows the recurring table with no frequency panel
				// changed.
				int occurrence = Convert.ToInt32(drSchedule["Occurrence"]);

				if (occurrence == 0)
				{
					ScheduleType.SelectedValue = "OneTime";
					ReoccurringTable.Visible = false;
					OneTimeTable.Visible = true;
				}
				else
				{
					ScheduleType.SelectedValue = "Recurring";
					OneTimeTable.Visible = false;
					ReoccurringTable.Visible = true;

					switch (occurrence)
					{
						case 1:
							Occurs.SelectedValue = "Daily";
							// The stored Frequency must match an item of the 1 to 366 list. For
							// example, 3 selects "3", meaning every 3 days.
							NumDays.SelectedValue = drSchedule["Frequency"].ToString();
							WeeklyFrequency.Visible = false;
							MonthlyFrequency.Visible = false;
							DailyFrequency.Visible = true;
							break;
						case 2:
							Occurs.SelectedValue = "Weekly";
							NumWeeks.SelectedValue = drSchedule["Frequency"].ToString();
							DailyFrequency.Visible = false;
							MonthlyFrequency.Visible = false;
							WeeklyFrequency.Visible = true;
							Mon.Checked = Convert.ToBoolean(drSchedule["Mon"]);
							Tue.Checked = Convert.ToBoolean(drSchedule["Tue"]);
							Wed.Checked = Convert.ToBoolean(drSchedule["Wed"]);
							Thur.Checked = Convert.ToBoolean(drSchedule["Thur"]);
							Fri.Checked = Convert.ToBoolean(drSchedule["Fri"]);
							Sat.Checked = Convert.ToBoolean(drSchedule["Sat"]);
							Sun.Checked = Convert.ToBoolean(drSchedule["Sun"]);
							break;
						case 3:
							Occurs.SelectedValue = "Monthly";
							// A WeekNumber of 0 selects the day-of-month form, such as day 15 of
							// every 2 months from Frequency 2 and DayNumber 15. Any other
							// WeekNumber selects the nth-weekday form.
							if (Convert.ToInt32(drSchedule["WeekNumber"]) == 0)
							{
								MonthlyDay_Month.SelectedValue = drSchedule["Frequency"].ToString();
								MonthlyDay_Day.SelectedValue = drSchedule["DayNumber"].ToString();
								MonthlyDay1.Checked = true;
								MonthlyDay2.Checked = false;
								MonthlyDayOpt1.Enabled = true;
								MonthlyDayOpt2.Enabled = false;
								MonthlyDay_Day.Enabled = true;
								MonthlyDay_Month.Enabled = true;
								MonthlyDay_Week.Enabled = false;
								MonthlyDay_LongDay.Enabled = false;
								MonthlyDay_Month2.Enabled = false;
							}
							else
							{
								MonthlyDay_Month2.SelectedValue = drSchedule["Frequency"].ToString();
								// WeekNumber holds the MonthlyDay_Week list index as FillDataSet
								// stores it, so it is used as an index directly.
								MonthlyDay_Week.SelectedIndex = Convert.ToInt32(drSchedule["WeekNumber"]);
								int dayIndex = 0;
								// The flags are tested in list order from Monday to WeekendDay,
								// and the first one set wins. For example, Weekday = 1 gives index
								// 8, "Week Day". When no flag is set, index 0 (Sunday) remains.
								if (Convert.ToInt32(drSchedule["Mon"]) == 1)
									dayIndex = 1;
								else if (Convert.ToInt32(drSchedule["Tue"]) == 1)
									dayIndex = 2;
								else if (Convert.ToInt32(drSchedule["Wed"]) == 1)
									dayIndex = 3;
								else if (Convert.ToInt32(drSchedule["Thur"]) == 1)
									dayIndex = 4;
								else if (Convert.ToInt32(drSchedule["Fri"]) == 1)
									dayIndex = 5;
								else if (Convert.ToInt32(drSchedule["Sat"]) == 1)
									dayIndex = 6;
								else if (Convert.ToInt32(drSchedule["Day"]) == 1)
									dayIndex = 7;
								else if (Convert.ToInt32(drSchedule["Weekday"]) == 1)
									dayIndex = 8;
								else if (Convert.ToInt32(drSchedule["WeekendDay"]) == 1)
									dayIndex = 9;
								MonthlyDay_LongDay.SelectedIndex = dayIndex;
								MonthlyDay1.Checked = false;
								MonthlyDay2.Checked = true;
								MonthlyDayOpt1.Enabled = false;
								MonthlyDayOpt2.Enabled = true;
								MonthlyDay_Day.Enabled = false;
								MonthlyDay_Month.Enabled = false;
								MonthlyDay_Week.Enabled = true;
								MonthlyDay_LongDay.Enabled = true;
								MonthlyDay_Month2.Enabled = true;
							}
							DailyFrequency.Visible = false;
							WeeklyFrequency.Visible = false;
							MonthlyFrequency.Visible = true;
							break;
					}
				}

				#region Clock Preference
				// HourPref decides the hour lists: 24 fills 0 to 23 and disables AM/PM, while any
				// other value is treated as 12 and fills 1 to 12.
				ClockPref = Convert.ToInt32(drSchedule["HourPref"]);
				ClockPrefTxt.Text = ClockPref.ToString();
				Hour.Items.Clear();
				Hour2.Items.Clear();
				Hour3.Items.Clear();
				Hour4.Items.Clear();
				if (ClockPref == 24)
				{
					HourPref1.SelectedValue = "24";
					HourPref2.SelectedValue = "24";
					for (int i = 0; i <= 23; i++)
					{
						Hour.Items.Add(i.ToString());
						Hour2.Items.Add(i.ToString());
						Hour3.Items.Add(i.ToString());
						Hour4.Items.Add(i.ToString());
					}
					AMPM.Enabled = false;
					AMPM2.Enabled = false;
					AMPM3.Enabled = false;
					AMPM4.Enabled = false;
					if (Convert.ToInt32(Hour.SelectedValue) < 12)
					{
						AMPM.SelectedValue = AMDesignator;
						AMPM2.SelectedValue = AMDesignator;
						AMPM3.SelectedValue = AMDesignator;
						AMPM4.SelectedValue = AMDesignator;
					}
					else
					{
						AMPM.SelectedValue = PMDesignator;
						AMPM2.SelectedValue = PMDesignator;
						AMPM3.SelectedValue = PMDesignator;
						AMPM4.SelectedValue = PMDesignator;
					}
				}
				else
				{
					HourPref1.SelectedValue = "12";
					HourPref2.SelectedValue = "12";
					for (int i = 1; i <= 12; i++)
					{
						Hour.Items.Add(i.ToString());
						Hour2.Items.Add(i.ToString());
						Hour3.Items.Add(i.ToString());
						Hour4.Items.Add(i.ToString());
					}
					AMPM.Enabled = true;
					AMPM2.Enabled = true;
					AMPM3.Enabled = true;
					AMPM4.Enabled = true;
				}
				#endregion

				#region Start Date
				// StartDate feeds the one-time date, the calendars and the matching hour and
				// minute lists. Its hour text must already fit the list range chosen just above.
				DateTime startDate = Convert.ToDateTime(drSchedule["StartDate"]);
				if (ClockPref == 24)
				{
					// Turns 12-hour tokens into 24-hour ones. For example, en-US "h:mm:ss tt"
					// becomes "H:mm:ss tt".
					OneTimeDate.Text = startDate.ToString(CultureDateFormat + " " + CultureTimeFormat.Replace("hh:", "HH:").Replace("h:", "H:"));
					// The leading space makes "H" a custom format instead of an invalid standard
					// one, and Trim removes the space again. For 14:05, this gives "14" for the
					// hour list.
					Hour.SelectedValue = startDate.ToString(" H").Trim();
					// "0#" pads to two digits to match the minute items. For example, 5 becomes
					// "05".
					Minute.SelectedValue = startDate.Minute.ToString("0#");
					AMPM.SelectedValue = GetAMPM(startDate.Hour);
				}
				else
				{
					// Turns 24-hour tokens into 12-hour ones and appends " tt" when the pattern
					// has no designator. For example, "HH:mm:ss" becomes "hh:mm:ss tt".
					string dateFormat = CultureDateFormat + " " + CultureTimeFormat.Replace("HH:", "hh:").Replace("H:", "h:");
					if (dateFormat.IndexOf("tt") == -1)
					{
						dateFormat += " tt";
					}
					OneTimeDate.Text = startDate.ToString(dateFormat);
					Hour.SelectedValue = startDate.ToString(" h").Trim();
					Minute.SelectedValue = startDate.Minute.ToString("0#");
					AMPM.SelectedValue = startDate.ToString(" tt").Trim();
				}
				StartDateTxt.Text = startDate.ToString();
				OneTimeCalendar.SelectedDate = startDate;
				OneTimeCalendar.VisibleDate = OneTimeCalendar.SelectedDate;
				StartDateCalander.SelectedDate = startDate;
				StartDateCalander.VisibleDate = StartDateCalander.SelectedDate;
				#endregion

				#region End Date
				// A null EndDate and a 1800 EndDate both mean no end date. Only a real end date
				// enables and positions the end calendar.
				if (drSchedule["EndDate"] != DBNull.Value)
				{
					DateTime endDate = Convert.ToDateTime(drSchedule["EndDate"]);
					if (endDate.Year != 1800)
					{
						NoEndDate.Checked = false;
						EndDateCalander.Enabled = true;
						EndDateCalander.SelectedDate = endDate;
						EndDateCalander.VisibleDate = EndDateCalander.SelectedDate;
					}
					else
					{
						NoEndDate.Checked = true;
						EndDateCalander.Enabled = false;
					}
					EndDateTxt.Text = endDate.ToString();
				}
				else
				{
					NoEndDate.Checked = true;
					EndDateCalander.Enabled = false;
				}

				// The label is still empty here only when EndDate was null. It gets the 1800-01-01
				// 23:59 sentinel, and the end-time lists show 23:59 or 11:59 PM to match it.
				if (EndDateTxt.Text == "")
				{
					DateTime noEndDate = new DateTime(1800, 1, 1, 23, 59, 0);
					EndDateTxt.Text = noEndDate.ToString();
					if (ClockPref == 24)
					{
						Hour4.SelectedValue = "23";
						Minute4.SelectedValue = "59";
						AMPM4.SelectedValue = PMDesignator;
					}
					else
					{
						Hour4.SelectedValue = "11";
						Minute4.SelectedValue = "59";
						AMPM4.SelectedValue = PMDesignator;
					}
				}
				#endregion

				#region Time Frequency
				// A TimeFrequency of 0 means once per day at the Hour2/Minute2 time. Any other
				// value means repeating every N units inside a window from the Hour3 time to the
				// Hour4 time.
				if (Convert.ToInt32(drSchedule["TimeFrequency"]) == 0)
				{
					OccursOnce.Checked = true;
					OccursEvery.Checked = false;
					OccursOnceCell.Enabled = true;
					OccursEveryCell.Enabled = false;
					OccursEveryNum.Enabled = false;
					OccursEveryType.Enabled = false;
					// In the once-per-day form, the window lists get fixed defaults and are
					// disabled. The Hour2 lists take the start time, in the form that fits the
					// current clock.
					if (ClockPref == 12)
					{
						Hour3.SelectedValue = "12";
						Minute3.SelectedValue = "00";
						AMPM3.SelectedValue = AMDesignator;
						Hour4.SelectedValue = "11";
						Minute4.SelectedValue = "59";
						AMPM4.SelectedValue = PMDesignator;
						Hour2.SelectedValue = startDate.ToString(" h").Trim();
						Minute2.SelectedValue = startDate.Minute.ToString("0#");
						AMPM2.SelectedValue = startDate.ToString(" tt").Trim();
					}
					else
					{
						Hour3.SelectedValue = "12";
						Minute3.SelectedValue = "00";
						AMPM3.SelectedValue = AMDesignator;
						Hour4.SelectedValue = "23";
						Minute4.SelectedValue = "59";
						AMPM4.SelectedValue = PMDesignator;
						Hour2.SelectedValue = startDate.Hour.ToString();
						Minute2.SelectedValue = startDate.Minute.ToString("0#");
						AMPM2.SelectedValue = GetAMPM(Convert.ToInt32(startDate.Hour));
					}
					if (ClockPref == 12)
					{
						AMPM2.Enabled = true;
					}
					Hour2.Enabled = true;
					Minute2.Enabled = true;
					Hour3.Enabled = false;
					Minute3.Enabled = false;
					AMPM3.Enabled = false;
					Hour4.Enabled = false;
					Minute4.Enabled = false;
					AMPM4.Enabled = false;
				}
				else
				{
					OccursOnce.Checked = false;
					OccursEvery.Checked = true;
					OccursOnceCell.Enabled = false;
					OccursEveryCell.Enabled = true;
					OccursEveryNum.Enabled = true;
					OccursEveryType.Enabled = true;
					// The value must be in the 1 to 1440 list. The TimeType index is 0 for minutes
					// and 1 for hours, matching the OccursEveryType item order.
					OccursEveryNum.SelectedValue = drSchedule["TimeFrequency"].ToString();
					OccursEveryType.SelectedIndex = Convert.ToInt32(drSchedule["TimeType"]);
					Hour2.SelectedValue = "12";
					Minute2.SelectedValue = "00";
					AMPM2.SelectedValue = PMDesignator;
					if (ClockPref == 12)
					{
						Hour3.SelectedValue = startDate.ToString(" h").Trim();
						Minute3.SelectedValue = startDate.Minute.ToString("0#");
						AMPM3.SelectedValue = startDate.ToString(" tt").Trim();
						// The window end time is read from EndDate even when its year is the 1800
						// sentinel, because the sentinel still carries the time.
						if (drSchedule["EndDate"] != DBNull.Value)
						{
							DateTime endTime = Convert.ToDateTime(drSchedule["EndDate"]);
							Hour4.SelectedValue = endTime.ToString(" h").Trim();
							Minute4.SelectedValue = endTime.Minute.ToString("0#");
							AMPM4.SelectedValue = endTime.ToString(" tt").Trim();
						}
					}
					else
					{
						Hour3.SelectedValue = startDate.Hour.ToString();
						Minute3.SelectedValue = startDate.Minute.ToString("0#");
						AMPM3.SelectedValue = GetAMPM(Convert.ToInt32(startDate.Hour));
						if (drSchedule["EndDate"] != DBNull.Value)
						{
							DateTime endTime = Convert.ToDateTime(drSchedule["EndDate"]);
							Hour4.SelectedValue = endTime.Hour.ToString();
							Minute4.SelectedValue = endTime.Minute.ToString("0#");
							AMPM4.SelectedValue = GetAMPM(Convert.ToInt32(endTime.Hour));
						}
					}
					Hour2.Enabled = false;
					Minute2.Enabled = false;
					AMPM2.Enabled = false;
					Hour3.Enabled = true;
					Minute3.Enabled = true;
					Hour4.Enabled = true;
					Minute4.Enabled = true;
					if (ClockPref == 12)
					{
						AMPM3.Enabled = true;
						AMPM4.Enabled = true;
					}
				}
				#endregion
			}
			catch
			{
				blnSuccess = false;
			}
			finally
			{
				drSchedule = null;
			}
			return blnSuccess;
		}
		#endregion

		#region LoadItems
		/// <summary>
		/// Builds every fixed list. The MonthlyDay_Week and MonthlyDay_LongDay indexes are stored
		/// as numbers in the row, so changing their item order changes what stored schedules mean.
		/// </summary>
		private void LoadItems()
		{
			NumDays.Items.Clear();
			NumWeeks.Items.Clear();
			// Both lists offer 1 to 366 as the "every N days" and "every N weeks" counts.
			for (int i = 1; i <= 366; i++)
			{
				NumDays.Items.Add(i.ToString());
				NumWeeks.Items.Add(i.ToString());
			}

			AMPM.Items.Clear();
			AMPM.Items.Add(AMDesignator);
			AMPM.Items.Add(PMDesignator);
			AMPM2.Items.Clear();
			AMPM2.Items.Add(AMDesignator);
			AMPM2.Items.Add(PMDesignator);
			AMPM3.Items.Clear();
			AMPM3.Items.Add(AMDesignator);
			AMPM3.Items.Add(PMDesignator);
			AMPM4.Items.Clear();
			AMPM4.Items.Add(AMDesignator);
			AMPM4.Items.Add(PMDesignator);

			OccursEveryType.Items.Clear();
			OccursEveryType.Items.Add("Minute(s)");
			OccursEveryType.Items.Add("Hour(s)");

			Minute.Items.Clear();
			Minute2.Items.Clear();
			Minute3.Items.Clear();
			Minute4.Items.Clear();
			// Minute items are two-digit text, such as "00" to "59", so selections elsewhere use
			// the same "0#" format.
			for (int i = 0; i <= 59; i++)
			{
				Minute.Items.Add(i.ToString("0#"));
				Minute2.Items.Add(i.ToString("0#"));
				Minute3.Items.Add(i.ToString("0#"));
				Minute4.Items.Add(i.ToString("0#"));
			}

			MonthlyDay_Day.Items.Clear();
			for (int i = 1; i <= 31; i++)
			{
				MonthlyDay_Day.Items.Add(i.ToString());
			}

			MonthlyDay_Month.Items.Clear();
			MonthlyDay_Month2.Items.Clear();
			// 1 to 99 is the range for "every N months" in both monthly forms.
			for (int i = 1; i <= 99; i++)
			{
				MonthlyDay_Month.Items.Add(i.ToString());
				MonthlyDay_Month2.Items.Add(i.ToString());
			}

			OccursEveryNum.Items.Clear();
			// 1440 is the number of minutes in a day, which caps the repeat interval.
			for (int i = 1; i <= 1440; i++)
			{
				OccursEveryNum.Items.Add(i.ToString());
			}

			MonthlyDay_Week.Items.Clear();
			MonthlyDay_Week.Items.Add("1st");
			MonthlyDay_Week.Items.Add("2nd");
			MonthlyDay_Week.Items.Add("3rd");
			MonthlyDay_Week.Items.Add("4th");
			MonthlyDay_Week.Items.Add("Last");

			// Index 0 (Sunday) through 9 (Weekend Day) matches the flag order used by SetupPage
			// and FillDataSet.
			MonthlyDay_LongDay.Items.Clear();
			MonthlyDay_LongDay.Items.Add("Sunday");
			MonthlyDay_LongDay.Items.Add("Monday");
			MonthlyDay_LongDay.Items.Add("Tuesday");
			MonthlyDay_LongDay.Items.Add("Wednesday");
			MonthlyDay_LongDay.Items.Add("Thursday");
			MonthlyDay_LongDay.Items.Add("Friday");
			MonthlyDay_LongDay.Items.Add("Saturday");
			MonthlyDay_LongDay.Items.Add("Day");
			MonthlyDay_LongDay.Items.Add("Week Day");
			MonthlyDay_LongDay.Items.Add("Weekend Day");
		}
		#endregion

		#region ResetPageDefaults
		/// <summary>
		/// Zeroes every schedule field except HourPref and StartDate before FillDataSet writes new
		/// values. This way, flags from an earlier choice, such as old weekday ticks, do not carry
		/// over.
		/// </summary>
		private void ResetPageDefaults()
		{
			DataTable tblSchedule = null;
			DataRow drSchedule = null;
			try
			{
				tblSchedule = dsDeployData.Tables["ScheduleData"];
				// The row is reset only when the table has exactly one row. Otherwise it is left
				// as it is.
				if (tblSchedule.Rows.Count == 1)
				{
					drSchedule = tblSchedule.Rows[0];
					drSchedule.BeginEdit();
					drSchedule["EndDate"] = DBNull.Value;
					drSchedule["Occurrence"] = 0;
					drSchedule["Frequency"] = 0;
					drSchedule["Mon"] = 0;
					drSchedule["Tue"] = 0;
					drSchedule["Wed"] = 0;
					drSchedule["Thur"] = 0;
					drSchedule["Fri"] = 0;
					drSchedule["Sat"] = 0;
					drSchedule["Sun"] = 0;
					drSchedule["Day"] = 0;
					drSchedule["Weekday"] = 0;
					drSchedule["WeekendDay"] = 0;
					drSchedule["DayNumber"] = 0;
					drSchedule["WeekNumber"] = 0;
					drSchedule["TimeFrequency"] = 0;
					drSchedule["TimeType"] = 0;
					drSchedule.EndEdit();
				}
				// Stores the data set under its cache key whether or not a row was reset.
				Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			finally
			{
				tblSchedule = null;
				drSchedule = null;
			}
		}
		#endregion

		#region FillDataSet
		/// <summary>
		/// UpdateTimeDate runs first so that NewDate and EndDateTxt reflect the current controls.
		/// ResetPageDefaults then clears the row so that only fields of the chosen schedule type
		/// are set. Any exception returns false.
		/// </summary>
		private bool FillDataSet()
		{
			bool blnSuccess = true;
			DataTable tblSchedule = null;
			DataRow drSchedule = null;
			UpdateTimeDate();
			ResetPageDefaults();
			try
			{
				tblSchedule = dsDeployData.Tables["ScheduleData"];
				drSchedule = tblSchedule.Rows[0];
				drSchedule.BeginEdit();
				// Row writes use the current controls, not the stored values, so this also serves
				// a freshly created data set in GetData.
				drSchedule["HourPref"] = ClockPrefTxt.Text;
				drSchedule["StartDate"] = NewDate;
				if (ScheduleType.SelectedValue == "OneTime")
				{
					// A one-time schedule keeps every field except HourPref and StartDate at the
					// reset value of 0 or null.
					drSchedule["Occurrence"] = 0;
				}
				else
				{
					switch (Occurs.SelectedValue)
					{
						case "Daily":
							drSchedule["Occurrence"] = 1;
							drSchedule["Frequency"] = Convert.ToInt32(NumDays.SelectedValue);
							break;
						case "Weekly":
							drSchedule["Occurrence"] = 2;
							drSchedule["Frequency"] = Convert.ToInt32(NumWeeks.SelectedValue);
							drSchedule["Mon"] = Convert.ToInt32(Mon.Checked);
							drSchedule["Tue"] = Convert.ToInt32(Tue.Checked);
							drSchedule["Wed"] = Convert.ToInt32(Wed.Checked);
							drSchedule["Thur"] = Convert.ToInt32(Thur.Checked);
							drSchedule["Fri"] = Convert.ToInt32(Fri.Checked);
							drSchedule["Sat"] = Convert.ToInt32(Sat.Checked);
							drSchedule["Sun"] = Convert.ToInt32(Sun.Checked);
							break;
						case "Monthly":
							drSchedule["Occurrence"] = 3;
							drSchedule["Frequency"] = 0;
							// Day-of-month form: for example, day 15 every 2 months stores
							// Frequency "2", DayNumber "15" and WeekNumber 0.
							if (MonthlyDay1.Checked)
							{
								drSchedule["Frequency"] = MonthlyDay_Month.SelectedValue;
								drSchedule["DayNumber"] = MonthlyDay_Day.SelectedValue;
								drSchedule["WeekNumber"] = 0;
							}
							else
							{
								drSchedule["Frequency"] = MonthlyDay_Month2.SelectedValue;
								drSchedule["WeekNumber"] = MonthlyDay_Week.SelectedIndex;
								// Nth-weekday form: for example, the last Friday every 3 months
								// stores Frequency "3", WeekNumber 4 and Fri = 1. Index 0, or no
								// selection, sets Sun.
								switch (MonthlyDay_LongDay.SelectedIndex)
								{
									case 1:
										drSchedule["Mon"] = 1;
										break;
									case 2:
										drSchedule["Tue"] = 1;
										break;
									case 3:
										drSchedule["Wed"] = 1;
										break;
									case 4:
										drSchedule["Thur"] = 1;
										break;
									case 5:
										drSchedule["Fri"] = 1;
										break;
									case 6:
										drSchedule["Sat"] = 1;
										break;
									case 7:
										drSchedule["Day"] = 1;
										break;
									case 8:
										drSchedule["Weekday"] = 1;
										break;
									case 9:
										drSchedule["WeekendDay"] = 1;
										break;
									default:
										drSchedule["Sun"] = 1;
										break;
								}
							}
							break;
						default:
							drSchedule["Occurrence"] = 0;
							break;
					}

					// EndDate is stored when a real end date is chosen or when an interval window
					// is in use, so the window's end time is kept even with the 1800 sentinel
					// date. Otherwise it stays null from the reset.
					if (!NoEndDate.Checked || OccursEvery.Checked)
					{
						drSchedule["EndDate"] = Convert.ToDateTime(EndDateTxt.Text);
					}
					// 0 marks once per day. Otherwise, the interval count and unit index are
					// stored.
					if (OccursOnce.Checked)
					{
						drSchedule["TimeFrequency"] = 0;
					}
					else
					{
						drSchedule["TimeFrequency"] = OccursEveryNum.SelectedValue;
						drSchedule["TimeType"] = OccursEveryType.SelectedIndex;
					}
				}
				drSchedule.EndEdit();
			}
			catch
			{
				blnSuccess = false;
			}
			finally
			{
				drSchedule = null;
				tblSchedule = null;
			}
			return blnSuccess;
		}
		#endregion

		#region PageDone
		/// <summary>
		/// Writes the controls into the row only when page validation passed. On success the data
		/// set is stored in the cache again. Any failure returns false, so Next stays on this page.
		/// </summary>
		private bool PageDone()
		{
			bool blnSuccess = IsValid;
			if (blnSuccess)
			{
				try
				{
					if (FillDataSet())
					{
						Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
					}
					else
					{
						blnSuccess = false;
					}
				}
				catch
				{
					blnSuccess = false;
				}
			}
			return blnSuccess;
		}
		#endregion
		#endregion

		#region Time Functions
		#region UpdateClockPreference
		/// <summary>
		/// Saves the three window and time hour selections before the hour lists are cleared,
		/// converts them to the new clock, and finishes with UpdateTimeDate so the stored times
		/// follow the new lists.
		/// </summary>
		private void UpdateClockPreference(int NewClock)
		{
			string hour2Value = Hour2.SelectedValue;
			string hour3Value = Hour3.SelectedValue;
			string hour4Value = Hour4.SelectedValue;
			Hour.Items.Clear();
			Hour2.Items.Clear();
			Hour3.Items.Clear();
			Hour4.Items.Clear();

			if (NewClock == 24)
			{
				// Uses NewDate, which Page_Load rebuilt from StartDateTxt, so the one-time display
				// matches the stored start.
				OneTimeDate.Text = NewDate.ToString(CultureDateFormat + " " + CultureTimeFormat.Replace("hh:", "HH:").Replace("h:", "H:"));
				for (int i = 0; i <= 23; i++)
				{
					Hour.Items.Add(i.ToString());
					Hour2.Items.Add(i.ToString());
					Hour3.Items.Add(i.ToString());
					Hour4.Items.Add(i.ToString());
				}
				// Values from 1 to 12 are read with their designator, so "3" (3 PM on the 12-hour
				// clock) becomes 15:00 in 24-hour mode.
				hour2Value = ConvertHourTo24(Convert.ToInt32(hour2Value), AMPM2.SelectedValue).ToString();
				hour3Value = ConvertHourTo24(Convert.ToInt32(hour3Value), AMPM3.SelectedValue).ToString();
				hour4Value = ConvertHourTo24(Convert.ToInt32(hour4Value), AMPM4.SelectedValue).ToString();
				Hour2.SelectedValue = hour2Value;
				Hour3.SelectedValue = hour3Value;
				Hour4.SelectedValue = hour4Value;
				ClockPrefTxt.Text = "24";
				ClockPref = 24;
				AMPM.Enabled = false;
				AMPM2.Enabled = false;
				AMPM3.Enabled = false;
				AMPM4.Enabled = false;
				// In 24-hour mode the one-time hour comes straight from NewDate. For example, 3:30
				// PM selects "15".
				Hour.SelectedValue = NewDate.Hour.ToString();
				Minute.SelectedValue = NewDate.Minute.ToString("0#");
				AMPM.SelectedValue = NewDate.ToString(" tt").Trim();
				AMPM2.SelectedValue = GetAMPM(Convert.ToInt32(hour2Value));
				AMPM3.SelectedValue = GetAMPM(Convert.ToInt32(hour3Value));
				AMPM4.SelectedValue = GetAMPM(Convert.ToInt32(hour4Value));
			}
			else
			{
				string dateFormat = CultureDateFormat + " " + CultureTimeFormat.Replace("HH:", "hh:").Replace("H:", "h:");
				if (dateFormat.IndexOf("tt") == -1)
				{
					dateFormat += " tt";
				}
				OneTimeDate.Text = NewDate.ToString(dateFormat);
				for (int i = 1; i <= 12; i++)
				{
					Hour.Items.Add(i.ToString());
					Hour2.Items.Add(i.ToString());
					Hour3.Items.Add(i.ToString());
					Hour4.Items.Add(i.ToString());
				}
				ClockPrefTxt.Text = "12";
				ClockPref = 12;
				AMPM.Enabled = true;
				// In 12-hour mode, only the AM/PM lists of the active time section are enabled.
				if (OccursOnce.Checked)
				{
					AMPM2.Enabled = true;
				}
				else
				{
					AMPM3.Enabled = true;
					AMPM4.Enabled = true;
				}
				// For a start of 15:30, this selects "3", "30" and the PM designator.
				Hour.SelectedValue = NewDate.ToString(" h").Trim();
				Minute.SelectedValue = NewDate.Minute.ToString("0#");
				AMPM.SelectedValue = NewDate.ToString(" tt").Trim();
				// Hours outside 1 to 12 become their 12-hour form, and the designator follows the
				// 24-hour value. For example, "13" becomes "1" PM and "0" becomes "12" AM.
				AMPM2.SelectedValue = GetAMPM(Convert.ToInt32(hour2Value));
				AMPM3.SelectedValue = GetAMPM(Convert.ToInt32(hour3Value));
				AMPM4.SelectedValue = GetAMPM(Convert.ToInt32(hour4Value));
				if (Convert.ToInt32(hour2Value) <= 12 && Convert.ToInt32(hour2Value) > 0)
					Hour2.SelectedValue = hour2Value;
				else
					Hour2.SelectedValue = (Convert.ToInt32(hour2Value) == 0 ? 12 : Convert.ToInt32(hour2Value) - 12).ToString();
				if (Convert.ToInt32(hour3Value) <= 12 && Convert.ToInt32(hour3Value) > 0)
					Hour3.SelectedValue = hour3Value;
				else
					Hour3.SelectedValue = (Convert.ToInt32(hour3Value) == 0 ? 12 : Convert.ToInt32(hour3Value) - 12).ToString();
				if (Convert.ToInt32(hour4Value) <= 12 && Convert.ToInt32(hour4Value) > 0)
					Hour4.SelectedValue = hour4Value;
				else
					Hour4.SelectedValue = (Convert.ToInt32(hour4Value) == 0 ? 12 : Convert.ToInt32(hour4Value) - 12).ToString();
			}
			UpdateTimeDate();
		}
		#endregion

		#region UpdateTimeDate
		/// <summary>
		/// Combines calendar dates with the hour and minute lists. One-time schedules use
		/// OneTimeCalendar and return early, leaving EndDateTxt alone. Recurring schedules take the
		/// start from StartDateCalander with Hour2 (once per day) or Hour3 (interval), then build
		/// the end from EndDateCalander or the 1800 sentinel with Hour4.
		/// </summary>
		private void UpdateTimeDate()
		{
			DateTime selectedDate;
			DateTime newValue;

			if (ScheduleType.SelectedValue == "OneTime")
			{
				string displayText;
				// With no calendar selection, SelectedDate is DateTime.MinValue, so the date falls
				// on 1/1/0001.
				selectedDate = OneTimeCalendar.SelectedDate;
				if (ClockPref == 24)
				{
					newValue = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, Convert.ToInt32(Hour.SelectedValue), Convert.ToInt32(Minute.SelectedValue), 0);
					displayText = newValue.ToString(CultureDateFormat + " " + CultureTimeFormat.Replace("hh:", "HH:").Replace("h:", "H:"));
					AMPM.Enabled = false;
					AMPM.SelectedValue = GetAMPM(Convert.ToInt32(Hour.SelectedValue));
				}
				else
				{
					// The 12-hour choice is converted to 0 to 23 for the DateTime constructor. For
					// example, 12 AM becomes 0 and 3 PM becomes 15.
					newValue = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, ConvertHourTo24(Convert.ToInt32(Hour.SelectedValue), AMPM.SelectedValue), Convert.ToInt32(Minute.SelectedValue), 0);
					string dateFormat = CultureDateFormat + " " + CultureTimeFormat.Replace("HH:", "hh:").Replace("H:", "h:");
					if (dateFormat.IndexOf("tt") == -1)
					{
						dateFormat += " tt";
					}
					displayText = newValue.ToString(dateFormat);
					AMPM.Enabled = true;
				}
				NewDate = newValue;
				StartDateTxt.Text = NewDate.ToString();
				OneTimeDate.Text = displayText;
				return;
			}

			if (OccursOnce.Checked)
			{
				selectedDate = StartDateCalander.SelectedDate;
				if (ClockPref == 24)
				{
					newValue = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, Convert.ToInt32(Hour2.SelectedValue), Convert.ToInt32(Minute2.SelectedValue), 0);
					AMPM2.Enabled = false;
					AMPM2.SelectedValue = GetAMPM(Convert.ToInt32(Hour2.SelectedValue));
				}
				else
				{
					newValue = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, ConvertHourTo24(Convert.ToInt32(Hour2.SelectedValue), AMPM2.SelectedValue), Convert.ToInt32(Minute2.SelectedValue), 0);
					AMPM2.Enabled = true;
				}
				NewDate = newValue;
				StartDateTxt.Text = NewDate.ToString();
			}
			else
			{
				selectedDate = StartDateCalander.SelectedDate;
				if (ClockPref == 24)
				{
					newValue = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, Convert.ToInt32(Hour3.SelectedValue), Convert.ToInt32(Minute3.SelectedValue), 0);
					AMPM3.Enabled = false;
					AMPM3.SelectedValue = GetAMPM(Convert.ToInt32(Hour3.SelectedValue));
				}
				else
				{
					newValue = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, ConvertHourTo24(Convert.ToInt32(Hour3.SelectedValue), AMPM3.SelectedValue), Convert.ToInt32(Minute3.SelectedValue), 0);
					AMPM3.Enabled = true;
				}
				NewDate = newValue;
				StartDateTxt.Text = NewDate.ToString();
			}

			// With no end date, the end falls on 1800-01-01 at the Hour4 time. For example, 11:59
			// PM gives 1800-01-01 23:59:00, which SetupPage and NoEndDate_CheckChanged read as "no
			// end".
			int endYear = 1800;
			int endMonth = 1;
			int endDay = 1;
			if (!NoEndDate.Checked)
			{
				selectedDate = EndDateCalander.SelectedDate;
				endYear = selectedDate.Year;
				endMonth = selectedDate.Month;
				endDay = selectedDate.Day;
			}
			if (ClockPref == 24)
			{
				newValue = new DateTime(endYear, endMonth, endDay, Convert.ToInt32(Hour4.SelectedValue), Convert.ToInt32(Minute4.SelectedValue), 0);
				AMPM4.Enabled = false;
				AMPM4.SelectedValue = GetAMPM(Convert.ToInt32(Hour4.SelectedValue));
			}
			else
			{
				newValue = new DateTime(endYear, endMonth, endDay, ConvertHourTo24(Convert.ToInt32(Hour4.SelectedValue), AMPM4.SelectedValue), Convert.ToInt32(Minute4.SelectedValue), 0);
				if (!OccursOnce.Checked)
				{
					AMPM4.Enabled = true;
				}
			}
			EndDateTxt.Text = newValue.ToString();
		}
		#endregion

		#region GetAMPM
		/// <summary>
		/// Hours 0 to 11 give the AM designator, and 12 and above give PM. For example, 12 gives PM
		/// and 0 gives AM.
		/// </summary>
		private string GetAMPM(int HourOfDay)
		{
			if (HourOfDay < 12)
			{
				return AMDesignator;
			}
			return PMDesignator;
		}
		#endregion

		#region ConvertHourTo24
		/// <summary>
		/// Maps a 12-hour hour and designator to 0 to 23. Hours already above 12 return unchanged,
		/// so a 24-hour value such as 15 with PM stays 15, and a designator matching neither field
		/// leaves the hour as it is.
		/// </summary>
		private int ConvertHourTo24(int SelHour, string SelTime)
		{
			int hour24 = SelHour;
			if (SelTime == PMDesignator)
			{
				// 1 to 11 PM become 13 to 23, 12 PM stays 12
				if (SelHour >= 1 && SelHour <= 11)
				{
					hour24 = SelHour + 12;
				}
			}
			else if (SelTime == AMDesignator && SelHour == 12)
			{
				hour24 = 0;
			}
			return hour24;
		}
		#endregion
		#endregion

		#region Button Functions
		#region WizFooter1_CloseClick
		/// <summary>
		/// Leaves without writing the controls into the data set, so unsaved edits on this page are
		/// dropped.
		/// </summary>
		private void WizFooter1_CloseClick(object sender, System.EventArgs e)
		{
			Server.Transfer("DW_Options.aspx");
		}
		#endregion

		#region WizFooter1_NextClick
		/// <summary>
		/// The transfer happens only when PageDone saved the schedule. Otherwise the page posts
		/// back with its current values.
		/// </summary>
		private void WizFooter1_NextClick(object sender, System.EventArgs e)
		{
			if (PageDone())
			{
				Server.Transfer("DW_Options.aspx");
			}
		}
		#endregion
		#endregion

		#region Control Events
		/// <summary>
		/// Shared by every calendar and time list, so any date or time change rebuilds NewDate and
		/// the end-time text.
		/// </summary>
		private void TimeDate_Changed(object sender, System.EventArgs e)
		{
			UpdateTimeDate();
		}

		/// <summary>
		/// The schedule type decides which controls feed NewDate, so the times are rebuilt after
		/// the switch.
		/// </summary>
		private void ScheduleType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ScheduleType.SelectedValue == "OneTime")
			{
				ReoccurringTable.Visible = false;
				OneTimeTable.Visible = true;
			}
			else
			{
				OneTimeTable.Visible = false;
				ReoccurringTable.Visible = true;
			}
			UpdateTimeDate();
		}

		/// <summary>
		/// Keeps the two clock lists, one per section, showing the same preference before the hour
		/// lists are rebuilt.
		/// </summary>
		private void HourPref1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (HourPref1.SelectedValue == "24")
			{
				HourPref2.SelectedValue = "24";
			}
			else
			{
				HourPref2.SelectedValue = "12";
			}
			UpdateClockPreference(Convert.ToInt32(HourPref1.SelectedValue));
		}

		private void HourPref2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (HourPref2.SelectedValue == "24")
			{
				HourPref1.SelectedValue = "24";
			}
			else
			{
				HourPref1.SelectedValue = "12";
			}
			UpdateClockPreference(Convert.ToInt32(HourPref2.SelectedValue));
		}

		/// <summary>
		/// Only switches panels and does not touch stored times. Choosing Weekly ticks Sunday
		/// without clearing the other day boxes.
		/// </summary>
		private void Occurs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (Occurs.SelectedValue)
			{
				case "Daily":
					WeeklyFrequency.Visible = false;
					DailyFrequency.Visible = true;
					MonthlyFrequency.Visible = false;
					break;
				case "Weekly":
					WeeklyFrequency.Visible = true;
					DailyFrequency.Visible = false;
					MonthlyFrequency.Visible = false;
					Sun.Checked = true;
					break;
				case "Monthly":
					WeeklyFrequency.Visible = false;
					DailyFrequency.Visible = false;
					MonthlyFrequency.Visible = true;
					break;
			}
		}

		/// <summary>
		/// Turning the end date on selects the stored end date when it is real. When it is null or
		/// the 1800 sentinel, it selects tomorrow. Either way, the end text is rebuilt afterwards.
		/// </summary>
		private void NoEndDate_CheckChanged(object sender, System.EventArgs e)
		{
			DataRow drSchedule = null;
			try
			{
				if (NoEndDate.Checked)
				{
					EndDateCalander.Enabled = false;
				}
				else
				{
					EndDateCalander.Enabled = true;
					drSchedule = dsDeployData.Tables["ScheduleData"].Rows[0];
					if (drSchedule["EndDate"] != DBNull.Value)
					{
						DateTime endDate = Convert.ToDateTime(drSchedule["EndDate"]);
						if (endDate.Year != 1800)
						{
							EndDateCalander.SelectedDate = endDate;
						}
						else
						{
							EndDateCalander.SelectedDate = DateTime.Now.AddDays(1);
						}
						EndDateCalander.VisibleDate = EndDateCalander.SelectedDate;
					}
					else
					{
						EndDateCalander.SelectedDate = DateTime.Now.AddDays(1);
						EndDateCalander.VisibleDate = EndDateCalander.SelectedDate;
					}
				}
				UpdateTimeDate();
			}
			finally
			{
				drSchedule = null;
			}
		}

		/// <summary>
		/// Enables only the inputs of the chosen monthly form. FillDataSet reads MonthlyDay1 to
		/// decide which form's values it stores.
		/// </summary>
		private void MonthlyDay_CheckChanged(object sender, System.EventArgs e)
		{
			if (MonthlyDay1.Checked)
			{
				MonthlyDayOpt1.Enabled = true;
				MonthlyDayOpt2.Enabled = false;
				MonthlyDay_Day.Enabled = true;
				MonthlyDay_Month.Enabled = true;
				MonthlyDay_Week.Enabled = false;
				MonthlyDay_LongDay.Enabled = false;
				MonthlyDay_Month2.Enabled = false;
				return;
			}
			MonthlyDayOpt1.Enabled = false;
			MonthlyDayOpt2.Enabled = true;
			MonthlyDay_Day.Enabled = false;
			MonthlyDay_Month.Enabled = false;
			MonthlyDay_Week.Enabled = true;
			MonthlyDay_LongDay.Enabled = true;
			MonthlyDay_Month2.Enabled = true;
		}

		/// <summary>
		/// Enables either the once-per-day time or the interval window. UpdateTimeDate, called
		/// last, disables the AM/PM lists it touches again when the clock is 24-hour.
		/// </summary>
		private void FrequencyType_CheckChanged(object sender, System.EventArgs e)
		{
			if (OccursOnce.Checked)
			{
				OccursOnceCell.Enabled = true;
				OccursEveryCell.Enabled = false;
				OccursEveryNum.Enabled = false;
				OccursEveryType.Enabled = false;
				Hour2.Enabled = true;
				Minute2.Enabled = true;
				AMPM2.Enabled = true;
				Hour3.Enabled = false;
				Minute3.Enabled = false;
				AMPM3.Enabled = false;
				Hour4.Enabled = false;
				Minute4.Enabled = false;
				AMPM4.Enabled = false;
			}
			else
			{
				OccursOnceCell.Enabled = false;
				OccursEveryCell.Enabled = true;
				OccursEveryNum.Enabled = true;
				OccursEveryType.Enabled = true;
				Hour2.Enabled = false;
				Minute2.Enabled = false;
				AMPM2.Enabled = false;
				Hour3.Enabled = true;
				Minute3.Enabled = true;
				AMPM3.Enabled = true;
				Hour4.Enabled = true;
				Minute4.Enabled = true;
				AMPM4.Enabled = true;
			}
			UpdateTimeDate();
		}
		#endregion
	}
}
