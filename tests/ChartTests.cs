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
            chart.Size = new Size(400, 200);            // the grid: left 40, top 40, 320 by 120
            chart.SetYRange(50, 15);
            chart.ClearWatermarks();
            chart.SetPoint(0, 30);
            chart.SetPoint(0, 30);
            Bitmap bmp = new Bitmap(400, 200);
            chart.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 200));

            // 30 dBm is 20/35 of the grid's height below its top: y 40 + 68.
            Point[] trace = Enumerable.Range(0, 400 * 200).Select(i => new Point(i % 400, i / 400))
                .Where(p => bmp.GetPixel(p.X, p.Y).ToArgb() == Color.Green.ToArgb()).ToArray();
            Assert.NotEmpty(trace);
            Assert.All(trace, p => Assert.InRange(p.Y, 106, 110));
            Assert.All(trace, p => Assert.InRange(p.X, 40, 46));
            Assert.Contains(Enumerable.Range(40, 320), x => bmp.GetPixel(x, 108).ToArgb() == Color.Blue.ToArgb());
            form.Dispose();
        }
    }
}
