using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using C1.Win.Chart.Interaction;

namespace ChartExample
{
    /// <summary>
    /// The figures of one month.
    /// </summary>
    public class Month
    {
        /// <summary>Gets or sets the month's name.</summary>
        public string Name { get; set; }
        /// <summary>Gets or sets the sales.</summary>
        public double Sales { get; set; }
        /// <summary>Gets or sets the costs.</summary>
        public double Costs { get; set; }
    }

    /// <summary>
    /// Shows monthly figures as columns, with a legend that toggles series, point selection,
    /// tooltips and an x-axis scrollbar, and as a pie with automatic labels.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var data = new List<Month>
            {
                new Month { Name = "Jan", Sales = 120, Costs = 80 },
                new Month { Name = "Feb", Sales = 95, Costs = 70 },
                new Month { Name = "Mar", Sales = 140, Costs = 90 },
                new Month { Name = "Apr", Sales = 160, Costs = 100 },
                new Month { Name = "May", Sales = 130, Costs = 85 },
                new Month { Name = "Jun", Sales = 175, Costs = 110 }
            };
            var chart = new FlexChart
            {
                Dock = DockStyle.Fill, DataSource = data, BindingX = "Name",
                LegendToggle = true, SelectionMode = ChartSelectionMode.Point
            };
            chart.Series.Add(new Series { Name = "Sales", Binding = "Sales" });
            chart.Series.Add(new Series { Name = "Costs", Binding = "Costs" });
            new AxisScrollbar(chart.AxisX);

            var pie = new PieChart { Dock = DockStyle.Right, Width = 380, DataSource = data, Binding = "Sales", BindingName = "Name" };
            pie.DataLabel.Position = PieLabelPosition.Auto;
            pie.DataLabel.Content = "{name}: {value}";
            pie.DataLabel.ConnectingLine = true;

            var form = new Form { Text = "Chart example", ClientSize = new Size(900, 420) };
            form.Controls.Add(chart);
            form.Controls.Add(pie);
            Application.Run(form);
        }
    }
}
