/*
 * Draws a pie of each checked category's Value on the most recent scrape day. It reads
 * WpfGlobals.Scraper rather than the scraper argument and takes that day from the last item in its
 * Reputations list. The date is put in the chart title, and the day's matching items are handed to
 * MakePie.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Controls.DataVisualization.Charting;
using ReputationLib;
using SWC = System.Windows.Controls;

namespace RepWPF
{
    public class ChartOverall : RepChart
    {
        #region Code
        public ChartOverall(string name)
            : base(name, ChartNames.Overall)
        {
        }

        // comboTimePeriod, dateFrom and dateTo values are not used in this method
        public override void PopulateChart(RepScraper scraper, string comboTimePeriod, DateTime dateFrom, DateTime dateTo, DisplayCategories categories)
        {
            this.ChartObj.Series.Clear();

            // Only the date part is kept, so every item scraped at any time that day matches. An
            // empty Reputations list makes Last() throw.
            DateTime lastDate = WpfGlobals.Scraper.Reputations.Last().TimeScraped.Date;

            // The title becomes the chart's name followed by "as of", the day, abbreviated month
            // and four-digit year.
            SetTitle(String.Format("as of {0}", lastDate.ToString("dd MMM yyyy")));

            // data series
            // Performances is left out of the pie even when it is checked.
            var data = WpfGlobals.Scraper.Reputations.Where(item => item.TimeScraped.Date == lastDate
                                                                && categories.Contains(item.Category)
                                                                && item.Category != RepCategory.Performances).ToList();

            // MakePie binds slice size to Value and slice label to Category.
            MakePie(data, "Overall BreakDown", "Value");
        }
        #endregion
    }
}
