/*
 * Presents an EventFrequencyCondition to the rule wizard and edits its two settings, an event
 * count and a time interval. GetText builds the sentence from GetNumberText and GetTimePeriodText;
 * in editable form each part is braced with its own button type, so the rule editor shows two
 * buttons. HandleButtonClick routes a click by that type to a number or a time period dialog, and
 * each dialog writes its value back only when it returns true.
 */
using System;
using Pulse.Core.Rules.Conditions;
using Pulse.Gui.Rules.Wizard.Dialogs;
using Caliburn.Micro;
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Components.Conditions
{
    internal class EventFrequencyConditionViewModel : IRuleComponent
    {
        private readonly EventFrequencyCondition _condition;

        public EventFrequencyConditionViewModel(EventFrequencyCondition condition)
        {
            _condition = condition;
        }

        public string GetSelectableText()
        {
            return "Event occured {NUMBER} of times within {TIME PERIOD}";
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
            var numberText = GetNumberText();
            var timePeriodText = GetTimePeriodText();
            // The plural follows the stored count, so a count of 0 reads "NUMBER times" and a
            // count of 1 reads "1 time".
            var plural = _condition.EventCount == 1 ? "" : "s";

            if (buttonize)
            {
                numberText = "{" + numberText + "|" + ButtonType.Number + "}";
                timePeriodText = "{" + timePeriodText + "|" + ButtonType.TimePeriod + "}";
            }

            return String.Format("event occured {0} time{1} within {2}", numberText, plural, timePeriodText);
        }

        private string GetNumberText()
        {
            var numberText = "NUMBER";
            // Counts of 0 or below show the placeholder NUMBER.
            if (_condition.EventCount > 0)
            {
                numberText = _condition.EventCount.ToString();
            }
            return numberText;
        }

        private string GetTimePeriodText()
        {
            var timePeriodText = "TIME PERIOD";
            if (_condition.TimeInterval.Count > 0)
            {
                // Example: a count of 5 gives "5 " plus the unit name in upper case plus "S", and
                // a count of 1 drops the S. Counts of 0 or below keep TIME PERIOD.
                var plural = _condition.TimeInterval.Count == 1 ? "" : "S";
                timePeriodText = String.Format("{0} {1}{2}", _condition.TimeInterval.Count, _condition.TimeInterval.Unit.ToString().ToUpper(), plural);
            }
            return timePeriodText;
        }

        public bool HandleButtonClick(ButtonType buttonType)
        {
            if (buttonType == ButtonType.Number)
            {
                return DisplayNumberPicker();
            }
            else if (buttonType == ButtonType.TimePeriod)
            {
                return TimePeriodPicker();
            }
            // Any other button type changes nothing and returns false.
            return false;
        }

        private bool DisplayNumberPicker()
        {
            var viewModel = new NumberViewModel(_condition.EventCount);
            if (IoC.Get<IWindowManager>().ShowDialog(viewModel) ?? false)
            {
                _condition.EventCount = viewModel.Number;
                return true;
            }
            return false;
        }

        private bool TimePeriodPicker()
        {
            var viewModel = new TimePeriodViewModel(_condition.TimeInterval);
            if (IoC.Get<IWindowManager>().ShowDialog(viewModel) ?? false)
            {
                _condition.TimeInterval = viewModel.TimeInterval;
                return true;
            }
            return false;
        }
    }
}
