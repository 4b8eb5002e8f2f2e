/*
 * Checks the SDK user-password validator against a proxied central server manager. The test writes
 * a one-object wiring file that names MainServerCredentials.Instance as CentralServerManager,
 * pushes it, and validates user names made of three lines. MainServerCredentials answers each
 * interface call by method name, so only the members the validator asks for are handled. Any other
 * member throws NotSupportedException.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.ClientSDK;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.TypeSystem;
using Xunit;

namespace Ixdalin.Tests.ClientSdk
{
    /// <summary>
    /// The operator client's central server manager as the SDK validator asks it: the main server's user
    /// group, and a local check that knows one user ("sdk", "secret") of that group.
    /// </summary>
    public class MainServerCredentials : RealProxy
    {
        /// <summary>
        /// Made once per process. NewGroup registers the core and user-management packages before
        /// the group object is created.
        /// </summary>
        public static readonly UserGroupDataObject Group = NewGroup();

        private MainServerCredentials(Type type) : base(type)
        {
        }

        private static UserGroupDataObject NewGroup()
        {
            TypeManager.RegisterPackage(typeof(CorePackage));
            TypeManager.RegisterPackage(typeof(UserManagementPackage));
            return new UserGroupDataObject { InternalName = "Operators" };
        }

        /// <summary>
        /// Each access builds a new proxy; they all share the static Group.
        /// </summary>
        public static ICentralServerManager Instance => (ICentralServerManager)new MainServerCredentials(typeof(ICentralServerManager)).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            switch (call.MethodName)
            {
                case "get_MainServer":
                    // The main server is another proxy of this class, for ICentralServerProxy. It
                    // answers through the same switch, so its UserGroupId is the group's id.
                    return new ReturnMessage(new MainServerCredentials(typeof(ICentralServerProxy)).GetTransparentProxy(), null, 0, null, call);
                case "get_UserGroupId":
                    return new ReturnMessage(Group.DataObjectId, null, 0, null, call);
                case "CheckLocallyMainServerCredentials":
                    var credentials = (PasswordUserCredentials)call.Args[0];
                    var result = credentials.UserName == "sdk" && credentials.Password == "secret"
                        ? AuthenticationResult.Successful : AuthenticationResult.WrongPassword;
                    // The returned argument array from which the caller's out parameters are read.
                    // Group sits in the third position, so the checked user belongs to the main
                    // server's group.
                    var args = new object[] { credentials, null, Group, false, null, null };
                    return new ReturnMessage(result, args, args.Length, null, call);
            }

            throw new NotSupportedException(call.MethodName);
        }
    }

    public class UserPasswordValidatorTests
    {
        [Fact]
        public void SdkCallerOfTheMainServersGroupIsAcceptedAndAWrongPasswordRefused()
        {
            string path = Path.Combine(Path.GetTempPath(), "sdk-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<objects xmlns='http://www.springframework.net'><object id='CentralServerManager' type='" +
                typeof(MainServerCredentials).FullName + ", " + typeof(MainServerCredentials).Assembly.GetName().Name +
                "' factory-method='Instance'/></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + path });
            File.Delete(path);
            var validator = new UserPasswordValidatorOpCl();

            // With "Remote" in the second line the caller is accepted, and its session id begins
            // with "OpClSdk".
            var data = validator.ValidateWithResult("Explicit\nRemote\nsdk", "secret");
            Assert.Equal("sdk", data.UserName);
            Assert.StartsWith("OpClSdk", data.SessionId);

            // A wrong password gives this fault message. "OperatorClient" in the second line is
            // refused even with the right password.
            var refused = Assert.Throws<FaultException>(() => validator.ValidateWithResult("Explicit\nRemote\nsdk", "wrong"));
            Assert.Equal("Invalid user credentials.", refused.Message);
            Assert.Throws<FaultException>(() => validator.ValidateWithResult("Explicit\nOperatorClient\nsdk", "secret"));
        }
    }
}
