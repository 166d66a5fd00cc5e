/*
 * Shows a single chart in the panel. The chart is looked up by title in the shared chart
 * collection and refilled from the global scraper with the chosen period and categories. Its Chart
 * control then replaces whatever the layout held.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ReputationLib;

namespace RepWPF
{
    public partial class CtrlChartPanel : UserControl
    {
        public CtrlChartPanel()
        {
            InitializeComponent();
        }

        public void ShowChart(string title, string comboTimePeriod, DateTime dateFrom, DateTime dateTo, DisplayCategories categories)
        {
            RepChart chart = WpfGlobals.Charts.GetChartByTitle(title);
            chart.PopulateChart(WpfGlobals.Scraper, comboTimePeriod, dateFrom, dateTo, categories);
            // Clearing first removes any earlier chart, so at most one is shown at a time.
            this.ChartPanelLayout.Children.Clear();
            this.ChartPanelLayout.Children.Add(chart.ChartObj);
        }
    }
}
