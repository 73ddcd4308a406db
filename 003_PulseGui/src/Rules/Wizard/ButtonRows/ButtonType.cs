/*
 * Names the kinds of wizard button; Undefined comes first, so it is value zero and the default.
 */
namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
	public enum ButtonType
	{
		Undefined,
		CpMessage,

		PoundCode,
		Number,

		TimePeriod,
		RecurringTime,

		EbridgeMessage,
	}
}
