/*
 * Edits a RecurrencePattern in a dialog. It copies the start time, interval unit, intervals,
 * weekday set and day of month into bindable properties, and Ok writes them all back. The interval
 * unit becomes four exclusive flags and DaysOfWeek becomes seven day flags. Cancel closes without
 * touching the pattern. When the pattern has no start time, the editor proposes the current time
 * rounded up to the next whole minute, and Ok stores that proposal even if the user leaves it
 * unchanged. Day, week and month intervals are all written back, whichever unit is chosen.
 */
using System;
using Caliburn.Micro;
using Pulse.Core.Rules.Entities;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    internal class RecurringTimeViewModel : Screen
    {
        public RecurrencePattern Recurrence { get; }
        public DateTime StartTime { get; set; }
        public bool RepeatNever { get; set; }
        public bool RepeatDaily { get; set; }
        public bool RepeatWeekly { get; set; }
        public bool RepeatMonthly { get; set; }
        public int DayInterval { get; set; }
        public int WeekInterval { get; set; }
        public bool WeeklyMonday { get; set; }
        public bool WeeklyTuesday { get; set; }
        public bool WeeklyWednesday { get; set; }
        public bool WeeklyThursday { get; set; }
        public bool WeeklyFriday { get; set; }
        public bool WeeklySaturday { get; set; }
        public bool WeeklySunday { get; set; }
        public int MonthInterval { get; set; }
        public int DayOfMonth { get; set; }

        public RecurringTimeViewModel(RecurrencePattern recurrence)
        {
            DisplayName = "Recurring Time";

            Recurrence = recurrence;
            // A null StartTime falls back to now rounded up to the minute, e.g. 10:15:20 becomes
            // 10:16:00.
            StartTime = Recurrence.StartTime ?? RoundUp(DateTime.Now, TimeSpan.FromMinutes(1));
            RepeatNever = Recurrence.IntervalUnit == IntervalUnit.Never;
            RepeatDaily = Recurrence.IntervalUnit == IntervalUnit.Daily;
            RepeatWeekly = Recurrence.IntervalUnit == IntervalUnit.Weekly;
            RepeatMonthly = Recurrence.IntervalUnit == IntervalUnit.Monthly;
            DayInterval = Recurrence.DayInterval;
            WeekInterval = Recurrence.WeekInterval;
            WeeklyMonday = Recurrence.DaysOfWeek.Contains(DayOfWeek.Monday);
            WeeklyTuesday = Recurrence.DaysOfWeek.Contains(DayOfWeek.Tuesday);
            WeeklyWednesday = Recurrence.DaysOfWeek.Contains(DayOfWeek.Wednesday);
            WeeklyThursday = Recurrence.DaysOfWeek.Contains(DayOfWeek.Thursday);
            WeeklyFriday = Recurrence.DaysOfWeek.Contains(DayOfWeek.Friday);
            WeeklySaturday = Recurrence.DaysOfWeek.Contains(DayOfWeek.Saturday);
            WeeklySunday = Recurrence.DaysOfWeek.Contains(DayOfWeek.Sunday);
            MonthInterval = Recurrence.MonthInterval;
            DayOfMonth = Recurrence.DayOfMonth;
        }

        private DateTime RoundUp(DateTime dateTime, TimeSpan timeSpan)
        {
            // Integer ceiling on ticks: adding one step minus one tick before the division pushes
            // any partial step up, while an exact multiple stays put. For example, with a
            // one-minute step, 10:15:00.0000000 stays 10:15:00 and 10:15:00.0000001 becomes
            // 10:16:00. Only the tick count is kept, so the result has DateTimeKind Unspecified.
            return new DateTime((dateTime.Ticks + timeSpan.Ticks - 1)/timeSpan.Ticks*timeSpan.Ticks);
        }

        public void Ok()
        {
            Recurrence.StartTime = StartTime;
            // If several repeat flags are true, the last one wins, in the order Monthly over
            // Weekly over Daily over Never. If none is true, the old unit stays.
            if (RepeatNever) Recurrence.IntervalUnit = IntervalUnit.Never;
            if (RepeatDaily) Recurrence.IntervalUnit = IntervalUnit.Daily;
            if (RepeatWeekly) Recurrence.IntervalUnit = IntervalUnit.Weekly;
            if (RepeatMonthly) Recurrence.IntervalUnit = IntervalUnit.Monthly;
            Recurrence.DayInterval = DayInterval;
            Recurrence.WeekInterval = WeekInterval;
            // DaysOfWeek is cleared and refilled in Monday-to-Sunday order, so unticked days are
            // dropped.
            Recurrence.DaysOfWeek.Clear();
            if (WeeklyMonday) Recurrence.DaysOfWeek.Add(DayOfWeek.Monday);
            if (WeeklyTuesday) Recurrence.DaysOfWeek.Add(DayOfWeek.Tuesday);
            if (WeeklyWednesday) Recurrence.DaysOfWeek.Add(DayOfWeek.Wednesday);
            if (WeeklyThursday) Recurrence.DaysOfWeek.Add(DayOfWeek.Thursday);
            if (WeeklyFriday) Recurrence.DaysOfWeek.Add(DayOfWeek.Friday);
            if (WeeklySaturday) Recurrence.DaysOfWeek.Add(DayOfWeek.Saturday);
            if (WeeklySunday) Recurrence.DaysOfWeek.Add(DayOfWeek.Sunday);
            Recurrence.MonthInterval = MonthInterval;
            Recurrence.DayOfMonth = DayOfMonth;
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }
    }
}
