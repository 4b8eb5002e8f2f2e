// Stand-in for the configuration manager control of Vcs.VidosLite (Ixdalin.StoreManagerUI.ConfigControl and
// IConfigControl): the control that configures devices and recorders (VRM) and reports back to its host through
// the cc* events. It talks to the in-memory stand-in devices of Vcs.RcpPlus (StandInRcpDevices), found by the host of
// a connection string ([user:password@]host[:port]): connecting checks that the device is there and takes the
// password, names are written to the device, firmware and hardware versions are read from it, and the messages the
// recorder sends for the watched op codes come back as ccValueChanged. Events are raised on the thread pool, as
// replies from a device are.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Vcs.RcpPlus;
using Vcs.VidosLite.ConfigManager.LayoutManagement;
using Vcs.VidosLite.ConfigManager.RcppTools;
using Vcs.VidosLite.ConfigManager.Resources.Iscsi;

namespace Ixdalin.StoreManagerUI
{
    public enum ConnectionStatus
    {
        ConnectPending,
        ConnectSuccessful,
        ConnectFailure,
        NewConnected,
        Disconnected,
    }

    public enum ErrorType
    {
        None,
        Timeout,
        Authentication,
    }

    public delegate void ccRequireSaveEventHandler();
    public delegate void ccUnitNameChangedEventHandler(string device, string value);
    public delegate void ccConnectionStatusChangedEventHandler(ConnectionStatus status, ErrorType errorType, string message, string ip);
    public delegate void ccValueChangedEventHandler(string device, string id, object value);
    public delegate void ccSettingsReceivedEventHandler();
    public delegate void ccLongActivityChangedEventHandler(string name, bool active);

    public interface IConfigControl
    {
        event ccRequireSaveEventHandler ccRequireSave;
        event ccUnitNameChangedEventHandler ccUnitNameChanged;
        event ccConnectionStatusChangedEventHandler ccConnectionStatusChanged;
        event ccValueChangedEventHandler ccValueChanged;
        event ccSettingsReceivedEventHandler ccSettingsReceived;
        event ccLongActivityChangedEventHandler ccLongActivityChangedEvent;

        /// <summary>Device types whose name matches are not offered.</summary>
        string ExcludeFilter { get; set; }

        void ConnectVRM(string device);
        void DisonnectVRM();
        void SelectPool(int pool);
        string FirmwareVersion(string device);
        string HardwareVersion(string device);
        void SetUnitName(string device, string name);
        void SetCameraName(string device, ushort videoInputNumber, string name);
        void SetMonitorName(string device, ushort monitorNumber, string name);
        void Dispose(bool disposing);
    }

    public class ConfigControl : UserControl, IConfigControl
    {
        private const int RequestTimeout = 5000;

        // Where the stand-in keeps a device's values (RCP+ op codes of the stand-in devices).
        public const uint UnitNameOpCode = 0x00240431;
        public const uint CameraNameOpCode = 0x00191431;
        public const uint MonitorNameOpCode = 0x028A1431;
        public const uint FirmwareVersionOpCode = 0x002C0C30;
        public const uint HardwareVersionOpCode = 0x002E0C30;

        /// <summary>The recorder messages whose values the control reports (motion detection, configuration data,
        /// iSCSI control, tamper detection).</summary>
        public static readonly uint[] WatchedOpCodes = { 0x08000030, 0x008B0130, 0x0A650130, 0x09D30C30, 0x09F60C30, 0x09140C30, 0x0B100C30 };

        private readonly object sync = new object();
        private readonly Dictionary<string, string> unitNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string vrmConnection;
        private RcpClient vrmClient;
        private long vrmSubscription;

        public event ccRequireSaveEventHandler ccRequireSave;
        public event ccUnitNameChangedEventHandler ccUnitNameChanged;
        public event ccConnectionStatusChangedEventHandler ccConnectionStatusChanged;
        public event ccValueChangedEventHandler ccValueChanged;
        public event ccSettingsReceivedEventHandler ccSettingsReceived;
#pragma warning disable CS0067 // long activities (iSCSI set-ups) are run from the control's own pages, which the stand-in has not
        public event ccLongActivityChangedEventHandler ccLongActivityChangedEvent;
#pragma warning restore CS0067

