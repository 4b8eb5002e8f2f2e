// Stand-in for the SSH server of Rebex File Server (paid licence, not used), as 216's SshService uses it.
// Does: listens on each bound port on 127.0.0.1 and, for every connection of the stand-in SshClient, raises
// Connecting (the handler may refuse), Authentication with the user name, password and address the client sent
// (the handler accepts with a user or rejects; password logins only, as AllowedAuthenticationMethods allows),
// TunnelRequested for each tunnel connection of a logged-in session (if accepted, the server connects to the target
// and carries the bytes both ways), and Disconnected when the session ends. Writes its messages to LogWriter.
// Does not: speak SSH or encrypt (see Wire.cs; the host keys in Keys are kept, not used), offer SFTP, SCP or a shell
// (ShellWelcomeMessage is kept, never shown), or listen on other addresses than 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Rebex.Net.Servers
{
    public enum FileServerProtocol
    {
        Ssh2
    }

    public enum ShellType
    {
        Basic
    }

    [Flags]
    public enum AuthenticationMethods
    {
        Password = 1
    }

    public class FileServerUser
    {
        /// <summary>
        /// The password argument is dropped, so only the Authentication handler decides a login.
        /// Rebex keeps the password on the user and can check it itself.
        /// </summary>
        public FileServerUser(string userName, string password, ShellType shellType)
        {
            Name = userName;
            ShellType = shellType;
        }

        public string Name { get; }

        public ShellType ShellType { get; }
    }

    public class FileServerSettings
    {
        public AuthenticationMethods AllowedAuthenticationMethods { get; set; } = AuthenticationMethods.Password;

        public string ShellWelcomeMessage { get; set; }

        public SshParameters SshParameters { get; } = new SshParameters();
    }

    public class ConnectingEventArgs : EventArgs
    {
        internal ConnectingEventArgs(IPAddress clientAddress)
        {
            ClientAddress = clientAddress;
        }

        public IPAddress ClientAddress { get; }

        public bool Accept { get; set; } = true;
    }

    public class DisconnectedEventArgs : EventArgs
    {
        internal DisconnectedEventArgs(IPAddress clientAddress)
        {
            ClientAddress = clientAddress;
        }

        public IPAddress ClientAddress { get; }
    }

    public class AuthenticationEventArgs : EventArgs
    {
        internal AuthenticationEventArgs(string userName, string password, IPAddress clientAddress)
        {
            UserName = userName;
            Password = password;
            ClientAddress = clientAddress;
        }

        public string UserName { get; }

        public string Password { get; }

        public IPAddress ClientAddress { get; }

        internal FileServerUser AcceptedUser { get; private set; }

        public void Accept(FileServerUser user)
        {
            AcceptedUser = user ?? throw new ArgumentNullException(nameof(user));
        }

        public void Reject()
        {
            AcceptedUser = null;
        }
    }

    public class TunnelRequestedEventArgs : EventArgs
    {
        internal TunnelRequestedEventArgs(FileServerUser user, string remoteHostName, int remotePort)
        {
            User = user;
            RemoteHostName = remoteHostName;
            RemotePort = remotePort;
        }

        public FileServerUser User { get; }

        public string RemoteHostName { get; }

        public int RemotePort { get; }

        /// <summary>False unless a handler accepts the tunnel.</summary>
        public bool Accept { get; set; }
    }

    public class FileServer : IDisposable
    {
        private static int lastId;

        private readonly int id = Interlocked.Increment(ref lastId);
        private readonly List<int> ports = new List<int>();
        private readonly List<TcpListener> listeners = new List<TcpListener>();
        private readonly ConcurrentDictionary<string, Session> sessions = new ConcurrentDictionary<string, Session>();
        private readonly ConcurrentDictionary<TcpClient, bool> connections = new ConcurrentDictionary<TcpClient, bool>();

        public event EventHandler<ConnectingEventArgs> Connecting;

        public event EventHandler<DisconnectedEventArgs> Disconnected;

        public event EventHandler<AuthenticationEventArgs> Authentication;

        public event EventHandler<TunnelRequestedEventArgs> TunnelRequested;

        public ILogWriter LogWriter { get; set; }

        public List<SshPrivateKey> Keys { get; } = new List<SshPrivateKey>();

        public FileServerSettings Settings { get; } = new FileServerSettings();

        public void Bind(int port, FileServerProtocol protocol)
        {
            lock (listeners)
            {
                ports.Add(port);
            }
        }

        public void Unbind()
        {
            lock (listeners)
            {
                ports.Clear();
            }
        }

        public void Start()
        {
            lock (listeners)
            {
                if (listeners.Count > 0)
                {
                    throw new InvalidOperationException("The server is already running.");
                }

                foreach (int port in ports)
                {
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    listeners.Add(listener);
                    StartThread(() => AcceptConnections(listener));
                    Log(LogLevel.Info, "Server", $"Listening on 127.0.0.1:{port}.");
                }
            }
        }

        public void Stop()
        {
            bool wasRunning;
            lock (listeners)
            {
                wasRunning = listeners.Count > 0;
                foreach (TcpListener listener in listeners)
                {
                    listener.Stop();
                }

                listeners.Clear();
            }

            foreach (TcpClient connection in connections.Keys)
            {
                connection.Close();
            }

            if (wasRunning)
            {
                Log(LogLevel.Info, "Server", "Stopped.");
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void AcceptConnections(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }

                connections[client] = true;
                StartThread(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            var address = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
            try
            {
                string first = Wire.ReadLine(client.GetStream());
                if (first == "SESSION")
                {
                    RunSession(client, address);
                }
                else if (first != null && first.StartsWith("TUNNEL ", StringComparison.Ordinal))
                {
                    RunTunnel(client, first);
                }
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException)
            {
                // the client or Stop closed the connection
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Server", $"Connection from {address} failed: {ex.Message}");
            }
            finally
            {
                client.Close();
                connections.TryRemove(client, out _);
            }
        }

        private void RunSession(TcpClient client, IPAddress address)
        {
            var connecting = new ConnectingEventArgs(address);
            Connecting?.Invoke(this, connecting);
            if (!connecting.Accept)
            {
                Log(LogLevel.Info, "Server", $"Connection from {address} refused.");
                Wire.WriteLine(client.GetStream(), "DENIED");
                return;
            }

            Wire.WriteLine(client.GetStream(), "OK");
            var session = new Session();
            try
            {
                string line;
                while ((line = Wire.ReadLine(client.GetStream())) != null)
                {
                    string[] words = line.Split(' ');
                    if (words[0] == "PING")
                    {
                        Wire.WriteLine(client.GetStream(), "PONG");
                    }
                    else if (words[0] == "AUTH" && words.Length == 3)
                    {
                        Wire.WriteLine(client.GetStream(), Authenticate(session, Wire.Decode(words[1]), Wire.Decode(words[2]), address));
                    }
                    else
                    {
                        Wire.WriteLine(client.GetStream(), "ERROR");
                    }
                }
            }
            finally
            {
                if (session.Id != null)
                {
                    sessions.TryRemove(session.Id, out _);
                }

                foreach (TcpClient tunnel in session.Tunnels.Keys)
                {
                    tunnel.Close();
                }

                Log(LogLevel.Info, "Server", $"Session of {address} ended.");
                Disconnected?.Invoke(this, new DisconnectedEventArgs(address));
            }
        }

        private string Authenticate(Session session, string userName, string password, IPAddress address)
        {
            if ((Settings.AllowedAuthenticationMethods & AuthenticationMethods.Password) == 0)
            {
                return "DENIED";
            }

            var args = new AuthenticationEventArgs(userName, password, address);
            Authentication?.Invoke(this, args);
            if (args.AcceptedUser == null)
            {
                Log(LogLevel.Info, "Server", $"Login of {address} rejected.");
                return "DENIED";
            }

            if (session.Id != null)
            {
                sessions.TryRemove(session.Id, out _);
            }

            session.User = args.AcceptedUser;
            session.Id = Guid.NewGuid().ToString("N");
            sessions[session.Id] = session;
            Log(LogLevel.Info, "Server", $"User '{session.User.Name}' logged in from {address}.");
            return "OK " + session.Id;
        }

        private void RunTunnel(TcpClient client, string request)
        {
            string[] words = request.Split(' ');
            if (words.Length != 4 || !sessions.TryGetValue(words[1], out Session session) || !int.TryParse(words[3], out int port))
            {
                Wire.WriteLine(client.GetStream(), "DENIED");
                return;
            }

            var args = new TunnelRequestedEventArgs(session.User, Wire.Decode(words[2]), port);
            TunnelRequested?.Invoke(this, args);
            if (!args.Accept)
            {
                Wire.WriteLine(client.GetStream(), "DENIED");
                return;
            }

            var target = new TcpClient();
            try
            {
                target.Connect(args.RemoteHostName, args.RemotePort);
            }
            catch (SocketException ex)
            {
                Log(LogLevel.Info, "Tunnel", $"Cannot reach {args.RemoteHostName}:{args.RemotePort}: {ex.Message}");
                target.Close();
                Wire.WriteLine(client.GetStream(), "FAILED");
                return;
            }

            Wire.WriteLine(client.GetStream(), "OK");
            session.Tunnels[client] = true;
            try
            {
                Wire.Pipe(client, target);
            }
            finally
            {
                session.Tunnels.TryRemove(client, out _);
            }
        }

        private void Log(LogLevel level, string area, string message)
        {
            ILogWriter writer = LogWriter;
            if (writer != null && level >= writer.Level)
            {
                writer.Write(level, typeof(FileServer), id, area, message);
            }
        }

        private static void StartThread(ThreadStart start)
        {
            new Thread(start) { IsBackground = true }.Start();
        }

        private sealed class Session
        {
            public string Id { get; set; }

            public FileServerUser User { get; set; }

            public ConcurrentDictionary<TcpClient, bool> Tunnels { get; } = new ConcurrentDictionary<TcpClient, bool>();
        }
    }
}
