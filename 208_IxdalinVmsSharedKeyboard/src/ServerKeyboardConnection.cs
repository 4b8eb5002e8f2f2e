/*
 * Open sends one RCP set call that switches the decoder's serial port into transparent data mode.
 * A successful reply registers a read subscription, and a failed one raises KeyboardError. Each
 * read callback adds its bytes to the parser and dispatches every complete message: handshakes are
 * answered with a no-operation write, responses and keyboard events go to the driver, and null-key
 * messages are dropped. Write wraps bytes in a keyboard message and sends them as a set call in a
 * new session, raising KeyboardError if the reply reports failure. Close and Dispose only remove
 * the read subscription.
 */
using System;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Server;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.EventArguments;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Ixdalin.Vms.Shared.Vcs.VcsRcpWrapper;
using log4net;

namespace Ixdalin.Vms.Shared.Keyboard
{
    /// <summary>
    /// This class is the server side serial connection to the decoder device.
    /// 
    /// It establishes a transparent data channel and handles low level read and write to the channel.
    /// </summary>
    internal sealed class ServerKeyboardConnection : IWriteConnection, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerKeyboardConnection));
        /// <summary>
        /// Application value written to the serial port in Open.
        /// </summary>
        private const byte TransparentDataApplication = 255;
        private readonly string connectionUri;
        private readonly ushort serialPort;
        private readonly ICallSequencerManager callSequencerManager;
        private readonly IRcpMessageManager messageManager;
        /// <summary>
        /// One parser per connection; each callback adds its bytes and then drains every message
        /// GetNextMessage returns.
        /// </summary>
        private readonly KeyboardMsgParser msgParser = new KeyboardMsgParser();

        /// <summary>
        /// Set by ServerKeyboard after construction; until then, incoming keyboard data is ignored.
        /// </summary>
        public IIntuiKeyboardDriver KeyboardDriver { get; set; }

        public event EventHandler KeyboardError;

        public ServerKeyboardConnection(string connectionUri, ICallSequencerManager callSequencerManager, ushort port)
        {
            this.connectionUri = connectionUri;
            this.callSequencerManager = callSequencerManager;
            messageManager = this.callSequencerManager.CreateCallbackMessageManager(this.connectionUri);
            // The serial port used is the configured port plus one; for example, configured port 0
            // gives 1. The ushort cast wraps 65535 to 0.
            serialPort = (ushort)(port + 1);
            msgParser.Id = VcsHelper.GetIpAddressAsString(connectionUri);
        }

        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Always returns true; the real outcome arrives later in OnTransparentDataModeResponse.
        /// </summary>
        public bool Open()
        {
            var session = callSequencerManager.CreateSession(connectionUri);
            var rcpSetCall =
                callSequencerManager.RcpCallFactory.CreateSetSerialPortAppVal(serialPort,
                    TransparentDataApplication);

            rcpSetCall.ResponseReceived += OnTransparentDataModeResponse;
            session.Add(rcpSetCall);
            session.Execute(null);
            return true;
        }

        public void Close()
        {
            // Unsubscribes only while subscribed, so repeated Close calls log and unsubscribe
            // once.
            if (messageManager.IsSubscribed)
            {
                Logger.WarnFormat("Keyboard '{0}' | Close() called", VcsHelper.GetIpAddressAsString(connectionUri));
                messageManager.Unsubscribe();
            }
        }

        private void SetRcpPlusReadCallback()
        {
            // The check keeps a second successful mode response from adding a second read message.
            if (!messageManager.IsSubscribed)
            {
                messageManager.AddMessage(callSequencerManager.SequencerMessageFactory.CreateReadTransparentDataMessage(KeyboardEventCallback));
                messageManager.Subscribe();
            }
        }

        private void RaiseKeyboardError()
        {
            // The delegate is copied to a local, so a handler removed on another thread between
            // the check and the call cannot lead to a null invocation.
            var errorHandler = KeyboardError;
            if (errorHandler != null)
            {
                errorHandler(this, EventArgs.Empty);
            }
        }

        private void OnTransparentDataModeResponse(object sender, ResponseReceivedArg responseReceivedArg)
        {
            var setCall = (ISequencerCall)sender;
            // The handler is removed on the first response, so it runs once per set call.
            setCall.ResponseReceived -= OnTransparentDataModeResponse;

            if (!responseReceivedArg.Header.StatusIndicatesSuccess())
            {
                Logger.ErrorFormat("Keyboard '{0}' | RCP+ error 0x{1} when setting up transparent data mode.", VcsHelper.GetIpAddressAsString(connectionUri), responseReceivedArg.Header.Status.ToString("x"));
                RaiseKeyboardError();
            }
            else
            {
                SetRcpPlusReadCallback();
            }
        }

        private void KeyboardEventCallback(ISequencerMessage message,
                                                    object callbackData, IRcpHeader hdr, IRcpInputStream ris)
        {
            // Local copy, so the driver that passed the null check is the one used for every
            // message in this callback.
            var driver = KeyboardDriver;
            if (driver == null)
            {
                return;
            }

            // A failed read status raises KeyboardError; in ServerKeyboard that closes the
            // keyboard and schedules a reconnect.
            if (!hdr.StatusIndicatesSuccess())
            {
                Logger.ErrorFormat("Keyboard '{0}' | RCP+ error 0x{1} when receiving keyboard event.", VcsHelper.GetIpAddressAsString(connectionUri), hdr.Status.ToString("x"));
                RaiseKeyboardError();
                return;
            }
            var dataSize = ris.available();
            if (dataSize > 0)
            {
                var keyboardData = new byte[dataSize];
                ris.read(keyboardData, 0, dataSize);
                msgParser.AddNewData(keyboardData);
                var msg = msgParser.GetNextMessage();
                while (msg != null)
                {
                    // Handshakes get a no-operation reply, and null-key messages are skipped.
                    // Other messages go to the driver as responses or keyboard events, and a
                    // message that is neither is ignored.
                    if (msg.IsHandshake)
                    {
                        SendKeepAliveAck();
                    }
                    else if (!msg.IsNullKeyboardKey)
                    {
                        if (msg.IsResponse)
                        {
                            driver.OnResponse(msg);
                        }
                        else if (msg.IsKeyboardEvent)
                        {
                            driver.OnKeyboardEvent(msg);
                        }
                    }
                    msg = msgParser.GetNextMessage();
                }
            }
        }

        private void SendKeepAliveAck()
        {
            Write(KeyboardMsg.NoOperationR, KeyboardMsg.NoOperationR.Length);
        }

        public void SendExitTerminalMode()
        {
            Logger.InfoFormat("Keyboard '{0}' | sending ExitTerminalMode command", VcsHelper.GetIpAddressAsString(connectionUri));
            Write(KeyboardMsg.ExitTerminalMode, KeyboardMsg.ExitTerminalMode.Length);
        }

        /// <summary>
        /// Each write uses its own session holding a single set call; count is passed with the
        /// array to the keyboard message.
        /// </summary>
        public void Write(byte[] data, int count) 
        {
            var vcsKeyboardMessage = new VcsDecoderKeyboardMessage(data, count);

            var rcpCall = callSequencerManager.RcpCallFactory.CreateSetTransparentData(serialPort, vcsKeyboardMessage);
            rcpCall.ResponseReceived += WriteCallback;

            var session = callSequencerManager.CreateSession(connectionUri);
            session.Add(rcpCall);
            session.Execute(null);
        }

        private void WriteCallback(object sender, ResponseReceivedArg responseReceivedArg)
        {
            var setCall = (ISequencerCall)sender;
            setCall.ResponseReceived -= WriteCallback;
            // A failed write raises KeyboardError just as a failed read does.
            if (!responseReceivedArg.Header.StatusIndicatesSuccess())
            {
                Logger.ErrorFormat("Keyboard '{0}' | RCP+ error 0x{1} when writing data to the keyboard.", VcsHelper.GetIpAddressAsString(connectionUri), responseReceivedArg.Header.Status.ToString("x"));
                RaiseKeyboardError();
            }
        }
    }
}
