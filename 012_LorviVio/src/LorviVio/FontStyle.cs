/*
 * Holds one named text style, loads it from and saves it to the database through stored
 * procedures, and draws text with it. The GDI+ Font and SolidBrush are built lazily by LoadFont
 * and cleared by UnloadFont whenever a visual property changes, so Font and Draw reflect the
 * current settings. Equality and hashing use only the style name, and Export writes the style as a
 * T-SQL script.
 */
using System.Drawing;
using System;
using System.Data.SqlClient;


using GenericHelpers;

namespace LorviVio
{
	public class FontStyle
	{
		private int id;
		private string style_name;
		private string font_name;
		private float points;
		private Color color;
		private bool bold;
		private bool italic;
		private bool underline;
		private bool strikeout;

		/// <summary>
		/// Created together in LoadFont and cleared together in UnloadFont; null means both must be
		/// rebuilt before drawing.
		/// </summary>
		private Font font;
		private SolidBrush brush;

		public FontStyle()
		{
			Unload();
		}

		public FontStyle(FontStyle fs)
		{
			id = fs.id;
			style_name = fs.style_name;
			font_name = fs.font_name;
			points = fs.points;
			color = fs.color;
			bold = fs.bold;
			italic = fs.italic;
			underline = fs.underline;
			strikeout = fs.strikeout;

			// The copy gets no Font or brush of its own; both are rebuilt from the copied fields
			// on first use.
			UnloadFont();
		}

		public override string ToString()
		{
			return style_name;
		}

		public static bool operator ==(FontStyle a, FontStyle b)
		{
			bool anull = ((object) a == null);
			bool bnull = ((object) b == null);

			if (anull && bnull)
				return true;
			if (anull || bnull)
				return false;
			// Only style_name is compared, so two styles with the same name but different fonts
			// count as equal.
			return (a.style_name == b.style_name);
		}

		public static bool operator !=(FontStyle a, FontStyle b)
		{
			return !(a == b);
		}

		public override bool Equals(Object o)
		{
			try
			{
				// A non-FontStyle argument makes the cast throw, which is caught and returns
				// false; a null argument casts fine and compares unequal to this.
				return this == (FontStyle) o;
			}
			catch
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return style_name.GetHashCode();
		}

		public bool Load(SqlConnection openConn, int fid)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_GetFontStyleById";
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Connection = openConn;
			cmd.Parameters.Add(new SqlParameter("@id", System.Data.SqlDbType.Int));
			cmd.Parameters["@id"].Value = fid;
			return Load(cmd, fid, "");
		}

