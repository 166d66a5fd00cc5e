using System.Windows;
using System.Windows.Controls;

namespace RepWPF
{
    /// <summary>
    /// Interaction logic for CtrlStatedGoalPanel.xaml
    /// </summary>
    public partial class CtrlStatedGoalPanel : UserControl
    {
        /// <summary>
        /// No logic here; MainWindow attaches handlers to the public goal controls and writes the answer.
        /// </summary>
        public CtrlStatedGoalPanel()
        {
            InitializeComponent();
        }
    }
}
