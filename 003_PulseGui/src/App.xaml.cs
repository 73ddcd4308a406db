using System.Windows;

namespace Pulse.Gui {
    /// <summary>
    /// The application; its resources create the AppBootstrapper, which shows the shell at startup.
    /// </summary>
    public partial class App : Application {
    }
}
