/*
 * Checks the C1RangeSlider and the AxisScrollbar built on the same range idea. For the slider,
 * values are clamped and kept in order, and dragging moves a thumb or, with Range behaviour, the
 * whole range. The AxisScrollbar sits below an axis, writes its values to the axis Min and Max,
 * follows the data range on refresh, and gives Min and Max back when removed. Theme dictionaries
 * recolour both the chart and the scrollbar's child controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Win.Chart;
using C1.Win.Chart.Interaction;
using Xunit;

public class ScrollbarTests
{
    private class TestSlider : C1RangeSlider
    {
        /// <summary>
        /// A press, a single move and a release, all at y 10.
        /// </summary>
        public void Drag(int from, int to)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from, 10, 0));
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to, 10, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to, 10, 0));
        }
    }

    // 220 pixels wide: thumbs of 10 pixels at each end leave 200 pixels for the values 0 to 100.
    [Fact]
    public void SliderKeepsItsValuesInOrderAndDragsThumbsAndTheRange()
    {
        var slider = new TestSlider { Size = new Size(220, 20), LowerValue = 20, UpperValue = 60 };
        var changes = 0;
        slider.ValueChanged += (s, e) => changes++;
        // A lower value above the upper one is clamped to the upper value (60), and a negative one
        // is clamped to 0.
        slider.LowerValue = 80;
        Assert.Equal(new[] { 60.0, 60 }, new[] { slider.LowerValue, slider.UpperValue });
        slider.LowerValue = -5;
        Assert.Equal(0, slider.LowerValue);
        // The lower thumb, grabbed at 5, moves 40 pixels, which is 40 / 200 * 100 = 20 values,
        // from 0 to 20.
        slider.Drag(5, 45);
        Assert.Equal(20, slider.LowerValue);
        // Pixel 112 lies between the thumbs (lower at about 50, upper at about 130); by default,
        // dragging there changes nothing.
        slider.Drag(112, 122);
        Assert.Equal(new[] { 20.0, 60 }, new[] { slider.LowerValue, slider.UpperValue });
        slider.ScrollBehavior = RangeSliderScrollBehavior.Range;
        // With Range behaviour, the same 10-pixel drag moves both values by 5.
        slider.Drag(112, 122);
        Assert.Equal(25, slider.LowerValue, 6);
        Assert.Equal(65, slider.UpperValue, 6);
        // A click at 200, past the upper thumb and with no movement, shifts both values by 10. The
        // five changes counted are the two clamped sets, the thumb drag, the range drag and this
        // click.
        slider.Drag(200, 200);
        Assert.Equal(35, slider.LowerValue, 6);
        Assert.Equal(75, slider.UpperValue, 6);
        Assert.Equal(5, changes);
        using (var bmp = new Bitmap(220, 20))
        {
            slider.DrawToBitmap(bmp, slider.ClientRectangle);
            // 35 to 75 spans pixels 80 to 160, so 110 lies in the highlighted range and 75 lies
            // outside it on the grey track.
            Assert.Equal(SystemColors.Highlight.ToArgb(), bmp.GetPixel(110, 10).ToArgb());
            Assert.Equal(Color.LightGray.ToArgb(), bmp.GetPixel(75, 10).ToArgb());
        }
    }

    [Fact]
    public void ScrollbarPansTheAxisAndFollowsTheData()
    {
        using (var form = new Form { ClientSize = new Size(400, 300) })
        {
            var chart = Charts.Make();
            chart.Dock = DockStyle.Fill;
            form.Controls.Add(chart);
            form.Show();
            chart.Refresh();
            var height = chart.PlotRect.Height;
            // The constructor rejects a null axis and an axis not attached to a chart.
            Assert.Throws<ArgumentNullException>(() => new AxisScrollbar(null));
            Assert.Throws<ArgumentNullException>(() => new AxisScrollbar(new Axis()));
            var bar = new AxisScrollbar(chart.AxisX);
            chart.Refresh();
            // Three categories give -0.5 to 2.5: half a unit beyond the first and last index.
            Assert.Equal(new[] { -0.5, 2.5, -0.5, 2.5 }, new[] { bar.Minimum, bar.Maximum, bar.LowerValue, bar.UpperValue });
            var rect = chart.AxisX._axisSet.AxisRect;
            Assert.True(bar.Top > chart.PlotRect.Bottom + 10 && bar.Bottom <= rect.Bottom);
            // The scrollbar's values become the axis Min and Max. The right button then moves the
            // one-unit window to the end, 1.5 to 2.5.
            bar.LowerValue = 0;
            bar.UpperValue = 1;
            Assert.Equal(new[] { 0.0, 1 }, new[] { chart.AxisX.Min, chart.AxisX.Max });
            bar.Controls.OfType<Button>().First(b => b.Dock == DockStyle.Right).PerformClick();
            Assert.Equal(new[] { 1.5, 2.5 }, new[] { chart.AxisX.Min, chart.AxisX.Max });
            ((IList<Charts.Sale>)chart.DataSource).Add(new Charts.Sale { Month = "May", Sales = 3, Cost = 1 });
            chart.Refresh();
            // After a refresh, the added May category widens the maximum to 3.5, while an
            // explicitly set Minimum of -2 stays.
            Assert.Equal(new[] { -0.5, 3.5 }, new[] { bar.Minimum, bar.Maximum });
            bar.Minimum = -2;
            chart.Refresh();
            Assert.Equal(new[] { -2, 3.5 }, new[] { bar.Minimum, bar.Maximum });
            // Remove clears the axis Min and Max back to NaN and detaches the bar, and the plot
            // regains its full height.
            bar.Remove();
            Assert.True(double.IsNaN(chart.AxisX.Min) && double.IsNaN(chart.AxisX.Max));
            Assert.Null(bar.Parent);
            chart.Refresh();
            Assert.Equal(height, chart.PlotRect.Height);
        }
    }

    [Fact]
    public void SingleValuedDataWidensToAUnitAndDisablesTheScrollbar()
    {
        using (var form = new Form { ClientSize = new Size(400, 300) })
        {
            var chart = Charts.Make();
            chart.DataSource = new List<Charts.Sale> { new Charts.Sale { Month = "Jan" } };
            chart.Dock = DockStyle.Fill;
            form.Controls.Add(chart);
            form.Show();
            var bar = new AxisScrollbar(chart.AxisY);
            chart.Refresh();
            // A single value is widened to one unit around it, -0.5 to 0.5, and every child
            // control is disabled.
            Assert.Equal(new[] { -0.5, 0.5 }, new[] { bar.Minimum, bar.Maximum });
            Assert.All(bar.Controls.OfType<Control>(), c => Assert.False(c.Enabled));
        }
    }

    [Fact]
    public void ThemesColourTheChartAndTheScrollbar()
    {
        var chart = Charts.Make();
        var theme = new Dictionary<string, object> { { "BackColor", Color.Navy }, { "ForeColor", Color.White } };
        // The theme's BackColor fills the chart, and a null theme restores SystemColors.Control.
        chart.ThemeChanged(theme);
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(Color.Navy.ToArgb(), bmp.At(chart, 0.5, 7));
        chart.ThemeChanged(null);
        Assert.Equal(SystemColors.Control, chart.BackColor);
        var bar = new AxisScrollbar(chart.AxisX);
        // The scrollbar's child controls take the theme's BackColor, and a null theme takes it
        // away again.
        bar.ThemeChanged(theme);
        Assert.All(bar.Controls.OfType<Control>(), c => Assert.Equal(Color.Navy, c.BackColor));
        bar.ThemeChanged(null);
        Assert.All(bar.Controls.OfType<Control>(), c => Assert.NotEqual(Color.Navy, c.BackColor));
    }
}
