/*
 * Holds a font-styled, language-tagged text item stored in the Graph text tables, owned either by
 * a graph or by a slice. Its text_template is expanded by Parser with GraphData values into the
 * TextElement collection. SetExtent then stacks and measures those elements, and Render draws them
 * unless the line is marked for delete. Save validates, then either deletes the row or writes it
 * in two stages: Save1 links it to its container and obtains the id, and Save2 writes the text row
 * under that id. Export writes an equivalent SQL script that inserts only when no matching line
 * exists.
 */
namespace LorviVio
{
	using System;
	using System.Drawing;
	using System.Data;
	using System.Data.SqlClient;
	using System.IO;
	using System.Diagnostics;
	using GenericHelpers;



	public class TextLine: GraphObject
	{ // for use by Slice class to provide pretext, postext, and details
		private int id;
		private string description;
		private int Language_ID;
		private int fid;
		private FontStyle font;
		private string text_template;
		/// <summary>
		/// Output of text_template, rebuilt by Unfill (raw template) and Fill (parsed template).
		/// </summary>
		private TextElements text;
		/// <summary>
		/// Selects the slice or graph stored procedure and parameter, and forces x0/y0 to 0 when
		/// saving or exporting.
		/// </summary>
		private bool slice_owned;
		private bool markedForDelete;

		public TextLine (int Language_ID_, bool OwnerIsSlice)
		{
			// Must exist before Unload, which clears it.
			text = new TextElements (this);
			Unload ();
			Language_ID = Language_ID_;
			slice_owned = OwnerIsSlice;
			hauto = Halign.center;
			vauto = Valign.middle;
		}


		/// <summary>
		/// fid is taken from fs, and Unfill leaves one element holding the raw label so the line
		/// can render before any Fill.
		/// </summary>
		public TextLine (int Language_ID_, Point origin_, FontStyle fs, string label, bool OwnerIsSlice)
		{
			text = new TextElements (this);
			Unload ();
			Language_ID = Language_ID_;
			slice_owned = OwnerIsSlice;
			Origin = origin_;
			hauto = Halign.center;
			vauto = Valign.middle;
			font = fs;
			fid = font.Id;
			text_template = label;
			Unfill ();
		}


		/// <summary>
		/// With AsNew the id stays 0, so Save1 sends 0 and a new row id comes back. Elements are
		/// cloned and reattached to this line.
		/// </summary>
		public TextLine (TextLine tl, bool AsNew)
		{
			CloneFrom(tl);
			this.text = tl.text.Clone (this);
			if (!AsNew)
				this.id = tl.id;
			this.description = tl.description;
			this.Language_ID = tl.Language_ID;
			this.fid = tl.fid;
			this.font = tl.font;
			this.text_template = tl.text_template;
			this.slice_owned = tl.slice_owned;
			this.markedForDelete = tl.markedForDelete;
		}


		/// <summary>
		/// fid becomes 0 here, so Vet fails until a FontStyle is assigned or loaded.
		/// </summary>
		public void Unload ()
		{
			id = 0;
			description = "";
			fid = 0;
			font = new FontStyle ();
			text_template = "";
			text.Clear ();
			markedForDelete = false;
			origin = new Point (0, 0);
			extent = new RectangleF (0, 0, 0, 0);
			halign = Halign.auto;
			valign = Valign.auto;
		}


		/// <summary>
		/// align and valign are read as bytes, and a missing column throws instead of returning
		/// false. Unfill shows the raw template until Fill runs.
		/// </summary>
		public bool LoadText (SqlDataReader dr)
		{
			id = dr.GetInt32 (dr.GetOrdinal ("tid"));
			description = dr.GetString (dr.GetOrdinal ("description"));
			Language_ID = dr.GetInt32 (dr.GetOrdinal ("Language_ID"));
			fid = dr.GetInt32 (dr.GetOrdinal ("fid"));
			origin = new Point (dr.GetInt32 (dr.GetOrdinal ("x0")), dr.GetInt32 (dr.GetOrdinal ("y0")));
			halign = ToHalign (dr.GetByte (dr.GetOrdinal ("align")));
			valign = ToValign (dr.GetByte (dr.GetOrdinal ("valign")));
			text_template = dr.GetString (dr.GetOrdinal ("text"));
			Unfill ();
			return true;
		}


		public override string ToString ()
		{
			return (0 == text_template.Length) ? "[empty]" : text_template;
		}



		public override void SetExtent (Graphics g)
		{
			const float leading = 0.05F; // 5% between lines
			float top = 0F;
			float xlen = 0.0F;
			float ylen = 0.0F; 
			Font f = font.Font;

			// Each element is placed at origin.Y + top, where top adds the previous heights plus a
			// 5% gap. With two 20px elements, the first sits at 0 and the second at 21, giving a
			// height of 41. The width is that of the widest element.
			foreach (TextElement te in text)
			{
				top += ylen;
				te.Realign (g, new Point(origin.X, origin.Y + (int)Math.Round(top)), halign, valign);
				if (xlen < te.Extent.Width)
					xlen = te.Extent.Width;
				// The gap is added only before the next element, so no gap trails the last one.
				ylen = te.Height * leading;
				top += te.Height;
			}

			extent.Width = xlen;
			extent.Height = top;
			// This calls the base OnRealign, not this override, so the elements just placed are
			// not moved again.
			base.OnRealign ();
		}


