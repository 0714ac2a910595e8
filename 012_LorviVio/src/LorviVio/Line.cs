/*
 * A line segment that can be drawn several times at a fixed offset, stored in SQL Server through
 * stored procedures, and written out as a SQL script. Save either removes a flagged line or sends
 * every field to spGraph_SaveLine, keeping the id the procedure returns. Render draws the segment
 * once per repeat and shifts both ends by delta after each copy. Export writes an IF NOT EXISTS
 * guarded INSERT that is keyed on the graph name and the four end coordinates.
 */
namespace LorviVio {
    using System;
    using System.Drawing;
    using System.Data.SqlClient;
    using System.IO;

    public partial class Line : GraphObject {
        private int id;

        // Line start and end
        private Point pa;
        private Point pb;

        // Change in line start and end position for repeating.
        private Point delta;

        /// <summary>
        /// Number of copies Render draws. Zero draws nothing because of the early return. A
        /// negative value draws once, because the do-while runs its body before the count test.
        /// </summary>
        private int repeat;

        // Line color [Red, Green, Blue, Alpha]
        private Color color;
        private int width;

        private string description;

        // Indicates that the Line should be deleted from the DB upon Save.
        private bool markedForDelete;

        /// <summary>
        /// Every field starts from whatever state Unload sets.
        /// </summary>
        public Line() {
            this.Unload();
        }

        /// <summary>
        /// Returns the description of the Line, if set; if no description
        /// exists for this Line, a simple indicator is returned.
        /// </summary>
        /// <returns>A meaningful description of the Line.</returns>
        public override string ToString() {
            // An empty description falls back to a fixed placeholder, so lists still show
            // something for the line.
            if (description.Length > 0) {
                return description;
            } else {
                return "[unnamed]";
            }
        }

