/*
 * Describes a repeating schedule: a start time plus a daily, weekly or monthly interval. The
 * weekly form adds chosen weekdays and the monthly form adds a day of the month. Each unit has its
 * own interval property, but FromXml and ToXml use a single interval_count attribute and only the
 * fields of the active IntervalUnit. A pattern saved as weekly therefore drops its daily and
 * monthly values, and they come back at their defaults on load.
 */
namespace Pulse.Core.Rules.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Extensions;

    public class RecurrencePattern
    {
        public DateTime? StartTime { get; set; }
        public IntervalUnit IntervalUnit { get; set; }
        
        /// <summary>
        /// Each interval defaults to 1, and only the one matching IntervalUnit is read or written.
        /// </summary>
        public int DayInterval { get; set; } = 1;
        
        public int WeekInterval { get; set; } = 1;
        public List<DayOfWeek> DaysOfWeek { get; set; } = new List<DayOfWeek>();
        
        public int MonthInterval { get; set; } = 1;
        public int DayOfMonth { get; set; } = 1;
        
        public RecurrencePattern()
        {
            
        }
        
        /// <summary>
        /// DaysOfWeek is copied into this instance's own list, so later changes to either pattern's
        /// days do not affect the other.
        /// </summary>
        public RecurrencePattern(RecurrencePattern recurrencePattern) : this()
        {
            StartTime = recurrencePattern.StartTime;
            IntervalUnit = recurrencePattern.IntervalUnit;
            
            DayInterval = recurrencePattern.DayInterval;
            
            WeekInterval = recurrencePattern.WeekInterval;
            foreach (var dow in recurrencePattern.DaysOfWeek)
            {
                DaysOfWeek.Add(dow);
            }

            MonthInterval = recurrencePattern.MonthInterval;
            DayOfMonth = recurrencePattern.DayOfMonth;
        }

        public void FromXml(XElement conditionElement)
        {
            // The current StartTime is passed as the fallback used when the attribute is absent.
            StartTime = conditionElement.GetDateTimeAttribute("start_time", StartTime);

            IntervalUnit = conditionElement.GetEnumAttribute("interval_unit", IntervalUnit);
            // The single count goes to whichever unit is active. For example, Weekly with
            // interval_count 2 sets WeekInterval to 2 and leaves DayInterval unchanged; a missing
            // count means 1.
            var intervalCount = conditionElement.GetIntAttribute("interval_count", 1);

            // There is no default case, so a unit other than these three reads only start_time and
            // interval_unit.
            switch (IntervalUnit)
            {
                case IntervalUnit.Daily:
                    DayInterval = intervalCount;
                    break;
                
                case IntervalUnit.Weekly:
                    WeekInterval = intervalCount;
                    // Replaces the whole list. A missing days_of_week element gives an empty list
                    // rather than keeping the previous days.
                    DaysOfWeek = LoadDaysOfWeek(conditionElement.Element("days_of_week"));

                    break;
                case IntervalUnit.Monthly:
                    MonthInterval = intervalCount;
                    DayOfMonth = conditionElement.GetIntAttribute("day_of_month", DayOfMonth);
                    break;
            }
        }
        
        List<DayOfWeek> LoadDaysOfWeek(XElement daysOfWeekElement)
        {
            var daysOfWeek = new List<DayOfWeek>();
            
            if (daysOfWeekElement == null)
            {
                return daysOfWeek;
            }

            var dayOfWeekStringElements = daysOfWeekElement.Elements("day_of_week");
            
            foreach (var dayOfWeekStringElement in dayOfWeekStringElements)
            {
                // Names are matched case-insensitively, and entries that do not parse are skipped
                // silently.
                if (Enum.TryParse(dayOfWeekStringElement.Value, true, out DayOfWeek dayOfWeek))
                {
                    daysOfWeek.Add(dayOfWeek);
                }
            }

            return daysOfWeek;
        }
        
        public XElement ToXml(XElement conditionElement)
        {
            // A null StartTime writes an empty attribute, because an empty nullable's ToString
            // returns an empty string.
            conditionElement.Add(new XAttribute("start_time", StartTime.ToString()));
            conditionElement.Add(new XAttribute("interval_unit", IntervalUnit));

            // Only the active unit's fields are written; the other units' intervals and day
            // settings are not saved.
            switch (IntervalUnit)
            {
                case IntervalUnit.Daily:
                    conditionElement.Add(new XAttribute("interval_count", DayInterval));
                    break;
                
                case IntervalUnit.Weekly:
                    conditionElement.Add(new XAttribute("interval_count", WeekInterval));

                    // The days_of_week element is added even when DaysOfWeek is empty, and it
                    // loads back as an empty list.
                    var daysOfWeekElement = new XElement("days_of_week");
                    conditionElement.Add(daysOfWeekElement);

                    foreach (var dow in DaysOfWeek)
                    {
                        var dowElement = new XElement("day_of_week", dow.ToString());
                        daysOfWeekElement.Add(dowElement);
                    }

                    break;
                case IntervalUnit.Monthly:
                    conditionElement.Add(new XAttribute("interval_count", MonthInterval));
                    conditionElement.Add(new XAttribute("day_of_month", DayOfMonth));
                    break;
            }

            return conditionElement;
        }
    }
}
