/*
 * Checks how FlexChart options change layout and rendering. Each check either draws the chart to a
 * bitmap and samples pixels at data coordinates, or reads axis ranges and plot rectangles after a
 * draw. The options covered are cluster size, stacking, rotation, plot margin, axes on top, a
 * series' own Y axis, plot areas in rows, series visibility, and data label templates with their
 * rendering events. The shared chart has a Sales series (blue) and a Cost series (orange) over
 * Jan, Feb and Apr, with Sales 10, 20, 15 and Cost 4, 8, 12.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void ClusterSizeAndStackingPlaceTheColumns()
    {
        var chart = Charts.Make();
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, 0.42, 3));
        // With ClusterSize 100 the columns fill the whole category, so the Cost column of Jan (4)
        // now covers x 0.42 at y 3.
        chart.Options.ClusterSize = 100;
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(Charts.Orange, bmp.At(chart, 0.42, 3));
        // When stacked, Feb totals 20 + 8 = 28, so Sales is blue up to 20 and Cost is orange from
        // 20 to 28, sampled at 26. The largest total, 28, gives an axis maximum of 30.
        chart.Stacking = Stacking.Stacked;
        using (var bmp = Charts.Draw(chart))
        {
            Assert.Equal(30, chart.AxisY.ActualMax);
            Assert.Equal(Charts.Blue, bmp.At(chart, 1, 18));
            Assert.Equal(Charts.Orange, bmp.At(chart, 1, 26));
        }
        // At 100 percent, Jan Sales is 10 of 14, about 71.4%, so 66 is blue and 77 is orange, with
        // the axis fixed at 100.
        chart.Stacking = Stacking.Stacked100pc;
        using (var bmp = Charts.Draw(chart))
        {
            Assert.Equal(100, chart.AxisY.ActualMax);
            Assert.Equal(Charts.Blue, bmp.At(chart, 0, 66));
            Assert.Equal(Charts.Orange, bmp.At(chart, 0, 77));
        }
    }

    [Fact]
    public void RotatedPutsTheXAxisUpright()
    {
        var chart = Charts.Make();
        // With Rotated, the X axis runs vertically and the Jan Sales value of 10 is measured along
        // the horizontal axis: blue at 9.8 and background at 10.2. PointToData undoes DataToPoint
        // in this orientation too.
        chart.Rotated = true;
        using (var bmp = Charts.Draw(chart))
        {
            Assert.Equal(Charts.Blue, bmp.At(chart, -0.2, 9.8));
            Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, -0.2, 10.2));
        }
        Assert.Equal(new PointF(1, 10), chart.PointToData(chart.DataToPoint(new PointF(1, 10))));
        chart.ChartType = ChartType.Bar;
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(Charts.Blue, bmp.At(chart, -0.2, 7));
    }

    [Fact]
    public void PlotMarginPlacesThePlotAndAxesOnTopDrawsTheGridOverTheData()
    {
        var chart = Charts.Make();
        // HighSpeed keeps lines unantialiased, so the grid pixel compared below is exactly
        // LightGray rather than a blend.
        chart.SmoothingMode = ChartSmoothingMode.HighSpeed;
        chart.PlotMargin = new Padding(50, 0, 0, 60);
        using (var bmp = Charts.Draw(chart))
        {
            Assert.Equal(60, chart.PlotRect.Left);
            Assert.Equal(230, chart.PlotRect.Bottom);
            Assert.Equal(Charts.Blue, bmp.At(chart, 0.8, 10));
        }
        // With AxesOnTop, the y 10 grid line is drawn over the Feb Sales column at x 0.8, which
        // was blue before.
        chart.AxesOnTop = true;
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(Color.LightGray.ToArgb(), bmp.At(chart, 0.8, 10));
    }

    [Fact]
    public void ASeriesAxisHasItsOwnScaleAndMinMaxFixIt()
    {
        var chart = Charts.Make();
        var axis = new Axis { AxisType = AxisType.Y, Position = Position.Right };
        chart.Series[1].AxisY = axis;
        using (var bmp = Charts.Draw(chart))
        {
            // The main axis scales to Sales alone (max 20), while the new right axis scales to
            // Cost alone (max 12, shown as 15) and lies right of the plot. Apr Cost of 12 is
            // orange at 11.5 on its own axis.
            Assert.Equal(new[] { 20.0, 15 }, new[] { chart.AxisY.ActualMax, axis.ActualMax });
            Assert.True(axis._axisSet.AxisRect.Left >= chart.PlotRect.Right);
            Assert.Equal(Charts.Orange, bmp.GetPixel((int)chart.AxisX.Convert(2.2), (int)axis.Convert(11.5)).ToArgb());
        }
        axis.Min = 5;
        axis.Max = 10;
        Charts.Draw(chart).Dispose();
        Assert.Equal(new[] { 5.0, 10 }, new[] { axis.ActualMin, axis.ActualMax });
        // Setting Min and Max to NaN returns the axis to its automatic range of 0 to 15.
        axis.Min = axis.Max = double.NaN;
        Charts.Draw(chart).Dispose();
        Assert.Equal(new[] { 0.0, 15 }, new[] { axis.ActualMin, axis.ActualMax });
    }

    [Fact]
    public void PlotAreasSplitThePlotIntoRows()
    {
        var chart = Charts.Make();
        Charts.Draw(chart).Dispose();
        var left = chart.PlotRect.Left;
        chart.PlotAreas.Add(new PlotArea { Name = "top", Row = 0 });
        chart.PlotAreas.Add(new PlotArea { Name = "bottom", Row = 1 });
        // The main Y axis goes to the top row and Cost's new axis to the bottom row. Adding a left
        // axis in another row leaves the plot's left edge where it was, the top axis has 0 at the
        // middle of the plot, and the bottom axis has 0 at its bottom.
        chart.AxisY.PlotAreaName = "top";
        var axis = new Axis { AxisType = AxisType.Y, Position = Position.Left, PlotAreaName = "bottom", Max = 20, MajorTickMarks = TickMark.None };
        chart.Series[1].AxisY = axis;
        using (var bmp = Charts.Draw(chart))
        {
            var r = chart.PlotRect;
            Assert.Equal(left, r.Left);
            Assert.Equal(r.Top + r.Height / 2, chart.AxisY.Convert(0), 3);
            Assert.Equal(r.Bottom, axis.Convert(0), 3);
            Assert.Equal(Charts.Orange, bmp.GetPixel((int)chart.AxisX.Convert(0.2), (int)axis.Convert(3)).ToArgb());
        }
    }

    [Fact]
    public void VisibilityDecidesPlotAndLegend()
    {
        var chart = Charts.Make();
        // Legend visibility keeps Sales out of the plot, so no blue is found along the plot's
        // bottom rows, while Plot visibility draws Cost but leaves its legend item empty.
        chart.Series[0].Visibility = SeriesVisibility.Legend;
        chart.Series[1].Visibility = SeriesVisibility.Plot;
        using (var bmp = Charts.Draw(chart))
        {
            var r = Rectangle.Truncate(chart.PlotRect);
            Assert.DoesNotContain(Charts.Blue, Enumerable.Range(r.Left, r.Width).Select(x => bmp.GetPixel(x, r.Bottom - 2).ToArgb()));
            Assert.Equal(Charts.Orange, bmp.At(chart, -0.2, 3));
            Assert.Equal(new[] { false, true }, chart.Legend._items.Select(i => i == _Rect.Empty));
        }
        // Hidden leaves Cost out of both, and its legend item stays empty.
        chart.Series[1].Visibility = SeriesVisibility.Hidden;
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(new[] { false, true }, chart.Legend._items.Select(i => i == _Rect.Empty));
    }

    [Fact]
    public void DataLabelsFollowTheTemplateAndTheLabelEvents()
    {
        var chart = Charts.Make();
        chart.DataLabel.Position = LabelPosition.Top;
        chart.DataLabel.Content = "{seriesName} {x}: {y}";
        chart.DataLabel.Offset = 5;
        var rendering = new List<string>();
        var rendered = new List<RenderDataLabelEventArgs>();
        // LabelRendering sees every label in series order, then point order, with the template
        // filled in. Cancelling point 1 drops the Feb labels, and the replaced text for point 2 is
        // what LabelRendered receives.
        chart.LabelRendering += (s, e) =>
        {
            rendering.Add(e.Text);
            e.Cancel = e.PointIndex == 1;
            e.Text = e.PointIndex == 2 ? "changed" : e.Text;
        };
        chart.LabelRendered += (s, e) => rendered.Add(e);
        Charts.Draw(chart).Dispose();
        Assert.Equal(new[] { "Sales Jan: 10", "Sales Feb: 20", "Sales Apr: 15", "Cost Jan: 4", "Cost Feb: 8", "Cost Apr: 12" }, rendering);
        Assert.Equal(new[] { "Sales Jan: 10", "changed", "Cost Jan: 4", "changed" }, rendered.Select(e => e.Text));
        // The first label, placed at Top with an offset of 5, lies more than 5 + 8 pixels above
        // the top of the Jan Sales column.
        Assert.True(rendered[0].Point.Y < chart.DataToPoint(new PointF(-0.2f, 10)).Y - 5 - 8);
    }
}
