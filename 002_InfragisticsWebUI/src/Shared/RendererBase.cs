/*
 * Supplies the shared writing and CSS-building helpers for renderers. Render stores the writer in
 * o and calls VisitObjects, which a subclass implements; w, wl, wf, iw and iwl all write to o, so
 * they work only once Render has set it. Indentation is kept in level, raised by indent and
 * lowered by outdent. The CSS helpers append "name:value;" pairs to a StringBuilder and skip every
 * value left unset.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// CSS cursor keywords; the name is written into the style as it is.
	/// </summary>
	public enum Cursors
	{
		/// <summary>
		/// writeStyles lowercases the name with the invariant culture, so Hand gives cursor:hand;
		/// NotSet writes no cursor rule.
		/// </summary>
		NotSet, Default, Auto, Pointer, Hand, Crosshair, Move, Text, Wait, Help
	}

	/// <summary>
	/// Base of the renderers: every write goes straight to the writer given to Render.
	/// </summary>
	internal abstract class RendererBase
	{
		/// <summary>
		/// wl and wi write these; writeFont takes its own newLine parameter, which hides this field
		/// inside that method.
		/// </summary>
		internal string newLine = "\r\n";
		internal string inchar = "\t";
		internal HtmlTextWriter o;
		/// <summary>
		/// outdent never takes level below zero, so an extra outdent is ignored.
		/// </summary>
		private int level = 0;

		public virtual void Render(HtmlTextWriter output)
		{
			// o is set first because VisitObjects and every write helper use it.
			o = output;
			VisitObjects(output);
		}

		public abstract void VisitObjects(HtmlTextWriter output);

		internal void w(string s) { o.Write(s); }
		internal void wl(string s) { o.Write(s); o.Write(newLine); }
		internal void wl() { o.Write(newLine); }
		/// <summary>
		/// string.Format is given no provider here, so numbers and dates follow the current
		/// culture.
		/// </summary>
		internal void wf(string format, params object[] args) { o.Write(string.Format(format, args)); }
		internal void wi() { for (int i = 0; i < level; i++) o.Write(inchar); }
		internal void iw(string s) { wi(); w(s); }
		internal void iwl(string s) { wi(); wl(s); }
		internal void indent() { level++; }
		internal void outdent() { if (level > 0) level--; }

		internal string borderStyleToString(BorderStyle style)
		{
			// For example BorderStyle.Dashed gives "dashed"; NotSet gives an empty string.
			return style == BorderStyle.NotSet ? "" : style.ToString().ToLower(CultureInfo.InvariantCulture);
		}

		internal string writeFont(FontInfo font, string newLine)
		{
			StringBuilder sb = new StringBuilder();
			WriteFont(sb, font);
			// Only a non-empty font string gets the line break, so a style with no font settings
			// yields "" rather than a bare newline.
			if (sb.Length > 0)
				sb.Append(newLine);
			return sb.ToString();
		}

		internal void WriteFont(StringBuilder sb, FontInfo font)
		{
			if (font == null) return;
			if (font.Names.Length > 0)
				sb.Append("font-family:").Append(string.Join(",", font.Names)).Append(';');
			if (!font.Size.IsEmpty)
				sb.Append("font-size:").Append(font.Size.ToString(CultureInfo.InvariantCulture)).Append(';');
			if (font.Bold) sb.Append("font-weight:bold;");
			if (font.Italic) sb.Append("font-style:italic;");
			// Each set flag adds a word with a leading space and Trim drops the first one, so
			// Underline with Strikeout gives text-decoration:underline line-through;.
			string d = (font.Underline ? " underline" : "") + (font.Overline ? " overline" : "") + (font.Strikeout ? " line-through" : "");
			if (d.Length > 0)
				sb.Append("text-decoration:").Append(d.Trim()).Append(';');
		}

		/// <summary>
		/// Writes a Padding or a Margin; returns true if any side was set.
		/// </summary>
		internal bool WriteRect(StringBuilder sb, Rectangle rect)
		{
			// A null or empty rectangle writes nothing and returns false.
			if (rect == null || rect.IsEmpty()) return false;
			// Any rectangle that is not a Margin is written as padding.
			string name = rect is Margin ? "margin" : "padding";
			Unit[] sides = new Unit[] { rect.Top, rect.Right, rect.Bottom, rect.Left };
			string[] names = new string[] { "-top:", "-right:", "-bottom:", "-left:" };
			// Sides go in CSS order and empty ones are skipped, so Top 2px and Left 4px on a
			// Padding give padding-top:2px;padding-left:4px;.
			for (int i = 0; i < 4; i++)
				if (!sides[i].IsEmpty)
					sb.Append(name).Append(names[i]).Append(sides[i].ToString(CultureInfo.InvariantCulture)).Append(';');
			return true;
		}

		private void css(StringBuilder sb, string name, string value, string sep)
		{
			// css(sb, "color", "#FF0000", " ") appends "color:#FF0000; ".
			sb.Append(name).Append(':').Append(value).Append(';').Append(sep);
		}

		internal void border(StringBuilder sb, string side, BorderStyle style, Unit width, Color color, string sep)
		{
			if (style != BorderStyle.NotSet) css(sb, "border-" + side + "-style", borderStyleToString(style), sep);
			if (!width.IsEmpty) css(sb, "border-" + side + "-width", width.ToString(CultureInfo.InvariantCulture), sep);
			// Each of style, width and color is written only when set, so a side may get any
			// subset of the three rules.
			if (!color.IsEmpty) css(sb, "border-" + side + "-color", ColorTranslator.ToHtml(color), sep);
		}

		internal void WriteBorderDetails(StringBuilder sb, BorderDetails b, string sep)
		{
			border(sb, "top", b.StyleTop, b.WidthTop, b.ColorTop, sep);
			border(sb, "right", b.StyleRight, b.WidthRight, b.ColorRight, sep);
			border(sb, "bottom", b.StyleBottom, b.WidthBottom, b.ColorBottom, sep);
			border(sb, "left", b.StyleLeft, b.WidthLeft, b.ColorLeft, sep);
		}

		/// <summary>
		/// Inline CSS for a style, its padding, margin, border sides, image, cursor and custom rules included.
		/// </summary>
		internal string writeStyles(Infragistics.WebUI.Shared.Style s, string sep)
		{
			StringBuilder sb = new StringBuilder();
			// A null style gives an empty string.
			if (s == null) return "";
			// Font rules, padding and margin are appended without sep; only the pairs written
			// through css and the custom rules get it.
			WriteFont(sb, s.Font);
			if (!s.BackColor.IsEmpty) css(sb, "background-color", ColorTranslator.ToHtml(s.BackColor), sep);
			if (!s.ForeColor.IsEmpty) css(sb, "color", ColorTranslator.ToHtml(s.ForeColor), sep);
			if (!s.BorderColor.IsEmpty) css(sb, "border-color", ColorTranslator.ToHtml(s.BorderColor), sep);
			if (s.BorderStyle != BorderStyle.NotSet) css(sb, "border-style", borderStyleToString(s.BorderStyle), sep);
			if (!s.BorderWidth.IsEmpty) css(sb, "border-width", s.BorderWidth.ToString(CultureInfo.InvariantCulture), sep);
			if (!s.Width.IsEmpty) css(sb, "width", s.Width.ToString(CultureInfo.InvariantCulture), sep);
			if (!s.Height.IsEmpty) css(sb, "height", s.Height.ToString(CultureInfo.InvariantCulture), sep);
			if (s.HasPadding) WriteRect(sb, s.Padding);
			if (s.HasMargin) WriteRect(sb, s.Margin);
			// Per-side border rules follow the border-style, border-width and border-color rules
			// in the string, so within one declaration they win for their side.
			if (s.HasBorderDetails) WriteBorderDetails(sb, s.BorderDetails, sep);
			if (s.BackgroundImage.Length > 0) css(sb, "background-image", "url(" + s.BackgroundImage + ")", sep);
			if (s.Cursor != Cursors.NotSet) css(sb, "cursor", s.Cursor.ToString().ToLower(CultureInfo.InvariantCulture), sep);
			// Trailing semicolons are trimmed and one added back, so "a:b;;" becomes "a:b;".
			if (s.CustomRules.Length > 0) sb.Append(s.CustomRules.TrimEnd(';')).Append(';').Append(sep);
			return sb.ToString();
		}
	}
}
