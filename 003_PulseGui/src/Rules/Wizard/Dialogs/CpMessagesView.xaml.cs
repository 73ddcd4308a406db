using System.Windows;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for CpMessagesView.xaml
    /// </summary>
    public partial class CpMessagesView : Window
    {
        /// <summary>
        /// Caliburn.Micro binds controls to same-named view-model members.
        /// </summary>
        public CpMessagesView()
        {
            InitializeComponent();
        }
    }
}
