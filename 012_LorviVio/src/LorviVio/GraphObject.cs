/*
 * Abstract base for drawable items placed by an anchor point and an alignment, with SetExtent and
 * Render left to subclasses. Whenever the origin or an alignment changes, OnRealign moves extent
 * so that the anchor sits at its left, centre or right and upper, middle or lower edge, keeping
 * its width and height. An alignment of auto is resolved through hauto and vauto.
 */
using System.Drawing;

namespace LorviVio
{
	public abstract class GraphObject
	{
		protected Point origin;
		protected RectangleF extent;
		protected Halign halign;
		protected Valign valign;
		/// <summary>
		/// Alignments used in place of halign and valign when those are auto; here they are set
		/// only by CloneFrom.
		/// </summary>
		protected Halign hauto;
		protected Valign vauto;

		public Point Origin
		{
			get
			{
				return origin;
			}
			set
			{
				origin = value;
				OnRealign();
			}
		}

		public int X0
		{
			get
			{
				return origin.X;
			}
			set
			{
				origin.X = value;
				OnRealign();
			}
		}
		
		public int Y0
		{
			get
			{
				return origin.Y;
			}
			set
			{
				origin.Y = value;
				OnRealign();
			}
		}

		public RectangleF Extent
		{
			get
			{
				return extent;
			}
		}

		public float Left
		{
			get
			{
				return extent.Left;
			}
		}

		public float Top
		{
			get
			{
				return extent.Top;
			}
		}
		
		public float Width
		{
			get
			{
				return extent.Width;
			}
		}

		public float Height
		{
			get
			{
				return extent.Height;
			}
		}
	
		public Halign HorizAlign
		{
			get
			{
				return halign;
			}
			set
			{
				halign = value;
				OnRealign();
			}
		}

		public Valign VertAlign
		{
			get
			{
				return valign;
			}
			set
			{
				valign = value;
				OnRealign();
			}
		}

		public abstract void SetExtent(Graphics g);

		/// <summary>
		/// Copies every positioning field; Point and RectangleF are structs, so the copy shares
		/// nothing with src.
		/// </summary>
		protected void CloneFrom(GraphObject src)
		{
			origin = src.origin;
			extent = src.extent;
			halign = src.halign;
			valign = src.valign;
			hauto = src.hauto;
			vauto = src.vauto;
		}

		public virtual void OnRealign()
		{
			Halign hal = (halign == Halign.auto) ? hauto : halign;
			Valign val = (valign == Valign.auto) ? vauto : valign;
			// Only the position of extent changes, so its width and height must already be set;
			// with a zero-size extent, every alignment puts it at the origin.
			Realign(ref extent, origin, hal, val);
		}

		public void Realign(Point origin_, Halign hal, Valign val)
		{
			origin = origin_;
			halign = hal;
			valign = val;
			OnRealign();
		}

		/// <summary>
		/// Example: origin (100, 50) and a 40 by 20 rectangle with center and lower give X = 80 and
		/// Y = 30; auto and any unlisted value act as left and upper.
		/// </summary>
		public static void Realign(	ref RectangleF rect,
									Point origin_, 
									Halign hal, 
									Valign val)
		{
			float i = origin_.X;
			float j = origin_.Y;

			switch (hal)
			{
				default:
				case Halign.auto:
				case Halign.left:
					rect.X = i;
					break;

				case Halign.center:
					rect.X = i - rect.Width / 2;
					break;

				case Halign.right:
					rect.X = i - rect.Width;
					break;
			}

			switch (val)
			{
				default:
				case Valign.auto:
				case Valign.upper:
					rect.Y = j;
					break;

				case Valign.middle:
					rect.Y = j - rect.Height / 2;
					break;

				case Valign.lower:
					rect.Y = j - rect.Height;
					break;
			}
		}

		public static void Realign(	ref Rectangle rect,
									Point origin_, 
									Halign hal, 
									Valign val)
		{
			switch (hal)
			{
				default:
				case Halign.auto:
				case Halign.left:
					rect.X = origin_.X;
					break;

				case Halign.center:
					// Integer division truncates, so a width of 41 centred on X = 100 gives X =
					// 80.
					rect.X = origin_.X - rect.Width / 2;
					break;

				case Halign.right:
					rect.X = origin_.X - rect.Width;
					break;
			}

			switch (val)
			{
				default:
				case Valign.auto:
				case Valign.upper:
					rect.Y = origin_.Y;
					break;

				case Valign.middle:
					rect.Y = origin_.Y - rect.Height / 2;
					break;

				case Valign.lower:
					rect.Y = origin_.Y - rect.Height;
					break;
			}
		}
		public abstract void Render(Graphics g);

		/// <summary>
		/// Maps stored byte codes 0 to 3 to auto, left, center and right, and any other byte to
		/// auto; ToValign does the same for its codes.
		/// </summary>
		public static Halign ToHalign(byte i)
		{
			switch(i)
			{
				case 0:	return Halign.auto;
				case 1:	return Halign.left;
				case 2:	return Halign.center;
				case 3:	return Halign.right;
			}
			return Halign.auto;
		}

		public static Valign ToValign(byte i)
		{
			switch(i)
			{
				case 0: return Valign.auto;
				case 1: return Valign.upper;
				case 2: return Valign.middle;
				case 3: return Valign.lower;
			}
			return Valign.auto;
		}
	}
}
