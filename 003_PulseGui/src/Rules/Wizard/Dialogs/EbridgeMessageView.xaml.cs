using System.Windows;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for EbridgeMessageView.xaml
    /// </summary>
    public partial class EbridgeMessageView : Window
    {
        /// <summary>
        /// Controls bind by x:Name to EbridgeMessageViewModel members.
        /// </summary>
        public EbridgeMessageView()
        {
            InitializeComponent();
        }
    }
}
