/*
 * Holds a pie's slices and handles them as a group: loading them and their text from the database,
 * saving and exporting each in turn, and drawing all of them in layers. Fill collects the wall
 * nodes of every 3D slice into one list, with left-half edges in increasing angle followed by
 * right-half edges ordered through dd. Render paints bottoms, side walls, that node list, tops and
 * finally labels, so later layers cover earlier ones. Fill must run before Render, which goes
 * through the node list that Fill builds.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;

using GenericHelpers;

namespace LorviVio {
	public class Slices : CollectionBase {
		private SliceNodes slicenodes;
		public int Add(Slice cobj) {
			return this.List.Add(cobj);
		}
		public void    Insert(
			int index,Slice cobj) {
			this.List.Insert(index, cobj);
		}
		public void Remove(int index) {
			this.List.RemoveAt(index);
		}
		public Slices Clone() {
			Slices s = new Slices();
			Slice slice, slice2;
			foreach(object o in this) {
				slice = (Slice)o;
				slice2 = new Slice(slice);
				s.Add(slice2);
			}
			return s;
		}
		public bool Load(SqlConnection openConn, Pie parent, int gid) {
			bool rc = true;
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_GetSlicesByGraphId";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = openConn;
			cmd.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
			cmd.Parameters["@id"].Value = gid;
			int n = 0;
			SqlDataReader reader = cmd.ExecuteReader();
			while(reader.Read()) {
				// Ordinals are assigned 1, 2, 3 and so on in the order the procedure returns rows.
				// A row that fails to load stops the loop and makes the method return false;
				// slices already added are kept.
				Slice s = new Slice(parent, ++n);
				if (s.Load(reader)) {
					this.Add(s);
				} else {
					rc = false;
					break;
				}
			}
			reader.Close();
			return rc;
		}
		public bool LoadText(SqlConnection openConn) {
			Slice s;
			foreach(object o in this) {
				s = (Slice)o;
				if (! s.LoadText(openConn)) {
					return false;
				}
			}
			return true;
		}
		public void Fill() {
			this.slicenodes = FillLeftSlabs();
			SliceNodes right = FillRightSlabs();
			foreach(SliceNode n in right) {
				this.slicenodes.Add(n);
			}
		}
		// sort by incr angle
		private SliceNodes FillLeftSlabs() {
			SliceNodes left = new SliceNodes();
			foreach(Slice s in this) {
				if (! s.Is3d)
					continue;
				if ((s.SliceNodePair.A.Quadrant == Quadrant.II) ||
					(s.SliceNodePair.A.Quadrant == Quadrant.III))
					left.Add(s.SliceNodePair.A);
				if ((s.SliceNodePair.B.Quadrant == Quadrant.II) ||
					(s.SliceNodePair.B.Quadrant == Quadrant.III))
					left.Add(s.SliceNodePair.B);
			}
			// Insertion sort by Degrees: each node goes before the first ordered node with a
			// larger angle. On an equal angle, a ccw node goes after that node and any other node
			// goes before it.
			SliceNodes ordered = new SliceNodes();
			foreach(SliceNode a in left) {
				if (ordered.Count > 0) {
					int ins = 0;
					foreach(SliceNode b in ordered) {
						if (a.Degrees == b.Degrees) {
							if (! a.IsCcwElement) 
								break;
							++ins;
							break;
						} else if (a.Degrees < b.Degrees)
							break;
						else
							++ins;
					}
					ordered.Insert(ins, a);
				} else {
					ordered.Add(a);
				}
			}
			return ordered;
		}
		// sort by decr angle
		private SliceNodes FillRightSlabs() {
			SliceNodes right = new SliceNodes();
			foreach(Slice s in this) {
				if (! s.Is3d)
					continue;
				if ((s.SliceNodePair.A.Quadrant == Quadrant.I) ||
					(s.SliceNodePair.A.Quadrant == Quadrant.IV))
					right.Add(s.SliceNodePair.A);
				if ((s.SliceNodePair.B.Quadrant == Quadrant.I) ||
					(s.SliceNodePair.B.Quadrant == Quadrant.IV))
					right.Add(s.SliceNodePair.B);
			}
			// Same insertion as the left half but keyed by dd. On ties a ccw node goes before the
			// equal node and any other after it, the reverse of the left side.
			SliceNodes ordered = new SliceNodes();
			foreach(SliceNode a in right) {
				if (ordered.Count > 0) {
					double d_a = dd(a.Degrees, a.Quadrant);
					int ins = 0;
					foreach(SliceNode b in ordered) {
						double d_b = dd(b.Degrees, b.Quadrant);
						if (d_a == d_b) {
							if (a.IsCcwElement)
								break;
							++ins;
							break;
						} else if (d_a < d_b)
							break;
						else
							++ins;
					}
					ordered.Insert(ins, a);
				} else {
					ordered.Add(a);
				}
			}
			return ordered;
		}
		public bool Save(SqlConnection openConn, int gid) {
			// A zero graph id is refused. Otherwise the first slice that fails stops the save, and
			// later slices are not written.
			if (gid == 0) 
				return false;
			foreach(Slice s in this) {
				if (! s.Save(openConn, gid)) {
						return false;
				}
			}
			return true;
		}
		public void Export(StreamWriter sr) {
			foreach(Slice s in this) {
				s.Export(sr);
			}
		}
		public void Render(Graphics g, bool renderText) {
			foreach(Slice s in this) {
				s.RenderBottom(g);
			}
			foreach(Slice s in this) {
				s.RenderCardinalities(g);
			}
			// slicenodes is set only by Fill.
			foreach (SliceNode sn in slicenodes) {
				sn.Render(g);
			}
			foreach (Slice s in this) {
				s.Render(g);
			}
			if (renderText) {
				foreach (Slice s in this) {
					s.RenderText(g);
				}
			}
		}
		// CONVERT degrees AND quadrant INTO 'DD'
		private static double dd(double degrees, Quadrant quadrant) {
			if (quadrant == Quadrant.I)
				return 90.0 - degrees;
			else
				return 360.0 + (90.0 - degrees);
		}
		public Slice this[int index] {
			get { return (Slice)this.List[index]; }
			set { this.List[index] = value; }
		}
	}
}
