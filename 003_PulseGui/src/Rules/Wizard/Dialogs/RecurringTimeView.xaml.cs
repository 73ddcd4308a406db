/*
 * Code-behind for a window that only loads its XAML markup through InitializeComponent and adds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for RecurringTimeView.xaml
    /// </summary>
    public partial class RecurringTimeView : Window
    {
        public RecurringTimeView()
        {
            InitializeComponent();
        }
    }
}
