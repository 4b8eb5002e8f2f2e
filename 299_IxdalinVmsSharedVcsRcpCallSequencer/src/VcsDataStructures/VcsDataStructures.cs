using System.Collections.Generic;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures
{
    /// <summary>A value an RCP+ reply fills from its payload.</summary>
    public interface IRcpInputStreamAssignable
    {
        void Assign(RcpInputStream payload);
    }

    /// <summary>The video coding a decoder is told to take from a source (VideoModeAudio: audio only).</summary>
    public enum VcsVideoOperationMode
    {
        Unknown = 0,
        Mpeg4SP = 1,
        Mpeg1 = 2,
        Htm = 3,
        H265Rc = 4,
        VideoModeAudio = 0xff
    }

    /// <summary>An audio volume (current or maximum) of a decoder's audio output line.</summary>
    public class VcsDecoderAudioVolume : IRcpInputStreamAssignable
    {
        public uint Volume { get; private set; }

        public void Assign(RcpInputStream payload)
        {
            Volume = payload.readULong();
        }
    }

    /// <summary>One session a device holds: its id and the local coder (decoder pane) it feeds.</summary>
    public class VcsActiveConnection
    {
        public VcsActiveConnection(uint sessionId, int localCoder)
        {
            SessionId = sessionId;
            LocalCoder = localCoder;
        }

        public uint SessionId { get; }
        public int LocalCoder { get; }
    }

    /// <summary>The sessions a device holds: per entry the session id (4 bytes) and the local coder (2 bytes).</summary>
    public class VcsActiveConnectionList : IRcpInputStreamAssignable
    {
        public List<VcsActiveConnection> Connections { get; } = new List<VcsActiveConnection>();

        public void Assign(RcpInputStream payload)
        {
            Connections.Clear();
            while (payload.available() >= 6)
            {
                uint sessionId = payload.readULong();
                Connections.Add(new VcsActiveConnection(sessionId, payload.readUShort()));
            }
        }
    }
}
