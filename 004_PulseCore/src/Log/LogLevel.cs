/*
 * Severity attached to each log entry, from Info up to Error.
 */
namespace Pulse.Core.Log
{
	public enum LogLevel { Info, Warning, Error }
}
