/*
 * Screen the shell activates under the display name "Test"; it holds no state or commands beyond
 * that title.
 */
using Caliburn.Micro;
using Pulse.Core.Rules;
using System.Windows;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using Pulse.Core;
using Pulse.Core.Log;
using Pulse.Core.Rules.Conditions;
using Pulse.Core.Rules.Actions;

namespace Pulse.Gui.Test {
    class TestViewModel : Screen {
        
        public TestViewModel() {
            DisplayName = "Test";
        }
    }
}
