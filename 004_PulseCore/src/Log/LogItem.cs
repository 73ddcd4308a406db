/*
 * One message with its level and timestamp, as sent to the display.
 */
namespace Pulse.Core.Log
{
    using System;

    public class LogItem
    {
        public LogLevel Level { get; set; }
        public DateTime Time { get; set; }
        public string Text { get; set; }
    }
}
