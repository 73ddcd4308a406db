/*
 * Rule parts supply three kinds of text and answer wizard button clicks with a bool result.
 */
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Components
{
	public interface IRuleComponent
	{
		string GetListableText();
		string GetSelectableText();
		string GetEditableText();

		bool HandleButtonClick(ButtonType buttonType);
	}
}
