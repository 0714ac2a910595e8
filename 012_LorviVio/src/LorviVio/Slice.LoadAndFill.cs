using System;
using System.Data.SqlClient;
using System.Drawing;

using GenericHelpers;

namespace LorviVio {
	public partial class Slice : GraphObject {
		public Slice(Slice s) : base() {
			this.CloneFrom(s);
			this.id = s.id;
			this.parent = s.parent;
			this.ordinal = s.ordinal;
			this.text = new TextLine(s.text, false);
			this.explode = s.explode;
			this.color = s.color;
			this.datum = s.datum;
			this.val = s.val;
			this.origin_offset = s.origin_offset;
			this.reference_rect = s.reference_rect;
			this.start_angle = s.start_angle;
			this.sweep_angle = s.sweep_angle;
			this.centroid = s.centroid;
			this.topAngle = s.topAngle;
			this.leftCardinality = s.leftCardinality;
			this.rightCardinality = s.rightCardinality;
			this.nodes = (s.nodes == null) ? null : new SliceNodePair(s.nodes);
			this.lineTerminus = s.lineTerminus;
		}
		public bool Load(SqlDataReader reader) {
			this.id = reader.GetInt32(reader.GetOrdinal("sid"));
			this.ordinal = reader.GetInt32(reader.GetOrdinal("ordinal"));
			this.explode = reader.GetInt32(reader.GetOrdinal("explode"));
			this.color = Color.FromArgb(reader.GetInt32(reader.GetOrdinal("color")));
			// The slice shows the data item whose ident is its ordinal.
			this.datum = this.parent.Items.GetByIdent(this.ordinal);
			if (this.datum == null)
				return false;
			this.datum.Unfill();
			this.val = this.datum.nValue;
			return true;
		}
		// Angles are GDI+ degrees, clockwise from the x axis (y points down).
		public void FillSlice(double startDeg, double sweepDeg) {
			this.start_angle = startDeg;
			this.sweep_angle = sweepDeg;
			double end = startDeg + sweepDeg;
			double mid = startDeg + sweepDeg / 2;
			Ellipse e = new Ellipse(this.parent.XRadius, this.parent.YRadius);
			// An exploded slice moves out along its middle, flattened like the pie.
			PointF off = gh.GetCirclePoint(this.parent.Explode + this.explode, mid);
			this.origin_offset = new Point((int)Math.Round(off.X), (int)Math.Round(off.Y * e.Eccentricity));
			this.reference_rect = this.parent.BaseRect;
			this.reference_rect.Offset(this.origin_offset);
			this.origin = new Point(this.reference_rect.X + this.reference_rect.Width / 2,
				this.reference_rect.Y + this.reference_rect.Height / 2);
			PointF c = e.GetEllipsePoint(mid);
			this.centroid = new Point(this.origin.X + (int)Math.Round(c.X * 2 / 3),
				this.origin.Y + (int)Math.Round(c.Y * 2 / 3));
			this.topAngle = (int)Math.Round(gh.NormalizeDegrees(mid));
			// The slices at the left (180) and right (0) ends of the rim fill that half of the side.
			this.leftCardinality = (startDeg < 180 && end >= 180);
			this.rightCardinality = (startDeg <= 0 && end > 0);
			PointF o = new PointF(this.origin.X, this.origin.Y);
			PointF pa = e.GetEllipsePoint(startDeg);
			PointF pb = e.GetEllipsePoint(end);
			// Node degrees run counter-clockwise (y up), so 90 is the back of the pie.
			this.nodes = new SliceNodePair(
				new SliceNode(o, new PointF(o.X + pa.X, o.Y + pa.Y), gh.NormalizeDegrees(360 - startDeg), this.parent.Depth, true),
				new SliceNode(o, new PointF(o.X + pb.X, o.Y + pb.Y), gh.NormalizeDegrees(360 - end), this.parent.Depth, false),
				this.color, this.dark, this.darker);
			this.SetExtent(null);
		}
		public override void SetExtent(Graphics g) {
			this.extent = new RectangleF(this.reference_rect.X, this.reference_rect.Y,
				this.reference_rect.Width, this.reference_rect.Height + this.parent.Depth);
		}
	}
}
