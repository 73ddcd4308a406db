/*
 * Code-behind for the rule wizard window; it only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pulse.Gui.Rules.Wizard
{
    public partial class RuleWizardView : Window
    {
        public RuleWizardView()
        {
            InitializeComponent();
        }
    }
}
