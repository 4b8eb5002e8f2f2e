using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;

namespace Ixdalin.Utilities.Pipes
{
    /// <summary>
    /// Opens the client ends of the two anonymous pipes a supervising process hands to the process it
    /// starts. The supervisor passes the client handles on the command line as
    /// "/clientToServerPipe:&lt;handle&gt;" and "/serverToClientPipe:&lt;handle&gt;".
    /// </summary>
    public static class PipeHandlerCreator
    {
        public const string ClientToServerPipeArgument = "clientToServerPipe";
        public const string ServerToClientPipeArgument = "serverToClientPipe";

        /// <summary>
        /// True if the command line of this process names both pipe handles.
        /// </summary>
        public static bool ValidatePipeClientsFromCommandLine()
        {
            return TryGetHandles(out _, out _);
        }

        /// <summary>
        /// Opens the pipes named on the command line: <paramref name="writer"/> sends to the supervisor,
        /// <paramref name="reader"/> receives from it. False (and both null) if the command line names no
        /// pipes or they cannot be opened.
        /// </summary>
        public static bool TryCreatePipeClientsFromCommandLine(out IPipeWriter writer, out IPipeReader reader)
        {
            writer = null;
            reader = null;

            string writeHandle;
            string readHandle;
            if (!TryGetHandles(out writeHandle, out readHandle))
            {
                return false;
            }

            try
            {
                writer = new PipeLineWriter(new AnonymousPipeClientStream(PipeDirection.Out, writeHandle));
                reader = new PipeLineReader(new AnonymousPipeClientStream(PipeDirection.In, readHandle));
                return true;
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is UnauthorizedAccessException || e is NotSupportedException)
            {
                writer = null;
                reader = null;
                return false;
            }
        }

        private static bool TryGetHandles(out string writeHandle, out string readHandle)
        {
            var args = Environment.GetCommandLineArgs().Skip(1).ToArray();
            writeHandle = GetArgument(args, ClientToServerPipeArgument);
            readHandle = GetArgument(args, ServerToClientPipeArgument);
            return long.TryParse(writeHandle, out _) && long.TryParse(readHandle, out _);
        }

        private static string GetArgument(string[] args, string name)
        {
            var prefix = "/" + name + ":";
            var arg = args.FirstOrDefault(a => a.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            return arg == null ? null : arg.Substring(prefix.Length);
        }
    }
}
