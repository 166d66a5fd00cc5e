using System.Windows.Controls;

namespace RepWPF
{
    /// <summary>
    /// Interaction logic for CtrlCurrentPointsPanel.xaml
    /// </summary>
    public partial class CtrlCurrentPointsPanel : UserControl
    {
        public CtrlCurrentPointsPanel()
        {
            InitializeComponent();

            // MainWindow refills the shared collection; the list shows it as it changes.
            this.listViewCurrentPoints.ItemsSource = WpfGlobals.CurrentPoints;
        }
    }
}
