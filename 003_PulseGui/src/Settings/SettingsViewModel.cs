/*
 * Screen the shell activates under the display name "Settings", with no other state.
 */
using Caliburn.Micro;

namespace Pulse.Gui.Settings {
    class SettingsViewModel : Screen {
        public SettingsViewModel() {
            DisplayName = "Settings";
        }
    }
}
