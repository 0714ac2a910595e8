/*
 * Draws a 3-D style pie chart for a parent Graph and moves it to and from SQL Server stored
 * procedures and an exported T-SQL script. The pie keeps its geometry, a totals datum and a Slices
 * collection. Load reads the pie row, takes the parent's item with Ident 0 as the total, then
 * loads the slices and lays out their angular segments. Fill turns slice values into
 * perspective-corrected sweeps, resets the extent, fills each slice and places labels in a column
 * on each side; Unfill redoes segments and labels without drawing. Render draws the slices when
 * the total is positive and a plain ellipse otherwise.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Data;


namespace LorviVio
{
    public partial class Pie : GraphObject
    {
        #region Privates ...

        /// <summary>
        /// The owning graph supplies the id used for loading and saving, the name used in export,
        /// and the language and data items.
        /// </summary>
        private Graph           parent;

        private Rectangle       baserect;
        private int             depth;
        private int             explode;
        private Color           empty_color;
        private GraphDatum      datum;                      // Ident == 0, the Totals GraphDatum
        /// <summary>
        /// Copy of the totals datum's nValue, refreshed by GetTotalsDatum and Fill. It sets the
        /// degree scale and decides between drawing slices and drawing the empty chart.
        /// </summary>
        private int             total;
        /// <summary>
        /// True until Fill runs and again after Unfill; Render passes its inverse to the slices.
        /// </summary>
        private bool            unfilled;

        /// <summary>
        /// Label columns: the boundaries sit 10 pixels outside the chart's extent, and the centres
        /// lie further out by half the widest label plus a 10-pixel gutter. SetLabelCenters
        /// recomputes all four.
        /// </summary>
        private int             LeftLabelBoundary;
        private int             RightLabelBoundary;
        private int             LeftLabelCenter;
        private int             RightLabelCenter;

        private Slices          slices      = new Slices();

        #endregion


        /// <summary>
        /// Starts centred on its origin with the PieUnload defaults; the totals datum is not looked
        /// up here.
        /// </summary>
        public Pie(Graph parent_)
        {
            parent      = parent_;

            HorizAlign  = Halign.center;
            VertAlign   = Valign.middle;

            PieUnload();
        }

        /// <summary>
        /// Unload runs first so slices from an earlier load do not pile up. Every failure path also
        /// ends in Unload, so a failed load leaves default geometry and no slices rather than a
        /// half-loaded pie.
        /// </summary>
        public void Load(SqlConnection openConn)
        {
            Unload();

            if( PieLoad(openConn))
            {
                if (!SlicesLoad(openConn))
                {
                    Unload();
                    return;
                }
            }
            else
            {
                Unload();
                return;
            }
        }

        protected bool PieLoad(SqlConnection conn)
        {
            bool retval = false;

            SqlCommand comm             = new SqlCommand();
            comm.CommandText            = "spGraph_GetPieChartById";
            comm.CommandType            = CommandType.StoredProcedure;
            comm.Connection             = conn;

            comm.Parameters.Add(new SqlParameter("@id", SqlDbType.Int, 4, "gid"));
            comm.Parameters["@id"].Value = parent.Id;

            SqlDataReader dr    = comm.ExecuteReader();
            // Only the first row is read. The stored radii are doubled into the base rectangle's
            // size, and the load still fails when the parent's items hold no datum with Ident 0.
            if( dr.Read())
            {
                depth   = dr.GetInt32(dr.GetOrdinal("depth"));
                explode = dr.GetInt32(dr.GetOrdinal("explode"));
                empty_color = Color.FromArgb( dr.GetInt32( dr.GetOrdinal("empty_color") ));

                int x0          = dr.GetInt32(dr.GetOrdinal("x0"));
                int y0          = dr.GetInt32(dr.GetOrdinal("y0"));
                int x_radius    = dr.GetInt32(dr.GetOrdinal("x_radius"));
                int y_radius    = dr.GetInt32(dr.GetOrdinal("y_radius"));
                SetBaseRect(new Point(x0, y0), x_radius*2, y_radius*2);
                retval = GetTotalsDatum();
            }

            dr.Close();

            return retval;
        }

        /// <summary>
        /// The datum with Ident 0 holds the total. It is unfilled and its nValue copied into total;
        /// when no such datum exists, total becomes 0. The return value says which case applied.
        /// </summary>
        public bool GetTotalsDatum()
        {
            datum       = Items.GetByIdent(0);

            if( datum != null)
            {
                datum.Unfill();
                total   = datum.nValue;
            }
            else
            {
                total   = 0;
            }

            return (datum != null);
        }




        /// <summary>
        /// The datum field is left alone, so an already attached totals datum keeps supplying the
        /// total after a reset.
        /// </summary>
        private void PieUnload()
        {
            depth           = 0;
            explode         = 0;
            empty_color     = Color.LightGray;
            unfilled        = true;

            if (datum != null)
            {
                datum.Unfill();
                total = datum.nValue;
            }
            else
            {
                total = 0;
            }

            SetBaseRect(new Point(196, 128), 147, 96);
        }

        /// <summary>
        /// Segments are laid out between loading the slices and loading their text.
        /// </summary>
        protected bool SlicesLoad(SqlConnection openConn)
        {
            if (!slices.Load(openConn, this, parent.Id))
            {
                return false;
            }

            FillSliceSegments();

            return slices.LoadText(openConn);
        }


        /// <summary>
        /// The base rectangle is centred on the origin: with origin (200,150) and a 294×192
        /// rectangle, X = 200 − 147 = 53 and Y = 150 − 96 = 54. The extent is then reset and each
        /// slice realigns to the new position.
        /// </summary>
        public override void OnRealign()
        {
            baserect.X  = origin.X - baserect.Width/2;
            baserect.Y  = origin.Y - baserect.Height/2;

            SetExtent(null);

            foreach( Slice slice in slices)
            {
                slice.OnRealign();
            }
        }


        /// <summary>
        /// Every slice counts toward the widest label on its side, whatever its value. For example,
        /// extent.Left 120 with a widest left label of 60 gives boundary 110 and centre 110 − 30 −
        /// 10 = 70; extent.Right 380 with a widest right label of 50 gives boundary 390 and centre
        /// 425. It reads extent, so it must follow SetExtent.
        /// </summary>
        private void SetLabelCenters()
        {
            double LeftLabelWidth   = 0;
            double RightLabelWidth  = 0;

            foreach( Slice slice in slices)
            {
                if( slice.LeftOfCenter())
                {
                    if( LeftLabelWidth < slice.TextInfo.Width)
                    {
                        LeftLabelWidth = slice.TextInfo.Width;
                    }
                }
                else 
                {
                    if (RightLabelWidth < slice.TextInfo.Width)
                    {
                        RightLabelWidth = slice.TextInfo.Width;
                    }
                }
            }

            int LeftHalfWidth		= (int)(LeftLabelWidth / 2);
            int RightHalfWidth		= (int)(RightLabelWidth / 2);

            LeftLabelBoundary		= (int) Math.Round(extent.Left) - 10;
            RightLabelBoundary		= (int) Math.Round(extent.Right) + 10;

            LeftLabelCenter			= LeftLabelBoundary - LeftHalfWidth - 10;		// 10 pixels of GUTTER between boundary and text
            RightLabelCenter		= RightLabelBoundary + RightHalfWidth + 10;
        }
        private void SlicesUnload()
        {
            slices.Clear();
        }


        /// <summary>
        /// The new slice's number is its 1-based position at the time it is added, slices.Count +
        /// 1.
        /// </summary>
        public Slice AddSlice(GraphDatum datum_, Color color, FontStyle fs, string label)
        {
            Slice   s   = new Slice(this, slices.Count+1, datum_, color, fs, label);
            slices.Add(s);

            return s;
        }



        public void Unload()
        {
            PieUnload();
            SlicesUnload();
        }


        /// <summary>
        /// Slices are saved only after the pie row has been written; a failed pie save leaves them
        /// untouched.
        /// </summary>
        public bool Save(SqlConnection openConn)
        {
            if (!SavePie(openConn))
            {
                return false;
            }

            return slices.Save(openConn, parent.Id);
        }


        /// <summary>
        /// A parent graph id of 0 is refused before any call, and a database error is caught and
        /// reported as false.
        /// </summary>
        private bool SavePie(SqlConnection openConn)
        {
            if( parent.Id == 0)
            {
                return false;
            }

            SqlCommand comm             = new SqlCommand();
            comm.CommandText            = "spGraph_SavePieChart";
            comm.CommandType            = CommandType.StoredProcedure;
            comm.Connection             = openConn;

            SqlParameter param;
            param       = comm.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
            param.Value = parent.Id;

            param       = comm.Parameters.Add(new SqlParameter("@x0", SqlDbType.Int));
            param.Value = X0;

            param       = comm.Parameters.Add(new SqlParameter("@y0", SqlDbType.Int));
            param.Value = Y0;

            param       = comm.Parameters.Add(new SqlParameter("@x_radius", SqlDbType.Int));
            param.Value = XRadius;

            param       = comm.Parameters.Add(new SqlParameter("@y_radius", SqlDbType.Int));
            param.Value = YRadius;

            param       = comm.Parameters.Add(new SqlParameter("@depth", SqlDbType.Int));
            param.Value = Depth;

            param       = comm.Parameters.Add(new SqlParameter("@explode", SqlDbType.Int));
            param.Value = Explode;

            param       = comm.Parameters.Add(new SqlParameter("@empty_color", SqlDbType.Int));
            param.Value = empty_color.ToArgb();

            try
            {
                comm.ExecuteNonQuery();
                return true;
            }
            catch( Exception )
            {
            }

            return false;
        }





        /// <summary>
        /// Needs a totals datum, since its nValue is read first. The order matters: slices are
        /// prepared, sweeps are recomputed from the new total, and the extent is reset before each
        /// slice is filled. Labels come last because their columns depend on that extent and on the
        /// text sizes. Clearing unfilled afterwards makes Render draw the filled slices.
        /// </summary>
        public void Fill(Graphics g)
        {
            total   = datum.nValue;

            foreach (Slice slice in slices)
            {
                slice.PreFill();
            }

            FillSliceSegments();
            SetExtent(null);

            foreach (Slice slice in slices)
            {
                slice.Fill(g);
            }

            AssignSliceTextParticulars();

            unfilled    = false;
        }




        private void FillSliceSegments()
        {
            // Value units per degree, not radians: 360 divided by the total. With no positive
            // total every slice gets an empty sweep (the empty chart is drawn).
            double  DegreesPerValueUnit		= (total > 0) ? 360.0 / (double) total : 0.0;
            double  distance				= 0.0;
            double  previous_distance		= 0.0;

            foreach (Slice slice in slices)
            {
                if (slice.Value > 0)
                {
                    // With a total of 200, each value unit is 1.8 degrees, so a slice of 50
                    // subtends 90 degrees. Slices of zero or less are skipped and advance neither
                    // running angle.
                    double subtense		= slice.Value * DegreesPerValueUnit;
                    GenericHelpers.Ellipse        e		    = new GenericHelpers.Ellipse(XRadius, YRadius);
                    // distance is the running uncorrected angle and previous_distance the running
                    // corrected one. Correcting the cumulative end angle on an ellipse with the
                    // current radii and subtracting the corrected start gives this slice's sweep,
                    // so each sweep begins exactly where the previous one ended.
                    double factor		= e.CorrectPerspective(distance + subtense) - previous_distance;

                    slice.FillSlice(previous_distance, factor);

                    // Configure the next slice

                    previous_distance	+= factor;

                    distance			+= subtense;
                }
            }

            slices.Fill();
        }

        /// <summary>
        /// Counts the labelled, positive slices on each side and sums the height their labels need.
        /// The gap after a label is 15% of its first line's height and is added to the next counted
        /// slice, whichever side that is on. Heights 20 then 30 with 16-pixel first lines give 20,
        /// then 30 + 2.4, for a total of 52.4.
        /// </summary>
        private void AssignSliceTextParticulars()
        {
            int     nSinistral  = 0;
            int     nDextral    = 0;

            float   SinAcc      = 0.0F;
            float   DexAcc      = 0.0F;
            float   spacer      = 0.0F;

            foreach( Slice slice in slices)
            {
                if (slice.TextInfo.Text.Count > 0 && slice.Value > 0)
                {
                    float   cy          = slice.TextInfo.Height;
                    float   gap         = slice.TextInfo.Text[0].Height * 0.15F;
                    float   local       = cy + spacer;
                    spacer              = gap;

                    if (slice.LeftOfCenter())
                    {
                        nSinistral++;
                        SinAcc      += local;
                    }
                    else
                    {
                        nDextral++;
                        DexAcc      += local;
                    }
                }
            }

            SetLabelCenters();

            AssignSliceTextOrigin(LeftLabelCenter,  LeftLabelBoundary,   nSinistral, SinAcc, true);
            AssignSliceTextOrigin(RightLabelCenter, RightLabelBoundary,  nDextral,   DexAcc, false);
        }

        /// <summary>
        /// With no labels there is nothing to do, and a single label stays level with its slice's
        /// centroid. Several labels are spread evenly over acc, centred on the origin: with
        /// origin.Y 150, acc 52.4 and n 2, the first goes at 123.8 (123 after the int cast) and the
        /// next at 150.
        /// </summary>
        private void AssignSliceTextOrigin(int x, int lineterminus, int n, float acc, bool left)
        {
            if( n == 0)
            {
                return;
            }
            else if( n == 1)
            {
                PlaceSingleLabel(x, lineterminus, left);
                return;
            }
            
            float   y   = (float) origin.Y - (acc/2.0F);
            float   dy  = acc / (float) n;

            PlaceStackedLabels(x, y, dy, lineterminus, left);
        }

        /// <summary>
        /// Only the first matching slice is placed, since the caller counted exactly one on this
        /// side.
        /// </summary>
        private void PlaceSingleLabel(int x, int lineterminus, bool left)
        {
            foreach (Slice slice in slices)
            {
                if (slice.LeftOfCenter() == left && slice.Value > 0 && slice.TextInfo.Text.Count > 0)
                {
                    Point   p   = new Point( x, slice.Centroid.Y);
                    slice.FillText( p, lineterminus);
                    break;
                }
            }
        }

        /// <summary>
        /// Slices are first insertion-sorted by centroid Y, top to bottom, and a slice with the
        /// same Y as one already sorted goes after it. Labels are then handed out in that order, so
        /// the stacked labels keep the vertical order of their slices.
        /// </summary>
        private void PlaceStackedLabels(int x, float y, float dy, int lineterminus, bool left)
        {
            Slices  temp    = new Slices();

            foreach (Slice slice in slices)
            {
                if (temp.Count > 0)
                {
                    int     n   = 0;

                    foreach (Slice tslice in temp)
                    {
                        if (slice.Centroid.Y < tslice.Centroid.Y)
                        {
                            break;
                        }
                        n++;
                    }

                    temp.Insert(n, slice);
                }
                else
                {
                    temp.Add(slice);
                }
            }

            foreach (Slice slice in temp)
            {
                // The sort covers every slice, but only labelled ones on the requested side with
                // a positive value take a line, so dy steps only between placed labels.
                if (slice.LeftOfCenter() == left && slice.Value > 0 && slice.TextInfo.Text.Count > 0)
                {
                    Point   p   = new Point(x, (int)y);
                    slice.FillText(p, lineterminus);

                    y += dy;
                }
            }
        }


        /// <summary>
        /// Redoes the totals, segments and labels without a Graphics object. The extent is not
        /// reset here, so the label columns use the extent set last.
        /// </summary>
        public void Unfill()
        {
            unfilled    = true;

            GetTotalsDatum();

            foreach (Slice slice in slices)
            {
                // Mark it for refill

                slice.Unfill();
            }

            FillSliceSegments();

            AssignSliceTextParticulars();
        }



        /// <summary>
        /// A zero or negative total draws the empty chart instead of slices.
        /// </summary>
        public override void Render(Graphics g)
        {
            if (total > 0)
            {
                slices.Render(g, !unfilled);
            }
            else
            {
                RenderEmptyChart(g);
            }
        }

        /// <summary>
        /// When depth is set, a darker copy of the ellipse shifted down by depth and a band
        /// starting at the base's mid-height form the side. The top ellipse is drawn last so it
        /// covers their upper part.
        /// </summary>
        private void RenderEmptyChart(Graphics g)
        {
            SolidBrush  e_brush     = new SolidBrush(empty_color);

            if( depth > 0)
            {
                SolidBrush  d_brush = new SolidBrush(GenericHelpers.gh.Intensity(empty_color, 75));
                Rectangle   r       = BaseRect;
                r.Y                 += depth;

                g.FillEllipse(d_brush, r.X, r.Y, r.Width, r.Height);
                g.FillRectangle(d_brush, r.X, BaseRect.Y + (r.Height / 2), r.Width, depth);
            }
            
            g.FillEllipse(e_brush, BaseRect.X, BaseRect.Y, BaseRect.Width, BaseRect.Height);
        }

        /// <summary>
        /// The pie row is written before the slices.
        /// </summary>
        public void Export(StreamWriter sr)
        {
            ExportPie(sr);

            slices.Export(sr);
        }

        /// <summary>
        /// Writes a re-runnable block. IF NOT EXISTS keys on the graph name alone, so at most one
        /// pie row per graph is inserted, and gid is looked up by name.
        /// </summary>
        private void ExportPie(StreamWriter sr)
        {
            string  gName   = GenericHelpers.gh.SqlQuotify(parent.Name);

            sr.WriteLine("-- Graph_Pies");
            sr.WriteLine("");
            sr.WriteLine("IF NOT EXISTS (SELECT NULL FROM Graph_Pies gp JOIN Graph_Graphs gg on gg.gid = gp.gid WHERE gg.[name] = " + gName + ")");
            sr.WriteLine("BEGIN");
            sr.WriteLine("INSERT Graph_Pies (gid, x0, y0, x_radius, y_radius, depth, explode, empty_color)");
            sr.Write("SELECT gid, ");
            sr.Write(X0.ToString()                      + ", ");        // x0
            sr.Write(Y0.ToString()                      + ", ");        // y0
            sr.Write(XRadius.ToString()                 + ", ");        // x_radius
            sr.Write(YRadius.ToString()                 + ", ");        // y_radius
            sr.Write(Depth.ToString()                   + ", ");        // depth
            sr.Write(Explode.ToString()                 + ", ");        // explode
            sr.Write(EmptyColor.ToArgb().ToString()     + " ");         // empty_color
            sr.Write("FROM Graph_Graphs WHERE [name] = " + gName);
            sr.WriteLine("");
            sr.WriteLine("END");

            sr.WriteLine("GO");
            sr.WriteLine("");
        }



        /*
         * 
         * Properties ...
         * 
         */





        public Graph Parent { get { return parent; } }

        /// <summary>
        /// The radius is half the base rectangle's width, so odd widths truncate: 295 reads as 147.
        /// Setting it changes only the width; X stays where it is until OnRealign recentres the
        /// rectangle.
        /// </summary>
        public int XRadius
        {
            get 
            { 
                return baserect.Width/2; 
            }
            
            set
            {
                baserect.Width = value*2;
                SetExtent(null);
            }
        }

        public int YRadius
        {
            get
            {
                return baserect.Height / 2;
            }

            set
            {
                baserect.Height = value * 2;
                SetExtent(null);
            }
        }

        public Rectangle BaseRect
        {
            get
            {
                return baserect;
            }
        }

        public int Depth
        {
            get
            {
                return depth;
            }

            set
            {
                depth       = value;
                SetExtent(null);
            }
        }

        /// <summary>
        /// A new explode value is pushed to every slice through ReExplode before the extent is
        /// reset.
        /// </summary>
        public int Explode
        {
            get 
            {
                return explode;
            }

            set
            {
                explode     = value;

                foreach( Slice slice in this.Slices)
                {
                    slice.ReExplode();
                }

                SetExtent(null);
            }
        }

        public Color EmptyColor
        {
            get
            {
                return empty_color;
            }

            set
            {
                empty_color = value;
            }
        }

        public GraphDatum Datum
        {
            get
            {
                return datum;
            }

            set
            {
                datum = value;
            }
        }

        /// <summary>
        /// Setting the total also writes it into the totals datum, so the next Fill, which reloads
        /// total from that datum, keeps the value.
        /// </summary>
        public int Total
        {
            get 
            { 
                return total; 
            }

            set
            {
                total           = value;
                datum.nValue    = value;
            }
        }

        public int TestValue
        {
            get
            {
                return datum.nTestData;
            }

            set
            {
                datum.nTestData = value;
            }
        }

        public Slices Slices
        {
            get
            {
                return slices;
            }

            set
            {
                slices  = value;
            }
        }

        public int SliceCount
        { 
            get 
            { 
                return slices.Count; 
            } 
        }

        public int LanguageID
        {
            get 
            { 
                return parent.LanguageID; 
            }
        }

        public GraphData Items
        { 
            get
            { 
                return parent.Items; 
            }
        }
    }
}