		/// <summary>
		/// Repositions using existing element heights without a Graphics, stepping by height*1.05
		/// rounded; a 20px element advances 21.
		/// </summary>
		public override void OnRealign ()
		{
			base.OnRealign ();
			Point pt = origin;
			float spacing;
			
			foreach (TextElement te in text)
			{
				te.Realign (pt, halign, valign);
				spacing = te.Height * (float)(1.0 + .05);
				pt.Y += (int)Math.Round(spacing);
			}
		}


		/// <summary>
		/// Skips the lookup for a line with no saved id or no font id.
		/// </summary>
		public bool LoadFont (SqlConnection openConn)
		{
			if (0 == this.id || 0 == fid)
				return false;
			font = Graph.Fonts.GetFont (openConn, fid);
			return true;
		}


		/// <summary>
		/// Vet runs first, so an invalid line is neither deleted nor saved. Save2 runs only if
		/// Save1 succeeded, because it needs the id Save1 sets.
		/// </summary>
		public bool Save (SqlConnection openConn, int id_)
		{
			if (!Vet ()) return false;

			if (markedForDelete)
			{
				Delete (openConn);
				Unload ();
				return true;
			}
			else
				return Save1 (openConn, id_) && Save2 (openConn);
		}


		private bool Save1 (SqlConnection openConn, int id_)
		{	//stage one save: add/update to Graph_Text
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = slice_owned ? "spGraph_SaveSliceText" : "spGraph_SaveGraphText";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = openConn;

			SqlParameter p = cmd.Parameters.Add(new SqlParameter("@id", SqlDbType.Int, 4));
			p.Value = this.id; // new id will be assigned

			p = cmd.Parameters.Add(new SqlParameter(slice_owned ? "@sid" : "@gid", SqlDbType.Int, 4));
			p.Value = id_;  // id of container

			p = cmd.Parameters.Add(new SqlParameter("@description", SqlDbType.NVarChar));
			p.Value = this.Description;
			
			p = cmd.Parameters.Add(new SqlParameter("@result", SqlDbType.Int, 4));
			p.Direction = ParameterDirection.Output;
			p.Value = this.Id;
			
			try
			{
				cmd.ExecuteNonQuery ();
				int retval = (int)p.Value;
				if (0 != retval)
					NewId = retval;
				return 0 != retval;
			}
			catch (Exception)
			{
			}
			return false;
		}


		private bool Save2 (SqlConnection openConn)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_SaveText";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = openConn;

			SqlParameter p = cmd.Parameters.Add(new SqlParameter("@tid", SqlDbType.Int, 4));
			p.Value = this.id;

			p = cmd.Parameters.Add(new SqlParameter ("@Language_ID", SqlDbType.Int, 4));
			p.Value = this.Language_ID;

			p = cmd.Parameters.Add(new SqlParameter("@fid", SqlDbType.Int, 4));
			p.Value = this.fid;

			p = cmd.Parameters.Add(new SqlParameter("@x0", SqlDbType.Int, 4));
			p.Value = slice_owned ? 0 : X0;

			p = cmd.Parameters.Add(new SqlParameter("@y0", SqlDbType.Int, 4));
			p.Value = slice_owned ? 0 : Y0;

			p = cmd.Parameters.Add(new SqlParameter("@align", SqlDbType.Int, 4));
			p.Value = (int)HorizAlign;

			p = cmd.Parameters.Add(new SqlParameter("@valign", SqlDbType.Int, 4));
			p.Value = (int)VertAlign;
			
			p = cmd.Parameters.Add(new SqlParameter("@text", SqlDbType.NVarChar));
			p.Value = this.text_template;

			try
			{
				cmd.ExecuteNonQuery ();
				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}


