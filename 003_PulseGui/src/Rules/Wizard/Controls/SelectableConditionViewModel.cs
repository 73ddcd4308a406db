/*
 * Pairs a rule condition with the selectable row that RuleComponentFactory builds for it, and
 * keeps the condition so a ticked row leads back to it.
 */
using Pulse.Core.Rules.Conditions;
using Pulse.Gui.Rules.Components;

namespace Pulse.Gui.Rules.Wizard.Controls
{
    internal class SelectableConditionViewModel : SelectableRowViewModel
    {
        public ICondition Condition { get; }

        public SelectableConditionViewModel(ICondition condition) : base(RuleComponentFactory.Create(condition))
        {
            Condition = condition;
        }
    }
}
