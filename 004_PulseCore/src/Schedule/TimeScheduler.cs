namespace Pulse.Core.Schedule
{
    using System;

    public class TimeScheduler
    {
        /// <summary>
        /// Now itself when it lies in a window (After inclusive, Before exclusive) that began on an
        /// allowed day; else the start of the next such window; null when no day is allowed. A
        /// window whose Before is earlier than its After ends on the next day.
        /// </summary>
        public DateTime? ScheduleTime(ScheduleInfo scheduleInfo)
        {
            var now = scheduleInfo.Now;
            for (var days = -1; days <= 7; days++)
            {
                var day = now.Date.AddDays(days);
                if (!scheduleInfo.DaysOfWeek.Contains(day.DayOfWeek))
                {
                    continue;
                }

                var start = day + scheduleInfo.After.TimeOfDay;
                var end = day + scheduleInfo.Before.TimeOfDay;
                if (end < start)
                {
                    end = end.AddDays(1);
                }
                if (start <= now && now < end)
                {
                    return now;
                }
                if (start > now && start < end)
                {
                    return start;
                }
            }

            return null;
        }
    }
}
