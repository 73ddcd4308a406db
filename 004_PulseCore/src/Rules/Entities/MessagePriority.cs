/*
 * Message priority levels, ordered from Low to High; Low is the default.
 */
namespace Pulse.Core.Rules.Entities
{
	public enum MessagePriority
	{
		Low, Medium, High
	}
}
