/*
 * Splits text into plain runs and brace-wrapped segments, keeping the braces on each segment and
 * dropping empty pieces. For example, "a {b|X} c" yields "a ", "{b|X}" and " c".
 */
using System.Collections.Generic;

namespace Pulse.Gui.Rules.Wizard.ButtonRows
{
    public class TextSplitter
    {
        /// <summary>
        /// Reset on every Split call; each call returns a new list.
        /// </summary>
        private List<string> _splitStrings;

        public List<string> Split(string text)
        {
            _splitStrings = new List<string>();

            if (string.IsNullOrEmpty(text))
            {
                return _splitStrings;
            }


            string currentString = "";

            foreach (char c in text)
            {
                // A '{' inside an unclosed segment flushes that partial segment on its own, so
                // nested braces are not kept together.
                if (c == '{')
                {
                    AddSplitString(currentString);
                    currentString = "{";
                }
                else if (c == '}')
                {
                    currentString += c;
                    AddSplitString(currentString);
                    currentString = "";
                }
                else
                {
                    currentString += c;
                }
            }

            // Trailing text, or an unclosed "{..." segment, is flushed as it stands.
            AddSplitString(currentString);

            return _splitStrings;
        }

        private void AddSplitString(string splitString)
        {
            if (string.IsNullOrEmpty(splitString))
            {
                return;
            }

            _splitStrings.Add(splitString);
        }
    }
}
