// Stand-in for the logging contract of Rebex.Common (paid licence, not used).
// Does: the log levels, ordered Verbose < Debug < Info < Error < Off, and the writer interface the stand-in FileServer
// writes its connection and session messages to. Does not: ship writers of its own (file, console, ...).
using System;

namespace Rebex
{
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Error,
        Off
    }

    public interface ILogWriter
    {
        /// <summary>Messages below this level are not written.</summary>
        LogLevel Level { get; set; }

        void Write(LogLevel level, Type objectType, int objectId, string area, string message);

        void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length);
    }
}
