/*
 * Choices for the repeat interval; Never comes first and so is the default.
 */
namespace Pulse.Core.Rules.Entities
{
	public enum IntervalUnit
	{
		Never,
		Daily,
		Weekly,
		Monthly
	}
}
