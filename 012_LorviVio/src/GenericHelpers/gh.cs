/*
 * Static angle, point and colour helpers for the drawing code. Angles move between degrees and
 * radians, points are computed relative to a centre, the nested RandomColor keeps its own Random
 * so successive calls differ, and the colour methods match arbitrary colours to named ones or
 * scale their brightness.
 */
using System;
using System.Drawing;

namespace GenericHelpers
{
	public class gh
	{
		public static double NormalizeDegrees(double degrees)
		{
			double d = degrees;
			// Uses repeated steps instead of a modulus; for example, -30 gives 330 and 720 gives
			// 0.
			while (d >= 360)
				d -= 360;
			while (d < 0)
				d += 360;
			return d;				// [0, 360)
		}

		public static Quadrant DegreesToQuadrant(double degrees)
		{
			double d = NormalizeDegrees(degrees);
			// Boundaries belong to the next quadrant, so 90 is II and 270 is IV.
			if (d < 90)	return Quadrant.I;
			if (d < 180) return Quadrant.II;
			if (d < 270) return Quadrant.III;
			return Quadrant.IV;
		}

		public static double Radians(double degrees)
		{
			return degrees * Math.PI / 180;
		}

		public static double Degrees(double radians)
		{
			return radians * 180 / Math.PI;
		}

		public static System.Drawing.PointF 
						GetCirclePoint(	double r, 
										double degrees)
		{
			return GetCirclePoint(r, degrees, false);
		}

		public static System.Drawing.PointF 
						GetCirclePoint(	double r, 
										double degrees, 
										bool IsRadians)
		{
			double rad = (IsRadians) ? degrees : Radians(degrees);
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);

			return GetCirclePoint(r, cos, sin);
		}

		public static System.Drawing.PointF 
						GetCirclePoint(	double r,
										double cos,
										double sin)
		{
			return new System.Drawing.PointF((float)(r * cos), (float)(r * sin));
		}

		public class RandomColor
		{
			private System.Random rand = new System.Random();

			public System.Drawing.Color GetRandomColor()
			{
				int r = rand.Next(255);
				int g = rand.Next(255);
				int b = rand.Next(255);
				return System.Drawing.Color.FromArgb(255, r, g, b);
			}

			public System.Drawing.Color GetPseudoRandomColor()
			{
				// Steps n places from AliceBlue in KnownColor enum order, so the result is
				// AliceBlue + n for n from 0 to 139.
				int n = rand.Next(140);
				KnownColor col = KnownColor.AliceBlue;
				for (int i = 0; i < n; ++i)
				{
					col = (KnownColor)((int)col + 1);
				}
				return Color.FromKnownColor(col);
			}
		}
		public static Color GetKnownColor(Color color)
		{
			if (color.IsKnownColor)
				return color;

			// Check for fully transparent color...
			if (color.A == 0)
				return Color.Transparent;

			// Check for somewhat plausible match...
			for (KnownColor kc = KnownColor.Transparent; kc <= KnownColor.YellowGreen; ++kc)
			{
				Color kcolor = Color.FromKnownColor(kc);
				// Scans in enum order and returns the first known colour with identical alpha,
				// red, green and blue; if none matches, the input comes back unchanged.
				if (   kcolor.A == color.A
					&& kcolor.R == color.R
					&& kcolor.G == color.G
					&& kcolor.B == color.B)
				{
					return kcolor;
				}
			}

			return color;
		}

		public static Color Intensity(Color color, int intensity)
		{
			if (intensity == 100)
				return color;
			if (intensity < 0)
				intensity = -intensity;
			// Scales each channel by intensity percent with integer division and keeps alpha: R =
			// 200 at 50 gives 100, and at 150 gives 300, which is clamped to 255.
			int r = color.R * intensity / 100;
			int g = color.G * intensity / 100;
			int b = color.B * intensity / 100;
			if (r > 255) r = 255;
			if (g > 255) g = 255;
			if (b > 255) b = 255;
			return Color.FromArgb(color.A, r, g, b);
		}

		public static string SqlQuotify(string s)
		{
			// Doubles embedded single quotes and wraps the result, so it's becomes 'it''s'; a null
			// string throws.
			return "'" + s.Replace("'", "''") + "'";
		}
	}
}
