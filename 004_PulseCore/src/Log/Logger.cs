/*
 * Routes messages to an NLog file logger, to subscribers of OnLogItemToDisplay, or to both. The
 * public methods pick a target and funnel into the private Log, which maps the level for NLog and
 * builds a LogItem stamped with the local time for the display.
 */
namespace Pulse.Core.Log
{
    using System;
    using NLog;

    public class Logger
    {
        /// <summary>
        /// Static, so every Logger instance writes through the same NLog logger.
        /// </summary>
        private static NLog.Logger _nLogLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised only for display targets; with no subscribers the display half does nothing.
        /// </summary>
        public event EventHandler<LogItem> OnLogItemToDisplay;

        /// <summary>
        /// Log the message to the file and to the UI display.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logLevel"></param>
        public void Log(string message, LogLevel logLevel = LogLevel.Info)
        {
            this.Log(message, logLevel, LogTarget.FileAndDisplay);
        }

        /// <summary>
        /// Log the message only to the file.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logLevel"></param>
        public void LogToFile(string message, LogLevel logLevel = LogLevel.Info)
        {
            this.Log(message, logLevel, LogTarget.File);
        }

        /// <summary>
        /// Log the message only to the UI display.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logLevel"></param>
        public void LogToDisplay(string message, LogLevel logLevel = LogLevel.Info)
        {
            this.Log(message, logLevel, LogTarget.Display);
        }

        private void Log(string message, LogLevel logLevel, LogTarget logTarget)
        {
            if (logTarget == LogTarget.File || logTarget == LogTarget.FileAndDisplay)
            {
                var nLogLevel = this.LogLevelToNlogLevel(logLevel);
                _nLogLogger.Log(nLogLevel, message);
            }

            if (logTarget == LogTarget.Display || logTarget == LogTarget.FileAndDisplay)
            {
                // The time is taken here, when the message is logged, not supplied by the caller.
                this.OnLogItemToDisplay?.Invoke(this, new LogItem()
                {
                    Level = logLevel,
                    Text = message,
                    Time = DateTime.Now,
                });
            }
        }

        public void LogException(Exception exception, string message, LogTarget logTarget = LogTarget.FileAndDisplay)
        {
            if (logTarget == LogTarget.File || logTarget == LogTarget.FileAndDisplay)
            {
                // The exception goes to the file with its details, but the display receives only
                // the message text at Error level.
                _nLogLogger.Error(exception, message);
            }

            if (logTarget == LogTarget.Display || logTarget == LogTarget.FileAndDisplay)
            {
                this.LogToDisplay(message, LogLevel.Error);
            }
        }

        private NLog.LogLevel LogLevelToNlogLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Info: return NLog.LogLevel.Info;
                case LogLevel.Warning: return NLog.LogLevel.Warn;
                case LogLevel.Error: return NLog.LogLevel.Error;
                // Any level outside the three mapped ones is written at Info.
                default: return NLog.LogLevel.Info;
            }
        }
    }
}