		public bool Load(SqlConnection openConn, string style_name)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_GetFontStyleByName";
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Connection = openConn;
			cmd.Parameters.Add(new SqlParameter("@style_name", System.Data.SqlDbType.NVarChar));
			cmd.Parameters["@style_name"].Value = style_name;
			return Load(cmd, -1, style_name);
		}
			
		/// <summary>
		/// Unload runs first, so a missing row leaves the defaults and not the previous values. A
		/// row with fid 0 still fills the fields but reports failure. An exception is written to
		/// the trace and also returns false, possibly after some fields were already read.
		/// </summary>
		private bool Load(SqlCommand cmd, int dbgId, string dbgName)
		{
			bool success = false;
			Unload();
			SqlDataReader dr = null;
			try
			{
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					id = dr.GetInt32(dr.GetOrdinal("fid"));
					style_name = dr.GetString(dr.GetOrdinal("style_name"));
					font_name = dr.GetString(dr.GetOrdinal("font_name"));
					points = dr.GetFloat(dr.GetOrdinal("points"));
					// The column holds a 32-bit ARGB value, the same form that Save and Export
					// write with ToArgb.
					color = Color.FromArgb(dr.GetInt32(dr.GetOrdinal("color")));
					bold = dr.GetBoolean(dr.GetOrdinal("bold"));
					italic = dr.GetBoolean(dr.GetOrdinal("italic"));
					underline = dr.GetBoolean(dr.GetOrdinal("underline"));
					strikeout = dr.GetBoolean(dr.GetOrdinal("strikeout"));
					if (id != 0)
						success = true;
				}
				dr.Close();
			}
			catch(Exception e)
			{
				if (dr != null)
					dr.Close();
				System.Diagnostics.Trace.WriteLine("LoadFont Error: " + e.ToString());
			}
			return success;
		}
		
		public void Unload()
		{
			id = 0;
			style_name = "";
			font_name = "Arial";
			points = 10f;
			color = Color.Black;
			bold = false;
			italic = false;
			underline = false;
			strikeout = false;

			UnloadFont();
		}

		public bool Save(SqlConnection openConn)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_SaveFont";
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Connection = openConn;
			cmd.Parameters.Add(new SqlParameter("@id", System.Data.SqlDbType.Int));
			cmd.Parameters["@id"].Value = id;
			cmd.Parameters.Add(new SqlParameter("@style_name", System.Data.SqlDbType.NVarChar, 100));
			cmd.Parameters["@style_name"].Value = style_name;
			cmd.Parameters.Add(new SqlParameter("@font_name", System.Data.SqlDbType.NVarChar, 100));
			cmd.Parameters["@font_name"].Value = font_name;
			cmd.Parameters.Add(new SqlParameter("@points", System.Data.SqlDbType.Real));
			cmd.Parameters["@points"].Value = points;
			cmd.Parameters.Add(new SqlParameter("@color", System.Data.SqlDbType.Int));
			cmd.Parameters["@color"].Value = color.ToArgb();
			cmd.Parameters.Add(new SqlParameter("@bold", System.Data.SqlDbType.Bit));
			cmd.Parameters["@bold"].Value = bold;
			cmd.Parameters.Add(new SqlParameter("@italic", System.Data.SqlDbType.Bit));
			cmd.Parameters["@italic"].Value = italic;
			cmd.Parameters.Add(new SqlParameter("@underline", System.Data.SqlDbType.Bit));
			cmd.Parameters["@underline"].Value = underline;
			cmd.Parameters.Add(new SqlParameter("@strikeout", System.Data.SqlDbType.Bit));
			cmd.Parameters["@strikeout"].Value = strikeout;
			cmd.Parameters.Add(new SqlParameter("@result", System.Data.SqlDbType.Int, 4));
			cmd.Parameters["@result"].Direction = System.Data.ParameterDirection.Output;
			try
			{
				cmd.ExecuteNonQuery();
				// If the call throws, the id is left unchanged and false is returned.
				id = (int) cmd.Parameters["@result"].Value;
				return true;
			}
			catch(System.Exception)
			{
				return false;
			}
		}
		
		/// <summary>
		/// Lets derived classes set the id directly without a database round trip.
		/// </summary>
		protected int NewId
		{
			set
			{
				id = value;
			}
		}

		public int Id
		{
			get
			{
				return id;
			}
		}

		public string StyleName
		{
			get
			{
				return style_name;
			}
			set
			{
				// No UnloadFont here, because the name plays no part in building the Font or
				// brush.
				style_name = value;
			}
		}

		public string FontName
		{
			get
			{
				return font_name;
			}
			set
			{
				font_name = value;
				// Each visual setter drops the cached Font and brush, so the next Font access or
				// Draw rebuilds them.
				UnloadFont();
			}
		}

		public float Points
		{
			get
			{
				return points;
			}
			set
			{
				points = value;
				UnloadFont();
			}
		}

		public Color FontColor
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
				UnloadFont();
			}
		}

		public bool Bold
		{
			get
			{
				return bold;
			}
			set
			{
				bold = value;
				UnloadFont();
			}
		}

		public bool Italic
		{
			get
			{
				return italic;
			}
			set
			{
				italic = value;
				UnloadFont();
			}
		}

		public bool Underline
		{
			get
			{
				return underline;
			}
			set
			{
				underline = value;
				UnloadFont();
			}
		}

		public bool Strikeout
		{
			get
			{
				return strikeout;
			}
			set
			{
				strikeout = value;
				UnloadFont();
			}
		}

		public Font Font
		{
			get
			{
				return GetFont();
			}
		}

		private Font GetFont()
		{
			LoadFont();
			return font;
		}

		private void LoadFont()
		{
			if (font == null)
			{
				System.Drawing.FontStyle fontStyle;
				// Bold and italic pick the base style, then underline and strikeout are OR-ed on
				// as extra flags, so bold with underline gives Bold | Underline.
				if (bold && italic)
					fontStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
				else if (bold)
					fontStyle = System.Drawing.FontStyle.Bold;
				else if (italic)
					fontStyle = System.Drawing.FontStyle.Italic;
				else
					fontStyle = System.Drawing.FontStyle.Regular;
				if (underline)
					fontStyle |= System.Drawing.FontStyle.Underline;
				if (strikeout)
					fontStyle |= System.Drawing.FontStyle.Strikeout;

				brush = new System.Drawing.SolidBrush(color);
				font = new System.Drawing.Font(font_name, points, fontStyle);
			}
		}

		private void UnloadFont()
		{
			brush = null;
			font = null;
		}

		public void Draw(	Graphics g, 
							PointF pt, 
							string text, 
							StringFormat format)
		{
			// Empty text returns before any font is built; null text throws here.
			if (text.Length == 0)
				return;
			// Ensures the cached font and brush exist, since a setter may have cleared them.
			LoadFont();
			g.DrawString(text, font, brush, pt, format);
		}
				
		/// <summary>
		/// Writes an IF EXISTS … UPDATE … ELSE INSERT block keyed on style_name and ended by GO, so
		/// running it updates an existing style or inserts a new one. Strings go through
		/// SqlQuotify, flags become 1 or 0, and the colour is a signed ARGB integer; for example,
		/// Black is written as -16777216.
		/// </summary>
		public void Export(System.IO.StreamWriter sr)
		{
			string	sStyleName	= gh.SqlQuotify(style_name     );
			string	sFontName	= gh.SqlQuotify(font_name      );
			string	sPoints		= points.ToString();
			string	sColor		= color.ToArgb().ToString();
			string	sBold		= bold      ? "1" : "0";
			string	sItalic		= italic    ? "1" : "0";
			string	sUnderline	= underline ? "1" : "0";
			string	sStrikeout	= strikeout ? "1" : "0";

			sr.WriteLine("IF EXISTS (SELECT NULL FROM Graph_Fonts WHERE style_name = " + sStyleName + ")");
			sr.WriteLine("BEGIN");
			sr.Write	("\tUPDATE Graph_Fonts SET ");
			sr.Write	("font_name = "	+ sFontName);
			sr.Write	(", points = "	+ sPoints);
			sr.Write	(", color = "	+ sColor);
			sr.Write	(", bold = "	+ sBold);
			sr.Write	(", italic = "	+ sItalic);
			sr.Write	(", underline = "+ sUnderline);
			sr.Write	(", strikeout = "+ sStrikeout);
			sr.Write	(" WHERE style_name = " + sStyleName);
			sr.WriteLine("");
			sr.WriteLine("END");
			sr.WriteLine("ELSE");
			sr.WriteLine("BEGIN");
			sr.WriteLine("\tINSERT Graph_Fonts (style_name, font_name, points, color, bold, italic, underline, strikeout)");
			sr.Write	("\tSELECT ");
			sr.Write	(sStyleName + ", ");
			sr.Write	(sFontName  + ", ");
			sr.Write	(sPoints    + ", ");
			sr.Write	(sColor     + ", ");
			sr.Write	(sBold      + ", ");
			sr.Write	(sItalic    + ", ");
			sr.Write	(sUnderline + ", ");
			sr.Write	(sStrikeout);
			sr.WriteLine("");
			sr.WriteLine("END");
			sr.WriteLine("GO");
			sr.WriteLine("");
		}
	}
}
