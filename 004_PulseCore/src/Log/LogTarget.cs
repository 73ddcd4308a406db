/*
 * Where log output goes: the file, the display, or both together.
 */
namespace Pulse.Core.Log
{
	public enum LogTarget { File, Display, FileAndDisplay }
}