        public ConfigControl(Control owner)
        {
            Owner = owner;
        }

        public Control Owner { get; }
        public GARTEVODeviceConfigDatabase Database { get; private set; }
        public string Language { get; private set; }
        public ColorSchemeEn ColorScheme { get; private set; }
        public string ExcludeFilter { get; set; }
        public int SelectedPool { get; private set; } = -1;

        public static Dictionary<ISCSIDeviceType, TypeInfo> SupportedIscsiTypesStatic
        {
            get { return new Dictionary<ISCSIDeviceType, TypeInfo>(IscsiTypeTable.Supported); }
        }

        /// <summary>Sets the control up with its device database, language and colours and hands it out.</summary>
        public static IConfigControl Create(ConfigControl control, GARTEVODeviceConfigDatabase database, string language, ColorSchemeEn colorScheme, object options)
        {
            if (control == null) throw new ArgumentNullException(nameof(control));
            if (database == null) throw new ArgumentNullException(nameof(database));
            control.Database = database;
            control.Language = language;
            control.ColorScheme = colorScheme;
            return control;
        }

        /// <summary>
        /// Connects to the recorder: ConnectPending, then ConnectSuccessful (followed by the settings) or
        /// ConnectFailure with Timeout when there is no such device and Authentication when the password is wrong.
        /// A connection to another recorder ends the earlier one.
        /// </summary>
        public void ConnectVRM(string device)
        {
            string ip = HostAndPort(device);
            lock (sync)
            {
                DropVrm();
                vrmConnection = device;
            }
            Raise(() => ccConnectionStatusChanged?.Invoke(ConnectionStatus.ConnectPending, ErrorType.None, string.Empty, ip));
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var target = StandInRcpDevices.Find(Host(device));
                ErrorType error = target == null ? ErrorType.Timeout
                    : !string.IsNullOrEmpty(target.Password) && target.Password != Password(device) ? ErrorType.Authentication
                    : ErrorType.None;
                lock (sync)
                {
                    if (vrmConnection != device)
                    {
                        return;
                    }
                    if (error != ErrorType.None)
                    {
                        vrmConnection = null;
                    }
                    else
                    {
                        vrmClient = new RcpClient(device);
                        vrmSubscription = vrmClient.subscribeMessageCallback(OnVrmMessage, device, WatchedOpCodes.Select(o => (OpCode)o).ToArray());
                    }
                }
                if (error != ErrorType.None)
                {
                    ccConnectionStatusChanged?.Invoke(ConnectionStatus.ConnectFailure, error, error == ErrorType.Timeout ? "No answer from " + ip : "Access denied by " + ip, ip);
                    return;
                }
                ccConnectionStatusChanged?.Invoke(ConnectionStatus.ConnectSuccessful, ErrorType.None, string.Empty, ip);
                ccSettingsReceived?.Invoke();
            });
        }

        public void DisonnectVRM()
        {
            string device;
            lock (sync)
            {
                device = vrmConnection;
                DropVrm();
            }
            if (device != null)
            {
                string ip = HostAndPort(device);
                Raise(() => ccConnectionStatusChanged?.Invoke(ConnectionStatus.Disconnected, ErrorType.None, string.Empty, ip));
            }
        }

        /// <summary>Shows the storage pool of the connected recorder; its settings arrive as ccSettingsReceived.</summary>
        public void SelectPool(int pool)
        {
            bool connected;
            lock (sync)
            {
                SelectedPool = pool;
                connected = vrmClient != null;
            }
            if (connected)
            {
                Raise(() => ccSettingsReceived?.Invoke());
            }
        }

        public string FirmwareVersion(string device)
        {
            return ReadString(device, FirmwareVersionOpCode, 0);
        }

        public string HardwareVersion(string device)
        {
            return ReadString(device, HardwareVersionOpCode, 0);
        }

        /// <summary>Writes the unit name to the device; a name other than the one known so far is reported as
        /// ccUnitNameChanged and as a change to save.</summary>
        public void SetUnitName(string device, string name)
        {
            if (!Write(device, UnitNameOpCode, 0, name))
            {
                return;
            }
            bool changed;
            lock (sync)
            {
                string known;
                changed = !unitNames.TryGetValue(Host(device), out known) || known != name;
                unitNames[Host(device)] = name;
            }
            if (changed)
            {
                Raise(() =>
                {
                    ccUnitNameChanged?.Invoke(device, name);
                    ccRequireSave?.Invoke();
                });
            }
        }

        public void SetCameraName(string device, ushort videoInputNumber, string name)
        {
            Write(device, CameraNameOpCode, videoInputNumber, name);
        }

        public void SetMonitorName(string device, ushort monitorNumber, string name)
        {
            Write(device, MonitorNameOpCode, monitorNumber, name);
        }

        /// <summary>Ends the recorder connection; with disposing also the control itself.</summary>
        public new void Dispose(bool disposing)
        {
            lock (sync)
            {
                DropVrm();
            }
            if (disposing)
            {
                Dispose();
            }
        }

        private void OnVrmMessage(object clientData, RcpHeader header, RcpInputStream payload)
        {
            var bytes = new byte[payload.available()];
            payload.read(bytes, 0, bytes.Length);
            var value = new RcpPlusValue((uint)header.opCode);
            value.SetPayload(header.number, bytes);
            ccValueChanged?.Invoke(HostAndPort((string)clientData), RcpPlusValue.GetId((uint)header.opCode, header.number), value);
        }

        private void DropVrm()
        {
            if (vrmClient != null && vrmSubscription != 0)
            {
                vrmClient.unsubscribeMessageCallback(vrmSubscription);
            }
            vrmClient = null;
            vrmSubscription = 0;
            vrmConnection = null;
        }

        private static bool Write(string device, uint opCode, ushort number, string text)
        {
            var done = new ManualResetEvent(false);
            bool ok = false;
            new RcpClient(device, 0, number).sendRequest(RequestTimeout, (OpCode)opCode, new RcpWString(text ?? string.Empty),
                (data, header, payload) => { ok = header.status == (byte)RcpStatus.SUCCESS; done.Set(); }, null);
            return done.WaitOne(RequestTimeout) && ok;
        }

        /// <summary>The string value of the device, or an empty string when it has none or does not answer.</summary>
        private static string ReadString(string device, uint opCode, ushort number)
        {
            var done = new ManualResetEvent(false);
            string text = string.Empty;
            new RcpClient(device, 0, number).sendRequest(RequestTimeout, (OpCode)opCode,
                (data, header, payload) =>
                {
                    if (header.status == (byte)RcpStatus.SUCCESS)
                    {
                        text = payload.readString();
                    }
                    done.Set();
                }, null);
            done.WaitOne(RequestTimeout);
            return text;
        }

        private static void Raise(Action action)
        {
            ThreadPool.QueueUserWorkItem(_ => action());
        }

        private static string WithoutScheme(string device)
        {
            string rest = device ?? string.Empty;
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) rest = rest.Substring(scheme + 3);
            int at = rest.LastIndexOf('@');
            return at >= 0 ? rest.Substring(at + 1) : rest;
        }

        private static string HostAndPort(string device)
        {
            string rest = WithoutScheme(device);
            int slash = rest.IndexOf('/');
            return slash >= 0 ? rest.Substring(0, slash) : rest;
        }

        private static string Host(string device)
        {
            string rest = HostAndPort(device);
            int colon = rest.IndexOf(':');
            return colon >= 0 ? rest.Substring(0, colon) : rest;
        }

        private static string Password(string device)
        {
            string rest = device ?? string.Empty;
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) rest = rest.Substring(scheme + 3);
            int at = rest.LastIndexOf('@');
            if (at < 0) return string.Empty;
            string userInfo = rest.Substring(0, at);
            int colon = userInfo.IndexOf(':');
            return colon >= 0 ? userInfo.Substring(colon + 1) : string.Empty;
        }
    }
}
