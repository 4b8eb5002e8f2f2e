/*
 * Checks that AudioDecoderControl hands out one shared decoder wrapper, tolerates a second
 * Dispose, and returns null from the getter once it has been disposed.
 */
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Xunit;

namespace Ixdalin.Tests.VideoComp
{
    /// <summary>085's audio decoder control, as the DiBos audio controls hold it.</summary>
    public class AudioDecoderControlTests
    {
        [Fact]
        public void HandsOutItsDecoderUntilDisposed()
        {
            var control = new AudioDecoderControl();
            AudioDecoderWrapper decoder = control.GetAudioDecoderWrapper();
            Assert.NotNull(decoder);
            Assert.Same(decoder, control.GetAudioDecoderWrapper());

            control.Dispose();
            // Disposing twice must not throw.
            control.Dispose();

            Assert.Null(control.GetAudioDecoderWrapper());
        }
    }
}
