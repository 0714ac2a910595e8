/*
 * A typed CollectionBase list of FontStyle objects, with linear lookups by id or style name that
 * return the first match or null. Add does not check for duplicates. The database overload returns
 * 0 when loading fails and otherwise the loaded id, tracing a message if that id differs from the
 * one requested.
 */
using System.Drawing;
using System.Collections;
using System.Data.SqlClient;

namespace LorviVio
{
	public class FontStyles : System.Collections.CollectionBase 
	{
		public int Add(FontStyle cobj) 
		{
			return List.Add(cobj);
		}

		public int Add(SqlConnection openConn, int fid)
		{
			FontStyle f = new FontStyle();
			if (!f.Load(openConn, fid))
				return 0;
			int result = f.Id;
			Add(f);
			System.Diagnostics.Trace.WriteLineIf(result != fid, 
				"Attempt to load FontStyle fid of " + fid + " resulted in a fid of " + result + ".");
			return result;
		}

		public void Remove(int index) 
		{
			List.RemoveAt(index);
		}

		public void Export(System.IO.StreamWriter sr)
		{
			foreach (FontStyle fs in this)
				fs.Export(sr);
		}

		public FontStyle GetFontStyleById(int id)
		{
			foreach (FontStyle font in this)
				if (font.Id == id)
					return font;
			return null;
		}

		public FontStyle this[int index] 
		{
			get 
			{
				return (FontStyle) List[index];
			}
			set 
			{
				List[index] = value;
			}
		}

		public FontStyle this[string StyleName]
		{
			get
			{
				// String == is ordinal and case-sensitive, so the style name must match exactly.
				foreach (FontStyle font in this)
					if (font.StyleName == StyleName)
						return font;
				return null;
			}
		}
	}
}
