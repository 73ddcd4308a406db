/*
 * Presents a SendEbridgeMessageAction to the rule wizard as text and edits it through a dialog.
 * Listable and editable text both come from GetText; the editable form wraps the message
 * description as {text|EbridgeMessage}, which the rule editor turns into a clickable button. A
 * click opens EbridgeMessageViewModel on the current message, and the result is written back to
 * the action only when the dialog returns true.
 */
using Pulse.Core.Rules.Actions;
using Pulse.Gui.Rules.Wizard.Dialogs;
using Caliburn.Micro;
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Components.Actions
{
    internal class SendEbridgeMessageActionViewModel : IRuleComponent
    {
        private readonly SendEbridgeMessageAction _action;

        public SendEbridgeMessageActionViewModel(SendEbridgeMessageAction action)
        {
            _action = action;
        }

        public string GetSelectableText()
        {
            return "Send e-Bridge {MESSAGE}";
        }

        public string GetListableText()
        {
            return GetText();
        }

        public string GetEditableText()
        {
            return GetText(true);
        }

        private string GetText(bool buttonize = false)
        {
            var messageText = MessageToText();
            if (buttonize)
            {
                messageText = "{" + messageText + "|" + ButtonType.EbridgeMessage + "}";
            }
            return string.Format("send e-Bridge {0}", messageText);
        }

        private string MessageToText()
        {
            // Without destinations the placeholder MESSAGE is shown, even when a subject is set.
            if (string.IsNullOrEmpty(_action.Message.Destinations))
            {
                return "MESSAGE";
            }

            var subjectText = "";
            if (!string.IsNullOrEmpty(_action.Message.Subject))
            {
                subjectText = string.Format(", with subject {0}", _action.Message.Subject);
            }
            // Example: destinations "ops" and subject "Alert" give "MESSAGE to ops, with subject
            // Alert".
            return string.Format("MESSAGE to {0}{1}", _action.Message.Destinations, subjectText);
        }

        public bool HandleButtonClick(ButtonType buttonType)
        {
            var viewModel = new EbridgeMessageViewModel(_action.Message);
            // A null dialog result counts as cancel, and the button type is not checked.
            if (IoC.Get<IWindowManager>().ShowDialog(viewModel) ?? false)
            {
                _action.Message = viewModel.Message;
                return true;
            }
            return false;
        }
    }
}
