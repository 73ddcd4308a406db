/*
 * Builds a row of WPF controls from marked-up text that a subclass supplies, and sends clicks on
 * the generated buttons back to the subclass. AttachView stores the view and asks GetRoot for the
 * target panel. It then fills the panel through ConvertTextToControls and raises ViewAttached.
 * Each button's Tag is parsed as a ButtonType before HandleButtonClick is called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;

namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
    public class BaseButtonedRowViewModel : IViewAware
    {
        private object _view;
        private StackPanel _root;

        public event EventHandler<ViewAttachedEventArgs> ViewAttached;

        public void AttachView(object view, object context = null)
        {
            _view = view;
            // The root must be resolved before conversion, because ConvertTextToControls does
            // nothing while _root is null.
            _root = GetRoot(view);
            ConvertTextToControls();


            if (ViewAttached != null)
            {
                ViewAttached(this, new ViewAttachedEventArgs { Context = context, View = view });
            }
        }



        public object GetView(object context = null)
        {
            return _view;
        }

        protected virtual StackPanel GetRoot(object view)
        {
            return null;
        }

        protected void ConvertTextToControls()
        {
            if (_root == null)
            {
                return;
            }

            // Clearing first lets subclasses call this again to rebuild the row instead of
            // appending duplicate controls.
            _root.Children.Clear();

            TextToControlConverter converter = new TextToControlConverter();
            List<FrameworkElement> controls = converter.GetControls(GetText());

            foreach (FrameworkElement control in controls)
            {
                Button button = control as Button;

                if (button != null)
                {
                    button.Click += ButtonOnClick;
                }

                _root.Children.Add(control);
            }
        }



        private void ButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            ButtonType buttonType;

            // The match ignores case, so a tag such as "add" matches a member named Add. A null
            // tag or an unknown name makes TryParse fail, and the click is silently ignored.
            if (Enum.TryParse(button.Tag as string, true, out buttonType))
            {
                HandleButtonClick(buttonType);
            }
        }



        protected virtual void HandleButtonClick(ButtonType buttonType)
        {
        }

        protected virtual string GetText()
        {
            return "";
        }
    }
}
