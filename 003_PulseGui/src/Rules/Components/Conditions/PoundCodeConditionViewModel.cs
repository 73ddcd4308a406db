/*
 * Presents a PoundCodeCondition to the rule wizard and lets the user pick its pound codes. GetText
 * joins the codes' display names with "or" and, in editable form, wraps them as {text|PoundCode}
 * for the rule editor's button. A click opens PoundCodesViewModel with the current codes and
 * replaces the list only when the dialog returns true.
 */
using System;
using Pulse.Core.Rules.Conditions;
using Pulse.Gui.Rules.Wizard.ButtonRows;
using Pulse.Gui.Rules.Wizard.Dialogs;
using Caliburn.Micro;
using Pulse.Core.Rules.Entities;

namespace Pulse.Gui.Rules.Components.Conditions
{
    internal class PoundCodeConditionViewModel : IRuleComponent
    {
        private readonly PoundCodeCondition _condition;

        public PoundCodeConditionViewModel(PoundCodeCondition condition)
        {
            _condition = condition;
        }

        public string GetSelectableText()
        {
            return "{#CODE} was entered";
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
            var poundCodesText = PoundCodesToText();
            if (buttonize)
            {
                poundCodesText = "{" + poundCodesText + "|" + ButtonType.PoundCode + "}";
            }

            return String.Format("{0} was entered", poundCodesText);
        }

        /// <summary>
        /// The placeholder #CODE survives only when the list is empty; the first code replaces it
        /// and each later one is appended after " or ", so codes X and Y give "X or Y".
        /// </summary>
        public string PoundCodesToText()
        {
            var poundCodesText = "#CODE";
            for (int i = 0; i < _condition.PoundCodes.Count; i++)
            {
                if (i == 0)
                {
                    poundCodesText = _condition.PoundCodes[i].DisplayName;
                }
                else
                {
                    poundCodesText += " or ";
                    poundCodesText += _condition.PoundCodes[i].DisplayName;
                }
            }
            return poundCodesText;
        }

        public bool HandleButtonClick(ButtonType buttonType)
        {
            // The button type is not checked, since this component has one button.
            var viewModel = new PoundCodesViewModel(_condition.PoundCodes);
            if (IoC.Get<IWindowManager>().ShowDialog(viewModel) ?? false)
            {
                _condition.PoundCodes = viewModel.CheckedPoundCodes;
                return true;
            }
            return false;
        }
    }
}
