using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace YellowFrog
{
    public static class Draw
    {
        /// <summary>
        /// Draws text centred in r, with r turned angle degrees counter-clockwise about its
        /// top-left corner. Example: r (0, Height, Height, Width/10) at 90 covers the left margin
        /// and the text reads upward.
        /// </summary>
        public static void BoxRotatedText( Graphics g, string text, int angle, Font font, Brush brush, Rectangle r )
        {
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            GraphicsState state = g.Save();
            g.TranslateTransform( r.X, r.Y );
            // Screen y runs downward, so a negative angle turns counter-clockwise on screen.
            g.RotateTransform( -angle );
            g.DrawString( text, font, brush, new RectangleF( 0, 0, r.Width, r.Height ), sf );
            g.Restore( state );
        }
    }
}
