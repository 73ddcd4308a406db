using Caliburn.Micro;
using Pulse.Core.Log;

namespace Pulse.Gui.Log {
    /// <summary>
    /// The Log screen: every item the Logger sends to the display, oldest first.
    /// </summary>
    class LogViewModel : Screen {
        public BindableCollection<LogItem> LogItems { get; } = new BindableCollection<LogItem>();

        public LogViewModel() {
            DisplayName = "Log";
        }

        /// <summary>
        /// The Logger raises from any thread, so the item is added on the UI thread.
        /// </summary>
        public void AddLogItem(LogItem logItem) {
            Execute.OnUIThread(() => LogItems.Add(logItem));
        }
    }
}
