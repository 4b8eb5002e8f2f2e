/*
 * Initializes COM for the whole process, then starts the server either under the Service Control
 * Manager or as a console application. DComConnector declares the ole32 imports and the enum
 * values passed to them. Main sets COM security before anything else runs, because it applies to
 * the whole process. Program.IsService is shared with GartevoCentralServer, which reads it to
 * decide whether to request extra start and stop time.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace ShimWrapper.Managed
{
    public class DComConnector
    {
        public enum CoInit : uint
        {
            Multithreaded = 0x0,
            Apartmentthreaded = 0x2,
            DisableOle1Dde = 0x4,
            SpeedOverMemory = 0x8,
        }

        /// <summary>
        /// This is the authentication level for CoInitializeSecurity; None means incoming calls are
        /// not authenticated.
        /// </summary>
        public enum RpcLevel : uint
        {
            Default = 0,
            None = 1,
            Connect = 2,
            Call = 3,
            Pkt = 4,
            PktIntegrity = 5,
            PktPrivacy = 6
        }

        /// <summary>
        /// This is the impersonation level; Identify lets a server learn the caller's identity but
        /// not act as the caller.
        /// </summary>
        public enum RpcImpers : uint
        {
            Default = 0,
            Anonymous = 1,
            Identify = 2,
            Impersonate = 3,
            Delegate = 4
        }

        /// <summary>
        /// Returns an HRESULT, where a negative value means failure; the callers below check only
        /// the sign.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CoInitializeSecurity(IntPtr pVoid, int cAuthSvc, IntPtr asAuthSvc, IntPtr pReserved1,
            RpcLevel level, RpcImpers impers, IntPtr pAuthList, int dwCapabilities, IntPtr pReserved3);

        [DllImport("ole32.dll")]
        public static extern int CoInitializeEx(IntPtr pReserved1, CoInit dwCoInit);
    }

    internal static class Program
    {
        /// <summary>
        /// This defaults to true, so a start with no arguments runs as a service; only "/console"
        /// clears it, and it must be set before OnStart reads it.
        /// </summary>
        public static bool IsService = true;

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        static void Main(string[] args)
        {
            // COM is initialized and secured before Run, so security is already in place when the
            // hosted server starts.
            SetCOMSecurity();

            Run(args);
        }

        /// <summary>
        /// Starts the application in service or console mode
        /// </summary>
        static void Run(string[] args)
        {
            // Check arguments
            foreach (var arg in args)
            {
                // The match is case-insensitive; the same args are then passed to the console
                // start, so "/console /simulation" enables both modes.
                if (arg.ToLower() == "/console")
                {
                    IsService = false;
                }
            }

            // Check whether we startup as service or as console application
            if (IsService == true)
            {
                // Startup as service
                RunService();
            }
            else
            {
                // Startup as console application
                RunConsole(args);
            }
        }

        /// <summary>
        /// Startup as console application
        /// </summary>
        static void RunConsole(string[] args)
        {
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine();

            var service = new GartevoCentralServer();
            // This blocks until the hosted entry point returns, so the prompt appears only after
            // startup finishes.
            service.StartAsConsoleApplication(args);

            Console.WriteLine("GartevoCentralServer successfuly started; Press 'Enter' to terminate");
            // Console.Read blocks until the console delivers input, which happens when Enter is
            // pressed.
            Console.Read();

            Console.WriteLine("");
            Console.WriteLine("Terminating GartevoCentralServer");
            // This waits until the hosted code reports ServiceState "Stopped" before the process
            // exits.
            service.StopConsoleApplication();
        }

        /// <summary>
        /// Startup as service
        /// </summary>
        static void RunService()
        {
            // ServiceBase.Run blocks and dispatches Service Control Manager requests until the
            // service stops.
            ServiceBase.Run(new ServiceBase[]
            {
                new GartevoCentralServer()
            });
        }

        /// <summary>
        /// Configure com security
        /// Note: security must be initialized with the process,
        /// because otherwise client authentication will not work
        /// </summary>
        static void SetCOMSecurity()
        {
            // Only negative HRESULTs count as failure, so a positive success code such as S_FALSE,
            // returned when COM is already initialized on the thread, passes.
            int hr = DComConnector.CoInitializeEx(IntPtr.Zero, DComConnector.CoInit.Multithreaded);
            if (hr < 0)
                throw new ApplicationException("CoInitializeEx failed! ErrorCode: Ox" + hr.ToString("X8"));

            // A cAuthSvc of -1 lets COM choose the authentication services, and the zero pointers
            // keep the remaining defaults with no capabilities.
            hr = DComConnector.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero,
                DComConnector.RpcLevel.None /*No Authentification*/,
                DComConnector.RpcImpers.Identify, IntPtr.Zero, 0, IntPtr.Zero);
            if (hr < 0)
                throw new ApplicationException("CoInitializeSecurity failed! ErrorCode: 0x" + hr.ToString("X8"));

            // This is reached only when both calls succeeded.
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("COM Security sucessfully set");
        }
    }
}
