// Stand-in for Vcs.RcpPlus, the RCP+ client library. An RcpClient talks to a stand-in device of StandInRcpDevices
// (found by the host of its connection string): a request with a payload stores it as the device's value for
// (op code, number) and succeeds with a new session id in the header, answering what SetAnswer gave for the op code, if anything; a request without payload answers the stored value, or fails with
// RcpStatus.ERROR when nothing was written; an unknown host answers RcpStatus.TIMEOUT. Callbacks run on the
// thread pool as replies from a device do. A write of the service password (0x028B1031, number 3) sets the device's password. NetworkScanner.setIpAddress moves the device with the MAC address to the new host. Numbers are big-endian, strings UTF-16BE with a 0 terminator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Vcs.RcpPlus
{
    public enum OpCode : uint
    {
    }

    /// <summary>Command codes of the recording manager's configuration commands (cast to OpCode).</summary>
    /// <summary>The RCP+ password levels a client authenticates with.</summary>
    public enum PasswordLevel : ushort
    {
        live = 1,
        user = 2,
        service = 3,
    }

    public enum CommandCode : uint
    {
        CONFIG_VRM_LUN_FORMAT_STRT = 0x0C000D01,
        CONFIG_VRM_LUN_FORMAT_STAT = 0x0C000D02,
        CONFIG_VRM_LUN_FORMAT_IND = 0x0C000D03,
    }

    public static class RcpOpCodes
    {
        public const OpCode OPC_BLOCK_DEVICE_INFO = (OpCode)0x0AE10C30;
    }

    public enum RcpStatus : byte
    {
        SUCCESS = 0,
        ERROR = 1,
        TIMEOUT = 2,
    }

    public enum RcpAction : byte
    {
        REQUEST = 0,
        REPLY = 1,
        MESSAGE = 2,
        DONE = 3,
    }

    public class RcpHeader
    {
        public OpCode opCode;
        public byte status;
        public byte action;
        public ushort number;
        /// <summary>The session a successful write opened on the device.</summary>
        public uint sessionId;
    }

    public delegate void RcpCallback(object clientData, RcpHeader hdr, RcpInputStream payload);

    public class RcpOutputStream
    {
        private readonly MemoryStream buffer = new MemoryStream();

        public void writeOctet(byte value) { buffer.WriteByte(value); }
        public void writeFlag(bool value) { buffer.WriteByte(value ? (byte)1 : (byte)0); }
        public void writeUShort(ushort value) { write(new[] { (byte)(value >> 8), (byte)value }, 0, 2); }
        public void writeULong(uint value) { write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4); }

        public void writeString(string value)
        {
            byte[] bytes = Encoding.BigEndianUnicode.GetBytes(value ?? string.Empty);
            write(bytes, 0, bytes.Length);
            writeUShort(0);
        }

        public void write(byte[] data, int offset, int count) { buffer.Write(data, offset, count); }

        public byte[] ToArray() { return buffer.ToArray(); }
    }

    /// <summary>A payload holding one string.</summary>
    public class RcpWString : RcpOutputStream
    {
        public RcpWString(string value) { writeString(value); }
    }

    /// <summary>A payload holding one flag.</summary>
    public class RcpFlag : RcpOutputStream
    {
        public RcpFlag(bool value) { writeFlag(value); }
    }

    public class RcpInputStream
    {
        private readonly byte[] data;
        private int position;

        public RcpInputStream(byte[] data) { this.data = data ?? new byte[0]; }

        public int available() { return data.Length - position; }

        public byte readOctet()
        {
            if (available() < 1) throw new EndOfStreamException();
            return data[position++];
        }

        public ushort readUShort() { return (ushort)((readOctet() << 8) | readOctet()); }
        public uint readULong() { return ((uint)readUShort() << 16) | readUShort(); }

        public string readString()
        {
            var bytes = new List<byte>();
            while (available() >= 2)
            {
                byte high = readOctet(), low = readOctet();
                if (high == 0 && low == 0) break;
                bytes.Add(high);
                bytes.Add(low);
            }
            return Encoding.BigEndianUnicode.GetString(bytes.ToArray());
        }

        public int read(byte[] target, int offset, int count)
        {
            int n = Math.Min(count, available());
            Array.Copy(data, position, target, offset, n);
            position += n;
            return n;
        }
    }

    /// <summary>A device that answers RCP+ requests: its password and the values written to it.</summary>
    public class StandInRcpDevice
    {
        private readonly Dictionary<Tuple<OpCode, ushort>, byte[]> values = new Dictionary<Tuple<OpCode, ushort>, byte[]>();
        private readonly Dictionary<OpCode, byte[]> answers = new Dictionary<OpCode, byte[]>();
        private readonly Dictionary<long, Tuple<RcpCallback, object, OpCode[]>> subscribers = new Dictionary<long, Tuple<RcpCallback, object, OpCode[]>>();
        private long nextSubscriberId;
        private uint lastSessionId;

        public string Password { get; set; } = string.Empty;

        /// <summary>The device's MAC address, by which the network scanner reaches it.</summary>
        public byte[] MacAddress { get; set; }

        public void SetValue(OpCode opCode, ushort number, byte[] value)
        {
            lock (values) values[Tuple.Create(opCode, number)] = value;
        }

        /// <summary>Sets what the device answers to requests of the op code that carry a payload.</summary>
        public void SetAnswer(OpCode opCode, byte[] answer)
        {
            lock (values) answers[opCode] = answer;
        }

        internal uint NextSessionId()
        {
            lock (values) return ++lastSessionId;
        }

        internal byte[] GetAnswer(OpCode opCode)
        {
            byte[] answer;
            lock (values) return answers.TryGetValue(opCode, out answer) ? answer : null;
        }

        public byte[] GetValue(OpCode opCode, ushort number)
        {
            byte[] value;
            lock (values) return values.TryGetValue(Tuple.Create(opCode, number), out value) ? value : null;
        }

        /// <summary>Sends a message to the clients subscribed to its op code.</summary>
        public void SendMessage(OpCode opCode, byte[] payload)
        {
            List<Tuple<RcpCallback, object, OpCode[]>> targets;
            lock (subscribers) targets = subscribers.Values.Where(s => s.Item3.Contains(opCode)).ToList();
            foreach (var target in targets)
                target.Item1(target.Item2, new RcpHeader { opCode = opCode, action = (byte)RcpAction.MESSAGE }, new RcpInputStream(payload));
        }

        internal long Subscribe(RcpCallback callback, object clientData, OpCode[] opCodes)
        {
            lock (subscribers)
            {
                long id = ++nextSubscriberId;
                subscribers[id] = Tuple.Create(callback, clientData, opCodes);
                return id;
            }
        }

        internal void Unsubscribe(long id)
        {
            lock (subscribers) subscribers.Remove(id);
        }
    }

    /// <summary>The stand-in devices, by host.</summary>
    public static class StandInRcpDevices
    {
        private static readonly Dictionary<string, StandInRcpDevice> devices = new Dictionary<string, StandInRcpDevice>(StringComparer.OrdinalIgnoreCase);

        public static StandInRcpDevice Add(string host)
        {
            var device = new StandInRcpDevice();
            lock (devices) devices[host] = device;
            return device;
        }

        public static StandInRcpDevice Find(string host)
        {
            StandInRcpDevice device;
            lock (devices) return host != null && devices.TryGetValue(host, out device) ? device : null;
        }

        public static void Clear()
        {
            lock (devices) devices.Clear();
        }

        /// <summary>Moves the device with the MAC address to the new host; false when there is none.</summary>
        internal static bool Readdress(byte[] macAddress, string host)
        {
            lock (devices)
            {
                var entry = devices.FirstOrDefault(d => d.Value.MacAddress != null && d.Value.MacAddress.SequenceEqual(macAddress));
                if (entry.Value == null) return false;
                devices.Remove(entry.Key);
                devices[host] = entry.Value;
                return true;
            }
        }
    }

    /// <summary>The network scanner: sets a device's IP address by its MAC address (the scanner's broadcast);
    /// the stand-in device answers under the new address afterwards.</summary>
    public static class NetworkScanner
    {
        public static bool setIpAddress(byte[] macAddress, System.Net.IPAddress ipAddress, System.Net.IPAddress subnetMask, System.Net.IPAddress gateway)
        {
            return StandInRcpDevices.Readdress(macAddress, ipAddress.ToString());
        }
    }

    public class RcpClient
    {
        // Writing the service level's password (op code 0x028B1031, number 3) changes the device's password.
        private const OpCode SetPasswordOpCode = (OpCode)0x028B1031;

        private readonly string host;
        private readonly string password;
        private readonly ushort number;

        public RcpClient(string connectionString) : this(connectionString, 0u, 0)
        {
        }

        /// <summary>connectionString: [scheme://][user:password@]host[:port][/...]; number: the line or channel the
        /// requests address.</summary>
        public RcpClient(string connectionString, uint line, ushort number)
        {
            this.number = number;
            string rest = connectionString ?? string.Empty;
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) rest = rest.Substring(scheme + 3);
            int at = rest.LastIndexOf('@');
            if (at >= 0)
            {
                string userInfo = rest.Substring(0, at);
                int colon = userInfo.IndexOf(':');
                password = colon >= 0 ? userInfo.Substring(colon + 1) : string.Empty;
                rest = rest.Substring(at + 1);
            }
            int end = rest.IndexOfAny(new[] { '/', ':' });
            host = end >= 0 ? rest.Substring(0, end) : rest;
        }

        public void sendRequest(int timeout, OpCode opCode, RcpOutputStream payload)
        {
            sendRequest(timeout, opCode, payload, null, null);
        }

        public void sendRequest(int timeout, OpCode opCode, RcpCallback callback, object clientData)
        {
            sendRequest(timeout, opCode, null, callback, clientData);
        }

        public void sendRequest(int timeout, OpCode opCode, RcpOutputStream payload, RcpCallback callback, object clientData)
        {
            var header = new RcpHeader { opCode = opCode, number = number, action = (byte)RcpAction.DONE };
            byte[] answer = null;
            var device = StandInRcpDevices.Find(host);
            byte[] request = payload == null ? new byte[0] : payload.ToArray();
            if (device == null)
            {
                header.status = (byte)RcpStatus.TIMEOUT;
            }
            else if (!string.IsNullOrEmpty(device.Password) && password != device.Password)
            {
                header.status = (byte)RcpStatus.ERROR;
            }
            else if (request.Length > 0)
            {
                device.SetValue(opCode, number, request);
                if (opCode == SetPasswordOpCode && number == (ushort)PasswordLevel.service)
                    device.Password = new RcpInputStream(request).readString();
                answer = device.GetAnswer(opCode);
                header.status = (byte)RcpStatus.SUCCESS;
                header.sessionId = device.NextSessionId();
            }
            else
            {
                answer = device.GetValue(opCode, number);
                header.status = answer == null ? (byte)RcpStatus.ERROR : (byte)RcpStatus.SUCCESS;
            }
            if (callback != null)
                ThreadPool.QueueUserWorkItem(_ => callback(clientData, header, new RcpInputStream(answer)));
        }

        /// <summary>Subscribes to the device's messages of the given op codes; returns the subscription id, or 0
        /// when the device is unknown.</summary>
        public long subscribeMessageCallback(RcpCallback callback, object clientData, OpCode[] opCodes)
        {
            var device = StandInRcpDevices.Find(host);
            return device == null ? 0 : device.Subscribe(callback, clientData, opCodes);
        }

        public void unsubscribeMessageCallback(long subscriberId)
        {
            StandInRcpDevices.Find(host)?.Unsubscribe(subscriberId);
        }
    }
}
