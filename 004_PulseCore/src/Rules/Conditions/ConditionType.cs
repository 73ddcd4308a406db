/*
 * Kinds of rule condition; Unknown is the zero default value.
 */
namespace Pulse.Core.Rules.Conditions
{
	public enum ConditionType
	{
		Unknown,
		CpMessageType,
		EventFrequency,
		PoundCode,
		RecurringTime,
	}
}
