using System;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// DateOutOfRangeException is thrown when a date, value inputted by the user is outside
	/// the maximum and minimum range of dates.
	/// </summary>
	public class DateOutOfRangeException : Exception
	{
		DateTime supplied;
		DateTime min;
		DateTime max;

		/// <summary>
		/// Constructor for the DateOutOfRangeException class.
		/// </summary>
		/// <param name="supplied">The date supplied by user.</param>
		/// <param name="min">The lower bounds of the acceptable date range.</param>
		/// <param name="max">The upper bounds of the acceptable date range.</param>
		public DateOutOfRangeException(DateTime supplied, DateTime min, DateTime max)
		{
			this.supplied = supplied;
			this.min = min;
			this.max = max;
		}

		/// <summary>Exception Message.</summary>
		public override string Message
		{
			get
			{
				// The dates are shown with ToShortDateString, so the format follows the current
				// culture and the times are dropped.
				return string.Format("The Date entered ({0}) was out of range.  Please enter a date between {1} and {2}.",
					supplied.ToShortDateString(), min.ToShortDateString(), max.ToShortDateString());
			}
		}

	}

	/// <summary>
	/// DateFormatException is thrown when the user attempts to enter a string for a date
	/// that cannot be converted into a date.  The string that the user entered is not a
	/// valid date.
	/// </summary>
	public class DateFormatException : Exception
	{
		private string date;

		/// <summary>
		/// Constructor for the DateFormatException class.
		/// </summary>
		/// <param name="date">The string of date input by the user.</param>
		public DateFormatException(string date)
		{
			this.date = date;
		}

		/// <summary>Exception Message.</summary>
		public override string Message
		{
			get
			{
				return string.Format("Please enter a valid Date string.  The value entered ({0}), is not a valid format.", this.date);
			}
		}
	}

	/// <summary>
	/// NullDateException is thrown when the user attempts to enter a null value for the Date.
	/// </summary>
	public class NullDateException : Exception
	{
		
		/// <summary>
		/// Constructor of the NullDateException class.
		/// </summary>
		public NullDateException()
		{
		}

		/// <summary>Exception Message.</summary>
		public override string Message
		{
			get
			{
				return "Date values must be non-null.  Please enter a valid date.";
			}
		}
	}

}