        /// <summary>
        /// Saves the Line's data to the open database will create the Line
        /// if it is new, or update the data for it if it exists in the 
        /// database.
        /// </summary>
        public bool Save(SqlConnection openConn, int gid, int ordinal) {
            // A flagged line is deleted and reset instead of saved, and true is returned whether
            // or not the delete succeeded. Lines.Save restores the flag afterwards so that Cull
            // can drop the line from the collection.
            if (this.markedForDelete) {
                this.Delete(openConn);
                this.Unload();
                return true;
            }

            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "spGraph_SaveLine";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Connection = openConn;

            SqlParameter p;

            p = cmd.Parameters.Add(new SqlParameter("@id", System.Data.SqlDbType.Int));
            p.Value = this.Id;

            p = cmd.Parameters.Add(new SqlParameter("@gid", System.Data.SqlDbType.Int));
            p.Value = gid;

            p = cmd.Parameters.Add(new SqlParameter("@x0", System.Data.SqlDbType.Int));
            p.Value = this.PA.X;

            p = cmd.Parameters.Add(new SqlParameter("@y0", System.Data.SqlDbType.Int));
            p.Value = this.PA.Y;

            p = cmd.Parameters.Add(new SqlParameter("@x1", System.Data.SqlDbType.Int));
            p.Value = this.PB.X;

            p = cmd.Parameters.Add(new SqlParameter("@y1", System.Data.SqlDbType.Int));
            p.Value = this.PB.Y;

            p = cmd.Parameters.Add(new SqlParameter("@dx", System.Data.SqlDbType.Int));
            p.Value = this.Delta.X;

            p = cmd.Parameters.Add(new SqlParameter("@dy", System.Data.SqlDbType.Int));
            p.Value = this.Delta.Y;

            p = cmd.Parameters.Add(new SqlParameter("@repeat", System.Data.SqlDbType.Int));
            p.Value = this.Repeat;

            p = cmd.Parameters.Add(new SqlParameter("@color", System.Data.SqlDbType.Int));
            p.Value = this.Color.ToArgb();

            p = cmd.Parameters.Add(new SqlParameter("@width", System.Data.SqlDbType.Int));
            p.Value = this.LineWidth;

            p = cmd.Parameters.Add(new SqlParameter("@description", System.Data.SqlDbType.NVarChar));
            p.Value = this.Description;

            // The procedure reports through @result. A non-zero value becomes the line's Id, so a
            // new line takes its database id on its first save; zero counts as failure.
            p = cmd.Parameters.Add(new SqlParameter("@result", System.Data.SqlDbType.Int));
            p.Direction = System.Data.ParameterDirection.Output;

            int ret;
            try {
                cmd.ExecuteNonQuery();

                // If the procedure leaves @result as DBNull, this cast throws, and the catch below
                // turns that into false.
                ret = (int) p.Value;
                if (ret != 0) this.NewId = ret;

                return (ret != 0) ? true : false;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Deletes a Line from the database.
        /// </summary>
        /// <param name="openConn">An open connection to the graph database.</param>
        private void Delete(SqlConnection openConn) {
            // Only a line that has a database id and is still flagged is deleted. Errors from the
            // procedure are ignored.
            if (this.Id == 0) return;

            if (!this.markedForDelete) return;

            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "spGraph_DeleteLineById";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Connection = openConn;

            SqlParameter p = cmd.Parameters.Add(new SqlParameter("@id", System.Data.SqlDbType.Int));
            p.Value = this.Id;

            try {
                cmd.ExecuteNonQuery();
            } catch (Exception) {
            }
        }

        public override void Render(Graphics g) {
            // Nothing is drawn for a zero repeat, a flagged line or a fully transparent color.
            if (this.repeat == 0 || markedForDelete || this.color.A == 0) {
                return;
            }

            Pen pen = new Pen(this.color, this.width);

            // These locals shadow the fields. Because Point is a value type, shifting them leaves
            // the stored endpoints unchanged.
            Point pa = new Point(this.pa.X, this.pa.Y);
            Point pb = new Point(this.pb.X, this.pb.Y);
            int i = repeat;

            // Example: pa (0,0), pb (10,0), delta (0,5) and repeat 3 draw at y = 0, 5 and 10. The
            // i > 1 test skips the shift after the last copy.
            do {
                g.DrawLine(pen, pa, pb);

                if (i > 1) {
                    pa.X += delta.X;
                    pa.Y += delta.Y;
                    pb.X += delta.X;
                    pb.Y += delta.Y;
                }

            } while (--i > 0);
        }

        /// <summary>
        /// The graph name is quoted once and used both to find the graph's gid and in the existence
        /// test.
        /// </summary>
        public void Export(StreamWriter sr, string GraphName) {

            string gn = GenericHelpers.gh.SqlQuotify(GraphName);

            sr.WriteLine("-- Graph_Rects");
            sr.WriteLine("");

            // The existence test matches only the graph name and the four coordinates. Running the
            // script again adds no duplicate, and a second line with the same ends but other
            // settings is not inserted.
            sr.WriteLine("IF NOT EXISTS (SELECT NULL FROM Graph_Lines gr " +
                "JOIN Graph_Graphs gg on gg.gid = gr.gid " +
                "WHERE gg.[name] = " + gn + " " +
                "AND gr.x0 = " + this.PA.X + " " +
                "AND gr.y0 = " + this.PA.Y + " " +
                "AND gr.x1 = " + this.PB.X + " " +
                "AND gr.y1 = " + this.PB.Y + 
                ")");
            sr.WriteLine("BEGIN");

            sr.WriteLine("INSERT Graph_Lines " +
                "(gid, x0, y0, x1, y1, dx, dy, repeat, color, width, [description])" );
            // INSERT ... SELECT takes gid from Graph_Graphs by name, so nothing is inserted if
            // that graph does not exist. Color is written as its signed ARGB integer.
            sr.Write("SELECT gid, ");
            sr.Write(this.PA.X.ToString() + ", ");
            sr.Write(this.PA.Y.ToString() + ", ");
            sr.Write(this.PB.X.ToString() + ", ");
            sr.Write(this.PB.Y.ToString() + ", ");
            sr.Write(this.Delta.X.ToString() + ", ");
            sr.Write(this.Delta.Y.ToString() + ", ");
            sr.Write(this.Repeat.ToString() + ", ");
            sr.Write(this.Color.ToArgb().ToString() + ", ");
            sr.Write(this.LineWidth.ToString() + ", ");
            sr.Write(GenericHelpers.gh.SqlQuotify(this.Description) + " ");
            sr.Write("FROM Graph_Graphs WHERE [name] = " + gn);
            sr.WriteLine("");

            sr.WriteLine("END");
            sr.WriteLine("GO");
            sr.WriteLine("");
        }

        /// <summary>
        /// Write-only; Save uses it to store the id returned by the procedure.
        /// </summary>
        protected int NewId { set { this.id = value; } }

        public int Id { get { return this.id; } }

        public Point PA {
            get { return this.pa; }
            set { this.pa = value; this.SetExtent(null); }
        }

        /// <summary>
        /// X0 through Y1, DX and DY change one coordinate in place without the SetExtent(null) call
        /// that PA, PB and Delta make.
        /// </summary>
        public int X0 { 
            get { return this.pa.X; }
            set { this.pa.X = value; }
        }
        public int Y0 {
            get { return this.pa.Y; }
            set { this.pa.Y = value; }
        }

        public Point PB {
            get { return this.pb; }
            set { this.pb = value; this.SetExtent(null); }
        }

        public int X1 {
            get { return this.pb.X; }
            set { this.pb.X = value; }
        }
        public int Y1 {
            get { return this.pb.Y; }
            set { this.pb.Y = value; }
        }

        public Point Delta {
            get { return this.delta; }
            set { this.delta = value; this.SetExtent(null); }
        }
        public int DX {
            get { return this.delta.X; }
            set { this.delta.X = value; }
        }
        public int DY {
            get { return this.delta.Y; }
            set { this.delta.Y = value; }
        }

        public int Repeat {
            get { return this.repeat; }
            set { this.repeat = value; this.SetExtent(null); }
        }

        public Color Color {
            get { return this.color; }
            set { this.color = value; }
        }

        public int LineWidth {
            get { return this.width; }
            set { this.width = value; }
        }

        public string Description {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Save, Render and Export all read this flag, and Lines.Cull reads it too.
        /// </summary>
        public bool MarkForDelete {
            get { return this.markedForDelete; }
            set { this.markedForDelete = value; }
        }
    }
}
