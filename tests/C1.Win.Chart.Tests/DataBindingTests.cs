/*
 * Checks where the chart's x items and series values come from: typed object lists, ExpandoObject
 * rows, a DataSet table picked by DataMember, and DataRowView items taken from different tables.
 * Each test adds a series before reading x items through IChart.GetXItems, and the last test
 * checks pixel colours of a drawing instead.
 */
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

public class DataBindingTests
{
    [Fact]
    public void XItemsComeFromAListOfObjectsOrDynamicObjects()
    {
        var data = new List<Charts.Sale> { new Charts.Sale { Month = "Jan" }, new Charts.Sale { Month = "Feb" } };
        var chart = new FlexChart { DataSource = data, BindingX = "Month" };
        var series = new Series { Binding = "Units" };
        chart.Series.Add(series);
        // Adding the series is expected to set its chart back-reference, which GetValues uses to
        // fall back to the chart's data source and bindings.
        Assert.Same(chart, ((ISeries)series).Chart);
        Assert.Equal(new object[] { "Jan", "Feb" }, ((IChart)chart).GetXItems());

        dynamic row = new ExpandoObject();
        row.Month = "Mar";
        chart.DataSource = new List<object> { row };
        Assert.Equal(new object[] { "Mar" }, ((IChart)chart).GetXItems());
    }

    [Fact]
    public void XItemsComeFromDataRowsAndARowWithoutTheColumnGivesNull()
    {
        var set = new DataSet();
        var sales = set.Tables.Add("Sales");
        sales.Columns.Add("Month");
        sales.Rows.Add("Jan");
        var other = set.Tables.Add("Other");
        other.Columns.Add("Name");
        other.Rows.Add("x");
        var chart = new FlexChart { DataSource = set, DataMember = "Sales", BindingX = "Month" };
        // A series with no bindings of its own is enough; the x items are expected from the Sales
        // table only, not from Other.
        chart.Series.Add(new Series());
        Assert.Equal(new object[] { "Jan" }, ((IChart)chart).GetXItems());

        // The row from Other has no Month column, and the test expects null in its place.
        chart.DataSource = new List<object> { sales.DefaultView[0], other.DefaultView[0] };
        Assert.Equal(new object[] { "Jan", null }, ((IChart)chart).GetXItems());
    }

    [Fact]
    public void IntFloatAndDecimalAreWidenedAndTheChartBindingXWins()
    {
        var data = new List<Charts.Sale> { new Charts.Sale { Month = "Jan", Units = 2, Price = 1.5f, Total = 3m, Id = 7 } };
        var chart = new FlexChart { DataSource = data };
        // The chart has no BindingX, so the series' one applies: int 2 is expected back as a
        // double, float 1.5f as 1.5, decimal 3m as 3.0, while long 7 stays a long.
        var series = new Series { BindingX = "Units" };
        chart.Series.Add(series);
        Assert.IsType<double>(((IChart)chart).GetXItems().Single());
        series.BindingX = "Price";
        Assert.Equal(1.5, ((IChart)chart).GetXItems().Single());
        series.BindingX = "Total";
        Assert.Equal(3.0, ((IChart)chart).GetXItems().Single());
        series.BindingX = "Id";
        Assert.Equal(7L, ((IChart)chart).GetXItems().Single());
        // Once the chart has its own BindingX it wins over the series' one.
        chart.BindingX = "Month";
        Assert.Equal("Jan", ((IChart)chart).GetXItems().Single());
    }

    [Fact]
    public void LongXValuesStandAtTheirLabelsAndASeriesListIgnoresTheDataMember()
    {
        var set = new DataSet();
        var table = set.Tables.Add("Sales");
        table.Columns.Add("Year", typeof(long));
        table.Columns.Add("Sales", typeof(double));
        for (int i = 0; i < 3; i++)
            table.Rows.Add(2019L + i, 10.0);
        var chart = new FlexChart { DataSource = set, DataMember = "Sales", BindingX = "Year" };
        chart.Series.Add(new Series { Binding = "Sales" });
        // This series has its own list, so GetValues passes an empty data member rather than the
        // chart's Sales.
        chart.Series.Add(new Series { Binding = "Cost", DataSource = Charts.Data() });
        using (var bmp = Charts.Draw(chart))
        {
            // Checked near x = 0: the Sales column of 10 covers y = 9 left of the first item, and
            // the Jan Cost column of 4 covers y = 3 right of it.
            Assert.Equal(Charts.Blue, bmp.At(chart, -0.2, 9));
            Assert.Equal(Charts.Orange, bmp.At(chart, 0.2, 3));
        }
    }
}
