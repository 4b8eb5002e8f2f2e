using System;
using System.Net;
using System.Reflection;
using Xunit;

namespace Ixdalin.Tests.SshServer
{
    /// <summary>
    /// The SSH tunnel service (216) rejects a log-on with an empty password itself, before it asks the
    /// central server's authentication service; an encoded user name that does not parse is rejected too.
    /// </summary>
    public class SshLogOnTests
    {
        private static bool AuthenticateUser(string userName, string password)
        {
            var type = Type.GetType("Ixdalin.Vms.Backend.SshServer.SshServiceWrapper, Ixdalin.Vms.Backend.SshServer", true);
            using (var wrapper = (IDisposable)Activator.CreateInstance(type, true))
            {
                var method = type.GetMethod("AuthenticateUser", BindingFlags.Instance | BindingFlags.NonPublic);
                return (bool)method.Invoke(wrapper, new object[] { userName, password, IPAddress.Loopback });
            }
        }

        [Fact]
        public void EmptyPasswordOrUnreadableEncodedUserNameIsRejectedWithoutTheServer()
        {
            Assert.False(AuthenticateUser("anna", string.Empty));
            Assert.False(AuthenticateUser("NoSuchMode\nOperatorClient\nanna", "secret"));
        }
    }
}
