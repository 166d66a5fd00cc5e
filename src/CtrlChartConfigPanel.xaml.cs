/*
 * Builds the chart settings panel from its XAML and fills its category check list from the shared
 * WpfGlobals.CLBCategories collection.
 */
using System.Windows;
using System.Windows.Controls;
namespace RepWPF
{
    /// <summary>
    /// Interaction logic for CtrlChartConfigPanel.xaml
    /// </summary>
    public partial class CtrlChartConfigPanel : UserControl
    {
        public CtrlChartConfigPanel()
        {
            InitializeComponent();

            this.checkedLBCategories.ItemsSource = WpfGlobals.CLBCategories;
        }
    }
}
