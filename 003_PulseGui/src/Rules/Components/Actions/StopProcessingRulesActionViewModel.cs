/*
 * Presents a StopProcessingRulesAction to the rule wizard; the action has no settings, so every
 * text form is constant and none contains a braced button.
 */
using Pulse.Core.Rules.Actions;
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Components.Actions
{
    internal class StopProcessingRulesActionViewModel : IRuleComponent
    {
        private readonly StopProcessingRulesAction _action;

        public StopProcessingRulesActionViewModel(StopProcessingRulesAction action)
        {
            _action = action;
        }

        public string GetSelectableText()
        {
            // Only the selectable text is capitalised.
            return "Stop processing more rules";
        }

        public string GetListableText()
        {
            return "stop processing more rules";
        }

        public string GetEditableText()
        {
            return "stop processing more rules";
        }

        /// <summary>
        /// Returns false for any button type, meaning nothing was edited.
        /// </summary>
        public bool HandleButtonClick(ButtonType buttonType)
        {
            return false;
        }
    }
}
