using Ixdalin.Vms.Server.LogBook.Commons;
using Xunit;

namespace Ixdalin.Tests.ServerPlugins
{
    /// <summary>
    /// The logbook's bounded queue (177): beyond its limit an entry is refused and handed to the
    /// LimitReached handlers instead of being queued.
    /// </summary>
    public class LogQueueTests
    {
        [Fact]
        public void EntriesBeyondTheLimitAreRefusedAndReported()
        {
            var queue = new RestrictedQueueDecorator<string>(new SynchronizedQueue<string>(), 2);
            string refused = null;
            queue.LimitReached += (s, e) => refused = e.Item.First;

            Assert.True(queue.Push("first"));
            Assert.True(queue.Push("second"));
            Assert.False(queue.Push("third"));

            Assert.Equal("third", refused);
            Assert.Equal(2, queue.Count);
            Assert.Equal("first", queue.Pop());
        }
    }
}
