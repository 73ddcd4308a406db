/*
 * Contract for rule actions: an action can defer itself to a scheduled time, runs with trigger
 * info, clones itself, and round-trips through XML.
 */
using System;
using System.Xml.Linq;

namespace Pulse.Core.Rules.Actions
{
	public interface IAction
	{
		ActionType Type { get; }
		Guid Id { get; }

		bool NeedsToBeScheduled(out DateTime? timeToSchedule);
		void Execute(TriggerInfo triggerinfo);
		IAction Clone();
		void FromXml(XElement actionElement);
		XElement ToXml();
	}
}
