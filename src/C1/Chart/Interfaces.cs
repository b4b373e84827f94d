using System.Collections.Generic;
using System.Drawing;

namespace C1.Chart
{
    /// <summary>The chart as its renderer and helpers see it.</summary>
    public interface IChart
    {
        /// <summary>Gets the x-axis.</summary>
        IAxis AxisX { get; }
        /// <summary>Gets the y-axis.</summary>
        IAxis AxisY { get; }
        /// <summary>Gets the data label.</summary>
        IDataLabel DataLabel { get; }
        /// <summary>Gets or sets the series.</summary>
        IList<ISeries> Series { get; set; }
        /// <summary>Gets the selected series.</summary>
        ISeries SelectedSeries { get; }
        /// <summary>Creates a series.</summary>
        ISeries CreateSeries();
        /// <summary>Gets every axis of the chart.</summary>
        List<IAxis> GetAxes();
        /// <summary>Gets the plot area rectangle.</summary>
        _Rect GetPlotRect();
        /// <summary>Tells whether the x-axis is vertical.</summary>
        bool IsRotated();
        /// <summary>Gets the plot margin.</summary>
        _Margin GetPlotMargin();
        /// <summary>Gets the x items.</summary>
        List<object> GetXItems();
        /// <summary>Gets a chart option by name.</summary>
        object GetOption(string name);
        /// <summary>Gets the plot areas.</summary>
        IList<IPlotArea> GetPlotAreas();
        /// <summary>Called before a data label is drawn; false skips it.</summary>
        bool OnLabelRendering(IRenderEngine engine, ref string label, ISeries series, int pointIndex, ref double lx, ref double ly);
        /// <summary>Called after a data label is drawn.</summary>
        void OnLabelRendered(IRenderEngine engine, string label, ISeries series, int pointIndex, double lx, double ly);
        /// <summary>Called before the data is drawn.</summary>
        void OnRenderingData(IRenderEngine engine);
    }

    /// <summary>A chart axis.</summary>
    public interface IAxis
    {
    }

    /// <summary>A chart series.</summary>
    public interface ISeries
    {
        /// <summary>Gets or sets the owner chart.</summary>
        IChart Chart { get; set; }
        /// <summary>Gets the chart type of the series, or null for the chart's.</summary>
        ChartType? ChartType { get; }
        /// <summary>Gets the series name.</summary>
        string Name { get; }
    }

    /// <summary>A chart data label.</summary>
    public interface IDataLabel
    {
        /// <summary>Gets the label position.</summary>
        LabelPosition Position { get; }
        /// <summary>Gets the label template.</summary>
        string Content { get; }
        /// <summary>Gets the label offset.</summary>
        int Offset { get; }
        /// <summary>Gets whether the label has a border.</summary>
        bool Border { get; }
    }

    /// <summary>A pie data label.</summary>
    public interface IPieDataLabel
    {
        /// <summary>Gets the label position.</summary>
        PieLabelPosition Position { get; }
        /// <summary>Gets the label template.</summary>
        string Content { get; }
        /// <summary>Gets the label offset.</summary>
        int Offset { get; }
        /// <summary>Gets whether the label has a border.</summary>
        bool Border { get; }
        /// <summary>Gets whether a line joins the label to its slice.</summary>
        bool ConnectingLine { get; }
        /// <summary>Gets what is done with labels that do not fit.</summary>
        PieLabelOverlapping Overlapping { get; }
    }

    /// <summary>A plot area.</summary>
    public interface IPlotArea
    {
        /// <summary>Gets the name.</summary>
        string Name { get; }
        /// <summary>Gets the row.</summary>
        int Row { get; }
    }

    /// <summary>A chart legend.</summary>
    public interface ILegend
    {
        /// <summary>Returns the index of the legend item at the point, or -1.</summary>
        int HitTest(int x, int y);
    }

    /// <summary>Gives the style of an element part.</summary>
    public interface IStyleProvider
    {
        /// <summary>Gets the style of the named part (null for the element itself).</summary>
        _Style GetStyle(string name);
    }

    /// <summary>Collects the areas that hit testing finds.</summary>
    public interface IHitTester
    {
        /// <summary>Adds the area of a data point.</summary>
        void Add(_Rect r, int seriesIndex, int pointIndex, double xval, double yval);
    }

