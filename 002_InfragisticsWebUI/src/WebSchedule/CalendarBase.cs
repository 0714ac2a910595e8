/*
 * Abstract web control base for calendars whose default SelectedDate reports today's date and
 * ignores assignments.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.CompilerServices;


namespace Infragistics.WebUI.WebSchedule
{
	public abstract class CalendarBase : System.Web.UI.WebControls.WebControl, ICalendar
	{
		#region Properties

		#region SelectedDate property
		/// <summary>
		/// Determines selected date.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual DateTime SelectedDate
		{
			get
			{
				// WebCalendar overrides both accessors to keep the date in its layout instead.
				return DateTime.Today;
			}
			set
			{
				;
			}
		}
		#endregion SelectedDate property

		#endregion
	}
}
