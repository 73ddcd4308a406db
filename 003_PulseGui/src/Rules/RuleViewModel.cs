/*
 * Wraps a core Rule for display in the rules list. Assigning Rule copies its enabled flag and name
 * into change-notifying properties and renders its conditions and actions as sentences. Reading
 * Rule writes the edited flag and name back onto the wrapped object before returning it.
 */
using Caliburn.Micro;
using Pulse.Core.Rules;
using Pulse.Gui.Rules.Components;

namespace Pulse.Gui.Rules {
    class RuleViewModel : PropertyChangedBase {

        private bool _isEnabled;
        public bool IsEnabled {
            get { return this._isEnabled; }
            set {
                // Notifies only on an actual change, and the other setters follow the same
                // pattern.
                if (_isEnabled != value) {
                    _isEnabled = value;
                    NotifyOfPropertyChange(() => IsEnabled);
                }
            }
        }

        private string _name;
        public string Name {
            get {
                return this._name;
            }
            set {
                if (this._name != value) {
                    this._name = value;
                    NotifyOfPropertyChange(() => Name);
                }
            }
        }

        private string _conditionsText;

        public string ConditionsText {
            get {
                return this._conditionsText;
            }
            set {
                if (this._conditionsText != value) {
                    this._conditionsText = value;
                    NotifyOfPropertyChange(() => ConditionsText);
                }
            }
        }

        private string _actionsText;

        public string ActionsText {
            get {
                return this._actionsText;
            }
            set {
                if (this._actionsText != value) {
                    this._actionsText = value;
                    NotifyOfPropertyChange(() => ActionsText);
                }
            }
        }

        private Rule _rule;
        public Rule Rule {
            get {
                // The getter has a side effect: reading Rule pushes the current IsEnabled and Name
                // into the wrapped rule. This is how edits made in the list reach the core object.
                this._rule.IsEnabled = this.IsEnabled;
                this._rule.Name = this.Name;
                return this._rule;
            }
            set {
                this._rule = value;
                // IsEnabled and Name are copied before the texts are built because the text
                // builders read this.Rule. Its getter would otherwise write the previous rule's
                // flag and name onto the new one.
                this.IsEnabled = this._rule.IsEnabled;
                this.Name = this._rule.Name;
                this.ConditionsText = this.GetConditionsText();
                this.ActionsText = this.GetActionsText();
            }
        }

        public RuleViewModel(Rule rule) {
            this.Rule = rule;
            this.ConditionsText = this.GetConditionsText();
            this.ActionsText = this.GetActionsText();
        }

        private string GetConditionsText() {
            // Conditions are joined with " and " after a "When " prefix. Two conditions rendering
            // as "A" and "B" give "When A and B", and no conditions leave just "When ".
            string conditionsText = "When ";
            string separator = "";
            foreach (Core.Rules.Conditions.ICondition condition in this.Rule.Conditions) {
                var ruleComponent = RuleComponentFactory.Create(condition);
                conditionsText += separator + ruleComponent.GetListableText();
                separator = " and ";
            }
            return conditionsText;
        }

        private string GetActionsText() {
            // Same joining as the conditions but with no prefix, so an empty action list gives an
            // empty string.
            string actionsText = "";
            string separator = "";
            foreach (Core.Rules.Actions.IAction action in this.Rule.Actions) {
                var ruleComponent = RuleComponentFactory.Create(action);
                actionsText += separator + ruleComponent.GetListableText();
                separator = " and ";
            }
            return actionsText;
        }
    }
}