    /// <summary>The chart's animation as the renderer sees it.</summary>
    public interface IChartAnimationHost
    {
        /// <summary>Gets whether an animation is running.</summary>
        bool IsAnimationRunning { get; }
        /// <summary>Gets the animation progress, from 0 to 1.</summary>
        double AnimationProgress { get; }
        /// <summary>Gets the bounds of the current frame.</summary>
        double[] GetCanvasBounds(double[] bounds, AxisType axisType, ISeries series);
        /// <summary>Gets the series whose chart type changed.</summary>
        ISeries[] GetSwitchSeries();
        /// <summary>Gets whether a series' chart type changed.</summary>
        bool IsSwitchSeriesChartType { get; }
        /// <summary>Tells whether the chart type of the series changed.</summary>
        bool GetSwitchSeriesChartType(ISeries series);
    }

    /// <summary>Draws the chart.</summary>
    public interface IRenderEngine
    {
        /// <summary>Sets the fill and text colour.</summary>
        void SetFill(Color color);
        /// <summary>Sets the line colour.</summary>
        void SetStroke(Color color);
        /// <summary>Sets the line width.</summary>
        void SetStrokeThickness(double thickness);
        /// <summary>Sets the font.</summary>
        void SetFont(Font font);
        /// <summary>Measures a string.</summary>
        _Size MeasureString(string s);
        /// <summary>Draws a line.</summary>
        void DrawLine(double x1, double y1, double x2, double y2);
        /// <summary>Fills and outlines a rectangle.</summary>
        void DrawRect(double x, double y, double w, double h);
        /// <summary>Draws a string from its top-left corner.</summary>
        void DrawString(string s, double x, double y);
        /// <summary>Fills and outlines a pie or donut sector; angles in degrees, clockwise.</summary>
        void DrawPie(double cx, double cy, double radius, double innerRadius, double startAngle, double sweep);
    }

    /// <summary>Draws the chart, with rotated text.</summary>
    public interface IRenderEngine2 : IRenderEngine
    {
        /// <summary>Draws a string centred on a point and rotated by an angle in degrees.</summary>
        void DrawStringRotated(string s, double cx, double cy, double angle, bool border);
    }

    /// <summary>A caller's engine that takes over the chart's painting.</summary>
    public interface ICustomRenderEngine
    {
        /// <summary>Attaches the engine to a chart.</summary>
        void Attach(ISupportCustomRenderEngine chart);
        /// <summary>Detaches the engine.</summary>
        void Detach();
    }

    /// <summary>A chart that a custom engine can paint.</summary>
    public interface ISupportCustomRenderEngine
    {
        /// <summary>Attaches an engine.</summary>
        void Attach(ICustomRenderEngine engine);
        /// <summary>Renders the chart through an engine.</summary>
        void Render(IRenderEngine renderEngine, int w, int h);
        /// <summary>Detaches the engine.</summary>
        void Detach();
    }

    /// <summary>A pie chart as its label layout sees it.</summary>
    public interface IPieChart
    {
        /// <summary>Gets the data label.</summary>
        IPieDataLabel DataLabel { get; }
        /// <summary>Gets the values of every pie, one after another.</summary>
        double[] GetValues();
        /// <summary>Gets the name of a slice by its flat index.</summary>
        object GetName(int index);
        /// <summary>Called before a label is drawn; false skips it.</summary>
        bool OnLabelRendering(IRenderEngine engine, ref string label, double cx, double cy, int index, double radius, double holeRadius, double angle, double sweep);
        /// <summary>Called after a label is drawn.</summary>
        void OnLabelRendered(IRenderEngine engine, string label, double cx, double cy, int index, double radius, double holeRadius, double angle, double sweep);
    }

    /// <summary>A chart of several pies.</summary>
    public interface IMultiPie
    {
        /// <summary>Gets the number of pies.</summary>
        int NGroups { get; }
        /// <summary>Gets the values of one pie.</summary>
        double[] GetValues(int group);
    }

    /// <summary>A caller's class that receives layout metrics.</summary>
    public interface IMetricProvider
    {
        /// <summary>Records a metric.</summary>
        void SetMetric(string name, double value);
    }

    /// <summary>A caller's series that brings axes of its own.</summary>
    public interface IAxesProvider
    {
        /// <summary>Gets the axes.</summary>
        IList<IAxis> GetAxes();
    }

    /// <summary>A caller's waterfall series that sees the x items.</summary>
    public interface IWaterfall
    {
        /// <summary>Receives the x items.</summary>
        void UpdateXItems(List<object> items);
    }
}
