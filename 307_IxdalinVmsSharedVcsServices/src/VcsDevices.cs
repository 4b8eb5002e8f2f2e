using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Shared.VcsServices
{
    /// <summary>The connection state of a VCS device (Ok and Connected are one state).</summary>
    public enum ConnectionState
    {
        Unknown,
        NotConnected,
        Connected,
        Ok = Connected,
        NotAuthorized,
        GeneralError
    }

    /// <summary>A VCS device reached over RCP+ and its connection state.</summary>
    public interface IVcsRcpDevice
    {
        ConnectionState ConnectionState { get; }
        event Action<ConnectionState> ConnectionChangedEvent;
    }

    /// <summary>Gives the one RCP+ device object of each configured VCS device.</summary>
    public interface IVcsDeviceFactory
    {
        IVcsRcpDevice GetDecoderDevice(Guid deviceId, string connectionString);
    }

    public class VcsDeviceFactory : IVcsDeviceFactory
    {
        private readonly Dictionary<Guid, VcsRcpDevice> devices = new Dictionary<Guid, VcsRcpDevice>();

        public IVcsRcpDevice GetDecoderDevice(Guid deviceId, string connectionString)
        {
            lock (devices)
            {
                if (!devices.TryGetValue(deviceId, out VcsRcpDevice device) || device.ConnectionString != connectionString)
                {
                    device = new VcsRcpDevice(connectionString);
                    devices[deviceId] = device;
                }
                return device;
            }
        }
    }

    /// <summary>A device whose state is found by asking it over RCP+: no answer is GeneralError, any answer Ok.
    /// Each change of the state is raised.</summary>
    public class VcsRcpDevice : IVcsRcpDevice
    {
        private const int ProbeTimeout = 3000;
        private ConnectionState state = ConnectionState.Unknown;

        public VcsRcpDevice(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        public event Action<ConnectionState> ConnectionChangedEvent;

        public ConnectionState ConnectionState
        {
            get
            {
                ConnectionState probed = Probe();
                bool changed;
                lock (this)
                {
                    changed = probed != state;
                    state = probed;
                }
                if (changed)
                {
                    ConnectionChangedEvent?.Invoke(probed);
                }
                return probed;
            }
        }

        private ConnectionState Probe()
        {
            byte status = (byte)RcpStatus.TIMEOUT;
            // Not disposed: the client's own timeout answer may come after the wait has ended.
            var replied = new ManualResetEvent(false);
            new RcpClient(ConnectionString).sendRequest(ProbeTimeout, (OpCode)SequencerOpCodes.ConfActiveConnectionList,
                (data, header, payload) => { status = header.status; replied.Set(); }, null);
            replied.WaitOne(ProbeTimeout);
            return status == (byte)RcpStatus.TIMEOUT ? ConnectionState.GeneralError : ConnectionState.Ok;
        }
    }
}
