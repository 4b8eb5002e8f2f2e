/*
 * Listens for inbound connections and turns each received message into an event. Start opens a
 * native listener and launches a receiver thread that waits for connections; each accepted
 * connection gets its own thread, which polls for messages every 10 ms, copies each into a managed
 * array, frees the native buffer and raises the received event. Stop sets a volatile flag and
 * closes the listener, and a failed wait that is not a timeout raises the server-stopped event and
 * ends the receiver thread.
 */
using System;
using System.Threading;

namespace ntcpsdk.NET
{
    public class VRCReceiver
    {
        private string LocalIP = "";
        private ushort LocalPort;
        private int TimeoutMs;

        public class ReceivedEventArgs : EventArgs
        {
            private byte[] _ReceivedRuffer;
            public byte[] ReceivedRuffer { get { return _ReceivedRuffer; } }
            public ReceivedEventArgs(byte[] ReceivedRuffer)
            {
                _ReceivedRuffer = ReceivedRuffer;
            }

            /// <summary>
            /// Copies only the first lenght bytes into a new array, so the event keeps no reference
            /// to the caller's larger buffer.
            /// </summary>
            public ReceivedEventArgs(byte[] ReceivedRuffer, int lenght)
            {
                byte[] buffer = new byte[lenght];
                Array.Copy(ReceivedRuffer, buffer, lenght);
                _ReceivedRuffer = buffer;
            }
        }
        public delegate void ReceivedEventHandler(object sender, ReceivedEventArgs e);
        public delegate void ServerStoppedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// The events are private, so handlers can only be attached through the constructor and
        /// cannot be removed later.
        /// </summary>
        private event ReceivedEventHandler ReceivedEvent;
        private event ServerStoppedEventHandler ServerStopped;
        /// <summary>
        /// Handlers run on whichever worker thread raises them, so with several connections they
        /// can run concurrently.
        /// </summary>
        protected virtual void OnReceivedEvent(ReceivedEventArgs e)
        {
            if (ReceivedEvent != null)
            {
                ReceivedEvent(this, e);
            }
        }
        protected virtual void OnServerStopped(EventArgs e)
        {
            if (ServerStopped != null)
            {
                ServerStopped(this, e);
            }
        }

        private IntPtr vrc_receiver = System.IntPtr.Zero;

        public VRCReceiver(string localIP, ushort localPort, int timeoutMs, ReceivedEventHandler receivedEvent, ServerStoppedEventHandler serverStopped)
        {
            LocalIP = localIP;
            LocalPort = localPort;
            TimeoutMs = timeoutMs;

            if (receivedEvent != null)
            {
                ReceivedEvent += receivedEvent;
            }
            if (serverStopped != null)
            {
                ServerStopped += serverStopped;
            }
        }
        public int Start()
        {
            int ret = 0;
            // On success the handle is passed to the thread as its start state; on failure no
            // thread starts and the socket error is returned.
            vrc_receiver = WrapperNTCP.VrcReceiver.vrcReceiver_Open(LocalIP, LocalPort, TimeoutMs, ref ret);
            if (vrc_receiver != System.IntPtr.Zero)
            {
                _stop_thread = false;
                // These are foreground threads by default, so a running receiver keeps the process
                // alive until its loop ends.
                _receiver_thread = new Thread(new ParameterizedThreadStart(ReceiverThread));
                _receiver_thread.Start(vrc_receiver);

                return 0;
            }
            return ret;
        }
        public int Stop()
        {
            if (vrc_receiver != System.IntPtr.Zero)
            {
                // The flag is set before the listener is closed; the receiver thread only sees it
                // after its current wait returns.
                _stop_thread = true;

                return WrapperNTCP.VrcReceiver.vrcReceiver_Close(ref vrc_receiver);
            }
            return 0;
        }

        volatile private bool _stop_thread;
        private Thread _receiver_thread;

        private void ReceiverThread(object state)
        {
            // The loop works on the handle captured at Start, not on the field that Stop passes by
            // ref.
            IntPtr handle = (IntPtr)state;
            IntPtr connection = System.IntPtr.Zero;
            int ret = 0;
            Console.WriteLine("ReceiverThread STARTED");
            while (!_stop_thread)
            {
                Thread.Sleep(10);
                connection = WrapperNTCP.VrcReceiver.vrcReceiver_WaitConnection(handle, ref ret);
                // A timeout with no connection loops again, a connection is handed to its own
                // thread, and no connection with any other code counts as the listener ending.
                if (connection != System.IntPtr.Zero || ret != (int)Codes.ML_ERROR.ML_ERR_TIMEOUT)
                {
                    if (connection == System.IntPtr.Zero)
                    {
                        OnServerStopped(new System.EventArgs());
                        return;
                    }
                    Thread connection_thr = new Thread(new ParameterizedThreadStart(ConnectionThread));
                    connection_thr.Start(connection);
                }
            }
        }

        private void ConnectionThread(object state)
        {
            IntPtr connection = (IntPtr)state;
            IntPtr ptr_rx = System.IntPtr.Zero;
            int ret;
            int RxBufferUsedSize;

            Console.WriteLine("ConnectionThread STARTED");
            while (true)
            {
                Thread.Sleep(10);

                ptr_rx = System.IntPtr.Zero;
                RxBufferUsedSize = 0;
                ret = WrapperNTCP.VrcReceiver.vrcReceiver_RetrieveEventFromConnection(connection, ref ptr_rx, ref RxBufferUsedSize);
                // No new message just polls again; any other non-zero code ends the loop and
                // closes this connection.
                if(ret == (int)Codes.ML_ERROR.ML_ERR_NO_NEW_TRANSIT)
                {
                    continue;
                }
                if(ret != 0)
                {
                    break;
                }

                byte[] message = new byte[RxBufferUsedSize];
                // The copy must come first, since the native buffer is released right after.
                System.Runtime.InteropServices.Marshal.Copy(ptr_rx, message, 0, RxBufferUsedSize);

                WrapperNTCP.VrcClient.vrc_free(ref ptr_rx);

                OnReceivedEvent(new ReceivedEventArgs(message));
            }
            //close connection
            WrapperNTCP.VrcReceiver.vrcReceiver_CloseAcceptedConnection(ref connection);
        }
    }
}
