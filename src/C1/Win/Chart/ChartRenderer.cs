using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// Lays out and draws a FlexChart: legend, axes, grid, columns or bars, data labels and
    /// selection; and hit-tests what it drew.
    /// </summary>
    public class ChartRenderer : RenderBase
    {
        private FlexChart _chart;
        private List<object> _cats;

        /// <summary>
        /// Initializes a renderer for a chart.
        /// </summary>
        public ChartRenderer(FlexChart chart)
        {
            _chart = chart;
            HitTester = new HitTester();
            DataInfo = new DataInfo();
        }

        /// <summary>Gets the areas of the drawn data points.</summary>
        public HitTester HitTester { get; private set; }

        /// <summary>Gets the range of the plotted points of the last render.</summary>
        public DataInfo DataInfo { get; private set; }

        /// <summary>
        /// The drawn data of one series: x positions, column spans and stacked value spans.
        /// </summary>
        private class SeriesData
        {
            public Series S;
            public int Index;
            public Axis AX, AY;
            public double[] V, X, Y0, Y1;
            public double Off, W;
        }

        /// <summary>
        /// Renders the chart into a rectangle of the engine.
        /// </summary>
        public override void RenderChart(FlexChartBase chart, IRenderEngine re, int x, int y, int w, int h)
        {
            IChart ic = _chart;
            var all = _chart.Series;
            HitTester.Clear();
            var rect = RenderLegend(_chart, re, x, y, w, h, all.Select(s => s.Visibility == SeriesVisibility.Visible || s.Visibility == SeriesVisibility.Legend ? s.Name ?? "" : null).ToArray());
            var rotated = ic.IsRotated();
            var items = ic.GetXItems();
            _cats = items != null && items.Any(o => !(o is double)) ? items : null;
            var axes = ic.GetAxes().OfType<Axis>().Distinct().ToList();
            var data = Prepare(all, axes, Convert.ToDouble(ic.GetOption("ClusterSize")) / 100);

            // scale and measure the axes, then stack them outward on their sides; axes of different
            // plot-area rows share the offset, and an axis of no row stacks past all of its side
            var list = ListBindingHelper.GetList(_chart.DataSource, _chart.DataMember) as IEnumerable;
            var areas = ic.GetPlotAreas();
            Func<Axis, IPlotArea> area = a => a._axis._horizontal || string.IsNullOrEmpty(a.PlotAreaName) ? null : areas.FirstOrDefault(p => p.Name == a.PlotAreaName);
            var placed = new List<Tuple<Position, IPlotArea, double>>();
            Func<Position, IPlotArea, double> used = (side, pa) => placed
                .Where(p => p.Item1 == side && (pa == null || p.Item2 == null || p.Item2.Row == pa.Row))
                .Select(p => p.Item3).DefaultIfEmpty(0).Max();
            foreach (var a in axes)
            {
                double lo = a.DataMin, hi = a.DataMax;
                if (a.AxisType == AxisType.Y && hi >= lo)
                {
                    hi = hi == lo ? lo + 1 : hi;
                    var unit = AxisCore.Nice((hi - lo) / 5);
                    lo = Math.Floor(lo / unit) * unit;
                    hi = Math.Ceiling(hi / unit) * unit;
                }
                a.ActualMin = double.IsNaN(a.Min) ? lo : a.Min;
                a.ActualMax = double.IsNaN(a.Max) ? hi : a.Max;
                var core = a._axis;
                core._horizontal = (a.AxisType == AxisType.X) != rotated;
                core._side = rotated ? new[] { Position.None, Position.Bottom, Position.Right, Position.Top, Position.Left }[(int)a.Position] : a.Position;
                core.Measure(re, _chart.Font, a.AxisType == AxisType.X ? _cats : null, list);
                var pa = area(a);
                core._offset = used(core._side, pa);
                if (core._side != Position.None)
                    placed.Add(Tuple.Create(core._side, pa, core._offset + core._thickness));
            }

            var m = ic.GetPlotMargin();
            double ml = double.IsNaN(m.Left) ? used(Position.Left, null) : m.Left, mt = double.IsNaN(m.Top) ? used(Position.Top, null) : m.Top;
            double mr = double.IsNaN(m.Right) ? used(Position.Right, null) : m.Right, mb = double.IsNaN(m.Bottom) ? used(Position.Bottom, null) : m.Bottom;
            var plot = new _Rect(rect.Left + ml, rect.Top + mt, Math.Max(0, rect.Width - ml - mr), Math.Max(0, rect.Height - mt - mb));
            PlotRect = plot;

            // a vertical axis whose PlotAreaName names a plot area spans that area's row
            var rows = areas.Count == 0 ? 1 : areas.Max(p => p.Row) + 1;
            foreach (var a in axes)
            {
                var core = a._axis;
                var pa = area(a);
                var ext = pa != null ? new _Rect(plot.Left, plot.Top + pa.Row * plot.Height / rows, plot.Width, plot.Height / rows) : plot;
                a._pix0 = core._horizontal ? ext.Left : ext.Bottom;
                a._pix1 = core._horizontal ? ext.Right : ext.Top;
                core._extent = ext;
                a._axisSet.AxisRect = core._side == Position.None ? _Rect.Empty : AxisCore.Strip(ext, core._side, core._offset, core._thickness);
            }

            if (!_chart.AxesOnTop)
                RenderAxes(re, axes, plot);
            ic.OnRenderingData(re);
            RenderData(re, data, rotated);
            if (_chart.AxesOnTop)
                RenderAxes(re, axes, plot);
            _chart.OnRendered(re);
        }

        /// <summary>
        /// Reads the plotted series (at their index when the x items are names), stacks their
        /// values, places the columns of each x slot and sets the data range of every axis.
        /// </summary>
        private List<SeriesData> Prepare(SeriesCollection all, List<Axis> axes, double cluster)
        {
            var data = new List<SeriesData>();
            for (int k = 0; k < all.Count; k++)
            {
                var s = all[k];
                if (s.Visibility == SeriesVisibility.Legend || s.Visibility == SeriesVisibility.Hidden)
                    continue;
                var v = s.GetValues(0);
                data.Add(new SeriesData
                {
                    S = s, Index = k, V = v, AX = s.AxisX ?? _chart.AxisX, AY = s.AxisY ?? _chart.AxisY,
                    X = (_cats == null ? s.GetValues(1) : null) ?? Enumerable.Range(0, v.Length).Select(i => (double)i).ToArray()
                });
            }
            foreach (var a in axes)
                a.DataMin = a.DataMax = double.NaN;
            DataInfo = new DataInfo();

            // running sums per y-axis and x value: positive, negative and the total for 100%
            var stacking = _chart.Stacking;
            var sums = new Dictionary<Tuple<Axis, double>, double[]>();
            Func<SeriesData, int, double[]> sum = (d, i) =>
            {
                if (stacking == Stacking.None)
                    return new double[3];
                var key = Tuple.Create(d.AY, d.X[i]);
                if (!sums.ContainsKey(key))
                    sums[key] = new double[3];
                return sums[key];
            };
            foreach (var d in data)
                for (int i = 0; i < d.V.Length; i++)
                    sum(d, i)[2] += Math.Abs(DataUtils.IsValid(d.V[i]) ? d.V[i] : 0);
            foreach (var d in data)
            {
                d.Y0 = new double[d.V.Length];
                d.Y1 = new double[d.V.Length];
                for (int i = 0; i < d.V.Length; i++)
                {
                    var acc = sum(d, i);
                    var v = stacking == Stacking.Stacked100pc ? d.V[i] / acc[2] * 100 : d.V[i];
                    if (!DataUtils.IsValid(v) || !DataUtils.IsValid(d.X[i]))
                    {
                        d.Y0[i] = d.Y1[i] = double.NaN;
                        continue;
                    }
                    var k = v < 0 ? 1 : 0;
                    d.Y0[i] = acc[k];
                    d.Y1[i] = acc[k] += v;
                    DataInfo.Add(d.X[i], d.V[i]);
                    Extend(d.AY, Math.Min(d.Y0[i], d.Y1[i]), Math.Max(d.Y0[i], d.Y1[i]));
                }
            }

            // each x-axis is cut into slots at its closest x values; unstacked series share a slot
            foreach (var g in data.GroupBy(d => d.AX))
            {
                var xs = g.SelectMany(d => d.X.Where((x, i) => !double.IsNaN(d.Y1[i]))).Distinct().OrderBy(x => x).ToList();
                var slot = xs.Count < 2 ? 1 : xs.Zip(xs.Skip(1), (a, b) => b - a).Min();
                var n = stacking == Stacking.None ? g.Count() : 1;
                var j = 0;
                foreach (var d in g)
                {
                    d.W = slot * cluster / n;
                    d.Off = -slot * cluster / 2 + (stacking == Stacking.None ? j++ : 0) * d.W;
                }
                if (xs.Count > 0)
                    Extend(g.Key, xs[0] - slot / 2, xs[xs.Count - 1] + slot / 2);
            }
            return data;
        }

        private static void Extend(Axis a, double lo, double hi)
        {
            a.DataMin = double.IsNaN(a.DataMin) ? lo : Math.Min(a.DataMin, lo);
            a.DataMax = double.IsNaN(a.DataMax) ? hi : Math.Max(a.DataMax, hi);
        }

        private void RenderAxes(IRenderEngine re, List<Axis> axes, _Rect plot)
        {
            foreach (var a in axes)
                a._axis.RenderGrid(re, plot);
            foreach (var a in axes.Where(a => a._axis._side != Position.None))
                a._axis.Render(re, _chart.Font, _chart.ForeColor);
        }

        /// <summary>
        /// Draws the columns (bars when rotated) of each series through the animation, registers
        /// them for hit testing, outlines the selection and draws the data labels.
        /// </summary>
        private void RenderData(IRenderEngine re, List<SeriesData> data, bool rotated)
        {
            IChart ic = _chart;
            var host = (IChartAnimationHost)_chart;
            var bounds = new List<double[]>();
            foreach (var d in data)
            {
                // per point: the base corner and the value corner of the column, in pixels
                var b = new double[4 * d.V.Length];
                for (int i = 0; i < d.V.Length; i++)
                {
                    double xa = d.AX.Convert(d.X[i] + d.Off), xb = d.AX.Convert(d.X[i] + d.Off + d.W);
                    double y0 = d.AY.Convert(d.Y0[i]), y1 = d.AY.Convert(d.Y1[i]);
                    b[4 * i] = rotated ? y0 : xa;
                    b[4 * i + 1] = rotated ? xa : y0;
                    b[4 * i + 2] = rotated ? y1 : xb;
                    b[4 * i + 3] = rotated ? xb : y1;
                }
                bounds.Add(b);
                var clip = Bounds(new[] { d.AX._pix0, d.AY._pix0, d.AX._pix1, d.AY._pix1 }, 0, rotated);
                var f = host.GetCanvasBounds(b, rotated ? AxisType.X : AxisType.Y, d.S);
                var color = GetColor(d.Index);
                for (int i = 0; i < d.V.Length; i++)
                {
                    var r = _Rect.Intersect(Bounds(b, i, false), clip);
                    if (r != _Rect.Empty)
                        ((IHitTester)_chart).Add(r, d.Index, i, d.X[i], d.V[i]);
                    r = _Rect.Intersect(Bounds(f, i, false), clip);
                    if (r == _Rect.Empty)
                        continue;
                    var selected = _chart.SelectedSeries == d.S && (_chart.SelectedIndex < 0 || _chart.SelectedIndex == i);
                    re.SetFill(color);
                    re.SetStroke(selected ? Color.Red : color);
                    re.SetStrokeThickness(selected ? 3 : 1);
                    re.DrawRect(r.Left, r.Top, r.Width, r.Height);
                }
            }
            if (ic.DataLabel.Position == LabelPosition.None || host.IsAnimationRunning)
                return;
            var plot = new _Rect(PlotRect.Left - 1, PlotRect.Top - 1, PlotRect.Width + 2, PlotRect.Height + 2);
            for (int k = 0; k < data.Count; k++)
            {
                for (int i = 0; i < data[k].V.Length; i++)
                {
                    var r = Bounds(bounds[k], i, false);
                    if (_Rect.Intersect(r, plot) == r && !double.IsNaN(r.Left))
                        RenderLabel(re, data[k], i, r, rotated ? new _Point(bounds[k][4 * i + 2], r.Center.Y) : new _Point(r.Center.X, bounds[k][4 * i + 3]));
                }
            }
        }

        /// <summary>Returns the rectangle of point i of a corner list; rotated swaps x and y.</summary>
        private static _Rect Bounds(double[] b, int i, bool rotated)
        {
            double x0 = b[4 * i + (rotated ? 1 : 0)], y0 = b[4 * i + (rotated ? 0 : 1)], x1 = b[4 * i + (rotated ? 3 : 2)], y1 = b[4 * i + (rotated ? 2 : 3)];
            return new _Rect(Math.Min(x0, x1), Math.Min(y0, y1), Math.Abs(x1 - x0), Math.Abs(y1 - y0));
        }

        private void SetPoint(HitTestInfo hti, Series s, int pointIndex, double x, double y)
        {
            hti.Series = s;
            hti.PointIndex = pointIndex;
            hti.X = _cats != null && x >= 0 && x < _cats.Count ? _cats[(int)x] : x;
            hti.Y = y;
        }

        /// <summary>
        /// Draws the data label of a point next to the value end of its column, as the label
        /// position says, after the LabelRendering event.
        /// </summary>
        private void RenderLabel(IRenderEngine re, SeriesData d, int i, _Rect r, _Point end)
        {
            IChart ic = _chart;
            var dl = ic.DataLabel;
            var hti = new HitTestInfo(_chart, end, ChartElement.SeriesSymbol);
            SetPoint(hti, d.S, i, d.X[i], d.V[i]);
            var text = new LabelTextBuilder(hti).ConvertString(dl.Content);
            if (string.IsNullOrEmpty(text))
                return;
            var style = ((IStyleProvider)dl).GetStyle(null);
            re.SetFont(style.Font);
            var sz = re.MeasureString(text);
            double o = dl.Offset, lx = end.X - sz.Width / 2, ly = end.Y - sz.Height / 2;
            switch (dl.Position)
            {
                case LabelPosition.Top: ly -= sz.Height / 2 + o; break;
                case LabelPosition.Bottom: ly += sz.Height / 2 + o; break;
                case LabelPosition.Left: lx -= sz.Width / 2 + o; break;
                case LabelPosition.Right: lx += sz.Width / 2 + o; break;
                default: lx = r.Center.X - sz.Width / 2; ly = r.Center.Y - sz.Height / 2; break;
            }
            if (!ic.OnLabelRendering(re, ref text, d.S, i, ref lx, ref ly))
                return;
            if (dl.Border)
            {
                sz = re.MeasureString(text);
                re.SetFill(Color.Empty);
                re.SetStroke(((IStyleProvider)dl).GetStyle("Border").Stroke);
                re.SetStrokeThickness(1);
                re.DrawRect(lx - 2, ly - 1, sz.Width + 4, sz.Height + 2);
            }
            re.SetFill(style.Stroke);
            re.DrawString(text, lx, ly);
            ic.OnLabelRendered(re, text, d.S, i, lx, ly);
        }

        /// <summary>
        /// Hit-tests every series; lines are not drawn by column and bar charts.
        /// </summary>
        public HitTestInfo HitTest(_Point p, bool testLines)
        {
            return HitTest(p, -1);
        }

        /// <summary>
        /// Returns the legend item or axis at the point, else the nearest data point of the series
        /// (all series when seriesIndex is negative); a NaN coordinate is left out of the distance.
        /// </summary>
        public HitTestInfo HitTest(_Point p, int seriesIndex)
        {
            var legend = ((ILegend)_chart.Legend).HitTest((int)p.X, (int)p.Y);
            if (!double.IsNaN(p.X + p.Y) && legend >= 0)
                return new HitTestInfo(_chart, p, ChartElement.Legend) { Series = _chart.Series[legend], Distance = 0 };
            var axis = ((IChart)_chart).GetAxes().OfType<Axis>().FirstOrDefault(a => a._axisSet.AxisRect.Contains(p.X, p.Y));
            var hti = new HitTestInfo(_chart, p, axis != null ? (axis.AxisType == AxisType.X ? ChartElement.AxisX : ChartElement.AxisY)
                : PlotRect.Contains(p.X, p.Y) ? ChartElement.PlotArea : ChartElement.None) { Axis = axis };
            double distance = double.NaN;
            var area = axis == null ? HitTester.Nearest(p, seriesIndex, out distance) : null;
            if (area != null)
            {
                var dp = (DataPoint)area.Tag;
                SetPoint(hti, _chart.Series[dp.SeriesIndex], dp.PointIndex, dp.XValue, dp.YValue);
                hti.Distance = distance;
                if (distance == 0)
                    hti.ChartElement = ChartElement.SeriesSymbol;
            }
            return hti;
        }

        /// <summary>
        /// Returns the tooltip text of a hit from the template.
        /// </summary>
        public string GetContent(HitTestInfo hti, string binding, string template, ChartType chartType)
        {
            return new LabelTextBuilder(hti).ConvertString(template);
        }
    }

    /// <summary>
    /// The areas of the drawn data points, by series.
    /// </summary>
    public class HitTester
    {
        private List<KeyValuePair<int, RectArea>> _areas = new List<KeyValuePair<int, RectArea>>();

        /// <summary>Adds the area of a data point of a series.</summary>
        public void Add(RectArea area, int seriesIndex)
        {
            _areas.Add(new KeyValuePair<int, RectArea>(seriesIndex, area));
        }

        internal void Clear()
        {
            _areas.Clear();
        }

        internal RectArea Nearest(_Point p, int seriesIndex, out double distance)
        {
            RectArea best = null;
            distance = double.NaN;
            foreach (var a in _areas.Where(a => seriesIndex < 0 || a.Key == seriesIndex))
            {
                var d = a.Value.Distance(p);
                if (best == null || d < distance)
                {
                    best = a.Value;
                    distance = d;
                }
            }
            return best;
        }
    }

    /// <summary>
    /// A rectangular area of a data point.
    /// </summary>
    public class RectArea
    {
        /// <summary>Initializes the area.</summary>
        public RectArea(_Rect rect)
        {
            Rect = rect;
        }

        /// <summary>Gets the rectangle.</summary>
        public _Rect Rect { get; private set; }

        /// <summary>Gets or sets what the area stands for.</summary>
        public object Tag { get; set; }

        /// <summary>Returns 0 inside the area, else the distance to it; a NaN coordinate is left out.</summary>
        public double Distance(_Point p)
        {
            double dx = double.IsNaN(p.X) ? 0 : Math.Max(0, Math.Max(Rect.Left - p.X, p.X - Rect.Right));
            double dy = double.IsNaN(p.Y) ? 0 : Math.Max(0, Math.Max(Rect.Top - p.Y, p.Y - Rect.Bottom));
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }

    /// <summary>
    /// A data point of a series.
    /// </summary>
    public class DataPoint
    {
        /// <summary>Initializes the data point.</summary>
        public DataPoint(int seriesIndex, int pointIndex, double xValue, double yValue)
        {
            SeriesIndex = seriesIndex;
            PointIndex = pointIndex;
            XValue = xValue;
            YValue = yValue;
        }

        /// <summary>Gets the index of the series.</summary>
        public int SeriesIndex { get; private set; }
        /// <summary>Gets the index of the point in its series.</summary>
        public int PointIndex { get; private set; }
        /// <summary>Gets the x value.</summary>
        public double XValue { get; private set; }
        /// <summary>Gets the y value.</summary>
        public double YValue { get; private set; }
    }
}
