/*
 * Hosts a range slider between two step buttons inside a FlexChart and keeps the slider in step
 * with one axis's visible range. The constructor links the control to the axis, seeds the slider
 * from the axis's actual range, subscribes to the chart's Rendered event and adds itself to the
 * chart's controls. Moving the slider writes LowerValue and UpperValue into the axis Min and Max.
 * After each render, the slider bounds are refreshed from the axis data range unless Minimum or
 * Maximum was set explicitly, and the control is moved when the plot rectangle changes. Remove
 * clears the axis range and detaches the control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Chart.Localization;
using C1.Chart;
 

namespace C1.Win.Chart.Interaction
{
     [C1Description("Interaction.AxisScrollbar", "Represents an axis scrollbar for FlexChart control with additional visual styles.")]
     [DefaultEvent("ValueChanged")]
    [ToolboxItem(false)]
    public partial class AxisScrollbar : UserControl, C1.Win.Themes.Shared.IC1ThemeControl
    {
        private Axis _axis;
        private FlexChart _chart;
        private bool _scrollButtonsVisible = true;
        private Orientation _orientation = Orientation.Horizontal;
        /// <summary>
        /// Button fonts for the three size bands in OnSizeChanged; each is created on first use and
        /// then reused.
        /// </summary>
        private Font _smallFont = null;
        private Font _mediumFont = null;
        private Font _largeFont = null;
        /// <summary>
        /// Plot rectangle recorded by the last SetPosition; OnChartRendered compares the current
        /// one against it to decide whether to reposition.
        /// </summary>
        private RectangleF _plotRect = RectangleF.Empty;
        /// <summary>
        /// False during construction and after DisableChangeTracking, so Minimum and Maximum
        /// assignments made then are not recorded as explicit.
        /// </summary>
        private bool _initialized = false;
        /// <summary>
        /// Once set, OnChartRendered keeps the current Minimum instead of replacing it with the
        /// axis DataMin; _maximumSet does the same for Maximum and DataMax.
        /// </summary>
        private bool _minimumSet = false;
        private bool _maximumSet = false;

#region ** public

        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(0)]
        [C1Description("Interaction.AxisScrollbar.LowerValue", "Gets or sets the current lower magnitude of the range control.")]
        public double LowerValue
        {
            get
            {
                return _scrollbar.LowerValue;
            }
            set
            {
                _scrollbar.LowerValue = value;
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(100)]
        [C1Description("Interaction.AxisScrollbar.UpperValue", "Gets or sets the current upper magnitude of the range control.")]
        public double UpperValue
        {
            get
            {
                return _scrollbar.UpperValue;
            }
            set
            {
                _scrollbar.UpperValue = value;
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(0)]
        [C1Description("Interaction.AxisScrollbar.Minimum", "Gets or sets the minimum possible value of the range element.")]
        public double Minimum
        {
            get
            {
                return _scrollbar.Minimum;
            }
            set
            {

                // Only a real change made after the constructor finishes counts as explicit; the
                // constructor's own assignment from the axis range runs while _initialized is
                // still false.
                if (_scrollbar.Minimum != value)
                {
                    if (_initialized)
                        _minimumSet = true;
                }
                    

                _scrollbar.Minimum = value;
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(100)]
        [C1Description("Interaction.AxisScrollbar.Maximum", "Gets or sets the maximum possible value of the range element.")]
        public double Maximum
        {
            get
            {
                return _scrollbar.Maximum;
            }
            set
            {

                if (_scrollbar.Maximum != value)
                {
                    if (_initialized)
                        _maximumSet = true;
                }

                _scrollbar.Maximum = value;
            }
        }

        [DefaultValue(10)]
        [C1Description("Interaction.AxisScrollbar.SmallChange", "Gets or sets the value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a small distance.")]
        public double SmallChange
        {
            get
            {
                return _scrollbar.SmallChange;
            }
            set
            {
                _scrollbar.SmallChange = value;
            }
        }

        [C1Category("Appearance")]
        [C1Description("Interaction.AxisScrollbar.ScrollButtonsVisible", "Gets or sets a value that indicates whether scroll buttons should be displayed.")]
        [DefaultValue(true)]
        public bool ScrollButtonsVisible
        {
            get
            {
                return _scrollButtonsVisible;
            }
            set
            {
                // Returning early when nothing changes avoids touching the buttons' Visible state.
                if (_scrollButtonsVisible == value)
                    return;
                _btnLeft.Visible = value;
                _btnRight.Visible = value;
                _scrollButtonsVisible = value;
            }
        }

        [DefaultValue(Orientation.Horizontal)]
        [C1Description("Interaction.AxisScrollbar.Orientation", "Gets or sets a value indicating the horizontal or vertical orientation of the C1RangeSlider.")]
        public System.Windows.Forms.Orientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                // Only the buttons' docking and glyphs change with orientation; the click handlers
                // stay the same, so the first button always lowers the range and the second raises
                // it.
                if (_orientation == value)
                    return;
                if (value == Orientation.Horizontal)
                {
                    _btnLeft.Dock = DockStyle.Left;
                    _btnRight.Dock = DockStyle.Right;
                    this._btnLeft.Text = "3";
                    this._btnRight.Text = "4";
                }
                else
                {
                    _btnLeft.Dock = DockStyle.Bottom;
                    _btnRight.Dock = DockStyle.Top;
                    this._btnLeft.Text = "6";
                    this._btnRight.Text = "5";
                }
                this._scrollbar.Orientation = value;

                _orientation = value;
                OnOrientationChanged(EventArgs.Empty);
            }
        }


#endregion 

#region ** events

        [C1Description("Interaction.AxisScrollbar.ValueChanged", "Fires when any of the properties: LowerValue or UpperValue changes.")]
        public event EventHandler ValueChanged;
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        [C1Description("Interaction.AxisScrollbar.OrientationChanged", "Fires when the property changes.")]
        public event EventHandler OrientationChanged;
        protected virtual void OnOrientationChanged(EventArgs e)
        {
            if (OrientationChanged != null)
            {
                OrientationChanged(this, e);
            }
        }

        /// <summary>
        /// The chart is invalidated so it redraws when the scrollbar is shown or hidden.
        /// </summary>
        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (_chart != null)
                _chart.Invalidate();
        }
#endregion

#region ** Constructors

        /// <summary>
        /// Throws ArgumentNullException both for a null axis and for an axis whose chart is not a
        /// FlexChart.
        /// </summary>
        public AxisScrollbar(Axis axis)
        {
            if (axis == null)
                throw new ArgumentNullException();
            if (!(axis.Chart is FlexChart))
                throw new ArgumentNullException();

            InitializeComponent();
            this.Margin = new Padding(4);
            this._axis = axis;
            this._chart = (FlexChart)axis.Chart;
            // Stores a back-reference to this scrollbar on the axis.
            axis._axisScrollbar = this;
            this.Size = new System.Drawing.Size(30, 30);

            // The slider keeps its 0..100 designer range unless the axis already has a non-empty
            // actual range; for example, an axis at 10..50 gives Minimum and LowerValue 10, and
            // Maximum and UpperValue 50.
            if (_axis.ActualMin < _axis.ActualMax)
            {
                UpperValue = Maximum = _axis.ActualMax;
                LowerValue = Minimum = _axis.ActualMin;
            }

            // Enables or disables the slider and buttons against the axis data range before any
            // handlers are attached.
            ActivateRange();
            _chart.Rendered += OnChartRendered;
            // Subscribing only after the values are seeded keeps those first assignments from
            // being written back into the axis Min and Max.
            this._scrollbar.ValueChanged += OnScrollbarValueChanged;

            // Axis types other than X and Y keep the default horizontal orientation.
            if (axis.AxisType == AxisType.X)
                Orientation = Orientation.Horizontal;
            else if (axis.AxisType == AxisType.Y)
                Orientation = Orientation.Vertical;

            SetPosition();
            // Each button click moves the range by this step.
            this._scrollbar.SmallChange = 5;
            _chart.Controls.Add(this);
            // From here on, changing Minimum or Maximum marks that bound as explicit.
            _initialized = true;
        }
     
        /// <summary>
        /// Chooses the button font size from the control's dimensions. Below 14 pixels in either
        /// dimension it uses 4 points, below 20 it uses 8 points, and otherwise 12 points; for
        /// example, a 30x12 control gets the 4-point font.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (this.Height < 14 || this.Width < 14)
            {
                if (_smallFont == null)
                    _smallFont = new Font("Webdings", 4);
                this._btnLeft.Font = this._btnRight.Font = _smallFont;
            }
            else if (this.Height < 20 || this.Width < 20)
            {
                if (_mediumFont == null)
                    _mediumFont = new Font("Webdings", 8);
                this._btnLeft.Font = this._btnRight.Font = _mediumFont;
            }
            else
            {
                if (_largeFont == null)
                    _largeFont = new Font("Webdings", 12);
                this._btnLeft.Font = this._btnRight.Font = _largeFont;
            }
            base.OnSizeChanged(e);
        }

        #endregion ** Constructors

#region ** Methods
        /// <summary>
        /// Raises ValueChanged, sets LargeChange to the current span and copies both values into
        /// the axis. For example, values 20 and 60 give LargeChange 40 and an axis range of 20..60.
        /// </summary>
        private void OnScrollbarValueChanged(object sender, EventArgs e)
        {
            OnValueChanged(e);
            this._scrollbar.LargeChange = (UpperValue - LowerValue);
            if (_axis != null)
            {
                _axis.Min = LowerValue;
                _axis.Max = UpperValue;
            }
        }

        private void OnChartRendered(object sender, EventArgs e)
        {
            // An explicit bound wins; otherwise the axis data limits are used.
            double max = _maximumSet ? Maximum: _axis.DataMax;
            double min =_minimumSet ? Minimum: _axis.DataMin;
            // When the bounds already match, the controls are simply re-enabled.
            if (Minimum != min || Maximum != max)
            {
                if (DataUtils.IsValid(min) && DataUtils.IsValid(max))
                {
                    var enable = true;
                    // A single-value data range is widened by 0.5 on each side so the slider has a
                    // nonzero span, and interaction is turned off; for example, DataMin = DataMax
                    // = 3 gives 2.5..3.5.
                    if (max == min)
                    {
                        max += 0.5;
                        min -= 0.5;
                        enable = false;
                    }
                    // Resetting the bounds also moves both thumbs to the ends, so the full range
                    // is shown.
                    UpperValue = _scrollbar.Maximum = max;
                    LowerValue = _scrollbar.Minimum = min;
                    _scrollbar.Enabled = enable;
                    _btnLeft.Enabled= enable;
                    _btnRight.Enabled = enable;
                }
                else
                {
                    // When either bound fails DataUtils.IsValid, the bounds are left unchanged and
                    // all three controls are disabled.
                    _scrollbar.Enabled = false;
                    _btnLeft.Enabled = false;
                    _btnRight.Enabled = false;
                }
            }
            else
                _scrollbar.Enabled = _btnLeft.Enabled = _btnRight.Enabled = true;

            // Repositions only when the plot rectangle differs from the one recorded by the last
            // SetPosition, then re-checks whether the controls should be enabled.
            if (_chart.PlotRect != _plotRect)
            {
                SetPosition();
                ActivateRange();
            }
        }

        /// <summary>
        /// Disables all three controls when the axis data range is empty or holds a single value.
        /// When the data range is valid and all three are disabled, it reseeds the slider from the
        /// axis actual range and re-enables them. If any of the three is still enabled, nothing is
        /// changed.
        /// </summary>
        private void ActivateRange()
        {
            if (_axis.DataMin < _axis.DataMax)
            {
                if ((!_scrollbar.Enabled && !_btnLeft.Enabled && !_btnRight.Enabled))
                {
                    UpperValue = _scrollbar.Maximum = _axis.ActualMax;
                    LowerValue = _scrollbar.Minimum = _axis.ActualMin;
                    _scrollbar.Enabled = true;
                    _btnLeft.Enabled = true;
                    _btnRight.Enabled = true;
                }
            }
            else
            {
                _scrollbar.Enabled = false;
                _btnLeft.Enabled = false;
                _btnRight.Enabled = false;
            }
        }

        /// <summary>
        /// Aligns the control with the axis rectangle, offset past the axis title and Margin. For
        /// example, a horizontal bottom axis with rect.Bottom 400, Height 30, title height 15 and
        /// margin 4 gives Top 351. The vertical case uses the title's Height as its horizontal
        /// offset.
        /// </summary>
        private void SetPosition()
        {
            var rect = _axis._axisSet.AxisRect;
            var pos = this._axis.Position;
            var titleSize = _axis._axisSet.TitleSize;
            var margin = this.Margin.All;
            if (Orientation == Orientation.Horizontal)
            {
                this.Left = (int)rect.Left;
                this.Top = (pos == C1.Chart.Position.Top) ? (int)(rect.Top + titleSize.Height + margin) : (int)(rect.Bottom - this.Height - titleSize.Height - margin);
                this.Width = (int)rect.Width;
            }
            else
            {
                this.Left = (pos == C1.Chart.Position.Right) ? (int)(rect.Right - this.Width - titleSize.Height - margin) : (int)(rect.Left + titleSize.Height + margin);
                this.Top = (int)rect.Top;
                this.Height = (int)rect.Height;
            }
            _plotRect = _chart.PlotRect;
        }

        /// <summary>
        /// Sets both axis Min and Max to NaN, unhooks the Rendered handler and removes the control
        /// from its parent if it has one.
        /// </summary>
        public virtual void Remove()
        {
            _axis.Min = _axis.Max = double.NaN;
            _chart.Rendered -= OnChartRendered;
            if (this.Parent != null)
                this.Parent.Controls.Remove(this);
        }

        /// <summary>
        /// Shifts the whole window down by SmallChange while keeping its width. The upper value
        /// moves by however far LowerValue actually changed, so any limit the slider applies to the
        /// lower value also limits the upper. For example, 20..60 with a step of 5 becomes 15..55.
        /// </summary>
        private void OnBtnLeftClick(object sender, EventArgs e)
        {
            double lowerValue = this.LowerValue;
            this.LowerValue -= this._scrollbar.SmallChange;
            this.UpperValue -= (lowerValue - this.LowerValue);
        }

        /// <summary>
        /// Mirror of OnBtnLeftClick: raises UpperValue by SmallChange, then moves LowerValue by
        /// however far UpperValue actually changed.
        /// </summary>
        private void OnBtnRightClick(object sender, EventArgs e)
        {
            double upperValue = this.UpperValue;
            this.UpperValue += this._scrollbar.SmallChange;
            this.LowerValue += (this.UpperValue - upperValue);
        }
#endregion ** Methods

        /// <summary>
        /// Later Minimum or Maximum assignments are no longer recorded as explicit; flags that are
        /// already set stay set.
        /// </summary>
        internal void DisableChangeTracking()
        {
            _initialized = false;
        }
    }
}
