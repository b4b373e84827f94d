/*
 * Tests for x-axis group bands, the LineMarker and the RangeSelector. ClickBand draws the chart,
 * scans the x axis rectangle downward along its horizontal centre for the first pixel row that the
 * axis hit-tests as the wanted band level, and clicks there. The tests track GroupVisibilityLevel,
 * marker lines, selector values and the way both overlays stop tooltips.
 */
using System.Drawing;
using System.Linq;
using C1.Chart;
using C1.Win.Chart;
using C1.Win.Chart.Interaction;
using Xunit;

public class InteractionTests
{
    /// <summary>Draws the chart and clicks the x-axis group band of the level (0 innermost).</summary>
    private static void ClickBand(TestChart chart, int level)
    {
        Charts.Draw(chart).Dispose();
        var r = chart.AxisX._axisSet.AxisRect;
        // First throws if no row in the axis rectangle hits the level, failing the test.
        var y = Enumerable.Range((int)r.Top, (int)r.Height).First(v => chart.AxisX._axis.HitTest(r.Center.X, v) == level);
        chart.ClickAt(new PointF((float)r.Center.X, y));
    }

    [Fact]
    public void GroupBandsCollapseAndClicksChangeTheLevel()
    {
        var chart = Charts.Make();
        // Groups by month and then quarter, giving the axis two bands; its height is measured with
        // all bands open.
        chart.AxisX.GroupNames = "Month,Quarter";
        Charts.Draw(chart).Dispose();
        var open = chart.AxisX._axisSet.AxisRect.Height;
        chart.AxisX.GroupVisibilityLevel = 1;
        Charts.Draw(chart).Dispose();
        // Level 1 is expected to shrink the axis area by more than 8 pixels.
        Assert.True(chart.AxisX._axisSet.AxisRect.Height < open - 8);
        // Clicking band 1 toggles between levels 1 and 2; below, band 0 toggles between -2 and -1,
        // while at level 0 a click on band 1 changes nothing.
        ClickBand(chart, 1);
        Assert.Equal(2, chart.AxisX.GroupVisibilityLevel);
        ClickBand(chart, 1);
        Assert.Equal(1, chart.AxisX.GroupVisibilityLevel);
        chart.AxisX.GroupVisibilityLevel = -2;
        ClickBand(chart, 0);
        Assert.Equal(-1, chart.AxisX.GroupVisibilityLevel);
        ClickBand(chart, 0);
        Assert.Equal(-2, chart.AxisX.GroupVisibilityLevel);
        chart.AxisX.GroupVisibilityLevel = 0;
        ClickBand(chart, 1);
        Assert.Equal(0, chart.AxisX.GroupVisibilityLevel);
        chart.AxisX.GroupVisibilityLevel = 1;
        // Giving the series the chart's own x axis calls Rebind through Set; the band click is
        // still expected to toggle 1 to 2.
        chart.Series[0].AxisX = chart.AxisX;
        ClickBand(chart, 1);
        Assert.Equal(2, chart.AxisX.GroupVisibilityLevel);
    }

    [Fact]
    public void LineMarkerDrawsThroughTheMouseAndStopsTooltips()
    {
        var chart = Charts.Make();
        chart.SmoothingMode = ChartSmoothingMode.HighSpeed;
        var marker = new LineMarker(chart) { Visible = true };
        Charts.Draw(chart).Dispose();
        // (0.5, 17) lies between columns and above them, so only the marker lines can colour
        // nearby pixels.
        var p = Point.Round(chart.DataToPoint(new PointF(0.5f, 17)));
        chart.Hover(p);
        using (var bmp = Charts.Draw(chart))
        {
            // The marker's lines are expected in ForeColor 30 pixels below and 30 pixels right of
            // the mouse, and no tooltip is shown.
            Assert.Equal(chart.ForeColor.ToArgb(), bmp.GetPixel(p.X, p.Y + 30).ToArgb());
            Assert.Equal(chart.ForeColor.ToArgb(), bmp.GetPixel(p.X + 30, p.Y).ToArgb());
        }
        Assert.Null(chart._tipText);
        marker.Visible = false;
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(chart.BackColor.ToArgb(), bmp.GetPixel(p.X, p.Y + 30).ToArgb());
    }

    [Fact]
    public void RangeSelectorFollowsTheXDataAndStopsTooltips()
    {
        var chart = Charts.Make();
        chart.Size = new Size(400, 300);
        // The selector is expected to become a child control of the chart, with limits and values
        // following the x axis from -0.5 to 2.5.
        var selector = new RangeSelector(chart);
        var changed = 0;
        selector.ValueChanged += (s, e) => changed++;
        Charts.Draw(chart).Dispose();
        Assert.Same(chart, selector.Parent);
        Assert.Equal(new[] { -0.5, 2.5, -0.5, 2.5 }, new[] { selector.Minimum, selector.Maximum, selector.LowerValue, selector.UpperValue });
        selector.LowerValue = 0.5;
        using (var bmp = new Bitmap(selector.Width, selector.Height))
        {
            selector.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
            var x = (int)chart.DataToPoint(new PointF(0.5f, 0)).X - selector.Left;
            // With LowerValue 0.5, pixels just left of x = 0.5 are expected light gray and those
            // just right of it not.
            Assert.Equal(Color.LightGray.ToArgb(), bmp.GetPixel(x - 2, 5).ToArgb());
            Assert.NotEqual(Color.LightGray.ToArgb(), bmp.GetPixel(x + 2, 5).ToArgb());
        }
        Assert.True(changed > 0);
        chart.Hover(chart.DataToPoint(new PointF(-0.2f, 3)));
        Assert.Null(chart._tipText);
        // Removing the selector from the chart's controls brings tooltips back.
        chart.Controls.Remove(selector);
        chart.Hover(chart.DataToPoint(new PointF(-0.2f, 3)));
        Assert.Equal("Sales\nJan: 10", chart._tipText);
    }
}
