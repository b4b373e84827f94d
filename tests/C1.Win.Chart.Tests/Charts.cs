using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Chart;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A chart that tests can click and hover.</summary>
internal class TestChart : FlexChart
{
    public void ClickAt(PointF p)
    {
        OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0));
    }

    public void Hover(PointF p)
    {
        OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, (int)p.X, (int)p.Y, 0));
    }
}

/// <summary>Test data and helpers: a chart of monthly sales and costs, drawn into bitmaps.</summary>
internal static class Charts
{
    public class Sale
    {
        public string Month { get; set; }
        public string Quarter { get; set; }
        public double Sales { get; set; }
        public double Cost { get; set; }
        public int Units { get; set; }
        public float Price { get; set; }
        public decimal Total { get; set; }
        public long Id { get; set; }
    }

    public static readonly int Blue = Color.SteelBlue.ToArgb(), Orange = Color.DarkOrange.ToArgb();

    public static List<Sale> Data()
    {
        return new List<Sale>
        {
            new Sale { Month = "Jan", Quarter = "Q1", Sales = 10, Cost = 4 },
            new Sale { Month = "Feb", Quarter = "Q1", Sales = 20, Cost = 8 },
            new Sale { Month = "Apr", Quarter = "Q2", Sales = 15, Cost = 12 }
        };
    }

    /// <summary>A chart of Data() with the series Sales (blue) and Cost (orange).</summary>
    public static TestChart Make()
    {
        var chart = new TestChart { BindingX = "Month", DataSource = Data() };
        chart.Series.Add(new Series { Name = "Sales", Binding = "Sales" });
        chart.Series.Add(new Series { Name = "Cost", Binding = "Cost" });
        return chart;
    }

    public static Bitmap Draw(FlexChartBase chart, int w = 400, int h = 300)
    {
        var bmp = new Bitmap(w, h);
        using (var g = Graphics.FromImage(bmp))
            chart.DrawChart(g, Point.Empty, bmp.Size);
        return bmp;
    }

    /// <summary>The colour at the pixel of a data point of the chart.</summary>
    public static int At(this Bitmap bmp, FlexChart chart, double x, double y)
    {
        var p = chart.DataToPoint(new PointF((float)x, (float)y));
        return bmp.GetPixel((int)p.X, (int)p.Y).ToArgb();
    }
}
