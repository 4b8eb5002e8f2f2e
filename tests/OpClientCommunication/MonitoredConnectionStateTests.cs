using System;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.Shared.ConnectionMonitoring;
using Xunit;

namespace Ixdalin.Tests.OpClientCommunication
{
    /// <summary>
    /// The operator client shows a server's log-on result as the state of its connection (156); a result
    /// the mapping does not know is an error of the caller.
    /// </summary>
    public class MonitoredConnectionStateTests
    {
        [Fact]
        public void LogOnResultsBecomeConnectionStates()
        {
            Assert.Equal(MonitoredConnectionState.OnlineNewConfig, MonitoredConnectionStateHelper.MapAuthenticationResultToMonitoredConnectionState(AuthenticationResult.LoginSuccess));
            Assert.Equal(MonitoredConnectionState.PasswordExpired, MonitoredConnectionStateHelper.MapAuthenticationResultToMonitoredConnectionState(AuthenticationResult.LDAPError));
            Assert.Throws<ArgumentOutOfRangeException>(() => MonitoredConnectionStateHelper.MapAuthenticationResultToMonitoredConnectionState(AuthenticationResult.Success));
        }
    }
}
