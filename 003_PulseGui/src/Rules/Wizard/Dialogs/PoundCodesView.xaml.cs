/*
 * Code-behind for a window that only loads its XAML markup through InitializeComponent and adds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pulse.Gui.Rules.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for PoundCodesView.xaml
    /// </summary>
    public partial class PoundCodesView : Window
    {
        public PoundCodesView()
        {
            InitializeComponent();
        }
    }
}
