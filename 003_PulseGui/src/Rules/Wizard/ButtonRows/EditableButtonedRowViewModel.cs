/*
 * Shows a rule component's editable text as a button row. The row can be indented and prefixed
 * with "and ". Button clicks go to the component, and the row is rebuilt whenever the component
 * reports a change.
 */
using System.Windows.Controls;
using Pulse.Gui.Rules.Components;

namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
    public class EditableButtonedRowViewModel : BaseButtonedRowViewModel
    {
        private readonly IRuleComponent _ruleComponent;
        private readonly bool _needsIndent;
        private readonly bool _needsAndPrefix;

        public EditableButtonedRowViewModel(IRuleComponent ruleComponent, bool needsIndent = false, bool needsAndPrefix = false)
        {
            _ruleComponent = ruleComponent;
            _needsIndent = needsIndent;
            _needsAndPrefix = needsAndPrefix;
        }

        protected override StackPanel GetRoot(object view)
        {
            // The view must be an EditableButtonedRowView. Any other type makes the cast yield
            // null, and reading Root then throws.
            return (view as EditableButtonedRowView).Root;
        }


        protected override string GetText()
        {
            string indent = _needsIndent ? "   " : "";
            string prefix = _needsAndPrefix ? "and " : "";
            // For example, with both flags set and component text "x", this returns "   and x".
            return indent + prefix + _ruleComponent.GetEditableText();
        }

        protected override void HandleButtonClick(ButtonType buttonType)
        {
            // A true result means the component's text changed, so the controls are regenerated
            // from fresh GetEditableText output.
            if (_ruleComponent.HandleButtonClick(buttonType))
            {
                ConvertTextToControls();
            }
        }
    }
}
