/*
 * Renders a date chooser as plain HTML. The output is a hidden data field, then a one-row table
 * holding a text input and an image link that posts back "ToggleDropDown", then an absolutely
 * positioned container div for the drop-down panel. VisitObjects is the entry point and hands off
 * to RenderDateChooser. Text and tooltip go through encodeAttribute before being placed in
 * single-quoted attributes. ShowDropDown decides whether the container is hidden and whether the
 * panel is rendered into it.
 */
namespace Infragistics.WebUI.WebSchedule
{
	using System;
	using System.ComponentModel;
	using System.Web;
   using System.Web.UI;
	using System.Web.UI.WebControls;
	
	using Infragistics.WebUI.Shared;
	using Infragistics.WebUI.WebDropDown;
   
	
	/// <summary>
	/// Class RenderDownLevelDateChooser.
	/// </summary>
	internal class RenderDownLevelDateChooser : RenderDownLevelCombo
	{
		/// <summary>
		/// Set once in the constructor; its Enabled, Text, EditStyle, Page and ShowDropDown are
		/// read while rendering.
		/// </summary>
		private WebDateChooser dateChooser;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="RenderDownLevelDateChooser"/> class.
		/// </summary>
		/// <param name="dateChooser">The date chooser.</param>
		public RenderDownLevelDateChooser( WebDateChooser dateChooser ) : base(dateChooser.DropDown.rp)
		{
			this.dateChooser = dateChooser;

		}
		#endregion Constructors

		#region "Methods"

			/// <summary>
			/// Renders the downlevel representation of teh control.
			/// </summary>
			/// <param name="o"></param>
			public override void VisitObjects( HtmlTextWriter o )
			{
				RenderDateChooser( o );
			}
			#region RenderControl

			/// <summary>
			/// Renders the date chooser.
			/// </summary>
			/// <param name="output">The output.</param>

