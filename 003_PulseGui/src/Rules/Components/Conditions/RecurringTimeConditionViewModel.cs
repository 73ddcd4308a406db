/*
 * Presents a RecurringTimeCondition to the rule wizard as a readable schedule and edits it through
 * RecurringTimeViewModel. RecurrencePatternToText picks a formatter by the recurrence's interval
 * unit, and each formatter reads StartTime.Value, so they are reached only once StartTime has a
 * value. In editable form the text is wrapped as {text|RecurringTime} for the rule editor's
 * button, and a confirmed dialog replaces the whole recurrence.
 */
using Caliburn.Micro;
using Pulse.Core.Rules.Conditions;
using Pulse.Core.Rules.Entities;
using Pulse.Gui.Rules.Wizard.ButtonRows;
using Pulse.Gui.Rules.Wizard.Dialogs;

namespace Pulse.Gui.Rules.Components.Conditions
{
    internal class RecurringTimeConditionViewModel : IRuleComponent
    {
        private readonly RecurringTimeCondition _condition;

        public RecurringTimeConditionViewModel(RecurringTimeCondition condition)
        {
            _condition = condition;
        }

        public string GetSelectableText()
        {
            return "At {RECURRING TIME}";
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
            var recurrenceText = RecurrencePatternToText();
            if (buttonize)
            {
                recurrenceText = "{" + recurrenceText + "|" + ButtonType.RecurringTime + "}";
            }
            return string.Format("time is {0}", recurrenceText);
        }

        public bool HandleButtonClick(ButtonType buttonType)
        {
            var viewModel = new RecurringTimeViewModel(_condition.Recurrence);
            if (IoC.Get<IWindowManager>().ShowDialog(viewModel) ?? false)
            {
                _condition.Recurrence = viewModel.Recurrence;
                return true;
            }
            return false;
        }

        private string RecurrencePatternToText()
        {
            // Without a start time, or with a unit outside these four cases, the placeholder
            // RECURRING TIME is shown.
            if (_condition.Recurrence.StartTime.HasValue)
            {
                switch (_condition.Recurrence.IntervalUnit)
                {
                    case IntervalUnit.Never:
                        return GetNeverString();
                    case IntervalUnit.Daily:
                        return GetDailyString();
                    case IntervalUnit.Weekly:
                        return GetWeeklyString();
                    case IntervalUnit.Monthly:
                        return GetMonthlyString();
                }
            }
            return "RECURRING TIME";
        }

        private string GetNeverString()
        {
            // Custom format: day name, abbreviated month, two-digit day, the literal "at", then
            // 12-hour time with its AM/PM designator; names follow the current culture.
            return _condition.Recurrence.StartTime.Value.ToString("dddd, MMM dd, 'at' hh:mm:ss tt");
        }

        private string GetDailyString()
        {
            var everyText = "every DAY";
            // Intervals of 1 or less read "every DAY"; the weekly and monthly formatters follow
            // the same rule.
            if (_condition.Recurrence.DayInterval > 1)
            {
                everyText = string.Format("every {0} DAYS", _condition.Recurrence.DayInterval);
            }

            var atText = _condition.Recurrence.StartTime.Value.ToString("hh:mm:ss tt");
            // Example: a 09:05 start every 3 days gives "09:05:00 AM, every 3 DAYS" in an English
            // culture.
            return string.Format("{0}, {1}", atText, everyText);
        }

        private string GetWeeklyString()
        {
            var everyText = "every WEEK";
            if (_condition.Recurrence.WeekInterval > 1)
            {
                everyText = string.Format("every {0} WEEKS", _condition.Recurrence.WeekInterval);
            }

            var onText = "";
            // Joins days as "on A", "on A and B" or "on A, B and C" using each day's ToString;
            // with no days onText stays empty and the result ends with a space.
            for (int i = 0; i < _condition.Recurrence.DaysOfWeek.Count; i++)
            {
                if (i == 0)
                {
                    onText += "on ";
                }
                else if (i == _condition.Recurrence.DaysOfWeek.Count - 1)
                {
                    onText += " and ";
                }
                else
                {
                    onText += ", ";
                }
                var dayOfWeek = _condition.Recurrence.DaysOfWeek[i];
                onText += dayOfWeek.ToString();
            }

            var atText = _condition.Recurrence.StartTime.Value.ToString("hh:mm:ss tt");
            return string.Format("{0}, {1} {2}", atText, everyText, onText);
        }

        private string GetMonthlyString()
        {
            var everyText = "every MONTH";
            if (_condition.Recurrence.MonthInterval > 1)
            {
                everyText = string.Format("every {0} MONTHS", _condition.Recurrence.MonthInterval);
            }

            var atText = _condition.Recurrence.StartTime.Value.ToString("hh:mm:ss tt");
            // DayOfMonth is printed as stored, e.g. "09:05:00 AM, every 2 MONTHS, on DAY 15".
            return string.Format("{0}, {1}, on DAY {2}", atText, everyText, _condition.Recurrence.DayOfMonth);
        }
    }
}
