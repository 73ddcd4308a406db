/*
 * Holds one integer for a dialog. No source object is kept or updated, so the edited value is
 * available only through Number after the dialog closes.
 */
using Caliburn.Micro;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    internal class NumberViewModel : Screen
    {
        private int _number;

        public int Number
        {
            get { return _number; }
            set
            {
                // Notifies only on a real change, so assigning the current value raises no event.
                if (_number != value)
                {
                    _number = value;
                    NotifyOfPropertyChange(() => Number);
                }
            }
        }

        public NumberViewModel(int number)
        {
            DisplayName = "Number";
            Number = number;
        }

        public void Ok()
        {
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }
    }
}
