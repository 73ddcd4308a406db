using System.Windows.Controls;

namespace Pulse.Gui.Log {
    /// <summary>
    /// View for LogViewModel: time, level and text of each log item.
    /// </summary>
    public partial class LogView : UserControl {
        public LogView() {
            InitializeComponent();
        }
    }
}
