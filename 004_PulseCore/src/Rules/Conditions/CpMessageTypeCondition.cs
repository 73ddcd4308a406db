/*
 * Matches CP message events against a configured list of message types, and stores that list as
 * cp_message children under a cp_messages element. IsTriggeredBy returns null for other event
 * types, which keeps the condition neutral. It returns false for cleared messages, and true when
 * any configured entry has the same type as the event's message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pulse.Core.Events;
using Pulse.Core.Rules.Entities;

namespace Pulse.Core.Rules.Conditions
{
    public class CpMessageTypeCondition : ConditionBase
    {
        public override string DisplayName { get; } = "CP_MESSAGE";

        public List<CpMessage> CpMessages { get; set; } = new List<CpMessage>();

        public CpMessageTypeCondition()
        {
            Type = ConditionType.CpMessageType;
        }

        /// <summary>
        /// Entries go through new CpMessage(...) into this instance's own list, so adding or
        /// removing entries on a clone leaves the source list unchanged.
        /// </summary>
        public CpMessageTypeCondition(CpMessageTypeCondition condition) : this()
        {
            foreach (var cpMessage in condition.CpMessages)
            {
                CpMessages.Add(new CpMessage(cpMessage));
            }
        }

        public override ICondition Clone()
        {
            return new CpMessageTypeCondition(this);
        }

        public override bool? IsTriggeredBy(IEvent anEvent)
        {
            if (anEvent.EventType != EventType.CpMessage)
            {
                return null;
            }

            // Assumes that every event whose EventType is CpMessage is a CpMessageEvent instance.
            var cpMessageEvent = anEvent as CpMessageEvent;
            if (cpMessageEvent.IsCleared)
            {
                return false;
            }
            return CpMessages.Any(cpMessage => cpMessage.Type == cpMessageEvent.CpMessage.Type);
        }

        public override void FromXml(XElement conditionElement)
        {
            // Clearing first makes loading replace the list instead of appending to it. A missing
            // cp_messages element leaves the list empty, and entries that CpMessage.FromXml
            // returns as null are skipped.
            CpMessages.Clear();

            var cpMessagesElement = conditionElement.Element("cp_messages");
            if (cpMessagesElement == null)
            {
                return;
            }

            foreach (var cpMessageElement in cpMessagesElement.Elements("cp_message"))
            {
                var cpMessage = CpMessage.FromXml(cpMessageElement);
                if (cpMessage != null)
                {
                    CpMessages.Add(cpMessage);
                }
            }
        }

        public override XElement ToXml()
        {
            var element = CreateConditionElement();

            var cpMessagesElement = new XElement("cp_messages");
            foreach (var cpMessage in CpMessages)
            {
                cpMessagesElement.Add(cpMessage.ToXml());
            }

            element.Add(cpMessagesElement);
            return element;
        }
    }
}
