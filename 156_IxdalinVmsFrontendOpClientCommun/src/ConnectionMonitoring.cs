// Types of the missing assembly Ixdalin.Vms.Frontend.Shared.ConnectionMonitoring (used by 156 and 159), kept here
// until that assembly gets a part of its own. Members are the ones 156 and 159 use.
using System;

namespace Ixdalin.Vms.Frontend.Shared.ConnectionMonitoring
{
    /// <summary>
    /// State of one monitored connection to a server. The operator client's server proxy ranks
    /// Connected, ReadOnly, Connecting, NotConnected, ConnectionAttemptFailed, AuthenticationFailed,
    /// VersionMisMatch, NoService, DeactivatedConnection, NeedsUpsell from healthy to most severe;
    /// the other members report a log-on result (see MonitoredConnectionStateHelper).
    /// </summary>
    public enum MonitoredConnectionState
    {
        NotConnected = 0,
        Connecting,
        Connected,
        ReadOnly,
        ConnectionAttemptFailed,
        AuthenticationFailed,
        VersionMisMatch,
        NoService,
        DeactivatedConnection,
        NeedsUpsell,
        OnlineNewConfig,
        Error,
        BadPassword,
        InvalidCredentials,
        UnknownClockOffset,
        MultiUserOp,
        DatabaseMigration,
        InvalidHardware,
        UserInvalidated,
        PasswordExpired,
    }

    /// <summary>
    /// Which connections of a server an aggregated state is asked for.
    /// </summary>
    public enum ConnectionType
    {
        AllConnections = 0,
        DataConnection,
    }

    /// <summary>
    /// A connection to a server whose state is watched: it raises ConnectionStateChanged whenever
    /// ConnectionState changes.
    /// </summary>
    public interface IMonitoredConnection
    {
        event EventHandler ConnectionStateChanged;

        string DebugName { get; }

        ConnectionType ConnectionType { get; }

        MonitoredConnectionState ConnectionState { get; }

        void Connect();
    }
}
