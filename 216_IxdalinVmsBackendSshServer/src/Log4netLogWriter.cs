/*
 * Adapts the Rebex SSH library's logging interface to log4net. Each text message is first filtered
 * against the configured minimum level. It is then mapped to a reduced set of log4net levels and
 * written as "Type(id) area: message", but only if that log4net level is enabled. Messages
 * carrying binary data are accepted and dropped.
 */
using System;

using log4net;

using Rebex;

namespace Ixdalin.Vms.Backend.SshServer
{
    internal class Log4NetLogWriter : ILogWriter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Log4NetLogWriter));

        /// <summary>
        /// Until Level is assigned, the filter compares against LogLevel.Off; SshService sets Info
        /// right after construction.
        /// </summary>
        private LogLevel logLevel = LogLevel.Off;
        /// <summary>
        /// Private mirror of the log4net levels, used only to pick the logging call; its numeric
        /// values are never compared.
        /// </summary>
        private enum Log4NetLogLevel
        {
            Debug,
            Info,
            Error = 3,
            Fatal,
            Off
        }

        /// <summary>
        /// Gets or sets the minimum log level to be logged.
        /// </summary>
        /// <value>The minimum log level to be logged.</value>
        public LogLevel Level
        {
            get { return logLevel; }
            set { logLevel = value; }
        }

        /// <summary>
        /// Log a message.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <param name="objectType">The type of the object that is logging.</param>
        /// <param name="objectId">The id of the object that is logging (useful when multiple objects of the same type
        ///                        are present).</param>
        /// <param name="area">The group the message belongs to.</param>
        /// <param name="message">The message.</param>
        public void Write(LogLevel level, Type objectType, int objectId, string area, string message)
        {
            // A message whose level value is below Level is dropped before any conversion or
            // formatting.
            if (level < logLevel)
            {
                return;
            }

            // A level that converts to Off matches no case below and is skipped without output.
            switch (ConvertToLog4NetLogLevel(level))
            {
                case Log4NetLogLevel.Debug:
                    if (Logger.IsDebugEnabled)
                    {
                        // A null objectType becomes an empty name. For example, type FileServer,
                        // id 3, area "SSH" and message "x" give "FileServer(3) SSH: x". The
                        // IsDebugEnabled check avoids formatting a message log4net would discard.
                        Logger.DebugFormat("{0}({1}) {2}: {3}", objectType != null ? objectType.Name : string.Empty, objectId, area, message);
                    }

                    break;

                case Log4NetLogLevel.Info:
                    if (Logger.IsInfoEnabled)
                    {
                        Logger.InfoFormat("{0}({1}) {2}: {3}", objectType != null ? objectType.Name : string.Empty, objectId, area, message);
                    }

                    break;

                case Log4NetLogLevel.Error:
                    if (Logger.IsErrorEnabled)
                    {
                        Logger.ErrorFormat("{0}({1}) {2}: {3}", objectType != null ? objectType.Name : string.Empty, objectId, area, message);
                    }

                    break;

                case Log4NetLogLevel.Fatal:
                    if (Logger.IsFatalEnabled)
                    {
                        Logger.FatalFormat("{0}({1}) {2}: {3}", objectType != null ? objectType.Name : string.Empty, objectId, area, message);
                    }

                    break;
            }
        }

        /// <summary>
        /// Log a message with associated binary data.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <param name="objectType">The type of the object that is logging.</param>
        /// <param name="objectId">The id of the object that is logging (useful when multiple objects of the same type
        ///                        are present).</param>
        /// <param name="area">The group the message belongs to.</param>
        /// <param name="message">The message.</param>
        /// <param name="buffer">The data buffer.</param>
        /// <param name="offset">The offset within the <b>buffer</b> where the data block starts.</param>
        /// <param name="length">The length of the data block within the <b>buffer</b>.</param>
        public void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
        {
        }

        /// <summary>
        /// Debug and Verbose both map to Debug, while Info and Error keep their level; every other
        /// value, including Off, becomes Off, so Write logs nothing for it.
        /// </summary>
        private static Log4NetLogLevel ConvertToLog4NetLogLevel(LogLevel level)
        {
            Log4NetLogLevel result;
            switch (level)
            {
                case LogLevel.Debug:
                case LogLevel.Verbose:
                    result = Log4NetLogLevel.Debug;
                    break;

                case LogLevel.Info:
                    result = Log4NetLogLevel.Info;
                    break;

                case LogLevel.Error:
                    result = Log4NetLogLevel.Error;
                    break;

                default:
                    result = Log4NetLogLevel.Off;
                    break;
            }

            return result;
        }
    }
}
