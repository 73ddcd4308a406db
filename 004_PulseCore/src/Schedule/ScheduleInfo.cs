namespace Pulse.Core.Schedule
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A daily window (only the time of day of After and Before counts) on the given days.
    /// </summary>
    public class ScheduleInfo
    {
        public DateTime Now { get; set; }
        public DateTime After { get; set; }
        public DateTime Before { get; set; }
        public List<DayOfWeek> DaysOfWeek { get; set; } = new List<DayOfWeek>();
    }
}
