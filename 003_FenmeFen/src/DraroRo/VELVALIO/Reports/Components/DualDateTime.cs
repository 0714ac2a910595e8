using System;
using System.Web.UI.WebControls;

namespace DraroRo.VELVALIO.Reports.Components
{
	/// <summary>
	/// The chosen range, kept in the session under the control's SessionName (the text of lblCID).
	/// </summary>
	public partial class DualDateTime
	{
		private void LoadDateTimeObj()
		{
			object stored = Session[this.lblCID.Text];
			if(stored == null)
				return;

			DateTimeObj = (DraroRo.PrivoRio.DualDateTime)stored;
			// On postbacks the controls already hold the user's latest entries.
			if(!this.Page.IsPostBack)
			{
				LoadDate(DateTimeObj.StartDate, StartCalendar, tbHourStart, tbMinStart, dlDesignationStart);
				LoadDate(DateTimeObj.EndDate, EndCalendar, tbHourEnd, tbMinEnd, dlDesignationEnd);
				this.PLUSTime.SelectedIndex = DateTimeObj.UTCFlag ? 1 : 0;
			}
		}

		private void LoadDate(DateTime Value, Calendar Cal, TextBox tbHour, TextBox tbMin, DropDownList dlDesignation)
		{
			if(Value == DateTime.MinValue)
				return;

			int iHour = Value.Hour;
			Cal.SelectedDate = Value.Date;
			Cal.VisibleDate = Value.Date;
			if(this.Set12HourClock)
			{
				dlDesignation.SelectedIndex = iHour < 12 ? 0 : 1;
				iHour = iHour % 12 == 0 ? 12 : iHour % 12;
			}
			tbHour.Text = iHour.ToString();
			tbMin.Text = Value.Minute.ToString("00");
		}

		private void SaveDateTimeObj()
		{
			DateTimeObj = new DraroRo.PrivoRio.DualDateTime(GetSelectedDateTime(StartCalendar, tbHourStart, tbMinStart, dlDesignationStart),
				GetSelectedDateTime(EndCalendar, tbHourEnd, tbMinEnd, dlDesignationEnd), IsUTCSelected());
			Session[this.lblCID.Text] = DateTimeObj;
		}

		/// <summary>
		/// A calendar with no selection gives exactly 1/1/0001, which the report save takes as unset.
		/// </summary>
		private DateTime GetSelectedDateTime(Calendar Cal, TextBox tbHour, TextBox tbMin, DropDownList dlDesignation)
		{
			if(Cal.SelectedDate == DateTime.MinValue)
				return Cal.SelectedDate;
			return GetDateTime(Cal.SelectedDate, GetTime(tbHour.Text), GetTime(tbMin.Text), dlDesignation.SelectedIndex);
		}
	}
}
