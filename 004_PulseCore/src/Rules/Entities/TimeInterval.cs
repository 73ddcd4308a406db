namespace Pulse.Core.Rules.Entities
{
    using System;                                                           
    using System.Collections.Generic;

    /// <summary>
    /// A count of time units used as a duration, for example 2 Week.
    /// </summary>
    public class TimeInterval
    {
        public int Count { get; set; } = 1;
        public TimeUnit Unit { get; set; } = TimeUnit.Day;

        public TimeInterval()
        {
            
        }

        public TimeInterval(TimeInterval timeInterval) : this()
        {
            Count = timeInterval.Count;
            Unit = timeInterval.Unit;
        }

        /// <summary>
        /// Weeks, months and years are fixed lengths here: 2 Week is 14 days, 3 Month is 90 days and
        /// 1 Year is 365 days, not calendar months or years. Any other unit gives zero. Count * 7,
        /// Count * 30 or Count * 365 is computed in int and can overflow for very large counts.
        /// </summary>
        public TimeSpan ToTimeSpan()
        {
            switch (Unit)
            {
                case TimeUnit.Second: return TimeSpan.FromSeconds(Count);
                case TimeUnit.Minute: return TimeSpan.FromMinutes(Count);
                case TimeUnit.Hour: return TimeSpan.FromHours(Count);
                case TimeUnit.Day: return TimeSpan.FromDays(Count);
                case TimeUnit.Week: return TimeSpan.FromDays(Count * 7);
                case TimeUnit.Month: return TimeSpan.FromDays(Count * 30);
                case TimeUnit.Year: return TimeSpan.FromDays(Count * 365);
                default: return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Display names per unit.
        /// </summary>
        public static Dictionary<TimeUnit, string> UnitsToNames { get; }= new Dictionary<TimeUnit, string>()
        {
            { TimeUnit.Second, "Second" },
            { TimeUnit.Minute, "Minute" },
            { TimeUnit.Hour, "Hour" },
            { TimeUnit.Day, "Day" },
            { TimeUnit.Week, "Week" },
            { TimeUnit.Month, "Month" },
            { TimeUnit.Year, "Year" }
        };
    }
}
