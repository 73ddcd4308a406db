/*
 * Backs the CAREpoint messages dialog, a checklist with one row per known CpMessage. The
 * constructor builds rows from CpMessage.All and checks those whose Type matches the caller's
 * list; CheckedCpMessages reads the checked rows back after the dialog closes. Grid selection is
 * tracked separately in _selectedRows through OnSelectedRowsChanged, so the check and uncheck
 * commands act either on all rows or only on the selected ones.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Pulse.Core.Rules.Entities;
using Caliburn.Micro;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    /// <summary>
    /// One dialog row: IsChecked is dialog-only state, while DisplayName, Code and Text read and
    /// write the wrapped CpMessage directly without change notification.
    /// </summary>
    internal class CpMessageViewModel : PropertyChangedBase
    {
        private bool _isChecked;
        private readonly CpMessage _cpMessage;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Notifies only on a real change, so setting the same value again raises no event.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    NotifyOfPropertyChange(() => IsChecked);
                }
            }
        }

        public CpMessage CpMessage
        {
            get { return _cpMessage; }
        }

        public string DisplayName
        {
            get { return _cpMessage.DisplayName; }
            set
            {
                _cpMessage.DisplayName = value;
            }
        }

        public string Code
        {
            get { return _cpMessage.Code; }
            set
            {
                _cpMessage.Code = value;
            }
        }

        public string Text
        {
            get { return _cpMessage.Text; }
            set
            {
                _cpMessage.Text = value;
            }
        }

        public CpMessageViewModel(CpMessage cpMessage)
        {
            _cpMessage = cpMessage;
        }
    }

    internal class CpMessagesViewModel : Screen
    {
        private ObservableCollection<CpMessageViewModel> _rows = new ObservableCollection<CpMessageViewModel>();
        /// <summary>
        /// Selection is separate from checking: a row can be selected without being checked.
        /// </summary>
        private readonly List<CpMessageViewModel> _selectedRows = new List<CpMessageViewModel>();

        public ObservableCollection<CpMessageViewModel> Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                NotifyOfPropertyChange(() => Rows);
            }
        }

        public List<CpMessage> CheckedCpMessages
        {
            // Computed on every read, so it reflects the current checkboxes; the setter re-checks
            // rows rather than storing the list.
            get { return GetCheckedCpMessages(); }
            set { SetCheckedCpMessages(value); }
        }

        public CpMessagesViewModel(List<CpMessage> cpMessagesToCheck)
        {
            this.DisplayName = "CAREpoint Messages";
            foreach (var cpMessage in CpMessage.All)
            {
                Rows.Add(new CpMessageViewModel(cpMessage));
            }

            SetCheckedCpMessages(cpMessagesToCheck);
        }

        private void SetCheckedCpMessages(List<CpMessage> cpMessagesToCheck)
        {
            foreach (var row in Rows)
            {
                // Matching is by Type, not by reference, so the caller's objects need not be the
                // ones in CpMessage.All; entries whose Type has no row are ignored.
                row.IsChecked = cpMessagesToCheck.Any(cpMessage => cpMessage.Type == row.CpMessage.Type);
            }
        }

        private List<CpMessage> GetCheckedCpMessages()
        {
            // Returns the row objects taken from CpMessage.All, in that list's order rather than
            // the caller's order.
            return Rows
                .Where(row => row.IsChecked)
                .Select(row => row.CpMessage)
                .ToList();
        }

        public void OnSelectedRowsChanged(SelectionChangedEventArgs e)
        {
            foreach (var addedItem in e.AddedItems)
            {
                // Items arrive as plain objects from the selection event and are cast to rows.
                _selectedRows.Add(addedItem as CpMessageViewModel);
            }

            foreach (var removedItem in e.RemovedItems)
            {
                _selectedRows.Remove(removedItem as CpMessageViewModel);
            }
        }

        public void CheckAll()
        {
            foreach (var row in Rows)
            {
                row.IsChecked = true;
            }
        }

        public void UncheckAll()
        {
            foreach (var row in Rows)
            {
                row.IsChecked = false;
            }
        }

        public void CheckSelected()
        {
            foreach (var row in _selectedRows)
            {
                row.IsChecked = true;
            }
        }

        public void UncheckSelected()
        {
            foreach (var row in _selectedRows)
            {
                row.IsChecked = false;
            }
        }

        public void Ok()
        {
            // Closing with true makes ShowDialog return true, which callers take as the signal to
            // apply CheckedCpMessages.
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }
    }
}
