/*
 * Keeps a graph's text lines and applies load, save, fill, unfill, render and export to each one
 * in order. Saving also removes lines flagged MarkForDelete, once every line has been written.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using GenericHelpers;

namespace LorviVio {
	public class TextLines : CollectionBase {
		public int Add(TextLine cobj) {
			return this.List.Add(cobj);
		}
		public void Remove(int index) {
			this.List.RemoveAt(index);
		}
		/// <summary>
		/// Removes only the first entry that is this same object; other objects stay even if they
		/// look equal, and a null argument does nothing.
		/// </summary>
		public void Remove(TextLine tl) {
			if (tl == null)
				return;
			for(int n=0, len=this.Count; n<len; n++) {
				TextLine t = this[n];
				if (Object.ReferenceEquals(t, tl)) {
					this.Remove(n);
					return;
				}
			}
		}
		public TextLines Clone() {
			TextLines tl = new TextLines();
			TextLine t, t2;
			foreach(object o in this) {
				t = (TextLine)o;
				t2 = new TextLine(t, false);
				tl.Add(t2);
			}
			return tl;
		}
		public bool Load(SqlConnection openConn, int gid, int LanguageID) {
			bool rc = true;
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_GetTextLinesByGraphId";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = openConn;
			cmd.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
			cmd.Parameters["@id"].Value = gid;
			cmd.Parameters.Add(new SqlParameter("@LCID", SqlDbType.NVarChar, 50));
			cmd.Parameters["@LCID"].Value = LanguageID;
			SqlDataReader reader = cmd.ExecuteReader();
			while(reader.Read()) {
				TextLine t = new TextLine(LanguageID, false);
				if (! t.LoadText(reader)) {
					rc = false;
					break;
				}
				this.Add(t);
			}
			reader.Close();
			// Fonts are loaded only after the reader is closed and only when every row loaded. The
			// first font that fails stops the rest.
			if (rc) {
				TextLine tl;
				foreach(object o in this) {
					tl = (TextLine)o;
					if (! tl.LoadFont(openConn)) {
							rc = false;
							break;
					}
				}
			}
			return rc;
		}
		public bool Save(SqlConnection openConn, int gid) {
			if (gid == 0) 
				return false;
			foreach(TextLine t in this) {
						// MarkForDelete is read before Save and restored after it, so Cull checks
						// the flag the line had before it was saved.
						bool md = t.MarkForDelete;
						if (! t.Save(openConn, gid)) {
								return false;
						}
						t.MarkForDelete = md;
			}
			// Cull removes one flagged line per call and returns true, so looping until it returns
			// false clears them all while each scan starts fresh after indices shift. A failed
			// save returns earlier and leaves flagged lines in place.
			while(this.Cull())
				;
			return true;
		}
		private bool Cull() {
			for(int i=0, len=this.Count; i<len; i++) {
				if (this[i].MarkForDelete) {
					this.Remove(i);
					return true;
				}
			}
			return false;
		}
		public void Fill(System.Drawing.Graphics g, GraphData gd) {
			foreach(TextLine t in this) {
				t.Fill(g, gd);
			}
		}
		public void Unfill() {
			foreach(TextLine t in this) {
				t.Unfill();
			}
		}
		public void Render(System.Drawing.Graphics g) {
			foreach(TextLine t in this) {
				t.Render(g);
			}
		}
		public void Export(StreamWriter sr, string GraphName) {
			foreach(TextLine t in this) {
				t.Export(sr, GraphName);
			}
		}
		public TextLine this[int index] {
			get { return (TextLine)this.List[index]; }
			set { this.List[index] = value; }
		}
	}
}
