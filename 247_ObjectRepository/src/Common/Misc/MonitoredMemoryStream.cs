using System.IO;
using log4net;

namespace ObjectRepository.Common.Misc
{
    /// <summary>
    /// A memory stream that logs (at debug level) each time its buffer grows, under its Name, so
    /// the size of long-lived transfer buffers can be watched.
    /// </summary>
    public class MonitoredMemoryStream : MemoryStream
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MonitoredMemoryStream));

        private int lastCapacity;

        public MonitoredMemoryStream()
        {
        }

        public MonitoredMemoryStream(int capacity) : base(capacity)
        {
            lastCapacity = capacity;
        }

        public string Name { get; set; }

        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
            CheckGrowth();
        }

        public override void WriteByte(byte value)
        {
            base.WriteByte(value);
            CheckGrowth();
        }

        public override void SetLength(long value)
        {
            base.SetLength(value);
            CheckGrowth();
        }

        private void CheckGrowth()
        {
            int capacity = Capacity;
            if (capacity > lastCapacity)
            {
                if (Logger.IsDebugEnabled)
                    Logger.DebugFormat("memory stream '{0}' grew from {1:N0} to {2:N0} bytes", Name, lastCapacity, capacity);
                lastCapacity = capacity;
            }
        }
    }
}
