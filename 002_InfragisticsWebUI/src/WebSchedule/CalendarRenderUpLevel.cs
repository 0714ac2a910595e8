/*
 * Emits the calendar as HTML: an optional style block, nested tables for the header, day grid and
 * footer, and then a script element that calls igcal_init with the calendar's settings packed into
 * strings. RenderControl drives the whole pass, in a fixed order: style classes, outer table,
 * DrawButtons for the header, DrawCalendar for the day-name row and the 6x7 day grid, DrawFooter,
 * and last RenderSpecificJavaScript. All methods read the styles, month and day-name arrays and
 * date counters held by CalendarRendererBase, and the indent and outdent calls must stay paired
 * across methods. Outside design mode, day cells get class names made of htmlID plus a digit code
 * that must match the digits used in RenderStyleClasses.
 */
namespace Infragistics.WebUI.WebSchedule
{
	using System;
	using System.Drawing;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Infragistics.WebUI.Shared;

	/// <summary>
	/// A renderer for up level browsers.
	/// </summary>
	internal class CalendarRenderUpLevel : CalendarRendererBase
	{
		/// <summary>
		/// Keeps the calendar; every render step reads its Layout, styles and htmlID from it.
		/// </summary>
		public CalendarRenderUpLevel(WebCalendar calendar)
		{
			this.calendar = calendar;
		}

		#region  Render JavaScript

		/// <summary>
		/// Produces one script call with four quoted arguments: htmlID, then the date, settings and
		/// string lists, each comma-separated. The client reads fields by position, so their order
		/// must not change. The whole call sits in try/catch, so a script error sets the window
		/// status text instead of stopping the page.
		/// </summary>
		private void RenderSpecificJavaScript()
		{
			StringBuilder strSpecific = new StringBuilder("<script language=\"javascript\">try{igcal_init(\"" );
			strSpecific.Append(calendar.htmlID);
			strSpecific.Append("\", \"");

			RenderDates(strSpecific);
			strSpecific.Append("\", \"");

			RenderScriptMain(strSpecific);
			strSpecific.Append("\", \"");

			RenderStrings(strSpecific);
			strSpecific.Append("\");}catch(e){status = \"Error to load calendar\";}</script>");
			iwl(strSpecific.ToString());
		}

		// Date prefix-suffix
		private void RenderDates(StringBuilder str)
		{
			// A SelectedDate on the MinValue day writes three empty fields, so later positions
			// stay the same whether or not a date is selected.
			DateTime dt = calendar.SelectedDate;
			if (CalendarLayout.EqualDay(DateTime.MinValue, dt))
				str.Append(",,,");
			else
				str.Append(dt.Year).Append(',').Append(dt.Month).Append(',').Append(dt.Day).Append(',');

			// The visible month gives only year and month; the min and max dates then give year,
			// month and day each, for eleven date fields in all.
			dt = calendar.Layout.GetVisibleMonth(false);
			str.Append(dt.Year).Append(',').Append(dt.Month);

			dt = calendar.Layout.MinDate;
			str.Append(',').Append(dt.Year).Append(',').Append(dt.Month).Append(',').Append(dt.Day);

			dt = calendar.Layout.MaxDate;
			str.Append(',').Append(dt.Year).Append(',').Append(dt.Month).Append(',').Append(dt.Day);
		}

