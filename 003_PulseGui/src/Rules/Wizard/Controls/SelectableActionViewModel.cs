/*
 * Pairs a rule action with the selectable row built for it by RuleComponentFactory, and keeps the
 * action so it can be read back from the row.
 */
using Pulse.Core.Rules.Actions;
using Pulse.Gui.Rules.Components;

namespace Pulse.Gui.Rules.Wizard.Controls
{
    internal class SelectableActionViewModel : SelectableRowViewModel
    {
        public IAction Action { get; }

        public SelectableActionViewModel(IAction action) : base(RuleComponentFactory.Create(action))
        {
            Action = action;
        }
    }
}
