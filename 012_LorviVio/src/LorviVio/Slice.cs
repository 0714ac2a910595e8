/*
 * Models one pie slice: its datum value, color, explode offset, angles and label, and draws it in
 * layers for flat or 3D pies. Values flow from the datum into val through Unload, PreFill or
 * Unfill. Fill then formats the label against the parent Pie's total, and the Render methods are
 * called by the Slices collection in a fixed back-to-front order. A slice is saved through stored
 * procedures, its own row before its text, and can also write itself out as a T-SQL script.
 * SliceNodePair and SliceNode hold the two cut edges of a slice as wall polygons that share
 * shading brushes.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using GenericHelpers;

namespace LorviVio {
	public partial class Slice : GraphObject {
		/// <summary>
		/// Database key; it stays zero until SaveSlice receives a non-zero id from the stored
		/// procedure, and it is also the key under which the label text is saved and loaded.
		/// </summary>
		private int id;
		private Pie parent;
		/// <summary>
		/// One-based position given at load; Unfill uses it as the ident to find the datum in the
		/// parent's Items, and the export script matches rows by it.
		/// </summary>
		private int ordinal;
		private TextLine text;
		private int explode;
		private Color color;
		private GraphDatum datum;
		/// <summary>
		/// Working copy of the datum's value; zero or less stops the top, the 3D parts and the
		/// label from being drawn.
		/// </summary>
		private int val;
		private Point origin_offset;
		private Rectangle reference_rect;
		private double start_angle;
		private double sweep_angle;
		private Point centroid;
		private int topAngle;
		private bool leftCardinality;
		private bool rightCardinality;
		private SliceNodePair nodes;
		private int lineTerminus;
		/// <summary>
		/// Shading level passed with the slice color when building brushes for the bottom face and
		/// side walls.
		/// </summary>
		private readonly int dark = 75;
		private readonly int darker = 50;
		public Slice(Pie parent_, int ordinal_) : base() {
			this.parent = parent_;
			this.HorizAlign = Halign.center;
			this.VertAlign = Valign.middle;
			// Unload resets ordinal to zero, so the ordinal can only be assigned after it.
			this.Unload();
			this.ordinal = ordinal_;
		}
		public Slice(Pie parent_, int ordinal_,
			GraphDatum datum_, Color color_,
			FontStyle fs, string str) : base() {
			this.parent = parent_;
			this.HorizAlign = Halign.center;
			this.VertAlign = Valign.middle;
			this.datum = datum_;
			// The datum is set before Unload so Unload can copy its value into val. Color and text
			// settings come after it because Unload replaces the text line and resets the color.
			this.Unload();
			this.ordinal = ordinal_;
			this.color = color_;
			this.text.FontStyle = fs;
			this.text.TextTemplate = str;
		}
		public override string ToString() {
			return this.datum.Name;
		}
		public void Unload() {
			this.id = 0;
			this.ordinal = 0;
			this.text = new TextLine(1033, true);
			this.text.HorizAlign = Halign.auto;
			this.text.VertAlign = Valign.auto;
			this.explode = 0;
			this.color = Color.LightGray;
			this.start_angle = 0;
			this.sweep_angle = 0;
			this.topAngle = 0;
			if (this.datum != null) {
				this.datum.Unfill();
				this.val = this.datum.nValue;
			} else {
				this.val = 0;
			}
			this.extent = new Rectangle(0,0,0,0);
		}
		/// <summary>
		/// The slice row is saved first because the text is stored under this.id, which SaveSlice
		/// may have just set. If the slice save fails, the text is not attempted.
		/// </summary>
		public bool Save(SqlConnection openConn, int gid) {
			if (! this.SaveSlice(openConn, gid))
				return false;
			return this.text.Save(openConn, this.id);
		}
		private bool SaveSlice(SqlConnection openConn, int gid) {
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_SaveSlice";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = openConn;
			SqlParameter p;
			p = cmd.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
			p.Value = this.id;
			p = cmd.Parameters.Add(new SqlParameter("@gid", SqlDbType.Int));
			p.Value = gid;
			p = cmd.Parameters.Add(new SqlParameter("@ordinal", SqlDbType.Int));
			// @ordinal carries the datum's Ident, not this.ordinal.
			p.Value = this.datum.Ident;
			p = cmd.Parameters.Add(new SqlParameter("@explode", SqlDbType.Int));
			p.Value = this.explode;
			p = cmd.Parameters.Add(new SqlParameter("@color", SqlDbType.Int));
			p.Value = this.color.ToArgb();
			p = cmd.Parameters.Add(new SqlParameter("@result", SqlDbType.Int));
			p.Direction = ParameterDirection.Output;
			try {
				cmd.ExecuteNonQuery();
				// A non-zero output is taken as the row id and as success. A zero result, or any
				// exception from the call, makes the method return false and leaves the id
				// unchanged.
				int result = (int)p.Value;
				if (result != 0) {
					this.NewId = result;
				}
				return (result != 0);
			} catch (Exception) {
			}
			return false;
		}
		/// <summary>
		/// Only the first returned row is used. No row at all counts as success and keeps the
		/// default label.
		/// </summary>
		public bool LoadText(SqlConnection conn) {
			bool rc = false;
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_GetTextLinesBySliceId";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Connection = conn;
			cmd.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
			cmd.Parameters["@id"].Value = this.id;
			cmd.Parameters.Add(new SqlParameter("@LCID", SqlDbType.NVarChar, 50));
			cmd.Parameters["@LCID"].Value = this.parent.LanguageID;
			SqlDataReader reader = cmd.ExecuteReader();
			if (reader.Read()) {
				rc = this.text.LoadText(reader);
			} else {
				reader.Close();
				return true;
			}
			// The reader is closed before LoadFont is given the same connection, since a
			// SqlConnection cannot run another command while one of its readers is open unless
			// multiple active result sets are enabled.
			reader.Close();
			if (! rc)
				return false;
			return this.text.LoadFont(conn);
		}
		public void PreFill() {
			// Refreshes val from the datum, which must already be set.
			this.val = this.datum.nValue;
		}
		public void Fill(Graphics g) {
			// The label is filled from the parent's items, this slice's value and the parent's
			// total.
			this.text.Fill(g, this.parent.Items,
				this.val,
				this.parent.Total);
		}
		public bool LeftOfCenter() {
			// Compares the centroid, which is assigned from outside through Centroid, with the pie
			// origin; a centroid exactly at the center counts as right of center.
			return (this.centroid.X < this.parent.Origin.X);
		}
		public void FillText(Point origin,
				int     lineterminus) {
			this.text.Origin = origin;
			// lineTerminus is the X coordinate where RenderText ends the horizontal leader line.
			this.lineTerminus = lineterminus;
		}
		public void ReExplode() {
			// Rebuilds the slice shape from the stored angles, so a change to Explode takes effect
			// without running the whole layout again.
			this.FillSlice(this.start_angle, this.sweep_angle);
		}
		public void Unfill() {
			// Looks the datum up again in the parent's items by ordinal. When no item has that
			// ident, the datum becomes null and the value zero.
			this.datum = this.parent.Items.GetByIdent(this.ordinal);
						if (this.datum == null) {
				this.val = 0;
			} else {
				this.datum.Unfill();
				this.val = this.datum.nValue;
			}
			this.text.Unfill();
		}
		public void RenderBottom(Graphics g) {
			if (this.Is3d) {
				SolidBrush brush = new SolidBrush(
					gh.Intensity( this.SliceColor, this.dark));
				Rectangle r = this.reference_rect;
				// The bottom face is the top shape moved down by the pie depth and drawn with the
				// same angles.
				r.Y += this.parent.Depth;
				g.FillPie(brush, r, (float)this.start_angle, (float)this.sweep_angle);
			}
		}
		/// <summary>
		/// Fills a rectangle Depth high and XRadius wide, from the reference rectangle's left edge
		/// when leftCardinality is set and from the origin rightward when rightCardinality is set.
		/// </summary>
		public void RenderCardinalities(Graphics g) {
			if (this.Is3d) {
				SolidBrush brush = new SolidBrush(
					gh.Intensity( this.SliceColor, this.dark));
				
				if (this.leftCardinality) {
					g.FillRectangle(
						brush,
						this.reference_rect.Left, this.origin.Y,
						this.Parent.XRadius, this.Parent.Depth);
				}
				if (this.rightCardinality) {
					g.FillRectangle(
						brush,
						this.origin.X, this.origin.Y,
						this.Parent.XRadius, this.Parent.Depth);
				}
			}
		}
		public override void Render(Graphics g) {
			// Zero or negative values draw nothing, so empty slices leave no sliver.
			if (this.val > 0) {
				SolidBrush brush = new SolidBrush(this.SliceColor);
				g.FillPie(brush,
					this.reference_rect,
					(float)this.start_angle, (float)this.sweep_angle);
			}
		}
		public void RenderText(Graphics g) {
			if (this.val <= 0)
				return;
			if (this.text.Text.Count <= 0)
				return;
			Pen p = new Pen(Color.Black, 0.0f);
			// The leader line runs from the centroid vertically to the label's row at m, then
			// horizontally to lineTerminus at n.
			Point m = new Point(this.centroid.X, this.text.Origin.Y);
			Point n = new Point(this.lineTerminus, this.text.Origin.Y);
			g.DrawLine(p, this.centroid, m);
			g.DrawLine(p, m, n);
			this.text.Render(g);
		}
		public void Export(StreamWriter sr) {
			this.ExportSlice(sr);
			this.text.Export(sr, this.parent.Parent.Name, this.ordinal);
		}
		/// <summary>
		/// The IF NOT EXISTS guard lets the script run more than once: the insert only happens when
		/// no slice with this ordinal exists for the graph of that name. gid is looked up by graph
		/// name, not written as a number.
		/// </summary>
		private void ExportSlice(StreamWriter sr) {
			string graphName = gh.SqlQuotify(this.parent.Parent.Name);
			sr.WriteLine("-- Graph_Slices");
			sr.WriteLine("");
			sr.WriteLine("IF NOT EXISTS (SELECT NULL FROM Graph_Slices gs JOIN Graph_Graphs gg on gg.gid = gs.gid WHERE gg.[name] = " +graphName + " AND gs.ordinal = " + this.ordinal + ")");
			sr.WriteLine("BEGIN");
			sr.WriteLine("INSERT Graph_Slices (gid, ordinal, explode, color)");
			sr.Write("SELECT gid, ");
			sr.Write(this.ordinal.ToString() + ", ");
			sr.Write(this.Explode.ToString() + ", ");
			sr.Write(this.SliceColor.ToArgb().ToString() + " ");
			sr.Write("FROM Graph_Graphs WHERE [name] = " + graphName);
			sr.WriteLine("");
			sr.WriteLine("END");
			sr.WriteLine("GO");
			sr.WriteLine("");
		}
		protected int NewId {
			set { this.id = value; }
		}
		protected Pie NewParent {
			set { this.parent = value; }
		}
		/////////////////////////////////////////////////////////////////////////
		public int Id {
			get { return this.id; }
		}
		public Pie Parent {
			get { return this.parent; }
		}
		public TextLine TextInfo {
			get { return this.text; }
			set { this.text = value; }
		}
		public Color SliceColor {
			get { return this.color; }
			set {
					this.color = value;
			}
		}
		public int Explode {
			get { return this.explode; }
			// Setting Explode immediately rebuilds the slice shape through ReExplode.
			set { this.explode = value; this.ReExplode(); }
		}
		public GraphDatum Datum {
			get { return this.datum; } 
			set { this.datum = value; }
		}
		public int TestValue {
			get { return this.datum.nTestData; }
			set { this.datum.nTestData = value; }
		}
		public int Value {
			get { return this.val; }
			// The new value is also written to the datum, so a datum must be attached.
			set { this.val = value; this.datum.nValue = value; }
		}
		public Point Centroid {
			get { return this.centroid; }
			set { this.centroid = value; }
		}
		public int TopAngle {
			get {
				return this.topAngle;
			}
		}
		public SliceNodePair SliceNodePair {
			get { return this.nodes; }	
		}
		public bool Is3d {
			// 3D parts are drawn only for a positive value on a pie with positive depth; for
			// example, a depth of 0 keeps every slice flat.
			get { return (this.val > 0) && (this.parent.Depth > 0); }
		}
	}
	/// <summary>
	/// Groups the two edge nodes of one slice with the two brushes their walls are painted with.
	/// Each node's Parent points back here so SliceNode.Render can reach the brushes.
	/// </summary>
	public class SliceNodePair {
		private SolidBrush brushDark;
		private SolidBrush brushDarker;
		private SliceNode a;
		private SliceNode b;
		public SliceNodePair(SliceNode a_, SliceNode b_,
				Color color, int dark, int darker) {
			this.brushDark = new SolidBrush(
				gh.Intensity( color, dark));
			this.brushDarker = new SolidBrush(
				gh.Intensity( color, darker));
			this.a = a_;
			this.b = b_;
			this.a.Parent = this;
			this.b.Parent = this;
		}
		/// <summary>
		/// The copy shares the brush objects but gives each node its own copy, pointed at the new
		/// pair.
		/// </summary>
		public SliceNodePair(SliceNodePair s) {
			this.brushDark = s.brushDark;
			this.brushDarker = s.brushDarker;
			a = new SliceNode(s.a);
			b = new SliceNode(s.b);
			a.Parent = this;
			b.Parent = this;
		}
		public SliceNode A {
			get { return this.a; }
		}
		public SliceNode B {
			get { return this.b; }
		}
		public Brush DarkBrush {
			get { return this.brushDark; }
		}
		public Brush DarkerBrush {
			get { return this.brushDarker; }
		}
	}
	public class SliceNodes : CollectionBase {
		public int Add(SliceNode cobj) {
			return this.List.Add(cobj);
		}
		public void Insert(int index, SliceNode cobj) {
			this.List.Insert(index, cobj);
		}
		public SliceNode this[int index] {
			get { return (SliceNode)this.List[index]; }
			set { this.List[index] = value; }
		}
	}
	/// <summary>
	/// One straight edge of a slice, drawn as a wall: slab is the four-sided polygon from origin to
	/// endpoint, extended down by depth.
	/// </summary>
	public class SliceNode {
		private SliceNodePair parent;
		private PointF origin;
		private PointF endpoint;
		private double degrees;
		private Quadrant quadrant;
		private float depth;
		private bool exposed;
		private bool ccw;
		private PointF[] slab;
		public SliceNode(SliceNode n) {
			this.parent = n.parent;
			this.origin = n.origin;
			this.endpoint = n.endpoint;
			this.degrees = n.degrees;
			this.quadrant = n.quadrant;
			this.depth = n.depth;
			this.exposed = n.exposed;
			this.ccw = n.ccw;
			// The slab array is cloned so the copy's polygon does not share points with the
			// source.
			this.slab = (PointF[])n.slab.Clone();
		}
		public SliceNode(PointF origin_, PointF endpoint_, double degrees_, float depth_, bool ccw_) {
			this.origin = origin_;
			this.endpoint = endpoint_;
			this.degrees = degrees_;
			this.quadrant = gh.DegreesToQuadrant(degrees_);
			this.depth = depth_;
			this.ccw = ccw_;
			// A cut face looks toward the viewer when it is the ccw edge on the left half or the
			// other edge on the right half.
			this.exposed = ((this.quadrant == Quadrant.II || this.quadrant == Quadrant.III) == ccw_);
			// Vertices run origin, endpoint, endpoint lowered by depth, then origin lowered by
			// depth. For example, origin (0,0), endpoint (50,0) and depth 10 give (0,0), (50,0),
			// (50,10), (0,10).
			this.slab = new PointF[] { origin_, endpoint_,
				new PointF(endpoint_.X, endpoint_.Y + depth_), new PointF(origin_.X, origin_.Y + depth_) };
		}
		public void Render(Graphics g) {
			// Exposed faces get the darker brush and the others the dark one. Parent must be set
			// first, which both pair constructors do.
			g.FillPolygon(
				(this.exposed) ? this.parent.DarkerBrush : this.parent.DarkBrush,
				this.slab);
		}
		public SliceNodePair Parent {
			get { return this.parent; }
			set { this.parent = value; }
		}
		public PointF Origin {
			get { return this.origin; }
		}
		public PointF EndPoint {
			get { return this.endpoint; }
		}
		public double Degrees {
			get { return this.degrees; }
		}
		public Quadrant Quadrant {
			get { return this.quadrant; }
		}
		public float Depth {
			get { return this.depth; }
		}
		public bool IsExposed {
			get { return this.exposed; }
		}
		public bool IsCcwElement {
			get { return this.ccw; }
		}
		public PointF[] Slab {
			get { return this.slab; }
		}
	}
}
