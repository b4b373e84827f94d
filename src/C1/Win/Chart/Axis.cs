using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using C1.Chart;
using C1.Win.Chart.Interaction;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// A chart axis: its place, range, scale, labels and groups.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Axis : IAxis
    {
        #region ** fields
        private Position _position;
        private bool _majorGrid;
        private bool _axisLine = true;
        private TickMark _majorTickMarks = TickMark.Outside;
        private double _min = double.NaN;
        private double _max = double.NaN;
        private int _groupVisibilityLevel;
        private string _groupNames;
        private string _plotAreaName;
        internal AxisCore _axis;
        internal AxisSet _axisSet = new AxisSet();
        internal AxisCache _axisCache = new AxisCache();
        internal AxisScrollbar _axisScrollbar;
        internal double _pix0, _pix1;
        #endregion ** fields

        /// <summary>
        /// Initializes a new axis.
        /// </summary>
        public Axis()
        {
            _axis = new AxisCore(this);
            ActualMin = ActualMax = DataMin = DataMax = double.NaN;
        }

        #region ** properties
        /// <summary>Gets or sets the axis type.</summary>
        public AxisType AxisType { get; set; }

        /// <summary>Gets or sets the chart that owns the axis.</summary>
        [Browsable(false)]
        public IChart Chart { get; set; }

        /// <summary>Gets or sets the chart type the axis serves.</summary>
        [Browsable(false)]
        public ChartType ChartType { get; set; }

        /// <summary>Gets or sets the side of the plot the axis is drawn on; None hides it.</summary>
        [C1Description("Axis.Position", "Gets or sets the side of the plot the axis is drawn on.")]
        public Position Position
        {
            get { return _position; }
            set { Set(ref _position, value); }
        }

        /// <summary>Gets or sets whether grid lines are drawn at the major ticks.</summary>
        [C1Description("Axis.MajorGrid", "Gets or sets whether grid lines are drawn at the major ticks.")]
        public bool MajorGrid
        {
            get { return _majorGrid; }
            set { Set(ref _majorGrid, value); }
        }

        /// <summary>Gets or sets whether the axis line is drawn.</summary>
        [DefaultValue(true)]
        [C1Description("Axis.AxisLine", "Gets or sets whether the axis line is drawn.")]
        public bool AxisLine
        {
            get { return _axisLine; }
            set { Set(ref _axisLine, value); }
        }

        /// <summary>Gets or sets the major tick marks.</summary>
        [DefaultValue(TickMark.Outside)]
        [C1Description("Axis.MajorTickMarks", "Gets or sets the major tick marks.")]
        public TickMark MajorTickMarks
        {
            get { return _majorTickMarks; }
            set { Set(ref _majorTickMarks, value); }
        }

        /// <summary>Gets or sets the axis minimum; NaN is automatic.</summary>
        [C1Description("Axis.Min", "Gets or sets the axis minimum; NaN is automatic.")]
        public double Min
        {
            get { return _min; }
            set { Set(ref _min, value); }
        }

        /// <summary>Gets or sets the axis maximum; NaN is automatic.</summary>
        [C1Description("Axis.Max", "Gets or sets the axis maximum; NaN is automatic.")]
        public double Max
        {
            get { return _max; }
            set { Set(ref _max, value); }
        }

        /// <summary>Gets the minimum of the range in use.</summary>
        [Browsable(false)]
        public double ActualMin { get; internal set; }

        /// <summary>Gets the maximum of the range in use.</summary>
        [Browsable(false)]
        public double ActualMax { get; internal set; }

        /// <summary>Gets the minimum of the drawn data along the axis.</summary>
        [Browsable(false)]
        public double DataMin { get; internal set; }

        /// <summary>Gets the maximum of the drawn data along the axis.</summary>
        [Browsable(false)]
        public double DataMax { get; internal set; }

        /// <summary>Gets or sets the data fields, innermost first and separated by commas, that group the x items.</summary>
        [C1Description("Axis.GroupNames", "Gets or sets the data fields that group the x items.")]
        public string GroupNames
        {
            get { return _groupNames; }
            set { Set(ref _groupNames, value); }
        }

        /// <summary>Gets or sets how many group levels show their names; 0 shows all, negative counts from the outermost.</summary>
        [DefaultValue(0)]
        [C1Description("Axis.GroupVisibilityLevel", "Gets or sets how many group levels show their names.")]
        public int GroupVisibilityLevel
        {
            get { return _groupVisibilityLevel; }
            set { Set(ref _groupVisibilityLevel, value); }
        }

        /// <summary>Gets or sets the name of the plot area the axis is drawn in.</summary>
        [C1Description("Axis.PlotAreaName", "Gets or sets the name of the plot area the axis is drawn in.")]
        public string PlotAreaName
        {
            get { return _plotAreaName; }
            set { Set(ref _plotAreaName, value); }
        }
        #endregion ** properties

        /// <summary>
        /// Converts a data value into a pixel coordinate along the axis.
        /// </summary>
        public double Convert(double value)
        {
            return _pix0 + (value - ActualMin) / (ActualMax - ActualMin) * (_pix1 - _pix0);
        }

        /// <summary>
        /// Converts a pixel coordinate along the axis into a data value.
        /// </summary>
        public double ConvertBack(double pixel)
        {
            return ActualMin + (pixel - _pix0) / (_pix1 - _pix0) * (ActualMax - ActualMin);
        }

        private void Set<T>(ref T field, T value)
        {
            field = value;
            var chart = Chart as FlexChartBase;
            if (chart != null)
                chart.Redraw();
        }
    }

    /// <summary>
    /// The place of an axis after layout.
    /// </summary>
    internal class AxisSet
    {
        public _Rect AxisRect;
        public _Size TitleSize;
    }

    /// <summary>
    /// Measured label sizes of an axis, for one font.
    /// </summary>
    internal class AxisCache
    {
        private Dictionary<string, _Size> _sizes = new Dictionary<string, _Size>();
        private Font _font;

        public _Size Measure(IRenderEngine re, Font font, string text)
        {
            if (font != _font)
                ClearCache();
            _font = font;
            _Size size;
            if (!_sizes.TryGetValue(text, out size))
                _sizes[text] = size = re.MeasureString(text);
            return size;
        }

        public void ClearCache()
        {
            _sizes.Clear();
        }
    }

    /// <summary>
    /// An axis label and where it was drawn.
    /// </summary>
    internal class AxisLabel
    {
        public double Value;
        public string Label;
        public _Size Size;
        public _Rect Rect;
    }

    /// <summary>
    /// Consecutive x items that share a group name.
    /// </summary>
    internal class AxisGroup
    {
        public string Name;
        public int Start, End;
        public _Size Size;
    }

    /// <summary>
    /// The core of an axis: measures, draws and hit-tests its labels and group bands.
    /// </summary>
    internal class AxisCore
    {
        private const double Tick = 5, Gap = 2, Collapsed = 4;
        private Axis _owner;
        private List<AxisLabel> _labels = new List<AxisLabel>();
        private List<List<AxisGroup>> _groups = new List<List<AxisGroup>>();
        private List<_Rect> _bands = new List<_Rect>();
        internal Position _side;
        internal bool _horizontal;
        internal double _thickness, _offset;
        internal _Rect _extent;
        private double _labelExtent;

        public AxisCore(Axis owner)
        {
            _owner = owner;
        }

        /// <summary>Returns a step of 1, 2 or 5 times a power of ten near the value.</summary>
        internal static double Nice(double value)
        {
            var p = Math.Pow(10, Math.Floor(Math.Log10(value)));
            var f = value / p;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * p;
        }

        /// <summary>Returns the strip of thickness t that lies d pixels outside r on the side.</summary>
        internal static _Rect Strip(_Rect r, Position side, double d, double t)
        {
            switch (side)
            {
                case Position.Bottom: return new _Rect(r.Left, r.Bottom + d, r.Width, t);
                case Position.Top: return new _Rect(r.Left, r.Top - d - t, r.Width, t);
                case Position.Left: return new _Rect(r.Left - d - t, r.Top, t, r.Height);
                default: return new _Rect(r.Right + d, r.Top, t, r.Height);
            }
        }

        private bool IsNamed(int level)
        {
            var gl = _owner.GroupVisibilityLevel;
            return gl == 0 || gl > 0 && level + 1 <= gl || gl < 0 && level + 1 >= -gl;
        }

        private double BandThickness(int level)
        {
            return IsNamed(level) ? _groups[level].Max(g => _horizontal ? g.Size.Height : g.Size.Width) + 2 * Gap : Collapsed;
        }

        /// <summary>
        /// Builds the labels of the range in use (the x items when cats is given, else nice
        /// numbers), the groups of the data items, and the thickness the axis needs.
        /// </summary>
        internal void Measure(IRenderEngine re, Font font, List<object> cats, IEnumerable data)
        {
            var a = _owner;
            double min = a.ActualMin, max = a.ActualMax;
            _labels.Clear();
            _groups.Clear();
            if (max > min && cats != null)
            {
                for (var i = Math.Max(0, (int)Math.Ceiling(min)); i <= max && i < cats.Count; i++)
                    _labels.Add(new AxisLabel { Value = i, Label = System.Convert.ToString(cats[i]) });
            }
            else if (max > min)
            {
                var unit = Nice((max - min) / 5);
                for (var k = Math.Ceiling(min / unit); k * unit <= max + unit * 1e-9; k++)
                    _labels.Add(new AxisLabel { Value = k * unit, Label = (k * unit).ToString() });
            }
            foreach (var l in _labels)
                l.Size = a._axisCache.Measure(re, font, l.Label);
            if (cats != null && !string.IsNullOrEmpty(a.GroupNames) && data != null)
            {
                var items = data.Cast<object>().ToList();
                foreach (var field in a.GroupNames.Split(','))
                {
                    var level = new List<AxisGroup>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        var name = System.Convert.ToString(DataUtils.GetValue(items[i], field.Trim()));
                        if (level.Count > 0 && level[level.Count - 1].Name == name)
                            level[level.Count - 1].End = i;
                        else
                            level.Add(new AxisGroup { Name = name, Start = i, End = i, Size = a._axisCache.Measure(re, font, name) });
                    }
                    _groups.Add(level);
                }
            }
            _labelExtent = _labels.Count == 0 ? 0 : _labels.Max(l => _horizontal ? l.Size.Height : l.Size.Width);
            var sb = a._axisScrollbar;
            _thickness = (a.MajorTickMarks == TickMark.Outside ? Tick : 0) + Gap + _labelExtent
                + Enumerable.Range(0, _groups.Count).Sum(i => BandThickness(i))
                + (sb != null && sb.Visible && sb.Parent != null ? (_horizontal ? sb.Height : sb.Width) + 2 * sb.Margin.All : 0);
        }

        /// <summary>Draws the grid lines across the plot at the labels.</summary>
        internal void RenderGrid(IRenderEngine re, _Rect plot)
        {
            if (!_owner.MajorGrid)
                return;
            re.SetStroke(Color.LightGray);
            re.SetStrokeThickness(1);
            foreach (var l in _labels)
            {
                var p = _owner.Convert(l.Value);
                if (_horizontal)
                    re.DrawLine(p, plot.Top, p, plot.Bottom);
                else
                    re.DrawLine(plot.Left, p, plot.Right, p);
            }
        }

        /// <summary>Draws the axis line, the ticks, the labels that do not overlap and the group bands.</summary>
        internal void Render(IRenderEngine re, Font font, Color fore)
        {
            var a = _owner;
            var r = a._axisSet.AxisRect;
            double dir = _side == Position.Bottom || _side == Position.Right ? 1 : -1;
            double edge = _side == Position.Bottom ? r.Top : _side == Position.Top ? r.Bottom : _side == Position.Left ? r.Right : r.Left;
            double tick = a.MajorTickMarks == TickMark.Outside ? Tick : 0;
            re.SetStroke(fore);
            re.SetFill(fore);
            re.SetFont(font);
            re.SetStrokeThickness(1);
            if (a.AxisLine)
                Line(re, r, edge, edge);
            var s = Strip(_extent, _side, _offset + tick + Gap, _labelExtent);
            var last = _Rect.Empty;
            foreach (var l in _labels)
            {
                var p = a.Convert(l.Value);
                if (tick > 0)
                    Line(re, new _Rect(p, p, 0, 0), edge, edge + dir * tick);
                var lr = _horizontal ? new _Rect(p - l.Size.Width / 2, s.Top, l.Size.Width, l.Size.Height)
                    : new _Rect(_side == Position.Left ? s.Right - l.Size.Width : s.Left, p - l.Size.Height / 2, l.Size.Width, l.Size.Height);
                l.Rect = _Rect.Intersect(lr, last) == _Rect.Empty ? lr : _Rect.Empty;
                if (l.Rect != _Rect.Empty)
                    re.DrawString(l.Label, lr.Left, lr.Top);
                last = l.Rect == _Rect.Empty ? last : lr;
            }
            _bands.Clear();
            var d = tick + Gap + _labelExtent;
            for (int level = 0; level < _groups.Count; level++)
            {
                var t = BandThickness(level);
                var band = Strip(_extent, _side, _offset + d, t);
                _bands.Add(band);
                foreach (var g in _groups[level])
                {
                    double lo = Clamp(a.Convert(g.Start - 0.5), r), hi = Clamp(a.Convert(g.End + 0.5), r);
                    if (lo == hi)
                        continue;
                    Line(re, new _Rect(lo, lo, 0, 0), _horizontal ? band.Top : band.Left, _horizontal ? band.Bottom : band.Right);
                    Line(re, new _Rect(hi, hi, 0, 0), _horizontal ? band.Top : band.Left, _horizontal ? band.Bottom : band.Right);
                    if (IsNamed(level))
                        re.DrawString(g.Name, _horizontal ? (lo + hi - g.Size.Width) / 2 : band.Left + Gap, _horizontal ? band.Top + Gap : (lo + hi - g.Size.Height) / 2);
                }
                d += t;
            }
        }

        /// <summary>Draws a line across the axis from c0 to c1, at the axis position of r (its whole span when r has a size).</summary>
        private void Line(IRenderEngine re, _Rect r, double c0, double c1)
        {
            if (_horizontal)
                re.DrawLine(r.Left, c0, r.Right, c1);
            else
                re.DrawLine(c0, r.Top, c1, r.Bottom);
        }

        private double Clamp(double p, _Rect r)
        {
            return _horizontal ? Math.Max(r.Left, Math.Min(r.Right, p)) : Math.Max(r.Top, Math.Min(r.Bottom, p));
        }

        /// <summary>Returns the 0-based group band at the point, or -1.</summary>
        public int HitTest(double x, double y)
        {
            return _bands.FindIndex(b => b.Contains(x, y));
        }

        /// <summary>Returns the drawn label at the point, or null.</summary>
        public AxisLabel HitTestLabels(double x, double y)
        {
            return _labels.FirstOrDefault(l => l.Rect.Contains(x, y));
        }
    }
}
