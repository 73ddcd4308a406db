/*
 * Time units ordered from Second up to Year; Second is the default.
 */
namespace Pulse.Core.Rules.Entities
{
	public enum TimeUnit
	{
		Second,
		Minute,
		Hour,
		Day,
		Week,
		Month,
		Year
	}
}
