using System;
using log4net;

namespace Ixdalin.Diagnostics
{
    /// <summary>
    /// Category trace: each category writes to the log4net logger of that name, so a category such
    /// as "Sql" can be switched on or off in the log configuration.
    /// </summary>
    public static class Trace
    {
        private static readonly ILog defaultLogger = LogManager.GetLogger(typeof(Trace));

        /// <summary>
        /// Detail output, written at debug level.
        /// </summary>
        public static void Verbose(string category, string message)
        {
            LogManager.GetLogger(category).Debug(message);
        }

        public static void Warning(string message)
        {
            defaultLogger.Warn(message);
        }

        /// <summary>
        /// Writes the exception's message and the exception itself, so the stack trace is kept.
        /// </summary>
        public static void Error(string category, Exception exception)
        {
            LogManager.GetLogger(category).Error(exception.Message, exception);
        }
    }
}
