/*
 * Caches FontStyle objects from the database, looking them up by id or style name in its
 * FontStyles collection and loading and adding one only on a miss. The GetFont overloads never
 * return null: when no style is found they return the one shared default_font instance, so any
 * change to it is seen by every such caller.
 */
using System.Data.SqlClient;

namespace LorviVio
{
	public class FontMgr
	{
		private FontStyles fonts = new FontStyles();
		private FontStyle default_font = new FontStyle();

		public FontMgr()
		{
		}

		public FontStyle GetFont(	SqlConnection openConn, 
									int id	)
		{
			FontStyle find = GetExistingFont(openConn, id);
			return (find != null) ? find : default_font;
		}

		public FontStyle GetFont(	SqlConnection openConn, 
									string style_name)
		{
			FontStyle find = GetExistingFont(openConn, style_name);
			return (find != null) ? find : default_font;
		}

		public FontStyle GetExistingFont(	SqlConnection openConn, 
											int id	)
		{
			FontStyle     find = Fonts.GetFontStyleById(id);

			if (find != null)
				return find;

			find = new FontStyle();

			if (find.Load(openConn, id))
			{
				Fonts.Add(find);
				return find;
			}

			// Failed loads are not remembered, so each later request for the same missing key
			// queries the database again.
			return null;
		}

		public FontStyle GetExistingFont(	SqlConnection openConn, 
											string style_name)
		{
			FontStyle find = Fonts[style_name];

			if (find != null)
				return find;

			find = new FontStyle();

			if (find.Load(openConn, style_name))
			{
				Fonts.Add(find);
				return find;
			}

			return null;
		}

		public void Export(System.IO.StreamWriter sr)
		{
			Fonts.Export(sr);
		}

		public FontStyles Fonts
		{
			get
			{
				return fonts;
			}
		}
	}
}
