/*
 * Carries the event that triggered a rule to that rule's actions.
 */
using Pulse.Core.Events;

namespace Pulse.Core.Rules
{
    public class TriggerInfo
    {
        public IEvent TriggerEvent { get; set; }
    }
}
