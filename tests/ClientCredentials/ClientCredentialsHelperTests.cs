/*
 * Checks that the credential helper's encoding round-trips: whatever it writes into a channel
 * factory's credentials, or returns as encoded strings, its own parse methods read back as the
 * mode, the application type and both names and passwords. The password parse takes the mode from
 * the user-name parse, so the user name is parsed first. A bare name is refused. The inner fault's
 * message of a security exception picks the authentication result.
 */
using System.ServiceModel;
using System.ServiceModel.Security;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Xunit;

namespace Ixdalin.Tests.ClientCredentials
{
    public class ClientCredentialsHelperTests
    {
        [Fact]
        public void FourEyesCredentialsSetOnTheChannelAreReadBackByTheServer()
        {
            var factory = new ChannelFactory<IAuthenticationService>(new BasicHttpBinding());
            // "pw 1" contains a space, so this round trip also shows that a space in a password
            // survives the encoding.
            ClientCredentialsHelper.SetClientCredentials(factory, AuthApplicationType.OperatorClient,
                new FourEyesUserCredentials { Name = "anna", Password = "pw 1", Name2 = "bert", Password2 = "pw2" });

            Assert.True(ClientCredentialsHelper.TryParseUserName(factory.Credentials.UserName.UserName,
                out var mode, out var appType, out var userName, out var userName2));
            // The mode tells the password parse how many passwords to split out.
            Assert.True(ClientCredentialsHelper.TryParsePassword(factory.Credentials.UserName.Password, mode,
                out var password, out var password2));
            Assert.Equal(AuthenticationMode.FourEyesPassword, mode);
            Assert.Equal(AuthApplicationType.OperatorClient, appType);
            Assert.Equal(new[] { "anna", "bert", "pw 1", "pw2" }, new[] { userName, userName2, password, password2 });
        }

        [Fact]
        public void RemoteUserGroupSendsTheHashAsHex()
        {
            // Here the password is a byte hash, and its encoding is upper-case hex: bytes 0x0A and
            // 0xFF give "0AFF".
            ClientCredentialsHelper.GetEncodedUserCredentials(AuthApplicationType.OperatorClient,
                new RemoteUserGroupCredentials { Name = "group", RemoteUserGroupPassword = new byte[] { 0x0A, 0xFF }, LogOnUserName = "anna" },
                out var userName, out var password);

            Assert.True(ClientCredentialsHelper.TryParseUserName(userName, out var mode, out _, out var name, out var logOnUserName));
            Assert.Equal(AuthenticationMode.RemoteUserGroup, mode);
            // In this mode the second name slot carries the log-on user name.
            Assert.Equal("group/anna", name + "/" + logOnUserName);
            Assert.Equal("0AFF", password);
        }

        [Fact]
        public void PlainUserNameIsNotParsed()
        {
            Assert.False(ClientCredentialsHelper.TryParseUserName("anna", out _, out _, out _, out _));
        }

        [Fact]
        public void RejectedLogOnGivesTheServersResult()
        {
            var rejected = new MessageSecurityException("rejected", new FaultException("InvalidCredentials"));
            var other = new MessageSecurityException("rejected", new FaultException("no result name"));

            // "InvalidCredentials" names a result; a message that names none falls back to
            // AccessDenied.
            Assert.Equal(AuthenticationResult.InvalidCredentials, ClientCredentialsHelper.GetAuthenticationResult(rejected));
            Assert.Equal(AuthenticationResult.AccessDenied, ClientCredentialsHelper.GetAuthenticationResult(other));
        }
    }
}
