/*
 * Lets the user tick a subset of all known pound codes. The constructor builds one
 * PoundCodeViewModel row for each entry of PoundCode.All, then checks the rows whose Type matches
 * any code in the supplied list. Grid selection changes are mirrored into a private list, so
 * CheckSelected and UncheckSelected act only on highlighted rows, while CheckAll and UncheckAll
 * cover every row. CheckedPoundCodes gives the result as the PoundCode objects of checked rows,
 * recomputed on each read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Caliburn.Micro;
using Pulse.Core.Rules.Entities;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    internal class PoundCodesViewModel : Screen
    {
        private ObservableCollection<PoundCodeViewModel> _rows = new ObservableCollection<PoundCodeViewModel>();
        /// <summary>
        /// Tracks highlighted rows, which are separate from checked rows. It is filled only by
        /// OnSelectedRowsChanged.
        /// </summary>
        private readonly List<PoundCodeViewModel> _selectedRows;

        public ObservableCollection<PoundCodeViewModel> Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                NotifyOfPropertyChange(() => Rows);
            }
        }

        public List<PoundCode> CheckedPoundCodes
        {
            // Each read builds a new list, so changing that list does not affect the rows. Assign
            // the property to change which rows are checked.
            get { return GetCheckedPoundCodes(); }
            set { SetCheckedPoundCodes(value); }
        }

        public PoundCodesViewModel(List<PoundCode> poundCodesToCheck)
        {
            DisplayName = "# Codes";
            _selectedRows = new List<PoundCodeViewModel>();
            // Rows always come from PoundCode.All, not from the argument. A passed code whose Type
            // matches no entry there checks nothing.
            foreach (var poundCode in PoundCode.All) Rows.Add(new PoundCodeViewModel(poundCode));
            SetCheckedPoundCodes(poundCodesToCheck);
        }

        private void SetCheckedPoundCodes(List<PoundCode> poundCodesToCheck)
        {
            // Matching is by Type, not by reference. A passed code with the same Type as some
            // entry of PoundCode.All checks that row, rows with no match are unchecked, and an
            // empty list unchecks every row.
            foreach (var row in Rows)
                row.IsChecked =
                    poundCodesToCheck.Any(poundCode => poundCode.Type == row.PoundCode.Type);
        }

        private List<PoundCode> GetCheckedPoundCodes()
        {
            // The result follows the order of PoundCode.All, not the order in which the codes were
            // passed in.
            return Rows.Where(row => row.IsChecked).Select(row => row.PoundCode).ToList();
        }

        public void OnSelectedRowsChanged(SelectionChangedEventArgs e)
        {
            // Adds and removes the items reported by the selection event, so the list follows the
            // grid's current selection.
            foreach (var addedItem in e.AddedItems)
                _selectedRows.Add(addedItem as PoundCodeViewModel);
            foreach (var removedItem in e.RemovedItems)
                _selectedRows.Remove(removedItem as PoundCodeViewModel);
        }

        public void CheckAll()
        {
            foreach (var row in Rows)
                row.IsChecked = true;
        }

        public void UncheckAll()
        {
            foreach (var row in Rows)
                row.IsChecked = false;
        }

        public void CheckSelected()
        {
            foreach (var row in _selectedRows)
                row.IsChecked = true;
        }

        public void UncheckSelected()
        {
            foreach (var row in _selectedRows)
                row.IsChecked = false;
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
