/*
 * An ordered list of Line objects that a graph loads, saves, draws and exports as a group. Render
 * draws in list order, so later lines paint over earlier ones, and SendToHead and SendToTail
 * change that stacking. Save stores each line in turn and then removes the flagged ones from the
 * list.
 */
namespace LorviVio {
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Collections;
    using System.Data;
    using System.IO;

    /// <summary>
    /// A collection of lines.
    /// </summary>
    public class Lines : CollectionBase {
        // Return the index of the new line.
        public int Add(Line cobj) { return List.Add(cobj); }

        /// <summary>
        /// Each entry in the clone is a new Line built from the original by its copy constructor,
        /// so changing a cloned line does not change this list's line.
        /// </summary>
        public Lines Clone() {
            Lines clone = new Lines();

            Line line;
            Line newLine;

            foreach (Line l in this) {
                line = l;
                newLine = new Line(line);
                clone.Add(newLine);
            }

            return clone;
        }

        new public Line this[int index] {
            get { return (Line) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Moving a line to the head makes it the first drawn, so it ends up under all the others.
        /// </summary>
        public void SendToHead(Line cobj) {
            // Remove and re-add the line to the collection,
            // at the start of the list.
            List.Remove(cobj);

            List.Insert(0, cobj);
        }

        public void SendToTail(Line cobj) {
            // Remove and re-add the line to the collection,
            // at the end of the list.
            List.Remove(cobj);

            List.Add(cobj);
        }

        /// <summary>
        /// Rows are appended to any lines already in the list. The first row that Line.Load rejects
        /// stops reading, and the rows before it stay added.
        /// </summary>
        public bool Load(SqlConnection openConn, int gid) {
            bool success = true;

            SqlCommand cmd = new SqlCommand();

            cmd.CommandText = "spGraph_GetLinesByGraphId";
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Connection = openConn;

            cmd.Parameters.Add(new SqlParameter("@id", System.Data.SqlDbType.Int));
            cmd.Parameters["@id"].Value = gid;

            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read()) {
                Line line = new Line();
                if (line.Load(reader) == false) {
                    success = false;
                    break;
                }
                this.Add(line);
            }
            reader.Close();
            return success;
        }
        
        /// <summary>
        /// Ordinals count only unflagged lines. Flags [no, yes, no] give ordinals 1, 2 and 2. If
        /// any save fails, false is returned at once, with earlier lines already saved and nothing
        /// culled.
        /// </summary>
        public bool Save(SqlConnection openConn, int gid) {
            if (gid == 0) return false;

            int ordinal = 1;

            foreach (Line line in this) {
                // Line.Save resets a flagged line, which clears its flag, so the flag is captured
                // here and put back for Cull.
                bool markedForDelete = line.MarkForDelete;

                if (line.Save(openConn, gid, ordinal) == false)
                    return false;

                line.MarkForDelete = markedForDelete;

                if (!markedForDelete)
                    ordinal++;
            }

            while (Cull()) ;

            return true;
        }

        private bool Cull() {
            int limit = this.Count;
            int i;
            for (i = 0; i < limit; i++) {
                if (this[i].MarkForDelete) {
                    this.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }


        public void Render(Graphics g) {
            foreach (Line line in this) {
                line.Render(g);
            }
        }

        /// <summary>
        /// Flagged lines are left out of the script.
        /// </summary>
        public void Export(StreamWriter sr, string GraphName) {
            foreach (Line line in this) {
                if (!line.MarkForDelete) line.Export(sr, GraphName);
            }
        }
    }
}
