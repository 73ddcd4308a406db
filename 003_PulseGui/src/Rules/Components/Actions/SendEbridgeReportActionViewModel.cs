/*
 * Presents a SendEbridgeReportAction to the rule wizard with constant text, and none of the text
 * forms read the wrapped action.
 */
using Pulse.Core.Rules.Actions;
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Components.Actions
{
    internal class SendEbridgeReportActionViewModel : IRuleComponent
    {
        private readonly SendEbridgeReportAction _action;

        public SendEbridgeReportActionViewModel(SendEbridgeReportAction action)
        {
            _action = action;
        }

        /// <summary>
        /// The selectable text braces REPORT, but a click on it changes nothing.
        /// </summary>
        public string GetSelectableText()
        {
            return "Send e-Bridge {REPORT}";
        }

        public string GetListableText()
        {
            return "send e-Bridge report to JOHN SAMPLE";
        }

        public string GetEditableText()
        {
            return "send e-Bridge report to {JOHN SAMPLE}";
        }

        /// <summary>
        /// Returns false for every button, so the caller sees no change and no dialog opens.
        /// </summary>
        public bool HandleButtonClick(ButtonType buttonType)
        {
            return false;
        }
    }
}
