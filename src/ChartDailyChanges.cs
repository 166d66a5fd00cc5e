using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using ReputationLib;

namespace RepWPF
{
    /// <summary>
    /// Draws each selected category as columns of ChangeValue by TimeScraped, so the chart shows
    /// per-scrape changes rather than totals.
    /// </summary>
    public class ChartDailyChanges : RepChart
    {
        /// <summary>
        /// The base class receives the display title and the enum that identifies this chart for
        /// GetChartByName.
        /// </summary>
        public ChartDailyChanges( string name )
            : base( name, ChartNames.ChartAccumulatedByDay )
        {
        }

        /// <summary>
        /// Fill chart to display with series objects, after clearing any previous set
        /// </summary>
        public override void PopulateChart( RepScraper scraper, string comboTimePeriod, DateTime dateFrom, DateTime dateTo, DisplayCategories categories )
        {
            // start clean, remove any leftover stuff from an old chart
            ChartObj.Series.Clear( );

            //loop thru each relevant category we have
            foreach ( RepCategory category in categories )
            {
                // return a filtered list based on constraints in the Filter object (thank you Linq)
                List<RepItem> accumulatedList = GetSeriesList( scraper.Reputations, comboTimePeriod, category, dateFrom, dateTo );

                // create a column element that uses this new series collection as its ItemsSource
                MakeColumn( accumulatedList, category.ToString( ), "TimeScraped", "ChangeValue", new SolidColorBrush( m_seriesColors[category] ) );
            }
        }
    }
}
