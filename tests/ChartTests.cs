/*
 * Draws a Temporal chart to bitmaps and checks pixel colours: a white grid edge before any sizing,
 * then, at 400 by 200 with a Y range of 50 down to 15, a green trace and a blue line on the row
 * that a reading of 30 maps to.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace YellowFrog.Tests
{
    public class ChartTests
    {
        [Fact]
        public void ReadingsAndWatermarksPlotAtTheirHeightsInsideTheGrid()
        {
            Form form = new Form();
            Temporal chart = new Temporal(form, 1, 0);
            Bitmap unsized = new Bitmap(chart.Width, chart.Height);   // never resized after it is built
            chart.DrawToBitmap(unsized, new Rectangle(0, 0, chart.Width, chart.Height));
            // Before any size or range is set, a point just inside the grid's right edge, 5 below
            // its top, paints white.
            Assert.Equal(Color.White.ToArgb(), unsized.GetPixel(chart.GridRight, chart.GridTop + 5).ToArgb());
            chart.Size = new Size(400, 200);            // the grid: left 40, top 40, 320 by 120
            chart.SetYRange(50, 15);
            chart.ClearWatermarks();
            chart.SetPoint(0, 30);
            // Both readings go to index 0, so the trace should stay within the grid's first few
            // columns.
            chart.SetPoint(0, 30);
            Bitmap bmp = new Bitmap(400, 200);
            for (int paint = 0; paint < 10; paint++)    // repaints without a new sample leave the trace
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 200));

            // 30 dBm is 20/35 of the grid's height below its top: y 40 + 68.
            Point[] trace = Enumerable.Range(0, 400 * 200).Select(i => new Point(i % 400, i / 400))
                .Where(p => bmp.GetPixel(p.X, p.Y).ToArgb() == Color.Green.ToArgb()).ToArray();
            Assert.NotEmpty(trace);
            // 120 × 20/35 is 68.57, so two pixels either side of row 108 are allowed.
            Assert.All(trace, p => Assert.InRange(p.Y, 106, 110));
            Assert.All(trace, p => Assert.InRange(p.X, 40, 46));
            Assert.Contains(Enumerable.Range(40, 320), x => bmp.GetPixel(x, 108).ToArgb() == Color.Blue.ToArgb());
            form.Dispose();
        }
    }
}
