using System.Drawing;
using System.Windows.Forms;
using C1.Chart;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// Draws a vertical and a horizontal line through the mouse position over the plot area of a
    /// chart; while visible, the chart shows no tooltips.
    /// </summary>
    public class LineMarker
    {
        private FlexChart _chart;
        private bool _visible;
        private Point _mouse = new Point(-1, -1);

        /// <summary>
        /// Initializes a line marker on a chart.
        /// </summary>
        public LineMarker(FlexChart chart)
        {
            _chart = chart;
            chart.SetLineMarker(this);
            chart.MouseMove += (s, e) =>
            {
                _mouse = e.Location;
                if (_visible)
                    _chart.Invalidate();
            };
            chart.Rendered += (s, e) => Render(e.Engine);
        }

        /// <summary>
        /// Gets or sets whether the lines are drawn.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                _chart.AllowTooltips = !value;
                _chart.Invalidate();
            }
        }

        private void Render(IRenderEngine re)
        {
            var r = _chart.PlotRect;
            if (!_visible || !r.Contains(_mouse))
                return;
            re.SetStroke(_chart.ForeColor);
            re.SetStrokeThickness(1);
            re.DrawLine(_mouse.X, r.Top, _mouse.X, r.Bottom);
            re.DrawLine(r.Left, _mouse.Y, r.Right, _mouse.Y);
        }
    }
}
