/*
 * Fires when enough matching events have been recorded within a sliding time window. It takes its
 * match list from an associated CP message or pound code condition and asks the Database how many
 * matching events occurred since the window start. On success it moves LastTriggeredTime past the
 * latest counted event and calls RuleRepository.Save. AssociatedCondition, Database and
 * RuleRepository are not read from XML and must be set before IsTriggeredBy runs; until then it
 * returns null.
 */
using System;
using System.Xml.Linq;
using Pulse.Core.Events;
using Pulse.Core.Extensions;
using Pulse.Core.Repositories;
using Pulse.Core.Rules.Entities;

namespace Pulse.Core.Rules.Conditions
{
    public class EventFrequencyCondition : ConditionBase
    {
        public override string DisplayName { get; } = "FREQUENCY";

        public int EventCount { get; set; } = 1;
        /// <summary>
        /// Window length: IsTriggeredBy subtracts its TimeSpan from DateTime.Now to find where
        /// counting starts.
        /// </summary>
        public TimeInterval TimeInterval = new TimeInterval();

        public ICondition AssociatedCondition { get; set; }
        public Database Database { get; set; }
        public DateTime? LastTriggeredTime { get; set; }
        public XmlRuleRepository RuleRepository { get; set; }

        public EventFrequencyCondition()
        {
            Type = ConditionType.EventFrequency;
        }

        /// <summary>
        /// TimeInterval is rebuilt with its copy constructor, while every other member is assigned
        /// as is.
        /// </summary>
        public EventFrequencyCondition(EventFrequencyCondition condition) : this()
        {
            EventCount = condition.EventCount;
            TimeInterval = new TimeInterval(condition.TimeInterval);
            AssociatedCondition = condition.AssociatedCondition;
            Database = condition.Database;
            LastTriggeredTime = condition.LastTriggeredTime;
            RuleRepository = condition.RuleRepository;
        }

        public override ICondition Clone()
        {
            return new EventFrequencyCondition(this);
        }

        public override bool? IsTriggeredBy(IEvent anEvent)
        {
            if (AssociatedCondition == null || Database == null || RuleRepository == null)
            {
                return null;
            }

            // Example: at 12:00:00 with a 10-minute interval the start is 11:50:00. If
            // LastTriggeredTime is 11:55:30, it is later than that, so it becomes the start
            // instead.
            var beginTime = DateTime.Now - TimeInterval.ToTimeSpan();
            if (LastTriggeredTime != null && LastTriggeredTime > beginTime)
            {
                beginTime = (DateTime)LastTriggeredTime;
            }

            // A count is made only when the associated condition's type and the event's type
            // agree. A cleared CP message returns false and blocks the rule without counting.
            if (AssociatedCondition.Type == ConditionType.CpMessageType && anEvent.EventType == EventType.CpMessage)
            {
                if ((anEvent as CpMessageEvent).IsCleared)
                {
                    return false;
                }
                var cpMessageCondition = AssociatedCondition as CpMessageTypeCondition;
                var eventCount = Database.GetEventCount(cpMessageCondition.CpMessages, beginTime, out DateTime? latestEventTime);
                if (eventCount >= EventCount)
                {
                    // Moving the window start one second past the latest counted event means none of
                    // the counted events is counted again on the next check. If no latest time is
                    // returned, the window reverts to the plain interval.
                    LastTriggeredTime = latestEventTime?.Add(TimeSpan.FromSeconds(1));
                    RuleRepository.Save();
                    return true;
                }
            }
            else if (AssociatedCondition.Type == ConditionType.PoundCode && anEvent.EventType == EventType.PoundCode)
            {
                var poundCodeCondition = AssociatedCondition as PoundCodeCondition;
                var eventCount = Database.GetEventCount(poundCodeCondition.PoundCodes, beginTime, out DateTime? latestEventTime);
                if (eventCount >= EventCount)
                {
                    LastTriggeredTime = latestEventTime?.Add(TimeSpan.FromSeconds(1));
                    RuleRepository.Save();
                    return true;
                }
            }
            else
            {
                // Any other pairing, such as a pound code event with a CP message condition,
                // leaves the decision to the rule's other conditions.
                return null;
            }

            // A matching event whose count fell short of EventCount blocks the rule.
            return false;
        }

        public override void FromXml(XElement conditionElement)
        {
            // Missing attributes keep the current values, so EventCount stays at 1 and
            // TimeInterval keeps its own defaults. A missing last_triggered gives null, which
            // means the plain interval is used.
            EventCount = conditionElement.GetIntAttribute("event_count", EventCount);

            TimeInterval.Count = conditionElement.GetIntAttribute("interval_count", TimeInterval.Count);
            TimeInterval.Unit = conditionElement.GetEnumAttribute("interval_unit", TimeInterval.Unit);

            LastTriggeredTime = conditionElement.GetDateTimeAttribute("last_triggered", null);
        }

        public override XElement ToXml()
        {
            var element = CreateConditionElement();

            element.Add(new XAttribute("event_count",  EventCount));

            element.Add(new XAttribute("interval_count", TimeInterval.Count));
            element.Add(new XAttribute("interval_unit", TimeInterval.Unit));

            if (LastTriggeredTime != null)
            {
                element.Add(new XAttribute("last_triggered", LastTriggeredTime));
            }

            return element;
        }
    }
}
