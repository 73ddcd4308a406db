using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caliburn.Micro;

namespace Pulse.Gui.PopUps
{
    /// <summary>
    /// A message with an image and the buttons of its PopUpType; Ok and Yes close it with true,
    /// Cancel and No with false.
    /// </summary>
    internal class PopUpViewModel : Screen
    {
        public string Message { get; }
        public ImageSource Image { get; }
        public bool IsOkVisible { get; }
        public bool IsCancelVisible { get; }
        public bool IsYesNoVisible { get; }

        public PopUpViewModel(string message, string title, PopUpType popUpType, string imagePath)
        {
            DisplayName = title;
            Message = message;
            // The path is a pack path of the application's own resources, e.g. /Resources/x.png.
            Image = new BitmapImage(new Uri("pack://application:,,," + imagePath));
            IsOkVisible = popUpType == PopUpType.Ok || popUpType == PopUpType.OkCancel;
            IsCancelVisible = popUpType == PopUpType.OkCancel;
            IsYesNoVisible = popUpType == PopUpType.YesNo;
        }

        public void Ok()
        {
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }

        public void Yes()
        {
            TryClose(true);
        }

        public void No()
        {
            TryClose(false);
        }
    }
}
