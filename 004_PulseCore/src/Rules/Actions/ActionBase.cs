/*
 * Base class for rule actions. Each instance gets a new random Id, reports no need for scheduling,
 * does nothing on Execute, and saves as an action element with type and id attributes that
 * subclasses add to.
 */
namespace Pulse.Core.Rules.Actions
{
    using System;
    using System.Xml.Linq;
    using Extensions;

    public abstract class ActionBase : IAction
    {
        public ActionType Type { get; protected set; }
        public Guid Id { get; protected set; } = Guid.NewGuid();

        protected ActionBase()
        {

        }

        public virtual bool NeedsToBeScheduled(out DateTime? timeToSchedule)
        {
            timeToSchedule = null;
            return false;
        }

        public virtual void Execute(TriggerInfo triggerInfo)
        {
        }

        public virtual void FromXml(XElement actionElement)
        {
            // The current Id is passed as the fallback value. Subclasses call this first and then
            // read their own data from the same element.
            Id = actionElement.GetGuidAttribute("id", Id);
        }

        public virtual XElement ToXml()
        {
            var actionElement = new XElement("action");
            actionElement.Add(new XAttribute("type", Type.ToString()));
            actionElement.Add(new XAttribute("id", Id.ToString()));
            return actionElement;
        }

        public abstract IAction Clone();
    }
}
