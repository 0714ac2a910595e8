/*
 * Renders a WebDropDown combo as DHTML: script-include tags, a script block of per-control
 * JavaScript arrays, and the markup for the control itself. Every value comes from the shared
 * RenderProps instance rp. Markup is written through the base writers w, wl, wf and iw; the
 * HtmlTextWriter passed in is used here only for the drop-down panel's own RenderControl.
 * VisitObjects leads to RenderControl, which writes a hidden data field, a one-row table holding
 * the text area and the drop button, an absolutely positioned container holding the panel, and
 * finally an inline call to igdrp_initCombo for this control's name.
 */
using System;
using System.Web;
using System.Web.UI;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.WebDropDown
{
	internal class RenderDHTMLCombo : ComboRendererBase
	{
		
		/// <summary>
		/// CompactRendering defaults to true in RenderProps, so unless it has been turned off,
		/// newLine and inchar are emptied here and every later append of newLine in this class adds
		/// nothing.
		/// </summary>
		internal RenderDHTMLCombo(RenderProps props) : base(props)
		{	
			if (rp.CompactRendering)
			{
				newLine = "";
				inchar = "";
			}
		}

		/// <summary>
		/// Returns the instruction to include other javascript required for client side functionality.
		/// </summary>
		/// <returns></returns>
		public override string RenderGeneralJavaScript()
		{
			// Emits two external script tags, first the control script from JavaScriptFileName and
			// then a fixed ig_csom.js path, in that order.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(" ");
			sb.Append(newLine);
			sb.Append("<script language=\"javascript\" src=\"");
			sb.Append(rp.JavaScriptFileName + "\"></script>" + newLine);
			sb.Append(" ");
			sb.Append(newLine);
			sb.Append("<script language=\"javascript\" src=\"");
			// The csom script is included here rather than the common script.
			sb.Append("/igdrp_script/ig_csom.js\"></script>"  + newLine);

			// When the demo flag is set, a third inline script shows a trial notice alert.
			if (rp.demo)
			{
				sb.Append("<script language=\"javascript\">"  + newLine);
				sb.Append("\talert(\"WebDropDown Trial Version.  Copyright 2003, Infragistics, Inc.  All rights reserved.\");");
				sb.Append("</script>");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns the instruction to include other javascript required for client side functionality.
		/// </summary>
		/// <returns></returns>
		public override string RenderSpecificJavaScript()
		{
			// Puts the props array and then the events array in one script block, with HTML
			// comment markers around the content.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("<script language=\"javascript\"><!--");
			sb.Append("\n");
			sb.Append(RenderComboProps());
			sb.Append(RenderClientSideEvents());
			sb.Append(" --></script>");
			return sb.ToString();			
		}

		/// <summary>
		/// Builds a global array literal named igdrp_&lt;Name&gt;_Props, for example
		/// igdrp_Combo1_Props. Its elements have no keys, so their order is the layout: unique ID,
		/// a nested drop-button array (two image URLs, default and hover class names), a nested
		/// expand-effects array, edit and panel class names, three flags, the alignment code and
		/// the auto-close-up flag.
		/// </summary>
		protected string RenderComboProps()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Combo properties
			sb.Append("igdrp_" + rp.Name + "_Props=[" + newLine);
			sb.Append("'" + rp.UniqueID + "',");
			sb.Append("['" + rp.DropButton.ImageUrl1 + "',");
			sb.Append("'" + rp.DropButton.ImageUrl2 + "',");
			sb.Append("'" + rp.ResolveDropButtonClassName(StyleType.Default) + "',");
			sb.Append("'" + rp.ResolveDropButtonClassName(StyleType.Hover) + "'],");
			// Expand effects
			sb.Append("[\"" + rp.ExpandEffects.Duration.ToString() + "\",");
			sb.Append("\"" + rp.ExpandEffects.Opacity.ToString() + "\",");
			sb.Append("\"" + rp.ExpandEffects.Type.ToString() + "\",");
			sb.Append("\"" + System.Drawing.ColorTranslator.ToHtml(rp.ExpandEffects.ShadowColor) + "\",");
			sb.Append("\"" + rp.ExpandEffects.ShadowWidth + "\",");
			sb.Append("\"0\"],");

			sb.Append("\"" + rp.ResolveEditStyleClassName() + "\",");
			sb.Append("\"" + rp.ResolvePanelStyleClassName() + "\",");
			sb.Append(rp.HideDropDowns ? "true," : "false,");
			sb.Append(rp.Editable ? "true," : "false,");
			sb.Append(rp.ReadOnly ? "true," : "false,");

			// Alignment is sent as a number: Left 0, Center 1, Right 2. Any other value appends
			// nothing.
			switch (rp.DropDownAlignment)
			{
				case DropDownAlignment.Left :
					sb.Append("0");
					break;
				case DropDownAlignment.Center :
					sb.Append("1");
					break;
				case DropDownAlignment.Right :
					sb.Append("2");
					break;
			}
			sb.Append("," + (rp.AutoCloseUp ? "true" : "false"));			
			
			sb.Append("];\r\n");
			return sb.ToString();
		}	

		/// <summary>
		/// Builds igdrp_&lt;Name&gt;_Events with nine two-element entries in fixed order, from
		/// InitializeCombo through TextChanged, each pairing the handler name from ClientSideEvents
		/// with a 0.
		/// </summary>
		protected string RenderClientSideEvents()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.Append("igdrp_" + rp.Name + "_Events = [\n");
			sb.Append("[\"" + rp.ClientSideEvents.InitializeCombo + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.BeforeDropDown + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.AfterDropDown + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.BeforeCloseUp + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.AfterCloseUp + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.EditKeyDown + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.EditKeyUp + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.ValueChanged + "\",0],");
			sb.Append("[\"" + rp.ClientSideEvents.TextChanged + "\",0]");		
			sb.Append("];\r\n");

			return sb.ToString();
		}
		/// <summary>
		/// Adds the event handler to the html tag, based on the type of event.
		/// </summary>
		/// <param name="eventname"></param>
		/// <param name="handler"></param>
		protected internal void addClientSideEvent(string eventname, string handler, params object[] parameters)
		{
			// For example, eventname onmousedown, handler igdrp_onmousedown and parameter Combo1
			// give onmousedown="javascript:igdrp_onmousedown(event,'Combo1');" followed by a
			// space. The browser event object is always passed first; null parameters are skipped
			// rather than written as empty strings.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(eventname);
			sb.Append("=\"javascript:");
			sb.Append(handler);
			sb.Append("(event");
			foreach(object param in parameters)
			{
				if (param != null)
				{
					// Each parameter is passed as a quoted string so that different instances
					// of the combo can be distinguished.
					sb.Append(",'" + param.ToString() + "'");
				}
			}
			sb.Append(");\" ");
			w(sb.ToString());
		}

		#region IModelistObject Members
		public override void VisitObjects(HtmlTextWriter o)
		{
			RenderControl(o);
		}
		#endregion

		/// <summary>
		/// Writes the control in a fixed order: hidden data field, outer table with mouse and focus
		/// handlers, text cell, button cell, then the panel container and the initialization
		/// script. The table's id is rp.Name, and the inner elements use it with the suffixes
		/// _input or _value, _img and _container.
		/// </summary>
		public void RenderControl(HtmlTextWriter output)
		{			
			writeHiddenDataField();
			wl("<table id='" + rp.Name + "' cellpadding=0 cellspacing=0 ");

			string onmousedown = "onmousedown";
			string onmousedownfunc = "igdrp_onmousedown";
			addClientSideEvent(onmousedown, onmousedownfunc, rp.Name);

			string onmouseup = "onmouseup";
			string onmouseupfunc = "igdrp_onmouseup";
			addClientSideEvent(onmouseup, onmouseupfunc, rp.Name);

			string ondblclick = "ondblclick";
			string ondblclickfunc = "igdrp_ondblclick";
			addClientSideEvent(ondblclick, ondblclickfunc, rp.Name);

			string onmouseout = "onmouseout";
			string onmouseoutfunc = "igdrp_onmouseout";
			addClientSideEvent(onmouseout, onmouseoutfunc, rp.Name);

			string onfocus = "onfocus";
			string onfocusfunc = "igdrp_onfocus";
			addClientSideEvent(onfocus, onfocusfunc, rp.Name);

			w(" style='" + writeStyles(rp.Style));

			// Inline CSS attributes are copied onto the table, and a pixel height below 22 is raised to
			// "22px". A height that is missing or cannot be read as a unit is left as it is.
			if(rp.combo.Attributes.CssStyle != null)
			{
				// Only a height key is altered, matched without regard to case; every other key
				// and value is written as set. For example height:15px becomes height:22px, while
				// 15% or 30px pass through.
				foreach(string key in rp.combo.Attributes.CssStyle.Keys)
				{
					string sHeight = rp.combo.Attributes.CssStyle[key];
					if(key.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "height")
					{
						System.Web.UI.WebControls.Unit uHeight;
						try
						{
							uHeight = new System.Web.UI.WebControls.Unit(sHeight);
						}
						catch (FormatException)
						{
							uHeight = System.Web.UI.WebControls.Unit.Empty;
						}
						if(uHeight.Type == System.Web.UI.WebControls.UnitType.Pixel && !uHeight.IsEmpty && uHeight.Value < 22)
						{
							sHeight = "22px";
						}
					}
					w(key + ":" + sHeight + ";");
				}
			}

			w(writeStyles(rp.Style));
			wl("'>");
		
			wl("<TR>");
			wl("<TD style=\"width:100%;\" align=\"left\" >");
			//
			// Render combo text box
			//
			//Get any custom colors
			System.Text.StringBuilder tEditorColor = new System.Text.StringBuilder();
			{
				// Color.Empty means no color was set, so only explicit back and fore colors are
				// added, and they go onto whichever editor element is rendered below.
				if (rp.Style.BackColor != System.Drawing.Color.Empty)
				{
					string colorBG = System.Drawing.ColorTranslator.ToHtml(rp.Style.BackColor);
					tEditorColor.Append(string.Format("background-color:{0};", colorBG)); // 'BG rrggbb
				}
				if (rp.Style.ForeColor != System.Drawing.Color.Empty)
				{
					string colorFG = System.Drawing.ColorTranslator.ToHtml(rp.Style.ForeColor);
					tEditorColor.Append(string.Format("color:{0};", colorFG)); // 'FC rrggbb
				}
				// An editable combo gets a text input whose value is the encoded current text and
				// whose key handlers are igdrp_editkeydown and igdrp_editkeyup; otherwise a div
				// with igdrp_onkeydown is written, and no text is written into it here.
				if (rp.Editable)
				{
					string inputName = rp.Name + "_input";
					wf("<input type=text id='{0}' value='{1}' ", inputName, attributeEncode(rp.combo.Text));
					string onkeydown = "onkeydown";
					string onkeydownfunc = "igdrp_editkeydown";
					addClientSideEvent(onkeydown, onkeydownfunc, rp.Name);
					string onkeyup = "onkeyup";
					string onkeyupfunc = "igdrp_editkeyup";
					addClientSideEvent(onkeyup, onkeyupfunc, rp.Name);
					string onblur = "onblur";
					string onblurfunc = "igdrp_onblur";
					addClientSideEvent(onblur, onblurfunc, rp.Name);
					if (rp.combo.TabIndex != -1)
					{
						wf("tabindex='{0}'", rp.combo.TabIndex);
					}
					if (rp.combo.ToolTip != null && rp.combo.ToolTip.Length > 0)
					{
						wf("title='{0}'", attributeEncode(rp.combo.ToolTip));
					}
					w("style='width:100%;height:100%;");
					w(tEditorColor.ToString());
					wl("padding-left:3px;border-style:none;'>");
				}
				else
				{
					string valueName = rp.Name + "_value";
					wf("<div id='{0}' ", valueName);
					string onblur = "onblur";
					string onblurfunc = "igdrp_onblur";
					addClientSideEvent(onblur, onblurfunc, rp.Name);
					string onkeydown = "onkeydown";
					string onkeydownfunc = "igdrp_onkeydown";
					addClientSideEvent(onkeydown, onkeydownfunc, rp.Name);
					if (rp.combo.TabIndex != -1)
					{
						wf("tabindex='{0}'", rp.combo.TabIndex);
					}
					if (rp.combo.ToolTip != null && rp.combo.ToolTip.Length > 0)
					{
						wf("title='{0}'", attributeEncode(rp.combo.ToolTip));
					}
					// Overflow hidden overcomes a Netscape 4.x wrapping issue
					w("style='float:left;height:100%;white-space:nowrap;overflow:hidden;");
					w(tEditorColor.ToString());
					w("padding-left:3px;border-style:none'></div>");
				}
				wl("</TD>");
				//
				//
				wl("<TD align=\"right\" >");
				//
				// Render the dropdown button image
				//
				string imageName = rp.Name + "_img";
				wf("<img id='{0}' vspace='0' hspace='0' ", imageName);
				wf("src='{0}' style='{1}'>", rp.DropButton.ImageUrl1, writeStyles(rp.DropButton.Style));

				wl("</TD>");
				wl("</TR>");
				wl("</TABLE>");
				//
				// Render the drop down panel containing the calendar(s)
				//
				Infragistics.WebUI.WebDropDown.WebDropDown combo = rp.combo;
				// The panel is stretched to 100% of the container div, so the container's style
				// sets its size; an empty panel-style width falls back to the combo's width.
				combo.DropDownPanel.Height = System.Web.UI.WebControls.Unit.Percentage(100);
				combo.DropDownPanel.Width = System.Web.UI.WebControls.Unit.Percentage(100);
				Style dropDownPanelStyle = rp.PanelStyle;
				if (dropDownPanelStyle.Width.IsEmpty)
				{
					dropDownPanelStyle.Width = rp.combo.Width;
				}
				//Determine where to position the calendar popup
				System.Web.UI.WebControls.Unit top = new System.Web.UI.WebControls.Unit(rp.combo.Attributes.CssStyle["TOP"]);
				// The popup top is the combo's CSS TOP plus its height, with heights under 22
				// raised to 22: TOP 100px and height 18px give 122.
				double comboHeight = rp.combo.Height.Value < 22 ? 22 : rp.combo.Height.Value;
				top = new System.Web.UI.WebControls.Unit(top.Value + comboHeight);
				System.Web.UI.WebControls.Unit left = new System.Web.UI.WebControls.Unit(rp.combo.Attributes.CssStyle["LEFT"]);
				
				// Horizontal alignment is applied only in design mode and only when the panel is
				// narrower than the combo. With left 10, combo width 200 and panel width 150,
				// Right gives 60 and Center gives 35; Left keeps 10.
				if (combo.Page != null && combo.Page.Site != null && combo.Page.Site.DesignMode)
				{
					double dLeft = left.Value;
					if (dropDownPanelStyle.Width.Value < rp.combo.Width.Value)
					{
						if (rp.DropDownAlignment == DropDownAlignment.Right)
						{
							dLeft = dLeft + (rp.combo.Width.Value - dropDownPanelStyle.Width.Value);
						}
						else if (rp.DropDownAlignment == DropDownAlignment.Center)
						{
							dLeft = dLeft + ((rp.combo.Width.Value - dropDownPanelStyle.Width.Value) / 2);
						}
					}
					left = new System.Web.UI.WebControls.Unit(dLeft);
				}
			
				string containerName = rp.Name + "_container";
				// The container sits at z-index 10000 so the panel draws above ordinary page
				// content; TOP and LEFT are written only in design mode.
				wf("<div id='{0}' style='z-index:10000;position:absolute;", containerName);

				//also add these styles when we are in design mode so that the panel will be seen.
				if(combo.Page != null && combo.Page.Site != null && combo.Page.Site.DesignMode)
				{
					wf("TOP:{0};LEFT:{1};", top, left);

				}

				wl(writeStyles(dropDownPanelStyle));
				if (!rp._showDesignTimeDropDown)
				{
					w("display:none;visibility:hidden;");
				}
				wl("'>");
				// Any exception from the panel's rendering is rethrown as a general Exception that
				// keeps the original as its inner exception.
				try
				{
					combo.DropDownPanel.RenderControl(output);
				}
				catch (Exception e)
				{
					throw new Exception("There was an error creating the child controls:", e);
				}
				wl("</div>");

				// The inline script is put here for design time reasons. DesignMode is always true when injecting the script at the top of the page.
				renderInitialization();
			}
		}

		/// <summary>
		/// Null becomes an empty string. After HTML encoding, single quotes become &amp;#39;
		/// because values here sit inside single-quoted attributes, so it's becomes it&amp;#39;s.
		/// </summary>
		private static string attributeEncode(string s)
		{
			if (s == null)
			{
				return "";
			}
			return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
		}

		/// <summary>
		/// Emits an inline script that calls igdrp_initCombo with the control's name and stores the
		/// result in a global named o&lt;Name&gt;, for example oCombo1.
		/// </summary>
		protected void renderInitialization()
		{
			iw("<script language='javascript'> <!--\n");
			iw("\tvar o" + rp.Name + " = igdrp_initCombo('" + rp.Name + "');\n");
			
			iw("//--> </script>\n");
		}
	}
}
