/*
 * Contract for rule conditions: a condition tests an event with a three-state answer, clones
 * itself, and round-trips through XML.
 */
using System;
using System.Xml.Linq;
using Pulse.Core.Events;

namespace Pulse.Core.Rules.Conditions
{
	public interface ICondition
	{
		ConditionType Type { get; }
		string DisplayName { get; }

		bool? IsTriggeredBy(IEvent anEvent);
		ICondition Clone();
		void FromXml(XElement conditionElement);
		XElement ToXml();
	}
}
