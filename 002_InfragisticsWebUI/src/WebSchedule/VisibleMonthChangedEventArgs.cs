/*
 * Carries data for a visible-month change by reusing ValueChangedEventArgs, so handlers get the
 * calendar, old and new dates, a settable Value and Cancel.
 */
using System;

namespace Infragistics.WebUI.WebSchedule
{
	#region VisibleMonthChangedEventArgs


	/// <summary>
	/// Used for <b>MonthChanged</b> event.
	/// </summary>
	public class VisibleMonthChangedEventArgs : ValueChangedEventArgs
	{
		#region Constructors

		/// <summary>
		/// Passes everything to the base constructor unchanged; the new value comes before the old
		/// one, so swapping them would report reversed dates.
		/// </summary>
		internal VisibleMonthChangedEventArgs(WebCalendar calendar, DateTime value, DateTime oldValue) : base(calendar, value, oldValue)
		{}

		#endregion //Constructors
	}
	#endregion //VisibleMonthChangedEventArgs
}
