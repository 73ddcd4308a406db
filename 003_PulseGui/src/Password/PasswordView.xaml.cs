using System.Windows.Controls;

namespace Pulse.Gui.Password {
    /// <summary>
    /// View for PasswordViewModel; the box's text reaches UserPassword through PasswordChanged.
    /// </summary>
    public partial class PasswordView : UserControl {
        public PasswordView() {
            InitializeComponent();
        }
    }
}
