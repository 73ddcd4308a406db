using System.Windows;

namespace Pulse.Gui.PopUps
{
    /// <summary>
    /// View for PopUpViewModel; the buttons bind by name to Ok, Cancel, Yes and No.
    /// </summary>
    public partial class PopUpView : Window
    {
        public PopUpView()
        {
            InitializeComponent();
        }
    }
}
