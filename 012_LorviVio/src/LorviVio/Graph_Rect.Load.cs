/*
 * Copy, reset and database loading for the rectangle shape. Load first clears every field through
 * Unload, then reads one row by column name and rebuilds the extent from the stored rectangle. The
 * copy constructor takes the base fields through CloneFrom and then the rectangle's own fields.
 */
using System.Data.SqlClient;
using System.Drawing;

namespace LorviVio
{
    public partial class Rect : GraphObject
    {
        public Rect(Rect r)
        {
            CloneFrom(r);

            id              = r.id;
            ordinal         = r.ordinal;
            // Rectangle is a struct, so the copy holds its own value and later changes to either
            // shape do not affect the other.
            rect            = r.rect;
            fill_color      = r.fill_color;
            border_color    = r.border_color;
            border_width    = r.border_width;
            description     = r.description;
            markedForDelete = r.markedForDelete;
        }

        public void Unload()
        {
            id              = 0;
            ordinal         = 0;
            rect            = new Rectangle(0, 0, 0, 0);
            fill_color      = Color.Transparent;
            border_color    = Color.Transparent;
            border_width    = 1;
            description     = "";
            markedForDelete = false;

            // Unload also resets the placement fields, origin and the two alignments, which Load
            // sets again.
            origin          = new Point(0, 0);
            halign          = Halign.auto;
            valign          = Valign.auto;

            SetExtent(null);
        }

        public bool Load(SqlDataReader dr)
        {
            Unload();

            id              = dr.GetInt32(dr.GetOrdinal("rid"));
            ordinal         = dr.GetInt32(dr.GetOrdinal("ordinal"));
            // Only width and height come from the row; in this method rect.X and rect.Y keep the 0
            // set by Unload.
            rect.Width      = dr.GetInt32(dr.GetOrdinal("width"));
            rect.Height     = dr.GetInt32(dr.GetOrdinal("height"));
            halign          = ToHalign(dr.GetByte(dr.GetOrdinal("align")));
            valign          = ToValign(dr.GetByte(dr.GetOrdinal("valign")));
            fill_color      = Color.FromArgb(dr.GetInt32(dr.GetOrdinal("fill_color")));
            border_color    = Color.FromArgb(dr.GetInt32(dr.GetOrdinal("border_color")));
            border_width    = dr.GetInt32(dr.GetOrdinal("border_width"));
            description     = dr.GetString(dr.GetOrdinal("description"));

            // Set through the property after size and alignment have been read; the extent is then
            // rebuilt from rect.
            Origin          = new Point(dr.GetInt32(dr.GetOrdinal("x0")), dr.GetInt32(dr.GetOrdinal("y0")));
            SetExtent(null);

            return true;
        }

        public override void SetExtent(Graphics g)
        {
            // The Graphics argument is not used, which is why callers pass null.
            extent  = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
