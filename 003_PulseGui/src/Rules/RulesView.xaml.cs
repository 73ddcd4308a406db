using System.Windows.Controls;

namespace Pulse.Gui.Rules {
    /// <summary>
    /// Interaction logic for RulesView.xaml
    /// </summary>
    public partial class RulesView : UserControl {
        /// <summary>
        /// View for RulesViewModel; grid selection is passed to OnSelectedRowsChanged.
        /// </summary>
        public RulesView() {
            InitializeComponent();
        }
    }
}
