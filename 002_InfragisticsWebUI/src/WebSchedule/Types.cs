using System;

namespace Infragistics.WebUI.WebSchedule
{
	public interface ICalendar
	{
		DateTime SelectedDate { get; set; }
	}

	public delegate void ValueChangedHandler(object sender, ValueChangedEventArgs e);

	public delegate void VisibleMonthChangedHandler(object sender, VisibleMonthChangedEventArgs e);

	public enum BrowserTarget
	{
		Auto, None, DownLevel
	}

	/// <summary>
	/// The order is that of the preset list and its images in the presets dialog.
	/// </summary>
	public enum CalendarStylePreset
	{
		Default, Simple, Professional1, Professional2, Classic, Colorful1, Colorful2, Blue1, Blue2, Blue3,
		Rose, Silver, Metal, LightGray1, LightGray2, LightGray3, LightGrayWithBorders, BlueWithBorders, Black
	}

	/// <summary>
	/// The first three equal NextPrevFormat; the first five are the dialog's list order.
	/// </summary>
	public enum CalendarPresetNextPrevFormat
	{
		NoChange = -1, CustomText = 0, ShortMonth = 1, FullMonth = 2, SmallTriangle = 3, Triangle = 4
	}

	/// <summary>
	/// Sent to the client script as a number.
	/// </summary>
	public enum VisibleDays
	{
		None, AllDays
	}

	public enum GridLinesType
	{
		None, Horizontal, Vertical, Both
	}

	/// <summary>
	/// The date chooser's text: the short or the long date pattern.
	/// </summary>
	public enum DateChooserFormat
	{
		Short, Long
	}
}
