using System;
using System.ComponentModel;
using System.Drawing;
using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// What the data labels of a chart share: template, offset, border and style.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class DataLabelBase : IStyleProvider
    {
        private FlexChartBase _chart;
        private string _content;
        private int _offset;
        private bool _border;

        internal DataLabelBase(FlexChartBase chart, string content)
        {
            _chart = chart;
            _content = content;
        }

        /// <summary>Gets or sets the label template, such as "{value}".</summary>
        [DefaultValue(null)]
        public string Content
        {
            get { return _content; }
            set { Set(ref _content, value); }
        }

        /// <summary>Gets or sets the distance in pixels between the label and its point.</summary>
        [DefaultValue(0)]
        public int Offset
        {
            get { return _offset; }
            set { Set(ref _offset, value); }
        }

        /// <summary>Gets or sets whether the label has a border.</summary>
        [DefaultValue(false)]
        public bool Border
        {
            get { return _border; }
            set { Set(ref _border, value); }
        }

        _Style IStyleProvider.GetStyle(string name)
        {
            return new _Style { Font = _chart.Font, Stroke = name == "Border" ? Color.Gray : _chart.ForeColor, StrokeThickness = 1 };
        }

        /// <summary>Sets a field and redraws the chart.</summary>
        protected void Set<T>(ref T field, T value)
        {
            field = value;
            _chart.Redraw();
        }
    }

    /// <summary>
    /// The data labels of a chart.
    /// </summary>
    public class DataLabel : DataLabelBase, IDataLabel
    {
        private LabelPosition _position;

        internal DataLabel(FlexChartBase chart, LabelPosition position, string content)
            : base(chart, content)
        {
            _position = position;
        }

        /// <summary>Gets or sets the label position; None hides the labels.</summary>
        [DefaultValue(LabelPosition.None)]
        public LabelPosition Position
        {
            get { return _position; }
            set { Set(ref _position, value); }
        }
    }

    /// <summary>
    /// The labels of a pie chart.
    /// </summary>
    public class PieDataLabel : DataLabelBase, IPieDataLabel
    {
        private PieLabelPosition _position;
        private bool _connectingLine;
        private PieLabelOverlapping _overlapping;

        internal PieDataLabel(FlexChartBase chart)
            : base(chart, null)
        {
        }

        /// <summary>Gets or sets the label position; None hides the labels.</summary>
        [DefaultValue(PieLabelPosition.None)]
        public PieLabelPosition Position
        {
            get { return _position; }
            set { Set(ref _position, value); }
        }

        /// <summary>Gets or sets whether a line joins each label to its slice.</summary>
        [DefaultValue(false)]
        public bool ConnectingLine
        {
            get { return _connectingLine; }
            set { Set(ref _connectingLine, value); }
        }

        /// <summary>Gets or sets what is done with labels that do not fit.</summary>
        [DefaultValue(PieLabelOverlapping.None)]
        public PieLabelOverlapping Overlapping
        {
            get { return _overlapping; }
            set { Set(ref _overlapping, value); }
        }
    }

    /// <summary>
    /// Chart options.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ChartOptions
    {
        private FlexChart _chart;
        private int _clusterSize = 70;

        internal ChartOptions(FlexChart chart)
        {
            _chart = chart;
        }

        /// <summary>Gets or sets the share of each x slot, in percent, that its columns fill.</summary>
        [DefaultValue(70)]
        public int ClusterSize
        {
            get { return _clusterSize; }
            set
            {
                _clusterSize = value;
                _chart.Redraw();
            }
        }

        /// <summary>Gets or sets whether lines pass over missing values.</summary>
        public bool InterpolateNulls { get; set; }
        /// <summary>Gets or sets the smallest bubble size.</summary>
        public double BubbleMinSize { get; set; }
        /// <summary>Gets or sets the largest bubble size.</summary>
        public double BubbleMaxSize { get; set; }
        /// <summary>Gets or sets the funnel neck width.</summary>
        public double FunnelNeckWidth { get; set; }
        /// <summary>Gets or sets the funnel neck height.</summary>
        public double FunnelNeckHeight { get; set; }
        /// <summary>Gets or sets the funnel type.</summary>
        public string FunnelType { get; set; }
        /// <summary>Gets or sets whether histograms are cumulative.</summary>
        public bool HistogramCumulativeMode { get; set; }
        /// <summary>Gets or sets the histogram bin width.</summary>
        public double HistogramBinWidth { get; set; }
        /// <summary>Gets or sets whether histograms show a normal curve.</summary>
        public bool HistogramNormalCurve { get; set; }
        /// <summary>Gets or sets the histogram appearance.</summary>
        public string HistogramAppearance { get; set; }
    }

    /// <summary>
    /// A named row of the plot.
    /// </summary>
    public class PlotArea : IPlotArea
    {
        /// <summary>Gets or sets the name that axes refer to.</summary>
        public string Name { get; set; }
        /// <summary>Gets or sets the row, from 0 at the top.</summary>
        public int Row { get; set; }
    }

    /// <summary>
    /// Data of series events.
    /// </summary>
    public class SeriesEventArgs : EventArgs
    {
        /// <summary>Initializes the event data.</summary>
        public SeriesEventArgs(Series series)
        {
            Series = series;
        }

        /// <summary>Gets the series.</summary>
        public Series Series { get; private set; }
    }

    /// <summary>
    /// Data of the label events; a LabelRendering handler may change Text and Point or cancel.
    /// </summary>
    public class RenderDataLabelEventArgs : CancelEventArgs
    {
        /// <summary>Initializes the event data.</summary>
        public RenderDataLabelEventArgs(IRenderEngine engine, string text, ISeries series, int pointIndex, PointF point)
        {
            Engine = engine;
            Text = text;
            Series = series;
            PointIndex = pointIndex;
            Point = point;
        }

        /// <summary>Gets the engine that draws the label.</summary>
        public IRenderEngine Engine { get; private set; }
        /// <summary>Gets or sets the label text.</summary>
        public string Text { get; set; }
        /// <summary>Gets the series, or null in a pie chart.</summary>
        public ISeries Series { get; private set; }
        /// <summary>Gets the index of the data point.</summary>
        public int PointIndex { get; private set; }
        /// <summary>Gets or sets the label position.</summary>
        public PointF Point { get; set; }
    }

    /// <summary>
    /// Data of the Rendered event.
    /// </summary>
    public class RenderEventArgs : EventArgs
    {
        /// <summary>Initializes the event data.</summary>
        public RenderEventArgs(IRenderEngine engine)
        {
            Engine = engine;
        }

        /// <summary>Gets the engine that drew the chart.</summary>
        public IRenderEngine Engine { get; private set; }
    }

    /// <summary>
    /// Lists the data sources of a form in the property grid.
    /// </summary>
    internal class DataSourceConverter : ReferenceConverter
    {
        public DataSourceConverter()
            : base(typeof(IListSource))
        {
        }
    }

    /// <summary>
    /// The chart colours a theme sets.
    /// </summary>
    public class ChartThemeData
    {
        /// <summary>Gets or sets the background colour.</summary>
        public Color BackColor { get; set; }
        /// <summary>Gets or sets the text and line colour.</summary>
        public Color ForeColor { get; set; }
    }
}
