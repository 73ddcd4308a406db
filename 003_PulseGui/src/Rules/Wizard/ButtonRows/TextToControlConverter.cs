/*
 * Turns marked-up text into WPF controls in input order. TextSplitter breaks the text into pieces.
 * Pieces wrapped in braces become buttons, and all other pieces become vertically centred text
 * blocks.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
    public class TextToControlConverter
    {


        public List<FrameworkElement> GetControls(string text)
        {


            TextSplitter splitter = new TextSplitter();
            List<string> splitText = splitter.Split(text);



            List<FrameworkElement> controls = new List<FrameworkElement>();

            foreach (string splitString in splitText)
            {
                controls.Add(GetControl(splitString));
            }

            return controls;
        }





        private FrameworkElement GetControl(string text)
        {
            // An unclosed piece such as "{abc" fails EndsWith and is shown as text, brace
            // included.
            if (text.StartsWith("{") && text.EndsWith("}"))
            {
                return GetButton(text);
            }


            return GetTextBlock(text);
        }


        private Button GetButton(string text)
        {
            // Trim strips every leading and trailing brace, so "{}" becomes an empty caption.
            text = text.Trim('{', '}');
            Button button = new Button();

            // "{Add|add}" gives caption "Add" and Tag "add". Any parts after a second bar are
            // ignored. Without a bar no Tag is set, so the click never reaches a handler.
            string[] buttonDetails = text.Split('|');

            if (buttonDetails.Length > 0)
            {
                // The caption is capped at 500 pixels wide and cut off with an ellipsis when
                // longer.
                TextBlock textBlock = new TextBlock
                {
                    Text = buttonDetails[0],
                    MaxWidth = 500,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
               
                button.Content = textBlock;
            }

            if (buttonDetails.Length > 1)
            {
                button.Tag = buttonDetails[1];
            }

            button.VerticalAlignment = VerticalAlignment.Center;
            return button;
        }


        private TextBlock GetTextBlock(string text)
        {
            return new TextBlock
            {
                Text = text,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

    }
}