		// Bool prefix-suffix
		private void RenderScriptMain(StringBuilder str)
		{
			// Flags are written as '1' or left empty between commas, so on or off is read from the
			// position, e.g. enabled and read-only only gives "1,,1" for those three fields.
			str.Append(calendar.UniqueID).Append(',');

			if (calendar.Enabled) 
				str.Append('1');
			
			str.Append(',');
			if (calendar.Layout.AllowNull) str.Append('1');

			str.Append(',');
			if ( calendar.Layout.ReadOnly ) str.Append('1');

			str.Append(',');
			if ( calendar.Layout.TitleFormat == TitleFormat.MonthYear ) str.Append('1');

			str.Append(',');
			str.Append(dow).Append(',');

			// Stays 0 when next/prev buttons are hidden or use neither month-name format; 1 means
			// short month names and 2 means full names.
			int nextPrevHelper = 0;
			if (calendar.Layout.ShowNextPrevMonth)
				switch(calendar.Layout.NextPrevFormat)
				{
					case NextPrevFormat.ShortMonth: nextPrevHelper = 1; break;
					case NextPrevFormat.FullMonth: nextPrevHelper = 2; break;
				}

			str.Append(nextPrevHelper).Append(',');
			if (calendar.Layout.ChangeMonthToDateClicked)
			{
				str.Append('1');
			}

			str.Append(',');
			if (calendar.autoPostValue)
			{
				str.Append('1');
			}

			str.Append(',');
			if (calendar.autoPostMonth)
			{
				str.Append('1');
			}

			str.Append(',');
			// Enum values are sent as their integer values.
			str.Append((int)calendar.Layout.DayNameFormat).Append(',');
			str.Append((int)calendar.Layout.VisibleDayNames);

			// Add Class name
			str.Append(',');
			// Six CSS class fields follow in this order: day, selected, other-month,
			// other-weekend, weekend, today. An empty class leaves an empty field.
			string sClass = dayStyle.CssClass;
			if(sClass.Length > 0) str.Append(sClass);
			str.Append(',');

			sClass = selectedDayStyle.CssClass;
			if(sClass.Length > 0) str.Append(sClass);
			str.Append(',');

			sClass = otherMonthDayStyle.CssClass;
			if(sClass.Length > 0) str.Append(sClass);
			str.Append(',');

			sClass = otherWeekendDayStyle.CssClass;
			if(sClass.Length > 0) str.Append(sClass);
			str.Append(',');

			sClass = weekendDayStyle.CssClass;
			if(sClass.Length > 0) str.Append(sClass);
			str.Append(',');

			sClass = todayDayStyle.CssClass;
			if(sClass.Length > 0) str.Append(sClass);
		}

		// Strings
		private void RenderStrings(StringBuilder str)
		{
			// Twelve month names come first. The seven client event handlers follow, the last with
			// no trailing comma. Twelve short names are added, each with a leading comma, only
			// when monthsShort is set, so the list has 19 or 31 fields.
			int i;
			for (i = 0; i < 12; i++)
				str.Append(months[i]).Append(',');

			CalendarClientSideEvents events = calendar.ClientSideEvents;
			str.Append(events.InitializeCalendar).Append(',');
			str.Append(events.DateClicked).Append(',');
			str.Append(events.MonthChanged).Append(',');
			str.Append(events.MonthChanging).Append(',');
			str.Append(events.ValueChanged).Append(',');
			str.Append(events.ValueChanging).Append(',');
			str.Append(events.RenderDay);

			if (monthsShort != null)
			{
				for (int i2 = 0; i2 < 12; i2++)
					str.Append(',').Append(monthsShort[i2]);
			}
		}
		#endregion  Render JavaScript

		#region  Style rendering

		//7 - dayHeaderStyle
		//0 - dayStyle
		//1 - selectedDayStyle
		//2 - otherMonthDayStyle
		//3 - otherWeekendDayStyle
		//4 - weekendDayStyle
		//5 - todayDayStyle
		private void RenderClass(StringBuilder str, Infragistics.WebUI.Shared.Style s, string sName, int flag)
		{
			// The selector is "." plus htmlID plus the digit code, e.g. htmlID "cal1" with code
			// "4" gives ".cal14". DrawDay and DrawDOW build their class names the same way.
			str.Append("\r\n\t.")
				.Append(calendar.htmlID).Append(sName);
			str.Append('{').Append(WriteStyle(s, flag)).Append('}');
		}

		private string RenderStyleClasses()
		{
			// In design mode no classes are emitted; DrawDay and DrawDOW then write inline styles
			// instead.
			if (calendar.designMode) return string.Empty;

			StringBuilder str = new StringBuilder("\r<style type=text/css>");
			RenderClass(str, dayStyle, "0", 0);
			RenderClass(str, weekendDayStyle, "4", 0);
			RenderClass(str, todayDayStyle, "5", 0);
			RenderClass(str, selectedDayStyle, "1", 0);
			RenderClass(str, otherMonthDayStyle, "2", 0);
			RenderClass(str, otherWeekendDayStyle, "3", 0);
			// The day header uses flag 1, so its width is 14.3% and its height is kept. The day
			// styles use flag 0, which also sets 14.3% but drops height.
			RenderClass(str, dayHeaderStyle, "7", 1);
			return str.Append("\r\n</style>\r").ToString();
		}
		#endregion // Style rendering

