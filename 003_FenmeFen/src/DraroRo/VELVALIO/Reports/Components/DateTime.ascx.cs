/*
 * Lets a user pick a start and an end date-time, each from a calendar, hour and minute text boxes
 * and an AM/PM list, plus a 12/24-hour choice (Radio1224) and a local/UTC choice (PLUSTime).
 * Page_Load fills the AM/PM lists from the current culture, defaults PLUSTime to its first item on
 * the first request, and then calls LoadDateTimeObj. InitializeComponent wires every control
 * change to a handler that calls SaveDateTimeObj, so the state is saved after each edit. Switching
 * Radio1224 rewrites both hour boxes through GetNewHourValue so the shown hours keep meaning the
 * same time.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;

// DraroRo Namespaces
using DraroRo.PrivoRio;

namespace DraroRo.VELVALIO.Reports.Components
{
	/// <summary>
	///		Summary description for DualDateTime.
	/// </summary>
	public partial class DualDateTime : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Calendar StartCalendar;
		protected System.Web.UI.WebControls.TextBox tbHourStart;
		protected System.Web.UI.WebControls.TextBox tbMinStart;
		protected System.Web.UI.WebControls.DropDownList dlDesignationStart;
		protected System.Web.UI.WebControls.TextBox tbHourEnd;
		protected System.Web.UI.WebControls.TextBox tbMinEnd;
		protected System.Web.UI.WebControls.DropDownList dlDesignationEnd;
		protected System.Web.UI.WebControls.Label lblStart;
		protected System.Web.UI.WebControls.Label lblEnd;
		protected System.Web.UI.WebControls.Calendar EndCalendar;
		protected System.Web.UI.WebControls.RadioButtonList PLUSTime;
		protected System.Web.UI.WebControls.RadioButtonList Radio1224;
		private DraroRo.PrivoRio.DualDateTime DateTimeObj;
        protected System.Web.UI.WebControls.Label lblCID;


		private void Page_Load(object sender, System.EventArgs e)
		{
            // Hidden with an inline style instead of Visible=false so the label, which holds the
            // SessionName value, is still rendered into the page.
            this.lblCID.Attributes.Add("style", "display:none");

			// The count check stops the AM/PM items being added a second time when the list
			// already holds them, such as after view state restores them on postback.
			if(this.dlDesignationStart.Items.Count == 0)
			{
				this.dlDesignationStart.Items.Add(new ListItem(CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator.ToString()));
				this.dlDesignationStart.Items.Add(new ListItem(CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator.ToString()));
			}//end if items.count=0

			if(this.dlDesignationEnd.Items.Count==0)
			{
				this.dlDesignationEnd.Items.Add(new ListItem(CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator.ToString()));
				this.dlDesignationEnd.Items.Add(new ListItem(CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator.ToString()));
			}

			// Done only on the first request, so a user's local/UTC choice survives later
			// postbacks.
			if(!this.Page.IsPostBack)
			{
				//Set the default TimeSelection = PLUS Local Time
				this.PLUSTime.Items[0].Selected = true;
			}

			LoadDateTimeObj();

			this.tbHourStart.Attributes.Add("onchange", "CheckHours(this);");
		}

		/// <summary>
		/// Builds a DateTime on DateObj's date with seconds set to zero. In 12-hour mode (Radio1224
		/// index 0), Designation 1 adds 12 except at 12, and Designation 0 turns 12 into 0: 3 PM
		/// gives 15, 12 PM gives 12 and 12 AM gives 0. In 24-hour mode Hours is used as given. The
		/// DateTime constructor throws ArgumentOutOfRangeException for hours outside 0–23 or
		/// minutes outside 0–59.
		/// </summary>
		private DateTime GetDateTime(DateTime DateObj, int Hours, int Mins, int Designation)
		{
			if(Radio1224.SelectedIndex == 0)
			{
				if (Designation == 1)
				{
					if (Hours != 12)
						Hours += 12;
				}
				else if (Designation == 0 && Hours == 12)
					Hours = 0;
			}
			return new DateTime(DateObj.Year, DateObj.Month, DateObj.Day, Hours, Mins, 00);
		}

		/// <summary>
		/// Parses an hour or minute string. An empty string gives 0. If conversion throws, the
		/// error is passed to Publish and 0 is returned, so the exception does not reach the
		/// caller.
		/// </summary>
		private int GetTime (string TimeText)
		{
			int iTime = 0;
			if (TimeText.Length > 0)
			{
				try
				{
					iTime = Convert.ToInt32(TimeText);
				}

				catch(InvalidCastException)
				{
					Publish.PublishMessage("Unable to convert time in the DualDateTime component.", "ERR", "PLUS Application Reporting");
				}
				
				catch(Exception ex)
				{
					Publish.PublishException(ex, "PLUS Application Reporting");
				}
			}
			return iTime;
		}

		/// <summary>
		/// True only when the second PLUSTime item (index 1) is selected; no selection (-1) counts
		/// as local.
		/// </summary>
		private bool IsUTCSelected()
		{
			bool bIsUTC = false;
			if (this.PLUSTime.SelectedIndex == 1)
				bIsUTC = true;
			return bIsUTC;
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.StartCalendar.SelectionChanged += new System.EventHandler(this.StartCalendar_SelectionChanged);
			this.EndCalendar.SelectionChanged += new System.EventHandler(this.EndCalendar_SelectionChanged);
			this.tbHourStart.TextChanged += new System.EventHandler(this.tbHourStart_TextChanged);
			this.tbMinStart.TextChanged += new System.EventHandler(this.tbMinStart_TextChanged);
			this.dlDesignationStart.SelectedIndexChanged += new System.EventHandler(this.dlDesignationStart_SelectedIndexChanged);
			this.tbHourEnd.TextChanged += new System.EventHandler(this.tbHourEnd_TextChanged);
			this.tbMinEnd.TextChanged += new System.EventHandler(this.tbMinEnd_TextChanged);
			this.dlDesignationEnd.SelectedIndexChanged += new System.EventHandler(this.dlDesignationEnd_SelectedIndexChanged);
			this.Radio1224.SelectedIndexChanged += new System.EventHandler(this.Radio1224_SelectedIndexChanged);
			this.PLUSTime.SelectedIndexChanged += new System.EventHandler(this.PLUSTime_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Programmer Interface
        /// <summary>
        /// Session Name
        /// </summary>
        protected internal string SessionName
        { 
            set
            {
                this.lblCID.Text = value;
            }
        }

		/// <summary>
		/// Total number of parameters that have been selected. (only counts the date selections, no the others)
		/// </summary>
		protected internal int TotalSelected
		{
			// Calendar.SelectedDate is DateTime.MinValue when no date is picked, so the result is
			// 0, 1 or 2 depending on how many calendars have a date.
			get
			{
				int iTotalSelected = 0;
				DateTime tDefaultDate = DateTime.MinValue;
				
				if(this.StartCalendar.SelectedDate != tDefaultDate)
					iTotalSelected++;
				if(this.EndCalendar.SelectedDate != tDefaultDate)
					iTotalSelected++;

				return iTotalSelected;
			}
		}

		/// <summary>
		/// Title to the left of the Left Time Selection Listbox.
		/// </summary>
		protected internal string FirstTitle
		{
			set{this.lblStart.Text = value;}
		}

		/// <summary>
		/// Title to the left of the Right Time Selection Listbox.
		/// </summary>
		protected internal string SecondTitle
		{
			set{this.lblEnd.Text = value;}
		}

		/// <summary>
		/// 12 Hour vs 24 Clock form selection
		/// </summary>
		protected internal bool Set12HourClock
		{
			get
			{
				bool clock = false;
				if(this.Radio1224.SelectedIndex == 0)
					clock = true;

				return clock;
			}

			// Setting the property also resets both hour boxes to midnight in the new format. True
			// gives "12" with AM selected; false gives "00" with the AM/PM lists cleared and
			// hidden. The minute boxes are left as they are.
			set
			{
				if(value)
				{
					this.Radio1224.SelectedIndex = 0;
					this.tbHourStart.Text = "12";
					this.tbHourEnd.Text = "12";
					this.dlDesignationStart.Visible = true;
					this.dlDesignationEnd.Visible = true;
					this.dlDesignationStart.SelectedIndex = 0;
					this.dlDesignationEnd.SelectedIndex = 0;
				}
				else
				{
					this.Radio1224.SelectedIndex = 1;
					this.tbHourStart.Text = "00";
					this.tbHourEnd.Text = "00";
					this.dlDesignationStart.SelectedIndex = -1;
					this.dlDesignationEnd.SelectedIndex = -1;
					this.dlDesignationStart.Visible = false;
					this.dlDesignationEnd.Visible = false;
				}
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Re-expresses an hour string in the requested format and sets ddlDesignation to match. An
		/// empty string starts as 12 in 12-hour mode or 0 in 24-hour mode. To 24-hour: 12 with AM
		/// becomes 00, 3 with PM becomes 15, 5 with AM becomes 05, and the list is cleared and
		/// hidden. To 12-hour: 0 becomes 12 AM, 15 becomes 3 PM, 12 becomes 12 PM, and 1–11 get AM.
		/// </summary>
		private string GetNewHourValue (bool Clock12Flag, string CurrentHourString, ref DropDownList ddlDesignation)
		{
			int iNewHour = -1;
			string strNewHourString = "";

			//BUILD THE CURRENT HOUR STRING AS AN INT
			if(CurrentHourString.Length > 0)
				iNewHour = GetTime(CurrentHourString);//Try to convert the hour string to an int
			else if(Clock12Flag) //Default to 12 for a Clock12Flag set to true
				iNewHour= 12;
			else //Default to 0 when Clock12Flag is false
				iNewHour= 0;
			
			if(!Clock12Flag)
			{
				//REQUESTING 24 HOUR CLOCK
				if(iNewHour == 12 && ddlDesignation.SelectedIndex == 0)
					iNewHour = 0;
				else if(ddlDesignation.SelectedIndex == 1 && iNewHour >= 1 && iNewHour < 12)
					iNewHour += 12;
				
				//Hide the Designation
				ddlDesignation.SelectedIndex = -1;
				ddlDesignation.Visible = false;
			}
			else
			{
				//REQUESTING 12 HOUR CLOCK
				ddlDesignation.Visible = true; //Show the PM/AM Designation
				if (iNewHour == 0)
				{
					iNewHour = 12;
					ddlDesignation.SelectedIndex = 0;
				}
				else if(iNewHour >= 1 && iNewHour < 12)
					ddlDesignation.SelectedIndex = 0;
			
				else if (iNewHour == 12)
					ddlDesignation.SelectedIndex = 1;
			
				else if (iNewHour > 12)
				{
					ddlDesignation.SelectedIndex = 1;
					iNewHour -= 12;
				}
			}
			strNewHourString = Convert.ToString(iNewHour);
			
			// Only 24-hour output gets a leading zero, so 7 becomes "07" there but stays "7" in
			// 12-hour form.
			if(!Clock12Flag && strNewHourString.Length == 1)
				strNewHourString = "0" + strNewHourString;
			
			return strNewHourString;
		}
		
		private void Radio1224_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RadioButtonList radioButtons = (RadioButtonList)sender;

			// Index 1 means 24-hour; any other index, including none, converts to 12-hour. Both
			// hour boxes are converted before SaveDateTimeObj so the saved state matches the new
			// format.
			if(radioButtons.SelectedIndex == 1)	//Convert to 24 Hour Clock
			{
				tbHourStart.Text = GetNewHourValue(false, tbHourStart.Text, ref this.dlDesignationStart);
				tbHourEnd.Text = GetNewHourValue(false, tbHourEnd.Text, ref this.dlDesignationEnd);
			}
			else //Convert to 12 Hour Clock
			{
				tbHourStart.Text = GetNewHourValue(true, tbHourStart.Text, ref this.dlDesignationStart);
				tbHourEnd.Text = GetNewHourValue(true, tbHourEnd.Text,ref this.dlDesignationEnd);
			}

			SaveDateTimeObj();
		}

		private void PLUSTime_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void StartCalendar_SelectionChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void EndCalendar_SelectionChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void tbHourStart_TextChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void tbMinStart_TextChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void dlDesignationStart_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void tbHourEnd_TextChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void tbMinEnd_TextChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}

		private void dlDesignationEnd_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SaveDateTimeObj();
		}
		#endregion

	}//end dual datetime control class
}
