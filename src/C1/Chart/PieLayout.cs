using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.Chart
{
    /// <summary>
    /// The sectors and areas of a rendered pie chart.
    /// </summary>
    internal class PieRenderContext
    {
        internal List<PiePointInfo> _hitRects = new List<PiePointInfo>();
        internal _Point _center;
        internal double _outerRadius;
        internal _Rect _layoutArea;
        internal _Rect _connectedArea;
    }

    /// <summary>
    /// A pie sector: StartAngle is the direction of its middle and Sweep half its angle, in degrees.
    /// </summary>
    internal class PiePointInfo
    {
        public _Point Center;
        public double Radius;
        public double StartAngle;
        public double Sweep;
        public object Tag;

        /// <summary>Returns 0 for a point inside the sector, else the distance to it.</summary>
        public double Distance(_Point p)
        {
            var donut = this as DonutPointInfo;
            double inner = donut == null ? 0 : donut.HoleRadius;
            double dx = p.X - Center.X, dy = p.Y - Center.Y, d = Math.Sqrt(dx * dx + dy * dy);
            double delta = Math.Abs(MathUtils.ClampAngle(Math.Atan2(dy, dx) * 180 / Math.PI - StartAngle));
            if (delta <= Sweep)
                return Math.Max(0, Math.Max(d - Radius, inner - d));
            // distance to the nearer edge, a segment of the ray at the arc end
            double off = (delta - Sweep) * Math.PI / 180;
            double t = Math.Min(Radius, Math.Max(inner, d * Math.Cos(off)));
            return Math.Sqrt(Math.Max(0, d * d + t * t - 2 * d * t * Math.Cos(off)));
        }
    }

    /// <summary>
    /// A donut sector.
    /// </summary>
    internal class DonutPointInfo : PiePointInfo
    {
        public double HoleRadius;
    }

    /// <summary>
    /// A pie label being laid out.
    /// </summary>
    internal class LabelItem
    {
        public _Point Center;
        public _Point Symbol;
        public _Rect? Label;
        public string Text;
        public object Sector;
    }

    /// <summary>
    /// Places labels around a pie so that they do not overlap.
    /// </summary>
    internal class LabelGroupArranger
    {
        private double _radius;

        public LabelGroupArranger(double radius)
        {
            _radius = radius;
        }

        /// <summary>
        /// Moves each label outward along the ray through its sector, step by step, until it
        /// overlaps no label placed before it and stays inside the area; a label that finds no
        /// such place keeps its first place.
        /// </summary>
        public void LayoutObjects(IRenderEngine re, List<LabelItem> items, _Rect area, int maxTries)
        {
            var placed = new List<_Rect>();
            foreach (var item in items)
            {
                var sector = (PiePointInfo)item.Sector;
                var size = item.Label.Value;
                double a = sector.StartAngle * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
                double d = _radius + Math.Abs(c) * size.Width / 2 + Math.Abs(s) * size.Height / 2 + 2;
                _Rect? first = null;
                for (int i = 0; i < maxTries; i++, d += 3)
                {
                    var r = new _Rect(sector.Center.X + d * c - size.Width / 2, sector.Center.Y + d * s - size.Height / 2, size.Width, size.Height);
                    first = first ?? r;
                    if (_Rect.Intersect(r, area) == r && !placed.Any(p => _Rect.Intersect(p, r) != _Rect.Empty))
                    {
                        first = r;
                        break;
                    }
                }
                item.Label = first;
                placed.Add(first.Value);
            }
        }
    }

    /// <summary>
    /// Draws label text.
    /// </summary>
    internal static class RenderUtils
    {
        /// <summary>
        /// Draws text aligned at pos (0 left or top, 1 centre, 2 right or bottom), turned by angle
        /// degrees counter-clockwise around center, with a border when borderStyle is given.
        /// </summary>
        public static void RenderRotatedText(IRenderEngine2 re, string text, _Point pos, int xAlign, int yAlign, _Point center, double angle, _Style style, _Style borderStyle)
        {
            var size = re.MeasureString(text);
            double a = -angle * Math.PI / 180;
            double dx = pos.X + (1 - xAlign) * size.Width / 2 - center.X, dy = pos.Y + (1 - yAlign) * size.Height / 2 - center.Y;
            if (borderStyle != null)
                re.SetStroke(borderStyle.Stroke);
            re.DrawStringRotated(text, center.X + dx * Math.Cos(a) - dy * Math.Sin(a), center.Y + dx * Math.Sin(a) + dy * Math.Cos(a), -angle, borderStyle != null);
            re.SetStroke(style.Stroke);
        }

        /// <summary>
        /// Draws text along the circle of the given radius around center, its middle at angle
        /// degrees, each character turned to follow the arc.
        /// </summary>
        public static void RenderCircularText(IRenderEngine2 re, string text, _Point location, _Point center, double angle, double radius, _Style style, _Style borderStyle)
        {
            double a = angle * Math.PI / 180 - re.MeasureString(text).Width / radius / 2;
            foreach (var ch in text)
            {
                var w = re.MeasureString(ch.ToString()).Width;
                a += w / radius / 2;
                re.DrawStringRotated(ch.ToString(), center.X + radius * Math.Cos(a), center.Y + radius * Math.Sin(a), a * 180 / Math.PI + 90, false);
                a += w / radius / 2;
            }
        }

        /// <summary>Cuts text to the width, ending it with an ellipsis.</summary>
        public static string Compact(IRenderEngine re, string text, double width, EllipsisFormat format)
        {
            if (re.MeasureString(text).Width <= width)
                return text;
            for (int n = text.Length - 1; n > 0; n--)
            {
                var s = text.Substring(0, n) + "...";
                if (re.MeasureString(s).Width <= width)
                    return s;
            }
            return null;
        }

        /// <summary>Gets the chart as a multi-pie chart, or null.</summary>
        public static IMultiPie AsMultiPie(object chart)
        {
            return chart as IMultiPie;
        }
    }
}
