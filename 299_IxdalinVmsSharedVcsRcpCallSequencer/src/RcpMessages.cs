using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer
{
    /// <summary>The payload of an RCP+ message or reply as its receiver reads it.</summary>
    public interface IRcpInputStream
    {
        int available();
        int read(byte[] target, int offset, int count);
    }

    /// <summary>Called with each message of its kind a device sends: the message, its callback data, the header and
    /// the payload.</summary>
    public delegate void SequencerMessageCallback(ISequencerMessage message, object callbackData, IRcpHeader hdr, IRcpInputStream ris);

    /// <summary>A kind of message a device sends (by its op code) and who is told of it.</summary>
    public interface ISequencerMessage
    {
    }

    public interface ISequencerMessageFactory
    {
        /// <summary>The bytes a device's serial port in transparent data mode received.</summary>
        ISequencerMessage CreateReadTransparentDataMessage(SequencerMessageCallback callback);
    }

    /// <summary>Subscribes to the messages added at one device.</summary>
    public interface IRcpMessageManager
    {
        bool IsSubscribed { get; }
        void AddMessage(ISequencerMessage message);
        void Subscribe();
        void Unsubscribe();
    }

    public static class RcpHeaderExtensions
    {
        public static bool StatusIndicatesSuccess(this IRcpHeader header)
        {
            return header.Status == RcpStatusCodes.Success;
        }
    }

    internal class SequencerMessage : ISequencerMessage
    {
        public SequencerMessage(uint opCode, SequencerMessageCallback callback)
        {
            OpCode = opCode;
            Callback = callback;
        }

        public uint OpCode { get; }
        public SequencerMessageCallback Callback { get; }
    }

    public class SequencerMessageFactory : ISequencerMessageFactory
    {
        public ISequencerMessage CreateReadTransparentDataMessage(SequencerMessageCallback callback)
        {
            return new SequencerMessage(SequencerOpCodes.ConfTransparentData, callback);
        }
    }

    /// <summary>Hands the device's messages of the op codes added to their callbacks while subscribed.</summary>
    public class RcpMessageManager : IRcpMessageManager
    {
        private readonly RcpClient client;
        private readonly List<SequencerMessage> messages = new List<SequencerMessage>();
        private long subscription;

        public RcpMessageManager(string connectionUri)
        {
            client = new RcpClient(connectionUri);
        }

        public bool IsSubscribed { get { return subscription != 0; } }

        public void AddMessage(ISequencerMessage message)
        {
            messages.Add((SequencerMessage)message);
        }

        public void Subscribe()
        {
            subscription = client.subscribeMessageCallback(OnMessage, null, messages.Select(m => (OpCode)m.OpCode).ToArray());
        }

        public void Unsubscribe()
        {
            client.unsubscribeMessageCallback(subscription);
            subscription = 0;
        }

        private void OnMessage(object clientData, RcpHeader hdr, RcpInputStream payload)
        {
            var header = new MessageHeader((uint)hdr.opCode, hdr.status == (byte)RcpStatus.SUCCESS ? RcpStatusCodes.Success : RcpStatusCodes.Error, hdr.sessionId, hdr.number);
            foreach (var message in messages.Where(m => m.OpCode == header.OpCode))
                message.Callback(message, clientData, header, new InputStream(payload));
        }

        private class InputStream : IRcpInputStream
        {
            private readonly RcpInputStream stream;
            public InputStream(RcpInputStream stream) { this.stream = stream; }
            public int available() { return stream.available(); }
            public int read(byte[] target, int offset, int count) { return stream.read(target, offset, count); }
        }

        private class MessageHeader : IRcpHeader
        {
            public MessageHeader(uint opCode, RcpStatusCodes status, uint sessionId, ushort number)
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
}

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures
{
    /// <summary>Bytes for the keyboard on a decoder's serial port: the first count of data.</summary>
    public class VcsDecoderKeyboardMessage
    {
        public VcsDecoderKeyboardMessage(byte[] data, int count)
        {
            Data = data;
            Count = count;
        }

        public byte[] Data { get; }
        public int Count { get; }
    }
}
