/*
 * Keeps an ordered list of filled, bordered rectangles for a graph and moves them between SQL
 * Server stored procedures, GDI+ drawing and an exported T-SQL script. Rects loads rows through a
 * stored procedure and hands each row to a new Rect. On save, Rects walks its members in order,
 * numbering kept rectangles 1, 2, 3…, deleting the marked ones and then dropping them from the
 * list. List order is also drawing and export order, so the head is painted first and the tail
 * ends up on top.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Data;

namespace LorviVio
{
    public class Rects : System.Collections.CollectionBase
    {
        public int Add(Rect cobj)
        {
            return base.List.Add(cobj);
        }

        public void Remove(int index)
        {
            base.List.RemoveAt(index);
        }

        /// <summary>
        /// Each entry is rebuilt through new Rect(r), so the clone holds its own Rect objects and
        /// edits to them do not reach this list.
        /// </summary>
        public Rects Clone()
        {
            Rects       clone   = new Rects();

            foreach( Rect r in this)
            {
                Rect    n   = new Rect(r);
                clone.Add(n);
            }

            return clone;
        }

        /// <summary>
        /// Moving a rectangle to the head makes it the first one Render paints, so every later one
        /// is drawn over it; SendToTail does the opposite and puts it on top.
        /// </summary>
        public void SendToHead(Rect cobj)
        {
            base.List.Remove(cobj);
            base.List.Insert(0, cobj);
        }

        public void SendToTail(Rect cobj)
        {
            base.List.Remove(cobj);
            base.List.Add(cobj);
        }

        /// <summary>
        /// Rows are appended to whatever the list already holds; nothing is cleared first. Reading
        /// stops at the first row a Rect rejects, and the method then returns false while keeping
        /// the rectangles added before it. The reader is closed on both paths.
        /// </summary>
        public bool Load(SqlConnection openConn, int gid)
        {
            bool retval         = true;
            SqlCommand comm     = new SqlCommand();

            comm.CommandText    = "spGraph_GetRectsByGraphId";
            comm.CommandType    = CommandType.StoredProcedure;
            comm.Connection     = openConn;


            comm.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
            comm.Parameters["@id"].Value = gid;


            SqlDataReader dr    = comm.ExecuteReader();

            while (dr.Read())
            {
                Rect      newRect  = new Rect();

                if (!newRect.Load(dr))
                {
                    retval = false;
                    break;
                }

                Add(newRect);
            }

            dr.Close();

            return retval;
        }

        /// <summary>
        /// A graph id of 0 is refused before the database is touched.
        /// </summary>
        public bool Save(SqlConnection openConn, int gid)
        {
            if (gid == 0)
            {
                return false;
            }

            // Ordinals count only rectangles that stay. For A kept, B marked and C kept, A saves
            // with 1, B is handed 2 but deleted, and C saves with 2, so stored ordinals have no
            // gaps.
            Int32   Ordinal = 1;

            foreach( Rect r in this)
            {
                // The mark is captured before Rect.Save, which calls Unload on a marked rectangle,
                // and is put back afterwards so Cull can still find it.
                bool    save    = r.MarkForDelete;

                if (!r.Save(openConn, gid, Ordinal))
                {
                    // A failure stops the walk at once: rectangles before it are already written,
                    // and nothing is culled.
                    return false;
                }

                r.MarkForDelete     = save;

                if( !save)
                {
                    Ordinal++;
                }
            }

            // Cull removes at most one marked entry per call, so it is repeated until a pass finds
            // none.
            while( Cull())
            {
            }

            return true;
        }

        /// <summary>
        /// Returns after the first removal because RemoveAt shifts later entries down and leaves
        /// the cached count k stale; the caller restarts the scan instead.
        /// </summary>
        private bool Cull()
        {
            for( int i = 0, k = base.Count; i < k; i++)
            {
                if( this[i].MarkForDelete)
                {
                    Remove(i);
                    return true;
                }
            }

            return false;
        }


        public void Render(Graphics g)
        {
            foreach (Rect r in this)
            {
                r.Render(g);
            }
        }

        /// <summary>
        /// k advances only for unmarked rectangles, giving exported rows the same gap-free 1-based
        /// ordinals that Save assigns.
        /// </summary>
        public void Export(StreamWriter sr, string GraphName)
        {
            int     k   = 0;

            foreach (Rect r in this)
            {
                if (!r.MarkForDelete)
                {
                    r.Export(sr, GraphName, ++k);
                }
            }
        }


        public Rect this[int index]
        {
            get { return (Rect)base.List[index]; }
            set { base.List[index] = value; }
        }
    }


    public partial class Rect : GraphObject
    {
        #region Privates...

        /// <summary>
        /// Zero while the rectangle has no stored row. Save sends it to the procedure and replaces
        /// it with the id the procedure returns, and Delete does nothing while it is zero.
        /// </summary>
        private int         id;
        private int         ordinal;

        private Rectangle   rect;
        private Color       fill_color;
        private Color       border_color;
        private int         border_width;
        private string      description;
        /// <summary>
        /// When set, the next Save deletes the row instead of writing it; marked rectangles are
        /// also skipped by Render and by Rects.Export.
        /// </summary>
        private bool        markedForDelete = false;

        #endregion

        public Rect()
        {
            Unload();
        }

        /// <summary>
        /// An empty description is shown as "[unnamed]".
        /// </summary>
        public override string ToString()
        {
            return (description.Length > 0) ? description : "[unnamed]";
        }

        /// <summary>
        /// The rectangle's corner is first put on the shared origin, and then GraphObject.Realign
        /// shifts it according to the horizontal and vertical alignment.
        /// </summary>
        public override void OnRealign()
        {
            base.OnRealign();

            rect.X  = origin.X;
            rect.Y  = origin.Y;

            GraphObject.Realign(ref rect, origin, halign, valign);
        }

        /// <summary>
        /// A marked rectangle is deleted and reset, and it is reported as saved whether or not the
        /// delete succeeded, because Delete swallows its own errors. Otherwise every field goes to
        /// spGraph_SaveRect, with colours as 32-bit ARGB values, along with the graph id and the
        /// ordinal the caller assigned.
        /// </summary>
        public bool Save(SqlConnection openConn, int gid, int ordinal)
        {
            //
            // Handle the case of a rect marked for deletion
            //
            if (markedForDelete)
            {
                Delete(openConn);

                Unload();       // reset the instance to defaults

                return true;    // nothing more to do
            }

            SqlCommand comm     = new SqlCommand();
            comm.CommandText    = "spGraph_SaveRect";
            comm.CommandType    = CommandType.StoredProcedure;
            comm.Connection     = openConn;

            SqlParameter param;

            param       = comm.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
            param.Value = this.Id;

            param       = comm.Parameters.Add(new SqlParameter("@gid", SqlDbType.Int));
            param.Value = gid;

            param       = comm.Parameters.Add(new SqlParameter("@ordinal", SqlDbType.Int));
            param.Value = ordinal;

            param       = comm.Parameters.Add(new SqlParameter("@x0", SqlDbType.Int));
            param.Value = X0;

            param       = comm.Parameters.Add(new SqlParameter("@y0", SqlDbType.Int));
            param.Value = Y0;

            param       = comm.Parameters.Add(new SqlParameter("@width", SqlDbType.Int));
            param.Value = Width;

            param       = comm.Parameters.Add(new SqlParameter("@height", SqlDbType.Int));
            param.Value = Height;

            param       = comm.Parameters.Add(new SqlParameter("@align", SqlDbType.Int));
            param.Value = (int) HorizAlign;

            param       = comm.Parameters.Add(new SqlParameter("@valign", SqlDbType.Int));
            param.Value = (int) VertAlign;

            param       = comm.Parameters.Add(new SqlParameter("@fill_color", SqlDbType.Int));
            param.Value = FillColor.ToArgb();

            param       = comm.Parameters.Add(new SqlParameter("@border_color", SqlDbType.Int));
            param.Value = BorderColor.ToArgb();

            param       = comm.Parameters.Add(new SqlParameter("@border_width", SqlDbType.Int));
            param.Value = BorderWidth;

            param       = comm.Parameters.Add(new SqlParameter("@description", SqlDbType.VarChar));
            param.Value = Description;


            // param is reused here and is left pointing at this output parameter, so the
            // param.Value read after the call is the procedure's result, not an input.
            param               = comm.Parameters.Add(new SqlParameter("@result", SqlDbType.Int));
            param.Direction     = ParameterDirection.Output;


            // Run it and handle any failure conditions

            Int32   BOR   = -1;

            try
            {
                comm.ExecuteNonQuery();

                // A nonzero result counts as success and is taken as the row id, which for a new
                // rectangle replaces the zero id. A zero result, or any exception from the call or
                // the cast, returns false.
                BOR         = (Int32)param.Value;
                
                if (BOR != 0)
                {
                    //
                    // retrieve the new Id in the event that
                    // this is the first time the Item has been added
                    //

                    NewId   = BOR;
                }

                return (BOR != 0);
            }
            catch (Exception)
            {
            }

            return false;
        

        }

        /// <summary>
        /// Runs only for a rectangle that is both stored (nonzero Id) and marked. Errors from the
        /// procedure are caught and dropped, so the caller cannot tell whether the row went away.
        /// </summary>
        private void Delete(SqlConnection openConn)
        {
            if (Id == 0 || !markedForDelete)
            {
                return;
            }

            SqlCommand comm     = new SqlCommand();
            comm.CommandText    = "spGraph_DeleteRectById";
            comm.CommandType    = CommandType.StoredProcedure;
            comm.Connection     = openConn;

            SqlParameter    param;

            param       = comm.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
            param.Value = Id;

            // Run it and handle any failure conditions
            try
            {
                comm.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Nothing is drawn for an empty-sized or marked rectangle. A fully transparent colour
        /// (alpha 0) skips that part, and the fill is drawn before the border so the outline shows
        /// over it.
        /// </summary>
        public override void Render(Graphics g)
        {
            if(rect.Width == 0 || rect.Height == 0 || markedForDelete)
            {
                return;
            }

            if(fill_color.A != 0)
            {
                SolidBrush  brush = new SolidBrush(fill_color);
                g.FillRectangle(brush, rect);
            }

            if(border_color.A != 0)
            {
                Pen p = new Pen(border_color, border_width);
                g.DrawRectangle(p, rect);
            }
        }

        /// <summary>
        /// Writes one re-runnable T-SQL block. The IF NOT EXISTS test matches on graph name plus
        /// ordinal, so running the script again inserts no second copy. The graph id is looked up
        /// by name in the SELECT rather than written as a number, and text values pass through
        /// SqlQuotify before going into the script.
        /// </summary>
        public void Export(StreamWriter sr, string GraphName, int ordinal)
        {
            string  gName   = GenericHelpers.gh.SqlQuotify(GraphName);

            sr.WriteLine("-- Graph_Rects");
            sr.WriteLine("");
            sr.WriteLine("IF NOT EXISTS (SELECT NULL FROM Graph_Rects gr JOIN Graph_Graphs gg on gg.gid = gr.gid WHERE gg.[name] = " + gName + " AND gr.ordinal = " + ordinal + ")");
            sr.WriteLine("BEGIN");
            sr.WriteLine("INSERT Graph_Rects (gid, ordinal, x0, y0, width, height, align, valign, fill_color, border_color, border_width, [description])");
            sr.Write("SELECT gid, ");
            sr.Write(ordinal.ToString()                 + ", ");        // ordinal
            sr.Write(X0.ToString()                      + ", ");        // x0
            sr.Write(Y0.ToString()                      + ", ");        // y0
            sr.Write(TheRect.Width.ToString()           + ", ");        // width
            sr.Write(TheRect.Height.ToString()          + ", ");        // height
            sr.Write(((int)Halignment).ToString()       + ", ");        // align
            sr.Write(((int)Valignment).ToString()       + ", ");        // valign
            sr.Write(FillColor.ToArgb().ToString()      + ", ");        // fill_color
            sr.Write(BorderColor.ToArgb().ToString()    + ", ");        // border_color
            sr.Write(BorderWidth.ToString()             + ", ");        // border_width
            sr.Write(GenericHelpers.gh.SqlQuotify(Description) + " ");  // description

            sr.Write("FROM Graph_Graphs WHERE [name] = " + gName);
            sr.WriteLine("");
            sr.WriteLine("END");

            // GO ends the batch, so each block runs as its own batch in tools that split scripts
            // on GO.
            sr.WriteLine("GO");
            sr.WriteLine("");

        }



        #region Properties...

        /// <summary>
        /// The setter is protected and there is no getter here, so outside code reads the id
        /// through Id and only this class's result handling sets it.
        /// </summary>
        protected int NewId
        {
            set
            {
                id  = value;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public int Ordinal
        {
            get
            {
                return ordinal;
            }

            set
            {
                ordinal = value;
            }
        }

        /// <summary>
        /// Assigning a rectangle re-applies the alignment at once, so the X and Y passed in are
        /// replaced by the origin-based position; after that the extent is reset.
        /// </summary>
        public Rectangle TheRect
        {
            get
            {
                return rect;
            }
            set
            {
                rect    = value;
                OnRealign();
                SetExtent(null);
            }
        }

        public Halign Halignment
        {
            set
            {
                halign = value;
            }

            get
            {
                return halign;
            }
        }

        public Valign Valignment
        {
            set
            {
                valign = value;
            }

            get
            {
                return valign;
            }
        }

        public Color FillColor
        {
            set
            {
                fill_color = value;
            }

            get
            {
                return fill_color;
            }
        }

        public Color BorderColor
        {
            set
            {
                border_color = value;
            }

            get
            {
                return border_color;
            }
        }

        public int BorderWidth
        {
            set
            {
                border_width = value;
            }

            get
            {
                return border_width;
            }
        }

        public string Description
        {
            set
            {
                description = value;
            }

            get
            {
                return description;
            }
        }

        public bool MarkForDelete
        {
            get
            {
                return markedForDelete;
            }

            set
            {
                markedForDelete = value;
            }
        }

        #endregion

    }
}
