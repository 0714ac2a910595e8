/*
 * Renders the up-level browser form of WebDateChooser on top of the combo renderer it derives
 * from. RenderGeneralJavaScript emits the shared client code: the igdc_dateChooser constructor,
 * which runs igdrp_combo and then wraps the input box in a masked date editor, and
 * igdc_initDateChooser, which builds and registers one instance. RenderSpecificJavaScript writes
 * per-control globals (Props slots 10 to 14, Events and DateFormatInfo), which the constructor
 * reads by index and by eval. VisitObjects leads to RenderDateChooser, which writes the CSS
 * classes, the table with its input and drop image, the drop-down panel, and last the script that
 * creates the client object and links the calendar.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDropDown;
using Infragistics.WebUI.WebSchedule.Util;

namespace Infragistics.WebUI.WebSchedule
{
	internal class RenderUpLevelDateChooser:RenderDHTMLCombo
	{
		/// <summary>
		/// Values, limits, styles and client events are all read from this date chooser.
		/// </summary>
		WebDateChooser dateChooser;
		public RenderUpLevelDateChooser(WebDateChooser dateChooser) : base(dateChooser.DropDown.rp)
		{
			this.dateChooser = dateChooser;
			
		}
		public override string RenderGeneralJavaScript()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(" ");
			sb.Append(this.newLine);	

			// Emitted ahead of the inline block. igdc_dateChooser relies on client functions, such
			// as igdrp_combo and igmask_date, that this block does not define.
			sb.AppendFormat("<script language=javascript src=\"{0}\"></script>\n",this.rp.JavaScriptFileName);

			sb.Append("<script language=javascript>\n");
			sb.Append("\nfunction igdc_dateChooser(_dcElement,dcProps)\n");
			sb.Append("{\n");
			sb.Append("\tigdrp_combo.apply(this,[_dcElement,dcProps]);\n");
			// Slot 10 holds the current value as year, month and day parts, or null. The month is
			// 1-based on the server, hence the minus one: a month part of 3 becomes setMonth(2). A
			// null slot leaves val null.
			sb.Append("\tvar dateParts=dcProps[10];\n");
			sb.Append("\tvar val=null;\n");
			sb.Append("\tif(dateParts!=null){\n");
			sb.Append("\t\tval=new Date();\n");
			sb.Append("\t\tval.setYear(dateParts[0]);\n");
			sb.Append("\t\tval.setMonth(dateParts[1]-1);\n");
			sb.Append("\t\tval.setDate(dateParts[2]);\n");
			sb.Append("\t}\n");
			// Slots 11 and 12 are read without a null check; the server always writes MinDate and
			// MaxDate into them.
			sb.Append("\tdateParts=dcProps[11];\n");
			sb.Append("\tvar minDate=new Date();\n");
			sb.Append("\tminDate.setYear(dateParts[0]);\n");
			sb.Append("\tminDate.setMonth(dateParts[1]-1);\n");
			sb.Append("\tminDate.setDate(dateParts[2]);\n");
			sb.Append("\tdateParts=dcProps[12];\n");
			sb.Append("\tvar maxDate=new Date();\n");
			sb.Append("\tmaxDate.setYear(dateParts[0]);\n");
			sb.Append("\tmaxDate.setMonth(dateParts[1]-1);\n");
			sb.Append("\tmaxDate.setDate(dateParts[2]);\n");
			sb.Append("\tvar DateFormatInfo=new ig_DateFormatInfo(eval(\"igdrp_\"+this.Id+\"_DateFormatInfo\"));\n");
			// Slot 14 holds the Format number as a quoted string. Loose comparison makes '0'==0
			// true, so format 0 passes false and any other format passes true.
			sb.Append("\tthis.editor=new igmask_date(this.inputBox, DateFormatInfo,val, (dcProps[14]==0?false:true));\n");
			sb.Append("\tthis.editor.setMaxValue(maxDate);\n");
			sb.Append("\tthis.editor.setMinValue(minDate);\n");
			sb.Append("\tthis.editor.setNullText(dcProps[13]);\n");
			sb.Append("\tthis.editor.parent=this;\n");			
			sb.Append("\tthis.editor.addEventHandler('valueChanged',this.onValueChanged);\n");
			sb.Append("\tthis.editor.addEventHandler('keyDown',this.onKeyDown);\n");
			sb.Append("\tthis.editor.addEventHandler('keyup',this.onKeyUp);\n");
			sb.Append("\tthis.editor.addEventHandler('blur',this.onBlur);\n");
			sb.Append("\tthis.editor.addEventHandler('focus',this.onFocus);\n");
			// Each setter changes the editor and also records the new value in the client state
			// node under the server property name.
			sb.Append("\tthis.setMaxDate=function(date){\n");
			sb.Append("\t\tthis.editor.setMaxValue(date);\n");
			sb.Append("\t\tig_ClientState.setPropertyValue(this.stateNode,\"MaxDate\",date);\n");
			sb.Append("\t}\n");
			sb.Append("\tthis.getMaxDate=function(){\n");
			sb.Append("\t\treturn this.editor.getMaxValue();\n");
			sb.Append("\t}\n");
			sb.Append("\tthis.setMinDate=function(date){\n");
			sb.Append("\t\tthis.editor.setMinValue(date);\n");
			sb.Append("\t\tig_ClientState.setPropertyValue(this.stateNode,\"MinDate\",date);\n");
			sb.Append("\t}\n");
			sb.Append("\tthis.getMinDate=function(){\n");
			sb.Append("\t\treturn this.editor.getMinValue();\n");
			sb.Append("\t}\n");
			sb.Append("\tthis.getNullDateLabel=function(){return this.editor.getNullText();}\n");
			sb.Append("\tthis.setNullDateLabel=function(text){\n");
			sb.Append("\t\tthis.editor.setNullText(text);\n");
			sb.Append("\t\tig_ClientState.setPropertyValue(this.stateNode,\"NullDateLabel\",text);\n");
			sb.Append("\t}\n");			
			sb.Append("\tthis.showCalendar=function(){\n");
			sb.Append("\t\tthis.setDropDownVisible(true);\n");
			sb.Append("\t}\n");
			sb.Append("\tthis.hideCalendar=function(){\n");
			sb.Append("\t\tthis.setDropDownVisible(false);\n");
			sb.Append("\t}\n");
			// The base setDropDownVisible is saved before it is replaced. The wrapper calls the
			// saved copy, because calling this.setDropDownVisible there would recurse. Before
			// opening, the wrapper moves the calendar to the current value.
			sb.Append("\tthis.oldShowFunction=this.setDropDownVisible;\n");
			sb.Append("\tthis.setDropDownVisible=function(show){\n");
			sb.Append("\t\tif(this.Calendar!=null&&show)this.Calendar.setSelectedDate(this.getValue());\n");
			sb.Append("\t\tthis.oldShowFunction(show);\n");
			sb.Append("\t}\n");
			// Called from the calendar hook set in renderInitialization. setValue is called
			// without fireEvent, so picking a date here raises no client ValueChanged. Focus
			// returns to the top when the box is not editable or auto close-up is on.
			sb.Append("\tthis.onDateSelected=function(cal,date){\n");
			sb.Append("\t\tthis.setValue(date);\n");
			sb.Append("\t\tif(this.getAutoCloseUp()==true)this.setDropDownVisible(false);\n");
			sb.Append("\t\tif(!this.isEditable()||this.getAutoCloseUp()==true){\n");
			sb.Append("\t\t\tthis.setFocusTop();\n");
			sb.Append("\t\t}\n");
			sb.Append("\t}\n");
			// The state node stores the editor's formatted text, not the Date object. ValueChanged
			// fires only when fireEvent is truthy.
			sb.Append("\tthis.setValue=function(date,fireEvent){\n");
			sb.Append("\t\tthis.editor.setDate(date);\n");
			sb.Append("\t\tig_ClientState.setPropertyValue(this.stateNode,\"Value\",this.editor.getText());\n");
			sb.Append("\t\tif(fireEvent)ig_fireEvent(this,this.Events.ValueChanged[0],date);\n");
			sb.Append("\t}\n");
			sb.Append("\tthis.getValue=function(){\n");
			sb.Append("\t\treturn this.editor.getDate();\n");
			sb.Append("\t}\n");
			// Points the date chooser's initialize event at the combo's entry, so
			// igdc_initDateChooser can fire it under this name.
			sb.Append("\tthis.Events.InitializeDateChooser=this.Events.InitializeCombo;\n");			
			sb.Append("}\n");

			// Builds the client object for one control id from its Props global. It stores the
			// object in igdrp_comboState under that id and fires the initialize event before
			// marking the object loaded.
			sb.Append("function igdc_initDateChooser(comboId){\n");
			sb.Append("\tvar comboElement = ig_csom.getElementById(comboId);\n");
			sb.Append("\tvar oCombo = new igdc_dateChooser(comboElement,eval(\"igdrp_\"+comboId+\"_Props\"));\n");
			sb.Append("\tigdrp_comboState[comboId] = oCombo;\n");	 
			sb.Append("\tig_fireEvent(oCombo, oCombo.Events.InitializeDateChooser[0], oCombo, comboId);\n");

			// very important: set the Loaded property to true
			sb.Append("\toCombo.Loaded = true;\n");
			sb.Append("\treturn oCombo;\n");
			sb.Append("}\n");

			sb.Append("</script>");
			sb.Append(this.newLine);
			
			// The alert script is added only when the demo flag is set.
			if(rp.demo)
			{				
				sb.Append("<script language=\"javascript\">"+newLine);
				sb.Append("\talert(\"WebDropDown Trial Version.  Copyright 2003, Infragistics, Inc.  All rights reserved.\");"
					);
				sb.Append("</script>");
			}

			return sb.ToString();
		}

		public override string RenderSpecificJavaScript()
		{

			StringBuilder sb = new StringBuilder();

			sb.Append("<script language=\"javascript\"><!--");
			sb.Append("\n");

			// The base combo slots are written first, and slots 10 to 14 are then set on the same
			// array. Those indexes must match what igdc_dateChooser reads.
			sb.Append(this.RenderComboProps());
			
			sb.Append("\nigdrp_"+rp.Name +"_Props[10]=");			
			// Only a DateTime value is sent; any other or missing value becomes null, which the
			// client reads as no date.
			if(dateChooser.Value!=null && dateChooser.Value is DateTime)
				sb.Append( this.RenderStringArray(dateChooser.Value == null ? null: DateUtil.ConvertDateToStringArray((DateTime) dateChooser.Value))
					+ ";\n");
			else
				sb.Append( "null"+ ";\n");

			// The limits are always written, since the client reads slots 11 and 12
			// unconditionally.
			sb.Append("\nigdrp_"+rp.Name +"_Props[11]=");
			sb.Append( this.RenderStringArray(DateUtil.ConvertDateToStringArray(dateChooser.MinDate)) + ";\n");

			sb.Append("\nigdrp_"+rp.Name +"_Props[12]=");
			sb.Append( this.RenderStringArray(DateUtil.ConvertDateToStringArray(dateChooser.MaxDate)) + ";\n");
			
			// The label is placed inside single quotes, so backslashes and quotes in the text
			// are escaped.
			sb.AppendFormat("\nigdrp_"+rp.Name +"_Props[13]='{0}';\n", dateChooser.NullDateLabel==null?null:dateChooser.NullDateLabel.Replace("\\","\\\\").Replace("'","\\'"));
			// The enum is cast to its number and quoted, for example '1'; the client compares it
			// loosely against 0.
			sb.AppendFormat("\nigdrp_"+rp.Name +"_Props[14]='{0}';\n",((int)dateChooser.Format).ToString());

			// The Events and DateFormatInfo globals are written in this same script block as the
			// Props array.
			sb.Append(this.RenderClientSideEvents());
			sb.Append(this.RenderDateFormatInfoProps());

			sb.Append(" --></script>");
						
			return sb.ToString();
		}
		
		/// <summary>
		/// Uses the current thread's culture, so the names and patterns follow the culture active
		/// during rendering. Entry order fixes each value's position: the four name arrays sit at 0
		/// to 3, then fourteen quoted strings run from the full date-time pattern at 4 to the time
		/// separator at 17.
		/// </summary>
		protected string RenderDateFormatInfoProps()
		{			
			System.Globalization.DateTimeFormatInfo dtfi=System.Globalization.DateTimeFormatInfo.CurrentInfo;

			StringBuilder sb = new StringBuilder();
			sb.Append("igdrp_"+rp.Name +"_DateFormatInfo = [");
			sb.Append(this.RenderStringArray(dtfi.DayNames));
			sb.Append(",");
			sb.Append(this.RenderStringArray(dtfi.AbbreviatedDayNames));
			sb.Append(",");
			// In .NET, MonthNames has thirteen entries, the last normally empty, and the array is
			// sent as it is.
			sb.Append(this.RenderStringArray(dtfi.MonthNames));
			sb.Append(",");
			sb.Append(this.RenderStringArray(dtfi.AbbreviatedMonthNames));
			sb.Append(",");
			sb.AppendFormat("\"{0}\",",dtfi.FullDateTimePattern);
			sb.AppendFormat("\"{0}\",",dtfi.LongDatePattern);
			sb.AppendFormat("\"{0}\",",dtfi.LongTimePattern);
			sb.AppendFormat("\"{0}\",",dtfi.MonthDayPattern);
			sb.AppendFormat("\"{0}\",",dtfi.RFC1123Pattern);
			sb.AppendFormat("\"{0}\",",dtfi.ShortDatePattern);
			sb.AppendFormat("\"{0}\",",dtfi.ShortTimePattern);
			sb.AppendFormat("\"{0}\",",dtfi.SortableDateTimePattern);
			sb.AppendFormat("\"{0}\",",dtfi.UniversalSortableDateTimePattern);
			sb.AppendFormat("\"{0}\",",dtfi.YearMonthPattern);
			sb.AppendFormat("\"{0}\",",dtfi.AMDesignator);
			sb.AppendFormat("\"{0}\",",dtfi.PMDesignator);
			sb.AppendFormat("\"{0}\",",dtfi.DateSeparator);
			sb.AppendFormat("\"{0}\",",dtfi.TimeSeparator);
			sb.Append("];\n");
			return sb.ToString();
		}
		/// <summary>
		/// Wraps each item in single quotes and joins the items with commas, so {"a","b"} gives
		/// ['a','b'] and an empty array gives []. A null array fails at array.Length.
		/// </summary>
		private string RenderStringArray(string[] array)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("[");
			for(int i=0;i<array.Length;i++)
			{
				sb.AppendFormat("'{0}'",array[i]);
				if(i<array.Length-1)
				{
					sb.Append(",");
				}
			}
			sb.Append("]");
			return sb.ToString();
		}
		/// <summary>
		/// Writes nine [handler, postback] pairs, and their order fixes their positions in the
		/// client Events array. Only ValueChanged can request a postback, taken from
		/// AutoPostBack.ValueChanged; every other flag is 0.
		/// </summary>
		protected string RenderClientSideEvents()
		{			
			StringBuilder sb = new StringBuilder();
			
			sb.Append("igdrp_"+rp.Name+"_Events = [\n");

			sb.Append("[\""+this.dateChooser.ClientSideEvents.InitializeDateChooser+"\",0],");
			
			sb.Append("[\""+this.dateChooser.ClientSideEvents.BeforeDropDown+"\",0],");

			sb.Append("[\""+this.dateChooser.ClientSideEvents.AfterDropDown+"\",0],");

			sb.Append("[\""+this.dateChooser.ClientSideEvents.BeforeCloseUp+"\",0],");

			sb.Append("[\""+ this.dateChooser.ClientSideEvents.AfterCloseUp+"\",0],");

			sb.Append("[\""+this.dateChooser.ClientSideEvents.EditKeyDown+"\",0],");

			sb.Append("[\""+this.dateChooser.ClientSideEvents.EditKeyUp+"\",0],");
	
			sb.Append("[\""+this.dateChooser.ClientSideEvents.ValueChanged+"\","+
				((this.dateChooser.AutoPostBack.ValueChanged)?"1":"0")+"],");
			
			sb.Append("[\""+ this.dateChooser.ClientSideEvents.TextChanged+"\",0]");
				
			sb.Append("];\r\n");

			return sb.ToString();
		}
		/// <summary>
		/// The whole control is rendered when the base visits its objects.
		/// </summary>
		public override void VisitObjects(HtmlTextWriter o)
		{			
			this.RenderDateChooser(o);
		}

	

		/// <summary>
		/// Writes, in order, the CSS classes, a hidden data field, the outer table with input and
		/// drop image, the drop-down container holding the panel, and the initialization script.
		/// The script comes last because igdc_initDateChooser looks up the table by id, so the
		/// elements must already be on the page.
		/// </summary>
		public void RenderDateChooser(HtmlTextWriter output)
		{
			this.WriteStyles();
			this.writeHiddenDataField();

			// The table id is the control name, which igdc_initDateChooser uses to find the
			// element. A disabled control gets the disabled attribute.
			this.wf("<table id='"+this.rp.Name+"' cellpadding=0 cellspacing=0 {0}", dateChooser.Enabled?"":"disabled ");	
			this.addClientSideEvent("onmousedown","igdrp_onmousedown",this.rp.Name);			
			this.addClientSideEvent("onmouseup","igdrp_onmouseup",this.rp.Name);
			this.addClientSideEvent("ondblclick","igdrp_ondblclick",this.rp.Name);
			this.addClientSideEvent("onmouseout","igdrp_onmouseout",this.rp.Name);
			this.addClientSideEvent("onmouseover","igdrp_onmouseover",this.rp.Name);

			string cssName = this.dateChooser.CssClass;
			// A user CssClass takes precedence; otherwise the Name+"cntrl" class generated by
			// WriteStyles is used.
			this.w(" class="+(cssName!=null&&cssName.Length>0?cssName:this.rp.Name+"cntrl"));
			this.w(" style='");
			
			// ControlStyle is written inline in design mode or when a user class is set. Otherwise
			// the generated class already carries the same style.
			if(((Control)dateChooser).Site!=null && ((Control)dateChooser).Site.DesignMode ||
				 (cssName != null && cssName.Length > 0))
			{
				this.w(this.writeStyles(this.dateChooser.ControlStyle));
			}
			if(this.dateChooser.Attributes.CssStyle!=null)
			{
				foreach(string p in this.dateChooser.Attributes.CssStyle.Keys)
				{
					string styleValue = this.dateChooser.Attributes.CssStyle[p];
					// Pixel heights below 22 are raised to 22px, so 15px becomes 22px; percentages
					// and other units pass unchanged. Unit.Parse throws on text it cannot read.
					if(p.ToLower(CultureInfo.InvariantCulture)=="height")
					{
						// The value is read from the style and may carry a unit such as "30px".
						Unit height = Unit.Parse(styleValue, CultureInfo.InvariantCulture);
						if(height.Type==UnitType.Pixel && height.Value<22 )
						{
							styleValue="22px";
						}
					}

					this.w(p + ":" + styleValue+";");
				}
			}
			
			this.wl("'>"); //end style
			
			this.wl("<TR valign=middle>");
			this.wf("<TD style='width:100%;{0}' align='left' >", "");
			string input =this.rp.Name+"_input";
			// Id and name are Name+"_input", and the text is HTML-encoded inside double quotes.
			// The box is read-only unless it is editable and not ReadOnly.
			this.wf("<input type=text id='{0}' name='{0}' value=\"{1}\" {2} ",input,HttpUtility.HtmlEncode(dateChooser.Text),
				this.rp.Editable && !this.rp.ReadOnly ?"":" readonly ");	

			// A non-editable box also cancels text selection on the client.
			if(!this.rp.Editable)
			{
				this.addClientSideEvent("onselectstart","igdrp_cancelSelection",rp.Name);
				this.addClientSideEvent("onselect","igdrp_cancelSelection",rp.Name);
			}

			// A tab index of -1 leaves the attribute out.
			if(this.rp.combo.TabIndex !=-1)
			{
				this.wf(" tabindex='{0}'", this.rp.combo.TabIndex);
			}
			if(this.rp.combo.ToolTip!=null && this.rp.combo.ToolTip.Length>0)
			{
				this.wf(" title='{0}'",this.rp.combo.ToolTip);
			}						

			Infragistics.WebUI.Shared.Style s = this.dateChooser.EditStyle;
			StringBuilder eb=new StringBuilder();
			// Defaults are added only where EditStyle leaves a value unset: no border, zero border
			// width, padding 3 and full width.
			if(s.BorderStyle==BorderStyle.NotSet)
				eb.Append("border-style:none;");
			if(s.BorderWidth.IsEmpty)
				eb.Append("border-width:0;");
			if(s.Padding.IsEmpty())
				eb.Append("padding:3;");
			if(s.Width.IsEmpty)
				eb.Append("width:100%;");

			cssName = this.dateChooser.EditStyle.CssClass;
			
			// In design mode or with a user class, EditStyle is written after the defaults, so its
			// explicit values come later in the style text.
			if(((Control)dateChooser).Site!=null && ((Control)dateChooser).Site.DesignMode ||
				 (cssName != null && cssName.Length > 0))
			{
				eb.Append(this.writeStyles(s,""));
			}
			
			this.wf(" style='{0}'", eb.ToString());
			this.wf(" class='{0}'", (cssName != null && cssName.Length > 0) ? cssName : this.rp.Name + "edit");
			this.wl(">");
			this.wl("</TD>");

			this.wl("<TD valign='middle' align=\"right\" >");
			string img = this.rp.Name + "_img";
			
			// Image id Name+"_img"; its class is the generated Name+"btnDef".
			this.wf("<img id='{0}' vspace='0' hspace='0' align='absmiddle' ",img);
			this.wf("src='{0}' class='{1}'>",
				this.rp.DropButton.ImageUrl1,this.rp.Name + "btnDef" );

			
			this.wl("</TD>");

			this.wl("</TR>");
			this.wl("</TABLE>");

			((WebControl)rp.combo._panel).Height=Unit.Percentage(100);
			((WebControl)rp.combo._panel).Width=Unit.Percentage(100);
			Infragistics.WebUI.Shared.Style pnlStyle=rp.PanelStyle;
			cssName = this.rp.PanelStyle.CssClass;
			eb=new StringBuilder();
			// The panel falls back to the control's width when PanelStyle gives none.
			if(pnlStyle.Width.IsEmpty)
				eb.Append("width:"+this.dateChooser.Width+";");
			// The container is absolutely positioned with z-index 10000; its class falls back to
			// Name+"drop".
			string containerElementId = this.rp.Name+"_container";
			this.wf("<div id='{0}' class='{1}' style='z-index:10000;position:absolute;",containerElementId,
				(cssName != null && cssName.Length > 0) ? cssName : this.rp.Name + "drop");
			
			//if design mode then render top and left properties on the drop down panel.
		
			if(rp.combo.Page!=null && rp.combo.Page.Site!=null && rp.combo.Page.Site.DesignMode)
			{
				// At design time the panel is placed under the control. Top is the control's TOP
				// plus its height, with 22 as the minimum height, so TOP 100px with height 15
				// gives 122.
				Unit top = new Unit(rp.combo.Attributes.CssStyle["TOP"]);
				double topval=top.Value+(rp.combo.Height.Value<22?22:rp.combo.Height.Value);//22 is the minimum height
				Unit left = new  Unit (rp.combo.Attributes.CssStyle["LEFT"]);
				
				if(rp.combo.Page!=null && rp.combo.Page.Site!=null && rp.combo.Page.Site.DesignMode)
				{
					//take care of drop down alignemnt - we want to look at the editor and pick a
					//position for the drop down based on its left

					double lft = left.Value;
	
					//if the drop down is narrower than the combo then take DropDownAlignment into account			
					if(pnlStyle.Width.Value < this.rp.combo.Width.Value)
					{
						// When the panel is narrower than the combo, Right shifts it by the width
						// difference and Center by half of it. A 200-wide combo with a 150-wide
						// panel moves left by 50 or by 25.
						if(rp.DropDownAlignment == DropDownAlignment.Right)
							lft = lft + (rp.combo.Width.Value - pnlStyle.Width.Value);
						else if(rp.DropDownAlignment == DropDownAlignment.Center)
							lft = lft + (rp.combo.Width.Value - pnlStyle.Width.Value)/2;					
					}

					//make sure to recalc the left value
					left = new Unit (lft);
				}


				this.wf ("TOP:{0};LEFT:{1};",new Unit(topval), left); 
			}

			// PanelStyle is written inline only when it names a CSS class.
			if(cssName!=null && cssName.Length>0)
			{
				eb.Append(this.writeStyles(rp.PanelStyle,""));
			}
		

			this.wl(eb.ToString());

			// The panel stays hidden unless the design-time drop-down flag is set.
			if(!rp._showDesignTimeDropDown)
			{
				this.w("display:none;visibility:hidden;");
			}

			this.wl("'>");

			// Any failure while rendering the panel is rethrown with the original exception kept
			// as the inner exception.
			try
			{
				((System.Web.UI.WebControls.WebControl)rp.combo._panel).RenderControl(output);
			}catch(Exception renderException)
			{
				throw new Exception("There was an error creating the child controls:",renderException);
			}
			this.wl("</div>");
			this.renderInitialization();

		}
		/// <summary>
		/// Creates a page global named "o" plus the control name, holding the client object. It
		/// links the built-in calendar when no CustomCalendar is set and routes the calendar's
		/// onValueChanged to onDateSelected. With a CustomCalendar, cal stays null here and no link
		/// is made.
		/// </summary>
		protected void renderInitialization()
		{	
			this.iw("<script language='javascript'> <!--\n");

			this.iw("\tvar o"+rp.Name+
				" = igdc_initDateChooser('"+rp.Name+"');\n");		   

			this.iw("\tvar cal=null;\n");
			if(dateChooser.CustomCalendar==null)
			{			
				this.wf("cal=igcal_getCalendarById('{0}');\n",dateChooser.calendar.htmlID);
			}
			this.iw("\to"+rp.Name+".Calendar=cal;\n");
			this.iw("\tif(cal!=null)cal.onValueChanged=function(calendar,date){" +
				" o"+rp.Name+".onDateSelected(calendar,date);}\n");		
			
			this.iw("\tigdrp_initialize();\n");
			this.iw("cal=null;\n");
			this.iw("//--> </script>\n");
		}
		
		/// <summary>
		/// Generates five classes named from the control name. The edit, drop, cntrl and btnDef
		/// classes are the fallbacks that RenderDateChooser references.
		/// </summary>
		protected void WriteStyles()
		{			
			StringBuilder sb = new StringBuilder();
			sb.Append("\n<style type='text/css'>\n");
			sb.Append(this.WriteCssClass(rp.Name + "edit",this.dateChooser.EditStyle));
			sb.Append(this.WriteCssClass(rp.Name + "drop",this.dateChooser.DropDownStyle));
			sb.Append(this.WriteCssClass(rp.Name + "cntrl",this.dateChooser.ControlStyle));
			sb.Append(this.WriteCssClass(rp.Name + "btnDef",this.dateChooser.DropButton.Style));
			sb.Append(this.WriteCssClass(rp.Name + "btnHov",this.dateChooser.DropButton.HoverStyle));
			sb.Append("</style>\n");

			this.w(sb.ToString());
		}
		
		/// <summary>
		/// Produces one rule, such as ".dc1edit{...}" followed by a newline, and picks the
		/// writeStyles overload by the style's type.
		/// </summary>
		protected string WriteCssClass(string name, System.Web.UI.WebControls.Style style)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("."+name);
			sb.Append("{");
			if(style is Infragistics.WebUI.Shared.Style)
				sb.Append(this.writeStyles((Infragistics.WebUI.Shared.Style)style,""));
			else
				sb.Append(this.writeStyles(style));
			sb.Append("}");
			sb.Append("\n");
			
			return sb.ToString();
		}
	}
}
