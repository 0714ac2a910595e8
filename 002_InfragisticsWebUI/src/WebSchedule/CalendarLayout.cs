/*
 * Holds the appearance and behaviour settings of a WebCalendar: dates, texts, flags, enum choices,
 * widths and eleven Style objects. Scalar settings live in a StateBag under one- or two-character
 * keys, and each getter falls back to a default constant when the key is missing or holds another
 * type. The date getters consult IsDefault, which depends on whether view state is tracked and
 * whether the owning calendar is in design mode, so the same stored data can read differently at
 * design time and at run time. Through IStateManager the bag and the styles are saved together
 * into a trimmed array in a fixed slot order and loaded back in that same order.
 */
namespace Infragistics.WebUI.WebSchedule
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using Infragistics.WebUI.Design;
	using Infragistics.WebUI.Shared;
	using Style = Infragistics.WebUI.Shared.Style;
	
	/// <summary>
	/// The class implements IStateManager itself rather than being a control, so its settings
	/// survive a postback only when the owner calls TrackViewState, SaveViewState and LoadViewState
	/// on it.
	/// </summary>
	public class CalendarLayout : IStateManager
	{
		/// <summary>
		/// Each style field stays null until its property getter first runs. SaveViewState,
		/// TrackViewState and Reset read the fields directly, so a style never touched adds nothing
		/// and is not created by them.
		/// </summary>
		private Style dayStyle;
		private Style dayHeaderStyle;
		private Style weekendDayStyle;
		private Style todayDayStyle;
		private Style selectedDayStyle;
		private Style otherMonthDayStyle;
		private Style nextPrevStyle;
		private Style dropDownStyle;
		private Style titleStyle;
		private Style footerStyle;
		private Style calendarStyle;
		/// <summary>
		/// Kept in a plain field rather than the bag, so it is not part of the saved view state.
		/// </summary>
		private ITemplate footerTemplate;
		/// <summary>
		/// The owning calendar, read by IsDefault, UpdateDesigner and CreateStyle; while it is
		/// null, IsDefault is true.
		/// </summary>
		private WebCalendar calendar;
		/// <summary>
		/// Set only by TrackViewState. It decides whether a newly created bag or style starts out
		/// tracking, and it feeds IsDefault.
		/// </summary>
		private bool isTrackingViewState = false;
		private StateBag viewState;
		/// <summary>
		/// The date part of DateTime.MaxValue, at midnight of its last day. It is MaxDate's
		/// fallback and the value HasData compares MaxDate against.
		/// </summary>
		private static DateTime MaxDateDef = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day);
		/// <summary>
		/// Bag keys are one or two characters. Reset(false) walks the letters A through M, so the
		/// letter a setting is given decides whether ResetAppearance clears it. N and O are not
		/// assigned.
		/// </summary>
		private const string CellPaddingID				= "A";
		private const string CellSpacingID				= "B";
		private const string DayNameFormatID			= "C";
		private const string NextPrevFormatID			= "D";
		private const string NextMonthImageUrlID		= "E";
		private const string PrevMonthImageUrlID		= "F";
		private const string ShowMonthDropDownID		= "G";
		private const string ShowYearDropDownID			= "H";
		private const string GridLineColorID			= "I";
	    private const string ShowGridLinesID			= "J";
		private const string ShowFooterID				= "K";
		private const string ShowNextPrevMonthID		= "L";
		private const string ShowTitleID				= "M";
		private const string NextMonthTextID			= "P";
		private const string PrevMonthTextID			= "Q";
		private const string TitleFormatID				= "R";
		private const string FooterFormatID				= "S";
		private const string FirstDayOfWeekID			= "T";
		private const string SelectedDateID				= "U";
		private const string VisibleDayNamesID			= "V";
		private const string MaxDateID					= "W";
		private const string MinDateID					= "X";
		private const string VisibleMonthID				= "Y";
		private const string ReadOnlyID					= "Z";
		private const string AllowNullID				= "A1";
		private const string DropDownYearsID			= "B1";
		private const string ChangeMonthToDateClickedID	= "C1";
		private const string MonthSelectorWidthID		= "D1";
		private const string YearSelectorWidthID		= "E1";
		/// <summary>
		/// Fallbacks returned when a key is absent, and the values HasData treats as unchanged.
		/// </summary>
		private const string NextMonthTextDef			= ">";
		private const string PrevMonthTextDef			= "<";
		private const string FooterFormatDef			= "Today: {0:d}";
		private const int DropDownYearsNumberDef		= 20;
		private const int CellSpacingDef				= 0;
		private const int CellPaddingDef				= 2;

		public CalendarLayout() { }

		/// <summary>
		/// Calling TrackViewState here, before any bag or style exists, only sets the flag. The bag
		/// and the styles pick it up when they are created later.
		/// </summary>
		internal CalendarLayout(WebCalendar calendar, bool trackViewState)
		{
			this.calendar = calendar;
			if (trackViewState)
			    ((IStateManager)this).TrackViewState();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WebCalendar Calendar
		{
			get
			{
				return this.calendar;
			}
			set
			{
				this.calendar = value;
			}
		}
		/// <summary>
		/// The template is kept outside view state, so SaveViewState never includes it.
		/// </summary>
		[TemplateContainer(typeof(WebCalendar))]  
		[Browsable(false)]
		[DefaultValue(null)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate FooterTemplate
		{
			get
			{
				return this.footerTemplate;
			}
			set
			{
				this.footerTemplate = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_SelectedDate")]
		[DefaultValue(typeof(DateTime), "")]
		[NotifyParentProperty(true)]
		public DateTime SelectedDate
		{
			// A stored MinValue counts as no selection. With none, the result is MinValue when
			// AllowNull is on or IsDefault holds, and DateTime.Today otherwise. For example, with
			// AllowNull false on a tracking calendar outside design mode, today's date comes back
			// even though nothing is stored.
			get
			{
				object date = this.ViewState[SelectedDateID];
				if (date is DateTime && !DateTime.MinValue.Equals((DateTime)date)) return (DateTime)date;
				return (this.AllowNull || this.IsDefault) ? DateTime.MinValue : DateTime.Today;
			}
			set
			{
				// The value is stored as given, including MinValue, which the getter then treats
				// as unset.
				this.ViewState[SelectedDateID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_MaxDate")]
		[DefaultValue(typeof(DateTime), "9998-12-31")]
		[NotifyParentProperty(true)]
		public DateTime MaxDate
		{
			get
			{
				object date = this.ViewState[MaxDateID];
				// A stored MinValue is also treated as unset here, so assigning MinValue reads
				// back as MaxDateDef.
				return (date is DateTime && !DateTime.MinValue.Equals((DateTime)date)) ? (DateTime)date : MaxDateDef;
			}
			set
			{
				this.ViewState[MaxDateID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_MinDate")]
		[DefaultValue(typeof(DateTime), "")]
		[NotifyParentProperty(true)]
		public DateTime MinDate
		{
			get
			{
				object date = this.ViewState[MinDateID];
				// Unlike MaxDate, any stored DateTime is returned, MinValue included, and MinValue
				// is also the fallback.
				return (date is DateTime) ? (DateTime)date : DateTime.MinValue;
			}
			set
			{
				this.ViewState[MinDateID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_VisibleMonth")]
		[DefaultValue(typeof(DateTime), "")]
		[NotifyParentProperty(true)]
		public DateTime VisibleMonth
		{
			get
			{
				// Passing true lets the getter report MinValue while IsDefault holds, instead of
				// substituting a month.
				return GetVisibleMonth(true);
			}
			set
			{
				// In default mode, assigning MinValue removes the key, so the bag stays free of it
				// and HasData sees the property as unchanged. In any other case the value is
				// stored, MinValue included, and the getter then skips a stored MinValue as unset.
				if (DateTime.MinValue.Equals(value) && this.IsDefault)
				{
					if (this.ViewState[VisibleMonthID] != null)
						this.ViewState.Remove(VisibleMonthID);
				}
				else
					this.ViewState[VisibleMonthID] = value;
			}
		}

		/// <summary>
		/// Resolves the month to show in this order: a stored date other than MinValue; then
		/// MinValue, if property is true and IsDefault holds; then SelectedDate, if it is not
		/// MinValue; then DateTime.Today. Called with false, it always yields a real date.
		/// </summary>
		internal DateTime GetVisibleMonth(bool property)
		{
			object date = this.ViewState[VisibleMonthID];
			if (date is DateTime && !DateTime.MinValue.Equals((DateTime)date)) 
				return (DateTime)date;
			if (property && this.IsDefault) 
				return DateTime.MinValue;
			// SelectedDate may itself fall back to today, so this branch can return today's date
			// even when nothing is stored.
			if (!DateTime.MinValue.Equals(date = this.SelectedDate))
				return (DateTime)date;
			
			return DateTime.Today; 
		}
		[LocalizedDescription("LD_CalendarLayout_CellSpacing")]
		[DefaultValue(CellSpacingDef)]
		[NotifyParentProperty(true)]
		public int CellSpacing
		{
			get
			{
				object number = this.ViewState[CellSpacingID];
				// A missing value, or one of any type other than int, gives CellSpacingDef of 0.
				return (number is int) ? (int)number : CellSpacingDef;
			}
			set
			{
				this.ViewState[CellSpacingID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_CellPadding")]
		[DefaultValue(CellPaddingDef)]
		[NotifyParentProperty(true)]
		public int CellPadding
		{
			get
			{
				object number = this.ViewState[CellPaddingID];
				// Same fallback pattern as CellSpacing, with a default padding of 2.
				return (number is int) ? (int)number : CellPaddingDef;
			}
			set
			{
				this.ViewState[CellPaddingID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_DropDownYearsNumber")]
		[DefaultValue(DropDownYearsNumberDef)]
		[NotifyParentProperty(true)]
		public int DropDownYearsNumber
		{
			get
			{
				object number = this.ViewState[DropDownYearsID];
				// Falls back to DropDownYearsNumberDef of 20 when no int is stored.
				return (number is int) ? (int)number : DropDownYearsNumberDef;
			}
			set
			{
				this.ViewState[DropDownYearsID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_NextMonthText")]
		[DefaultValue(NextMonthTextDef)]
		[NotifyParentProperty(true)]
		public string NextMonthText
		{
			get
			{
				object txt = this.ViewState[NextMonthTextID];
				// A missing or non-string value reads as the default ">". A stored empty string is
				// returned unchanged rather than replaced by the default.
				return (txt is string) ? (string)txt : NextMonthTextDef;
			}
			set
			{
				this.ViewState[NextMonthTextID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_NextMonthImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor(typeof(FilePathUIEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public string NextMonthImageUrl
		{
			get
			{
				object img = this.ViewState[NextMonthImageUrlID];
				// Missing, non-string and empty values all read as an empty string, which HasData
				// tests by length.
				return (img is string && ((string)img).Length > 0) ? (string)img : "";
			}
			set
			{
				this.ViewState[NextMonthImageUrlID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_PrevMonthText")]
		[DefaultValue(PrevMonthTextDef)]
		[NotifyParentProperty(true)]
		public string PrevMonthText
		{
			get
			{
				object txt = this.ViewState[PrevMonthTextID];
				// Like NextMonthText, only a missing or non-string value falls back to "<".
				return (txt is string) ? (string)txt : PrevMonthTextDef;
			}
			set
			{
				this.ViewState[PrevMonthTextID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_PrevMonthImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor(typeof(FilePathUIEditor),typeof(System.Drawing.Design.UITypeEditor))]
		public string PrevMonthImageUrl
		{
			get
			{
				object img = this.ViewState[PrevMonthImageUrlID];
				return (img is string && ((string)img).Length > 0) ? (string)img : "";
			}
			set
			{
				this.ViewState[PrevMonthImageUrlID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_FooterFormat")]
		[DefaultValue(FooterFormatDef)]
		[NotifyParentProperty(true)]
		public string FooterFormat
		{
			get
			{
				object txt = this.ViewState[FooterFormatID];
				// The default is a composite format string with one date item using the short date
				// specifier.
				return (txt is string) ? (string)txt : FooterFormatDef;
			}
			set
			{
				this.ViewState[FooterFormatID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ShowNextPrevMonth")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool ShowNextPrevMonth
		{
			get
			{
				object show = this.ViewState[ShowNextPrevMonthID];
				// The Show flags all share this pattern and default to true when no bool is
				// stored.
				return (show is bool) ? (bool)show : true;
			}
			set
			{
				this.ViewState[ShowNextPrevMonthID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ShowTitle")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool ShowTitle
		{
			get
			{
				object show = this.ViewState[ShowTitleID];
				return (show is bool) ? (bool)show : true;
			}
			set
			{
				this.ViewState[ShowTitleID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ShowMonthDropDown")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool ShowMonthDropDown
		{
			get
			{
				object show = this.ViewState[ShowMonthDropDownID];
				return (show is bool) ? (bool)show : true;
			}
			set
			{
				this.ViewState[ShowMonthDropDownID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ShowYearDropDown")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool ShowYearDropDown
		{
			get
			{
				object show = this.ViewState[ShowYearDropDownID];
				return (show is bool) ? (bool)show : true;
			}
			set
			{
				this.ViewState[ShowYearDropDownID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ShowFooter")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool ShowFooter
		{
			get
			{
				object show = this.ViewState[ShowFooterID];
				return (show is bool) ? (bool)show : true;
			}
			set
			{
				this.ViewState[ShowFooterID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ReadOnly")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool ReadOnly
		{
			get
			{
				object inp = this.ViewState[ReadOnlyID];
				// Defaults to false; HasData requires it to be false to count as unchanged.
				return (inp is bool) ? (bool)inp : false;
			}
			set
			{
				this.ViewState[ReadOnlyID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_AllowNull")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool AllowNull
		{
			get
			{
				object allow = this.ViewState[AllowNullID];
				// Defaults to true. It also decides whether SelectedDate falls back to MinValue or
				// to today.
				return (allow is bool) ? (bool)allow : true;
			}
			set
			{
				this.ViewState[AllowNullID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ChangeMonthToDateClicked")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool ChangeMonthToDateClicked
		{
			get
			{
				object change = this.ViewState[ChangeMonthToDateClickedID];
				// Defaults to false when no bool is stored.
				return (change is bool) ? (bool)change : false;
			}
			set
			{
				this.ViewState[ChangeMonthToDateClickedID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_DayNameFormat")]
		[DefaultValue(DayNameFormat.Short)]
		[NotifyParentProperty(true)]
		public DayNameFormat DayNameFormat
		{
			get
			{
				object format = this.ViewState[DayNameFormatID];
				// Each enum property checks the stored value's type, so a value of any other type
				// in the key reads as the default.
				return (format is DayNameFormat) ? (DayNameFormat)format : DayNameFormat.Short;
			}
			set
			{
				this.ViewState[DayNameFormatID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_VisibleDayNames")]
		[DefaultValue(VisibleDays.AllDays)]
		[NotifyParentProperty(true)]
		public VisibleDays VisibleDayNames
		{
			get
			{
				object days = this.ViewState[VisibleDayNamesID];
				return (days is VisibleDays) ? (VisibleDays)days : VisibleDays.AllDays;
			}
			set
			{
				this.ViewState[VisibleDayNamesID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_FirstDayOfWeek")]
		[DefaultValue(FirstDayOfWeek.Default)]
		[NotifyParentProperty(true)]
		public FirstDayOfWeek FirstDayOfWeek
		{
			get
			{
				object day = this.ViewState[FirstDayOfWeekID];
				return (day is FirstDayOfWeek) ? (FirstDayOfWeek)day : FirstDayOfWeek.Default;
			}
			set
			{
				this.ViewState[FirstDayOfWeekID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_NextPrevFormat")]
		[DefaultValue(NextPrevFormat.CustomText)]
		[NotifyParentProperty(true)]
		public NextPrevFormat NextPrevFormat
		{
			get
			{
				object format = this.ViewState[NextPrevFormatID];
				return (format is NextPrevFormat) ? (NextPrevFormat)format : NextPrevFormat.CustomText;
			}
			set
			{
				this.ViewState[NextPrevFormatID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ShowGridLines")]
		[DefaultValue(GridLinesType.None)]
		[NotifyParentProperty(true)]
		public GridLinesType ShowGridLines
		{
			get
			{
				object grid = this.ViewState[ShowGridLinesID];
				return (grid is GridLinesType) ? (GridLinesType)grid : GridLinesType.None;
			}
			set
			{
				this.ViewState[ShowGridLinesID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_TitleFormat")]
		[DefaultValue(TitleFormat.MonthYear)]
		[NotifyParentProperty(true)]
		public TitleFormat TitleFormat
		{
			get
			{
				object format = this.ViewState[TitleFormatID];
				return (format is TitleFormat) ? (TitleFormat)format : TitleFormat.MonthYear;
			}
			set
			{
				this.ViewState[TitleFormatID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_GridLineColor")]
		[DefaultValue(typeof(System.Drawing.Color), "")]
		[NotifyParentProperty(true)]
		public Color GridLineColor
		{
			get
			{
				object color = this.ViewState[GridLineColorID];
				// Color.Empty is the fallback, and HasData tests it with IsEmpty.
				return (color is Color) ? (Color)color : Color.Empty;
			}
			set
			{
				this.ViewState[GridLineColorID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_MonthSelectorWidth")]
		[DefaultValue(typeof(Unit), "")]
		[NotifyParentProperty(true)]
		public Unit MonthSelectorWidth
		{
			get
			{
				object unit = this.ViewState[MonthSelectorWidthID];
				// Unit.Empty is the fallback for both selector widths.
				return (unit is Unit) ? (Unit)unit : Unit.Empty;
			}
			set
			{
				this.ViewState[MonthSelectorWidthID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_YearSelectorWidth")]
		[DefaultValue(typeof(Unit), "")]
		[NotifyParentProperty(true)]
		public Unit YearSelectorWidth
		{
			get
			{
				object unit = this.ViewState[YearSelectorWidthID];
				return (unit is Unit) ? (Unit)unit : Unit.Empty;
			}
			set
			{
				this.ViewState[YearSelectorWidthID] = value;
			}
		}
		[LocalizedDescription("LD_CalendarLayout_ControlStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style CalendarStyle
		{
			// The style is created on first read, so merely reading the property allocates one. It
			// starts out tracking if TrackViewState has already run.
			get
			{
				if(calendarStyle == null)
					calendarStyle = this.CreateStyle();

				return calendarStyle;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeCalendarStyle()
		{
			// This follows the component-model ShouldSerialize/Reset naming pattern, which
			// designers find by property name. This style alone is tested with the extra true
			// argument, as in HasData and Reset.
			return Style.HasData(calendarStyle,true);
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetCalendarStyle()
		{
			// When the style was never created, nothing happens, not even a designer update.
			if(calendarStyle != null)
			{
				this.calendarStyle.Reset(true);
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_DayHeaderStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style DayHeaderStyle
		{
			get
			{
				if(dayHeaderStyle == null)
					dayHeaderStyle = this.CreateStyle();

				return dayHeaderStyle;
			}
		}

		/// <summary>
		/// The same pair pattern as CalendarStyle's, without the extra true argument.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeDayHeaderStyle()
		{
			return Style.HasData(dayHeaderStyle);
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetDayHeaderStyle()
		{
			if(dayHeaderStyle != null)
			{
				// The style is cleared first and only then is the designer notified.
				this.dayHeaderStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_DayStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style DayStyle
		{
			get
			{
				if(dayStyle == null)
					dayStyle = this.CreateStyle();

				return dayStyle;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeDayStyle()
		{
			return Style.HasData(dayStyle);
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetDayStyle()
		{
			if(dayStyle != null)
			{
				// The remaining ResetX methods repeat this order: clear the existing style, then
				// call UpdateDesigner.
				this.dayStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_NextPrevStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style NextPrevStyle
		{
			get
			{
				if(nextPrevStyle == null)
					nextPrevStyle = this.CreateStyle();

				return nextPrevStyle;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeNextPrevStyle()
		{
			return Style.HasData(nextPrevStyle);
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetNextPrevStyle()
		{
			if(nextPrevStyle != null)
			{
				this.nextPrevStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_OtherMonthDayStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style OtherMonthDayStyle
		{
			get
			{
				if(otherMonthDayStyle == null)
					otherMonthDayStyle = this.CreateStyle();

				return otherMonthDayStyle;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeOtherMonthDayStyle()
		{
			return Style.HasData(otherMonthDayStyle);
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetOtherMonthDayStyle()
		{
			if(otherMonthDayStyle != null)
			{
				this.otherMonthDayStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_SelectedDayStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style SelectedDayStyle
		{
			get
			{
				if(selectedDayStyle == null)
					selectedDayStyle = this.CreateStyle();

				return selectedDayStyle;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeSelectedDayStyle()
		{
			return Style.HasData(selectedDayStyle);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetSelectedDayStyle()
		{
			if(selectedDayStyle != null)
			{
				this.selectedDayStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_TitleStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style TitleStyle
		{
			get
			{
				if(titleStyle == null)
					titleStyle = this.CreateStyle();

				return titleStyle;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeTitleStyle()
		{
			return Style.HasData(titleStyle);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetTitleStyle()
		{
			if(titleStyle != null)
			{
				this.titleStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_TodayDayStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style TodayDayStyle
		{
			get
			{
				if(todayDayStyle == null)
					todayDayStyle = this.CreateStyle();

				return todayDayStyle;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeTodayDayStyle()
		{
			return Style.HasData(todayDayStyle);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetTodayDayStyle()
		{
			if(todayDayStyle != null)
			{
				this.todayDayStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_WeekendDayStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style WeekendDayStyle
		{
			get
			{
				if(weekendDayStyle == null)
					weekendDayStyle = this.CreateStyle();

				return weekendDayStyle;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeWeekendDayStyle()
		{
			return Style.HasData(weekendDayStyle);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetWeekendDayStyle()
		{
			if(this.weekendDayStyle != null)
			{
				this.weekendDayStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_FooterStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style FooterStyle
		{
			get
			{
				if(footerStyle == null)
					footerStyle = this.CreateStyle();

				return footerStyle;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeFooterStyle()
		{
			return Style.HasData(footerStyle);
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetFooterStyle()
		{
			if(footerStyle != null)
			{
				this.footerStyle.Reset();
				this.UpdateDesigner();
			}
		}
		[LocalizedDescription("LD_CalendarLayout_DropDownStyle")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public Style DropDownStyle
		{
			get
			{
				if(dropDownStyle == null)
					dropDownStyle = this.CreateStyle();

				return dropDownStyle;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool ShouldSerializeDropDownStyle()
		{
			return Style.HasData(dropDownStyle);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void ResetDropDownStyle()
		{
			if(dropDownStyle != null)
			{
				this.dropDownStyle.Reset();
				this.UpdateDesigner();
			}
		}
		/// <summary>
		/// Returns the localized has-data text when any setting differs from its default. It
		/// returns an empty string otherwise, or when the resource cannot be found.
		/// </summary>
		public override string ToString()
		{
			string txt = string.Empty;
			if(HasData())
			{
				try
				{
					txt = SR.GetString("ToString_HasData");
				}
				catch(System.Resources.MissingManifestResourceException) { }
			}
			return txt;
		}

		/// <summary>
		/// Returns false only when every setting equals its default and no style holds data; any
		/// single difference returns true. Dates are compared by EqualDay, so times are ignored.
		/// VisibleMonth reads MinValue only while IsDefault holds, so on a tracking calendar
		/// outside design mode the first test fails and the result is true.
		/// </summary>
		internal bool HasData()
		{
			if(EqualDay(DateTime.MinValue, this.VisibleMonth)
			 && EqualDay(MaxDateDef, this.MaxDate)
			 && EqualDay(DateTime.MinValue, this.MinDate)
			 && EqualDay(DateTime.MinValue, this.SelectedDate)
			 && CellPadding == CellPaddingDef
			 && CellSpacing == CellSpacingDef
			 && NextMonthText.Equals(NextMonthTextDef)
			 && PrevMonthText.Equals(PrevMonthTextDef)
			 && FooterFormat.Equals(FooterFormatDef)
			 && NextMonthImageUrl.Length <= 0
			 && PrevMonthImageUrl.Length <= 0
			 && DayNameFormat == DayNameFormat.Short
			 && FirstDayOfWeek == FirstDayOfWeek.Default
			 && DropDownYearsNumber == DropDownYearsNumberDef
			 && TitleFormat == TitleFormat.MonthYear
			 && NextPrevFormat == NextPrevFormat.CustomText
			 && ShowGridLines == GridLinesType.None
			 && !ReadOnly
			 && ShowMonthDropDown
			 && AllowNull
			 && ShowNextPrevMonth
			 && ShowYearDropDown 
			 && ShowTitle
			 && GridLineColor.IsEmpty
			 && !Style.HasData(calendarStyle, true) 
			 && !Style.HasData(dayHeaderStyle)
			 && !Style.HasData(dayStyle)
			 && !Style.HasData(weekendDayStyle)
			 && !Style.HasData(todayDayStyle)
			 && !Style.HasData(selectedDayStyle)
			 && !Style.HasData(titleStyle)
			 && !Style.HasData(otherMonthDayStyle)
			 && !Style.HasData(dropDownStyle)
			 && !Style.HasData(footerStyle)
			 && !Style.HasData(nextPrevStyle)
				)
				return false;

			return true;
		}

		/// <summary>
		/// Clears every stored setting and every style already created.
		/// </summary>
		public void Reset()
		{
			Reset(true);
		}

		/// <summary>
		/// Keeps the texts, dates, flags and two-character keys, and resets the styles.
		/// </summary>
		public void ResetAppearance()
		{
			Reset(false);
		}

		/// <summary>
		/// all = true clears every stored property. all = false removes only the single-letter keys
		/// "A" to "M", the cell, format, image, drop-down, grid, footer and title settings. Keys
		/// "P" onward, the texts, dates and flags, and the two-character keys such as "A1" are
		/// kept. Styles are reset either way. With no bag yet, only the styles are reset.
		/// </summary>
		private void Reset(bool all)
		{ 
			// With no bag there is nothing stored to clear, and none is created here.
			if(viewState != null)
			{
				if(all)
					viewState.Clear();
				else
				{
					// Each letter becomes a key string, and the null check skips keys that were
					// never set.
					for( char i='A'; i<='M'; i++)
					{
						string prop = i.ToString();
						if(this.viewState[prop] != null) viewState.Remove(prop);
					}
				}
			}
			// Styles are reset whether all is true or false, but only those already created.
			// CalendarStyle again gets the extra true argument.
			if(this.calendarStyle != null) this.calendarStyle.Reset(true);
			if(this.dayHeaderStyle != null) this.dayHeaderStyle.Reset();
			if(this.dayStyle != null) this.dayStyle.Reset();
			if(this.weekendDayStyle != null) this.weekendDayStyle.Reset();
			if(this.todayDayStyle != null) this.todayDayStyle.Reset();
			if(this.selectedDayStyle != null) this.selectedDayStyle.Reset();
			if(this.titleStyle != null) this.titleStyle.Reset();
			if(this.otherMonthDayStyle != null) this.otherMonthDayStyle.Reset();
			if(this.dropDownStyle != null) this.dropDownStyle.Reset();
			if(this.footerStyle != null) this.footerStyle.Reset();
			if(this.nextPrevStyle != null) this.nextPrevStyle.Reset();
		}

		/// <summary>
		/// Compares only the calendar date. For example, 2021-03-05 18:30 and 2021-03-05 00:00 are
		/// equal.
		/// </summary>
		internal static bool EqualDay(DateTime d1, DateTime d2)
		{
			return (d1.Day == d2.Day && EqualMonth(d1, d2));
		}

		/// <summary>
		/// Year and month must both match; day and time are ignored.
		/// </summary>
		internal static bool EqualMonth(DateTime d1, DateTime d2)
		{
			return (d1.Month == d2.Month && d1.Year == d2.Year);
		}

		/// <summary>
		/// True when view state is not tracked, when no calendar is attached, or when the calendar
		/// is in design mode. SelectedDate and VisibleMonth use it to leave unset dates as MinValue
		/// instead of substituting today.
		/// </summary>
		internal bool IsDefault { get { return (!isTrackingViewState || this.calendar == null || this.calendar.designMode); } }
		/// <summary>
		/// Called by each ResetX method after a style is cleared. It passes the same "Layout" name
		/// that CreateStyle gives every style.
		/// </summary>
		internal void UpdateDesigner() { Style.UpdateDesigner(this.calendar, "Layout"); }

		private Style CreateStyle()
		{
			// Passes the current tracking flag, so a style created after TrackViewState records
			// its changes from the start.
			Style style = new Style(this.isTrackingViewState);

			// Registers the calendar and "Layout" as the designer owner, the same pair
			// UpdateDesigner uses.
			style.SetDesignerOwner(this.calendar, "Layout");

			return style;
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected StateBag ViewState
		{
			get
			{
				if(viewState == null)
				{
					// The false argument is StateBag's ignoreCase, so the keys are case-sensitive.
					viewState = new StateBag(false);

					// The bag is set to tracking only if TrackViewState has already run; otherwise
					// TrackViewState switches it on later.
					if(this.isTrackingViewState)
						((IStateManager)viewState).TrackViewState();
				}

				return viewState;
			}
		}
		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }

		/// <summary>
		/// Accepts both shapes SaveViewState produces. A bare value is the bag's state alone; an
		/// array holds slots in the save order. A null savedState loads nothing.
		/// </summary>
		void IStateManager.LoadViewState(object savedState)
		{
			if(false == savedState is object[])
			{
				if(savedState != null)
					((IStateManager)this.ViewState).LoadViewState(savedState);
			}
			else 
			{
				// Slots beyond the array's length, or holding null, are skipped, so a trimmed
				// array from SaveViewState loads correctly. Styles are reached through their
				// public getters, so a style with saved state is created here if it did not exist.
				object[] states = (object[])savedState;
				int i=0;
				// i is pre-incremented on each later line, so this order must match SaveViewState
				// exactly: bag, CalendarStyle, DayHeaderStyle, DayStyle, NextPrevStyle,
				// SelectedDayStyle, TitleStyle, TodayDayStyle, WeekendDayStyle, FooterStyle,
				// DropDownStyle, OtherMonthDayStyle.
				if(states.Length > i && (object)null != states[i]) ((IStateManager)this.ViewState).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.CalendarStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.DayHeaderStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.DayStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.NextPrevStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.SelectedDayStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.TitleStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.TodayDayStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.WeekendDayStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.FooterStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.DropDownStyle).LoadViewState(states[i]);
				if(states.Length > ++i && (object)null != states[i]) ((IStateManager)this.OtherMonthDayStyle).LoadViewState(states[i]);
			}
		}

		/// <summary>
		/// Reads the fields rather than the getters, so a missing bag or a style never created
		/// saves null and is not created.
		/// </summary>
		object IStateManager.SaveViewState()
		{
			// Twelve slots: the bag first, followed by the eleven styles.
			object[] states = new object[12];
			int i=0;
			states[i++] = (object)this.viewState == null ? null : ((IStateManager)this.viewState).SaveViewState();
			states[i++] = (object)this.calendarStyle == null ? null : ((IStateManager)this.calendarStyle).SaveViewState();
			states[i++] = (object)this.dayHeaderStyle == null ? null : ((IStateManager)this.dayHeaderStyle).SaveViewState();
			states[i++] = (object)this.dayStyle == null ? null : ((IStateManager)this.dayStyle).SaveViewState();
			states[i++] = (object)this.nextPrevStyle == null ? null : ((IStateManager)this.nextPrevStyle).SaveViewState();
			states[i++] = (object)this.selectedDayStyle == null ? null : ((IStateManager)this.selectedDayStyle).SaveViewState();
			states[i++] = (object)this.titleStyle == null ? null : ((IStateManager)this.titleStyle).SaveViewState();
			states[i++] = (object)this.todayDayStyle == null ? null : ((IStateManager)this.todayDayStyle).SaveViewState();
			states[i++] = (object)this.weekendDayStyle == null ? null : ((IStateManager)this.weekendDayStyle).SaveViewState();
			states[i++] = (object)this.footerStyle == null ? null : ((IStateManager)this.footerStyle).SaveViewState();
			states[i++] = (object)this.dropDownStyle == null ? null : ((IStateManager)this.dropDownStyle).SaveViewState();
			states[i++] = (object)this.otherMonthDayStyle == null ? null : ((IStateManager)this.otherMonthDayStyle).SaveViewState();
			while(--i >= 0 && (object)null == states[i]);
			// The loop above leaves i at the last non-null slot, or at -1 if all are null. An i of
			// 0 or -1 returns the bag's state or null with no array. If only slots 0 and 3 are
			// set, i is 3 and a four-element array is returned.
			if(i <= 0) return states[0];
			object[] newstates = new object[i + 1];
			// Copies slots 0 through i, keeping any nulls in between so each slot's position still
			// matches LoadViewState.
			for(; i >= 0; i--) newstates[i] = states[i];
			return newstates;
		}

		void IStateManager.TrackViewState()
		{
			// Set first, so any bag or style created from here on starts out tracking.
			isTrackingViewState = true;
			// If the bag has not been created yet, it is skipped here; the ViewState getter starts
			// tracking when it creates the bag. Existing styles are told to track below.
			if(viewState != null) ((IStateManager)this.viewState).TrackViewState();
			// Styles created after this call get the flag through CreateStyle instead. Each line
			// checks the field first, so the public getters used on some lines do not create new
			// styles.
			if(this.calendarStyle != null) ((IStateManager)this.calendarStyle).TrackViewState();
			if(this.dayHeaderStyle != null) ((IStateManager)this.DayHeaderStyle).TrackViewState();
			if(this.dayStyle != null) ((IStateManager)this.DayStyle).TrackViewState();
			if(this.nextPrevStyle != null) ((IStateManager)this.NextPrevStyle).TrackViewState();
			if(this.otherMonthDayStyle != null) ((IStateManager)this.OtherMonthDayStyle).TrackViewState();
			if(this.selectedDayStyle != null) ((IStateManager)this.selectedDayStyle).TrackViewState();
			if(this.titleStyle != null) ((IStateManager)this.TitleStyle).TrackViewState();
			if(this.todayDayStyle != null) ((IStateManager)this.TodayDayStyle).TrackViewState();
			if(this.weekendDayStyle != null) ((IStateManager)this.WeekendDayStyle).TrackViewState();
			if(this.footerStyle != null) ((IStateManager)this.footerStyle).TrackViewState();
			if(this.dropDownStyle != null) ((IStateManager)this.dropDownStyle).TrackViewState();
		}
	}
}
