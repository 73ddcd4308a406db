/*
 * Presents a CpMessageTypeCondition to the rule wizard as text and lets the user choose its
 * messages. GetText joins the chosen messages' display names with "or"; the editable form wraps
 * them as {text|CpMessage} so the rule editor shows a button. A click opens CpMessagesViewModel
 * with the current list and replaces the condition's list only when the dialog returns true.
 */
using System;
using Pulse.Core.Rules.Conditions;
using Pulse.Gui.Rules.Wizard.Dialogs;
using Caliburn.Micro;
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Components.Conditions
{
    internal class CpMessageTypeConditionViewModel : IRuleComponent
    {
        private readonly CpMessageTypeCondition _condition;

        public CpMessageTypeConditionViewModel(CpMessageTypeCondition condition)
        {
            _condition = condition;
        }

        public string GetSelectableText()
        {
            return "{CAREPOINT MESSAGE} has occured";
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
            var cpMessagesText = CpMessagesToText();
            if (buttonize)
            {
                cpMessagesText = "{" + cpMessagesText + "|" + ButtonType.CpMessage + "}";
            }
            return String.Format("{0} message has occured", cpMessagesText);
        }

        private string CpMessagesToText()
        {
            // An empty list shows the placeholder CAREPOINT MESSAGE instead.
            if (_condition.CpMessages.Count == 0)
            {
                return "CAREPOINT MESSAGE";
            }

            // Example: display names A, B and C give "A or B or C"; the editable text is then "{A
            // or B or C|CpMessage} message has occured".
            var cpMessagesText = _condition.CpMessages[0].DisplayName;
            for (int i = 1; i < _condition.CpMessages.Count; i++)
            {
                cpMessagesText += " or ";
                cpMessagesText += _condition.CpMessages[i].DisplayName;
            }
            return cpMessagesText;
        }

        public bool HandleButtonClick(ButtonType buttonType)
        {
            var viewModel = new CpMessagesViewModel(_condition.CpMessages);
            if (IoC.Get<IWindowManager>().ShowDialog(viewModel) ?? false)
            {
                _condition.CpMessages = viewModel.CheckedCpMessages;
                return true;
            }
            return false;
        }
    }
}
