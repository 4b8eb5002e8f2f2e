// Stand-in for the SSH transport of Rebex.Networking (paid licence, not used): the plain line protocol that the
// stand-in SshClient and FileServer talk to each other. It is not SSH: no key exchange, no encryption, so no SSH client
// or server of another maker can talk to these stand-ins; the server listens on 127.0.0.1 only.
// Lines are UTF-8, ended by "\n"; user names, passwords and host names travel Base64-encoded.
//   session connection:  client "SESSION" -> server "OK" | "DENIED" (Connecting event), then any number of
//                        "AUTH <user> <password>" -> "OK <session id>" | "DENIED" (Authentication event),
//                        "PING" -> "PONG" (keep-alive).
//   tunnel connection:   client "TUNNEL <session id> <host> <port>" -> server "OK" | "DENIED" (TunnelRequested event)
//                        | "FAILED" (the target did not answer); after "OK" the bytes flow both ways unchanged.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Rebex.Net
{
    internal static class Wire
    {
        private const int MaxLineLength = 16 * 1024;

        /// <summary>Reads one line byte by byte, so that nothing after it is consumed; null at end of stream.</summary>
        public static string ReadLine(Stream stream)
        {
            var bytes = new MemoryStream();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }

                if (b == '\n')
                {
                    return Encoding.UTF8.GetString(bytes.ToArray());
                }

                if (bytes.Length >= MaxLineLength)
                {
                    throw new IOException("Line too long.");
                }

                bytes.WriteByte((byte)b);
            }
        }

        public static void WriteLine(Stream stream, string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        public static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        public static string Decode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        /// <summary>Copies both ways until either side closes, then closes both.</summary>
        public static void Pipe(TcpClient a, TcpClient b)
        {
            try
            {
                Task.WaitAny(Task.Run(() => Copy(a, b)), Task.Run(() => Copy(b, a)));
            }
            finally
            {
                a.Close();
                b.Close();
            }
        }

        private static void Copy(TcpClient from, TcpClient to)
        {
            try
            {
                from.GetStream().CopyTo(to.GetStream());
            }
            catch (Exception)
            {
                // a closed side ends the copy
            }
        }
    }
}
