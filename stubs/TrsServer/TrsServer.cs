// Stand-in for the face recognition system (TRS) server, which cannot be had: it serves the JSON-RPC 2.0 calls the
// TRS wrapper's clients (187, Client/TrsJsonRpcClient.cs) make, over plain WebSocket (ws://, no TLS) on 127.0.0.1,
// on any path: system.getVersion, configuration.getAlgorithms, subjects.list/get/add/getImages. Subjects live in
// memory for the life of the process. Run: mono TrsServer.exe <port> (Enter stops it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace TrsServer
{
    public sealed class TrsStandInServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<JObject> subjects = new List<JObject>();

        public TrsStandInServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoopAsync);
        }

        public int Port { get; }

        public static void Main(string[] args)
        {
            using (var server = new TrsStandInServer(int.Parse(args[0])))
            {
                Console.WriteLine("TRS stand-in listening on ws://127.0.0.1:{0}/", server.Port);
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private async Task AcceptLoopAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var unused = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    if (!Handshake(stream))
                    {
                        return;
                    }

                    while (true)
                    {
                        int opcode;
                        byte[] payload = ReadFrame(stream, out opcode);
                        if (payload == null || opcode == 8)
                        {
                            WriteFrame(stream, 8, new byte[0]);
                            return;
                        }

                        if (opcode == 1)
                        {
                            WriteFrame(stream, 1, Encoding.UTF8.GetBytes(Answer(JObject.Parse(Encoding.UTF8.GetString(payload))).ToString(Newtonsoft.Json.Formatting.None)));
                        }
                        else if (opcode == 9)
                        {
                            WriteFrame(stream, 10, payload);
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private JObject Answer(JObject request)
        {
            // Every request gets an answer, even one without an id. JSON-RPC 2.0 sends no answer
            // to a request like that, because it counts as a notification.
            var answer = new JObject { ["jsonrpc"] = "2.0", ["id"] = request["id"] };
            var parameters = request["params"] as JArray ?? new JArray();
            try
            {
                answer["result"] = Call((string)request["method"], parameters);
            }
            catch (Exception e)
            {
                // Every failure is reported with code -32000 and the exception's message,
                // including an unknown method and too few params. JSON-RPC 2.0 defines its own
                // codes for an unknown method (-32601) and for invalid params (-32602).
                answer["error"] = new JObject { ["code"] = -32000, ["message"] = e.Message };
            }

            return answer;
        }

        private JToken Call(string method, JArray parameters)
        {
            lock (subjects)
            {
                switch (method)
                {
                    case "system.getVersion":
                        return new JObject { ["Major"] = 1, ["Minor"] = 0 };
                    case "configuration.getAlgorithms":
                        return new JArray(new JObject { ["AlgorithmId"] = "FaceRecognition" });
                    case "subjects.list":
                        return new JArray(subjects.Select(s => s.DeepClone()));
                    case "subjects.get":
                        return Find((string)parameters[0])?.DeepClone() ?? JValue.CreateNull();
                    case "subjects.add":
                        var name = (string)parameters[0];
                        if (string.IsNullOrEmpty(name))
                        {
                            throw new ArgumentException("A subject needs a name.");
                        }

                        var subject = new JObject
                        {
                            ["id"] = Guid.NewGuid().ToString(),
                            ["name"] = name,
                            ["attributes"] = parameters.Count > 1 ? parameters[1] : new JArray(),
                            ["images"] = new JArray()
                        };
                        subjects.Add(subject);
                        return subject.DeepClone();
                    case "subjects.getImages":
                        return Find((string)parameters[0])?["images"].DeepClone() ?? throw new ArgumentException("No such subject.");
                    default:
                        throw new NotSupportedException($"Unknown method '{method}'.");
                }
            }
        }

        private JObject Find(string id)
        {
            return subjects.FirstOrDefault(s => string.Equals((string)s["id"], id, StringComparison.OrdinalIgnoreCase));
        }

        // RFC 6455 opening handshake: answer the client's key with SHA-1(key + GUID) in Base64.
        private static bool Handshake(NetworkStream stream)
        {
            var request = new StringBuilder();
            while (!request.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return false;
                }

                request.Append((char)b);
            }

            string key = request.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)
                .Where(l => l.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase))
                .Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).FirstOrDefault();
            if (key == null)
            {
                return false;
            }

            string accept;
            using (var sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            }

            byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(response, 0, response.Length);
            return true;
        }

        // One frame (the client's are masked); a message split over frames is joined. Null when the peer closed.
        private static byte[] ReadFrame(Stream stream, out int opcode)
        {
            var message = new MemoryStream();
            opcode = 0;
            while (true)
            {
                byte[] head = ReadExactly(stream, 2);
                if (head == null)
                {
                    return null;
                }

                bool fin = (head[0] & 0x80) != 0;
                int frameOpcode = head[0] & 0x0F;
                if (frameOpcode != 0)
                {
                    opcode = frameOpcode;
                }

                long length = head[1] & 0x7F;
                if (length == 126)
                {
                    byte[] ext = ReadExactly(stream, 2);
                    length = (ext[0] << 8) | ext[1];
                }
                else if (length == 127)
                {
                    byte[] ext = ReadExactly(stream, 8);
                    length = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        length = (length << 8) | ext[i];
                    }
                }

                // Unmasked client frames are accepted as they are. RFC 6455 tells the server to
                // close the connection when a client frame has no mask.
                byte[] mask = (head[1] & 0x80) != 0 ? ReadExactly(stream, 4) : null;
                byte[] data = ReadExactly(stream, (int)length) ?? new byte[0];
                for (int i = 0; mask != null && i < data.Length; i++)
                {
                    data[i] ^= mask[i % 4];
                }

                message.Write(data, 0, data.Length);
                if (fin)
                {
                    return message.ToArray();
                }
            }
        }

        private static void WriteFrame(Stream stream, int opcode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            if (payload.Length < 126)
            {
                frame.WriteByte((byte)payload.Length);
            }
            else if (payload.Length <= ushort.MaxValue)
            {
                frame.WriteByte(126);
                frame.WriteByte((byte)(payload.Length >> 8));
                frame.WriteByte((byte)payload.Length);
            }
            else
            {
                frame.WriteByte(127);
                for (int i = 7; i >= 0; i--)
                {
                    frame.WriteByte((byte)((long)payload.Length >> (8 * i)));
                }
            }

            frame.Write(payload, 0, payload.Length);
            byte[] bytes = frame.ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return null;
                }

                read += n;
            }

            return buffer;
        }
    }
}
