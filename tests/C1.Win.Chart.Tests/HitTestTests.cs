/*
 * Tests hit testing, clicks, hovering and custom rendering on the sample chart. P maps data
 * coordinates to control pixels; each test draws first, then hit-tests or simulates clicks and
 * mouse moves through TestChart's ClickAt and Hover. They cover the fields of a hit result, point
 * and series selection, legend toggling, tooltip text, and a custom render engine taking over
 * painting.
 */
using System.ComponentModel;
using System.Drawing;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

public class HitTestTests
{
    private static PointF P(FlexChart chart, double x, double y)
    {
        return chart.DataToPoint(new PointF((float)x, (float)y));
    }

    [Fact]
    public void HitTestFindsPointsLegendItemsAndAxes()
    {
        var chart = Charts.Make();
        Charts.Draw(chart).Dispose();
        // (0.2, 3) lies inside Jan's Cost column of 4, so the hit is expected on that symbol at
        // distance 0, with the label "Jan" as X.
        var hit = chart.HitTest(Point.Round(P(chart, 0.2, 3)));
        Assert.Equal(new object[] { "Cost", 0, "Jan", 4.0, 0.0, ChartElement.SeriesSymbol },
            new object[] { hit.Series.Name, hit.PointIndex, hit.X, hit.Y, hit.Distance, hit.ChartElement });
        var above = P(chart, 0.2, 4);
        // Ten pixels above the top of that column the hit falls on the plot area, about 10 pixels
        // from the symbol.
        hit = chart.HitTest(Point.Round(new PointF(above.X, above.Y - 10)));
        Assert.Equal(ChartElement.PlotArea, hit.ChartElement);
        Assert.Equal(10, hit.Distance, 0);
        // Measuring only along x gives 0, as the point is straight above the column.
        hit = chart.HitTest(Point.Round(new PointF(above.X, above.Y - 10)), MeasureOption.X);
        Assert.Equal(0, hit.Distance);
        // With 0 as the third argument the hit is expected on Sales, the first series, instead of
        // Cost.
        hit = chart.HitTest(Point.Round(new PointF(above.X, above.Y - 10)), MeasureOption.XY, 0);
        Assert.Equal("Sales", hit.Series.Name);
        // Legend item 1 is Cost's entry; its centre is hit-tested.
        var legend = chart.Legend._items[1].Center;
        hit = chart.HitTest(new Point((int)legend.X, (int)legend.Y));
        Assert.Equal(new object[] { ChartElement.Legend, "Cost" }, new object[] { hit.ChartElement, hit.Series.Name });
        // Eight pixels below the plot origin the hit is expected on the x axis.
        hit = chart.HitTest(Point.Round(new PointF(P(chart, 0, 0).X, P(chart, 0, 0).Y + 8)));
        Assert.Equal(new object[] { ChartElement.AxisX, chart.AxisX }, new object[] { hit.ChartElement, hit.Axis });
    }

    [Fact]
    public void ClicksSelectWithinTwoPixelsAndDataChangesClearThePoint()
    {
        var data = new BindingList<Charts.Sale>(Charts.Data());
        var chart = Charts.Make();
        chart.DataSource = data;
        chart.SmoothingMode = ChartSmoothingMode.HighSpeed;
        chart.SelectionMode = ChartSelectionMode.Point;
        Charts.Draw(chart).Dispose();
        // (1.2, 3) lies inside Feb's Cost column of 8, selecting Cost at point index 1.
        chart.ClickAt(P(chart, 1.2, 3));
        Assert.Equal(new object[] { "Cost", 1 }, new object[] { chart.SelectedSeries.Name, chart.SelectedIndex });
        using (var bmp = Charts.Draw(chart))
        {
            // The selected column is expected in red, while Apr's Cost column at 2.35 keeps its
            // orange.
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel((int)chart.AxisX.Convert(1.35), (int)P(chart, 0, 3).Y).ToArgb());
            Assert.Equal(Charts.Orange, bmp.GetPixel((int)chart.AxisX.Convert(2.35), (int)P(chart, 0, 3).Y).ToArgb());
        }
        // Three pixels above Feb's Cost column is too far and clears the selection; one pixel
        // above selects it again.
        chart.ClickAt(new PointF(P(chart, 1.2, 8).X, P(chart, 1.2, 8).Y - 3));
        Assert.Null(chart.SelectedSeries);
        chart.ClickAt(new PointF(P(chart, 1.2, 8).X, P(chart, 1.2, 8).Y - 1));
        // Adding to the BindingList is expected to leave no series and index -1, the state
        // Series.Unselect sets in Point mode.
        data.Add(new Charts.Sale { Month = "May", Sales = 1, Cost = 1 });
        Assert.Equal(new object[] { null, -1 }, new object[] { chart.SelectedSeries, chart.SelectedIndex });

