/*
 * Base and down-level renderers for WebDropDown, sharing the control's RenderProps. The base
 * supplies the script strings that OnPreRender registers, a builder for inline CSS from a Style,
 * the hidden input that LoadPostData reads back, and image path resolution. The down-level
 * renderer returns no script at all.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Drawing;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.WebDropDown
{
	abstract class ComboRendererBase : RendererBase
	{
		internal RenderProps rp = null;

		internal ComboRendererBase(RenderProps rp)
		{
			this.rp = rp;
		}

		public override void VisitObjects(HtmlTextWriter o){}
		
		public virtual string RenderCommonJavaScript()
		{
			// The {0} is filled by OnPreRender with JavaScriptFileNameCommon.
			return "<script language=javascript src='{0}'></script>";
		}
		
		public abstract string RenderGeneralJavaScript();

		public abstract string RenderSpecificJavaScript();


		/// <summary>
		/// Builds declarations in font, background, border-color, color, border-style,
		/// border-width, width, height order, skipping empty ones. With the control's defaults this
		/// yields " background:White;", " color:Black;", " border-width:2px;", " width:200px;", "
		/// height:22px;" plus font and border-style text. A null style yields "".
		/// </summary>
		protected string writeStyles(System.Web.UI.WebControls.Style style)
		{
			StringBuilder output = new StringBuilder();
			if (style == null)
				return output.ToString();
			output.Append(writeFont(style.Font, newLine));
			if(style.BackColor != Color.Empty)
			{
				string colorHex = ColorTranslator.ToHtml(style.BackColor);
				output.Append(" background:");
				output.Append(colorHex);
				output.Append(";");
				output.Append(newLine);
			}
			if(style.BorderColor != Color.Empty)
			{
				string colorHex = ColorTranslator.ToHtml(style.BorderColor);
				output.Append(" border-color:");
				output.Append(colorHex);
				output.Append(";");
				output.Append(newLine);
			}
            	if(style.ForeColor != Color.Empty)
			{
				string colorHex = ColorTranslator.ToHtml(style.ForeColor);
				output.Append(" color:");
				output.Append(colorHex);
				output.Append(";");
				output.Append(newLine);
			}
			if(style.BorderStyle != BorderStyle.NotSet)
			{
				string borderStyle = borderStyleToString(style.BorderStyle);
				output.Append(" border-style:");
				output.Append(borderStyle);
				output.Append(";");
				output.Append(newLine);
			}
			if(style.BorderWidth != Unit.Empty)
			{
				output.Append(" border-width:");
				output.Append(style.BorderWidth.ToString());
				output.Append(";");
				output.Append(newLine);
			}
			if(style.Width != Unit.Empty)
			{
				output.Append(" width:");
				output.Append(style.Width.ToString());
				output.Append(";");
				output.Append(newLine);
			}
			if(style.Height != Unit.Empty)
			{
				output.Append(" height:");
				output.Append(style.Height.ToString());
				output.Append(";");
				output.Append(newLine);
			}
			return output.ToString();
		}

		internal void writeHiddenDataField()
		{
			// The name UniqueID+"_hidden" is the key LoadPostData reads. The value starts empty,
			// so a postback where nothing filled it counts as no change.
			iw("<input type=\"hidden\" id=\"" + rp.UniqueID + "_hidden\" name=\"" + rp.UniqueID + "_hidden\" value=\"\">");
		}

		internal string resolveImage(string image)
		{
			if (image == null)
				return "";
			// ImageDirectory is prefixed only to bare file names. With "images/", "arrow.gif"
			// becomes "images/arrow.gif", "img/arrow.gif" is returned unchanged, and a null image
			// gives "".
			if (rp.ImageDirectory != null && rp.ImageDirectory.Length > 0 && image.IndexOf(System.IO.Path.DirectorySeparatorChar) == -1 && image.IndexOf("/") == -1)
			{
				return rp.ImageDirectory + image;
			} 
			else 
			{
				return image;
			}
		}
	}

	class RenderDownLevelCombo : ComboRendererBase
	{
		public RenderDownLevelCombo(RenderProps rp)  : base(rp)
		{}

		public override string RenderCommonJavaScript()
		{
			// All three script methods return "", so OnPreRender registers empty blocks for this
			// renderer.
			return "";
		}

		public override string RenderGeneralJavaScript()
		{
			return "";
		}

		public override string RenderSpecificJavaScript()
		{
			return "";
		}

		/// <summary>
		/// Renders what the base renders (nothing); calling Render here would come back to this
		/// method without end. The down-level path emits no scripts.
		/// </summary>
		public override void VisitObjects(HtmlTextWriter output)
		{
			base.VisitObjects(output);
		}
	}
}
