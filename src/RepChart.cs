/*
 * Base for the app's charts. It builds a Chart control and shares one colour per category across
 * all instances. GetSeriesList filters the scraped items to one category and period and stores the
 * resolved range. MakeColumn, MakeDataLine and MakePie then add series to the chart. When
 * ShowTrendLine is set, column and line series also get a least-squares trend line drawn over that
 * stored range, so GetSeriesList must run before those series are made.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls.DataVisualization.Charting;
using ReputationLib;

namespace RepWPF
{
    public class RepChart
    {
        #region Public Properties
        public Chart ChartObj { get; private set; }
        /// <summary>
        /// Starting with an empty delegate lets RaiseNoDataEvent invoke the event without a null
        /// check. It passes null event args.
        /// </summary>
        public event NoDataEventHandler NoDataEvent = delegate { };
        public string TitlePrefix { get; set; }
        /// <summary>
        /// Trend lines are off unless a caller turns them on.
        /// </summary>
        public bool ShowTrendLine { get; set; }
        #endregion

        #region Code
        public RepChart(string titlePrefix, ChartNames chartObjName)
        {
            ShowTrendLine = false;
            TitlePrefix = titlePrefix;
            InitSeriesColors();

            this.ChartObj = new Chart();
            this.ChartObj.Name = chartObjName.ToString();
            // Tag points back to this RepChart, so code holding only the Chart control can reach
            // its owner.
            this.ChartObj.Tag = this;
            this.ChartObj.TabIndex = 1;
            this.ChartObj.Series.Clear();
        }

        /// <summary>
        /// The chart's Name is joined to the text with a space. For example, "Overall" and "as of
        /// ..." become "Overall as of ...". A null or empty argument leaves the Name alone.
        /// </summary>
        protected void SetTitle(string period)
        {
            string t = this.ChartObj.Name;
            if (!String.IsNullOrEmpty(period))
                t = String.Format("{0} {1}", this.ChartObj.Name, period);

            this.ChartObj.Title = t;
        }

        public virtual void PopulateChart(RepScraper scraper, string comboTimePeriod, DateTime dateFrom, DateTime dateTo, DisplayCategories categories)
        {
            this.ChartObj.Series.Clear();
        }

        protected virtual void InitSeriesColors()
        {
            // The map is static, so it is filled only by the first chart built; later constructors
            // find it non-empty and skip.
            if (m_seriesColors.Count == 0)
            {
                m_seriesColors.Add(RepCategory.XP, Colors.DarkRed);
                m_seriesColors.Add(RepCategory.Muscial, Colors.DarkGreen);
                m_seriesColors.Add(RepCategory.Entertainment, Colors.Magenta);
                m_seriesColors.Add(RepCategory.Intellectual, Colors.Goldenrod);
                m_seriesColors.Add(RepCategory.CC, Colors.Purple);
                m_seriesColors.Add(RepCategory.Sports, Colors.Olive);
                m_seriesColors.Add(RepCategory.Lifesupport, Colors.LightSteelBlue);
                m_seriesColors.Add(RepCategory.Performances, Colors.Orange);
                m_seriesColors.Add(RepCategory.pts_All, Colors.Black);
            }
        }

        /// <summary>
        /// Returns the items of one category scraped between the resolved start and end dates,
        /// comparing dates only. It throws on an empty collection, the None category, a zero end
        /// date, a zero start for "Specified Period", or an end before the start.
        /// </summary>
        protected virtual List<RepItem> GetSeriesList(RepItemCollection repItems, string comboTimePeriod, RepCategory category, DateTime dateFrom, DateTime dateTo)
        {
            if (repItems.Count <= 0)
                throw new Exception(String.Format("No reputation items found. ({0} / {1})", comboTimePeriod, category.ToString()));

            if (category == RepCategory.None)
                throw new Exception(String.Format("Invalid reputation cateory. ({0} / {1})", comboTimePeriod, category.ToString()));

            if (comboTimePeriod == "Specified Period" && dateFrom.Ticks == 0)
                throw new Exception(String.Format("Invalid start date (dateFrom) used for retrieving series data. ({0} / {1})", comboTimePeriod, category.ToString()));

            if (dateTo.Ticks == 0)
                throw new Exception(String.Format("Invalid end date (dateTo) used for retrieving series data. ({0} / {1})", comboTimePeriod, category.ToString()));

            // For preset periods a passed start is zeroed by subtracting its own ticks, so the
            // switch can add the computed start's ticks to zero.
            if (comboTimePeriod != "Specified Period" && dateFrom.Ticks > 0)
                dateFrom = dateFrom.AddTicks(dateFrom.Ticks * -1);

            // A period string that matches no case keeps the start at zero, so the range runs from
            // the earliest date up to dateTo.
            switch (comboTimePeriod)
            {
                case "Current Week":
                    dateFrom = dateFrom.AddTicks(Math.Max(0, dateTo.WeekStartDate().Ticks));
                    break;

                case "Current Month":
                    // Steps back Day - 1 days to the 1st of dateTo's month. For example, on the
                    // 17th it goes back 16 days.
                    dateFrom = dateFrom.AddTicks(Math.Max(0, dateTo.AddDays((dateTo.Day - 1) * -1).Ticks));
                    break;

                case "Current Year":
                    // Steps back DayOfYear - 1 days to 1 January. For example, day 40 goes back 39
                    // days.
                    dateFrom = dateFrom.AddTicks(Math.Max(0, dateTo.AddDays((dateTo.DayOfYear - 1) * -1).Ticks));
                    break;

                case "Last 7 days":
                    dateFrom = dateFrom.AddTicks(Math.Max(0, dateTo.AddDays(-7).Ticks));
                    break;

                case "Last 30 days":
                    dateFrom = dateFrom.AddTicks(Math.Max(0, dateTo.AddDays(-30).Ticks));
                    break;

                case "Last 365 days":
                    dateFrom = dateFrom.AddTicks(Math.Max(0, dateTo.AddDays(-365).Ticks));
                    break;

                case "Specified Period":
                    if (dateTo < dateFrom)
                        throw new Exception(String.Format("End date (dateTo) cannot be ealier than start date (dateFrom). ({0} / {1})", comboTimePeriod, category.ToString()));
                    break;
            }

            // save the limits used for calculating trend line
            m_dateTo = dateTo;
            // Each call overwrites these, so the trend line always uses the range of the most
            // recent call.
            m_dateFrom = dateFrom;

            return repItems.Where(item => item.Category == category
                                     && item.TimeScraped.Between(dateFrom, dateTo, datesOnly: true)).ToList();
        }

        /// <summary>
        /// Rounds up to whole thousands. Between 11 and 100 thousands it then steps to the next
        /// multiple of 5, and above 100 thousands to the next multiple of 50. For example, 23,400
        /// gives 24, then 25, so 25,000. A value already on a multiple still moves up a full step,
        /// so 25 thousands gives 30,000. An input of 0 gives 0.
        /// </summary>
        protected virtual int NormalizeMaxY(int maxY)
        {
            int nearestThousand = (int)Math.Ceiling((double)maxY / 1000);
            if (nearestThousand > 100)
                nearestThousand += (50 - nearestThousand % 50);
            else if (nearestThousand > 10)
                nearestThousand += (5 - nearestThousand % 5);

            maxY = 1000 * nearestThousand;
            return maxY;
        }

        /// <summary>
        /// Picks the axis step from the maximum. For example, 25,000 gets 10,000 and exactly 1,000
        /// gets 100.
        /// </summary>
        protected virtual int NormalizeInterval(int maxY)
        {
            int interval = 0;
            if (maxY > 100000)
                interval = 50000;
            else if (maxY > 10000)
                interval = 10000;
            else if (maxY > 1000)
                interval = 1000;
            else
                interval = 100;
            return interval;
        }

        protected void RaiseNoDataEvent()
        {
            NoDataEvent(this, null);
        }

        /// <summary>
        /// Column trends follow ChangeValue, while line trends follow Value.
        /// </summary>
        protected void CalculateTrendLine(ColumnSeries series, int categoryCount)
        {
            if (this.ShowTrendLine)
            {
                var trendSerie = new LineSeries();
                var trendData = new List<RepItem>();
                AddTrendLine(trendSerie, trendData, series.ItemsSource, series.Title, item => item.ChangeValue);
            }
        }

        protected void CalculateTrendLine(LineSeries series, int categoryCount)
        {
            if (this.ShowTrendLine)
            {
                var trendSerie = new LineSeries();
                var trendData = new List<RepItem>();
                AddTrendLine(trendSerie, trendData, series.ItemsSource, series.Title, item => item.Value);
            }
        }

        /// <summary>
        /// Fits a least-squares line through the series' points, y by TimeScraped, and adds it to the
        /// chart from m_dateFrom to m_dateTo. Points at fewer than two times give no line.
        /// </summary>
        private void AddTrendLine(LineSeries trendSerie, List<RepItem> trendData, System.Collections.IEnumerable itemsSource, object title, Func<RepItem, int> y)
        {
            List<RepItem> points = itemsSource.Cast<RepItem>().ToList();
            // With fewer than two distinct times, every x equals the mean and the slope's
            // denominator would be zero.
            if (points.Select(item => item.TimeScraped).Distinct().Count() < 2)
                return;

            // x is in days from the start of the range
            Func<DateTime, double> x = date => (date - m_dateFrom).TotalDays;
            double meanX = points.Average(item => x(item.TimeScraped));
            double meanY = points.Average(item => y(item));
            // The slope is the sum of x and y deviation products over the sum of squared x
            // deviations. For example, day 0 at 10 and day 2 at 30 give mean x 1, mean y 20 and
            // slope (10 + 10) / 2 = 10 per day.
            double slope = points.Sum(item => (x(item.TimeScraped) - meanX) * (y(item) - meanY))
                / points.Sum(item => Math.Pow(x(item.TimeScraped) - meanX, 2));

            // Only the two range ends are plotted, rounded to int. In the example above, a range
            // of days 0 to 4 gives 20 + 10 × (0 − 1) = 10 and 20 + 10 × (4 − 1) = 50.
            foreach (DateTime date in new[] { m_dateFrom, m_dateTo })
                trendData.Add(new RepItem() { TimeScraped = date, Value = (int)Math.Round(meanY + slope * (x(date) - meanX)) });

            trendSerie.ItemsSource = trendData;
            trendSerie.Title = String.Format("{0} trend", title);
            trendSerie.DependentValueBinding = new Binding("Value");
            trendSerie.IndependentValueBinding = new Binding("TimeScraped");
            // The trend series is added after its data series, so it lands later in the chart's
            // series list.
            this.ChartObj.Series.Add(trendSerie);
        }

        /// <summary>
        /// A style is used to give every column point the category's brush as its background.
        /// Selection is enabled on the series.
        /// </summary>
        protected void MakeColumn(List<RepItem> data, string seriesTitle, string xProperty, string yProperty, Brush colorBrush)
        {
            ColumnSeries series = new ColumnSeries();
            series.ItemsSource = data;
            // Any exception in this block is swallowed and the rest of the block is skipped,
            // including the Series.Add, but the trend step below still runs.
            try
            {
                series.Title = seriesTitle;
                series.DependentValueBinding = new Binding(yProperty);
                series.IndependentValueBinding = new Binding(xProperty);
                this.ChartObj.Series.Add(series);

                var style = new Style(typeof(ColumnDataPoint));
                var set = new Setter(Control.BackgroundProperty, colorBrush);
                style.Setters.Add(set);
                series.DataPointStyle = style;
                series.IsSelectionEnabled = true;
            }
            catch (Exception)
            {
            }
            CalculateTrendLine(series, this.ChartObj.Series.Count);
        }

        /// <summary>
        /// Unlike MakeColumn, the series is added outside the try, so only the styling failure is
        /// swallowed.
        /// </summary>
        protected void MakeDataLine(List<RepItem> data, string seriesTitle, string xProperty, string yProperty, Brush colorBrush)
        {
            LineSeries series = new LineSeries();
            series.ItemsSource = data;
            series.Title = seriesTitle;
            series.DependentValueBinding = new Binding(yProperty);
            series.IndependentValueBinding = new Binding(xProperty);
            this.ChartObj.Series.Add(series);
            try
            {
                var style = new Style(typeof(LineDataPoint));
                style.Setters.Add(new Setter(Control.BackgroundProperty, colorBrush));
                series.DataPointStyle = style;
            }
            catch (Exception)
            {
            }
            CalculateTrendLine(series, this.ChartObj.Series.Count);
        }

        /// <summary>
        /// Slices are always labelled by Category. No style or trend line is applied.
        /// </summary>
        protected void MakePie(List<RepItem> data, string seriesTitle, string yProperty)
        {
            PieSeries series = new PieSeries();
            series.ItemsSource = data;
            series.Title = seriesTitle;
            series.DependentValueBinding = new Binding(yProperty);
            series.IndependentValueBinding = new Binding("Category");
            this.ChartObj.Series.Add(series);
        }
        #endregion

        /// <summary>
        /// Shared by all charts and keyed by category. A category missing from it makes an indexer
        /// lookup throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<RepCategory, Color> m_seriesColors = new Dictionary<RepCategory, Color>();
        /// <summary>
        /// Both hold DateTime.MinValue until GetSeriesList first runs.
        /// </summary>
        protected DateTime m_dateFrom;
        protected DateTime m_dateTo;
    }
}