        chart.SelectionMode = ChartSelectionMode.Series;
        var legend = chart.Legend._items[0].Center;
        // In Series mode a click on legend entry 0 selects Sales with no point, so the index stays
        // -1.
        chart.ClickAt(new PointF((float)legend.X, (float)legend.Y));
        Assert.Equal(new object[] { "Sales", -1 }, new object[] { chart.SelectedSeries.Name, chart.SelectedIndex });
    }

    [Fact]
    public void LegendToggleFlipsTheSeriesVisibility()
    {
        var chart = Charts.Make();
        chart.LegendToggle = true;
        Series changed = null;
        chart.SeriesVisibilityChanged += (s, e) => changed = e.Series;
        Charts.Draw(chart).Dispose();
        var legend = chart.Legend._items[1].Center;
        // The click is expected to set Cost's Visibility to Legend, and the Visibility setter
        // raises SeriesVisibilityChanged for that series; a second click restores Visible.
        chart.ClickAt(new PointF((float)legend.X, (float)legend.Y));
        Assert.Equal(SeriesVisibility.Legend, chart.Series[1].Visibility);
        Assert.Same(chart.Series[1], changed);
        chart.ClickAt(new PointF((float)legend.X, (float)legend.Y));
        Assert.Equal(SeriesVisibility.Visible, chart.Series[1].Visibility);
    }

    [Fact]
    public void TooltipsShowPointsAndAxisLabels()
    {
        var chart = Charts.Make();
        Charts.Draw(chart).Dispose();
        chart.Hover(P(chart, -0.2, 3));
        // Default tooltip: series name, a newline, then x label and value.
        Assert.Equal("Sales\nJan: 10", chart._tipText);
        // The template's {x} and {value} are expected to become "Feb" and "8".
        chart.Series[1].Tooltip = "{x} costs {value}";
        chart.Hover(P(chart, 1.2, 3));
        Assert.Equal("Feb costs 8", chart._tipText);
        var label = P(chart, 2, 0);
        // Twelve pixels below x = 2 lies the "Apr" axis label, which becomes the tooltip; 30
        // pixels to its right there is none.
        chart.Hover(new PointF(label.X, label.Y + 12));
        Assert.Equal("Apr", chart._tipText);
        chart.Hover(new PointF(label.X + 30, label.Y + 12));
        Assert.Null(chart._tipText);
        chart.AllowTooltips = false;
        chart.Hover(P(chart, -0.2, 3));
        Assert.Null(chart._tipText);
    }

    /// <summary>
    /// On Attach this engine renders the chart into its own 400 by 300 bitmap through a
    /// GdiRenderEngine bound to that bitmap's Graphics.
    /// </summary>
    private class Engine : ICustomRenderEngine
    {
        public Bitmap Bitmap = new Bitmap(400, 300);

        public void Attach(ISupportCustomRenderEngine chart)
        {
            var engine = new GdiRenderEngine();
            using (var g = Graphics.FromImage(Bitmap))
            {
                engine.Attach(g);
                chart.Render(engine, 400, 300);
            }
        }

        public void Detach()
        {
        }
    }

    [Fact]
    public void ACustomEngineTakesOverPainting()
    {
        var chart = Charts.Make();
        chart.Size = new Size(400, 300);
        var engine = new Engine();
        ((ISupportCustomRenderEngine)chart).Attach(engine);
        Assert.Equal(Charts.Blue, engine.Bitmap.At(chart, -0.2, 7));
        using (var bmp = new Bitmap(400, 300))
        {
            chart.DrawToBitmap(bmp, chart.ClientRectangle);
            // While the custom engine is attached the chart paints nothing, so the pixel stays 0,
            // the blank bitmap's value; after Detach normal painting returns.
            Assert.Equal(0, bmp.At(chart, -0.2, 7));
            ((ISupportCustomRenderEngine)chart).Detach();
            chart.DrawToBitmap(bmp, chart.ClientRectangle);
            Assert.Equal(Charts.Blue, bmp.At(chart, -0.2, 7));
        }
    }
}
