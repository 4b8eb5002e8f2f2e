/*
 * Tests for ArgumentGuard. Null gives ArgumentNullException, while an empty string or an empty
 * sequence gives ArgumentException, each naming the given parameter. VerifyNullAndType rejects a
 * value of another type and returns the same instance when the type fits.
 */
using System;
using Ixdalin.Infrastructure.ArgumentGuard;
using Xunit;

namespace Ixdalin.Tests.Foundation
{
    public class ArgumentGuardTests
    {
        [Fact]
        public void NullThrowsArgumentNullExceptionNamingTheParameter()
        {
            // Assert.Throws requires the exact type. Here null must give ArgumentNullException
            // itself, and in the next test an empty string must give plain ArgumentException, not
            // the derived null exception.
            var ex = Assert.Throws<ArgumentNullException>(() => ArgumentGuard.VerifyNullOrEmpty(null, "userName"));
            Assert.Equal("userName", ex.ParamName);
        }

        [Fact]
        public void EmptyStringThrowsArgumentException()
        {
            var ex = Assert.Throws<ArgumentException>(() => ArgumentGuard.VerifyNullOrEmpty(string.Empty, "serverName"));
            Assert.Equal("serverName", ex.ParamName);
        }

        [Fact]
        public void EmptyEnumerableThrowsArgumentException()
        {
            var ex = Assert.Throws<ArgumentException>(() => ArgumentGuard.VerifyNullOrEmptyEnumerable(new int[0], "serverPorts"));
            Assert.Equal("serverPorts", ex.ParamName);
        }

        [Fact]
        public void VerifyNullAndTypeRejectsOtherTypesAndReturnsTheValue()
        {
            // A boxed int checked against byte[] is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => ArgumentGuard.VerifyNullAndType(42, "data", typeof(byte[])));
            object context = "camera";
            // The generic form returns the very instance it was given, unchanged.
            Assert.Same(context, ArgumentGuard.VerifyNullAndType<string>(context, "context"));
        }
    }
}
