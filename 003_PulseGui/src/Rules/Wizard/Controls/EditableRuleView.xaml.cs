using System.Windows.Controls;

namespace Pulse.Gui.Rules.Wizard.Controls
{
    /// <summary>
    /// Shows each row of the rule sentence through its own view.
    /// </summary>
    public partial class EditableRuleView : UserControl
    {
        public EditableRuleView()
        {
            InitializeComponent();
        }
    }
}
