using System;
using System.Drawing;

namespace C1.Chart
{
    /// <summary>
    /// A point in chart coordinates.
    /// </summary>
    public struct _Point
    {
        /// <summary>The x-coordinate.</summary>
        public double X;
        /// <summary>The y-coordinate.</summary>
        public double Y;

        /// <summary>Initializes a new point.</summary>
        public _Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// A size in chart coordinates.
    /// </summary>
    public struct _Size
    {
        /// <summary>The width.</summary>
        public double Width;
        /// <summary>The height.</summary>
        public double Height;

        /// <summary>Initializes a new size.</summary>
        public _Size(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// A rectangle in chart coordinates.
    /// </summary>
    public struct _Rect
    {
        /// <summary>The empty rectangle.</summary>
        public static readonly _Rect Empty = new _Rect();

        /// <summary>Initializes a new rectangle.</summary>
        public _Rect(double left, double top, double width, double height)
            : this()
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        /// <summary>Gets the left edge.</summary>
        public double Left { get; private set; }
        /// <summary>Gets the top edge.</summary>
        public double Top { get; private set; }
        /// <summary>Gets the width.</summary>
        public double Width { get; private set; }
        /// <summary>Gets the height.</summary>
        public double Height { get; private set; }
        /// <summary>Gets the right edge.</summary>
        public double Right { get { return Left + Width; } }
        /// <summary>Gets the bottom edge.</summary>
        public double Bottom { get { return Top + Height; } }
        /// <summary>Gets the centre.</summary>
        public _Point Center { get { return new _Point(Left + Width / 2, Top + Height / 2); } }

        /// <summary>Tells whether the point lies inside the rectangle.</summary>
        public bool Contains(double x, double y)
        {
            return x >= Left && x <= Right && y >= Top && y <= Bottom && Width > 0 && Height > 0;
        }

        /// <summary>Returns the common part of two rectangles, or Empty when they do not overlap.</summary>
        public static _Rect Intersect(_Rect a, _Rect b)
        {
            double l = Math.Max(a.Left, b.Left), t = Math.Max(a.Top, b.Top);
            double r = Math.Min(a.Right, b.Right), bt = Math.Min(a.Bottom, b.Bottom);
            return r > l && bt > t ? new _Rect(l, t, r - l, bt - t) : Empty;
        }

        /// <summary>Compares two rectangles.</summary>
        public static bool operator ==(_Rect a, _Rect b)
        {
            return a.Left == b.Left && a.Top == b.Top && a.Width == b.Width && a.Height == b.Height;
        }

        /// <summary>Compares two rectangles.</summary>
        public static bool operator !=(_Rect a, _Rect b)
        {
            return !(a == b);
        }

        /// <summary>Compares with another object.</summary>
        public override bool Equals(object obj)
        {
            return obj is _Rect && this == (_Rect)obj;
        }

        /// <summary>Gets the hash code.</summary>
        public override int GetHashCode()
        {
            return Left.GetHashCode() ^ Top.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
        }
    }

    /// <summary>
    /// Plot margins; NaN means automatic.
    /// </summary>
    public struct _Margin
    {
        /// <summary>The left margin.</summary>
        public double Left;
        /// <summary>The top margin.</summary>
        public double Top;
        /// <summary>The right margin.</summary>
        public double Right;
        /// <summary>The bottom margin.</summary>
        public double Bottom;
    }

    /// <summary>
    /// Colours, line width and font of a chart element.
    /// </summary>
    public class _Style
    {
        /// <summary>The fill colour.</summary>
        public Color Fill;
        /// <summary>The line and text colour.</summary>
        public Color Stroke;
        /// <summary>The line width.</summary>
        public double StrokeThickness;
        /// <summary>The font.</summary>
        public Font Font;
    }

    /// <summary>
    /// A named range of values.
    /// </summary>
    public class DoubleRange
    {
        /// <summary>Gets or sets the name of the range.</summary>
        public string Name { get; set; }
    }

    /// <summary>The chart type.</summary>
    public enum ChartType { Column, Bar }

    /// <summary>How series are stacked.</summary>
    public enum Stacking { None, Stacked, Stacked100pc }

    /// <summary>How the chart is rendered.</summary>
    public enum RenderMode { Default, DirectX }

    /// <summary>The position of an element.</summary>
    public enum Position { None, Left, Top, Right, Bottom }

    /// <summary>The axis type.</summary>
    public enum AxisType { X, Y }

    /// <summary>The tick mark style.</summary>
    public enum TickMark { None, Outside }

    /// <summary>The position of a data label.</summary>
    public enum LabelPosition { None, Left, Top, Right, Bottom, Center }

    /// <summary>The chart element found by a hit test.</summary>
    public enum ChartElement { None, PlotArea, Legend, AxisX, AxisY, SeriesSymbol }

    /// <summary>Where a series is shown.</summary>
    public enum SeriesVisibility { Visible, Legend, Plot, Hidden }

    /// <summary>The directions a hit test measures.</summary>
    public enum MeasureOption { X, Y, XY }

    /// <summary>What a mouse click selects.</summary>
    public enum ChartSelectionMode { None, Series, Point }

    /// <summary>The smoothing of the chart drawing.</summary>
    public enum ChartSmoothingMode { Default, HighSpeed, Auto }

    /// <summary>The position of a pie label.</summary>
    public enum PieLabelPosition { None, Inside, Center, Outside, Radial, Circular, Auto }

    /// <summary>What is done with a pie label that does not fit.</summary>
    public enum PieLabelOverlapping { None, Hide, Trim }

    /// <summary>Label checks; a clear flag turns its check on.</summary>
    [Flags]
    public enum LabelOverlappingOptions
    {
        /// <summary>Labels may cover the symbols of other points.</summary>
        HasOverlappingOutMap = 1,
        /// <summary>Labels may leave the layout area.</summary>
        HasOverlappingInMap = 2,
        /// <summary>Labels may overlap the data points.</summary>
        OverlapDataPoints = HasOverlappingOutMap
    }

    /// <summary>Where text is cut.</summary>
    public enum EllipsisFormat { End }

    /// <summary>The binding mode.</summary>
    public enum BindingMode { NotSet }

    /// <summary>Which changes are animated.</summary>
    [Flags]
    public enum AnimationSettings { None = 0, Load = 1, Update = 2, All = 3 }
}
