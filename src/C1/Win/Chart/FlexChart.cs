/*
 * A Windows Forms chart control that holds two main axes, a series collection, a data label,
 * options and plot areas, binds them to a data source, and paints through a ChartRenderer.
 * Painting runs OnPaint → OnPaintChart → Render → ChartRenderer.RenderChart, which calls back into
 * the explicit IChart members (GetAxes, GetXItems, GetOption, IsRotated, the label events) while
 * drawing onto a GDI+ engine, the buffered engine used for RenderMode.DirectX, or an attached
 * custom engine. Most property setters store the new value and call Redraw, which either
 * invalidates or starts a timer-driven animation through the AnimationController. The binding
 * properties and item property changes instead call Rebind on every series. Mouse clicks toggle
 * legend visibility and axis group levels and update selection, using the renderer's hit testing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Dynamic;

using C1.Win.Chart.Localization;
using C1.Chart;
using C1.Win.Chart.Interaction;
using C1.Win.Themes.Shared;
using _Rect = C1.Chart._Rect;
using _Point = C1.Chart._Point;
using _Margin = C1.Chart._Margin;

namespace C1.Win.Chart
{
    /// <summary>
    /// Provides a powerful and flexible way to visualize data.
    /// </summary>
    [Designer("C1.Win.Chart.Design.FlexChartDesigner")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(FlexChart), "FlexChart.png")]
    [C1Description("FlexChart", "Represents a charting control that provides a powerful and flexible way to visualize data.")]
    public class FlexChart : FlexChartBase, IChart, ISupportInitialize, ISupportCustomRenderEngine, IHitTester, IChartAnimationHost, IC1ThemeControl
    {
        #region ** fields
        /// <summary>
        /// RenderMode.DirectX routes painting through _dxRenderEngine and turns off
        /// OptimizedDoubleBuffer; any other value paints with the GDI+ engine.
        /// </summary>
        private RenderMode _renderMode = RenderMode.Default;
        private ChartType _chartType = ChartType.Column;
        private Stacking _stacking = Stacking.None;
        /// <summary>
        /// Not the final orientation by itself: IChart.IsRotated combines it with ChartType, so for
        /// Bar charts its meaning is inverted.
        /// </summary>
        private bool _rotated = false;
        private bool _axesOnTop = false;
        /// <summary>
        /// The DataSource setter unhooks and re-hooks collection, list and per-item change events
        /// whenever this reference changes.
        /// </summary>
        private object _dataSource = null;
        private DataLabel _dataLabel;
        private Padding _plotMargin = Padding.Empty;
        /// <summary>
        /// Built by the overridable CreateChartRenderer in the constructor and also stored in
        /// base._renderBase, so the base class and this class share one renderer.
        /// </summary>
        private ChartRenderer _renderer;
        /// <summary>
        /// The main axes; the constructor finishes their defaults, and each series may add its own
        /// axes on top of these.
        /// </summary>
        private Axis _axisX = new Axis() { AxisType = AxisType.X, Position = Position.Bottom } ;
        private Axis _axisY = new Axis() { AxisType = AxisType.Y, Position = Position.Left };
        private SeriesCollection _series = new SeriesCollection();
        private Series _selSeries;
        private ChartOptions _options;
        /// <summary>
        /// Changing this, BindingX or DataMember calls Rebind on every series.
        /// </summary>
        private string _binding = string.Empty;
        private string _bindingX = string.Empty;
        private string _dataMember = string.Empty;
        /// <summary>
        /// Written only by the five-argument Render overload, which runs for the toolbar-avoiding
        /// and DirectX paths; the plain GDI path leaves the last value in place.
        /// </summary>
        private Rectangle _renderRect = Rectangle.Empty;
        /// <summary>
        /// Re-entrancy flag for RenderChart: while a DirectX frame is being drawn, a nested call
        /// returns at once.
        /// </summary>
        private bool disableDXRender;
        /// <summary>
        /// Stays null if constructing the buffered engine throws; RenderChart and Dispose check for
        /// null before using it.
        /// </summary>
        private BufferedRenderEngine _dxRenderEngine;
        /// <summary>
        /// One GDI engine reused for every paint; it is attached to the Graphics of each
        /// PaintEventArgs before rendering.
        /// </summary>
        private GdiRenderEngine _renderEngine = new GdiRenderEngine();
        /// <summary>
        /// While set, OnPaintChart and OnPaintBackground draw nothing and the custom engine renders
        /// through ISupportCustomRenderEngine.Render.
        /// </summary>
        private ICustomRenderEngine _customRenderEngine;
        /// <summary>
        /// When visible, DrawChart invalidates after drawing so the marker is repainted.
        /// </summary>
        private LineMarker _lineMarker;
        private AnimationController _animation;
        /// <summary>
        /// Created on first use in StartTimer and reused for every later animation.
        /// </summary>
        private System.Windows.Forms.Timer _animationTimer;
        private ObservableCollection<PlotArea> _plotAreas = new ObservableCollection<PlotArea>();
        #endregion ** fields

        #region ** initializing / overriden
		/// <summary>
		/// Initializes a new instance of the FlexChart class.
		/// </summary>
		public FlexChart()
            : base()
        {
            // Creates the component container that Dispose releases.
            this.InitializeComponent();
            base.Margin = new Padding(10);

            C1.Util.Licensing.ProviderInfo.Validate(typeof(FlexChart), this);
            // Default look: the X axis has no grid while the Y axis has a major grid, no axis line
            // and no major tick marks.
            _axisX.MajorGrid = false;
            _axisX.Chart = this;
            // Both axes are given the chart type now; the ChartType setter keeps them in step
            // afterwards.
            _axisX.ChartType = ChartType;
            _axisY.AxisLine = false;
            _axisY.MajorGrid = true;
            _axisY.MajorTickMarks = TickMark.None;
            _axisY.Chart = this;
            _axisY.ChartType = ChartType;
            // Data labels start with LabelPosition.None.
            _dataLabel = new DataLabel(this, LabelPosition.None, null);
            _options = new ChartOptions(this);
            // Building the buffered engine may throw; the exception is swallowed and
            // _dxRenderEngine stays null, in which case RenderChart returns without drawing.
            try
            {
                _dxRenderEngine = new BufferedRenderEngine(this);
            }
            catch
            {
            }
			// Hooked before any series is added, so every later add or remove sets each series'
			// Chart and redraws.
			_series.CollectionChanged += new NotifyCollectionChangedEventHandler(Series_CollectionChanged);
			// pass the custom ChartRenderer
			base._renderBase = _renderer = CreateChartRenderer();
			// animation
			_animation = new AnimationController(this);
        }
        /// <summary>
        /// Gets or sets the name of the property that contains Y values for the series.
        /// </summary>
        [C1Category("Data")]
        [DefaultValue("")]
        #region ** localization
        [C1Description("FlexChart.Binding", "Gets or sets the name of the property that contains Y values for the series.")]
        #endregion ** localization
        public string Binding
        {
            get { return _binding; }
            set
            {
                // Compared by value, so assigning the same name does not rebind.
                if (_binding != value)
                {
                    _binding = value;
                    Rebind();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the property that contains X values for the series.
        /// </summary>
        [C1Category("Data")]
        [DefaultValue("")]
        #region ** localization
        [C1Description("FlexChart.BindingX", "Gets or sets the name of the property that contains X values for the series.")]
        #endregion ** localization
        public string BindingX
        {
            get { return _bindingX; }
            set
            {
                if (_bindingX != value)
                {
                    _bindingX = value;
                    Rebind();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the DataMember, if any, for the DataSource.
        /// </summary>
        [C1Category("Data")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design.Core", typeof(UITypeEditor))]
        [DefaultValue("")]
        #region ** localization
        [C1Description("FlexChart.DataMember", "Gets or sets the name of the DataMember, if any, for the DataSource.")]
        #endregion ** localization
        public string DataMember
        {
            get { return _dataMember; }
            set
            {
                if (_dataMember != value)
                {
                    _dataMember = value;
                    Rebind();
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of objects that contains the series data.
        /// </summary>
        [C1Category("Data")]
        [DefaultValue(null)]
        [TypeConverter(typeof(DataSourceConverter))]
        [AttributeProvider(typeof(IListSource))]
        #region ** localization
        [C1Description("FlexChart.DataSource", "Gets or sets the collection of objects that contains the series data.")]
        #endregion ** localization
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // Reference comparison; assigning the same list again does nothing, even if its
                // contents changed.
                if (_dataSource != value)
                {
                    // Per-item handlers are taken off the old list first, while _dataSource still
                    // points at it.
                    BindList(false);

                    // Old collection-level subscriptions are removed before the field is replaced,
                    // so the old source no longer drives redraws.
                    var col = _dataSource as INotifyCollectionChanged;
                    if (col != null)
                        col.CollectionChanged -= DataSource_CollectionChanged;

                    var ibl = _dataSource as IBindingList;
                    if (ibl != null)
                        ibl.ListChanged -= DataSource_ListChanged;

                    _dataSource = value;

                    col = _dataSource as INotifyCollectionChanged;
                    if (col != null)
                        col.CollectionChanged += new NotifyCollectionChangedEventHandler(DataSource_CollectionChanged);

                    ibl = _dataSource as IBindingList;
                    if (ibl != null)
                        ibl.ListChanged += new ListChangedEventHandler(DataSource_ListChanged);

                    // Series are rebound before item handlers are attached to the new list.
                    Rebind();

                    BindList(true);
                }
            }
        }

        /// <summary>
        /// List changes from an IBindingList clear point selection and repaint, without rebinding
        /// the series.
        /// </summary>
        private void DataSource_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            UnselectDataPoints();
            Redraw();
        }

        /// <summary>
        /// Adds or removes Item_PropertyChanged on the items of an IList source; any other kind of
        /// source is left alone.
        /// </summary>
        private void BindList(bool bind)
        {
            if (_dataSource is IList)
            {
                var il = _dataSource as IList;
                // Per-item handlers are attached only when the first item implements
                // INotifyPropertyChanged; DataSource_CollectionChanged hooks items added later.
                if (il.Count > 0 && il[0] is INotifyPropertyChanged)
                {
                    // bind is true after a new source is set and false before the old one is
                    // dropped.
                    if (bind)
                    {
                        foreach (var item in il)
                            (item as INotifyPropertyChanged).PropertyChanged += Item_PropertyChanged;
                    }
                    else
                    {
                        foreach (var item in il)
                            (item as INotifyPropertyChanged).PropertyChanged -= Item_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Any item property change rebinds every series, then gives each series the changed item
        /// and the event arguments through UpdateItem.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Rebind();

            for (var i = 0; i < Series.Count; i++)
            {
                Series[i].UpdateItem(sender, e);
            }
        }

        /// <summary>
        /// Gets or sets the binding mode.
        /// </summary>
        [C1Category("Data")]
        [DefaultValue(BindingMode.NotSet)]
        #region ** localization
        [C1Description("FlexChart.BindingMode", "Gets or sets the binding mode.")]
        #endregion ** localization
        public BindingMode BindingMode { get; set; }

        /// <summary>
        /// Rebinds to the current data source.
        /// </summary>
        public virtual void Rebind()
        {    
            // Rebinds each series in collection order; the chart itself keeps no bound data here.
            for (var i = 0; i < Series.Count; i++)
            {
                Series[i].Rebind();
            }
        }

        /// <summary>
        /// Gets the main chart x-axis.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
#region ** localization
        [C1Description("FlexChart.AxisX", "Gets the main chart x-axis.")]
#endregion ** localization
        public Axis AxisX
        {
            get { return _axisX; }
        }

        /// <summary>
        /// Gets the main chart y-axis.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
#region ** localization
        [C1Description("FlexChart.AxisY", "Gets the main chart y-axis.")]
#endregion ** localization
        public Axis AxisY
        {
            get { return _axisY; }
        }

        /// <summary>
        /// Gets the list of the series.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
#region ** localization
        [C1Description("FlexChart.Series", "Gets the list of the series.")]
#endregion ** localization
        public SeriesCollection Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Gets or sets the data stacking.
        /// </summary>
        [DefaultValue(Stacking.None)]
#region ** localization
        [C1Description("FlexChart.Stacking", "Gets or sets the data stacking.")]
#endregion ** localization
        public virtual Stacking Stacking
        {
            get { return _stacking; }
            set
            {
                // Only a real change redraws.
                if (_stacking != value)
                {
                    _stacking = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or sets chart type.
        /// </summary>
        [DefaultValue(ChartType.Column)]
#region ** localization
        [C1Description("FlexRadar.ChartType", "Gets or sets chart type.")]
        #endregion ** localization
        public ChartType ChartType
        {
            get { return _chartType; }
            set
            {
                if (_chartType != value)
                {
                    _chartType = value;
                    // The chained assignment gives both main axes the new type in one step; axes
                    // owned by individual series are not touched.
                    AxisY.ChartType = AxisX.ChartType = value;
                    Redraw();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the render mode.
        /// </summary>
        [DefaultValue(RenderMode.Default)]
        #region ** localization
        [C1Description("FlexChart.RenderMode", "Gets or sets the render mode.")]
        #endregion ** localization
        public RenderMode RenderMode
        {
            get { return _renderMode; }
            set
            {
                if (_renderMode != value)
                {
                    _renderMode = value;
                    // Double buffering stays on for GDI painting and is switched off when the
                    // DirectX engine is selected.
                    SetStyle(ControlStyles.OptimizedDoubleBuffer, _renderMode != RenderMode.DirectX);
                    Redraw();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to flip the axes so that X is vertical and Y is horizontal.
        /// </summary>
        [DefaultValue(false)]
#region ** localization
        [C1Description("FlexChart.Rotated", "Gets or sets a value indicating whether to flip the axes so that X is vertical and Y is horizontal.")]
#endregion ** localization
        public bool Rotated
        {
            get { return _rotated; }
            set
            {
                if (_rotated != value)
                {
                    _rotated = value;
                    // Cached axis data is cleared so the next render lays the axes out for the new
                    // orientation; either cache may still be null.
                    if (AxisX._axisCache != null)
                        AxisX._axisCache.ClearCache();
                    if (AxisY._axisCache != null)
                        AxisY._axisCache.ClearCache();
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether clicking legend items toggles the series visibility in the chart.
        /// </summary>
        [DefaultValue(false)]
        #region ** localization
        [C1Description("FlexChart.LegendToggle", "Gets or sets a value indicating whether clicking legend items toggles the series visibility in the chart.")]
        #endregion ** localization
        public bool LegendToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the chart axes are drawing on the top of data.
        /// </summary>
        [DefaultValue(false)]
#region ** localization
        [C1Description("FlexChart.AxesOnTop", "Gets or sets a value indicating whether the chart axes are drawing on the top of data.")]
#endregion ** localization
        public bool AxesOnTop
        {
            get { return _axesOnTop; }
            set
            {
                if (_axesOnTop != value)
                {
                    _axesOnTop = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets the chart data label.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
#region ** localization
        [C1Description("FlexChart.DataLabel", "Gets the chart data label.")]
#endregion ** localization
        public DataLabel DataLabel
        {
            get { return _dataLabel; }
        }

        /// <summary>
        /// Gets various chart options.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
#region ** localization
        [C1Description("FlexChart.Options", "Gets various chart options.")]
#endregion ** localization
        public ChartOptions Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Gets or sets the plot area margin.
        /// </summary>
        #region ** localization
        [C1Description("FlexChart.PlotMargin", "Gets or sets the plot area margin.")]
        #endregion ** localization
        public Padding PlotMargin
        {
            get { return _plotMargin; }
            set
            {
                if (_plotMargin != value)
                {
                    _plotMargin = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Returns plot area rectangle (rectangle inside chart axes).
        /// </summary>
#region ** localization
        [C1Description("FlexChart.PlotRect", "Returns plot area rectangle (rectangle inside chart axes).")]
#endregion ** localization
        [Browsable(false)]
        public RectangleF PlotRect
        {
            get 
            {
                // Converts the renderer's double-based rectangle to a RectangleF; the value is
                // whatever the last render computed.
                _Rect r = _renderer.PlotRect;
                return new RectangleF((float)r.Left, (float)r.Top, (float)r.Width, (float)r.Height);
            }
        }

        /// <summary>
        /// Gets or set the selected series.
        /// </summary>
#region ** localization
        [C1Description("FlexChart.SelectedSeries", "Gets or set the selected series.")]
#endregion ** localization
        [Browsable(false)]
        public Series SelectedSeries
        {
            get { return _selSeries; }
            set
            {
                // Reference comparison, so only assigning a different series object triggers a
                // redraw.
                if (!object.ReferenceEquals(_selSeries, value))
                {
                    _selSeries = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets the chart plot areas collection.
        /// </summary>
        #region ** localization
        [C1Description("FlexChart.PlotAreas", "Gets the chart plot areas collection.")]
        #endregion ** localization
        public ObservableCollection<PlotArea> PlotAreas
        {
            get { return _plotAreas; }
        }

        /// <summary>
        /// Fires when chart series visibility was changed.
        /// </summary>
        #region ** localization
        [C1Description("FlexChart.SeriesVisibilityChanged", "Fires when chart series visibility was changed.")]
        #endregion ** localization
        public event EventHandler<SeriesEventArgs> SeriesVisibilityChanged;

        /// <summary>
        /// Hit testing function.
        /// </summary>
        /// <param name="pt">Point to hit test.</param>
        /// <returns>Instance of a <see cref="HitTestInfo"/> class having hit test information.</returns>
        public override HitTestInfo HitTest(Point pt)
        {
            // Points only; line segments are not tested.
            return _renderer.HitTest(new _Point(pt.X, pt.Y), false);
        }

        /// <summary>
        /// Hit testing function.
        /// </summary>
        /// <param name="pt">Point to hit test.</param>
        /// <param name="testLines">Indicates whether to test for lines.</param>
        /// <returns>Instance of a <see cref="HitTestInfo"/> class.</returns>
        public HitTestInfo HitTest(Point pt, bool testLines)
        {
            return _renderer.HitTest(new _Point(pt.X, pt.Y), testLines);
        }

        /// <summary>
        /// Hit testing function.
        /// </summary>
        /// <param name="pt">Point to hit test.</param>
        /// <param name="options">HitTest with horizontal, vertical line or both.</param>
        /// <param name="seriesIndex">Hit test a specific series.</param>
        /// <returns>Instance of a <see cref="HitTestInfo"/> class.</returns>
        public HitTestInfo HitTest(Point pt, MeasureOption options, int seriesIndex = -1)
        {
            // Clearing one coordinate to NaN leaves the renderer only the other to measure
            // against; for example MeasureOption.X with (120, 40) gives (120, NaN).
            var p = new _Point(pt.X, pt.Y);

            if (options == MeasureOption.X)
                p.Y = double.NaN;
            else if (options == MeasureOption.Y)
                p.X = double.NaN;

            // A negative seriesIndex tests every series; otherwise only the series at that index
            // is tested.
            return seriesIndex < 0 ? _renderer.HitTest(p, false) : _renderer.HitTest(p, seriesIndex);
        }

        /// <summary>
        /// Converts point from view coordinates into data coordinates.
        /// </summary>
        /// <param name="pt">Point in view coordinates.</param>
        /// <returns>Point in data coordinates.</returns>
        public PointF PointToData(PointF pt)
        {
            // Only the main axes are used, so points of series with their own axes are converted
            // on the wrong scale. On a rotated chart the x-axis is vertical.
            if (((IChart)this).IsRotated())
                pt = new PointF(pt.Y, pt.X);
            // Each coordinate is converted back by its own main axis.
            return new PointF((float)AxisX.ConvertBack(pt.X), (float)AxisY.ConvertBack(pt.Y));
        }

        /// <summary>
        /// Converts point from data coordinates into view coordinates.
        /// </summary>
        /// <param name="pt">Point in data coordinates.</param>
        /// <returns>Point in view coordinates.</returns>
        public PointF DataToPoint(PointF pt)
        {
            // The inverse of PointToData: convert per axis, then swap X and Y when the chart is
            // rotated.
            var p = new PointF((float)AxisX.Convert(pt.X), (float)AxisY.Convert(pt.Y));
            return ((IChart)this).IsRotated() ? new PointF(p.Y, p.X) : p;
        }

        /// <summary>Get chart data range.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public _Rect GetDataRange()
        {
            // Width and height are the spans of the data; for X from 2 to 10 and Y from 0 to 50
            // the result is (2, 0, 8, 50).
            DataInfo data = _renderer.DataInfo;
            return new _Rect(data.getMinX(), data.getMinY(), data.getMaxX() - data.getMinX(), data.getMaxY() - data.getMinY());
        }

        /// <summary>
        /// Draws the control to a graphics instance.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw to.</param>
        /// <param name="pt">A System.Drawing.Point object that represents the upper-left corner of the
        /// drawing area within the destination System.Drawing.Graphics object.</param>
        /// <param name="sz">A System.Drawing.Size object that represents the drawing area within the destination
        /// System.Drawing.Graphics object.</param>
        public override void DrawChart(Graphics g, Point pt, Size sz)
        {
            // A visible line marker forces a repaint after every chart draw.
            base.DrawChart(g, pt, sz);
            if (_lineMarker != null && _lineMarker.Visible) Invalidate();
        }

		internal void SetLineMarker(LineMarker lineMarker)
		{
			_lineMarker = lineMarker;
		}
        #endregion ** initializing /overriden

        #region ** IChart
        /// <summary>
        /// Gets the x-axis.
        /// </summary>
        IAxis IChart.AxisX
        {
            get { return _axisX; }
        }
        /// <summary>
        /// Gets the y-axis.
        /// </summary>
        IAxis IChart.AxisY
        {
            get { return _axisY; }
        }
        IDataLabel IChart.DataLabel
        {
            get { return _dataLabel; }
        }

        /// <summary>
        /// Gets or sets the chart series. 
        /// </summary>
        IList<ISeries> IChart.Series
        {
            // Setting clears the collection, then adds only items that are Series instances; other
            // ISeries implementations are dropped and null just clears. Each add raises
            // CollectionChanged and so a redraw.
            get { return _series.List; }
            set
            {
                _series.Clear();
                if (value != null)
                {
                    foreach (var s in value)
                    {
                        var ss = s as Series;
                        if (ss != null)
                            _series.Add(ss);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the selected series.
        /// </summary>
        ISeries IChart.SelectedSeries
        {
            get { return SelectedSeries; }
        }
        ISeries IChart.CreateSeries()
        {
            return new Series();
        }

        /// <summary>
        /// Lists the main axes first, then each series' own X and Y axes once each, binding them to
        /// this chart.
        /// </summary>
        List<IAxis> IChart.GetAxes()
        {
            var axes = new List<IAxis>();
            axes.Add(_axisX);
            axes.Add(_axisY);
            var cnt = Series.Count;
            for (var i = 0;  i < cnt; i++)
            {
                var series = Series[i];
                var ax = series.AxisX;
                if (ax != null && !axes.Contains(ax))
                {
                    axes.Add(ax);
                    ax.Chart = this;
                }
                var ay = series.AxisY;
                if (ay != null && !axes.Contains(ay))
                {
                    axes.Add(ay);
                    ay.Chart = this;
                }
                var axProvider = series as IAxesProvider;
                if (axProvider != null)
                {
                    // Axes from an IAxesProvider series are appended without a duplicate check.
                    var unsetAxes = axProvider.GetAxes();
                    if (unsetAxes != null)
                        axes.AddRange(unsetAxes);
                }
            }
            return axes;
        }

        /// <summary>Renders the chart to different rendering engines.</summary>
        protected void Render(IRenderEngine engine, int w, int h)
        {
            // Renders at the origin and leaves _renderRect unchanged.
            _renderer.RenderChart(this, engine, w, h);
        }
        /// <summary>
        /// Renders the chart to different rendering engines. (public access)
        /// </summary>
        protected void Render(IRenderEngine engine, int x, int y, int w, int h)
        {
            // Records the area so GetRenderRect can report where the chart was last drawn.
            _renderRect = new Rectangle(x, y, w, h);
            _renderer.RenderChart(this, engine, x, y, w, h);
        }

        /// <summary>
        /// Returns plot area rectangle (rectangle inside chart axes).
        /// </summary>
        /// <returns>Rect</returns>
        _Rect IChart.GetPlotRect()
        {
            return _renderer.PlotRect;
        }

        /// <summary>
        /// Bar charts are horizontal by default, so Rotated flips them back: Bar with Rotated false
        /// gives true, Column with Rotated true gives true.
        /// </summary>
        bool IChart.IsRotated()
        {
            if (ChartType == ChartType.Bar) //Rotated indicate the chart is rotated to horizontal or not.
                return !Rotated;
            else
                return Rotated;
        }

        _Margin IChart.GetPlotMargin()
        {
			// An empty margin gives NaN on all four sides.
			if (PlotMargin == Padding.Empty)
			{
				return new _Margin { Bottom = double.NaN, Left = double.NaN, Right = double.NaN, Top = double.NaN };
			}
			// Each zero side is passed as NaN like an empty margin; for example Padding(0, 20, 0,
			// 0) gives Top 20 and NaN for Left, Right and Bottom.
			return new _Margin 
			{ 
				Bottom = PlotMargin.Bottom == 0 ? double.NaN : PlotMargin.Bottom, 
				Left = PlotMargin.Left == 0 ? double.NaN : PlotMargin.Left,
				Right = PlotMargin.Right == 0 ? double.NaN : PlotMargin.Right,
				Top = PlotMargin.Top == 0 ? double.NaN : PlotMargin.Top
			};
        }

        List<object> IChart.GetXItems()
        {
            return BuildXItems();
        }

        /// <summary>
        /// Builds the category values for the X axis from the first series that uses the main axes
        /// or has no axes of its own, falling back to the chart's DataSource.
        /// </summary>
        internal List<object> BuildXItems()
        {
            List<object> items = null;
            Series select = null;
            foreach (Series s in Series)
            {
                if (s.AxisX == AxisX && s.AxisY == AxisY)
                {
                    select = s;
                    break;
                }
                else if (s.AxisX == null && s.AxisY == null)
                {
                    select = s;
                    break;
                }
            }
            object dataSource = select != null && select.DataSourceEx != null ? select.DataSourceEx.FinalData : DataSource;
            
            // If that series' extended source has adjusted ranges, the names of the first range
            // are the items and no binding is read.
            if (select != null && select.DataSourceEx != null && select.DataSourceEx.AdjustedRanges.Any())
            {
                return select.DataSourceEx.AdjustedRanges[0].Select(p => (object)p.Name).ToList();
            }

            // The chart's BindingX wins; a series BindingX is used only when the chart's is empty.
            // With no source or no binding the result is null.
            string binding = BindingX;
            if (string.IsNullOrEmpty(binding) && select != null)
                binding = select.BindingX;
            if (dataSource != null && !string.IsNullOrEmpty(binding))
            {
                items = new List<object>();
                var dl = dataSource as System.Collections.IEnumerable;
                // An IListSource that is not itself enumerable is resolved to a list through
                // DataMember.
                if (dl == null && dataSource is System.ComponentModel.IListSource)
                {
                    dl = ListBindingHelper.GetList(dataSource, DataMember) as IEnumerable;
                }
                if (dl != null)
                {
                    foreach (var o in dl)
                    {
                        object x = null;
                        var dro = o as DataRowView;
                        // DataRowView values are read by column name; a missing column yields null
                        // instead of throwing.
                        if (dro != null)
                        {
                            try
                            {
                                x = dro[binding];
                            }
                            catch
                            {
                                x = null;
                            }
                        }
                        else
                        {
                            // Other items are read by public property, then through the dynamic
                            // object provider, then through DataUtils.GetValue.
                            var prop = o.GetType().GetProperty(binding);
                            if (prop != null)
                            {
                                x = prop.GetValue(o, null);
                            }
                            else
                            {
                                var dyobj = o as IDynamicMetaObjectProvider;
                                if (dyobj != null)
                                {
                                    x = DataUtils.GetObject(o, binding, dyobj);
                                }
                                else
                                {
                                    x = DataUtils.GetValue(o, binding);
                                }
                            }
                        }
                        // int, float and decimal become double, so 3 becomes 3.0; other types such
                        // as long, DateTime or string are kept as they are.
                        if (x is int || x is float || x is decimal)
                        {
                            x = Convert.ToDouble(x);
                        }
                        items.Add(x);
                    }
                }

                // update XItems for Waterfall Chart
                var wf = Series.Where((s) => s is IWaterfall).FirstOrDefault() as IWaterfall;
                // Only the first waterfall series is given the list, and its return value is not
                // used.
                if(wf != null)
                {
                    wf.UpdateXItems(items);
                }

                // update XItems for series that rebuild the x items
                var wt = Series.Where((s) => s is XItemsSeries).FirstOrDefault() as XItemsSeries;
                // The first XItemsSeries may replace the list with the one it returns.
                if(wt != null)
                {
                    items = wt.UpdateXItems(items);
                }

            }
            return items;
        }

        /// <summary>
        /// Maps option names used by the renderer to values; an unknown name returns null.
        /// </summary>
        object IChart.GetOption(string name)
        {
            switch(name)
            {
                case "ClusterSize":
                    return Options.ClusterSize;
                case "InterpolateNulls":
                    return Options.InterpolateNulls;
                case "BubbleMinSize":
                    return Options.BubbleMinSize;
                case "BubbleMaxSize":
                    return Options.BubbleMaxSize;
                case "FunnelNeckWidth":
                    return Options.FunnelNeckWidth;
                case "FunnelNeckHeight":
                    return Options.FunnelNeckHeight;
                case "FunnelType":
                    return Options.FunnelType;
                case "AxesOnTop":
                    // AxesOnTop is a chart property, not a member of Options.
                    return AxesOnTop;
                case "HistogramCumulativeMode":
                    return Options.HistogramCumulativeMode;
                case "HistogramBinWidth":
                    return Options.HistogramBinWidth;
                case "HistogramNormalCurve":
                    return Options.HistogramNormalCurve;
                case "HistogramAppearance":
                    return Options.HistogramAppearance;
            }

            return null;
        }

        IList<IPlotArea> IChart.GetPlotAreas()
        {
            // Returns a copy, so changes to the returned list do not affect PlotAreas.
            return _plotAreas.ToList<IPlotArea>();
        }

        /// <summary>
        /// Checked by CanShowTooltip; true by default.
        /// </summary>
        bool allowTooltips = true;
        internal bool AllowTooltips
        {
            get { return allowTooltips; }
            set{ allowTooltips = value; }
        }
        #endregion

        #region events, handlers
        /// <summary>
        /// Paints the control and the chart.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // The chart is drawn after the base paint.
            OnPaintChart(pe);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Skipped for a custom engine and for DirectX; the DirectX path clears with BackColor
            // itself in RenderChart.
            if (_customRenderEngine != null || RenderMode == RenderMode.DirectX)
                return;
            base.OnPaintBackground(pevent);
        }

        /// <summary>
        /// Fires when paint event is called
        /// </summary>
        /// <param name="pe">The <see cref="PaintEventArgs"/> instance containing the event 
        /// data.</param>
        protected virtual void OnPaintChart(PaintEventArgs pe)
        {
            // With a custom engine attached, drawing happens only through
            // ISupportCustomRenderEngine.Render.
            if (_customRenderEngine != null)
                return;
            
            ToolStrip toolBar = null;
            Control c1Ribbon = null;
            // The last ToolStrip and the last ribbon found are used; the ribbon is matched by full
            // type name, so no reference to its type is needed.
            foreach (Control c in Controls)
            {
                if (c is ToolStrip)
                    toolBar = (ToolStrip)c;
                if (c.GetType().FullName == "C1.Win.Ribbon.C1Ribbon")
                    c1Ribbon = c;
            }
            if(toolBar != null || c1Ribbon != null)
            {
                // The drawing area is shrunk around docked bars; for a 400×300 client with a
                // 25-pixel top ToolStrip the result is (0, 25, 400, 275).
                var rc = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
                rc = AvoidToolBar(rc, toolBar);
                rc = AvoidToolBar(rc, c1Ribbon);

                if (RenderMode == RenderMode.DirectX)
                    RenderChart(rc.X, rc.Y, rc.Width, rc.Height);
                else
                {
                    _renderEngine.Attach(pe.Graphics);
                    Render(_renderEngine, rc.X, rc.Y, rc.Width, rc.Height);
                }
            }
            else
            {
                if (RenderMode == RenderMode.DirectX)
                    RenderChart(0, 0, ClientSize.Width, ClientSize.Height);
                else
                {
                    _renderEngine.Attach(pe.Graphics);
                    // Without docked bars the two-argument Render is used, which does not update
                    // _renderRect.
                    Render(_renderEngine, ClientSize.Width, ClientSize.Height);
                }
            }
        }

        /// <summary>
        /// Draws one DirectX frame: clear with BackColor, draw any background image over the whole
        /// client area, render the chart, then end the frame.
        /// </summary>
        private void RenderChart(int x, int y, int w, int h)
        {
            // Returns when a frame is already in progress or the buffered engine could not be
            // created.
            if (disableDXRender || _dxRenderEngine == null) return;
            disableDXRender = true;
            try
            {
                _dxRenderEngine.BeginRendering(true, BackColor);
                if (BackgroundImage != null)
                    DXRenderEngine.DrawImage(_dxRenderEngine, BackgroundImage, ClientSize.Width, ClientSize.Height, BackgroundImageLayout);
                Render(_dxRenderEngine, x, y, w, h);
                _dxRenderEngine.EndRendering();
            }
            finally
            {
                // Reset in finally so a failed frame does not block every later one.
                disableDXRender = false;
            }
        }

        /// <summary>
        /// Handles the OnSizeChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The whole chart is laid out again for the new size.
            Invalidate();
        }

        protected override void OnBackgroundImageLayoutChanged(EventArgs e)
        {
            // Reapplies the double-buffer style for the current render mode before the base
            // handles the layout change.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, RenderMode != RenderMode.DirectX);
            base.OnBackgroundImageLayoutChanged(e);
        }

        internal void RaiseSeriesVisibilityChanged(Series s)
        {
            if (SeriesVisibilityChanged != null)
                SeriesVisibilityChanged(this, new SeriesEventArgs(s));
        }

        /// <summary>
        /// Top and Left bars move the origin and shrink the size, Bottom and Right bars only shrink
        /// it, and other dock styles leave the rectangle unchanged.
        /// </summary>
        private Rectangle AvoidToolBar(Rectangle rc, Control toolBar)
        {
            if (toolBar != null)
            {
                switch(toolBar.Dock)
                {
                case DockStyle.Top:
                    rc.Y += toolBar.Height;
                    rc.Height -= toolBar.Height;
                    break;
                case DockStyle.Bottom:
                    rc.Height -= toolBar.Height;
                    break;
                case DockStyle.Left:
                    rc.X += toolBar.Width;
                    rc.Width -= toolBar.Width;
                    break;
                case DockStyle.Right:
                    rc.Width -= toolBar.Width;
                    break;
                }
            }

            return rc;
        }
        #endregion

        #region ** IChart events, handlers

        /// <summary>
        /// Fires before rendering label.
        /// </summary>
        #region ** localization
        [C1Description("FlexChart.LabelRendering", "Fires before rendering label.")]
        #endregion ** localization
        public event EventHandler<RenderDataLabelEventArgs> LabelRendering;

        /// <summary>
        /// Fires after rendering label.
        /// </summary>
        #region ** localization
        [C1Description("FlexChart.LabelRendered", "Fires after rendering label.")]
        #endregion ** localization
        public event EventHandler<RenderDataLabelEventArgs> LabelRendered;

        /// <summary>
        /// Handlers may change the label text and position, which are written back through the ref
        /// parameters; the result is false when a handler sets Cancel. Coordinates pass through
        /// float.
        /// </summary>
        bool IChart.OnLabelRendering(IRenderEngine engine, ref string label, ISeries series, int pointIndex, ref double lx, ref double ly)
        {
            if (LabelRendering != null)
            {
                var args = new RenderDataLabelEventArgs(engine, label, series, pointIndex, new PointF((float)lx, (float)ly));
                LabelRendering(this, args);
                label = args.Text;
                lx = args.Point.X;
                ly = args.Point.Y;
                // With no handler attached the label is always drawn as it is.
                return !args.Cancel;
            }
            return true;
        }

        void IChart.OnLabelRendered(IRenderEngine engine, string label, ISeries series, int pointIndex, double lx, double ly)
        {
            if (LabelRendered != null)
                LabelRendered(this, new RenderDataLabelEventArgs(engine, label, series, pointIndex, new PointF((float)lx, (float)ly)));
        }

        #endregion

        #region ** ISupportInitialize
        /// <summary>
        /// Both initialization hooks do nothing, so designer-generated BeginInit and EndInit calls
        /// have no effect.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
        #endregion

        #region ** SeriesCollection events, handlers

        /// <summary>
        /// Handles <see cref="SeriesCollection.CollectionChanged" /> event.
        /// </summary>
        /// <param name="sender"> Reference to the <see cref="SeriesCollection" /> class instance.</param>
        /// <param name="e"> <see cref="NotifyCollectionChangedEventArgs" />
        /// Provides data for the CollectionChanged event.</param>
        protected virtual void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every series, not just newly added ones, is pointed at this chart, then the
            // animation controller is updated before redrawing.
            var cnt = Series.Count;
            for (var i = 0; i < cnt; i++)
            {
                ((ISeries)Series[i]).Chart = this;
            }
            _animation.UpdateFromChart();
            Redraw();
        }
        #endregion

        internal bool IsDesignMode()
        {
            return DesignMode;
        }
        internal Rectangle GetRenderRect()
        {
            return _renderRect;
        }

        /// <summary>
        /// A click may toggle a series through the legend, change the group level of a clicked
        /// axis, and update the selection, in that order.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (LegendToggle)
            {
                // The legend hit index is used directly as a series index, and only values in
                // range are acted on.
                var idx = ((ILegend)Legend).HitTest(e.X, e.Y);

                if (idx >= 0 && idx < Series.Count)
                {
                    var s = Series[idx];
                    // Toggles only between Visible and Legend; any other visibility is left as it
                    // is.
                    if (s.Visibility == SeriesVisibility.Visible)
                    {
                        s.Visibility = SeriesVisibility.Legend;
                    }
                    else if (s.Visibility == SeriesVisibility.Legend)
                    {
                        s.Visibility = SeriesVisibility.Visible;
                    }
                }
            }

            // Every axis is listed once, so that a click toggles a shared axis only once.
            var axes = new List<IAxis> { AxisX, AxisY };
            foreach (var s in Series)
            {
                if (s.AxisX != null && !axes.Contains(s.AxisX))
                    axes.Add(s.AxisX);
                if (s.AxisY != null && !axes.Contains(s.AxisY))
                    axes.Add(s.AxisY);
            }
            var changed = false;
            foreach (var ia in axes)
            {
                var axis = ia as Axis;
                // The hit result is a zero-based group level, or negative on a miss; hh makes it
                // one-based.
                var hitTest = axis._axis.HitTest(e.X, e.Y);
                if (hitTest >= 0)
                {
                    var hh = hitTest + 1;
                    var glevel = axis.GroupVisibilityLevel;
                    // With a positive level, a deeper click expands to it and a click on the
                    // current level collapses one step: from 2, hit 2 gives 3 and hit 1 gives 1.
                    // With a negative level, hit 0 from -2 gives -1 and hit 1 gives -3. A level of
                    // 0 ignores clicks.
                    if (glevel > 0)
                    {
                        if (hh > glevel) glevel = hh;
                        else if (hh == glevel) glevel--;
                        changed = true;
                    }
                    else if (glevel < 0)
                    {
                        if (hh < -glevel) glevel = -hh;
                        else if (hh == -glevel) glevel--;
                        changed = true;
                    }
                    if(changed)
                        axis.GroupVisibilityLevel = glevel;
                }
            }

            // In series mode a legend hit or a hit within 2 pixels selects the series and clears
            // the point index; anything else clears the selection.
            if (SelectionMode == ChartSelectionMode.Series)
            {
                var hit = HitTest(new Point(e.X, e.Y));
                if (hit.Series != null)
                {
                    if (hit.ChartElement == ChartElement.Legend ||
                        hit.Distance < 2)
                    {
                        SelectedSeries = (Series)hit.Series;
                        SelectedIndex = -1;
                    }
                    else
                    {
                        SelectedSeries = null;
                        SelectedIndex = -1;
                    }
                }
                else
                {
                    SelectedSeries = null;
                    SelectedIndex = -1;
                }
            }
            else if (SelectionMode == ChartSelectionMode.Point)
            {
                var hit = HitTest(new Point(e.X, e.Y));
                // In point mode a point must be hit within 2 pixels; otherwise both series and
                // point selection are cleared.
                if (hit.PointIndex >= 0 && hit.Distance < 2)
                {
                    SelectedSeries = (Series)hit.Series;
                    SelectedIndex = hit.PointIndex;
                }
                else
                {
                    SelectedSeries = null;
                    SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Clears selected points in every series; called whenever the data source reports a
        /// change.
        /// </summary>
        private void UnselectDataPoints()
        {
            var c = Series.Count;
            for (var i = 0; i < c; i++)
            {
                Series[i].Unselect();
            }
        }

        /// <summary>
        /// Items removed from the source lose the property handler and added items gain it; null
        /// item lists are treated as empty.
        /// </summary>
        private void DataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in (e.OldItems ?? new object[0]).OfType<INotifyPropertyChanged>())
                item.PropertyChanged -= Item_PropertyChanged;
            foreach (var item in (e.NewItems ?? new object[0]).OfType<INotifyPropertyChanged>())
                item.PropertyChanged += Item_PropertyChanged;
            UnselectDataPoints();
            Redraw();
        }

        /// <summary>
        /// Chooses anti-aliasing before data is drawn: HighSpeed turns it off, Auto keeps it only
        /// below 1000 points (999 smooths, 1000 does not), and other modes keep it on.
        /// </summary>
        void IChart.OnRenderingData(IRenderEngine engine)
        {
            bool smooth = true;
            if (SmoothingMode == ChartSmoothingMode.HighSpeed)
            {
                smooth = false;
            }
            else if (SmoothingMode == ChartSmoothingMode.Auto)
            {
                smooth = _renderer.DataInfo.NPts < 1000;
            }
            // The setting is applied to the GDI+ Graphics or the buffered engine; other engines
            // are left untouched.
            var gdi = engine as GdiRenderEngine;
            if (gdi != null)
            {
                gdi._grfx.SmoothingMode = smooth ? System.Drawing.Drawing2D.SmoothingMode.AntiAlias : System.Drawing.Drawing2D.SmoothingMode.None;
                return;
            }
            var dx = engine as BufferedRenderEngine;
            if (dx != null)
            {
                dx.AntiAlias(smooth);
                return;
            }
        }

        /// <summary>
        /// Called from the FlexChart constructor, so an override runs before any derived
        /// constructor body.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ChartRenderer CreateChartRenderer()
        {
            return new ChartRenderer(this);
        }

        #region ** ISupportCustomRenderEngine implementation
        /// <summary>
        /// The field is set before the engine attaches, so painting is already suppressed when it
        /// starts rendering.
        /// </summary>
        void ISupportCustomRenderEngine.Attach(ICustomRenderEngine engine)
        {
            _customRenderEngine = engine;
            engine.Attach(this);
        }

        /// <summary>
        /// Custom engines render through the two-argument overload, which does not update
        /// _renderRect.
        /// </summary>
        void ISupportCustomRenderEngine.Render(IRenderEngine renderEngine, int w, int h)
        {
            Render(renderEngine, w, h);
        }

        void ISupportCustomRenderEngine.Detach()
        {
            // The field is cleared before the engine detaches, so normal painting resumes even if
            // Detach throws.
            var engine = _customRenderEngine;
            _customRenderEngine = null;
            engine.Detach();
        }
        #endregion

        #region ** IHitTester implementation

        /// <summary>
        /// Registers a rectangle as a hit area tagged with its series index, point index and data
        /// values, grouped under the series index.
        /// </summary>
        void IHitTester.Add(_Rect r, int seriesIndex, int pointIndex, double xval, double yval)
        {
            var area = new RectArea(r);
            area.Tag = new DataPoint(seriesIndex, pointIndex, xval, yval);
            _renderer.HitTester.Add(area, seriesIndex);
        }
		#endregion

        /// <summary>
		/// Gets the load animation options.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		#region ** localization
		[C1Description("FlexChart.AnimationLoad", "Gets the load animation options.")]
		#endregion ** localization
		public AnimationLoadOptions AnimationLoad
		{
			// The animation properties and the AnimationTransform event are forwarded to the
			// animation controller.
			get { return _animation.AnimationLoad; }
		}
		/// <summary>
		/// Gets the update animation options.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		#region ** localization
		[C1Description("FlexChart.AnimationUpdate", "Gets the update animation options.")]
		#endregion ** localization
		public AnimationOptions AnimationUpdate
		{
			get { return _animation.AnimationUpdate; }
		}
		/// <summary>
        /// Gets or sets the animation settings.
		/// </summary>
#region ** localization
        [C1Description("FlexChart.AnimationSettings", "Gets or sets the animation settings.")]
#endregion ** localization
        public AnimationSettings AnimationSettings
        {
            get { return _animation.AnimationSettings; }
            set { _animation.AnimationSettings = value; }
        }

		/// <summary>
		/// Fires during animation transformation.
		/// </summary>
#region ** localization
        [C1Description("FlexChart.AnimationTransform", "Fires during animation transformation.")]
#endregion ** localization
        public event EventHandler<AnimationTransformEventArgs> AnimationTransform
        {
            add { _animation.AnimationTransform += value; }
            remove { _animation.AnimationTransform -= value; }
        }


        #region ** animation

        /// <summary>
        /// Starts an animation: hides any tooltip, creates the timer on first use, prepares the
        /// animation data before invalidating, and ticks at AnimationOptions.Rate.
        /// </summary>
        private void StartTimer()
        {
			HideTooltip();
            if (_animationTimer == null)
            {
                _animationTimer = new System.Windows.Forms.Timer();
                _animationTimer.Tick += new EventHandler(AnimationTimer_Tick);

            }
            _animation.PrepareData();
            Invalidate();
            _animationTimer.Interval = AnimationOptions.Rate;
            _animationTimer.Start();
        }
        private void StopAnimation()
        {
            _animation.ClearSnapshot();
        }
        /// <summary>
        /// Each tick advances the animation and repaints; when UpdateAnimation reports the end, the
        /// timer stops and the snapshot is cleared before the final repaint.
        /// </summary>
        private void AnimationTimer_Tick(object source, EventArgs e)
        {
            if (!_animation.UpdateAnimation())
            {
                _animationTimer.Stop();
                StopAnimation();
            }
            Invalidate();
        }

        /// <summary>
        /// Does nothing while the base class's updating counter is non-zero.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Redraw()
        {
            if (updating == 0)
            {
                if (_animation.UpdateChart || _animation.IsSwitchSeriesChartType )
                {
                    // A new animation starts only when none is running (progress 1) and not in
                    // design mode; changes made during an animation just repaint.
                    if (_animation.AnimationProgress == 1 && !this.DesignMode)
                    {
                        StartTimer();
                    }
                    else
                    {
                        Invalidate();
                    }
                }
                else
                {
                    Invalidate();
                }
            }


        }

        #endregion
		/// <summary>
		/// No tooltips while an animation runs, while a RangeSelector is hosted, or when
		/// AllowTooltips is false.
		/// </summary>
		protected override bool CanShowTooltip
		{
			get
			{
				return base.CanShowTooltip && _animation.AnimationProgress == 1 && !_hasRangeSelector && AllowTooltips;
			}
		}
		protected override string GetContent(HitTestInfo hti, string template)
		{
			// For an axis hit the tooltip is the label under the point, or null when no label is
			// hit.
			if (hti.Axis != null)
			{
				var ax = (Axis)hti.Axis;
				var hit = ax._axis.HitTestLabels(hti.Point.X, hti.Point.Y);
				return hit == null ? null : hit.Label;
			}

			var s = hti.Series as Series;
			if (s != null && !string.IsNullOrEmpty(s.Tooltip))
			{
				// A series' own Tooltip replaces the chart's template.
				template = s.Tooltip;
			}

			// The series' chart type is used when set; otherwise the chart's.
			var ct = hti.Series == null || !hti.Series.ChartType.HasValue ? ChartType : hti.Series.ChartType.Value;
			return _renderer.GetContent(hti, Binding, template, ct);
		}

        bool IChartAnimationHost.IsAnimationRunning
        {
            // Any progress other than exactly 1 counts as running.
            get { return _animation.AnimationProgress != 1; }
        }

        double IChartAnimationHost.AnimationProgress
        {
            get { return _animation.AnimationProgress; }
        }

        double[] IChartAnimationHost.GetCanvasBounds(double[] bounds, AxisType axisType, ISeries series)
        {
            return _animation.GetCanvasBounds(bounds, axisType, series);
        }

        ISeries[] IChartAnimationHost.GetSwitchSeries()
        {
            return _animation.GetSwitchSeries();
        }

        bool IChartAnimationHost.IsSwitchSeriesChartType
        {
            get { return _animation.IsSwitchSeriesChartType; }
        }

        bool IChartAnimationHost.GetSwitchSeriesChartType(ISeries series)
        {
            return _animation.GetSwitchSeriesChartType(series);
        }

        /// <summary>
        /// Set while a RangeSelector child is present; it turns tooltips off through
        /// CanShowTooltip.
        /// </summary>
        private bool _hasRangeSelector = false;
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

			// A hosted ribbon's resize invalidates the chart, because OnPaintChart sizes the plot
			// around the ribbon.
			if (e.Control.GetType().FullName == "C1.Win.Ribbon.C1Ribbon")
			{
				e.Control.SizeChanged += new EventHandler(Control_SizeChanged);
			}
            if (e.Control is RangeSelector)
                _hasRangeSelector = true;
        }

		void Control_SizeChanged(object sender, EventArgs e)
		{
            Invalidate();
		}

        protected override void OnControlRemoved(ControlEventArgs e)
        {
			// The ribbon's size handler is removed and the chart repainted to reclaim the space,
			// before the base handles the removal.
			if (e.Control.GetType().FullName == "C1.Win.Ribbon.C1Ribbon")
			{
				e.Control.SizeChanged -= Control_SizeChanged;
				Invalidate();
			}
			if (e.Control is RangeSelector)
				_hasRangeSelector = false;
			base.OnControlRemoved(e);
        }

		protected override void Dispose(bool disposing)
		{
			// Releases the component container and the buffered engine only when disposing is
			// true.
			if (disposing && _components != null)
			{
				_components.Dispose();
			}
			if (disposing)
			{
                if (_dxRenderEngine != null)
				    _dxRenderEngine.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer _components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			_components = new System.ComponentModel.Container();
		}

        /// <summary>
        /// Applies a theme through the generic handler typed for ChartThemeData.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ThemeChanged(object theme)
        {
            ThemeChanged<ChartThemeData>(theme);
        }
    }
}
