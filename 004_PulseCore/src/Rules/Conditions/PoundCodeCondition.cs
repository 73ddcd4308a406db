/*
 * Matches pound code events against a configured list of pound code types, and stores the list as
 * pound_code children of a pound_codes element. It returns null for other events and true when any
 * configured entry shares the event's type. There is no cleared state, so it never returns false
 * for a pound code event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pulse.Core.Events;
using Pulse.Core.Rules.Entities;

namespace Pulse.Core.Rules.Conditions
{
    public class PoundCodeCondition : ConditionBase
    {
        public override string DisplayName { get; } = "#CODE";

        public List<PoundCode> PoundCodes { get; set; } = new List<PoundCode>();

        public PoundCodeCondition()
        {
            Type = ConditionType.PoundCode;
        }

        /// <summary>
        /// Entries are passed through the PoundCode copy constructor into this instance's own list.
        /// </summary>
        public PoundCodeCondition(PoundCodeCondition condition) : this()
        {
            foreach (var poundCode in condition.PoundCodes)
            {
                PoundCodes.Add(new PoundCode(poundCode));
            }
        }

        public override ICondition Clone()
        {
            return new PoundCodeCondition(this);
        }

        public override bool? IsTriggeredBy(IEvent anEvent)
        {
            if (anEvent.EventType != EventType.PoundCode)
            {
                return null;
            }

            var poundCodeEvent = anEvent as PoundCodeEvent;
            return PoundCodes.Any(poundCode => poundCode.Type == poundCodeEvent.PoundCode.Type);
        }

        public override void FromXml(XElement conditionElement)
        {
            // FromXml appends to PoundCodes without clearing it first, so loading into a non-empty
            // instance keeps the existing entries. Codes for which PoundCode.FromXml returns null
            // are skipped.
            var poundCodesElement = conditionElement.Element("pound_codes");
            if (poundCodesElement == null)
            {
                return;
            }

            foreach (var poundCodeElement in poundCodesElement.Elements("pound_code"))
            {
                var poundCode = PoundCode.FromXml(poundCodeElement);
                if (poundCode != null)
                {
                    PoundCodes.Add(poundCode);
                }
            }
        }

        public override XElement ToXml()
        {
            var element = CreateConditionElement();

            var poundCodesElement = new XElement("pound_codes");
            foreach (var poundCode in PoundCodes)
            {
                poundCodesElement.Add(poundCode.ToXml());
            }

            element.Add(poundCodesElement);
            return element;
        }
    }
}
