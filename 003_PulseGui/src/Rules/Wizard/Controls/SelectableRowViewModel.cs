using Caliburn.Micro;
using Pulse.Gui.Rules.Components;
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Wizard.Controls
{
    /// <summary>
    /// A rule part that can be ticked in the wizard, shown by its selectable text.
    /// </summary>
    internal abstract class SelectableRowViewModel : PropertyChangedBase
    {
        private bool _isSelected;

        public SelectableButtonedRowViewModel Row { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }

        protected SelectableRowViewModel(IRuleComponent ruleComponent)
        {
            Row = new SelectableButtonedRowViewModel(ruleComponent);
        }
    }
}
