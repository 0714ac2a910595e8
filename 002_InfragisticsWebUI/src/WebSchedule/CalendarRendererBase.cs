/*
 * Prepares what the calendar renderers need, then hands off to RenderControl. VisitObjects,
 * reached through Render, fills the fields from calendar.Layout and the current culture: the first
 * of the visible month, month and day names, the week-start offset, the day offsets of today and
 * the selection, and the merged styles; RenderControl then reads those fields. The other helpers
 * write the hidden field, resolve image paths, encode text and build border and attribute CSS.
 * calendar must be set before Render is called.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Shared;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// Works out the visible month, names and merged styles, then lets the up-level or
	/// down-level renderer write the calendar.
	/// </summary>
	internal abstract class CalendarRendererBase : RendererBase
	{
		// Suffixes of the element ids, htmlID + "_" + id; ig_calendar.js uses the same numbers.
		internal const int TitleID = 0, PrevMonthID = 1, NextMonthID = 2, MonthDropID = 3, YearDropID = 4, CalendarID = 5, DowID = 6, FooterID = 7;

		internal WebCalendar calendar;
		internal string css, title;
		internal string[] months, monthsShort, dows;
		/// <summary>
		/// monthBefore is the last day of the previous month, monthAfter the first of the next,
		/// date0 the day in the grid's first cell.
		/// </summary>
		internal DateTime date, monthBefore, monthAfter, date0;
		/// <summary>
		/// dow uses DayOfWeek numbering (Sunday 0); toDay and selDay are day offsets from the 1st,
		/// negative or at least numOfDays when outside the month.
		/// </summary>
		internal int dow, firstDay, numOfDays, toDay, selDay;
		internal Style titleStyle, footerStyle, nextPrevStyle, dropDownStyle, dayStyle, dayHeaderStyle,
			selectedDayStyle, todayDayStyle, weekendDayStyle, otherMonthDayStyle, otherWeekendDayStyle;

		public abstract void RenderControl(HtmlTextWriter output);

		public override void VisitObjects(HtmlTextWriter output)
		{
			CalendarLayout l = calendar.Layout;
			DateTimeFormatInfo fi = DateTimeFormatInfo.CurrentInfo;
			css = calendar.CssClass.Length > 0 ? calendar.CssClass : null;
			date = l.GetVisibleMonth(false);
			// Whatever day GetVisibleMonth returns, date is moved to the 1st so the offsets below
			// count from day one.
			date = new DateTime(date.Year, date.Month, 1);
			months = new string[12];
			monthsShort = new string[12];
			// MonthNames holds 13 entries; only the first 12 are copied.
			Array.Copy(fi.MonthNames, months, 12);
			Array.Copy(fi.AbbreviatedMonthNames, monthsShort, 12);
			title = l.TitleFormat == TitleFormat.Month ? months[date.Month - 1] : months[date.Month - 1] + " " + date.Year;
			dows = new string[7];
			// DayNames starts at Sunday, so dows is indexed by DayOfWeek whatever FirstDayOfWeek
			// is.
			for (int i = 0; i < 7; i++)
			{
				switch (l.DayNameFormat)
				{
					case DayNameFormat.Full: dows[i] = fi.DayNames[i]; break;
					case DayNameFormat.FirstLetter: dows[i] = fi.DayNames[i].Substring(0, 1); break;
					case DayNameFormat.FirstTwoLetters: dows[i] = fi.DayNames[i].Substring(0, 2); break;
					case DayNameFormat.Shortest: dows[i] = fi.ShortestDayNames[i]; break;
					default: dows[i] = fi.AbbreviatedDayNames[i]; break;
				}
			}
			monthBefore = date.AddDays(-1);
			monthAfter = date.AddMonths(1);
			numOfDays = DateTime.DaysInMonth(date.Year, date.Month);
			// FirstDayOfWeek numbers Sunday to Saturday as 0 to 6 like DayOfWeek, so the cast
			// lines up; Default takes the culture's first day.
			dow = l.FirstDayOfWeek == FirstDayOfWeek.Default ? (int)fi.FirstDayOfWeek : (int)l.FirstDayOfWeek;
			// A month starting Wednesday (3) with weeks starting Monday (1) gives (3 - 1 + 7) % 7
			// = 2 leading cells; a Sunday start gives 6.
			firstDay = ((int)date.DayOfWeek - dow + 7) % 7;
			date0 = date.AddDays(-firstDay);
			// Both dates are at midnight, so TotalDays is a whole number: 0 on the 1st, -1 on the
			// last day of the month before.
			toDay = (int)(DateTime.Today - date).TotalDays;
			// .Date drops the time of day so the selected date lands on a whole-day offset.
			selDay = (int)(calendar.SelectedDate.Date - date).TotalDays;

			titleStyle = Merge(l.CalendarStyle, l.TitleStyle);
			footerStyle = Merge(l.CalendarStyle, l.FooterStyle);
			nextPrevStyle = Merge(titleStyle, l.NextPrevStyle);
			dropDownStyle = Merge(titleStyle, l.DropDownStyle);
			dayStyle = Merge(l.CalendarStyle, l.DayStyle);
			dayHeaderStyle = Merge(l.CalendarStyle, l.DayHeaderStyle);
			weekendDayStyle = Merge(dayStyle, l.WeekendDayStyle);
			otherMonthDayStyle = Merge(dayStyle, l.OtherMonthDayStyle);
			// Built on weekendDayStyle, so weekend days of other months start from the weekend
			// style's font.
			otherWeekendDayStyle = Merge(weekendDayStyle, l.OtherMonthDayStyle);
			todayDayStyle = Merge(dayStyle, l.TodayDayStyle);
			selectedDayStyle = Merge(dayStyle, l.SelectedDayStyle);
			// Runs last, once every field above is set.
			RenderControl(output);
		}

		/// <summary>
		/// A new style holding the font of the first and everything the second sets.
		/// </summary>
		private Style Merge(Style baseStyle, Style style)
		{
			// A new Style is built each time, so the layout's styles are left as they are.
			Style s = new Style();
			s.Font.CopyFrom(baseStyle.Font);
			s.Merge(style, false);
			return s;
		}

		/// <summary>
		/// The hidden field LoadPostData reads; the client script fills it.
		/// </summary>
		internal void RenderField()
		{
			iwl("<input type=\"hidden\" name=\"" + calendar.htmlID + "\" id=\"" + calendar.htmlID + "\" value=\"\">");
		}

		internal string ImagePath(string url)
		{
			if (url == null || url.Length == 0) return null;
			// A bare file name gets ImageDirectory prefixed with no separator added, so "next.gif"
			// becomes ImageDirectory + "next.gif".
			if (url.IndexOf('/') >= 0 || url.IndexOf('\\') >= 0) return url;
			return calendar.ImageDirectory + url;
		}

		internal string Fix(string text)
		{
			return HttpUtility.HtmlEncode(text);
		}

		internal void DrawText(Style style, string text)
		{
			StringBuilder sb = new StringBuilder();
			WriteFont(sb, style.Font);
			// A transparent fore color is skipped like an empty one.
			if (!style.ForeColor.IsEmpty && !style.ForeColor.Equals(Color.Transparent))
				sb.Append("color:").Append(ColorTranslator.ToHtml(style.ForeColor)).Append(';');
			// Text is written as passed; callers that need encoding go through Fix.
			if (sb.Length == 0)
				w(text);
			else
			{
				w("<font style=\""); w(sb.ToString()); w("\">"); w(text); w("</font>");
			}
		}

		/// <summary>
		/// defaultBorder is written when the style sets no border style.
		/// </summary>
		internal void WriteBorder(StringBuilder sb, System.Web.UI.WebControls.Style style, string defaultBorder, bool isControl)
		{
			if (style.BorderStyle != BorderStyle.NotSet)
				sb.Append("border-style:").Append(borderStyleToString(style.BorderStyle)).Append(';');
			else if (defaultBorder != null)
				sb.Append(defaultBorder);
			if (!style.BorderWidth.IsEmpty)
				sb.Append("border-width:").Append(style.BorderWidth.ToString(CultureInfo.InvariantCulture)).Append(';');
			if (!style.BorderColor.IsEmpty)
				sb.Append("border-color:").Append(ColorTranslator.ToHtml(style.BorderColor)).Append(';');
			// Only this namespace's Style carries border details; other WebControls styles stop
			// here.
			Style s = style as Style;
			if (s != null && s.HasBorderDetails)
				WriteBorderDetails(sb, s.BorderDetails, "");
		}

		/// <summary>
		/// The CSS set on the control tag itself (style="...").
		/// </summary>
		internal void RenderAttributes(StringBuilder sb, WebCalendar control)
		{
			// Each key of the tag's style attribute is written back as key:value;.
			foreach (string key in control.Attributes.CssStyle.Keys)
				sb.Append(key).Append(':').Append(control.Attributes.CssStyle[key]).Append(';');
		}
	}
}