		/// <summary>
		/// Does nothing for an unsaved line or one not marked, and any exception is swallowed.
		/// </summary>
		private void Delete (SqlConnection openConn)
		{
			if (0 == this.Id || false == markedForDelete)
				return;

			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_DeleteTextById";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = openConn;

			SqlParameter p = cmd.Parameters.Add(new SqlParameter("@id", SqlDbType.Int, 4));
			p.Value = this.Id;
			
			try
			{
				cmd.ExecuteNonQuery ();
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Stops at the first failure, logs the reason to Trace, and returns false.
		/// </summary>
		public bool Vet ()
		{
			if (0 == Language_ID)
				return VetError ("Language ID is 0.");
			if (0 == fid)
				return VetError ("FontStyle ID is 0.");
			return true;
		}


		private bool VetError (string reason)
		{
			Trace.WriteLine ("TextLine Validation Error: " + reason);
			return false;
		}


		public void Fill (Graphics g, GraphData nvps)
		{
			Fill (g, nvps, 0, 0);
		}


		/// <summary>
		/// val and total reach Parser as V1 and V2. An empty template leaves the elements
		/// untouched; otherwise SetExtent re-stacks whatever the collection holds after parsing.
		/// </summary>
		public void Fill (Graphics g, GraphData nvps, int val, int total)
		{
			if (text_template.Length > 0)
			{
				Parser p = new Parser (nvps, text);
				p.V1 = val;
				p.V2 = total;
				p.Parse (this.text_template);
				SetExtent (g);
			}
		}


		/// <summary>
		/// A single unmeasured element positioned by Preset.
		/// </summary>
		public void Unfill ()
		{
			text.Clear ();
			int i = text.Add (text_template);
			text[i].Preset (origin, halign, valign);
		}


		public override void Render (Graphics g)
		{
			if (!markedForDelete)
				foreach (TextElement te in text)
					te.Render (g);
		}


		/// <summary>
		/// Slice variant: the script skips the insert if that graph's slice at this ordinal already
		/// has any text line.
		/// </summary>
		public void Export (StreamWriter sr, string GraphName, int ordinal)
		{
			string sGraphName = gh.SqlQuotify (GraphName);
			string condition =
				"IF NOT EXISTS (SELECT NULL FROM Graph_TextLines gtls JOIN Graph_Slices gs on gs.sid = gtls.sid JOIN Graph_Graphs gg on gg.gid = gs.gid JOIN Graph_TextLine gtl ON gtl.tid = gtls.tid WHERE gg.[name] = " +  sGraphName + " AND gs.Ordinal = " + ordinal + ")";
			string fromclause = "Graph_Slices gs JOIN Graph_Graphs gg on gg.gid = gs.gid WHERE [name] = " + sGraphName + " AND gs.ordinal = " + ordinal;
			Export (sr, condition, fromclause);
		}


		/// <summary>
		/// Graph variant: the script skips the insert if the graph already has a line with the same
		/// text.
		/// </summary>
		public void Export (StreamWriter sr, string GraphName)
		{
			string sGraphName = gh.SqlQuotify (GraphName);
			string condition =
				"IF NOT EXISTS (SELECT NULL FROM Graph_TextLines gtls JOIN Graph_Graphs gg on gg.gid = gtls.gid JOIN Graph_TextLine gtl on gtl.tid = gtls.tid WHERE gg.[name] = " +  sGraphName + " AND gtl.[text] = " + gh.SqlQuotify (this.text_template) + ")";
			string fromclause = "Graph_Graphs WHERE [name] = " + sGraphName;
			Export (sr, condition, fromclause);
		}
		

		private void Export (StreamWriter sr, string condition, string fromclause)
		{	//Graph_TextLines
			string pidgid = slice_owned ? "NULL" : "gid";
			string psid = slice_owned ? "gs.sid" : "NULL";
			string x0_ = slice_owned ? "0" : X0.ToString ();
			string y0_ = slice_owned ? "0" : Y0.ToString ();

			sr.WriteLine ("-- Graph_TextLines");
			sr.WriteLine ("");
			sr.WriteLine (condition);
			sr.WriteLine ("BEGIN");

			sr.WriteLine ("INSERT Graph_TextLines (gid, sid, [description])");
			sr.Write ("SELECT " + pidgid + ", ");
			sr.Write (psid + ", ");
			sr.Write (gh.SqlQuotify (this.Description) + " ");
			sr.Write (" FROM " + fromclause);
			sr.WriteLine ("");
			sr.WriteLine ("");

			sr.WriteLine ("INSERT Graph_TextLine (tid, Language_ID, fid, x0, y0, align, valign, [text])");
			sr.Write ("SELECT @@IDENTITY, ");
			sr.Write (this.Language_ID + ", ");
			sr.Write ("fid , ");
			sr.Write (x0_ + ", ");
			sr.Write (y0_ + ", ");
			sr.Write (((int)HorizAlign).ToString () + ", ");
			sr.Write (((int)VertAlign).ToString () + ", ");
			sr.Write (gh.SqlQuotify (TextTemplate) + " ");
			sr.Write ("FROM Graph_Fonts WHERE style_name = " + gh.SqlQuotify (this.FontStyle.StyleName));
			sr.WriteLine ("");
			sr.WriteLine ("END");
			sr.WriteLine ("GO");
			sr.WriteLine ("");
		}



		/// <summary>
		/// Set only by Save1 after the database assigns an id.
		/// </summary>
		protected int NewId
		{
			set { this.id = value; }
		}

		public int Id
		{
			get { return this.id; }
		}

		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		public FontStyle FontStyle
		{
			get { return this.font; }
			// Keeps fid in step with the assigned font.
			set { this.font = value; fid = this.font.Id; }
		}

		public string TextTemplate
		{
			get { return this.text_template; }
			set { this.text_template = value; }
		}

		public TextElements Text
		{
			get { return text; }
		}

		public bool MarkForDelete
		{
			get { return this.markedForDelete; }
			set { markedForDelete = value; }
		}
	}
}
