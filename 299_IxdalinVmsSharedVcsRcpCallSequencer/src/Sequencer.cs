using System;
using System.Collections.Generic;
using System.Net;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.EventArguments;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer
{
    public enum RcpStatusCodes
    {
        Success,
        Error,
        Timeout
    }

    /// <summary>The header of an RCP+ reply: its status and the session it opened or addressed.</summary>
    public interface IRcpHeader
    {
        uint OpCode { get; }
        RcpStatusCodes Status { get; }
        uint SessionId { get; }
        ushort Number { get; }
    }

    /// <summary>Called with the reply of a call that reads a value: the value (filled from the payload when the
    /// call succeeded), the call's user data, the header, the status and an exception the reply raised.</summary>
    public delegate void RcpResponseCallback(IRcpInputStreamAssignable response, object userData, IRcpHeader header, RcpStatusCodes status, Exception receivedException);

    /// <summary>How a call of a session runs: its user data, how often it is tried and whether its failure fails
    /// the session.</summary>
    public class CallParameters
    {
        public object UserData { get; set; }
        public int MaxTries { get; set; } = 1;
        public bool IgnoreError { get; set; }
        /// <summary>A call that is not fatal has its error ignored (IgnoreError under the name the callers set).</summary>
        public bool IsFatal { get { return !IgnoreError; } set { IgnoreError = !value; } }
        public int Timeout { get; set; } = 5000;
    }

    /// <summary>One RCP+ request of a session.</summary>
    public interface ISequencerCall
    {
        CallParameters CallParameters { get; }
        event EventHandler<ResponseReceivedArg> ResponseReceived;
    }

    public enum SessionResult
    {
        SessionSucceeded,
        SessionFailed,
        SessionClosed
    }

    /// <summary>The calls sent to one device in order; Execute runs them in the background and raises
    /// ExecutionFinished with the result.</summary>
    public interface ISequencerSession
    {
        int TotalCallAmount { get; }
        void Add(ISequencerCall call);
        void Add(ISequencerCall call, bool blocking);
        void Execute(object userData);
        event EventHandler<SessionExecutionResultArg> ExecutionFinished;
    }

    /// <summary>Creates the calls the sequencer sends.</summary>
    public interface IRcpCallFactory
    {
        ISequencerCall CreateSetConfAudioOutputLevel(ushort line, uint level);
        ISequencerCall CreateGetConfAudioOutputLevel(ushort line, RcpResponseCallback callback, object userData);
        ISequencerCall CreateGetConfAudioOutputMax(ushort line, RcpResponseCallback callback, object userData);
        ISequencerCall CreateSetConfDecoderLayout(ushort channel, int layout, object userData);
        ISequencerCall CreateSetConfOsdAccess(ushort line, string text, byte xPosition, byte yPosition);
        ISequencerCall CreateSetConnectTo(byte tile, IPAddress address, int port, byte input, byte channel, byte stream, VcsVideoOperationMode mode, bool video, object userData, bool anyStream);
        ISequencerCall CreateSetConnectUrl(string urlWithArguments, object userData);
        ISequencerCall CreateSetDisconnect(uint sessionId, object userData);
        ISequencerCall CreateSetRemotePassword(byte userLevel, string password, object userData);
        ISequencerCall CreateGetConfActiveConnectionList(RcpResponseCallback callback, object userData);
        ISequencerCall CreateSetSerialPortAppVal(ushort port, byte application);
        ISequencerCall CreateSetTransparentData(ushort port, VcsDecoderKeyboardMessage message);
        void EnableDisconnectOfRcpClients(bool enable);
        void DisconnectAllRcpClients();
    }

    /// <summary>Opens sessions to devices and gives the factory of their calls.</summary>
    public interface ICallSequencerManager
    {
        IRcpCallFactory RcpCallFactory { get; }
        ISequencerSession CreateSession(string protocol, string ipAddress, string userName, string password);
        ISequencerSession CreateSession(string connectionUri);
        IRcpMessageManager CreateCallbackMessageManager(string connectionUri);
        ISequencerMessageFactory SequencerMessageFactory { get; }
    }
}

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.EventArguments
{
    public class ResponseReceivedArg : EventArgs
    {
        public ResponseReceivedArg(IRcpHeader header, object userData)
        {
            Header = header;
            UserData = userData;
        }

        public IRcpHeader Header { get; }
        public object UserData { get; }
    }

    public class SessionExecutionResultArg : EventArgs
    {
        public SessionExecutionResultArg(SessionResult executionResult, object userData, IEnumerable<ISequencerCall> succeededCalls, IEnumerable<ISequencerCall> failedCalls)
        {
            ExecutionResult = executionResult;
            UserData = userData;
            SucceededCalls = succeededCalls;
            FailedCalls = failedCalls;
        }

        public SessionResult ExecutionResult { get; }
        public object UserData { get; }
        public IEnumerable<ISequencerCall> SucceededCalls { get; }
        public IEnumerable<ISequencerCall> FailedCalls { get; }
    }
}
