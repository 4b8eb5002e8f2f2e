// Stand-in for the SSH client of Rebex.Networking (paid licence, not used), as 159's SshConnector uses it.
// Does: connects to the stand-in FileServer over TCP, logs in with user name and password, keeps the session alive,
// tells whether the session is up, and opens outgoing tunnels: a listener on 127.0.0.1:<local port> whose every
// connection is carried to <host>:<port> by the server, if the server's TunnelRequested event accepts it.
// Does not: speak SSH or encrypt (see Wire.cs), so it reaches only the stand-in server; public-key logins, shells,
// SFTP, incoming tunnels. Closing a tunnel stops its listener; connections already carried end with the session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Rebex.Net
{
    public enum SshState
    {
        /// <summary>Not connected yet, or reset.</summary>
        NotConnected,
        Connected,
        /// <summary>Closed by <see cref="SshClient.Disconnect"/>.</summary>
        Disconnected,
        /// <summary>Closed by the server or the network.</summary>
        Closed
    }

    public enum SshExceptionStatus
    {
        ConnectFailure,
        ConnectionClosed,
        OperationFailure
    }

    public class SshException : Exception
    {
        public SshException(SshExceptionStatus status, string message, Exception innerException = null)
            : base(message, innerException)
        {
            Status = status;
        }

        public SshExceptionStatus Status { get; }
    }

    public class SshClient : IDisposable
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, TcpListener> tunnels = new Dictionary<string, TcpListener>();
        private TcpClient connection;
        private string sessionId;
        private SshState state = SshState.NotConnected;

        public SshClient(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; }

        public int Port { get; }

        public bool IsConnected => GetSshSessionState() == SshState.Connected;

        public bool IsAuthenticated
        {
            get
            {
                lock (sync)
                {
                    return IsConnected && sessionId != null;
                }
            }
        }

        public void Connect()
        {
            lock (sync)
            {
                if (IsConnected)
                {
                    throw new InvalidOperationException("Already connected.");
                }

                Close(SshState.NotConnected);
                var client = new TcpClient();
                try
                {
                    client.Connect(Host, Port);
                    Wire.WriteLine(client.GetStream(), "SESSION");
                    if (Wire.ReadLine(client.GetStream()) != "OK")
                    {
                        throw new SshException(SshExceptionStatus.ConnectionClosed, $"The server {Host}:{Port} refused the connection.");
                    }
                }
                catch (Exception ex) when (ex is SocketException || ex is IOException || ex is SshException)
                {
                    client.Close();
                    throw ex as SshException ?? new SshException(SshExceptionStatus.ConnectFailure, $"Cannot connect to {Host}:{Port}: {ex.Message}", ex);
                }

                connection = client;
                state = SshState.Connected;
            }
        }

        public void Authenticate(string userName, string password)
        {
            string reply = Request("AUTH " + Wire.Encode(userName) + " " + Wire.Encode(password));
            if (reply == null || !reply.StartsWith("OK ", StringComparison.Ordinal))
            {
                throw new SshException(SshExceptionStatus.OperationFailure, "Authentication failed.");
            }

            lock (sync)
            {
                sessionId = reply.Substring(3);
            }
        }

        public void KeepSshSessionAlive()
        {
            if (Request("PING") != "PONG")
            {
                throw new SshException(SshExceptionStatus.OperationFailure, "The server did not answer the keep-alive.");
            }
        }

        /// <summary>The session state; a session that the server or network closed becomes <see cref="SshState.Closed"/>.</summary>
        public SshState GetSshSessionState()
        {
            lock (sync)
            {
                if (state == SshState.Connected)
                {
                    Socket socket = connection.Client;
                    bool closed;
                    try
                    {
                        closed = socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0;
                    }
                    catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                    {
                        closed = true;
                    }

                    if (closed)
                    {
                        Close(SshState.Closed);
                    }
                }

                return state;
            }
        }

        /// <summary>Drops the session and its tunnels, so that <see cref="Connect"/> starts afresh.</summary>
        public void Reset()
        {
            lock (sync)
            {
                Close(SshState.NotConnected);
            }
        }

        public void Disconnect()
        {
            lock (sync)
            {
                Close(SshState.Disconnected);
            }
        }

        public void OpenOutgoingTunnel(int localPort, string remoteHost, int remotePort)
        {
            lock (sync)
            {
                if (!IsAuthenticated)
                {
                    throw new InvalidOperationException("Not connected and authenticated.");
                }

                string key = TunnelKey(localPort, remoteHost, remotePort);
                if (tunnels.ContainsKey(key))
                {
                    throw new InvalidOperationException($"A tunnel from local port {localPort} is already open.");
                }

                var listener = new TcpListener(IPAddress.Loopback, localPort);
                listener.Start();
                tunnels.Add(key, listener);
                string session = sessionId;
                Task.Run(() => AcceptTunnelConnections(listener, session, remoteHost, remotePort));
            }
        }

        public void CloseOutgoingTunnel(int localPort, string remoteHost, int remotePort)
        {
            lock (sync)
            {
                string key = TunnelKey(localPort, remoteHost, remotePort);
                if (!tunnels.TryGetValue(key, out TcpListener listener))
                {
                    throw new InvalidOperationException($"No tunnel from local port {localPort} to {remoteHost}:{remotePort} is open.");
                }

                tunnels.Remove(key);
                listener.Stop();
            }
        }

        public void Dispose()
        {
            Disconnect();
        }

        private string Request(string line)
        {
            lock (sync)
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException("Not connected.");
                }

                try
                {
                    Wire.WriteLine(connection.GetStream(), line);
                    string reply = Wire.ReadLine(connection.GetStream());
                    if (reply == null)
                    {
                        throw new IOException("The server closed the connection.");
                    }

                    return reply;
                }
                catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
                {
                    Close(SshState.Closed);
                    throw new SshException(SshExceptionStatus.ConnectionClosed, "The connection to the server was closed: " + ex.Message, ex);
                }
            }
        }

        private void AcceptTunnelConnections(TcpListener listener, string session, string remoteHost, int remotePort)
        {
            while (true)
            {
                TcpClient local;
                try
                {
                    local = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }

                // Each accepted local connection opens its own TCP connection to the server,
                // starting with a TUNNEL line that carries the session id; a real SSH client
                // carries forwarded connections as channels inside its one session connection
                // instead.
                Task.Run(() =>
                {
                    var carrier = new TcpClient();
                    try
                    {
                        carrier.Connect(Host, Port);
                        Wire.WriteLine(carrier.GetStream(), $"TUNNEL {session} {Wire.Encode(remoteHost)} {remotePort}");
                        if (Wire.ReadLine(carrier.GetStream()) == "OK")
                        {
                            Wire.Pipe(local, carrier);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        // the connection is refused below
                    }

                    carrier.Close();
                    local.Close();
                });
            }
        }

        private void Close(SshState newState)
        {
            foreach (TcpListener listener in tunnels.Values)
            {
                listener.Stop();
            }

            tunnels.Clear();
            connection?.Close();
            connection = null;
            sessionId = null;
            state = newState;
        }

        private static string TunnelKey(int localPort, string remoteHost, int remotePort)
        {
            return localPort + "|" + remoteHost + "|" + remotePort;
        }
    }
}
