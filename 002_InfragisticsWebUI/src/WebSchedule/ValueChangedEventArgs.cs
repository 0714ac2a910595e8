using System;

namespace Infragistics.WebUI.WebSchedule
{
	#region ValueChangedEventArgs


	/// <summary>
	/// Used for <b>ValueChanged</b> event.
	/// </summary>
	public class ValueChangedEventArgs : EventArgs
	{
		#region Private Members

		private WebCalendar calendar;
		private DateTime oldValue, value;
		private bool cancel = false;

		#endregion //Private Members

		#region Constructors

		/// <summary>
		/// The new value comes before the old one in the argument order. Swapping them at a call
		/// site would report the dates the wrong way round.
		/// </summary>
		internal ValueChangedEventArgs(WebCalendar calendar, DateTime value, DateTime oldValue)
		{
			this.calendar = calendar;
			this.oldValue = oldValue;
			this.value = value;
		}
		#endregion //Constructors

		#region Public Methods/Properties

		#region Calendar
		/// <summary>
		/// Returns the Calendar for this event.
		/// </summary>
		public WebCalendar Calendar
		{
			get { return this.calendar; }
		}
		#endregion //Calendar

		#region OldValue
		/// <summary>
		/// Returns the value before this event.
		/// </summary>
		public DateTime OldValue
		{
			get { return this.oldValue; }
		}
		#endregion //OldValue

		#region Value
		/// <summary>
		/// Gets/sets the value for this event.This value can be modified.
		/// </summary>
		public DateTime Value
		{
			get { return this.value; }
			// Handlers may replace the proposed date here.
			set { this.value = value; }
		}
		#endregion //Value

		#region Cancel
		/// <summary>
		/// Gets/sets if this event will be canceled.
		/// </summary>
		public bool Cancel
		{
			get { return this.cancel; }
			// Starts false, so the change is allowed unless a handler sets Cancel.
			set { this.cancel = value; }
		}
		#endregion //Cancel

		#endregion //Public Methods/Properties
	}
	#endregion //ValueChangedEventArgs
}
