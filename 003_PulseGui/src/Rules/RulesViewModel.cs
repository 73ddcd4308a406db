/*
 * Edits the core manager's rule list through a screen of RuleViewModel rows. Rows are loaded from
 * CoreManager.Rules at construction, and selection is tracked from the grid's SelectionChanged
 * event. Add, edit, delete and reordering change only the row collection until SaveRules copies
 * the rows back into the core list in display order and persists them. Adding, editing and
 * deleting save at once, while reordering is saved by the save button or when the screen closes.
 * Edits and deletions are also reported to the core manager after saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Caliburn.Micro;
using Pulse.Core;
using Pulse.Core.Log;
using Pulse.Core.Rules;
using Pulse.Core.Rules.Actions;
using Pulse.Core.Rules.Conditions;
using Application = System.Windows.Application;
using Pulse.Gui.Rules.Wizard;
using Pulse.Gui.Rules.Components;
using Pulse.Gui.PopUps;

namespace Pulse.Gui.Rules {
    class RulesViewModel : Screen {
        private readonly IWindowManager _windowManager;
        private readonly Logger _logger;
        private ObservableCollection<RuleViewModel> _rules = new ObservableCollection<RuleViewModel>();
        /// <summary>
        /// Holds rows in the order they were selected, so index 0 is the earliest still-selected
        /// row, not necessarily the topmost one.
        /// </summary>
        private readonly List<RuleViewModel> _selectedRows = new List<RuleViewModel>();
        private readonly CoreManager _coreManager;

        public ObservableCollection<RuleViewModel> Rules {
            get { return this._rules; }
        }

        public void OnSelectedRowsChanged(System.Windows.Controls.SelectionChangedEventArgs e) {
            foreach (var row in e.AddedItems) {
                this._selectedRows.Add(row as RuleViewModel);
            }
            foreach (var row in e.RemovedItems) {
                this._selectedRows.Remove(row as RuleViewModel);
            }
        }

        public RulesViewModel(CoreManager coreManager, IWindowManager windowManager, Logger logger) {
            this._coreManager = coreManager;
            _windowManager = windowManager;
            _logger = logger;

            DisplayName = "Rules";
            LoadRules();
        }

        protected override void OnDeactivate(bool close) {
            // Closing the screen saves, so a reordering that was never saved explicitly is kept.
            if (close) {
                this.SaveRules();
            }
            base.OnDeactivate(close);
        }


        private void LoadRules() {
            _rules.Clear();
            foreach (Rule rule in _coreManager.Rules) {
                _rules.Add(new RuleViewModel(rule));
            }
        }

        public void SaveRulesButton() {
            string message;
            if (this.SaveRules()) {
                message = "Rules have been saved succesfully.";
            } else {
                message = "Error saving rules!";
            }

            this._windowManager.ShowDialog(new PopUpViewModel(message, "Save", PopUpType.Ok, "/Resources/save_128x128.png"));
        }

        public bool SaveRules() {
            // The core list is cleared and refilled from the rows so its order matches the grid.
            // Reading each row's Rule also writes back its edited name and enabled flag.
            this._coreManager.Rules.Clear();
            foreach (RuleViewModel rule in _rules) {
                this._coreManager.Rules.Add(rule.Rule);
            }
            return this._coreManager.SaveRules();
        }

        public void AddRule() {
            // The default name counts existing rows, e.g. with three rules the new one is "Rule
            // #4".
            var ruleToAdd = new Rule(_logger) {IsEnabled = true, Name = "Rule #" + (_rules.Count + 1)};
            var dialog = new RuleWizardViewModel(ruleToAdd, this._logger);
            var isOk = this._windowManager.ShowDialog(dialog);
            // ShowDialog returns a nullable bool, so a dialog closed without a result (null) is
            // treated like a cancel.
            if (isOk == true) {
                this._rules.Add(new RuleViewModel(dialog.Rule));
                this.SaveRules();
            }
        }

        public void EditSelectedRule() {
            if (_selectedRows.Count == 0) {
                return;
            }
            EditRule(_selectedRows[0]);
        }

        public void EditRule(RuleViewModel rowToEdit) {
            if (rowToEdit == null) { return; }
            // The wizard works on a copy, so cancelling leaves the row's rule untouched.
            var ruleCopy = new Rule(rowToEdit.Rule, _logger);

            var dialog = new RuleWizardViewModel(ruleCopy, this._logger);
            var isOk = this._windowManager.ShowDialog(dialog);
            if (isOk == true) {
                rowToEdit.Rule = dialog.Rule;
                this.SaveRules();
                // The core manager is told about the edit only after the new list has been saved.
                this._coreManager.HandleEditedRule(rowToEdit.Rule);
            }
        }

        public void MoveRuleUp() {
            if (_selectedRows.Count == 0) {
                return;
            }
            RuleViewModel selectedRule = _selectedRows[0];
            var index = this._rules.IndexOf(selectedRule);
            // IndexOf gives -1 for a row no longer in the list, which fails this test and the one
            // in MoveRuleDown. With five rows, index 0 cannot move up and index 4 cannot move
            // down.
            if (index > 0) {
                _rules.Move(index, index - 1);
            }
        }

        public void MoveRuleDown() {
            if (_selectedRows.Count == 0) {
                return;
            }
            RuleViewModel selectedRule = _selectedRows[0];
            var index = this._rules.IndexOf(selectedRule);
            if (index >= 0 && index < (_rules.Count - 1)) {
                _rules.Move(index, index + 1);
            }
        }

        public void DeleteSelectedRules() {
            if (_selectedRows.Count == 0) {
                return;
            }
            var plural = _selectedRows.Count > 1 ? "s" : "";
            var isOk = this._windowManager.ShowDialog(new PopUpViewModel("Are you sure you want to delete selected rule" + plural + "?", "Delete", PopUpType.YesNo, "/Resources/delete_128x128.png"));
            if (isOk == false) {
                return;
            }
            List<Rule> deletedRules = new List<Rule>();
            // Walking backwards keeps the remaining indices valid if removing a row also shrinks
            // the selection list through the grid's selection handler.
            for (int i = this._selectedRows.Count - 1; i >= 0; i--) {
                deletedRules.Add(this._selectedRows[i].Rule);
                _rules.Remove(this._selectedRows[i]);
            }
            
            this.SaveRules();
            // Deleted rules are handed to the core manager only after the shortened list is saved.
            foreach (var deletedRule in deletedRules) {
                this._coreManager.HandleDeletedRule(deletedRule);
            }
        }
    }
}