		#region  Common rendering
		public override void RenderControl(HtmlTextWriter output)
		{
			// The style block comes before the table so the class names used by the cells are
			// defined when the cells are parsed.
			w(RenderStyleClasses());
			#region  Config
			RenderField();
			iw("<table cellspacing=\"0\" cellpadding=\"0\" id=\"igcal");w(calendar.htmlID);w("\"");
			// Rectangle & FontSettings
			w(" style=\"");w(WriteStyle(calendar.ControlStyle, -1));w("\"");
			// The tooltip becomes a title attribute only when it is not empty.
			string sTip = calendar.ToolTip;
			if (sTip.Length > 0)
			{
				w(" title=\"");w(sTip);w("\"");
			}
			// The same css class is put on the outer table and on the header and grid tables.
			if (css != null)
			{
				w(" class=\"");w(css);w("\"");
			}
			wl(">");
			indent();
			#endregion

			#region  Header
			DrawButtons();
			#endregion

			#region  Main
			// The day grid sits in a single cell of full height, between the header row and the
			// footer row.
			iwl("<tr><td height=\"100%\">"); indent();
			DrawCalendar(output);
			outdent();
			#endregion

			#region  Footer
			iwl("</td></tr>");
			DrawFooter();
			#endregion

			outdent();
			iwl("</table>");
			// The client script is skipped in design mode, as is the style block.
			if (!calendar.designMode)
				RenderSpecificJavaScript();
		}

		private void DrawTitle()
		{
			// The cell id is htmlID, an underscore and TitleID; the text comes from title.
			iw("<td nowrap align=\"center\" width=\"100%\" id=\"");w(calendar.htmlID);w("_" + TitleID);w("\" style=\"");w(WriteStyle(titleStyle, 7));w("\"");
			string sClass = titleStyle.CssClass;
			if (sClass.Length > 0)
			{
				w(" class=\"");w(sClass);w("\"");
			}
			w(">");w(title);wl("</td>");
		}

