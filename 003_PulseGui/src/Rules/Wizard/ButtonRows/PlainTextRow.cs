/*
 * Acts as a rule component for a fixed string. Selectable, listable and editable text all return
 * the constructor's string. Clicks are never handled and return false, so an editable row never
 * rebuilds for it.
 */
using Pulse.Gui.Rules.Components;

namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
    internal class PlainTextRow : IRuleComponent
    {
        private readonly string _text;

        public PlainTextRow(string text)
        {
            _text = text;
        }



        public string GetSelectableText()
        {
            return _text;
        }

        public string GetListableText()
        {
            return _text;
        }

        public string GetEditableText()
        {
            return _text;
        }

        public bool HandleButtonClick(ButtonType buttonType)
        {
            return false;
        }
    }
}
