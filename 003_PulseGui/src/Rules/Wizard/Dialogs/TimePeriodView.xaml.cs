using System.Windows;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for TimePeriodView.xaml
    /// </summary>
    public partial class TimePeriodView : Window
    {
        /// <summary>
        /// Count and SelectedUnit are bound explicitly in the markup.
        /// </summary>
        public TimePeriodView()
        {
            InitializeComponent();
        }
    }
}
