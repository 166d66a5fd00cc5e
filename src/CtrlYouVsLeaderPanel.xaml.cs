using System.Windows.Controls;

namespace RepWPF
{
    /// <summary>
    /// Interaction logic for CtrlYouVsLeaderPanel.xaml
    /// </summary>
    public partial class CtrlYouVsLeaderPanel : UserControl
    {
        /// <summary>
        /// No logic here; MainWindow writes the overtake message into labelOvertake.
        /// </summary>
        public CtrlYouVsLeaderPanel()
        {
            InitializeComponent();
        }
    }
}
