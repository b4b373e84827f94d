/*
 * Checks PieChart drawing, hit testing, tooltips, donuts, several pies side by side, and data
 * labels at each position. TestPie exposes mouse moves and records the share of hidden labels that
 * the chart reports, and At turns an angle and a share of the radius into a pixel inside one of n
 * pies. AngleEngine captures the angle of rotated label text when RenderChart is called with it
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

public class PieTests
{
    /// <summary>A pie chart that tests can hover and that records the share of hidden labels.</summary>
    private class TestPie : PieChart, IMetricProvider
    {
        /// <summary>
        /// NaN until the chart reports a metric; SetMetric stores the value of every metric,
        /// whatever its name.
        /// </summary>
        public double Hidden = double.NaN;

        public void Hover(Point p)
        {
            OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
        }

        void IMetricProvider.SetMetric(string name, double value)
        {
            Hidden = value;
        }
    }

    // Sales of Jan, Feb and Apr: 10, 20 and 15 of 45, from the top clockwise.
    private static TestPie Make()
    {
        return new TestPie { DataSource = Charts.Data(), Binding = "Sales", BindingName = "Month" };
    }

    /// <summary>The point at the angle in degrees and the share of the radius of pie g of n.</summary>
    private static Point At(FlexChartBase pie, double angle, double share, int g = 0, int n = 1)
    {
        // The plot width is split into n equal cells, and the radius is half the smaller of cell
        // width and plot height, times share. Angles go clockwise because screen y grows downward.
        // For example, a plot of 400 by 300 with n 1, share 0.5 and angle 0 gives d = 75 and the
        // point (275, 150).
        var r = pie._renderBase.PlotRect;
        var cell = r.Width / n;
        var d = Math.Min(cell, r.Height) / 2 * share;
        return Point.Round(new PointF((float)(r.Left + cell * (g + 0.5) + d * Math.Cos(angle * Math.PI / 180)), (float)(r.Top + r.Height / 2 + d * Math.Sin(angle * Math.PI / 180))));
    }

    private static int Pixel(Bitmap bmp, Point p)
    {
        return bmp.GetPixel(p.X, p.Y).ToArgb();
    }

    [Fact]
    public void SlicesDonutsAndSeveralPiesAreDrawnAndHit()
    {
        var pie = Make();
        using (var bmp = Charts.Draw(pie))
        {
            // Jan takes 80 degrees from -90 to -10 (middle -50), and Feb takes 160 degrees from
            // -10 to 150 (middle 70). Only slices with a non-empty legend rect are counted, and
            // there are three.
            Assert.Equal(Charts.Blue, Pixel(bmp, At(pie, -50, 0.5)));
            Assert.Equal(Charts.Orange, Pixel(bmp, At(pie, 70, 0.5)));
            Assert.Equal(3, pie.Legend._items.Count(i => i != _Rect.Empty));
        }
        // A hit inside a slice gives its name, its value and distance 0.
        var hit = pie.HitTest(At(pie, 70, 0.5));
        Assert.Equal(new object[] { "Feb", 20.0, 0.0 }, new object[] { hit.X, hit.Y, hit.Distance });
        // At 1.2 radii the hit is 0.2 radii outside. The height is the limiting side here, so the
        // radius is half of it and the distance is 0.1 times the height.
        hit = pie.HitTest(At(pie, 70, 1.2));
        Assert.Equal("Feb", hit.X);
        Assert.InRange(hit.Distance, 0.1 * pie._renderBase.PlotRect.Height - 1, 0.1 * pie._renderBase.PlotRect.Height + 1);
        pie.Hover(At(pie, 70, 0.5));
        Assert.Equal("Feb: 20", pie._tipText);
        // With InnerRadius 0.5, the point at 0.3 radii lies in the hole and shows the back colour.
        pie.InnerRadius = 0.5;
        using (var bmp = Charts.Draw(pie))
        {
            Assert.Equal(pie.BackColor.ToArgb(), Pixel(bmp, At(pie, -50, 0.3)));
            Assert.Equal(Charts.Blue, Pixel(bmp, At(pie, -50, 0.8)));
        }
        // Two bindings give two pies. The second, Cost (4, 8, 12 of 24), has Jan from -90 to -30
        // (blue at -65) and Feb from -30 to 90 (orange at -20).
        pie.Binding = "Sales,Cost";
        using (var bmp = Charts.Draw(pie))
        {
            Assert.Equal(Charts.Blue, Pixel(bmp, At(pie, -65, 0.8, 1, 2)));
            Assert.Equal(Charts.Orange, Pixel(bmp, At(pie, -20, 0.8, 1, 2)));
        }
        // Two pies with outside labels leave no room for a pie at this size: nothing is drawn for it.
        pie.DataLabel.Position = PieLabelPosition.Outside;
        pie.DataLabel.Content = "{name}: {value}";
        Charts.Draw(pie, 300, 200).Dispose();
    }

    [Fact]
    public void LabelsAtEveryPositionRaiseTheLabelEvents()
    {
        var pie = Make();
        pie.DataLabel.Content = "{name} {value}";
        pie.DataLabel.Border = true;
        pie.DataLabel.ConnectingLine = true;
        var rendered = new List<string>();
        // At every position, point 2 is cancelled and point 1 is renamed, so only "Jan 10" and
        // "changed" reach LabelRendered.
        pie.LabelRendering += (s, e) =>
        {
            e.Cancel = e.PointIndex == 2;
            e.Text = e.PointIndex == 1 ? "changed" : e.Text;
        };
        pie.LabelRendered += (s, e) => rendered.Add(e.Text);
        foreach (var position in new[] { PieLabelPosition.Inside, PieLabelPosition.Center, PieLabelPosition.Outside, PieLabelPosition.Radial, PieLabelPosition.Circular })
        {
            rendered.Clear();
            pie.DataLabel.Position = position;
            using (var bmp = Charts.Draw(pie))
                Assert.Equal(new[] { "Jan 10", "changed" }, rendered);
        }
    }

    /// <summary>An engine that records the angles of rotated text.</summary>
    private class AngleEngine : GdiRenderEngine, IRenderEngine2
    {
        public List<double> Angles = new List<double>();

        /// <summary>
        /// Records the rounded, clamped angle and does not call the base engine, so no rotated text
        /// is drawn.
        /// </summary>
        void IRenderEngine2.DrawStringRotated(string s, double cx, double cy, double angle, bool border)
        {
            Angles.Add(Math.Round(MathUtils.ClampAngle(angle)));
        }
    }

    [Fact]
    public void RadialLabelsRunAlongTheirSlices()
    {
        var pie = Make();
        pie.DataLabel.Position = PieLabelPosition.Radial;
        pie.DataLabel.Content = "{name}";
        var engine = new AngleEngine();
        using (var bmp = new Bitmap(400, 300))
        using (var g = Graphics.FromImage(bmp))
        {
            // Calling RenderChart with this engine routes rotated text through the override above.
            engine.Attach(g);
            pie._renderBase.RenderChart(pie, engine, 400, 300);
        }
        // The slices' middles are at -50, 70 and 210 degrees clockwise; the last reads left to right.
        Assert.Equal(new double[] { -50, 70, 30 }, engine.Angles);
    }

    [Fact]
    public void LabelsThatDoNotFitAreHiddenOrTrimmed()
    {
        var pie = Make();
        pie.DataLabel.Position = PieLabelPosition.Radial;
        pie.DataLabel.Content = "{name} has a label longer than the radius of the pie";
        var rendered = new List<string>();
        pie.LabelRendered += (s, e) => rendered.Add(e.Text);
        // A radial label longer than the radius is dropped under Hide and shortened with "..."
        // under Trim, so under Trim all three appear and keep the start of their text.
        pie.DataLabel.Overlapping = PieLabelOverlapping.Hide;
        Charts.Draw(pie).Dispose();
        Assert.Empty(rendered);
        pie.DataLabel.Overlapping = PieLabelOverlapping.Trim;
        Charts.Draw(pie).Dispose();
        Assert.Equal(3, rendered.Count);
        Assert.All(rendered, t => Assert.EndsWith("...", t));
        Assert.StartsWith("Jan has", rendered[0]);
    }

    [Fact]
    public void AutoLabelsHideOverlapsAndEachPieLaysOutItsOwn()
    {
        var pie = Make();
        // One slice of 100 among 23 slices of 1 crowds the small labels, so Auto hides between 30%
        // and 99% of them.
        pie.DataSource = Enumerable.Range(0, 24).Select(i => new Charts.Sale { Month = "Month " + i, Sales = i == 0 ? 100 : 1, Cost = 1 }).ToList();
        pie.DataLabel.Position = PieLabelPosition.Auto;
        pie.DataLabel.Content = "{name}";
        Charts.Draw(pie).Dispose();
        Assert.InRange(pie.Hidden, 0.3, 0.99);
        pie.DataSource = Charts.Data();
        pie.Binding = "Sales,Cost";
        using (var bmp = Charts.Draw(pie, 600, 300))
        {
            Assert.Equal(0, pie.Hidden);
            var p = pie._renderBase.PlotRect;
            var r = new Rectangle((int)p.Left, (int)p.Top, (int)p.Width, (int)p.Height);
            // Counts dark pixels, the label text, in one half of the plot. Both halves need more
            // than 20, so each of the two pies at 600 by 300 places its own labels and none are
            // hidden.
            Func<int, int, int> dark = (x0, x1) => Enumerable.Range(x0, x1 - x0).Sum(x => Enumerable.Range(r.Top, r.Height).Count(y => bmp.GetPixel(x, y).GetBrightness() < 0.3));
            Assert.True(dark(r.Left, r.Left + r.Width / 2) > 20 && dark(r.Left + r.Width / 2, r.Right) > 20);
        }
        pie.Binding = "Sales,Units";
        using (var bmp = Charts.Draw(pie, 600, 300))
            Assert.Equal(0, pie.Hidden);
    }
}
