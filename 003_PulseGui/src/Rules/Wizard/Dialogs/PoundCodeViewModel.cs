/*
 * Wraps a PoundCode as a list row with a check state. IsChecked lives only in this wrapper.
 * DisplayName and Description read and write straight through to the wrapped PoundCode, so edits
 * to them change that shared object at once, with no undo on cancel.
 */
using Caliburn.Micro;
using Pulse.Core.Rules.Entities;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    internal class PoundCodeViewModel : PropertyChangedBase
    {
        private bool _isChecked;
        /// <summary>
        /// Set once in the constructor. DisplayName and Description raise no change notification
        /// when set through this wrapper.
        /// </summary>
        private readonly PoundCode _poundCode;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    NotifyOfPropertyChange(() => IsChecked);
                }
            }
        }

        public PoundCode PoundCode
        {
            get { return _poundCode; }
        }

        public string DisplayName
        {
            get { return _poundCode.DisplayName; }
            set { _poundCode.DisplayName = value; }
        }

        public string Description
        {
            get { return _poundCode.Description; }
            set { _poundCode.Description = value; }
        }

        public PoundCodeViewModel(PoundCode poundCode)
        {
            _poundCode = poundCode;
        }
    }
}
