/*
 * Checks how a FlexChart reacts to live data and runs its animations. Collection and item change
 * notifications invalidate the chart, BeginUpdate and EndUpdate hold them back, and replacing
 * DataSource stops the chart from listening to the old list. Load and update animations advance
 * over time, and there is no animation without settings or at design time. LiveSale raises
 * PropertyChanged for item edits, RunUntil pumps the message loop so animation timers can run, and
 * DesignSite puts a chart into design mode.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

public class LiveDataTests
{
    /// <summary>
    /// Only Sales raises PropertyChanged; setting Month notifies nobody, so item-change checks edit
    /// Sales.
    /// </summary>
    public class LiveSale : INotifyPropertyChanged
    {
        private double _sales;

        public string Month { get; set; }

        public double Sales
        {
            get { return _sales; }
            set
            {
                _sales = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sales"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A site whose DesignMode is true; GetService returns null for every type and Container is
    /// null.
    /// </summary>
    private class DesignSite : ISite
    {
        public IComponent Component { get; set; }
        public IContainer Container { get { return null; } }
        public bool DesignMode { get { return true; } }
        public string Name { get; set; }
        public object GetService(Type serviceType) { return null; }
    }

    /// <summary>
    /// A fresh collection of Jan 10 and Feb 20 on each call, so no two charts share items.
    /// </summary>
    private static ObservableCollection<LiveSale> Data()
    {
        return new ObservableCollection<LiveSale> { new LiveSale { Month = "Jan", Sales = 10 }, new LiveSale { Month = "Feb", Sales = 20 } };
    }

    /// <summary>
    /// Read through the explicit IChartAnimationHost interface; the checks treat 1 as a finished or
    /// absent animation.
    /// </summary>
    private static double Progress(FlexChart chart)
    {
        return ((IChartAnimationHost)chart).AnimationProgress;
    }

    /// <summary>
    /// DoEvents lets the timer-driven animation advance on the calling thread, with a 10 ms sleep
    /// between passes. The loop gives up after 5 seconds even if the target is not reached, so
    /// callers read Progress again instead of assuming it.
    /// </summary>
    private static void RunUntil(FlexChart chart, double progress)
    {
        var watch = Stopwatch.StartNew();
        while (Progress(chart) < progress && watch.ElapsedMilliseconds < 5000)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void ListAndItemChangesRedrawAndReplacedListsAreLetGo()
    {
        var chart = Charts.Make();
        var redraws = 0;
        // Reading Handle creates the control's window handle before invalidations are counted.
        var handle = chart.Handle;
        chart.Invalidated += (s, e) => redraws++;
        var data = Data();
        chart.DataSource = data;
        // Reset after binding, because assigning DataSource may itself invalidate.
        redraws = 0;
        data.Add(new LiveSale { Month = "Mar", Sales = 5 });
        Assert.Equal(1, redraws);
        // data[2] is the Mar item just added. A count above 1 means editing it invalidated again
        // on top of the add, so the chart listens to items added after binding.
        data[2].Sales = 4;
        Assert.True(redraws > 1);
        data.RemoveAt(2);
        // After Mar is removed, editing an original item still redraws, so the subscriptions on
        // the original items survive adds and removes.
        redraws = 0;
        data[0].Sales = 2;
        Assert.True(redraws > 0);
        // Jan Sales is now 2, below y 3, so that point shows the back colour; the drawing used the
        // edited value.
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, -0.2, 3));
        // Edits made between BeginUpdate and EndUpdate do not invalidate; EndUpdate invalidates
        // exactly once.
        chart.BeginUpdate();
        redraws = 0;
        data[1].Sales = 2;
        Assert.Equal(0, redraws);
        chart.EndUpdate();
        Assert.Equal(1, redraws);
        // The old collection `data` is no longer the source, so neither adding to it nor editing
        // its items redraws. Adding to the new BindingList does.
        chart.DataSource = new BindingList<LiveSale>(Data());
        redraws = 0;
        data.Add(new LiveSale());
        data[0].Sales = 3;
        Assert.Equal(0, redraws);
        ((BindingList<LiveSale>)chart.DataSource).Add(new LiveSale());
        Assert.Equal(1, redraws);
    }

    [Fact]
    public void LoadAnimationGrowsTheColumnsFromTheAxis()
    {
        // Before any time passes, the Jan column at x 0 shows nothing at y 1, so the columns start
        // at the axis with no height.
        var chart = new FlexChart { BindingX = "Month", DataSource = Data(), AnimationSettings = AnimationSettings.Load };
        chart.AnimationLoad.Duration = 2000;
        chart.Series.Add(new Series { Binding = "Sales" });
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, 0, 1));
        RunUntil(chart, 0.3);
        // Progress may overshoot 0.3, so the actual value p is used. The Jan column of 10 reaches
        // 10 * p. For example, p = 0.35 puts its top at 3.5: blue at 2.5 and background at 4.5.
        var p = Progress(chart);
        using (var bmp = Charts.Draw(chart))
        {
            Assert.Equal(Charts.Blue, bmp.At(chart, 0, 10 * p - 1));
            Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, 0, 10 * p + 1));
        }
        chart.Stacking = Stacking.Stacked;
        // Changing Stacking during the load animation does not restart its progress.
        Assert.True(Progress(chart) >= p);
        RunUntil(chart, 1);
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(Charts.Blue, bmp.At(chart, 0, 9));
    }

    [Fact]
    public void UpdateAnimationMovesFromTheLastBoundsAndRegrowsSwitchedSeries()
    {
        var data = Data();
        var chart = new FlexChart { BindingX = "Month", DataSource = data, AnimationSettings = AnimationSettings.Update };
        chart.Series.Add(new Series { Binding = "Sales" });
        chart.Series.Add(new Series { Binding = "Sales" });
        var progress = 0.0;
        // Keeps the highest progress reported by the transform events.
        chart.AnimationTransform += (s, e) => progress = Math.Max(progress, e.Progress);
        // The first draw records the bounds that the update animation starts from.
        Charts.Draw(chart).Dispose();
        // Right after Jan is replaced with 20, the first series' Jan column still shows its old
        // height of 10: blue at 9 and background at 11.
        data[0] = new LiveSale { Month = "Jan", Sales = 20 };
        using (var bmp = Charts.Draw(chart))
        {
            Assert.Equal(Charts.Blue, bmp.At(chart, -0.2, 9));
            Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, -0.2, 11));
        }
        RunUntil(chart, 1);
        Assert.Equal(1, progress);
        Charts.Draw(chart).Dispose();
        chart.Series[0].ChartType = ChartType.Bar;
        // Switching only series 0 to Bar sets the switch flag, and that series alone is returned.
        // It regrows from nothing (background at y 1), while series 1 keeps its full Jan height of
        // 20 (orange at 19).
        Assert.True(((IChartAnimationHost)chart).IsSwitchSeriesChartType);
        Assert.Equal(new ISeries[] { chart.Series[0] }, ((IChartAnimationHost)chart).GetSwitchSeries());
        using (var bmp = Charts.Draw(chart))
        {
            Assert.Equal(chart.BackColor.ToArgb(), bmp.At(chart, -0.2, 1));
            Assert.Equal(Charts.Orange, bmp.At(chart, 0.2, 19));
        }
        RunUntil(chart, 1);
        Charts.Draw(chart).Dispose();
        // Once the switch animation has finished and the chart is drawn again, the flag is
        // cleared.
        Assert.False(((IChartAnimationHost)chart).IsSwitchSeriesChartType);
    }

    [Fact]
    public void NoAnimationWithoutSettingsOrAtDesignTime()
    {
        var chart = new FlexChart { BindingX = "Month", DataSource = Data() };
        chart.Series.Add(new Series { Binding = "Sales" });
        // Without AnimationSettings, progress is 1 at once. With All but a design-mode site, it is
        // also 1 and the column is drawn at full height.
        Assert.Equal(1, Progress(chart));
        chart = new FlexChart { BindingX = "Month", DataSource = Data(), AnimationSettings = AnimationSettings.All };
        chart.Site = new DesignSite { Component = chart };
        chart.Series.Add(new Series { Binding = "Sales" });
        Assert.Equal(1, Progress(chart));
        using (var bmp = Charts.Draw(chart))
            Assert.Equal(Charts.Blue, bmp.At(chart, 0, 9));
    }
}
