/*
 * Passes whenever the test host can discover and run this assembly's xUnit facts.
 */
using Xunit;

namespace Ixdalin.Tests.Build
{
    public class BuildSmokeTests
    {
        [Fact]
        public void RunsUnderTheTestHost()
        {
            Assert.Equal(4, 2 + 2);
        }
    }
}
