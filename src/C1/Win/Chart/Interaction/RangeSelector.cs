using System;
using System.Drawing;
using C1.Chart;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// A range slider laid over the plot area of a chart along its x-axis; LowerValue and
    /// UpperValue select a range of the x data.
    /// </summary>
    public class RangeSelector : C1RangeSlider
    {
        private FlexChart _chart;

        /// <summary>
        /// Initializes a range selector on a chart and adds it to the chart's controls.
        /// </summary>
        public RangeSelector(FlexChart chart)
        {
            _chart = chart;
            BackColor = Color.Transparent;
            IsRangeBarVisible = false;
            ScrollBehavior = RangeSliderScrollBehavior.Range;
            Styles.BarStyle.SelectedAreaColor = Color.FromArgb(48, SystemColors.Highlight);
            chart.Rendered += OnChartRendered;
            chart.Controls.Add(this);
        }

        private void OnChartRendered(object sender, EventArgs e)
        {
            var r = _chart.PlotRect;
            // the values map inside the thumbs, so the thumbs stand just past the plot's edges
            Bounds = new Rectangle((int)r.Left - Thumb, (int)r.Top, (int)r.Width + 2 * Thumb, (int)r.Height);
            double min = _chart.AxisX.DataMin, max = _chart.AxisX.DataMax;
            if (DataUtils.IsValid(min) && DataUtils.IsValid(max) && (min != Minimum || max != Maximum))
            {
                var full = LowerValue == Minimum && UpperValue == Maximum;
                Maximum = max;
                Minimum = min;
                if (full)
                {
                    UpperValue = max;
                    LowerValue = min;
                }
            }
        }
    }
}
