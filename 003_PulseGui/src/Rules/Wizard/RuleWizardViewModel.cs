/*
 * Drives the rule wizard window for one Rule. It offers a fixed list of condition and action types
 * as selectable rows, each pre-selected when the rule already has that type, and hands the rule to
 * an EditableRuleViewModel. Toggling a row's IsSelected adds or removes that type through
 * EditableRuleViewModel. Ok and Cancel close the dialog with true or false for the caller.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using Pulse.Core.Log;
using Pulse.Core.Rules;
using Pulse.Core.Rules.Actions;
using Pulse.Core.Rules.Conditions;
using Pulse.Gui.Rules.Wizard.Controls;

namespace Pulse.Gui.Rules.Wizard
{
    internal class RuleWizardViewModel : Screen
    {
        private readonly Logger _logger;
        private ObservableCollection<SelectableConditionViewModel> _conditions = new ObservableCollection<SelectableConditionViewModel>();
        private ObservableCollection<SelectableActionViewModel> _actions = new ObservableCollection<SelectableActionViewModel>();

        public ObservableCollection<SelectableConditionViewModel> Conditions
        {
            get { return _conditions; }
            set
            {
                _conditions = value;
                NotifyOfPropertyChange(() => Conditions);
            }
        }

        public ObservableCollection<SelectableActionViewModel> Actions
        {
            get { return _actions; }
            set
            {
                _actions = value;
                NotifyOfPropertyChange(() => Actions);
            }
        }

        public EditableRuleViewModel EditableRuleViewModel { get; }

        public Rule Rule { get; }

        /// <summary>
        /// Writes straight to Rule.Name, so a changed name is already on the rule even if the
        /// wizard is cancelled.
        /// </summary>
        public string RuleName
        {
            get { return Rule.Name; }
            set { Rule.Name = value; }
        }

        public RuleWizardViewModel(Rule rule, Logger logger)
        {
            _logger = logger;

            DisplayName = "Rule Wizard";

            Rule = rule;
            EditableRuleViewModel = new EditableRuleViewModel(rule);

            // Only these three condition types are offered; each instance is used to make one row
            // and is compared to the rule by Type.
            foreach (var condition in new ICondition[]
                    {
                        new CpMessageTypeCondition(),
                        new PoundCodeCondition(),
                        new EventFrequencyCondition()
                    })
            {
                AddSelectableCondition(condition);
            }

            // The message action receives the logger, and these two action types are the only ones
            // offered.
            foreach (var action in new IAction[]
                    {
                        new SendEbridgeMessageAction(_logger),
                        new StopProcessingRulesAction()
                    })
            {
                AddSelectableAction(action);
            }
        }

        private void AddSelectableCondition(ICondition condition)
        {
            // IsSelected is set in the initializer, before the handler is attached below, so
            // pre-selecting an existing type does not call AddCondition.
            var viewModel = new SelectableConditionViewModel(condition)
            {
                IsSelected = Rule.Conditions.Any(c => c.Type == condition.Type)
            };
            viewModel.PropertyChanged += ConditionViewModel_PropertyChanged;
            _conditions.Add(viewModel);
        }

        private void ConditionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Compares against the literal property name, so renaming IsSelected in
            // SelectableConditionViewModel would silently stop this handler.
            if (e.PropertyName == "IsSelected")
            {
                var vm = sender as SelectableConditionViewModel;
                if (vm.IsSelected)
                {
                    // Only the type is passed; EditableRuleViewModel receives no settings from the
                    // row's instance.
                    EditableRuleViewModel.AddCondition(vm.Condition.Type);
                }
                else
                {
                    EditableRuleViewModel.RemoveCondition(vm.Condition.Type);
                }
            }
        }

        private void AddSelectableAction(IAction action)
        {
            // Same order as for conditions: selection is set before subscribing.
            var viewModel = new SelectableActionViewModel(action)
            {
                IsSelected = Rule.Actions.Any(a => a.Type == action.Type)
            };
            viewModel.PropertyChanged += ActionViewModel_PropertyChanged;
            _actions.Add(viewModel);
        }

        private void ActionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                var vm = sender as SelectableActionViewModel;
                if (vm.IsSelected)
                {
                    EditableRuleViewModel.AddAction(vm.Action.Type);
                }
                else
                {
                    EditableRuleViewModel.RemoveAction(vm.Action.Type);
                }
            }
        }

        public void Ok()
        {
            // Closing with true lets the caller that opened the dialog accept the rule.
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }
    }
}
