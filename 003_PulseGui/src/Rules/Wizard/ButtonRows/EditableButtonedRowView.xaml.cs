using System.Windows.Controls;

namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
    /// <summary>
    /// The row view model fills Root with the row's text blocks and buttons.
    /// </summary>
    public partial class EditableButtonedRowView : UserControl
    {
        public EditableButtonedRowView()
        {
            InitializeComponent();
        }
    }
}
