using System.Windows.Controls;

namespace Pulse.Gui.Rules.Wizard.Controls
{
    /// <summary>
    /// A check box beside the part's selectable text.
    /// </summary>
    public partial class SelectableConditionView : UserControl
    {
        public SelectableConditionView()
        {
            InitializeComponent();
        }
    }
}
