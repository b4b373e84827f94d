using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// Draws the chart with GDI+ into a Graphics object; text takes the fill colour.
    /// </summary>
    public class GdiRenderEngine : IRenderEngine2
    {
        internal Graphics _grfx;
        private Color _fill;
        private Color _stroke;
        private double _thickness = 1;
        private Font _font = SystemFonts.DefaultFont;

        /// <summary>Sets the Graphics object to draw into.</summary>
        public void Attach(Graphics g)
        {
            _grfx = g;
        }

        /// <summary>Sets the fill and text colour.</summary>
        public void SetFill(Color color)
        {
            _fill = color;
        }

        /// <summary>Sets the line colour.</summary>
        public void SetStroke(Color color)
        {
            _stroke = color;
        }

        /// <summary>Sets the line width.</summary>
        public void SetStrokeThickness(double thickness)
        {
            _thickness = thickness;
        }

        /// <summary>Sets the font.</summary>
        public void SetFont(Font font)
        {
            _font = font;
        }

        /// <summary>Measures a string.</summary>
        public _Size MeasureString(string s)
        {
            var size = _grfx.MeasureString(s, _font);
            return new _Size(size.Width, size.Height);
        }

        /// <summary>Draws a line.</summary>
        public void DrawLine(double x1, double y1, double x2, double y2)
        {
            using (var pen = new Pen(_stroke, (float)_thickness))
                _grfx.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
        }

        /// <summary>Fills and outlines a rectangle.</summary>
        public void DrawRect(double x, double y, double w, double h)
        {
            using (var path = new GraphicsPath())
            {
                path.AddRectangle(new RectangleF((float)x, (float)y, (float)w, (float)h));
                FillAndStroke(path);
            }
        }

        /// <summary>Draws a string from its top-left corner.</summary>
        public void DrawString(string s, double x, double y)
        {
            using (var brush = new SolidBrush(_fill))
                _grfx.DrawString(s, _font, brush, (float)x, (float)y);
        }

        /// <summary>Fills and outlines a pie or donut sector; angles in degrees, clockwise; nothing for a radius of 0.</summary>
        public void DrawPie(double cx, double cy, double radius, double innerRadius, double startAngle, double sweep)
        {
            if (radius <= 0)
                return;
            using (var path = new GraphicsPath())
            {
                path.AddArc((float)(cx - radius), (float)(cy - radius), (float)(2 * radius), (float)(2 * radius), (float)startAngle, (float)sweep);
                if (innerRadius > 0)
                    path.AddArc((float)(cx - innerRadius), (float)(cy - innerRadius), (float)(2 * innerRadius), (float)(2 * innerRadius), (float)(startAngle + sweep), (float)-sweep);
                else
                    path.AddLine((float)cx, (float)cy, (float)cx, (float)cy);
                path.CloseFigure();
                FillAndStroke(path);
            }
        }

        /// <summary>Draws a string centred on a point and rotated by an angle in degrees, with a border in the line colour.</summary>
        public void DrawStringRotated(string s, double cx, double cy, double angle, bool border)
        {
            var state = _grfx.Save();
            _grfx.TranslateTransform((float)cx, (float)cy);
            _grfx.RotateTransform((float)angle);
            var size = MeasureString(s);
            if (border)
            {
                using (var pen = new Pen(_stroke, (float)_thickness))
                    _grfx.DrawRectangle(pen, (float)(-size.Width / 2 - 2), (float)(-size.Height / 2 - 1), (float)size.Width + 4, (float)size.Height + 2);
            }
            DrawString(s, -size.Width / 2, -size.Height / 2);
            _grfx.Restore(state);
        }

        private void FillAndStroke(GraphicsPath path)
        {
            if (_fill.A > 0)
            {
                using (var brush = new SolidBrush(_fill))
                    _grfx.FillPath(brush, path);
            }
            if (_stroke.A > 0 && _thickness > 0)
            {
                using (var pen = new Pen(_stroke, (float)_thickness))
                    _grfx.DrawPath(pen, path);
            }
        }
    }
}
