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
    /// Line chart of each category's day-to-day change.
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

                // prevDayTotal is set only from the first point, so each later value is its change
                // since the start of the range, not since the day before. E.g. 100, 130, 180
                // become 0, 30, 80.
                int prevDayTotal = 0;
                int todayTotal;
                for (int i = 0; i < data.Count; i++)
                {
                    todayTotal = 0;
                    RepItem tmp = data[i];

                    if (i > 0)
                    {
                        todayTotal = tmp.Value - prevDayTotal;
                        m_highestValue = Math.Max(m_highestValue, tmp.Value - prevDayTotal);
                    }
                    else // for the first datapoint
                        prevDayTotal = tmp.Value;

                    RepItem outputAdjusted = new RepItem()
                    {
                        Category = tmp.Category,
                        ChangeValue = tmp.ChangeValue,
                        CPUserID = tmp.CPUserID,
                        TimeScraped = tmp.TimeScraped,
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
