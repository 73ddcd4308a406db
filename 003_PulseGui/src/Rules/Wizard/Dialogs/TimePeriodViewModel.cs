/*
 * Edits a count and a time unit in a dialog. TimeInterval packs them into a new TimeInterval
 * object on each read and unpacks one on write. The object passed to the constructor is only read,
 * never changed, so the result must be read back from TimeInterval. Units supplies the
 * unit-to-name map used to choose a unit.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Pulse.Core.Rules.Entities;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    internal class TimePeriodViewModel : Screen
    {
        private int _count;
        private TimeUnit _selectedUnit;

        public TimeInterval TimeInterval
        {
            // Each read returns a fresh instance, so edits to it do not reach Count or
            // SelectedUnit.
            get { return new TimeInterval {Count = Count, Unit = SelectedUnit}; }
            set
            {
                Count = value.Count;
                SelectedUnit = value.Unit;
            }
        }
        public int Count
        {
            get { return _count; }
            set
            {
                if (_count != value)
                {
                    _count = value;
                    NotifyOfPropertyChange(() => Count);
                }
            }
        }
        public TimeUnit SelectedUnit
        {
            get { return _selectedUnit; }
            set
            {
                if (_selectedUnit != value)
                {
                    _selectedUnit = value;
                    NotifyOfPropertyChange(() => SelectedUnit);
                }
            }
        }
        /// <summary>
        /// Read from TimeInterval.UnitsToNames on every access.
        /// </summary>
        public Dictionary<TimeUnit, string> Units => TimeInterval.UnitsToNames;

        public TimePeriodViewModel(TimeInterval timeInterval)
        {
            DisplayName = "Time Period";

            TimeInterval = timeInterval;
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
