using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// Drives the animation of a chart: the progress from 0 to 1, and the bounds of each frame
    /// between the last drawn columns (or the axis) and the new ones.
    /// </summary>
    public class AnimationController
    {
        private FlexChart _chart;
        private Dictionary<ISeries, double[]> _last = new Dictionary<ISeries, double[]>();
        private Dictionary<ISeries, ChartType?> _types = new Dictionary<ISeries, ChartType?>();
        private Dictionary<ISeries, double[]> _from;
        private DateTime _start;

        /// <summary>Initializes the animation of a chart.</summary>
        public AnimationController(FlexChart chart)
        {
            _chart = chart;
            AnimationLoad = new AnimationLoadOptions();
            AnimationUpdate = new AnimationOptions();
            AnimationProgress = 1;
        }

        /// <summary>Gets the load animation options.</summary>
        public AnimationLoadOptions AnimationLoad { get; private set; }
        /// <summary>Gets the update animation options.</summary>
        public AnimationOptions AnimationUpdate { get; private set; }
        /// <summary>Gets or sets which changes are animated.</summary>
        public AnimationSettings AnimationSettings { get; set; }
        /// <summary>Gets the progress of the running animation; 1 when none runs.</summary>
        public double AnimationProgress { get; private set; }

        /// <summary>Fires for each series in each frame.</summary>
        public event EventHandler<AnimationTransformEventArgs> AnimationTransform;

        /// <summary>Gets whether a redraw animates: Update once something was drawn, Load before.</summary>
        public bool UpdateChart
        {
            get { return (AnimationSettings & (_last.Count > 0 ? AnimationSettings.Update : AnimationSettings.Load)) != 0; }
        }

        /// <summary>Gets whether a series' chart type changed since it was last drawn, with Update set.</summary>
        public bool IsSwitchSeriesChartType
        {
            get { return (AnimationSettings & AnimationSettings.Update) != 0 && GetSwitchSeries().Length > 0; }
        }

        /// <summary>Gets the series whose chart type changed since they were last drawn.</summary>
        public ISeries[] GetSwitchSeries()
        {
            return _chart.Series.Where(s => GetSwitchSeriesChartType(s)).ToArray<ISeries>();
        }

        /// <summary>Tells whether the series' chart type changed since it was last drawn.</summary>
        public bool GetSwitchSeriesChartType(ISeries series)
        {
            return _types.ContainsKey(series) && _types[series] != series.ChartType;
        }

        /// <summary>Forgets the series that left the chart.</summary>
        public void UpdateFromChart()
        {
            foreach (var s in _last.Keys.Where(s => !_chart.Series.Contains((Series)s)).ToList())
            {
                _last.Remove(s);
                _types.Remove(s);
            }
        }

        /// <summary>Starts an animation from the bounds drawn last.</summary>
        public void PrepareData()
        {
            _from = new Dictionary<ISeries, double[]>(_last);
            _start = DateTime.Now;
            AnimationProgress = 0;
        }

        /// <summary>Advances the progress by the time passed; false at the end.</summary>
        public bool UpdateAnimation()
        {
            var duration = _from.Count == 0 ? AnimationLoad.Duration : AnimationUpdate.Duration;
            AnimationProgress = Math.Min(1, (DateTime.Now - _start).TotalMilliseconds / Math.Max(1, duration));
            return AnimationProgress < 1;
        }

        /// <summary>Ends the animation.</summary>
        public void ClearSnapshot()
        {
            _from = null;
            AnimationProgress = 1;
        }

        /// <summary>
        /// Returns the bounds of the current frame: each column (base corner, value corner) moves
        /// from its last drawn bounds, or grows from its base along the value axis when it has
        /// none or its series switched chart type; AnimationTransform may change them.
        /// </summary>
        public double[] GetCanvasBounds(double[] bounds, AxisType axisType, ISeries series)
        {
            var p = AnimationProgress;
            var result = bounds;
            double[] from;
            if (p < 1)
            {
                var grow = !_from.TryGetValue(series, out from) || GetSwitchSeriesChartType(series);
                var value = axisType == AxisType.Y ? 3 : 2;
                result = new double[bounds.Length];
                for (int i = 0; i < bounds.Length; i++)
                {
                    result[i] = !grow && i < from.Length ? from[i] + (bounds[i] - from[i]) * p
                        : i % 4 == value ? bounds[i - 2] + (bounds[i] - bounds[i - 2]) * p : bounds[i];
                }
            }
            var e = new AnimationTransformEventArgs(series, p, result);
            if (AnimationTransform != null)
                AnimationTransform(_chart, e);
            _last[series] = e.Bounds;
            if (p == 1)
                _types[series] = series.ChartType;
            return e.Bounds;
        }
    }

    /// <summary>
    /// Animation options.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AnimationOptions
    {
        /// <summary>Gets or sets the interval of the animation timer, in milliseconds.</summary>
        public static int Rate { get; set; } = 20;

        /// <summary>Initializes the options.</summary>
        public AnimationOptions()
        {
            Duration = 400;
        }

        /// <summary>Gets or sets the duration of the animation, in milliseconds.</summary>
        [DefaultValue(400)]
        public int Duration { get; set; }
    }

    /// <summary>
    /// Load animation options.
    /// </summary>
    public class AnimationLoadOptions : AnimationOptions
    {
    }

    /// <summary>
    /// Data of the AnimationTransform event; a handler may replace the bounds.
    /// </summary>
    public class AnimationTransformEventArgs : EventArgs
    {
        /// <summary>Initializes the event data.</summary>
        public AnimationTransformEventArgs(ISeries series, double progress, double[] bounds)
        {
            Series = series;
            Progress = progress;
            Bounds = bounds;
        }

        /// <summary>Gets the series.</summary>
        public ISeries Series { get; private set; }
        /// <summary>Gets the progress, from 0 to 1.</summary>
        public double Progress { get; private set; }
        /// <summary>Gets or sets the bounds of the frame: per point the base corner and the value corner.</summary>
        public double[] Bounds { get; set; }
    }
}
