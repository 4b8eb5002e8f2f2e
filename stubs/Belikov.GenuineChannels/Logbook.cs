// Stand-in for Belikov.GenuineChannels: the channel's own log. While a BinaryLogWriter is set, the channel writes a
// record for each event, released connection and failed call: the time (UTC ticks), a category and a text, written
// with a BinaryWriter. The level string of SetUpLoggingToFile is not read: every record is written.
using System;
using System.IO;
using System.Text;

namespace Belikov.GenuineChannels.Logbook
{
    public class BinaryLogWriter
    {
        private readonly BinaryWriter writer;

        public BinaryLogWriter(Stream stream)
        {
            writer = new BinaryWriter(stream, Encoding.UTF8);
        }

        internal void WriteRecord(string category, string text)
        {
            lock (writer)
            {
                writer.Write(DateTime.UtcNow.Ticks);
                writer.Write(category);
                writer.Write(text);
                writer.Flush();
            }
        }
    }

    public static class GenuineLoggingServices
    {
        public static BinaryLogWriter BinaryLogWriter { get; set; }

        /// <summary>Logs to the file baseFileName + ".genchlog", appending.</summary>
        public static void SetUpLoggingToFile(string baseFileName, string logLevels)
        {
            string fileName = baseFileName + ".genchlog";
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            BinaryLogWriter = new BinaryLogWriter(new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Read));
        }

        internal static void Write(string category, string text) => BinaryLogWriter?.WriteRecord(category, text);
    }
}
