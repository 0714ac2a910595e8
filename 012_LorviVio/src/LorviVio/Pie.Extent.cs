using System.Drawing;

namespace LorviVio
{
    public partial class Pie : GraphObject
    {
        /// <summary>
        /// Full width and height of the pie's ellipse, centred on origin_.
        /// </summary>
        public void SetBaseRect(Point origin_, int width, int height)
        {
            baserect.Width  = width;
            baserect.Height = height;

            Origin          = origin_;
        }

        public override void SetExtent(Graphics g)
        {
            // The ellipse, its depth and the widest explosion of any slice.
            int     e   = explode;

            foreach( Slice slice in slices)
            {
                if( explode + slice.Explode > e)
                {
                    e   = explode + slice.Explode;
                }
            }

            extent  = new RectangleF(baserect.X - e, baserect.Y - e, baserect.Width + 2*e, baserect.Height + depth + 2*e);
        }
    }
}
