/*
 * Kinds of rule action; Unknown is the zero default value.
 */
namespace Pulse.Core.Rules.Actions
{
	public enum ActionType
	{
		Unknown,
		SendEbridgeMessage,
		SendEbridgeReport,
		StopProcessingRules
	}
}
