/*
 * Base for rule conditions. Each subclass sets Type in its constructor, and CreateConditionElement
 * writes that Type as the type attribute of the element that each ToXml starts from.
 */
using System.Xml.Linq;
using Pulse.Core.Events;

namespace Pulse.Core.Rules.Conditions
{
    public abstract class ConditionBase : ICondition
    {
        public ConditionType Type { get; protected set; }
        public abstract string DisplayName { get; }

        public abstract ICondition Clone();

        /// <summary>
        /// Null means the condition has no say on this event, so by default it neither passes nor
        /// blocks a rule.
        /// </summary>
        public virtual bool? IsTriggeredBy(IEvent anEvent)
        {
            return null;
        }

        public abstract void FromXml(XElement conditionElement);
        public abstract XElement ToXml();

        protected XElement CreateConditionElement()
        {
            var element = new XElement("condition");
            element.Add(new XAttribute("type", Type.ToString()));
            return element;
        }
    }
}
