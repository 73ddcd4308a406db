using System.Windows;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for NumberView.xaml
    /// </summary>
    public partial class NumberView : Window
    {
        /// <summary>
        /// The text box binds to Number; OK and Cancel bind by name.
        /// </summary>
        public NumberView()
        {
            InitializeComponent();
        }
    }
}
