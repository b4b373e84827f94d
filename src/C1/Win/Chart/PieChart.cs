using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// A pie chart: one pie per value field of Binding, a donut when InnerRadius is above 0.
    /// </summary>
    [ToolboxItem(true)]
    [C1Description("PieChart", "Represents a pie chart control.")]
    public class PieChart : FlexChartBase, IPieChart, IMultiPie
    {
        #region ** fields
        private object _dataSource;
        private string _binding = string.Empty;
        private string _bindingName = string.Empty;
        private double _innerRadius;
        private PieDataLabel _dataLabel;
        private PieRenderer _renderer;
        #endregion ** fields

        /// <summary>
        /// Initializes a new pie chart.
        /// </summary>
        public PieChart()
        {
            C1.Util.Licensing.ProviderInfo.Validate(typeof(PieChart), this);
            _dataLabel = new PieDataLabel(this);
            ToolTipContent = "{name}: {value}";
            _renderBase = _renderer = new PieRenderer(this);
        }

        #region ** properties
        /// <summary>Gets or sets the collection of objects that contains the slice data.</summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(DataSourceConverter))]
        [C1Description("PieChart.DataSource", "Gets or sets the collection of objects that contains the slice data.")]
        public object DataSource
        {
            get { return _dataSource; }
            set { Set(ref _dataSource, value); }
        }

        /// <summary>Gets or sets the value field, or several separated by commas for one pie each.</summary>
        [DefaultValue("")]
        [C1Description("PieChart.Binding", "Gets or sets the value field, or several separated by commas for one pie each.")]
        public string Binding
        {
            get { return _binding; }
            set { Set(ref _binding, value); }
        }

        /// <summary>Gets or sets the field with the slice names.</summary>
        [DefaultValue("")]
        [C1Description("PieChart.BindingName", "Gets or sets the field with the slice names.")]
        public string BindingName
        {
            get { return _bindingName; }
            set { Set(ref _bindingName, value); }
        }

        /// <summary>Gets or sets the radius of the hole as a share of the pie radius; above 0 gives a donut.</summary>
        [DefaultValue(0d)]
        [C1Description("PieChart.InnerRadius", "Gets or sets the radius of the hole as a share of the pie radius.")]
        public double InnerRadius
        {
            get { return _innerRadius; }
            set { Set(ref _innerRadius, value); }
        }

        /// <summary>Gets the slice labels.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("PieChart.DataLabel", "Gets the slice labels.")]
        public PieDataLabel DataLabel
        {
            get { return _dataLabel; }
        }

        /// <summary>Fires before a label is drawn; a handler may change its text or cancel it.</summary>
        public event EventHandler<RenderDataLabelEventArgs> LabelRendering;

        /// <summary>Fires after a label is drawn.</summary>
        public event EventHandler<RenderDataLabelEventArgs> LabelRendered;
        #endregion ** properties

        #region ** data
        private List<object> GetItems()
        {
            // ListBindingHelper resolves list sources such as a DataSet to a list. A null or
            // non-enumerable source gives an empty list, so callers never see null.
            var list = ListBindingHelper.GetList(_dataSource, "") as IEnumerable;
            // The items are copied into a new list on every call, so each query sees the current
            // contents of the source.
            return list == null ? new List<object>() : list.Cast<object>().ToList();
        }

        /// <summary>Gets the number of pies.</summary>
        [Browsable(false)]
        public int NGroups
        {
            // Splitting an empty string still yields one element, so there is always at least one
            // pie. That is why groups[0] in the renderer exists. A trailing comma adds a pie with
            // an empty field.
            get { return _binding.Split(',').Length; }
        }

        double[] IMultiPie.GetValues(int group)
        {
            // Trim lets "Sales, Cost" bind the same fields as "Sales,Cost". A group at or beyond
            // NGroups throws from the indexer.
            var field = _binding.Split(',')[group].Trim();
            return GetItems().Select(o => DataUtils.ToDouble(DataUtils.GetValue(o, field))).ToArray();
        }

        double[] IPieChart.GetValues()
        {
            // Pies are concatenated in group order, so slice i of pie g sits at g * itemCount + i.
            // This matches the Tag set by the renderer.
            return Enumerable.Range(0, NGroups).SelectMany(g => ((IMultiPie)this).GetValues(g)).ToArray();
        }

        object IPieChart.GetName(int index)
        {
            var items = GetItems();
            // The modulo maps a flattened index back to its item, so every pie reuses the same
            // names. For example, with 3 items index 4 names item 1. The Count check keeps the
            // modulo from dividing by zero.
            return string.IsNullOrEmpty(_bindingName) || items.Count == 0 ? null : DataUtils.GetValue(items[index % items.Count], _bindingName);
        }

        IPieDataLabel IPieChart.DataLabel
        {
            get { return _dataLabel; }
        }

        bool IPieChart.OnLabelRendering(IRenderEngine engine, ref string label, double cx, double cy, int index, double radius, double holeRadius, double angle, double sweep)
        {
            var args = new RenderDataLabelEventArgs(engine, label, null, index, new PointF((float)cx, (float)cy));
            // Handlers may replace the text or cancel it. The possibly edited text is passed back
            // through the ref parameter.
            if (LabelRendering != null)
                LabelRendering(this, args);
            label = args.Text;
            // Returns false when a handler cancelled, so the label is skipped.
            return !args.Cancel;
        }

        void IPieChart.OnLabelRendered(IRenderEngine engine, string label, double cx, double cy, int index, double radius, double holeRadius, double angle, double sweep)
        {
            if (LabelRendered != null)
                LabelRendered(this, new RenderDataLabelEventArgs(engine, label, null, index, new PointF((float)cx, (float)cy)));
        }
        #endregion ** data

        /// <summary>
        /// Paints the chart.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A fresh engine wraps each paint's Graphics. No engine outlives the paint event.
            var engine = new GdiRenderEngine();
            engine.Attach(e.Graphics);
            _renderer.RenderChart(this, engine, ClientSize.Width, ClientSize.Height);
        }

        /// <summary>
        /// Returns the legend item or the nearest slice at a point.
        /// </summary>
        public override HitTestInfo HitTest(Point pt)
        {
            return _renderer.HitTest(new _Point(pt.X, pt.Y));
        }

        private void Set<T>(ref T field, T value)
        {
            // Every assignment redraws, even one that sets the same value again.
            field = value;
            Redraw();
        }
    }

    /// <summary>
    /// Lays out and draws a pie chart: legend, sectors and labels.
    /// </summary>
    internal class PieRenderer : RenderBase
    {
        private PieChart _chart;
        private PieRenderContext _ctx = new PieRenderContext();

        public PieRenderer(PieChart chart)
        {
            _chart = chart;
        }

        /// <summary>
        /// Draws the pies side by side, each slice in the colour of its index, records the
        /// sectors (null for a slice without a value), and draws the labels.
        /// </summary>
        public override void RenderChart(FlexChartBase chart, IRenderEngine re, int x, int y, int w, int h)
        {
            IPieChart pie = _chart;
            IMultiPie multi = _chart;
            var gdi = re as GdiRenderEngine;
            if (gdi != null)
                gdi._grfx.SmoothingMode = _chart.SmoothingMode == ChartSmoothingMode.HighSpeed ? System.Drawing.Drawing2D.SmoothingMode.None : System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Each pie's values are read once per render. Each read re-enumerates the data source.
            var groups = Enumerable.Range(0, multi.NGroups).Select(multi.GetValues).ToList();
            // Legend names come from the first pie's item count. All pies share the same items.
            var rect = RenderLegend(_chart, re, x, y, w, h, Enumerable.Range(0, groups[0].Length).Select(i => Convert.ToString(pie.GetName(i))).ToArray());
            PlotRect = rect;
            // A new context drops the previous sectors, so HitTest only ever sees the latest
            // render.
            _ctx = new PieRenderContext { _layoutArea = rect, _connectedArea = rect };
            var layout = new PieLabelLayout(_chart, _ctx);
            var position = pie.DataLabel.Position;
            // Only labels placed outside the pie need room reserved around it.
            var spacing = position == PieLabelPosition.Outside || position == PieLabelPosition.Auto ? layout.MeasureLabelSpacing((IRenderEngine2)re, rect) : 0;
            var cell = rect.Width / groups.Count;
            // Pies share the width in equal cells. Radius is half the smaller of cell and height,
            // minus label room, and never negative. For example, a 600 x 300 rect with 2 pies
            // gives 300-wide cells and a radius of 150 - spacing.
            var radius = Math.Max(0, Math.Min(cell, rect.Height) / 2 - spacing);
            _ctx._outerRadius = radius;
            for (int g = 0; g < groups.Count; g++)
            {
                var values = groups[g];
                // Negative values count by their size. If every value is invalid or zero, the
                // total is 0, but no slice then reaches the division.
                var total = values.Where(DataUtils.IsValid).Sum(v => Math.Abs(v));
                var center = new _Point(rect.Left + cell * (g + 0.5), rect.Top + rect.Height / 2);
                // Only the first pie's center is kept in the context.
                _ctx._center = g == 0 ? center : _ctx._center;
                double angle = -90;
                for (int i = 0; i < values.Length; i++)
                {
                    // Invalid and zero slices get a null entry so list positions stay equal to
                    // flattened indexes. They do not advance the angle.
                    if (!DataUtils.IsValid(values[i]) || values[i] == 0)
                    {
                        _ctx._hitRects.Add(null);
                        continue;
                    }
                    // Example: values 1 and 3 give a total of 4 and sweeps of 90 and 270 degrees.
                    var sweep = Math.Abs(values[i]) / total * 360;
                    // A positive InnerRadius makes a donut sector whose hole is that share of the
                    // radius.
                    var info = _chart.InnerRadius > 0 ? new DonutPointInfo { HoleRadius = radius * _chart.InnerRadius } : new PiePointInfo();
                    info.Center = center;
                    info.Radius = radius;
                    info.StartAngle = angle + sweep / 2;
                    info.Sweep = sweep / 2;
                    // Flattened index, in the same order as IPieChart.GetValues and GetName.
                    info.Tag = g * values.Length + i;
                    // Colour follows the slice index, so the same item has the same colour in
                    // every pie.
                    re.SetFill(GetColor(i));
                    // A 1-pixel stroke in the background colour separates neighbouring slices.
                    re.SetStroke(_chart.BackColor);
                    re.SetStrokeThickness(1);
                    // A negative InnerRadius is clamped to a full pie here.
                    re.DrawPie(center.X, center.Y, radius, radius * Math.Max(0, _chart.InnerRadius), angle, sweep);
                    _ctx._hitRects.Add(info);
                    angle += sweep;
                }
            }
            if (position != PieLabelPosition.None)
                layout.RenderLabels((IRenderEngine2)re);
            _chart.OnRendered(re);
        }

        /// <summary>
        /// Returns the legend item at the point, else the nearest slice with its distance.
        /// </summary>
        public HitTestInfo HitTest(_Point p)
        {
            // A legend hit wins over any slice.
            var legend = ((ILegend)_chart.Legend).HitTest((int)p.X, (int)p.Y);
            var hti = new HitTestInfo(_chart, p, legend >= 0 ? ChartElement.Legend : PlotRect.Contains(p.X, p.Y) ? ChartElement.PlotArea : ChartElement.None);
            // The nearest drawn slice is chosen and null entries are skipped. The result is null
            // when nothing was drawn.
            var best = _ctx._hitRects.Where(r => r != null).Select(r => new { Tag = (int)r.Tag, Distance = r.Distance(p) }).OrderBy(r => r.Distance).FirstOrDefault();
            if (legend >= 0)
            {
                hti.SetData(null, legend);
                hti.Distance = 0;
            }
            else if (best != null)
            {
                hti.SetData(null, best.Tag);
                hti.Distance = best.Distance;
                // A distance of 0 means the point lies inside the sector.
                hti.ChartElement = best.Distance == 0 ? ChartElement.SeriesSymbol : hti.ChartElement;
            }
            return hti;
        }
    }
}
