/*
 * Models an axis-aligned ellipse centred at the origin, with a along x and b along y, and answers
 * angle and radius questions about it. CorrectPerspective folds a degree angle into the first
 * quadrant, maps it with CorrectPerspectiveRad, then unfolds it. The GetEllipseRadius and
 * GetEllipsePoint overloads pass degrees or radians down to a cos/sin pair, so the polar-radius
 * formula sits in one place.
 */
using System;
using System.Drawing;

namespace GenericHelpers
{
	public class Ellipse
	{
		private readonly double a, b;
		private readonly double aa, bb;
		private readonly double ab;

		public Ellipse(double a_, double b_)
		{
			a = a_;
			b = b_;
			aa = a * a;
			bb = b * b;
			ab = a * b;
		}

		public double Eccentricity
		{
			get
			{
				return b / a;
			}
		}

		public double Area
		{
			get
			{
				return Math.PI * ab;
			}
		}

		public double CorrectPerspective(double d)
		{
			// Absorbs a rounding overshoot just past 360 so the angle stays 360 instead of
			// normalising to near 0; 360 is then sent to quadrant IV and comes back as 360.
			if (d > 360 && d <= 360.000000001)
				d = 360;
			double deg = (d > 360 || d < 0) ? gh.NormalizeDegrees(d) : d;
			Quadrant q = deg < 360 ? gh.DegreesToQuadrant(deg) : Quadrant.IV;
			double deg2 = 0;
			
			switch (q)
			{
				case Quadrant.I:
					deg2 = gh.Degrees(CorrectPerspectiveRad(gh.Radians(deg)));
					break;

				case Quadrant.II:
					// Reflection example with a = 2 and b = 1: 135 folds to 45, maps to about
					// 26.57, and unfolds to about 153.43.
					deg2 = gh.Degrees(CorrectPerspectiveRad(gh.Radians(180 - deg)));
					deg2 = 180 - deg2;
					break;

				case Quadrant.III:
					deg2 = gh.Degrees(CorrectPerspectiveRad(gh.Radians(deg - 180)));
					deg2 += 180;
					break;

				case Quadrant.IV:
					deg2 = gh.Degrees(CorrectPerspectiveRad(gh.Radians(360 - deg)));
					deg2 = 360 - deg2;
					break;
			}
			return deg2;
		}

		public double CorrectPerspectiveRad(double r)
		{
			System.Diagnostics.Trace.Assert(r >= 0 && r < gh.Degrees(90), 
				"Radians not in bound..." + gh.Degrees(r) + " degrees.");
			// Scales the tangent by b/a; with a = 2, b = 1 and a 45° input, Atan2(1, 2) gives
			// about 26.57°.
			return Math.Atan2(Math.Tan(r) * b, a);
		}

		public double GetEllipseRadius(double degrees)
		{
			return GetEllipseRadius(degrees, false);
		}

		public double GetEllipseRadius(	double degrees,
										bool IsRadians)
		{
			double rad = (IsRadians) ? degrees : gh.Radians(degrees);
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);

			return GetEllipseRadius(cos, sin);
		}

		public double GetEllipseRadius(	double cos,
										double sin)
		{
			double cosa = aa * sin * sin;
			double cosb = bb * cos * cos;
			// Polar radius ab/√(a²sin²+b²cos²); at 0° it gives a and at 90° it gives b.
			return ab / Math.Sqrt(cosa + cosb);
		}

		public PointF GetEllipsePoint(double degrees)
		{
			return GetEllipsePoint(degrees, false);
		}

		public PointF GetEllipsePoint(	double degrees,
										bool IsRadians)
		{
			double rad = (IsRadians) ? degrees : gh.Radians(degrees);
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);

			return GetEllipsePoint(cos, sin);
		}

		public PointF GetEllipsePoint(	double cos,
										double sin)
		{
			double r = GetEllipseRadius(cos, sin);
			return new PointF((float)(r * cos), (float)(r * sin));
		}
	}
}
