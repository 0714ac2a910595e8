/*
 * Provides a design-time Windows Forms dialog for picking one of 19 named style presets for a
 * WebCalendar, previewing it and applying it. The calendar is either the designer's own component
 * or the Calendar of a WebDateChooser. Every control change goes through Action(false), which only
 * refreshes the preview picture and the next/previous defaults through FixFormat; Apply, OK and a
 * double-click call Action(true), which writes the preset. The static Preset can clear the old
 * appearance, then sets the next/previous format, calls one private method per non-default style
 * and finally restores the drop-down/title choice. List positions, preview image indexes and enum
 * values are cast into one another, so their orders must agree.
 */
namespace Infragistics.WebUI.WebSchedule 
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;
	/// <summary>
	/// The form that the user will have to use in order to select the style preset for the WebCalendar
	/// </summary>
	public class CalendarStylePresets : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button Apply;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button Ok;
		/// <summary>
		/// Its item order has to match CalendarStylePreset's numeric values, because Action casts
		/// SelectedIndex to the enum and the constructor casts the enum back to an index.
		/// </summary>
		private System.Windows.Forms.ListBox preset;
		/// <summary>
		/// Calendar being styled, taken from the designer's component or from a WebDateChooser's
		/// Calendar; it is never null once the constructor has returned.
		/// </summary>
		internal WebCalendar cal;
		/// <summary>
		/// Checked means month/year drop-downs instead of the title. Action writes its negation
		/// into Layout.ShowTitle, and Preset then derives the drop-down flags from that title flag.
		/// </summary>
		private System.Windows.Forms.CheckBox dropDowns;
		/// <summary>
		/// Designer handed to the constructor; it is only read there, to reach the component being
		/// edited.
		/// </summary>
		private System.Web.UI.Design.ControlDesigner owner;

		/// <summary>
		/// Holds the preview pictures, indexed by the preset's integer value, so it needs at least
		/// as many images as the style list has entries.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;

		/// <summary>
		/// Preset whose preview and next/prev defaults are on screen now. Action compares against
		/// it so that FixFormat runs only on a real style change, and a next/prev choice the user
		/// made in the combo is not overwritten by later events.
		/// </summary>
		private CalendarStylePreset lastType = CalendarStylePreset.Default;
		private System.Windows.Forms.PictureBox calImage;
		/// <summary>
		/// Positions 0 to 4 are cast to and from CalendarPresetNextPrevFormat, so the item order
		/// must stay aligned with that enum's values.
		/// </summary>
		private System.Windows.Forms.ComboBox nextPrevFormat;
		private System.Windows.Forms.Label nextPrevLbl;
		/// <summary>
		/// Container that owns imageList1; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// CalendarStylePresets Constructor
		/// </summary>
		/// <param name="owner">the designer of the calendar (should be calendarDesigner)</param>
		public CalendarStylePresets(System.Web.UI.Design.ControlDesigner owner) 
		{
			// Builds the controls first, because the code below reads and sets dropDowns, preset
			// and, through FixFormat, the image list.
			InitializeComponent();
			this.owner = owner;
			if (owner == null) 
			{
				throw new ArgumentException("CalendarStylePresets can not be constructed: reference to CalendarDesigner is required." );
			}
			// The component is either a WebCalendar itself or a WebDateChooser wrapping one. Any
			// other component type, or a chooser whose Calendar is null, ends in the exception
			// below.
			cal = owner.Component as WebCalendar;
			if (cal == null)
			{
				Infragistics.WebUI.WebSchedule.WebDateChooser dc = owner.Component as Infragistics.WebUI.WebSchedule.WebDateChooser;
				if (dc != null)
					cal = dc.Calendar;
			}
			if (cal == null) 
			{
				throw new ArgumentException("CalendarStylePresets can not be constructed: invalid Component");
			}
			// Setting Checked can raise CheckedChanged and run Action(false) before lastType and
			// the list selection are set. At that point SelectedIndex is still -1, so Action falls
			// back to cal.preset.
			dropDowns.Checked = !cal.Layout.ShowTitle;
			// lastType is set before the list selection, so the SelectedIndexChanged raised by the
			// next line finds the same preset and skips FixFormat. The explicit FixFormat call
			// after it then refreshes the preview, format and enabled states once.
			lastType = cal.preset;
			preset.SelectedIndex = (int)(lastType);
			FixFormat(lastType);
		}

		/// <summary>
		/// Releases the component container, and with it the image list, only on explicit disposal,
		/// then lets the base form release its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Creates and lays out the controls and wires their events. The image list streams its
		/// 256x197 previews from the form's resources, the same size as the preview box. OK and
		/// Cancel carry DialogResult values and are also the form's Accept and Cancel buttons, so
		/// Enter and Escape act like clicking them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CalendarStylePresets));
			this.Apply = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.calImage = new System.Windows.Forms.PictureBox();
			this.Cancel = new System.Windows.Forms.Button();
			this.Ok = new System.Windows.Forms.Button();
			this.preset = new System.Windows.Forms.ListBox();
			this.dropDowns = new System.Windows.Forms.CheckBox();
			this.nextPrevFormat = new System.Windows.Forms.ComboBox();
			this.nextPrevLbl = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// Apply
			// 
			this.Apply.Location = new System.Drawing.Point(416, 304);
			this.Apply.Name = "Apply";
			this.Apply.Size = new System.Drawing.Size(72, 24);
			this.Apply.TabIndex = 27;
			this.Apply.Text = "Apply";
			this.Apply.Click += new System.EventHandler(this.Apply_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(232, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(176, 16);
			this.label5.TabIndex = 6;
			this.label5.Text = "Example of Appearance";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "&Style";
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(16, 288);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(472, 3);
			this.label3.TabIndex = 24;
			// 
			// calImage
			// 
			this.calImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.calImage.Enabled = false;
			this.calImage.Location = new System.Drawing.Point(232, 24);
			this.calImage.Name = "calImage";
			this.calImage.Size = new System.Drawing.Size(256, 197);
			this.calImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.calImage.TabIndex = 23;
			this.calImage.TabStop = false;
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(328, 304);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(72, 24);
			this.Cancel.TabIndex = 26;
			this.Cancel.Text = "Cancel";
			// 
			// Ok
			// 
			this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Ok.Location = new System.Drawing.Point(240, 304);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(72, 24);
			this.Ok.TabIndex = 25;
			this.Ok.Text = "OK";
			this.Ok.Click += new System.EventHandler(this.Ok_Click);
			// 
			// preset
			// 
			this.preset.Items.AddRange(new object[] {
														"Default",
														"MS Simple",
														"MS Professional 1",
														"MS Professional 2",
														"MS Classic",
														"MS Colorful 1",
														"MS Colorful 2",
														"Blue 1",
														"Blue 2",
														"Blue 3",
														"Rose",
														"Silver",
														"Metal",
														"Light 1",
														"Light 2",
														"Light 3",
														"Light gray with borders",
														"Blue with borders",
														"Black"});
			this.preset.Location = new System.Drawing.Point(16, 24);
			this.preset.Name = "preset";
			this.preset.Size = new System.Drawing.Size(192, 199);
			this.preset.TabIndex = 2;
			this.preset.DoubleClick += new System.EventHandler(this.preset_DoubleClick);
			this.preset.SelectedIndexChanged += new System.EventHandler(this.preset_SelectedIndexChanged);
			// 
			// dropDowns
			// 
			this.dropDowns.Location = new System.Drawing.Point(24, 240);
			this.dropDowns.Name = "dropDowns";
			this.dropDowns.Size = new System.Drawing.Size(184, 24);
			this.dropDowns.TabIndex = 3;
			this.dropDowns.Text = "&Drop-down month/year";
			this.dropDowns.CheckedChanged += new System.EventHandler(this.dropDowns_CheckedChanged);
			// 
			// nextPrevFormat
			// 
			this.nextPrevFormat.Items.AddRange(new object[] {
																"Custom Text",
																"Short Month",
																"Full Month",
																"Small Triangle",
																"Triangle"});
			this.nextPrevFormat.Location = new System.Drawing.Point(352, 240);
			this.nextPrevFormat.Name = "nextPrevFormat";
			this.nextPrevFormat.Size = new System.Drawing.Size(136, 21);
			this.nextPrevFormat.TabIndex = 5;
			this.nextPrevFormat.SelectedIndexChanged += new System.EventHandler(this.nextPrevFormat_SelectedIndexChanged);
			// 
			// nextPrevLbl
			// 
			this.nextPrevLbl.Location = new System.Drawing.Point(232, 244);
			this.nextPrevLbl.Name = "nextPrevLbl";
			this.nextPrevLbl.Size = new System.Drawing.Size(112, 16);
			this.nextPrevLbl.TabIndex = 4;
			this.nextPrevLbl.Text = "&Next/Previous Month:";
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(256, 197);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// CalendarStylePresets
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(506, 343);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		   this.nextPrevLbl,
																		   this.nextPrevFormat,
																		   this.dropDowns,
																		   this.Apply,
																		   this.label5,
																		   this.label4,
																		   this.label3,
																		   this.calImage,
																		   this.Cancel,
																		   this.Ok,
																		   this.preset});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CalendarStylePresets";
			this.Text = "Style Presets for WebCalendar";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Selecting another style only refreshes the preview; nothing is written to the calendar
		/// until Apply, OK or a double-click.
		/// </summary>
		private void preset_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Action( false );
		}

		/// <summary>
		/// This event also fires when FixFormat sets the combo programmatically, which re-enters
		/// Action(false); with update false, that call cannot change the calendar.
		/// </summary>
		private void nextPrevFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Action( false );
		}

		/// <summary>
		/// A change to the drop-down box is likewise deferred until the preset is applied.
		/// </summary>
		private void dropDowns_CheckedChanged(object sender, System.EventArgs e)
		{
			Action( false );
		}

		/// <summary>
		/// Applies the double-clicked style straight away, then closes the form without going
		/// through the OK button.
		/// </summary>
		private void preset_DoubleClick(object sender, System.EventArgs e)
		{
			Action( true );
			this.Close();
		}
		/// <summary>
		/// Writes the current choices to the calendar and keeps the dialog open. Cancel has no
		/// handler of its own, so a later Cancel does not undo what Apply already wrote.
		/// </summary>
		private void Apply_Click(object sender, System.EventArgs e)
		{
			Action( true );
		}

		/// <summary>
		/// Applies the preset in the click handler; the button's DialogResult of OK then ends a
		/// modal ShowDialog after this handler has run.
		/// </summary>
		private void Ok_Click(object sender, System.EventArgs e)
		{
			Action( true );
		}
		/// <summary>
		/// Single path for every control event. It first re-syncs the preview and format defaults
		/// when the style changed, and only when update is true does it copy the dialog state to
		/// the calendar. For example, picking "Rose" runs FixFormat(Rose) and the combo shows Small
		/// Triangle; pressing Apply then stores Rose in cal.preset, sets ShowTitle from the check
		/// box and calls Preset with reset.
		/// </summary>
		private void Action(bool update ) 
		{
			// Guards against a null calendar, although the constructor throws before cal could
			// stay null.
			if (cal == null) return;
			int n = preset.SelectedIndex;
			// An index of -1 means no list selection, as during construction, so the calendar's
			// stored preset stands in.
			if (n < 0) n = (int)cal.preset;
			// Only a real style change resets the combo to the style's default. A new choice made
			// in the combo itself also lands here, but it keeps the user's value because the style
			// is unchanged.
			if (n != (int)lastType)
				FixFormat( (CalendarStylePreset)n);
			// Preview-only calls stop here, so the calendar stays untouched.
			if (!update) return;
			// The preset must be recorded on the calendar, because the constructor reads
			// cal.preset the next time the dialog opens.
			cal.preset = (CalendarStylePreset)n;
			// ShowTitle is set before Preset, which saves it as its "drop" flag, hides the title
			// and shows the drop-downs exactly when the box is checked.
			cal.Layout.ShowTitle = !dropDowns.Checked;
			// With reset true, the previous appearance is cleared first, so styles do not pile up.
			// The combo index is cast straight to the format enum.
			Preset(cal, (CalendarStylePreset)n,
				(CalendarPresetNextPrevFormat)nextPrevFormat.SelectedIndex, true );

			// Notifies the designer through Style.UpdateDesigner after the calendar has changed.
			Infragistics.WebUI.Shared.Style.UpdateDesigner(cal, null);
			// When the calendar belongs to a WebDateChooser, the chooser is notified as well,
			// naming "CalendarLayout" as the changed member.
			if (cal.owner is Infragistics.WebUI.WebSchedule.WebDateChooser)
				Infragistics.WebUI.Shared.Style.UpdateDesigner(cal.owner, "CalendarLayout");
		}

		/// <summary>
		/// Sets the dialog to a style's defaults: the next/prev format, whether that format can be
		/// edited, the preview image and whether the drop-down box is available. It records the
		/// style in lastType. For example, Blue1 is above Colorful2 and below LightGrayWithBorders,
		/// so it gets Small Triangle (index 3) with the combo enabled. Professional2 gets Short
		/// Month with the combo disabled.
		/// </summary>
		private void FixFormat( CalendarStylePreset type ) 
		{
			CalendarPresetNextPrevFormat nn = CalendarPresetNextPrevFormat.CustomText;
			// These ordered comparisons rely on the enum following the list order: Default,
			// Simple, Professional1, Professional2, Classic, Colorful1, Colorful2, Blue1 and so on
			// up to Black. Default, Simple and the two Colorful styles fall through to Custom
			// Text.
			if (type >= CalendarStylePreset.LightGrayWithBorders)
				nn = CalendarPresetNextPrevFormat.Triangle;
			else if (type > CalendarStylePreset.Colorful2)
				nn = CalendarPresetNextPrevFormat.SmallTriangle;
			else if (type == CalendarStylePreset.Professional2)
				nn = CalendarPresetNextPrevFormat.ShortMonth;
			else if (type == CalendarStylePreset.Professional1 || type == CalendarStylePreset.Classic)
				nn = CalendarPresetNextPrevFormat.FullMonth;
			// Setting the index raises nextPrevFormat's SelectedIndexChanged, which re-enters
			// Action(false) before lastType is updated below.
			this.nextPrevFormat.SelectedIndex = (int)nn;

			// Default, Professional1, Professional2 and Classic grey out the format picker. Their
			// style methods take no format argument and never set arrow images, so only the text
			// format written by Preset affects them.
			bool ena = type >= CalendarStylePreset.Colorful1 || type == CalendarStylePreset.Simple;
			this.nextPrevFormat.Enabled = ena;
			this.nextPrevLbl.Enabled = ena;

			lastType = type;
			// The preview is looked up by the preset's integer value, which ties image order to
			// enum order.
			this.calImage.Image = imageList1.Images[(int)type];
			// Drop-downs are offered for every preset except Default, matching Preset, which
			// returns before the drop-down flags when the style is Default.
			dropDowns.Enabled = type > CalendarStylePreset.Default;
		}

		/// <summary>
		/// Preset the calendar style
		/// </summary>
		/// <param name="target">the calendar to preset</param>
		/// <param name="style">the style to set</param>
		/// <param name="nextPrevFormat">the format to use for next/prev month</param>
		/// <param name="reset">reset appearance?</param>
		public static void Preset(WebCalendar target, 
			CalendarStylePreset style,
			CalendarPresetNextPrevFormat nextPrevFormat, bool reset ) 
		{
			// save the drop-down
			bool drop = false;
			// With reset, the earlier appearance is cleared so that only the chosen style's
			// settings remain. Without it, the style is layered over whatever the calendar already
			// has, and the footer and drop-down/title flags are left alone.
			if (reset) 
			{

				// ShowTitle is captured before ResetAppearance. Action has already set it from the
				// check box, so a false value here means the user asked for drop-downs.
				drop = target.Layout.ShowTitle;
				target.Layout.ResetAppearance();

				// Outer colors, border and font go back to empty or NotSet. Presets that skip one
				// of them, such as Black with its border, therefore inherit nothing from the
				// previous style.
				target.BackColor = Color.Empty;
				target.ForeColor = Color.Empty;
				target.BorderColor = Color.Empty;
				target.BorderStyle = System.Web.UI.WebControls.BorderStyle.NotSet;
				target.BorderWidth = System.Web.UI.WebControls.Unit.Empty;

				// Every font flag is cleared in a single chained assignment, so styles that only
				// turn some flags on start from a known state.
				target.Font.Bold = target.Font.Italic = target.Font.Underline =
					target.Font.Strikeout = target.Font.Overline = false;
				target.Font.Name = String.Empty;
				target.Font.Size = System.Web.UI.WebControls.FontUnit.Empty;
				// Simple through Colorful2 set no footer style, so the footer is turned off for
				// them. Default is excluded by the strict comparison, and Blue1 and later leave
				// ShowFooter untouched here.
				if (style > CalendarStylePreset.Default && style <= CalendarStylePreset.Colorful2)
					target.Layout.ShowFooter = false;

			}
			// The cast into NextPrevFormat relies on the first three values lining up with
			// CustomText, ShortMonth and FullMonth. The triangle formats are never copied; the
			// style methods express them through image URLs instead, and NoChange leaves the
			// layout's setting as it is.
			if (nextPrevFormat != CalendarPresetNextPrevFormat.NoChange
				&& nextPrevFormat <= CalendarPresetNextPrevFormat.FullMonth)
				target.Layout.NextPrevFormat =
					(System.Web.UI.WebControls.NextPrevFormat)nextPrevFormat;

			switch (style) 
			{
				// Default stops here. It has no style method, and with reset the drop-down/title
				// restore at the end is skipped too, leaving whatever ResetAppearance produced.
				case CalendarStylePreset.Default: 
					return;

				case CalendarStylePreset.Simple: 
					// Simple and the later styles receive the format so they can choose between
					// the small and large triangle images.
					Simple(target, nextPrevFormat);
					break;
				case CalendarStylePreset.Professional1:
					// Professional1, Professional2 and Classic take no format, so their arrows
					// depend only on the text format written above.
					Professional1(target);
					break;
				case CalendarStylePreset.Professional2:
					Professional2(target);
					break;
				case CalendarStylePreset.Classic:
					Classic(target);
					break;
				case CalendarStylePreset.Colorful1:
					Colorful1(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Colorful2:
					Colorful2(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Blue1:
					Blue1(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Blue2:
					Blue2(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Blue3:
					Blue3(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Rose:
					Rose(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Silver:
					Silver(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Metal:
					Metal(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.LightGray1:
					LightGray1(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.LightGray2:
					LightGray2(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.LightGray3:
					LightGray3(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.LightGrayWithBorders:
					Border1(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.BlueWithBorders:
					Border2(target, nextPrevFormat); 
					break;
				case CalendarStylePreset.Black:
					Black(target, nextPrevFormat); 
					break;
			}
			// Reapplies the saved title flag and shows both drop-downs exactly when the title is
			// hidden. For example, a checked box gives drop = false, so the month and year
			// drop-downs are on and the title is off.
			if (reset) 
			{
				target.Layout.ShowMonthDropDown = !drop;
				target.Layout.ShowYearDropDown = !drop;
				target.Layout.ShowTitle = drop;
			}
		}

		// Simple
		private static void Simple(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			// A white calendar with a gray 1-pixel solid border and 8pt Verdana text. The
			// hexadecimal literals pack red, green and blue as the trailing comments show.
			target.BackColor= Color.White;
			target.ForeColor = Color.Black;
			target.BorderColor = Color.FromArgb(0x999999); //(153, 153, 153);
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			CalendarLayout l = target.Layout;
			// SmallTriangle picks the "0"-suffixed gray images; any higher format value picks the
			// plain-named pair. The text formats leave the image URLs as ResetAppearance or the
			// earlier settings left them.
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_grayN0.gif"
					: "ig_cal_grayN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayP0.gif"
					:  "ig_cal_grayP.gif";
			}
			// Day names are shortened to their first letter.
			l.DayNameFormat = System.Web.UI.WebControls.DayNameFormat.FirstLetter;
			// s is pointed at one layout style after another and changed in place. The title is
			// gray, bold and 24 pixels high.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackColor = Color.FromArgb(0x999999); //(153, 153, 153)
			s.Font.Bold = true;
			s.Height = Unit.Pixel(24);
			s = l.NextPrevStyle;
			s.Font.Bold = true;

			// The day header is light gray, smaller at 7pt and bold; selected days are dark gray
			// with white text.
			s = l.DayHeaderStyle;
			s.BackColor = Color.FromArgb(0xCCCCCC); //(204, 204, 204);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(7);
			s.Font.Bold = true;
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x666666); //(102, 102, 102);
			s.ForeColor = Color.White;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xcccccc); //(204, 204, 204);

			// Weekends get a pale yellow background, and days from other months are drawn in mid
			// gray.
			s = l.WeekendDayStyle;
			s.BackColor = Color.FromArgb(0xffffcc); //(255, 255, 204);

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x808080); //(128, 128, 128);
		}

		// Classic
		private static void Classic(WebCalendar target) 
		{
			// Black-bordered 10pt Times New Roman. It is one of the three styles with no format
			// parameter, so no arrow images are set.
			target.BackColor= Color.White;
			target.ForeColor = Color.Black;
			target.BorderColor = Color.Black;
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Times New Roman";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);

			CalendarLayout l = target.Layout;
			// The title shows only the month, on a bold white-on-black 13pt bar 14 pixels high.
			l.DayNameFormat = System.Web.UI.WebControls.DayNameFormat.FirstLetter;
			l.TitleFormat = System.Web.UI.WebControls.TitleFormat.Month;
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.Height = Unit.Pixel(14);
			s.BackColor = Color.Black;
			s.ForeColor = Color.White;
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(13);

            // The day header switches to 7pt bold Verdana on light gray, unlike the serif body
            // font.
            s = l.DayHeaderStyle;
			s.BackColor = Color.FromArgb(0xCCCCCC); //(204, 204, 204);
			s.ForeColor = Color.FromArgb(0x333333); //(51, 51, 51);
			s.Font.Name = "Verdana";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(7);
			s.Font.Bold = true;
			s.Height = System.Web.UI.WebControls.Unit.Pixel(10);

			// The next/prev links are white so they stay readable on the black title bar.
			s = l.NextPrevStyle;
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.White;

			// Selected days are red with white text, and today gets a khaki background.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0xCC3333); //(204, 51, 51);
			s.ForeColor = Color.White;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xCCCC99);

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x999999);

		}
		// Professional1
		private static void Professional1(WebCalendar target) 
		{
			// White background with a white 1-pixel border, so the outer frame blends in, and 9pt
			// Verdana text; no arrow images are set.
			target.BackColor= Color.White;
			target.ForeColor = Color.Black;
			target.BorderColor = Color.White;
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			// The title is a white 25-pixel bar with bold 12pt dark-blue text.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.Height = Unit.Pixel(25);
			s.BackColor = Color.White;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(12);
			s.Font.Bold = true;
			s.ForeColor = Color.FromArgb(0x333399); //(51, 51, 153);


			// A thick 4-pixel black line sits above the day names, set through BorderDetails,
			// which can style one edge only.
			s = l.DayHeaderStyle;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Font.Bold = true;
			s.BorderDetails.StyleTop = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorTop = Color.Black;
			s.BorderDetails.WidthTop = Unit.Pixel(4);

			// The next/prev links are bold, dark gray and 8pt.
			s = l.NextPrevStyle;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Font.Bold = true;
			s.ForeColor = Color.FromArgb(0x333333); //(51, 51, 51);

			// Selected days use the title's dark blue, and today is light gray.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x333399); //(51, 51, 153);
			s.ForeColor = Color.White;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xcccccc); //(204, 204, 204);


			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x999999);


		}

		// Professional2
		private static void Professional2(WebCalendar target) 
		{
			// Black-bordered 9pt Verdana. Cell spacing of 1 lets the white background show as thin
			// gaps between the gray day cells.
			target.BackColor= Color.White;
			target.ForeColor = Color.Black;
			target.BorderColor = Color.Black;
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			l.CellSpacing = 1;
			// The title bar is dark blue with white bold 12pt text; its height is given in points,
			// not pixels.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.Height = Unit.Point(12);
			s.BackColor = Color.FromArgb(0x333399); //(51, 51, 153);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(12);
			s.Font.Bold = true;
			s.ForeColor = Color.White;


			s = l.DayHeaderStyle;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Font.Bold = true;
			s.Height = Unit.Point(8);

			// The next/prev links are white so they stand out on the dark blue title.
			s = l.NextPrevStyle;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Font.Bold = true;
			s.ForeColor = Color.White;

			// Gray day cells, with selected days in the title's blue and today in a darker gray.
			s = l.DayStyle;
			s.BackColor = Color.FromArgb(0xcccccc); //(204, 204, 204);


			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x333399); //(51, 51, 153);
			s.ForeColor = Color.White;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0x999999); //(153, 153, 153);
			s.ForeColor = Color.White;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x999999); //(153, 153, 153);

		}

		// Colorful1
		private static void Colorful1(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			// Orange background and border with purple 8pt Verdana text; the arrow images come
			// from the rose set.
			target.BackColor= Color.FromArgb(0xffcc66); //(255, 204, 102);
			target.ForeColor = Color.FromArgb(0x663399); //(102, 51, 153);
			target.BorderColor = Color.FromArgb(0xffcc66); //(255, 204, 102);
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_roseN0.gif": "ig_cal_roseN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_roseP0.gif": "ig_cal_roseP.gif";
			}
			// First-letter day names, with 1-unit cell spacing so the orange background frames
			// each cell.
			l.DayNameFormat = System.Web.UI.WebControls.DayNameFormat.FirstLetter;
			l.CellSpacing = 1;
			// Dark red 18pt-high title with pale yellow bold 9pt text; the next/prev links use the
			// same pale yellow.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackColor = Color.FromArgb(0x990000);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);
			s.Font.Bold = true;
			s.ForeColor = Color.FromArgb(0xffffcc);
			s.Height = Unit.Point(18);


			s = l.DayHeaderStyle;
			s.BackColor = Color.FromArgb(0xffcc66);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);
			s.ForeColor = Color.FromArgb(0xffffcc);

			// Day cells are pale yellow, selected days lavender and bold, and today orange with
			// white text.
			s = l.DayStyle;
			s.BackColor = Color.FromArgb(0xffffcc);

			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0xccccff);
			s.Font.Bold = true;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xffcc66);
			s.ForeColor = Color.White;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0xcc9966);
		}


		// Colorful2
		private static void Colorful2(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			// White calendar with blue text and border; the arrow images come from the blue set.
			target.BackColor= Color.White; 
			target.ForeColor = Color.FromArgb(0x003399); 
			target.BorderColor = Color.FromArgb(0x3366cc); 
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueN0.gif": "ig_cal_blueN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueP0.gif": "ig_cal_blueP.gif";
			}
			// Uses cell padding of 1, where the other styles use cell spacing.
			l.DayNameFormat = System.Web.UI.WebControls.DayNameFormat.FirstLetter;
			l.CellPadding = 1;
			// Dark blue 25-pixel title with lavender bold text; the next/prev links match it.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackColor = Color.FromArgb(0x003399);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.ForeColor = Color.FromArgb(0xccccff);
			s.Height = Unit.Pixel(25);


			// The day header is teal with dark teal text, at a nominal 1-point height.
			s = l.DayHeaderStyle;
			s.BackColor = Color.FromArgb(0x99cccc);
			s.ForeColor = Color.FromArgb(0x336666);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0xccccff);

			// Selected days are teal and bold with light green text, today is light teal, and
			// weekends lavender.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x009999);
			s.ForeColor = Color.FromArgb(0xccff99);
			s.Font.Bold = true;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0x99cccc);
			s.ForeColor = Color.White;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x999999);

			s = l.WeekendDayStyle;
			s.BackColor = Color.FromArgb(0xccccff);

		}

		// Blue1
		private static void Blue1(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			// Light blue background with a SteelBlue 1-pixel border and 9pt Verdana; no ForeColor
			// is set, so text keeps the value Preset cleared it to when reset is true.
			target.BackColor= Color.FromArgb(0xccddff); //(204, 221, 255);
			target.BorderColor =  Color.SteelBlue;
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueN0.gif": "ig_cal_blueN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueP0.gif": "ig_cal_blueP.gif";
			}
			// The title pairs a background image with a matching light blue color, in bold 10pt
			// muted blue.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_blue2.gif";
			s.BackColor = Color.FromArgb(0xccddff);
			s.ForeColor = Color.FromArgb(0x505080);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// The day header draws only a bottom 1-pixel LightSteelBlue line through
			// BorderDetails, then sets its own pale background.
			s = l.DayHeaderStyle;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom=  Color.LightSteelBlue;
			s.BorderDetails.WidthBottom = Unit.Pixel(1);

			s.BackColor = Color.FromArgb(0xe0eeff);
			s.ForeColor = Color.FromArgb(0x8080a0);
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			// Next/prev cells share the title's background image.
			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_blue2.gif";

			s = l.SelectedDayStyle;
			s.BackColor = Color.SteelBlue;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xe0eeff);

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.SlateGray;

			// The footer has a top separator line and a background image different from the
			// title's; the footer is only shown if ShowFooter allows it.
			s = l.FooterStyle;
			s.BorderDetails.StyleTop = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorTop=  Color.LightSteelBlue;
			s.BorderDetails.WidthTop = Unit.Pixel(1);
			s.BackgroundImage = "ig_cal_blue1.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x505080);
			s.Height = Unit.Point(16);
		}

		// Blue2
		private static void Blue2(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) {
			// Like Blue1 but on a paler base, with the title and footer background images swapped.
			target.BackColor= Color.FromArgb(0xe0eeff); //(224, 238, 255);
			target.BorderColor =  Color.SteelBlue;
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueN0.gif": "ig_cal_blueN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueP0.gif": "ig_cal_blueP.gif";
			}
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_blue1.gif";
			s.BackColor = Color.FromArgb(0xccddff);
			s.ForeColor = Color.FromArgb(0x505080);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = System.Web.UI.WebControls.Unit.Point(18);


			// The day header and the day cells share one medium blue, so the header blends into
			// the grid apart from its bottom line.
			s = l.DayHeaderStyle;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom=  Color.LightSteelBlue;
			s.BorderDetails.WidthBottom = Unit.Pixel(1);

			s.BackColor = Color.FromArgb(0x7aa7e0);
			s.ForeColor = Color.FromArgb(0x606090);
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_blue1.gif";

			// Selected days are SteelBlue and today a lighter blue; other-month days are
			// SlateGray.
			s = l.SelectedDayStyle;
			s.BackColor = Color.SteelBlue;

			s = l.DayStyle;
			s.BackColor = Color.FromArgb(0x7aa7e0);

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0x97B0F0);

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.SlateGray;

			s = l.FooterStyle;
			s.BorderDetails.StyleTop = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorTop=  Color.LightSteelBlue;
			s.BorderDetails.WidthTop = Unit.Pixel(1);
			s.BackgroundImage = "ig_cal_blue2.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x505080);
			s.Height = Unit.Point(16);
		}

		// Blue3
		private static void Blue3(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) {
			// Same base colors as Blue1, but most cells are painted with background images instead
			// of solid colors.
			target.BackColor= Color.FromArgb(0xccddff); //(204, 221, 255);
			target.BorderColor =  Color.SteelBlue;
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueN0.gif": "ig_cal_blueN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueP0.gif": "ig_cal_blueP.gif";
			}
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_blue1.gif";
			s.BackColor = Color.FromArgb(0xccddff);
			s.ForeColor = Color.FromArgb(0x505080);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// The day header uses an image background and no border line.
			s = l.DayHeaderStyle;
			s.BackgroundImage= "ig_cal_blue2.gif";
			s.ForeColor = Color.FromArgb(0x606090);
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_blue1.gif";

			// Selected days and today are marked by different background images; selected text is
			// white.
			s = l.SelectedDayStyle;
			s.BackgroundImage = "ig_cal_blue2.gif";
			s.ForeColor = Color.White;


			// Each day cell gets its own 1-pixel SteelBlue box plus an image background, giving a
			// gridded look.
			s = l.DayStyle;
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderColor = Color.SteelBlue;
			s.BorderWidth = Unit.Pixel(1);

			s.BackgroundImage = "ig_cal_blue3.gif";

			s = l.TodayDayStyle;
			s.BackgroundImage = "ig_cal_blue1.gif";

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.SlateGray;

			// The footer has no separator line, unlike Blue1 and Blue2.
			s = l.FooterStyle;
			s.BackgroundImage = "ig_cal_blue2.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x505080);
			s.Height = Unit.Point(16);
		}
		
		// Rose
		private static void Rose(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) {
			// Near-white pink background with a mauve-gray border and text; the arrow images come
			// from the rose set.
			target.BackColor= Color.FromArgb(0xfff8fb); //(255, 248, 251);
			target.ForeColor = Color.FromArgb(0x706068); //(112, 96, 104);
			target.BorderColor = Color.FromArgb(0x706068); //(112, 96, 104);
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_roseN0.gif"
					: "ig_cal_roseN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_roseP0.gif"
					: "ig_cal_roseP.gif";
			}
			// The title uses a rose background image over a matching pink color and keeps the
			// calendar's text color.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_rose1.gif";
			s.BackColor = Color.FromArgb(0xefdee1); //(239, 222, 225);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// A 1-pixel bottom line under the day names in a lighter mauve than the border.
			s = l.DayHeaderStyle;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom= Color.FromArgb(0xa09098); //(160, 144, 152);
			s.BorderDetails.WidthBottom = Unit.Pixel(1);

			s.BackColor = Color.FromArgb(0xefdee1);
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_rose1.gif";

			// Selected days are dusky rose with white text; today is pale with black text.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0xa08085); //(160, 128, 133);
			s.ForeColor = Color.White;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xe8e0e4); //(232, 224, 228);
			s.ForeColor = Color.Black;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0xa09098); //(160, 144, 152);

			// The footer has a top line and the second rose background image.
			s = l.FooterStyle;
			s.BorderDetails.StyleTop = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorTop=  Color.FromArgb(0xa898a1); //(168, 152, 161);
			s.BorderDetails.WidthTop = Unit.Pixel(1);
			s.BackgroundImage = "ig_cal_rose2.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(16);
		}

		// Silver
		private static void Silver(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			// Very pale blue-gray background, gray border and dark slate text; the arrows come
			// from the silver set.
			target.BackColor= Color.FromArgb(0xeff6f8);//(239, 246, 248);
			target.ForeColor = Color.FromArgb(0x404050); //(64, 64, 80);
			target.BorderColor = Color.Gray; 
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_silverN0.gif": "ig_cal_silverN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_silverP0.gif": "ig_cal_silverP.gif";
			}
			// The title and next/prev cells share one silver background image.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_silver2.gif";
			s.BackColor = Color.FromArgb(0xd8e0e2);
			s.ForeColor = Color.FromArgb(0x303040); //(48, 48, 64);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// The day header is a solid purple-gray with white bold text and no border line.
			s = l.DayHeaderStyle;
			s.BackColor = Color.FromArgb(0x9a98ae); //(154, 152, 174);
			s.ForeColor = Color.White;
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_silver2.gif";

			// Selected days are mid gray with white text, today light gray with black text.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x888990); //(136, 137, 144);
			s.ForeColor = Color.White;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xd0d2d6); //(208, 210, 214);
			s.ForeColor = Color.Black;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x888b90); //(136, 139, 144);

			// The footer uses the other silver image, with no separator line.
			s = l.FooterStyle;
			s.BackgroundImage = "ig_cal_silver1.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x707377);
			s.Height = Unit.Point(16);
		}

		// Metal
		private static void Metal(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) {
			// Medium gray base with dark gray text and a gray border; the arrows come from the
			// metal set.
			target.BackColor= Color.FromArgb(0xc0c0c0); //(192, 192, 192);
			target.ForeColor = Color.FromArgb(0x505050); //(80, 80, 80);
			target.BorderColor = Color.Gray; 
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_metalN0.gif": "ig_cal_metalN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_metalP0.gif": "ig_cal_metalP.gif";
			}
			// The title is drawn with a metal background image and black bold text.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_metal2.gif";
			s.BackColor = Color.FromArgb(0xc6d5de); //(198, 213, 222);
			s.ForeColor = Color.Black;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// The day header is slate with white text and a lighter bottom line.
			s = l.DayHeaderStyle;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom= Color.FromArgb(0xa0a0a0); //(160, 160, 160);
			s.BorderDetails.WidthBottom = Unit.Pixel(1);

			s.BackColor = Color.FromArgb(0x76858e); //(118, 133, 142);
			s.ForeColor = Color.White; //(255, 255, 255);
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_metal2.gif";

			// Day cells are boxed in gray and use the light-set images rather than metal ones, as
			// do the selected-day and today styles below.
			s = l.DayStyle;
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderColor = Color.FromArgb(0x909090); //(144, 144, 144);
			s.BorderWidth =  Unit.Pixel(1);

			s.BackgroundImage = "ig_cal_light3.gif";

			s = l.SelectedDayStyle;
			s.BackgroundImage = "ig_cal_light2.gif";
			s.ForeColor = Color.Black;

			s = l.TodayDayStyle;
			s.BackgroundImage = "ig_cal_light1.gif";
			s.ForeColor = Color.Black;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x909090); //(144, 144, 144);

			// The footer has a top line and the first metal image.
			s = l.FooterStyle;
			s.BorderDetails.StyleTop = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorTop = Color.FromArgb(0xa0a0a0); //(160, 160, 160);
			s.BorderDetails.WidthTop = Unit.Pixel(1);
			s.BackgroundImage = "ig_cal_metal1.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x707070);
			s.Height = Unit.Point(16);

		}
		/// <summary>
		/// Near-white base with the gray arrow images, a light image title and soft gray text
		/// throughout.
		/// </summary>
		private static void LightGray1(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) {
			target.BackColor= Color.FromArgb(0xfbfbfb); // (251, 251, 251);
			target.ForeColor = Color.FromArgb(0x505050); //(80, 80, 80);
			target.BorderColor = Color.Gray; 
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayN0.gif" : "ig_cal_grayN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayP0.gif" : "ig_cal_grayP.gif";
			}
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_light2.gif";
			s.BackColor = Color.FromArgb(0xe0e0e0);
			s.ForeColor = Color.FromArgb(0x808080); //(128, 128, 128)
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// The day header has a bottom line with a very light gray fill.
			s = l.DayHeaderStyle;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom= Color.FromArgb(0xb0b0b0); //(176, 176, 176);
			s.BorderDetails.WidthBottom = Unit.Pixel(1);

			s.BackColor = Color.FromArgb(0xf7f7f7); //(247, 247, 247);
			s.ForeColor = Color.FromArgb(0x808080); //(128, 128, 128)
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_light2.gif";

			// Selected days are mid gray with white text, and today is a pale gray.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x909090); //(144, 144, 144)
			s.ForeColor = Color.White;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xe8e8e8); //(232, 232, 232)
			s.ForeColor = Color.Black;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x909090); //(144, 144, 144)

			// The footer has a top line and the first light image, the opposite image of the
			// title.
			s = l.FooterStyle;
			s.BorderDetails.StyleTop = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorTop = Color.FromArgb(0xb0b0b0); //(176, 176, 176);
			s.BorderDetails.WidthTop = Unit.Pixel(1);
			s.BackgroundImage = "ig_cal_light1.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x707070);
			s.Height = Unit.Point(16);

		}
		/// <summary>
		/// Like LightGray1 on a darker silver base, with the title and footer images swapped and a
		/// gray day header.
		/// </summary>
		private static void LightGray2(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			target.BackColor= Color.FromArgb(0xc0c0c0);//(192, 192, 192);
			target.ForeColor = Color.FromArgb(0x505050); //(80, 80, 80);
			target.BorderColor = Color.Gray; 
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayN0.gif" : "ig_cal_grayN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayP0.gif" : "ig_cal_grayP.gif";
			}
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_light1.gif";
			s.BackColor = Color.FromArgb(0xe0e0e0); //(224, 224, 224);
			s.ForeColor = Color.FromArgb(0x606060); //(96, 96, 96);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// The day header shares the title's light gray and darker text and has a bottom line.
			s = l.DayHeaderStyle;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom= Color.FromArgb(0xa0a0a0); //(160, 160, 160);
			s.BorderDetails.WidthBottom = Unit.Pixel(1);

			s.BackColor = Color.FromArgb(0xe0e0e0); //(224, 224, 224);
			s.ForeColor = Color.FromArgb(0x606060); //(96, 96, 96);
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_light1.gif";

			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x909090); //(144, 144, 144)
			s.ForeColor = Color.White;

			// Today is a step darker than in LightGray1.
			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xd0d0d0); //(208, 208, 208)
			s.ForeColor = Color.Black;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x909090); //(144, 144, 144)

			s = l.FooterStyle;
			s.BorderDetails.StyleTop = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorTop = Color.FromArgb(0xa0a0a0); //(160, 160, 160);
			s.BorderDetails.WidthTop = Unit.Pixel(1);
			s.BackgroundImage = "ig_cal_light2.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x707070);
			s.Height = Unit.Point(16);
		}
		/// <summary>
		/// Same base and title as LightGray2, but the day cells are boxed and painted with images,
		/// as in Metal.
		/// </summary>
		private static void LightGray3(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) {
			target.BackColor= Color.FromArgb(0xc0c0c0);//(192, 192, 192);
			target.ForeColor = Color.FromArgb(0x505050); //(80, 80, 80);
			target.BorderColor = Color.Gray; 
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayN0.gif" : "ig_cal_grayN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayP0.gif" : "ig_cal_grayP.gif";
			}
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackgroundImage= "ig_cal_light1.gif";
			s.BackColor = Color.FromArgb(0xe0e0e0); //(224, 224, 224);
			s.ForeColor = Color.FromArgb(0x606060); //(96, 96, 96);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);


			// The day header combines an image background with a silver fallback color.
			s = l.DayHeaderStyle;
			s.BackgroundImage = "ig_cal_light2.gif";
			s.BackColor = Color.FromArgb(0xc0c0c0);
			s.ForeColor = Color.FromArgb(0x606060); //(96, 96, 96);
			s.Font.Bold = true;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			s = l.NextPrevStyle;
			s.BackgroundImage = "ig_cal_light1.gif";

			// Selected days and today are told apart only by background images, with black text.
			s = l.SelectedDayStyle;
			s.BackgroundImage = "ig_cal_light2.gif";
			s.ForeColor = Color.Black;

			s = l.TodayDayStyle;
			s.BackgroundImage = "ig_cal_light1.gif";
			s.ForeColor = Color.Black;

			// Each day cell gets a 1-pixel gray box and the third light image.
			s = l.DayStyle;
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderColor = Color.FromArgb(0x909090); //(144, 144, 144)
			s.BorderWidth = Unit.Pixel(1);

			s.BackgroundImage = "ig_cal_light3.gif";

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x909090); //(144, 144, 144)

			// The footer has no separator line.
			s = l.FooterStyle;
			s.BackgroundImage = "ig_cal_light2.gif";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.ForeColor = Color.FromArgb(0x707070);
			s.Height = Unit.Point(16);
		}

		/// <summary>
		/// Medium gray base with black text and a dark gray border. With cell spacing of 1, the
		/// white-bordered day cells look like separate tiles.
		/// </summary>
		private static void Border1(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) {
			target.BackColor= Color.FromArgb(0xb0b0b0);//(176, 176, 176);
			target.ForeColor = Color.FromArgb(0x000000); //(0, 0, 0);
			target.BorderColor = Color.FromArgb(0x505050);  //(80, 80, 80);
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			l.CellSpacing = 1;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayN0.gif" : "ig_cal_grayN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayP0.gif" : "ig_cal_grayP.gif";
			}
			// The title has a bottom border line and a fixed 24-pixel height.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackColor = Color.FromArgb(0x909090); //(144, 144, 144)
			s.ForeColor = Color.White;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(10);
			s.Font.Bold = true;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom = Color.FromArgb(0x808080); //(128, 128, 128)
			s.BorderDetails.WidthBottom = Unit.Pixel(1);
			s.Height = Unit.Pixel(24);


			// The day header has no border, on the same gray as the base, with italic 8pt day
			// names.
			s = l.DayHeaderStyle;
			s.BackColor = Color.FromArgb(0xb0b0b0); //(176, 176, 176)
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.None;
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Font.Italic = true;
			s.Height = Unit.Point(1);

			// The next/prev cell gets a light border, then a darker right edge and a 2-pixel
			// darker bottom edge set after it. It is 12 pixels wide.
			s = l.NextPrevStyle;
			s.BackColor = Color.FromArgb(0xb0b0b0);
			s.BorderColor = Color.FromArgb(0xd8d8d8);
			s.BorderDetails.ColorBottom = s.BorderDetails.ColorRight = Color.FromArgb(0x707070); //(112, 112, 112)
			s.BorderDetails.WidthBottom =  Unit.Pixel(2);
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderWidth =Unit.Pixel(1);
			s.Width = Unit.Pixel(12);

			// Day cells are light gray with a white 1-pixel border.
			s = l.DayStyle;
			s.BackColor = Color.FromArgb(0xd0d0d0);
			s.BorderColor = Color.White  ; 
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderWidth =Unit.Pixel(1);

			// Selected days are dark with white bold text, today is silver and bold, and weekends
			// use darker text.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x606060);
			s.ForeColor = Color.White;
			s.Font.Bold = true;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0xc0c0c0); //(192, 192, 192)
			s.Font.Bold = true;

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.FromArgb(0x808080); //(128, 128, 128)

			s = l.WeekendDayStyle;
			s.ForeColor = Color.FromArgb(0x505050); //(80, 80, 80);

			// The footer repeats the next/prev treatment: a light border with darker bottom and
			// right edges.
			s = l.FooterStyle;
			s.BackColor = Color.FromArgb(0xb0b0b0); //(176, 176, 176);
			s.ForeColor = Color.FromArgb(0x303030); //(48, 48, 48);
			s.BorderColor = Color.FromArgb(0xd8d8d8);
			s.BorderDetails.ColorBottom = s.BorderDetails.ColorRight = Color.FromArgb(0x606060); //(96, 96, 96)
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderWidth =Unit.Pixel(1);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(16);
		}

		/// <summary>
		/// Lavender base with dark blue Courier New text. For the large triangle it uses
		/// blueDN/blueDP images, where the other blue styles use blueN/blueP.
		/// </summary>
		private static void Border2(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			target.BackColor= Color.FromArgb(0xbec4e5); 
			target.ForeColor = Color.DarkBlue;
			target.BorderColor = Color.SlateBlue; 
			target.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			target.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			target.Font.Name= "Courier New";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			l.CellSpacing = 1;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueN0.gif" : "ig_cal_blueDN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					? "ig_cal_blueP0.gif" : "ig_cal_blueDP.gif";
			}
			// Arial Black 14pt title on bright blue with a SlateBlue bottom line; no height is
			// set.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackColor = Color.FromArgb(0x637dff);
			s.ForeColor = Color.FromArgb(0xbec4e5);
			s.Font.Name = "Arial Black";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(14);
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom= Color.SlateBlue; 
			s.BorderDetails.WidthBottom = Unit.Pixel(1);


			s = l.DayHeaderStyle;
			s.BackColor = Color.FromArgb(0xbec4e5); //(190, 196, 229);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Font.Italic = true;
			s.Height = Unit.Point(1);

			// The next/prev cell gets a light border with a darker right edge and a 2-pixel darker
			// bottom edge; it is 20 pixels wide.
			s = l.NextPrevStyle;
			s.BorderColor = Color.FromArgb(0xb0b0f0);
			s.BorderDetails.ColorBottom = s.BorderDetails.ColorRight = Color.FromArgb(0x5050a0); //(80, 80, 160)
			s.BorderDetails.WidthBottom =  Unit.Pixel(2);
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderWidth =Unit.Pixel(1);
			s.Width = Unit.Pixel(20);

			// Day cells are bright blue, boxed in SlateBlue.
			s = l.DayStyle;
			s.BackColor = Color.FromArgb(0x637dff);
			s.BorderColor = Color.SlateBlue  ; 
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderWidth =Unit.Pixel(1);

			// Selected days are deep blue and bold, today a lighter blue and bold, and other-month
			// days italic.
			s = l.SelectedDayStyle;
			s.BackColor = Color.FromArgb(0x3030c0); //(48, 48, 192);
			s.ForeColor = Color.White;
			s.Font.Bold = true;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0x839dff); //(131, 157, 255);
			s.Font.Bold = true;

			s = l.OtherMonthDayStyle;
			s.Font.Italic = true;
			s.ForeColor = Color.FromArgb(0x5757a0); //(87, 87, 160);

			s = l.WeekendDayStyle;
			s.ForeColor = Color.FromArgb(0x4040a0); //(64, 64, 160);

			// The footer switches back to 8pt Verdana and uses the same light border with darker
			// bottom and right edges.
			s = l.FooterStyle;
			s.BackColor = Color.FromArgb(0xbec4e5);//(190, 196, 229);
			s.ForeColor = Color.DarkBlue;
			s.BorderColor = Color.FromArgb(0xe9e9ff); //(233, 233, 255);
			s.BorderDetails.ColorBottom = s.BorderDetails.ColorRight = Color.FromArgb(0x5050a0); //(80, 80, 160);
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderWidth =Unit.Pixel(1);
			s.Font.Name= "Verdana";
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(16);
		}


		private static void Black(WebCalendar target, CalendarPresetNextPrevFormat nextPrevFormat) 
		{
			// White 9pt Verdana on black. No outer border is set, so with reset it keeps the
			// NotSet border Preset gave it.
			target.BackColor= Color.Black;
			target.ForeColor = Color.White; //(255, 255, 255);
			target.Font.Name= "Verdana";
			target.Font.Size = System.Web.UI.WebControls.FontUnit.Point(9);

			CalendarLayout l = target.Layout;
			if (nextPrevFormat >= CalendarPresetNextPrevFormat.SmallTriangle) 
			{
				l.NextMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayN0.gif" : "ig_cal_grayN.gif";
				l.PrevMonthImageUrl = nextPrevFormat == CalendarPresetNextPrevFormat.SmallTriangle
					?  "ig_cal_grayP0.gif" : "ig_cal_grayP.gif";
			}
			// Black title with light gray bold text; no font size is given, so it follows the
			// calendar's.
			Infragistics.WebUI.Shared.Style s = l.TitleStyle;
			s.BackColor = Color.Black;
			s.ForeColor = Color.FromArgb(0xe0e0e0); //(224, 224, 224);
			s.Font.Bold = true;
			s.Height = Unit.Point(18);

			// The day header is dark gray with a gray bottom line.
			s = l.DayHeaderStyle;
			s.BorderDetails.StyleBottom = System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderDetails.ColorBottom= Color.Gray; 
			s.BorderDetails.WidthBottom = Unit.Pixel(1);

			s.BackColor = Color.FromArgb(0x404040); //(64, 64, 64);
			s.ForeColor = Color.FromArgb(0xe0e0e0); //(224, 224, 224);
			s.Font.Size = System.Web.UI.WebControls.FontUnit.Point(8);
			s.Height = Unit.Point(1);

			// Selected days are silver with black text; today uses the header's dark gray.
			s = l.SelectedDayStyle;
			s.BackColor = Color.Silver;
			s.ForeColor = Color.Black;

			s = l.TodayDayStyle;
			s.BackColor = Color.FromArgb(0x404040);//(64, 64, 64);

			s = l.OtherMonthDayStyle;
			s.ForeColor = Color.Gray;

			// The footer is dark gray with a 1-pixel solid border in a lighter gray on all sides.
			s = l.FooterStyle;
			s.BackColor = Color.FromArgb(0x404040); //(64, 64, 64);
			s.ForeColor = Color.FromArgb(0xe0e0e0); //(224, 224, 224);
			s.BorderStyle =System.Web.UI.WebControls.BorderStyle.Solid;
			s.BorderColor = Color.FromArgb(0x606060); //96, 96, 96
			s.BorderWidth =Unit.Pixel(1);
		}
	}
}
