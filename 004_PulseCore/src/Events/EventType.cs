/*
 * Kinds of event; Unknown comes first, so it is the default value.
 */
namespace Pulse.Core.Events
{
	public enum EventType
	{
		Unknown,
		CpMessage,
		PoundCode
	}
}
