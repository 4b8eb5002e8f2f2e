/*
 * Runs RCP+ calls against a device. RcpCallFactory builds SequencerCall objects, each with an op
 * code, a line or channel number and a payload. A SequencerSession collects them, and Execute
 * sends them one by one on a pool thread, where each call opens its own RcpClient from the
 * session's connection string. Read calls carry a response factory and a callback, which Send
 * fills from the reply payload. Every call raises ResponseReceived, and the session ends with
 * ExecutionFinished, which lists the calls that succeeded and those that failed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.EventArguments;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer
{
    /// <summary>The RCP+ op codes of the calls the sequencer sends.</summary>
    public static class SequencerOpCodes
    {
        public const uint ConfConnectTo = 0x0243;
        public const uint ConfConnectUrl = 0x0b1c;
        public const uint ConfDisconnect = 0xff0d;
        public const uint ConfActiveConnectionList = 0xff13;
        public const uint ConfAudioOutputLevel = 0x0114;
        public const uint ConfAudioOutputMax = 0x0b00;
        public const uint ConfDecoderLayout = 0x0a8b;
        public const uint ConfOsdAccess = 0x0a22;
        public const uint ConfRemotePassword = 0x0038;
        // The serial port calls' op codes are the RCP+ stand-in's own numbers: no file gives them.
        public const uint ConfSerialPortAppVal = 0x0b0e;
        public const uint ConfTransparentData = 0x0b0f;
    }

    /// <summary>Opens sessions that send their calls to a device over RCP+.</summary>
    public class CallSequencerManager : ICallSequencerManager
    {
        public IRcpCallFactory RcpCallFactory { get; } = new RcpCallFactory();

        public ISequencerSession CreateSession(string protocol, string ipAddress, string userName, string password)
        {
            string scheme = string.IsNullOrEmpty(protocol) ? "rcpp" : protocol;
            return new SequencerSession($"{scheme}://{userName}:{password}@{ipAddress}");
        }

        /// <summary>A session to the device of the connection string ([scheme://][user:password@]host).</summary>
        public ISequencerSession CreateSession(string connectionUri)
        {
            return new SequencerSession(connectionUri);
        }

        public IRcpMessageManager CreateCallbackMessageManager(string connectionUri)
        {
            return new RcpMessageManager(connectionUri);
        }

        public ISequencerMessageFactory SequencerMessageFactory { get; } = new SequencerMessageFactory();
    }

    /// <summary>One RCP+ request: op code, number (line, channel), payload, the session it addresses and the value
    /// its reply fills.</summary>
    public class SequencerCall : ISequencerCall
    {
        /// <summary>
        /// The payload stays null for read calls built by RcpCallFactory.Read. userData is kept in
        /// CallParameters and is handed back both in ResponseReceived and in the callback.
        /// </summary>
        internal SequencerCall(uint opCode, ushort number, RcpOutputStream payload, object userData)
        {
            OpCode = opCode;
            Number = number;
            Payload = payload;
            CallParameters.UserData = userData;
        }

        public uint OpCode { get; }
        public ushort Number { get; }
        public RcpOutputStream Payload { get; }
        public uint SessionId { get; internal set; }
        /// <summary>
        /// Set only for read calls: CreateResponse builds the object that the reply payload is
        /// assigned to, and Callback receives that object.
        /// </summary>
        internal Func<IRcpInputStreamAssignable> CreateResponse { get; set; }
        internal RcpResponseCallback Callback { get; set; }
        public CallParameters CallParameters { get; } = new CallParameters();
        public event EventHandler<ResponseReceivedArg> ResponseReceived;

        /// <summary>Sends the request (up to MaxTries times until it succeeds) and hands the reply on; true on success.</summary>
        internal bool Send(string connectionString)
        {
            RcpHeader reply = null;
            RcpInputStream payload = null;
            // At least one try is made even when MaxTries is zero or negative. For example,
            // MaxTries 3 sends up to three requests and stops at the first success.
            int tries = Math.Max(1, CallParameters.MaxTries);
            for (int i = 0; i < tries; i++)
            {
                // Each try opens a new RcpClient and waits on its own event, and the reply lambda
                // stores reply and payload before it signals.
                using (var replied = new ManualResetEvent(false))
                {
                    new RcpClient(connectionString, 0, Number).sendRequest(CallParameters.Timeout, (OpCode)OpCode, Payload,
                        (data, hdr, stream) => { reply = hdr; payload = stream; replied.Set(); }, null);
                    // If no reply comes within Timeout, a TIMEOUT header is built locally, so the
                    // missing reply counts as a timeout and the next try starts.
                    if (!replied.WaitOne(CallParameters.Timeout))
                    {
                        reply = new RcpHeader { opCode = (OpCode)OpCode, number = Number, status = (byte)RcpStatus.TIMEOUT };
                    }
                }
                if (reply.status == (byte)RcpStatus.SUCCESS)
                {
                    break;
                }
            }

            // The status is reduced to Success, Timeout or Error. The call's own SessionId, set by
            // CreateSetDisconnect, takes precedence over the one in the reply.
            var header = new Header(OpCode, ToStatus(reply.status), SessionId != 0 ? SessionId : reply.sessionId, Number);
            IRcpInputStreamAssignable response = null;
            Exception receivedException = null;
            // The response object is built only for read calls and only on success. An exception
            // while building or assigning it is not thrown; it is passed to the callback and makes
            // Send return false.
            if (CreateResponse != null && header.Status == RcpStatusCodes.Success)
            {
                try
                {
                    response = CreateResponse();
                    response.Assign(payload);
                }
                catch (Exception e)
                {
                    receivedException = e;
                }
            }
            // ResponseReceived fires before the callback, and both run on the thread that sends,
            // which is the session's pool thread.
            ResponseReceived?.Invoke(this, new ResponseReceivedArg(header, CallParameters.UserData));
            Callback?.Invoke(response, CallParameters.UserData, header, header.Status, receivedException);
            return header.Status == RcpStatusCodes.Success && receivedException == null;
        }

        private static RcpStatusCodes ToStatus(byte status)
        {
            // Every status other than SUCCESS and TIMEOUT maps to Error.
            switch ((RcpStatus)status)
            {
                case RcpStatus.SUCCESS:
                    return RcpStatusCodes.Success;
                case RcpStatus.TIMEOUT:
                    return RcpStatusCodes.Timeout;
                default:
                    return RcpStatusCodes.Error;
            }
        }

        private class Header : IRcpHeader
        {
            public Header(uint opCode, RcpStatusCodes status, uint sessionId, ushort number)
            {
                OpCode = opCode;
                Status = status;
                SessionId = sessionId;
                Number = number;
            }

            public uint OpCode { get; }
            public RcpStatusCodes Status { get; }
            public uint SessionId { get; }
            public ushort Number { get; }
        }
    }

    /// <summary>Sends its calls to one device in the order they were added, on a pool thread. A failing call that
    /// does not ignore errors fails the session; after a failing blocking call the rest is not sent.</summary>
    public class SequencerSession : ISequencerSession
    {
        private readonly string connectionString;
        /// <summary>
        /// Each entry pairs a call with its blocking flag. Every access locks the list, because Add
        /// may run while another thread executes the session.
        /// </summary>
        private readonly List<Tuple<SequencerCall, bool>> calls = new List<Tuple<SequencerCall, bool>>();

        public SequencerSession(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public int TotalCallAmount
        {
            get { lock (calls) return calls.Count; }
        }

        public event EventHandler<SessionExecutionResultArg> ExecutionFinished;

        public void Add(ISequencerCall call)
        {
            // A call added without the flag is non-blocking: its failure marks the session failed,
            // but later calls are still sent.
            Add(call, false);
        }

        public void Add(ISequencerCall call, bool blocking)
        {
            // The cast means only SequencerCall instances can be added; any other ISequencerCall
            // implementation throws InvalidCastException here.
            lock (calls) calls.Add(Tuple.Create((SequencerCall)call, blocking));
        }

        public void Execute(object userData)
        {
            // Returns at once; the result arrives only through ExecutionFinished, which is raised
            // on the pool thread.
            ThreadPool.QueueUserWorkItem(_ => Run(userData));
        }

        private void Run(object userData)
        {
            List<Tuple<SequencerCall, bool>> toSend;
            // Works on a snapshot of the list, so calls added during execution wait for the next
            // Execute. The list is never cleared, so calling Execute twice sends the same calls
            // twice, possibly in parallel.
            lock (calls) toSend = new List<Tuple<SequencerCall, bool>>(calls);
            var succeeded = new List<ISequencerCall>();
            var failed = new List<ISequencerCall>();
            var result = SessionResult.SessionSucceeded;
            foreach (var entry in toSend)
            {
                SequencerCall call = entry.Item1;
                if (call.Send(connectionString))
                {
                    succeeded.Add(call);
                    continue;
                }
                failed.Add(call);
                // A call with IgnoreError still lands in the failed list but leaves the result as
                // succeeded. For example, a failing blocking call with IgnoreError does not stop
                // the loop.
                if (!call.CallParameters.IgnoreError)
                {
                    result = SessionResult.SessionFailed;
                    // The loop stops only when the failing call was added as blocking, and the
                    // calls after it then appear in neither list.
                    if (entry.Item2)
                    {
                        break;
                    }
                }
            }
            ExecutionFinished?.Invoke(this, new SessionExecutionResultArg(result, userData, succeeded, failed));
        }
    }

    /// <summary>Builds the calls with their RCP+ payloads (numbers big-endian, strings as RCP+ strings).</summary>
    public class RcpCallFactory : IRcpCallFactory
    {
        /// <summary>Allows disconnecting the RCP+ clients (around a password change, after which open clients would
        /// hold the old password).</summary>
        public void EnableDisconnectOfRcpClients(bool enable)
        {
        }

        /// <summary>Each call opens its own client (<see cref="SequencerCall"/>), so no client stays connected.</summary>
        public void DisconnectAllRcpClients()
        {
        }

        /// <summary>
        /// The level is the whole payload and also serves as userData, so ResponseReceived hands
        /// back the level that was set.
        /// </summary>
        public ISequencerCall CreateSetConfAudioOutputLevel(ushort line, uint level)
        {
            var payload = new RcpOutputStream();
            payload.writeULong(level);
            return new SequencerCall(SequencerOpCodes.ConfAudioOutputLevel, line, payload, level);
        }

        public ISequencerCall CreateGetConfAudioOutputLevel(ushort line, RcpResponseCallback callback, object userData)
        {
            // Both the level and the maximum are read into a VcsDecoderAudioVolume built fresh for
            // each reply.
            return Read(SequencerOpCodes.ConfAudioOutputLevel, line, () => new VcsDecoderAudioVolume(), callback, userData);
        }

        public ISequencerCall CreateGetConfAudioOutputMax(ushort line, RcpResponseCallback callback, object userData)
        {
            return Read(SequencerOpCodes.ConfAudioOutputMax, line, () => new VcsDecoderAudioVolume(), callback, userData);
        }

        public ISequencerCall CreateSetConfDecoderLayout(ushort channel, int layout, object userData)
        {
            var payload = new RcpOutputStream();
            // The int layout is cast to uint, so a negative value is sent as its two's complement;
            // for example, -1 goes out as 0xFFFFFFFF.
            payload.writeULong((uint)layout);
            return new SequencerCall(SequencerOpCodes.ConfDecoderLayout, channel, payload, userData);
        }

        public ISequencerCall CreateSetConfOsdAccess(ushort line, string text, byte xPosition, byte yPosition)
        {
            var payload = new RcpOutputStream();
            payload.writeOctet(xPosition);
            payload.writeOctet(yPosition);
            payload.writeString(text);
            return new SequencerCall(SequencerOpCodes.ConfOsdAccess, line, payload, null);
        }

        public ISequencerCall CreateSetConnectTo(byte tile, IPAddress address, int port, byte input, byte channel, byte stream, VcsVideoOperationMode mode, bool video, object userData, bool anyStream)
        {
            var payload = new RcpOutputStream();
            payload.writeOctet(tile);
            // The address bytes are written raw, four for IPv4 and sixteen for IPv6, so the
            // payload length depends on the address family. The port is cast to ushort, so values
            // above 65535 wrap.
            byte[] ip = address.GetAddressBytes();
            payload.write(ip, 0, ip.Length);
            payload.writeUShort((ushort)port);
            payload.writeOctet(input);
            payload.writeOctet(channel);
            payload.writeOctet(stream);
            payload.writeOctet((byte)mode);
            payload.writeFlag(video);
            payload.writeFlag(anyStream);
            // The channel byte appears both in the payload and as the call number, while tile,
            // input and stream appear only in the payload.
            return new SequencerCall(SequencerOpCodes.ConfConnectTo, channel, payload, userData);
        }

        public ISequencerCall CreateSetConnectUrl(string urlWithArguments, object userData)
        {
            // RcpWString is passed as the payload itself, so the URL forms the whole body of the
            // request, sent on number 0.
            return new SequencerCall(SequencerOpCodes.ConfConnectUrl, 0, new RcpWString(urlWithArguments), userData);
        }

        public ISequencerCall CreateSetDisconnect(uint sessionId, object userData)
        {
            var payload = new RcpOutputStream();
            payload.writeULong(sessionId);
            // Setting SessionId makes the header reported for this call carry the session being
            // closed, rather than the one in the reply.
            return new SequencerCall(SequencerOpCodes.ConfDisconnect, 0, payload, userData) { SessionId = sessionId };
        }

        public ISequencerCall CreateSetRemotePassword(byte userLevel, string password, object userData)
        {
            var payload = new RcpOutputStream();
            payload.writeOctet(userLevel);
            payload.writeString(password);
            return new SequencerCall(SequencerOpCodes.ConfRemotePassword, 0, payload, userData);
        }

        public ISequencerCall CreateGetConfActiveConnectionList(RcpResponseCallback callback, object userData)
        {
            return Read(SequencerOpCodes.ConfActiveConnectionList, 0, () => new VcsActiveConnectionList(), callback, userData);
        }

        /// <summary>Sets which application uses a serial port of the device (255: transparent data).</summary>
        public ISequencerCall CreateSetSerialPortAppVal(ushort port, byte application)
        {
            var payload = new RcpOutputStream();
            // The port goes in the call number, and the application byte is the only payload byte.
            payload.writeOctet(application);
            return new SequencerCall(SequencerOpCodes.ConfSerialPortAppVal, port, payload, null);
        }

        /// <summary>Writes bytes to a serial port of the device that is in transparent data mode.</summary>
        public ISequencerCall CreateSetTransparentData(ushort port, VcsDecoderKeyboardMessage message)
        {
            var payload = new RcpOutputStream();
            // Only the first message.Count bytes of message.Data are sent.
            payload.write(message.Data, 0, message.Count);
            return new SequencerCall(SequencerOpCodes.ConfTransparentData, port, payload, null);
        }

        private static ISequencerCall Read(uint opCode, ushort number, Func<IRcpInputStreamAssignable> createResponse, RcpResponseCallback callback, object userData)
        {
            // Read calls carry no payload. CreateResponse and Callback are set through the
            // internal setters, which is why Send assigns the reply only for these calls.
            return new SequencerCall(opCode, number, null, userData) { CreateResponse = createResponse, Callback = callback };
        }
    }
}