			public void RenderDateChooser(HtmlTextWriter output) 
			{
		
				writeHiddenDataField();
			
                // The table gets a "disabled " attribute only when the chooser is not enabled.
                wf("<table id='"+rp.Name +"' cellpadding=0 cellspacing=0 "
                    + "{0}"
                    + " hspace=0 vspace=0", dateChooser.Enabled ? "" : "disabled "  );

				w(" style='"+ writeStyles(dateChooser.ControlStyle));

				if(dateChooser.Attributes.CssStyle != null){
					foreach(string attribute in dateChooser.Attributes.CssStyle.Keys){
						// A height below 22 is raised to 22px before the style is written, so the
						// text box and button keep room. The value may carry a unit suffix such as "px".
						string styleValue = dateChooser.Attributes.CssStyle[attribute];
						if(attribute.ToLower(System.Globalization.CultureInfo.InvariantCulture)=="height")
						{
							// For example, "18px" parses as Pixel 18 and is written as 22px, while
							// "50%" is a Percentage and is written unchanged.
							Unit height = Unit.Parse(styleValue, System.Globalization.CultureInfo.InvariantCulture);
							if(height.Type == UnitType.Pixel && height.Value<22)
								styleValue = "22px";
						}
						w(attribute+":"+styleValue+";");
					}
				}
		
				wl("'>");
				wl("<TR >");

				wf("<TD valign=bottom style='width:100%;{0}' align='left' >",  "");
				
				string inputName = rp.Name+"_input";
		
                // The id and name share one value; the input is readonly unless Editable is true
                // and ReadOnly is false.
                wf("<input type=text id='{0}' name='{0}' value='{1}' {2} ",
                    inputName,
                    encodeAttribute(dateChooser.Text),
                    rp.Editable && !rp.ReadOnly ? "" : " readonly "); 
				
				// A TabIndex of -1 writes no tabindex attribute at all.
				if(rp.combo.TabIndex != -1)
					wf("tabindex='{0}'", rp.combo.TabIndex);

				if(rp.combo.ToolTip!=null && rp.combo.ToolTip.Length>0) 
					wf("title='{0}'", encodeAttribute(rp.combo.ToolTip));
				
				// Defaults below are applied to a new Style filled from EditStyle, not to
				// EditStyle itself.
				Infragistics.WebUI.Shared.Style textboxStyle = new Infragistics.WebUI.Shared.Style();
				
				textboxStyle.CopyFrom(dateChooser.EditStyle);
				
				if(textboxStyle.BorderStyle == System.Web.UI.WebControls.BorderStyle.NotSet)
					textboxStyle.BorderStyle = System.Web.UI.WebControls.BorderStyle.None;
				// The 3px defaults apply only when all four padding sides are empty; if just Left
				// is set to 5px, the other sides stay empty.
				if(textboxStyle.Padding.IsEmpty()){
					textboxStyle.Padding.Left = Unit.Pixel(3);
					textboxStyle.Padding.Right= Unit.Pixel(3);
					textboxStyle.Padding.Top= Unit.Pixel(3);
					textboxStyle.Padding.Bottom= Unit.Pixel(3);
				}
				if(textboxStyle.Width.IsEmpty)
					textboxStyle.Width = Unit.Percentage(100);
				
				wf("style='{0}'",  writeStyles(textboxStyle,""));
				
				wl(">");
				
				wl("</TD>");
		
				wl("<TD align=\"right\" >");
				
				string butName = rp.Name+"_img";

                // The link's href raises a postback on the chooser with the argument
                // "ToggleDropDown"; onclick is left empty.
                wf("<a href=\"{0}\" onclick=\"\"><img id='{1}' ", 
                    dateChooser.Page.GetPostBackClientHyperlink(dateChooser, "ToggleDropDown"),
                 butName);

                wf("src='{0}' style='{1}'></a>",
                     rp.DropButton.ImageUrl1,
                     writeStyles(rp.DropButton.Style, ""));

				wl("</TD>");
				wl("</TR>");
				wl("</TABLE>");

				((WebControl)rp.combo._panel).Width = Unit.Percentage(100);

				Infragistics.WebUI.Shared.Style dropDownContainerStyle = rp.PanelStyle;
				
				if(dropDownContainerStyle.Width.IsEmpty)
					dropDownContainerStyle.Width = rp.combo.Width;

				Unit t= new Unit(rp.combo.Attributes.CssStyle["TOP"]);

				// The container sits below the combo, which counts as at least 22 high. For
				// example, TOP "100px" with height 18 gives 122, and with height 30 gives 130.
				double v = t.Value + ((rp.combo.Height.Value<22)?22 : rp.combo.Height.Value);
				Unit top = new Unit( v );
                
				Unit l= new Unit(rp.combo.Attributes.CssStyle["LEFT"]);
				double left = l.Value;

				// Left shifts only when the container is narrower than the combo. With combo 200
				// and container 150, Right alignment adds 50, Center adds 25, and any other
				// alignment adds nothing.
				if(dropDownContainerStyle.Width.Value < rp.combo.Width.Value)
				{
					if(rp.DropDownAlignment == DropDownAlignment.Right)
						left = left + (rp.combo.Width.Value - dropDownContainerStyle.Width.Value);
					else if(rp.DropDownAlignment == DropDownAlignment.Center)
						left = left + (rp.combo.Width.Value - dropDownContainerStyle.Width.Value)/2;
					
					
				}
				Unit leftU = new Unit(left);
			
				string containerName = rp.Name+"_container";
				wf("<div id='{0}' style='z-index:10000;position:absolute;",containerName);
				// Explicit TOP and LEFT are written only when the page's site is in design mode.
				if(rp.combo.Page != null && 
					rp.combo.Page.Site != null &&
					rp.combo.Page.Site.DesignMode)
					wf("TOP:{0};LEFT:{1};", top, leftU);
				wl(writeStyles(dropDownContainerStyle));

        if (!dateChooser.ShowDropDown)
          w("display:none;visibility:hidden;");

				wl("'>");
                
				// The panel is rendered only when shown, so a hidden drop-down yields an empty
				// container div.
				if ( dateChooser.ShowDropDown )
				{
					try
					{
						rp.combo._panel.RenderControl(o);
					}
					catch(Exception e)
					{
						// Any failure while rendering the panel is rethrown with this message, and
						// the original kept as the inner exception.
						throw new Exception("There was an error creating the child controls:" ,e);
					}
				}

				wl("</div>");
				
			}

			private static string encodeAttribute(string value)
			{
				if (value == null)
					return string.Empty;
				// Null becomes an empty string. Single quotes become &#39; because the attributes
				// written here use single quotes.
				return HttpUtility.HtmlAttributeEncode(value).Replace("'", "&#39;");
			}

			#endregion RenderControl
		#endregion Methods
	}
}
