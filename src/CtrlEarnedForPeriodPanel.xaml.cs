using System.Windows.Controls;

namespace RepWPF
{
    /// <summary>
    /// Interaction logic for CtrlEarnedForPeriodPanel.xaml
    /// </summary>
    public partial class CtrlEarnedForPeriodPanel : UserControl
    {
        public CtrlEarnedForPeriodPanel()
        {
            InitializeComponent();

            // MainWindow refills the shared collection; the list shows it as it changes.
            this.listViewEarnedPoints.ItemsSource = WpfGlobals.EarnedPoints;
        }
    }
}
