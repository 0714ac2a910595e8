/*
 * Renders a calendar as nested HTML tables, with hyperlinks and select elements whose script calls
 * start with calendar.postMethod. RenderControl writes the outer table, then calls DrawButtons for
 * the caption row, DrawCalendar (which calls DrawDOW and DrawDay) for the grid, and DrawFooter.
 * The fields height and widthString are set in RenderControl and read by the later steps, so
 * RenderControl must run first. Each step that uses a row takes a share of height, so whatever is
 * left sets the height of the six week rows. WriteStyle turns each style object into bgColor,
 * class and inline style attributes.
 */
using System;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using Infragistics.WebUI.Shared;
namespace Infragistics.WebUI.WebSchedule {
	/// <summary>
	/// Implements the down level renderer for the webcalendar control.
	/// </summary>
	internal class CalendarRenderDownLevel : CalendarRendererBase {
		/// <summary>
		/// Height left for the grid, in the units of calendar.height. It stays 0 when the height is
		/// empty or a percentage, and then no row heights are derived from it.
		/// </summary>
		private double	height			= 0;
		/// <summary>
		/// Width attribute text built in RenderControl and written again on the caption and grid
		/// tables so they match the outer width.
		/// </summary>
		private string  widthString		= string.Empty;
		/// <summary>
		/// Height attribute text that DrawDay writes only on the first cell of each week row.
		/// </summary>
		private string	dayHeight		= string.Empty;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="calendar">The instance of the webcalendar control.</param>
		public CalendarRenderDownLevel( WebCalendar calendar ) { this.calendar = calendar; }

		private void RenderSpecificJavaScript( ) { }

		/// <summary>
		/// This function renders the calendar.
		/// </summary>
		/// <param name="output">The htmltextwriter object where the control should be rendered.</param>
		public override void RenderControl( HtmlTextWriter output ) {
			RenderField(  );
			iw( @"<table cellspacing=""0"" cellpadding=""0""" );
			// Table width
			Unit t = calendar.width;
			// Reset on each render so that a width from an earlier render is not carried over when
			// the width is now empty.
			widthString	= string.Empty;
			if( !t.IsEmpty ) {
				widthString	+= @" width=""" + t.ToString( System.Globalization.CultureInfo.InvariantCulture ) + @"""";
				w( widthString );
			}

			// Table height
			t = calendar.height;
			height = 0;
			if( !t.IsEmpty ) {
				w( @" height=""" ); w( t.ToString( System.Globalization.CultureInfo.InvariantCulture ) ); w( @"""" );
				if( t.Type != UnitType.Percentage )
					height = t.Value;
			}

			// Style and borders
			System.Web.UI.WebControls.Style style		= calendar.ControlStyle;
			Unit u;

			int		border	= 0;
			u				= style.BorderWidth;
			// A border is written only for a positive explicit width, or for an empty width with a
			// set style. For example, Solid with an empty width gives border 1, NotSet with width
			// 2 gives 2, and any width of 0 gives none.
			if( style.BorderStyle != System.Web.UI.WebControls.BorderStyle.None ) {
				if( u.IsEmpty || u.Value > 0 ) {
					if( !u.IsEmpty ) border = (int)u.Value; else if( style.BorderStyle != System.Web.UI.WebControls.BorderStyle.NotSet ) border = 1;
				}
			}
			if( border > 0 ) {
				w( @" border=""" + border ); w( @"""" );
				Color bc	= style.BorderColor;
				if( !bc.IsEmpty ) {
					w( @" borderColor=""" ); w( ColorTranslator.ToHtml( bc ) ); w( @"""" );
				}
			}

			w( @" rules=""none""" );
			WriteStyle( style );
			wl( ">" );

			indent( );

			DrawButtons( );

			// Reduce the available height if the footer is to be shown
			if( height > 7 && calendar.Layout.ShowFooter ) {
				u = footerStyle.Height;
				if( !u.IsEmpty && u.Type == calendar.height.Type ) height -= u.Value; else height -= height / 8;
			}
			iwl( @"<tr><td>" );

			indent( );
			DrawCalendar( output );
			outdent( );

			iwl( @"</td></tr>" );
			DrawFooter( );
			outdent( );
			iwl( @"</table>" );

			if( !calendar.designMode )
				RenderSpecificJavaScript( );
		}

		private void DrawTitle( ) {
			iw( @"<td nowrap align=""center""" );
			WriteStyle( titleStyle );
			w( @">" );
			DrawText( titleStyle, title );
			wl( "</td>" );
		}

