using System;
using System.Collections;
using System.ComponentModel;
using System.Dynamic;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

namespace C1.Chart
{
    /// <summary>
    /// Reads values from data items.
    /// </summary>
    public static class DataUtils
    {
        /// <summary>Gets the value at a property path ("A.B") of an item, a data row or a dictionary.</summary>
        public static object GetValue(object obj, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (obj == null)
                    return null;
                var dict = obj as IDictionary;
                if (dict != null)
                {
                    obj = dict[name];
                    continue;
                }
                var pd = TypeDescriptor.GetProperties(obj).Find(name, false);
                var dyn = obj as IDynamicMetaObjectProvider;
                obj = pd != null ? pd.GetValue(obj) : dyn != null ? GetObject(obj, name, dyn) : null;
            }
            return obj;
        }

        /// <summary>Gets a member of a dynamic object, or null when it has none.</summary>
        public static object GetObject(object obj, string name, IDynamicMetaObjectProvider dyobj)
        {
            var site = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, name, typeof(DataUtils),
                new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
            try
            {
                return site.Target(site, dyobj);
            }
            catch (RuntimeBinderException)
            {
                return null;
            }
        }

        /// <summary>Returns a value of a numeric type as a double, anything else as NaN.</summary>
        internal static double ToDouble(object value)
        {
            var code = Convert.GetTypeCode(value);
            return code >= TypeCode.SByte && code <= TypeCode.Decimal ? Convert.ToDouble(value) : double.NaN;
        }

        /// <summary>Tells whether a value is a finite number.</summary>
        public static bool IsValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }

    /// <summary>
    /// The range of the plotted points.
    /// </summary>
    public class DataInfo
    {
        private double _minX = double.NaN, _maxX = double.NaN, _minY = double.NaN, _maxY = double.NaN;

        /// <summary>Gets the number of plotted points.</summary>
        public int NPts { get; private set; }

        internal void Add(double x, double y)
        {
            _minX = NPts == 0 ? x : Math.Min(_minX, x);
            _maxX = NPts == 0 ? x : Math.Max(_maxX, x);
            _minY = NPts == 0 ? y : Math.Min(_minY, y);
            _maxY = NPts == 0 ? y : Math.Max(_maxY, y);
            NPts++;
        }

        /// <summary>Gets the smallest x value.</summary>
        public double getMinX() { return _minX; }
        /// <summary>Gets the smallest y value.</summary>
        public double getMinY() { return _minY; }
        /// <summary>Gets the largest x value.</summary>
        public double getMaxX() { return _maxX; }
        /// <summary>Gets the largest y value.</summary>
        public double getMaxY() { return _maxY; }
    }

    /// <summary>
    /// What a hit test found.
    /// </summary>
    public class HitTestInfo
    {
        private object _chart;

        /// <summary>Initializes a new hit test result.</summary>
        public HitTestInfo(object chart, _Point point, ChartElement element)
        {
            _chart = chart;
            Point = point;
            ChartElement = element;
            PointIndex = -1;
            Distance = double.NaN;
            Y = double.NaN;
        }

        /// <summary>Gets the tested point.</summary>
        public _Point Point { get; private set; }
        /// <summary>Gets the element at the point.</summary>
        public ChartElement ChartElement { get; internal set; }
        /// <summary>Gets the series found, or null.</summary>
        public ISeries Series { get; internal set; }
        /// <summary>Gets the index of the data point found, or -1.</summary>
        public int PointIndex { get; internal set; }
        /// <summary>Gets the distance in pixels to the data point (0 inside it).</summary>
        public double Distance { get; internal set; }
        /// <summary>Gets the axis found, or null.</summary>
        public IAxis Axis { get; internal set; }
        /// <summary>Gets the x value or the name of the data point.</summary>
        public object X { get; internal set; }
        /// <summary>Gets the y value of the data point.</summary>
        public double Y { get; internal set; }

        /// <summary>Sets the series and data point; in a pie chart, reads the slice's name and value.</summary>
        public void SetData(ISeries series, int pointIndex)
        {
            Series = series;
            PointIndex = pointIndex;
            var pie = _chart as IPieChart;
            if (pie != null && pointIndex >= 0)
            {
                X = pie.GetName(pointIndex);
                Y = pie.GetValues()[pointIndex];
            }
        }
    }

    /// <summary>
    /// Fills a label template with the values of a data point.
    /// </summary>
    public class LabelTextBuilder
    {
        private HitTestInfo _hti;

        /// <summary>Initializes a builder for a data point.</summary>
        public LabelTextBuilder(HitTestInfo hti)
        {
            _hti = hti;
        }

        /// <summary>Replaces {seriesName}, {x}, {y}, {value} and {name} with the point's values.</summary>
        public string ConvertString(string template)
        {
            var x = Convert.ToString(_hti.X);
            var y = _hti.Y.ToString();
            return template?.Replace("{seriesName}", _hti.Series?.Name).Replace("{x}", x).Replace("{name}", x)
                .Replace("{y}", y).Replace("{value}", y);
        }
    }

    /// <summary>
    /// Angle helpers.
    /// </summary>
    public static class MathUtils
    {
        /// <summary>Brings an angle in degrees into (-180, 180].</summary>
        public static double ClampAngle(double angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle <= -180 ? angle + 360 : angle;
        }
    }
}
