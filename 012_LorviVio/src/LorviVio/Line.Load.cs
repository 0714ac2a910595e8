/*
 * Copy, reset and loading for a line shape that can be drawn several times, each copy shifted by
 * delta from the one before. Load reads one row by column name and then recomputes the extent,
 * which must cover all copies. The copy constructor takes the base fields through CloneFrom and
 * then the line's own fields.
 */
namespace LorviVio {
    using System;
    using System.Drawing;
    using System.Data.SqlClient;

    public partial class Line : GraphObject {
        public Line(Line line) {
            this.CloneFrom(line);
            this.id = line.id;
            this.pa = line.pa;
            this.pb = line.pb;
            this.delta = line.delta;
            this.repeat = line.repeat;
            this.color = line.color;
            this.width = line.width;
            this.description = line.description;
            this.markedForDelete = line.markedForDelete;
        }

        public void Unload() {
            this.id = 0;
            this.pa = new Point(0, 0);
            this.pb = new Point(0, 0);
            this.delta = new Point(0, 0);
            this.repeat = 1;
            this.color = Color.Black;
            this.width = 1;
            this.description = "";
            this.markedForDelete = false;
            this.SetExtent(null);
        }

        public bool Load(SqlDataReader dr) {
            this.id = dr.GetInt32(dr.GetOrdinal("lid"));
            this.pa = new Point(dr.GetInt32(dr.GetOrdinal("x0")), dr.GetInt32(dr.GetOrdinal("y0")));
            this.pb = new Point(dr.GetInt32(dr.GetOrdinal("x1")), dr.GetInt32(dr.GetOrdinal("y1")));
            this.delta = new Point(dr.GetInt32(dr.GetOrdinal("dx")), dr.GetInt32(dr.GetOrdinal("dy")));
            this.repeat = dr.GetInt32(dr.GetOrdinal("repeat"));
            this.color = Color.FromArgb(dr.GetInt32(dr.GetOrdinal("color")));
            this.width = dr.GetInt32(dr.GetOrdinal("width"));
            this.description = dr.GetString(dr.GetOrdinal("description"));
            // A freshly loaded line is never marked for deletion.
            this.markedForDelete = false;
            this.SetExtent(null);
            return true;
        }

        // The extent covers every repeated copy of the line.
        public override void SetExtent(Graphics g) {
            // The last copy sits repeat - 1 steps of delta from the first; a repeat of 0 or 1 adds
            // no offset.
            int n = (this.repeat > 1) ? this.repeat - 1 : 0;
            int left = Math.Min(this.pa.X, this.pb.X);
            int top = Math.Min(this.pa.Y, this.pb.Y);
            int right = Math.Max(this.pa.X, this.pb.X);
            int bottom = Math.Max(this.pa.Y, this.pb.Y);

            // For example, with pa (10,20), pb (30,5), repeat 3 and delta (-4,6), n is 2 and the
            // base box runs 10..30 by 5..20. Shifting by (-8,12) gives left min(10,2)=2, top
            // min(5,17)=5, right max(30,22)=30 and bottom max(20,32)=32. Taking Min and Max on
            // both sides lets a negative delta grow the box left or up.
            this.extent = RectangleF.FromLTRB(
                Math.Min(left, left + n * this.delta.X),
                Math.Min(top, top + n * this.delta.Y),
                Math.Max(right, right + n * this.delta.X),
                Math.Max(bottom, bottom + n * this.delta.Y));
        }
    }
}
