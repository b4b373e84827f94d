using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// A chart series: the data it is bound to and how it is shown.
    /// </summary>
    public class Series : ISeries
    {
        #region ** fields
        private string _name;
        private string _binding = string.Empty;
        private string _bindingX = string.Empty;
        private object _dataSource;
        private ChartType? _chartType;
        private Axis _axisX;
        private Axis _axisY;
        private SeriesVisibility _visibility = SeriesVisibility.Visible;
        private DataSourceEx _dataSourceEx;
        private FlexChart _chart;
        #endregion ** fields

        #region ** properties
        /// <summary>Gets or sets the series name, shown in the legend.</summary>
        [C1Description("Series.Name", "Gets or sets the series name.")]
        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value); }
        }

        /// <summary>Gets or sets the property with the y values; empty uses the chart's.</summary>
        [DefaultValue("")]
        [C1Description("Series.Binding", "Gets or sets the property with the y values.")]
        public string Binding
        {
            get { return _binding; }
            set { Set(ref _binding, value); }
        }

        /// <summary>Gets or sets the property with the x values; empty uses the chart's.</summary>
        [DefaultValue("")]
        [C1Description("Series.BindingX", "Gets or sets the property with the x values.")]
        public string BindingX
        {
            get { return _bindingX; }
            set { Set(ref _bindingX, value); }
        }

        /// <summary>Gets or sets the series data; null uses the chart's.</summary>
        [DefaultValue(null)]
        [C1Description("Series.DataSource", "Gets or sets the series data.")]
        public object DataSource
        {
            get { return _dataSource; }
            set { Set(ref _dataSource, value); }
        }

        /// <summary>Gets or sets the chart type of the series; null uses the chart's.</summary>
        [DefaultValue(null)]
        [C1Description("Series.ChartType", "Gets or sets the chart type of the series.")]
        public ChartType? ChartType
        {
            get { return _chartType; }
            set { Set(ref _chartType, value); }
        }

        /// <summary>Gets or sets an x-axis of the series' own; null uses the chart's.</summary>
        [DefaultValue(null)]
        public Axis AxisX
        {
            get { return _axisX; }
            set { Set(ref _axisX, value); }
        }

        /// <summary>Gets or sets a y-axis of the series' own; null uses the chart's.</summary>
        [DefaultValue(null)]
        public Axis AxisY
        {
            get { return _axisY; }
            set { Set(ref _axisY, value); }
        }

        /// <summary>Gets or sets where the series is shown: plot, legend, both or neither.</summary>
        [DefaultValue(SeriesVisibility.Visible)]
        [C1Description("Series.Visibility", "Gets or sets where the series is shown.")]
        public SeriesVisibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    Set(ref _visibility, value);
                    if (_chart != null)
                        _chart.RaiseSeriesVisibilityChanged(this);
                }
            }
        }

        /// <summary>Gets or sets the tooltip template of the series; empty uses the chart's.</summary>
        [C1Description("Series.Tooltip", "Gets or sets the tooltip template of the series.")]
        public string Tooltip { get; set; }

        /// <summary>Gets or sets prepared data that replaces the data source.</summary>
        [Browsable(false)]
        public DataSourceEx DataSourceEx
        {
            get { return _dataSourceEx; }
            set { Set(ref _dataSourceEx, value); }
        }

        IChart ISeries.Chart
        {
            get { return _chart; }
            set { _chart = value as FlexChart; }
        }
        #endregion ** properties

        #region ** data
        /// <summary>
        /// Redraws the series with the current data.
        /// </summary>
        public void Rebind()
        {
            if (_chart != null)
                _chart.Redraw();
        }

        internal void UpdateItem(object item, PropertyChangedEventArgs e)
        {
            Rebind();
        }

        internal void Unselect()
        {
            if (_chart != null && _chart.SelectedSeries == this)
            {
                _chart.SelectedIndex = -1;
                if (_chart.SelectionMode == ChartSelectionMode.Point)
                    _chart.SelectedSeries = null;
            }
        }

        /// <summary>
        /// Reads the y values (dim 0; NaN where an item has no number) or the x values (dim 1; null
        /// unless every item has a number) from the data source, or the chart's with its DataMember.
        /// </summary>
        internal double[] GetValues(int dim)
        {
            var chart = _chart;
            var ds = _dataSourceEx != null ? _dataSourceEx.FinalData : _dataSource ?? (chart == null ? null : chart.DataSource);
            var binding = dim == 0 ? _binding : _bindingX;
            if (string.IsNullOrEmpty(binding) && chart != null)
                binding = dim == 0 ? chart.Binding : chart.BindingX;
            var list = ds == null || string.IsNullOrEmpty(binding) ? null : ListBindingHelper.GetList(ds, chart == null || ds != chart.DataSource ? "" : chart.DataMember) as IEnumerable;
            if (list == null)
                return dim == 0 ? new double[0] : null;
            var values = list.Cast<object>().Select(o => DataUtils.GetValue(o, binding)).ToList();
            var numbers = values.Select(DataUtils.ToDouble).ToArray();
            return dim == 1 && numbers.Any(double.IsNaN) ? null : numbers;
        }
        #endregion ** data

        private void Set<T>(ref T field, T value)
        {
            field = value;
            Rebind();
        }
    }

    /// <summary>
    /// A series whose UpdateXItems rebuilds the chart's x items.
    /// </summary>
    public abstract class XItemsSeries : Series
    {
        /// <summary>Returns the x items to use in place of the given ones.</summary>
        public abstract List<object> UpdateXItems(List<object> items);
    }

    /// <summary>
    /// Prepared series data: the data to plot and adjusted ranges whose first set names the x items.
    /// </summary>
    public class DataSourceEx
    {
        /// <summary>Initializes empty prepared data.</summary>
        public DataSourceEx()
        {
            AdjustedRanges = new List<List<DoubleRange>>();
        }

        /// <summary>Gets or sets the data to plot.</summary>
        public object FinalData { get; set; }

        /// <summary>Gets or sets the adjusted ranges.</summary>
        public List<List<DoubleRange>> AdjustedRanges { get; set; }
    }

    /// <summary>
    /// The series of a chart.
    /// </summary>
    public class SeriesCollection : ObservableCollection<Series>
    {
        /// <summary>Gets the series as a list of ISeries.</summary>
        public IList<ISeries> List
        {
            get { return this.ToList<ISeries>(); }
        }
    }
}
