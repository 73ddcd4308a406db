/*
 * Holds a recurrence pattern and hands its XML to RecurrencePattern, which reads from and writes
 * onto the condition element itself. It keeps the base IsTriggeredBy, so it always returns null
 * for events and never decides a rule on its own.
 */
using System.Xml.Linq;
using Pulse.Core.Events;
using Pulse.Core.Rules.Entities;

namespace Pulse.Core.Rules.Conditions
{
    public class RecurringTimeCondition : ConditionBase
    {
        public override string DisplayName { get; } = "RECURRING";

        public RecurrencePattern Recurrence { get; set; } = new RecurrencePattern();

        public RecurringTimeCondition()
        {
            Type = ConditionType.RecurringTime;
        }

        public RecurringTimeCondition(RecurringTimeCondition recurringTimeCondition) : this()
        {
            // The clone gets its own pattern, built by RecurrencePattern's copy constructor.
            Recurrence = new RecurrencePattern(recurringTimeCondition.Recurrence);
        }

        public override ICondition Clone()
        {
            return new RecurringTimeCondition(this);
        }

        public override void FromXml(XElement conditionElement)
        {
            Recurrence.FromXml(conditionElement);
        }

        public override XElement ToXml()
        {
            var element = CreateConditionElement();

            return Recurrence.ToXml(element);
        }
    }
}
