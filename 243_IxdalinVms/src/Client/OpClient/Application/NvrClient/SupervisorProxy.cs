/*
 * Links the operator client to its supervisor process through a pair of pipes created from
 * command-line arguments, and passes authentication data, restart requests and shutdown notices
 * over them. Each method that uses a pipe first checks that its handler is not null, and otherwise
 * does nothing. TryStartSupervisorAtStartup needs no instance: if the client was launched without
 * pipe arguments and not in debug mode, it starts the supervisor executable in the same folder
 * with the same arguments plus this process id. It then returns true, so the caller skips starting
 * the GUI.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Ixdalin.Diagnostics;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.RestarterApi;
using Ixdalin.Utilities;
using Ixdalin.Utilities.Pipes;
using Ixdalin.Win32;
using log4net;
using ApiHostApplication = Ixdalin.HostApplication.ApiHost.Application;
using Process = System.Diagnostics.Process;

namespace Ixdalin.Vms.Client.OpClient.Application.NvrClient
{
    class SupervisorProxy : ISupervisorProxy
    {
        /// <summary>
        /// Name of the supervisor executable.
        /// </summary>
        private const string OperatorClientSupervisorExecutable = "OperatorClient.Supervisor.exe";

        /// <summary>
        /// Is in debug mode i.e. started with command line argument /debug
        /// </summary>
        private static bool IsDebugMode
        {
            get { return ApiHostApplication.IsDebugMode(); }
        }

        /// <summary>
        /// Whether or not the pipes to the supervisor were set up.
        /// </summary>
        public bool IsActive { get; }

        /// <summary>
        /// Lines read from the supervisor are held as SecureString until ReceivedAuthenticationData
        /// is enumerated; each RetrieveAuthenticationData call appends to this list, and nothing
        /// here clears it.
        /// </summary>
        private readonly List<SecureString> clientPipeInputs = new List<SecureString>();

        private readonly IPipeReader serverToClientPipeHandler;
        private readonly IPipeWriter clientToServerPipeHandler;

        public SupervisorProxy()
        {
            // Debug mode marks the proxy active even when no pipe clients could be created from
            // the command line.
            if (PipeHandlerCreator.TryCreatePipeClientsFromCommandLine(out var writer, out var reader) || IsDebugMode)
            {
                clientToServerPipeHandler = writer;
                serverToClientPipeHandler = reader;
                IsActive = true;
            }
        }

        /// <inheritdoc/>
        public IEnumerable<string> ReceivedAuthenticationData
        {
            // Select is lazy, so every enumeration converts the stored secure strings to plain
            // strings again.
            get { return clientPipeInputs.Select(s => SecureStringUtils.SecureStringToString(s)); }
        }

        /// <inheritdoc />
        public void RetrieveAuthenticationData()
        {
            if (serverToClientPipeHandler == null)
            {
                return;
            }

            // Only the supervisor-to-client pipe is read; the null check above covers a proxy
            // built without pipes.
            var lines = serverToClientPipeHandler.ReadLines();

            clientPipeInputs.AddRange(lines.Select(SecureStringUtils.StringToSecureString));
        }

        /// <inheritdoc/>
        public void SendAuthenticationData(IEnumerable<string> data)
        {
            clientToServerPipeHandler?.WriteLines(data.ToList());
        }

        /// <inheritdoc/>
        public void RestartApplication(string message, IList<string> applicationArgs)
        {
            if (clientToServerPipeHandler == null)
            {
                return;
            }

            // A parent id of zero or less means no parent was found, so no foreground permission
            // is granted.
            var parentPid = Ixdalin.Diagnostics.Process.GetCurrentProcess().ParentId;
            if (parentPid > 0)
            {
                User.AllowSetForegroundWindow(parentPid);
            }

            clientToServerPipeHandler.WriteLines(Restarter.GetSupervisorArgsList(message, applicationArgs));
        }

        /// <inheritdoc />
        public void NotifyShutdown()
        {
            if (clientToServerPipeHandler == null || IsDebugMode)
            {
                return;
            }

            var args = new List<string>
            {
                "/" + "shutdown"
            };

            clientToServerPipeHandler.WriteLines(args);
        }

        /// <summary>
        /// Starts the supervisor and ends the operator client process.
        /// </summary>
        public static bool TryStartSupervisorAtStartup()
        {
            // Pipe arguments on the command line mean this process is already under a supervisor,
            // so it must not relaunch itself; debug mode also skips the relaunch.
            if (PipeHandlerCreator.ValidatePipeClientsFromCommandLine() || IsDebugMode)
            {
                return false;
            }

            // Client is starting without the supervisor, so we restart using the supervisor.

            var logger = LogManager.GetLogger(typeof(OperatorClientApplicationEntryPoint));
            logger.InfoFormat("OperatorClient.exe started instead of OperatorClient.Supervisor.exe: starting the supervisor and terminating the current process !");

            // Despite its name, this holds the full path of the supervisor executable beside this
            // assembly.
            var processDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), OperatorClientSupervisorExecutable);

            var argsList = new StringBuilder();
            // Element zero is the program path and is skipped; every other argument is re-quoted
            // so that spaces and quotes survive.
            var arguments = Environment.GetCommandLineArgs();
            if (arguments.Length > 1)
            {
                foreach (var arg in arguments.Skip(1))
                    argsList.Append(QuoteArgument(arg) + " ");
            }
            // For arguments a and b with process id 1234, the result is "a" "b"
            // /startingProcess=1234, with a doubled space before the switch.
            argsList.Append(string.Format(" /{0}={1}", "startingProcess", Process.GetCurrentProcess().Id));

            var startInfo =
                 new ProcessStartInfo
                 {
                     Arguments = argsList.ToString(),
                     FileName = processDirectory,
                     UseShellExecute = true
                 };

            Process.Start(startInfo);
            return true;
        }

        /// <summary>
        /// Quotes a command line argument so that it is passed on unchanged.
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            // Backslashes are counted rather than written at once, because they need escaping only
            // when a quote follows them.
            var builder = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var character in argument)
            {
                if (character == '\\')
                {
                    backslashes++;
                    continue;
                }

                // A quote gets each pending backslash doubled plus one more to escape it, so a\"b
                // becomes a\\\"b; before other characters the backslashes are kept as they are.
                builder.Append('\\', character == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(character);
                backslashes = 0;
            }

            // Trailing backslashes are doubled so that the closing quote stays unescaped; c:\dir\
            // becomes "c:\dir\\".
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }
    }
}