		/// <summary>
		/// Builds the caption row as its own table. In captionLayout, bit 1 means the title is
		/// shown and bit 2 means the drop-downs are shown. With both (3), the prev and next cells
		/// span two rows, the title takes the middle cell, and the drop-downs go in a second row.
		/// </summary>
		private void DrawButtons( ) {
			// Two bits: 1=Title is shown; 2=Drop-down lists are shown
			int captionLayout = ( calendar.Layout.ShowMonthDropDown || calendar.Layout.ShowYearDropDown )? 2 : 0;
			if( calendar.Layout.ShowTitle ) captionLayout |= 1;
			// With no title, no drop-downs and no prev/next links, no caption row is written at
			// all.
			if( captionLayout == 0 && !calendar.Layout.ShowTitle && !calendar.Layout.ShowNextPrevMonth ) return;
			iwl( @"<tr><td>" );
			indent();

			//////////////////////////////////////////////////////////////////////////////////////////
			////////////////////////////// Table and borders
			iw( @"<table cellspacing=""0"" cellpadding=""" );
			w( calendar.Layout.CellPadding.ToString( ) );
				w( @"""" );
			if( css != null )
				{ w( @" class=""" ); w( css ); w( @"""" ); }
			w( widthString );

			Unit u	= nextPrevStyle.BorderWidth;
			bool sny = calendar.Layout.ShowNextPrevMonth;
			w( @" border=""" + ( sny && !u.IsEmpty ? (int)u.Value : 0 ) );
				w( @"""" );
			// When only the drop-downs are shown, the caption background comes from the drop-down
			// style instead of the title style.
			Color c	= ( captionLayout == 2 )? dropDownStyle.BackColor : titleStyle.BackColor;
			if( !c.IsEmpty && !c.Equals( Color.Transparent ) ) {
				w( @" bgcolor=""" ); w( ColorTranslator.ToHtml( c ) ); w( @"""" );
			}
			wl( "><tr>" );

			//////////////////////////////////////////////////////////////////////////////////////////
			////////////////////////////// Next & Prev row
			indent();
			// Note: nextPrevStyle.Width is used to specifiy the width of <td> tags in previous/next month,
			// so, we need to keep it unchanged for both title and drop-down rows
			StringBuilder strb	= new StringBuilder( @"nowrap align=""center""" );
			if( captionLayout == 3 )
				strb.Append( " rowspan=2" );
			u	= nextPrevStyle.Width;
			if( !u.IsEmpty )
				strb.Append( @" width=""" ).Append( u.ToString( System.Globalization.CultureInfo.InvariantCulture ) ).Append( @"""" );
			string pp	= null, link = null;
			string str	= strb.ToString( );

			if( sny ) {
				// Worked example: a 240px height with no explicit nextPrev height and a footer
				// loses a ninth (26.67), leaving 213.33. The footer step then leaves 186.67, and
				// DrawDOW leaves 160, so each of the six week rows is about 26.67px.
				if( height > 8 ) {
					u = nextPrevStyle.Height;
					if( !u.IsEmpty && u.Type == calendar.height.Type ) height -= u.Value;
					else height -= height / ( calendar.Layout.ShowFooter? 9 : 8 );
				}
				// Month formats show the name of the neighbouring month. Any other format uses the
				// image if ImagePath returns one, and otherwise uses the fixed-up text.
				switch( calendar.Layout.NextPrevFormat ) {
					case NextPrevFormat.ShortMonth:
						link = monthsShort[monthBefore.Month - 1]; break;
					case NextPrevFormat.FullMonth:
						link = months[monthBefore.Month - 1]; break;
					default:
						if( ( pp = ImagePath( calendar.Layout.PrevMonthImageUrl ) ) == null )
							link = Fix( calendar.Layout.PrevMonthText ); break;
				}
				iw( @"<td " ); w( str ); WriteStyle( nextPrevStyle );
				w( @">" );
				w( @"<a href=" ); w ( calendar.postMethod );
					w( @"350)""" );
					w( @">" );
				if( pp == null ) DrawText( nextPrevStyle, link ); else {
					w( @"<IMG border=""0"" src=""" ); w( pp );
					w( @""" align=""middle"">" );
				}
				w( @"</a>" );
				wl( "</td>" );
			}

			// Middle columns
			if( captionLayout == 0 ) {
				iwl( @"" );
			} else {
				if( ( captionLayout & 1 ) == 1 ) DrawTitle( );
				if( captionLayout == 2 ) DrawDropDown( false );
			}

			// Next column
			if( sny ) {
				switch( calendar.Layout.NextPrevFormat ) {
					case NextPrevFormat.ShortMonth:
						link = monthsShort[monthAfter.Month - 1]; break;
					case NextPrevFormat.FullMonth:
						link = months[monthAfter.Month - 1]; break;
					default:
						if( ( pp = ImagePath( calendar.Layout.NextMonthImageUrl ) ) == null )
							link = Fix( calendar.Layout.NextMonthText ); break;
				}
				iw( @"<td " ); w( str ); WriteStyle( nextPrevStyle );
				w( @">" );
				w( @"<a href=" ); w( calendar.postMethod );
					w( @"351)""" );
					w( @">" );
				if( pp == null ) DrawText( nextPrevStyle, link ); else {
					w( @"<IMG border=""0"" src=""" ); w( pp );
					w( @""" align=""middle"">" );
				}
				w( @"</a>" );
				wl( "</td>" );
			}

			// Layout 3 only: the drop-downs go in their own row, under the title, beside the
			// prev/next cells that span both rows.
			if( captionLayout == 3 ) DrawDropDown( true );

			outdent();
			iwl( @"</table>" );
			outdent();
			iwl( @"</td></tr>" );
		}

		/// <summary>
		/// When tr is true, the cell is wrapped in its own row. That is needed in layout 3, where
		/// the title already fills the middle of the first row.
		/// </summary>
		private void DrawDropDown( bool tr ) {
			wi();
			if( tr ) w( @"<tr>" );
			w( @"<td nowrap align=""center""" );
			WriteStyle( titleStyle );
			w( @">" );
			wl( "" );

			int k;
			if( calendar.Layout.ShowMonthDropDown ) {
				indent();
				iw( @"<select onchange=" ); w( calendar.postMethod );
					w( @"300+this.selectedIndex)""" );
				WriteStyle( dropDownStyle );
				if( !calendar.Layout.MonthSelectorWidth.IsEmpty ) {
					w( @" width=""" ); w( calendar.Layout.MonthSelectorWidth.ToString( System.Globalization.CultureInfo.InvariantCulture ) ); w( @"""" );
				}
				w( @">" );
				// The option for the current month is marked selected. The onchange argument is
				// 300 plus the zero-based index of the chosen month.
				k = date.Month - 1;
				for( int i = 0; i < 12; i++ ) {
					w( i == k? @"<option selected>" : @"<option>" ); w( months[i] ); w( @"</option>" );
				}
				w( @"</select>" );
				wl( @"" );
				outdent();
			}

			if( calendar.Layout.ShowYearDropDown ) {
				indent();
				// The year range is centred on the current year and then clamped. With num 10 and
				// current year Y, min is Y-5. A MinDate year of Y-2 lifts min to Y-2, and the last
				// option is capped at Y+8, giving 11 options. The onchange argument is min plus
				// the selected index, which equals the chosen year.
				int num = calendar.Layout.DropDownYearsNumber, cur = date.Year, min = cur - num / 2;

				// Alter min when min year restriction comes over
				k = calendar.Layout.MinDate.Year; if( k > min ) min = k;

				// Adjust max when max year restriction comes below
				k = calendar.Layout.MaxDate.Year; if( k > min + num ) k = min + num;

				iw( @"<select onchange=" ); w( calendar.postMethod ); w( min.ToString( ) );
					w( @"+this.selectedIndex)""" );
				WriteStyle( dropDownStyle );
				if( !calendar.Layout.YearSelectorWidth.IsEmpty ) {
					w( @" width=""" ); w( calendar.Layout.YearSelectorWidth.ToString( System.Globalization.CultureInfo.InvariantCulture ) ); w( @"""" );
				}
				w( @">" );
				for( int i = min; i <= k; i++ ) {
					w( i == cur? @"<option selected>" : @"<option>" ); w( "" + i ); w( @"</option>" );
				}
				w( @"</select>" );
				wl( @"" );
				outdent();
			}

			w( @"</td>" );
			if( tr ) w( @"</tr>" );
			wl( );
		}

		private void DrawCalendar( System.Web.UI.HtmlTextWriter output ) {
			iw( @"<table" ); w( widthString );
				w( @" cellspacing=""" ); w( calendar.Layout.CellSpacing.ToString( ) );
				w( @""" cellpadding=""" ); w( calendar.Layout.CellPadding.ToString( ) );
				w( @"""" );
			if( css != null ) {
				w( @" class=""" ); w( css ); w( @"""" );
			}
			string s	= null;
			// Grid line settings map to the HTML rules attribute. Any other value leaves s null,
			// and the table gets no border.
			switch( calendar.Layout.ShowGridLines ) {
				case GridLinesType.Both: s = @"all"; break;
				case GridLinesType.Horizontal: s = @"rows"; break;
				case GridLinesType.Vertical: s = @"cols"; break;
			}
			if( s != null ) {
				w( @" rules=""" ); w( s );
				w( @""" border=""1""" );
			} else w( @" border=""0""" );
			wl( ">" );

			DrawDOW( );

			dayHeight			= string.Empty;
			Unit u;
			u = dayStyle.Height;
			// An explicit day height wins. Otherwise the height left after the caption, footer and
			// header steps is split over six rows, keeping the units of the control height.
			if( !u.IsEmpty ) dayHeight = dayStyle.Height.ToString( ); else if( height > 6 ) dayHeight = new Unit( height / 6, calendar.height.Type ).ToString( );
			if( dayHeight.Length > 0 ) dayHeight = " height=\"" + dayHeight + "\"";

			// The column index that counts as a weekend. For example, dow 1 gives fakeDays 6, so
			// columns 6 and 5 get weekend styles.
			int fakeDays		= ( 7 - dow ) % 7;
			for( int j = 0; j < 6; j++ ) {
				iwl( @"<tr>" );
				indent();
				for( int i = 0; i < 7; i++ ) {
					// Six rows of seven cells always make 42 cells. The value z is the cell's
					// offset from the first of the month. Numbers past numOfDays wrap into the
					// next month, and numbers at or below 0 count back from monthBefore.Day. For
					// example, with firstDay 3, cell 0 gives cc -2, which becomes 28 if
					// monthBefore.Day is 30.
					int z = i + j * 7 - firstDay, cc = z + 1;
					if( cc > numOfDays ) cc -= numOfDays;
					else if( cc <= 0 ) cc = monthBefore.Day + cc;
					DrawDay( z + firstDay, cc, z < 0 || z >= numOfDays,
						( i == fakeDays || i == ( fakeDays + 6 ) % 7 ),	// Sunday or Saturday
						( toDay == z ), ( selDay == z ) );
				}
				outdent();
				iwl( @"</tr>" );
			}
			iwl( @"</table>" );
		}

		// First row - names of week days
		private void DrawDOW( ) {
			if( calendar.Layout.VisibleDayNames == VisibleDays.None ) return;
			Unit headerHeight	= dayHeaderStyle.Height;
			// The header row takes its own height, or a seventh of what is left, before
			// DrawCalendar divides the rest into rows.
			if( height > 7 ) {
				if( !headerHeight.IsEmpty && headerHeight.Type == calendar.height.Type )
					height -= headerHeight.Value; else height -= height / 7;
			}
			iw( @"<tr>" );
			indent();
			for( int i = 0; i < 7; i++ ) {
				iw( @"<td align=""center""" );
				// A height is written only on the first header cell, because one cell sets the
				// height of the whole row.
				if( i == 0 && !headerHeight.IsEmpty ) {
					w( @" height=""" ); w( headerHeight.ToString( System.Globalization.CultureInfo.InvariantCulture ) ); w( @"""" );
				}
				WriteStyle( dayHeaderStyle );
				w( @">" );
				// Names come from the weekday of date0 plus the column, so the header order
				// matches the grid columns.
				DateTime dd		= date0.AddDays( i );
				DrawText( dayHeaderStyle, dows[(int)( dd.DayOfWeek )] );
				wl( @"</td>" );
			}
			outdent();
			iwl( @"</tr>" );
		}

		private void DrawFooter( ) {
			if( !calendar.Layout.ShowFooter ) return;

			// Child controls replace the default footer link. Only in that case is the cell's left
			// alignment left out.
			bool b = calendar.HasControls();

			iw( @"<tr><td nowrap" );
			WriteStyle( footerStyle );
			if( !footerStyle.Height.IsEmpty ) {
				w( @" height=""" ); w( footerStyle.Height.ToString( System.Globalization.CultureInfo.InvariantCulture ) ); w( @"""" );
			}
			if( !b )
				w( @" align=""left""" );

			w( @">" );

			// Render child footer controls, if they are present
			if(b)
			{
				wl();
				foreach(System.Web.UI.Control child in calendar.Controls)
				{
					// A child that throws NullReferenceException or HttpException is skipped, so
					// the rest of the calendar still renders.
					try	{	child.RenderControl(o);	}
					catch(System.NullReferenceException){}
					catch(System.Web.HttpException){}
				}
				w("\r");
				wi();
			}
			else 
			{
				indent();
				w( @"<a href=" ); w( calendar.postMethod );
					w( @"352)""" );
					w( @">" );
				// FooterFormat is applied to today's date, and the result is the link text.
				DrawText( footerStyle, string.Format( calendar.Layout.FooterFormat, DateTime.Today ) );
				w( @"</a>" );
				wl( );
				outdent();
			}
			iwl( @"</td></tr>" );
		}

		/// <summary>
		/// The parameter i is the cell index from 0 to 41, and day is the number shown. For the
		/// style, selected wins over today, today wins over other-month, and other-month wins over
		/// weekend.
		/// </summary>
		private void DrawDay( int i, int day, bool other, bool weekend, bool today, bool selected ) {
			iw( @"<td align=""center""" );
			Infragistics.WebUI.Shared.Style style		= dayStyle;
			if( selected ) style = selectedDayStyle;
			else if( today ) style = todayDayStyle;
			else if( other ) style = weekend? otherWeekendDayStyle : otherMonthDayStyle;
			else if( weekend ) style = weekendDayStyle;
			WriteStyle( style );
			if( i % 7 == 0 ) w( dayHeight );

			w( @">" );
			// This builds the post argument. First-row cells (i<10) with day 10 or more keep the
			// raw day, such as 30. Cells with a small day, such as 5 at index 3, and all middle
			// cells (i<28), such as 13 at index 15, get 100+day. Later cells with day below 20 get
			// 200+day, such as 205 for 5 at index 40. Later cells with higher days get 100+day.
			if( i < 10 ) i = day < 10? 100 + day : day;
			else if( i < 28 ) i = 100 + day;
			else i = day < 20? 200 + day : 100 + day;
			w( @"<a href=" ); w( calendar.postMethod ); w( i.ToString( ) );
				w( @")""" ); w( @">" );
			DrawText( style, day.ToString( ) );
			w( @"</a>" );
			wl( @"</td>" );
		}

		private void WriteStyle( System.Web.UI.WebControls.Style style ) {
			if (style == null) return;
			Color bgColor = style.BackColor;
			if(!bgColor.IsEmpty && !bgColor.Equals(Color.Transparent))
				{ w(@" bgColor="""); w(ColorTranslator.ToHtml(bgColor)); w(@""""); }
			string stClass = style.CssClass;
			// The CSS class is written as well as the colours, so inline values are added on top
			// of the class rules.
			if(stClass.Length > 0) {
				w(@" class="""); w(stClass); w(@""""); }
			StringBuilder styles  = new  StringBuilder();
			bgColor = style.ForeColor;
			if(!bgColor.IsEmpty && !bgColor.Equals(Color.Transparent))
				styles.Append("color:").Append(ColorTranslator.ToHtml(bgColor)).Append(';');
			// Only the library's own Style type has padding, margin, background image and custom
			// rules to add to the inline style.
			if( style is Infragistics.WebUI.Shared.Style) { // Draw specific style properties
				Infragistics.WebUI.Shared.Style ss = (Infragistics.WebUI.Shared.Style)style;
				WriteRect( styles, ss.Padding );
				WriteRect( styles, ss.Margin );
				string back = ImagePath( ss.BackgroundImage );
				if( back != null ) styles.Append( "background-image:url(" ).Append( back ).Append( ");" );

				// Custom rules
				stClass = ss.CustomRules;
				if( stClass != null && stClass.Length > 0 ) {
					stClass = stClass.ToLower( System.Globalization.CultureInfo.InvariantCulture );
					// Custom rules are lowercased and split on semicolons. Parts of two characters
					// or fewer are dropped, so empty parts from trailing semicolons add nothing.
					foreach( string sss in stClass.Split( ';' ) ) {
						stClass = sss;
						if( stClass.Length > 2 ) styles.Append( stClass ).Append( ';' );
					}
				}
			}
			// Inline text shorter than five characters is not written, so an empty or near-empty
			// style attribute never appears.
			if(styles.Length < 5)
				return;
			w(@" style="""); w(styles.ToString()); w(@"""");
		}
	}
}
