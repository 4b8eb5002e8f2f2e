/*
 * Lazily opens a timestamped file on the first Write and keeps writing into it. Before each write
 * it checks the current file's length and rolls to a new file once the limit is reached. Flush and
 * Dispose act only on the open file. Every read, seek and length member throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.IO;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting
{
    /// <summary>
    /// Write-only stream into log files named baseFileName + "_" + start time + ".genchlog": once a
    /// file has reached 10 MB, the next write closes it and starts a new one.
    /// </summary>
    public class RollingFileWritingStream : Stream
    {
        /// <summary>
        /// 10 × 1024 × 1024 = 10,485,760 bytes. The check runs before writing, so a file can pass
        /// the limit by up to one write; for example, 10,485,000 bytes plus a 4,096-byte write ends
        /// at 10,489,096.
        /// </summary>
        private const long MaxFileLength = 10 * 1024 * 1024;

        private readonly string baseFileName;
        private FileStream current;

        public RollingFileWritingStream(string baseFileName)
        {
            this.baseFileName = baseFileName;
        }

        public override bool CanRead { get { return false; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // No file exists until the first write arrives.
            if (current == null || current.Length >= MaxFileLength)
            {
                if (current != null)
                {
                    current.Dispose();
                }
                // Uses local time to the millisecond, so two rolls within one millisecond get the
                // same name and FileMode.Append continues that file.
                string fileName = baseFileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture) + ".genchlog";
                // Creates any missing folders each time a file is opened; a relative base name
                // resolves against the current directory.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                // FileShare.Read lets other processes read the log while it is being written.
                current = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Read);
            }
            current.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (current != null)
            {
                current.Flush();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && current != null)
            {
                current.Dispose();
                current = null;
            }
            base.Dispose(disposing);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
