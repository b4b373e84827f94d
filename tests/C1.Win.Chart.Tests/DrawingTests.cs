/*
 * Renders the sample chart (Sales columns blue, Cost orange, over three months) and checks pixel
 * colours at data coordinates mapped through DataToPoint or the axes' Convert. The tests cover a
 * docked chart on a form, horizontal bars, drawing at an offset, agreement between reported ranges
 * and coordinates, and DirectX mode through BufferedRenderEngine.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

public class DrawingTests
{
    // Sales columns sit left of each x item and Cost columns right of it; y = 7 misses the grid.
    [Fact]
    public void PaintDrawsColumnsBelowADockedToolStrip()
    {
        using (var form = new Form { ClientSize = new Size(400, 300) })
        {
            var chart = Charts.Make();
            chart.Dock = DockStyle.Fill;
            var bar = new ToolStrip { Dock = DockStyle.Top };
            // The tool strip docks inside the chart, and the plot area is expected to start below
            // it.
            chart.Controls.Add(bar);
            form.Controls.Add(chart);
            // Showing the form creates the handles and applies Dock = Fill, so the chart takes the
            // 400 by 300 client area.
            form.Show();
            using (var bmp = new Bitmap(400, 300))
            {
                chart.DrawToBitmap(bmp, chart.ClientRectangle);
                Assert.True(chart.PlotRect.Top > bar.Height);
                Assert.Equal(Charts.Blue, bmp.At(chart, -0.2, 7));
                Assert.Equal(Charts.Orange, bmp.At(chart, 1.2, 7));
                // x = 0.5 falls between Jan's Cost column and Feb's Sales column, so only
                // background is expected there.
                Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, 0.5, 7));
            }
        }
    }

    [Fact]
    public void BarChartDrawsHorizontalBars()
    {
        var chart = Charts.Make();
        chart.ChartType = ChartType.Bar;
        using (var bmp = Charts.Draw(chart))
        {
            // In a bar chart the x axis runs vertically, so AxisX.Convert gives a pixel row and
            // AxisY.Convert a pixel column, hence the swapped GetPixel arguments.
            var x = chart.AxisX.Convert(-0.2);
            var y = chart.AxisY.Convert(7);
            Assert.Equal(Charts.Blue, bmp.GetPixel((int)y, (int)x).ToArgb());
            // 12 lies past the end of Jan's Sales bar of 10.
            Assert.Equal(chart.BackColor.ToArgb(), bmp.GetPixel((int)chart.AxisY.Convert(12), (int)x).ToArgb());
        }
    }

    [Fact]
    public void DrawChartDrawsAtTheOffset()
    {
        var chart = Charts.Make();
        using (var bmp = new Bitmap(500, 400))
        {
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // The chart fills 400 by 300 starting at (100, 80); the pixel (90, 300) lies left
                // of it and keeps the white of Clear.
                chart.DrawChart(g, new Point(100, 80), new Size(400, 300));
            }
            Assert.True(chart.PlotRect.Left > 100 && chart.PlotRect.Top > 80);
            Assert.Equal(Charts.Blue, bmp.At(chart, -0.2, 7));
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(90, 300).ToArgb());
        }
    }

    [Fact]
    public void CoordinatesAgreeWithTheDrawing()
    {
        var chart = Charts.Make();
        var rendered = 0;
        chart.Rendered += (s, e) => rendered++;
        Charts.Draw(chart).Dispose();
        // One DrawChart is expected to raise Rendered exactly once.
        Assert.Equal(1, rendered);
        var range = chart.GetDataRange();
        // Worked: x runs over items 0 to 2 (width 2), y from the smallest value 4 (Jan Cost) to
        // the largest 20 (Feb Sales), height 16.
        Assert.Equal(new[] { 0.0, 4, 2, 16 }, new[] { range.Left, range.Top, range.Width, range.Height });
        // The y axis is expected to start at 0 for these columns, with DataMin 0 although the data
        // range above starts at 4.
        Assert.Equal(new[] { 0.0, 20, 0, 20 }, new[] { chart.AxisY.ActualMin, chart.AxisY.ActualMax, chart.AxisY.DataMin, chart.AxisY.DataMax });
        Assert.Equal(new[] { -0.5, 2.5 }, new[] { chart.AxisX.ActualMin, chart.AxisX.ActualMax });
        var p = chart.DataToPoint(new PointF(0, 20));
        // Worked: x = 0 is 0.5 into the x span of 3, one sixth of the plot width; y = 20 equals
        // ActualMax, the plot's top edge.
        Assert.Equal(new PointF(chart.PlotRect.Left + chart.PlotRect.Width / 6, chart.PlotRect.Top), p);
        Assert.Equal(new PointF(1, 10), chart.PointToData(chart.DataToPoint(new PointF(1, 10))));
    }

    [Fact]
    public void DirectXModeRendersThroughTheBufferedEngine()
    {
        using (var form = new Form { ClientSize = new Size(400, 300) })
        {
            var chart = Charts.Make();
            chart.Dock = DockStyle.Fill;
            chart.RenderMode = RenderMode.DirectX;
            chart.SmoothingMode = ChartSmoothingMode.HighSpeed;
            // A red 1 by 1 image tiled as background makes pixel (2, 2) of the engine bitmap red.
            chart.BackgroundImage = new Bitmap(1, 1);
            ((Bitmap)chart.BackgroundImage).SetPixel(0, 0, Color.Red);
            chart.BackgroundImageLayout = ImageLayout.Tile;
            BufferedRenderEngine engine = null;
            var smoothing = System.Drawing.Drawing2D.SmoothingMode.Default;
            // Captures the engine and its smoothing when the paint runs; HighSpeed is expected to
            // become SmoothingMode.None.
            chart.Rendered += (s, e) =>
            {
                engine = e.Engine as BufferedRenderEngine;
                smoothing = engine._grfx.SmoothingMode;
            };
            form.Controls.Add(chart);
            form.Show();
            chart.Refresh();
            // Refresh and DoEvents make the paint, and so the Rendered handler, run before the
            // asserts.
            Application.DoEvents();
            Assert.Equal(System.Drawing.Drawing2D.SmoothingMode.None, smoothing);
            Assert.Equal(Charts.Blue, engine._bitmap.At(chart, -0.2, 7));
            Assert.Equal(Color.Red.ToArgb(), engine._bitmap.GetPixel(2, 2).ToArgb());
        }
    }
}
