using System.Windows.Controls;
using System.Windows;

namespace Pulse.Gui {
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : Window {
        /// <summary>
        /// Window for ShellViewModel; its named controls bind to the shell's actions and
        /// properties.
        /// </summary>
        public ShellView() {
            InitializeComponent();
        }
    }
}
