using System.Windows;
using System.Windows.Controls;

namespace RepWPF
{
    /// <summary>
    /// Interaction logic for CtrlConfigPanel.xaml
    /// </summary>
    public partial class CtrlConfigPanel : UserControl
    {
        /// <summary>
        /// No logic here; MainWindow attaches handlers to the public buttons and text box directly.
        /// </summary>
        public CtrlConfigPanel()
        {
            InitializeComponent();
        }
    }
}