		private void DrawButtons()
		{
			// drawit is a bit set: 2 means a month or year drop-down is shown and 1 means the
			// title is shown. A value of 3 means both: the nav cells then span two rows and the
			// drop-downs get a second row.
			int drawit = calendar.Layout.ShowMonthDropDown || calendar.Layout.ShowYearDropDown ? 2 : 0; 
			if (calendar.Layout.ShowTitle)
			{
				drawit |= 1;
			}

			// The header row is left out only when there is no title, no drop-down and no
			// next/prev buttons.
			if (drawit == 0 && 
				!calendar.Layout.ShowTitle &&
				!calendar.Layout.ShowNextPrevMonth)
			{
				return ;
			}

			iwl("<tr><td>");
            indent();
            iw("<table width=\"100%\" height=\"100%\" cellspacing=\"0\" cellpadding=\"");w(calendar.Layout.CellPadding.ToString());w("\"");
            if (css != null)
            {
                w(" class=\"");w(css);w("\"");
            }
			// The header background comes from the drop-down style only when drop-downs are shown
			// without a title; otherwise it comes from the title style.
			Color cl = drawit == 2 ? dropDownStyle.BackColor : titleStyle.BackColor;
			if (!cl.IsEmpty && !cl.Equals(Color.Transparent))
			{
				w(" bgcolor=\"");w(ColorTranslator.ToHtml(cl));w("\"");
			}
			wl("><tr>");indent();
			
            // Both nav cells share this attribute text, including rowspan and the nav style width.
            StringBuilder we = new StringBuilder("nowrap align=\"center\"");
			if (drawit == 3) 
			{
				we.Append(" rowspan=2");
			}
			Unit width = nextPrevStyle.Width;
			if (!width.IsEmpty)
			{
				we.Append(" width=\"").Append(width.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append("\"");
			}

			string strImg = null;
            string strValue = null;
			string markedWidth = we.ToString();
			// Left table cell
			if (calendar.Layout.ShowNextPrevMonth)
			{
				// Short and full formats take the name of monthBefore, indexed by Month - 1.
				// Otherwise an image is used when ImagePath returns a path, and the PrevMonthText
				// text is used when it does not.
				switch(calendar.Layout.NextPrevFormat)
				{
					case NextPrevFormat.ShortMonth: 
						strValue = monthsShort[monthBefore.Month - 1];
						break;
					case NextPrevFormat.FullMonth: 
						strValue = months[monthBefore.Month - 1];
						break;
					default:
						if ((strImg = ImagePath(calendar.Layout.PrevMonthImageUrl)) == null)
							strValue = Fix(calendar.Layout.PrevMonthText);
						break;
				}
				iw("<td ");w(markedWidth);w(" id=\"");w(calendar.htmlID);w("_");w(PrevMonthID.ToString());w("\" style=\"");w(WriteStyle(nextPrevStyle, 4));w("\"");
				string sClass = nextPrevStyle.CssClass;
				if (sClass.Length > 0)
				{
					w(" class=\"");w(sClass);w("\"");
				}
				w(">");
				if (strImg == null) 
                    w(strValue);
				else
				{
					w("<IMG border=\"0\" src=\"");w(strImg);w("\" align=\"middle\">"); 
				}
				wl("</td>");
			}

			// With nav buttons but no title or drop-down, an empty full-width cell in the title
			// style fills the space between them.
			if (drawit == 0)
			{
                iwl("<td width=\"100%\" style=\"");w(WriteStyle(titleStyle, 7));w("\"");
                string sClass = titleStyle.CssClass;
                if (sClass.Length > 0)
                {
                    w(" class=\"");w(sClass);w("\"");
                }
				wl("></td>");
			}
			else
			{
				// The title is drawn whenever bit 1 is set. Drop-downs go in this same row only
				// when there is no title; with both, they are drawn after the right nav cell.
				if ((drawit & 0x01) == 1)	DrawTitle();
				if (drawit == 2)		DrawDropDown(false);
			}

			// Right table cell
			if (calendar.Layout.ShowNextPrevMonth)
			{
				switch(calendar.Layout.NextPrevFormat)
				{
					case NextPrevFormat.ShortMonth: 
						// strImg is only assigned in the default branch, so for month-name formats
						// it keeps its null value from the left cell and text is written.
						strValue = monthsShort[monthAfter.Month - 1];
						break;
					case NextPrevFormat.FullMonth: 
						strValue = months[monthAfter.Month - 1];
						break;
					default:
						if ((strImg = ImagePath(calendar.Layout.NextMonthImageUrl)) == null)
							strValue = Fix(calendar.Layout.NextMonthText);
						break;
				}
				iw("<td ");w(markedWidth);w(" id=\"");w(calendar.htmlID);w("_" + NextMonthID);w("\" style=\"");w(WriteStyle(nextPrevStyle, 4));w("\"");
				string sClass = nextPrevStyle.CssClass;
				if (sClass.Length > 0)
				{
					w(" class=\"");w(sClass);w("\"");
				}
				w(">");
				if (strImg == null) w(strValue);
				else
				{
					w("<IMG border=\"0\" src=\"");w(strImg);w("\" align=\"middle\">"); 
				}
				wl("</td>");
			}


			// With tr true, DrawDropDown opens and closes its own row, which fits the rowspan=2
			// set on the nav cells.
			if (drawit == 3)		DrawDropDown(true);
			outdent();iwl("</table>");
			outdent();iwl("</td></tr>");
		}

		private void DrawDropDown(bool tr)
		{
			// tr wraps the drop-down cell in its own row; without it the cell joins the current
			// header row.
			wi();
			if (tr)		w("<tr>");
			w("<td nowrap align=\"center\" width=\"100%\" style=\"");w(WriteStyle(titleStyle, 7));w("\"");
			string sClass = titleStyle.CssClass;
			if (sClass.Length > 0)
			{
				w(" class=\"");w(sClass);w("\"");
			}

			w(">");
			wl("");

			int i;
			if (calendar.Layout.ShowMonthDropDown)
			{
				indent();
				iw("<select id=\"");w(calendar.htmlID);w("_" + MonthDropID);w("\" style=\"");w(WriteStyle(dropDownStyle, 8));w("\"");
				sClass = dropDownStyle.CssClass;
				if (sClass.Length > 0)
				{
					w(" class=\"");w(sClass);w("\"");
				}
				w(">");
				// The option for date's month is preselected; months must hold at least twelve
				// names.
				int month = date.Month - 1;
				for (i = 0; i < 12; i++)
				{
					w(i == month ? "<option selected>" : "<option>");
					w(months[i]);
					w("</option>");
				}
				w("</select>");
				wl("");
				outdent();
			}

			if (calendar.Layout.ShowYearDropDown)
			{
				indent();
				iw("<select id=\"");w(calendar.htmlID);w("_" + YearDropID);w("\" style=\"");w(WriteStyle(dropDownStyle, 9));w("\"");
				sClass = dropDownStyle.CssClass;
				if (sClass.Length > 0)
				{
					w(" class=\"");w(sClass);w("\"");
				}
				w(">");

				// The range starts num/2 years before date's year, is raised to MinDate's year,
				// and ends at MaxDate's year capped at start + num. For example, year 1500 and num
				// 10 give 1495 to 1505, eleven options, if the min and max years lie outside that
				// span.
				int num = calendar.Layout.DropDownYearsNumber;
				int year = date.Year;
				int startYear = year - num / 2;
				int endYear = calendar.Layout.MinDate.Year;
				if (endYear > startYear) startYear = endYear;

				endYear = calendar.Layout.MaxDate.Year;
				if (endYear > startYear + num) endYear = startYear + num;

				for (i = startYear; i <= endYear; i++)
				{
					w(i == year ? "<option selected>" : "<option>");
					// Years are zero-padded toward four digits: 999 becomes "0999" and 42 becomes
					// "0042", but 7 becomes only "007".
					if (i < 1000) w("0"); 
					if (i < 100) w("0"); 
					w(i.ToString(System.Globalization.CultureInfo.InvariantCulture));
					w("</option>");
				}
				w("</select>");
				wl("");
				outdent();
			}
			w("</td>");
			if (tr)		w("</tr>");
			wl();
		}

		private void DrawCalendar(HtmlTextWriter output)
		{
			iw("<table width=\"100%\" height=\"100%\" cellspacing=\"");
			w(calendar.Layout.CellSpacing.ToString());
			w("\" cellpadding=\"");w(calendar.Layout.CellPadding.ToString());w("\"");
			if (css != null)
			{
				w(" class=\"");w(css);w("\"");
			}
			string rules = "none";
			string borderWidth = "1";
			// Each grid-line type maps to the table rules value; with no grid lines the rules stay
			// "none" and the border width is 0.
			switch (calendar.Layout.ShowGridLines)
			{
				case GridLinesType.Both: rules = "all"; break;
				case GridLinesType.Horizontal: rules = "rows"; break;
				case GridLinesType.Vertical: rules = "cols"; break;
				default: borderWidth = "0"; break;
			}
			// gridLineColor
			Color color = calendar.Layout.GridLineColor;
			// The grid colour falls back to the control's border colour and then to gray, so
			// bordercolor is always written.
			if (color.IsEmpty)
			{
				color = calendar.ControlStyle.BorderColor;
				if (color.IsEmpty) color = Color.Gray;
			}
			w(" rules=\"");w(rules);w("\" style=\"border-collapse:collapse;\" border=\"");w(borderWidth);w("\" bordercolor=\"");w(ColorTranslator.ToHtml(color));w("\"");
			w(" id=\"");w(calendar.htmlID);w("_" + CalendarID);w("\"");
			wl(">");

			DrawDOW();

			#region Draw Days

			// Columns dowFirst and (dowFirst + 6) % 7 are treated as weekend, e.g. dow 1 gives
			// dowFirst 6 and weekend columns 6 and 5.
			int dowFirst = (7 - dow) % 7;
			int i, j, day, cssDay;
			// Every month fills six rows of seven cells, 42 in all, whatever its length.
			for (i = 0; i < 6; i++)	// 6 lines per month
			{
				iwl("<tr>");indent();
				for (j = 0; j < 7; j++)
				{
					// day is relative to the month: below 0 means before it and numOfDays or more
					// means after it. With firstDay 3 and numOfDays 30, the first cell has day -3
					// and shows monthBefore.Day - 2. Cell 35 has day 32 and shows 3.
					day = j + i * 7 - firstDay;		// counterDay
					cssDay = day + 1;
					if (cssDay > numOfDays)
						cssDay -= numOfDays;
					else if (cssDay <= 0)
						cssDay = monthBefore.Day + cssDay;

					// The first argument is the cell index, 0 to 41, used for the cell id. The
					// today and selected flags compare day with toDay and selDay.
					DrawDay(
						day + firstDay, 
						cssDay, 
						day < 0 || !(day < numOfDays), 
						j == dowFirst || j == (dowFirst + 6) % 7, 
						toDay == day, 
						selDay == day);
				}
				outdent();
				iwl("</tr>");
			}
			#endregion

			iwl("</table>");
		}

		private void DrawDOW()
		{
			// With VisibleDayNames set to None, no header row is written at all.
			if (calendar.Layout.VisibleDayNames == VisibleDays.None) return;

			iw("<tr id=\"");w(calendar.htmlID);w("_" + DowID);wl("\">");
			indent();
			string s7Class = dayHeaderStyle.CssClass;
			for ( int i=0; i < 7; i++)
			{
				iw("<td align=\"center\"");
				// Design mode writes inline styles, with the class appended inside the same quoted
				// text. Otherwise the cell gets class htmlID plus "7", followed by its own CSS
				// class if it has one.
				if (calendar.designMode)
				{
					w(" style=\"");w(WriteStyle(dayHeaderStyle, 2));
					if (s7Class.Length > 0)
					{
						w("\" class=\"");w(s7Class);
					}
				}
				else
				{
					w(" class=\"");w(calendar.htmlID);w("7");
					if (s7Class.Length > 0)
					{
						w(" ");w(s7Class);
					}
				}
				w("\">");
				// Names are looked up by the DayOfWeek value of date0 plus i, so dows must have
				// seven entries in DayOfWeek order, starting with Sunday at 0.
				DateTime dt = date0.AddDays(i);
				w(dows[(int)dt.DayOfWeek]);
				wl("</td>");
			}
			outdent();
			iwl("</tr>");
		}

		private void DrawFooter()
		{
			if (!calendar.Layout.ShowFooter) return;

			// When the calendar has child controls, they are rendered in place of the footer text
			// and the cell gets no id.
			bool hasControls = calendar.HasControls();
			iw("<tr><td nowrap style=\"");w(WriteStyle(footerStyle, 5));w("\"");
			string sClass = footerStyle.CssClass;
			if (sClass.Length > 0)
			{
				w(" class=\"");w(sClass);w("\"");
			}
			if (!hasControls)
			{
				w(" align=\"left\" id=\"");w(calendar.htmlID);w("_" + FooterID);w("\"");
			}
			w(">");

			if (hasControls)
			{
				wl();
				// Each child renders on its own; a NullReferenceException or HttpException from
				// one child is dropped so the remaining children still render.
				foreach(Control c in calendar.Controls)
					try
					{ c.RenderControl(o); }
					catch(NullReferenceException) {}
					catch(HttpException) {}
				w("\r");wi();
			}
			else
			{
				indent();
				// FooterFormat is a composite format string with today's date as argument 0.
				w(string.Format(calendar.Layout.FooterFormat, DateTime.Today));
				wl();
				outdent();
			}
			iwl("</td></tr>");
		}

		/// <summary>
		/// Style precedence is selected, then today, then other-month (split by weekend into codes
		/// 3 and 2), then weekend, then plain day code 0.
		/// </summary>
		private void DrawDay(int i, int day, bool other, bool weekend, bool today, bool selected)
		{
			iw("<td align=\"center\"");
			string sDay = day.ToString();
			string cssDay = "0";	// dayStyle
			Infragistics.WebUI.Shared.Style st = dayStyle;
			if (selected)
			{
				st = selectedDayStyle;
				cssDay = "1";
			}
			else if (today)
			{
				st = todayDayStyle;
				cssDay = "5";
			}
			else if (other)
			{
				st = weekend ? otherWeekendDayStyle : otherMonthDayStyle;
				cssDay = weekend ? "3" : "2";
			}
			else if (weekend)
			{
				st = weekendDayStyle;
				cssDay = "4";
			}
			string sClass = st.CssClass;
			if (calendar.designMode)
			{
				w(" style=\"");w(WriteStyle(st, 0));
				if (sClass.Length > 0)
				{
					w("\" class=\"");w(sClass);
				}
			}
			else
			{
				// The cell id is htmlID followed by "_d" and the cell index, and the class is
				// htmlID plus the digit code, matching the style block.
				w(" id=\"");w(calendar.htmlID);w("_d" + i);w("\" class=\"");w(calendar.htmlID);w(cssDay);
				if (sClass.Length > 0)
				{
					w(" ");w(sClass);
				}
			}
			w("\">");
			w(sDay);wl("</td>");
		}
		#endregion  Common rendering

		#region  Style serialize
		/// <summary>
		/// The flag selects per-element rules: -1 outer control, 0 day cell, 1 day header class, 2
		/// design-mode day header, 4 nav cell, 5 footer, 7 title, 8 month select, 9 year select. A
		/// null style yields an empty string.
		/// </summary>
		private string WriteStyle(System.Web.UI.WebControls.Style style, int flag)
		{
			if (style == null)
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			// Only the outer control (-1) gets RenderAttributes output and a true last argument to
			// WriteBorder.
			if (flag == -1)
				RenderAttributes(sb, calendar);
			WriteFont(sb, style.Font);
			WriteBorder(sb, style, null, flag == -1);
			Color clr;
			if (!(clr = style.BackColor).IsEmpty && !clr.Equals(Color.Transparent))
				sb.Append("background-color:").Append(ColorTranslator.ToHtml(clr)).Append(';');

			if (!(clr = style.ForeColor).IsEmpty && !clr.Equals(Color.Transparent))
				sb.Append("color:").Append(ColorTranslator.ToHtml(clr)).Append(';');

			string strWidth = null;
			// Day cells and day headers get 14.3%, about a seventh of the row. The footer gets
			// 100% and the selects use layout widths; other flags use the style's own width, if
			// set.
			if (flag == 0) strWidth = "14.3%";
			else if (flag == 5) strWidth = "100%";
			else if (flag == 1) strWidth = "14.3%";
			else if (flag == 8) strWidth = calendar.Layout.MonthSelectorWidth.ToString(System.Globalization.CultureInfo.InvariantCulture);
			else if (flag == 9) strWidth = calendar.Layout.YearSelectorWidth.ToString(System.Globalization.CultureInfo.InvariantCulture);
			else if (!style.Width.IsEmpty)
				strWidth = style.Width.ToString(System.Globalization.CultureInfo.InvariantCulture);

			// Day cells never get a height, so the row heights come from the table.
			if (flag != 0 && !style.Height.IsEmpty)
				sb.Append("height:").Append(style.Height.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(';');

			// A null or empty width is skipped.
			if (strWidth?.Length > 0)
				sb.Append("width:").Append(strWidth).Append(';');

			// Padding, margin, cursor, background image and custom rules exist only on the
			// Infragistics Style, so the steps after this apply only to that type.
			if (!(style is Infragistics.WebUI.Shared.Style)) 
				return sb.ToString();

			Infragistics.WebUI.Shared.Style instyle = (Infragistics.WebUI.Shared.Style)style;
			// The footer falls back to the layout's CellPadding only when WriteRect reports that
			// no padding was written.
			if (!WriteRect(sb, instyle.Padding) && flag == 5 && calendar.Layout.CellPadding > 0)
				sb.Append("padding:").Append(calendar.Layout.CellPadding).Append(';');

			WriteRect(sb, instyle.Margin);
			// Read-only forces the default cursor, and an explicit style cursor is used next.
			// Otherwise clickable elements (flags 0, 4, 5, 8, 9) get "hand" unless the browser is
			// Netscape.
			strWidth = calendar.Layout.ReadOnly ? "default" : instyle.Cursor == Cursors.NotSet ? null : instyle.Cursor.ToString();
			if (strWidth == null)
				strWidth = !calendar.IsNetscape() && (flag == 0 || flag == 4 || flag == 8 || flag == 9 || flag == 5) ? "hand" : "default";

			sb.Append("cursor:").Append(strWidth).Append(';');
			if ((strWidth = ImagePath(instyle.BackgroundImage)) != null)
				sb.Append("background-image:url(").Append(strWidth).Append(");");

			// Custom rules are lowercased and split on ';'. Pieces of two characters or fewer are
			// dropped, and each kept piece is written back with its own ';'.
			if ((strWidth = instyle.CustomRules) != null && strWidth.Length > 0)
			{
				foreach(string s in strWidth.ToLower(System.Globalization.CultureInfo.InvariantCulture).Split(';'))
				{
					strWidth = s;
					if (strWidth.Length > 2)
						sb.Append(strWidth).Append(';');
				}
			}
			return sb.ToString();
		}
		#endregion
	}
}
