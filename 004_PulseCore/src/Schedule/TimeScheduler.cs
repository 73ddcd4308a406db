namespace Pulse.Core.Schedule
{
    using System;

    public class TimeScheduler
    {
        /// <summary>
        /// Now itself when it lies in today's window (After inclusive, Before exclusive) on an
        /// allowed day; else the start of the next such window; null when no day is allowed.
        /// </summary>
        public DateTime? ScheduleTime(ScheduleInfo scheduleInfo)
        {
            var now = scheduleInfo.Now;
            for (var days = 0; days <= 7; days++)
            {
                var day = now.Date.AddDays(days);
                if (!scheduleInfo.DaysOfWeek.Contains(day.DayOfWeek))
                {
                    continue;
                }

                var start = day + scheduleInfo.After.TimeOfDay;
                var end = day + scheduleInfo.Before.TimeOfDay;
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
