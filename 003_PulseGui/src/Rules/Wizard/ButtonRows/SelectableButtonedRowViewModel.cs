/*
 * Shows a rule component's selectable text in a SelectableButtonedRowView's root panel. Click
 * handling is not overridden, so generated buttons still parse their tags but reach only the base
 * class's empty handler.
 */
using System.Windows.Controls;
using Pulse.Gui.Rules.Components;

namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
    public class SelectableButtonedRowViewModel : BaseButtonedRowViewModel
    {
        private readonly IRuleComponent _ruleComponent;

        public SelectableButtonedRowViewModel(IRuleComponent ruleComponent)
        {
            _ruleComponent = ruleComponent;
        }

        protected override StackPanel GetRoot(object view)
        {
            return (view as SelectableButtonedRowView).Root;
        }

        protected override string GetText()
        {
            return _ruleComponent.GetSelectableText();
        }
    }
}
