/*
 * Frames messages on a stream as UTF-8 lines (no byte order mark) closed by one empty line. The
 * writer writes every line, then the blank line, then flushes. The reader gathers lines until a
 * blank line or the end of the stream. Each side locks its own writer or reader, so callers on
 * several threads do not mix their messages.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ixdalin.Utilities.Pipes
{
    /// <summary>
    /// The message format on the pipes: one message is its lines (UTF-8), ended by an empty line.
    /// </summary>
    internal sealed class PipeLineWriter : IPipeWriter
    {
        private readonly StreamWriter writer;

        public PipeLineWriter(Stream stream)
        {
            // AutoFlush is off, so a message goes out only at the Flush after its closing blank
            // line.
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = false };
        }

        public void WriteLines(IEnumerable<string> lines)
        {
            lock (writer)
            {
                foreach (var line in lines)
                {
                    writer.WriteLine(line);
                }

                // A line in the message must not be empty or hold a line break, because the reader
                // would take it as the end of the message.
                writer.WriteLine();
                writer.Flush();
            }
        }
    }

    internal sealed class PipeLineReader : IPipeReader
    {
        private readonly StreamReader reader;

        public PipeLineReader(Stream stream)
        {
            reader = new StreamReader(stream, new UTF8Encoding(false));
        }

        public IList<string> ReadLines()
        {
            var lines = new List<string>();
            lock (reader)
            {
                string line;
                // At the end of the stream the loop stops as well, so a closed pipe yields the
                // lines read so far, possibly none.
                while ((line = reader.ReadLine()) != null && line.Length > 0)
                {
                    lines.Add(line);
                }
            }

            return lines;
        }
    }
}
