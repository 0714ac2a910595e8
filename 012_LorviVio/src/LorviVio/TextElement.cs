/*
 * Holds one drawable string that belongs to a TextLine, which supplies the font. SetExtent
 * measures the string with that font and scales the height down by the leading factor. The
 * Halign/Valign settings are turned into StringFormat alignment, which is used when the text is
 * drawn at its origin. Preset sets position and alignment without a Graphics, while Realign also
 * measures.
 */
namespace LorviVio
{
	using System.Drawing;
	using GenericHelpers;


	public class TextElement : GraphObject
	{
		/// <summary>
		/// Measured height is scaled to 75% for the extent, e.g. a 20px measured string gets a 15px
		/// extent, so stacked elements sit closer than the font's full line height.
		/// </summary>
		const float leading = 0.75F;
		private TextLine parent;
		private StringFormat format;
		
		private string text;


		public TextElement (TextLine parent_)
		{
			parent = parent_;
			format = new StringFormat ();
			text = "";
			hauto = Halign.center;
			vauto = Valign.middle;
		}


		/// <summary>
		/// The format is cloned so alignment changes on the copy leave the source alone, and the
		/// copy draws with the new parent's font.
		/// </summary>
		public TextElement (TextElement te, TextLine parent_)
		{
			CloneFrom(te);
			parent = parent_;
			format = (StringFormat)te.format.Clone ();
			text = te.Text;
		}


		public void Preset (Point origin_, Halign hal, Valign val)
		{
			origin = origin_;
			halign = hal;
			valign = val;
			AlignString ();
		}


		public void Realign (Graphics g, Point origin_, Halign hal, Valign val)
		{
			Preset (origin_, hal, val);
			SetExtent (g);
		}


		public override void SetExtent (Graphics g)
		{
			SizeF s = g.MeasureString (text, parent.FontStyle.Font);

			extent.Width = s.Width;
			extent.Height = s.Height * leading;
			OnRealign ();
		}


		public override void OnRealign ()
		{
			base.OnRealign ();
			AlignString ();
		}


		/// <summary>
		/// auto maps to Center on both axes, and any value not listed falls to Near.
		/// </summary>
		private void AlignString ()
		{
			switch (halign)
			{
			case Halign.left:
			default:
				format.Alignment = StringAlignment.Near;
				break;
			case Halign.center:
			case Halign.auto:
				format.Alignment = StringAlignment.Center;
				break;
			case Halign.right:
				format.Alignment = StringAlignment.Far;
				break;
			}

			switch (valign)
			{
			case Valign.upper:
			default:
				format.LineAlignment = StringAlignment.Near;
				break;
			case Valign.middle:
			case Valign.auto:
				format.LineAlignment = StringAlignment.Center;
				break;
			case Valign.lower:
				format.LineAlignment = StringAlignment.Far;
				break;
			}
		}


		/// <summary>
		/// Empty text draws nothing.
		/// </summary>
		public override void Render (Graphics g)
		{
			if (text.Length > 0)
				this.parent.FontStyle.Draw (g, origin, text, format);
		}


		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}
	}
}
