using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls.DataVisualization.Charting;
using ReputationLib;

namespace RepWPF
{
    /// <summary>
    /// Line chart of each category's change since the start of the range.
    /// </summary>
    public class ChartAccumulated : RepChart
    {
        public ChartAccumulated(string name)
            : base(name, ChartNames.Accumulated)
        {
        }

        public override void PopulateChart(RepScraper scraper, string comboTimePeriod, DateTime dateFrom, DateTime dateTo, DisplayCategories categories)
        {
            this.ChartObj.Series.Clear();

            foreach (RepCategory category in categories)
            {
                // GetSeriesList throws when the scraper has no records, or when the categories
                // include None.
                var data = this.GetSeriesList(scraper.Reputations, comboTimePeriod, category, dateFrom, dateTo);
                var outputData = new List<RepItem>();

                // firstDayTotal is set from the first point, so each later value is its change
                // since the start of the range. E.g. 100, 130, 180 become 0, 30, 80.
                int firstDayTotal = 0;
                int todayTotal;
                for (int i = 0; i < data.Count; i++)
                {
                    todayTotal = 0;
                    RepItem item = data[i];

                    if (i > 0)
                    {
                        todayTotal = item.Value - firstDayTotal;
                        m_highestValue = Math.Max(m_highestValue, item.Value - firstDayTotal);
                    }
                    else // for the first datapoint
                        firstDayTotal = item.Value;

                    RepItem outputAdjusted = new RepItem()
                    {
                        Category = item.Category,
                        ChangeValue = item.ChangeValue,
                        CPUserID = item.CPUserID,
                        TimeScraped = item.TimeScraped,
                        Value = todayTotal
                    };
                    outputData.Add(outputAdjusted);
                }

                // populate chart with the collected data
                this.MakeDataLine(outputData, category.ToString(), "TimeScraped", "Value", new SolidColorBrush(RepChart.m_seriesColors[category]));
            }
        }

        int m_highestValue;
    }
}
