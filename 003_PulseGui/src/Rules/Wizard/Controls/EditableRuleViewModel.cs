using System.Linq;
using Caliburn.Micro;
using Pulse.Core.Rules;
using Pulse.Core.Rules.Actions;
using Pulse.Core.Rules.Conditions;
using Pulse.Gui.Rules.Components;
using Pulse.Gui.Rules.Wizard.ButtonRows;

namespace Pulse.Gui.Rules.Wizard.Controls
{
    /// <summary>
    /// The rule as a sentence of rows: "When", the conditions indented with "and" before all but
    /// the first, "Then", the actions the same way. The rows are rebuilt on each change.
    /// </summary>
    internal class EditableRuleViewModel : PropertyChangedBase
    {
        private readonly Rule _rule;

        public BindableCollection<EditableButtonedRowViewModel> Rows { get; } = new BindableCollection<EditableButtonedRowViewModel>();

        public EditableRuleViewModel(Rule rule)
        {
            _rule = rule;
            BuildRows();
        }

        /// <summary>
        /// A type the rule already has is not added again.
        /// </summary>
        public void AddCondition(ConditionType type)
        {
            if (_rule.Conditions.All(c => c.Type != type))
            {
                _rule.Conditions.Add(_rule.CreateCondition(type));
                BuildRows();
            }
        }

        public void RemoveCondition(ConditionType type)
        {
            _rule.Conditions.RemoveAll(c => c.Type == type);
            BuildRows();
        }

        public void AddAction(ActionType type)
        {
            if (_rule.Actions.All(a => a.Type != type))
            {
                _rule.Actions.Add(_rule.CreateAction(type));
                BuildRows();
            }
        }

        public void RemoveAction(ActionType type)
        {
            _rule.Actions.RemoveAll(a => a.Type == type);
            BuildRows();
        }

        private void BuildRows()
        {
            Rows.Clear();
            Rows.Add(new EditableButtonedRowViewModel(new PlainTextRow("When")));
            for (var i = 0; i < _rule.Conditions.Count; i++)
            {
                Rows.Add(new EditableButtonedRowViewModel(RuleComponentFactory.Create(_rule.Conditions[i]), true, i > 0));
            }

            Rows.Add(new EditableButtonedRowViewModel(new PlainTextRow("Then")));
            for (var i = 0; i < _rule.Actions.Count; i++)
            {
                Rows.Add(new EditableButtonedRowViewModel(RuleComponentFactory.Create(_rule.Actions[i]), true, i > 0));
            }
        }
    }
}
