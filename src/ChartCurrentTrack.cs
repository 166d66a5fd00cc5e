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
    /// Draws each selected category as a line of the total Value by TimeScraped, unlike the column
    /// chart, which plots changes.
    /// </summary>
    public class ChartCurrentTrack : RepChart
    {
        /// <summary>
        /// The base class receives the display title and the enum that identifies this chart for
        /// GetChartByName.
        /// </summary>
        public ChartCurrentTrack( string name )
            : base( name, ReputationLib.ChartNames.ChartCurrentTrack )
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
                MakeDataLine( accumulatedList, category.ToString( ), "TimeScraped", "Value", new SolidColorBrush( m_seriesColors[category] ) );
            }
        }
    }
}
