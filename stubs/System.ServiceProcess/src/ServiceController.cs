// Stand-in for System.ServiceProcess.ServiceController of the .NET Framework under Mono on Linux, where
// Mono's own controller throws NotImplementedException. It talks to the service control manager
// through the standard Win32 calls of advapi32.dll (OpenSCManagerW, OpenServiceW, QueryServiceStatus,
// StartServiceW, ControlService, GetServiceDisplayNameW, CloseServiceHandle); Mono's dllmap sends them
// to the native SCM stand-in (stubs/advapi32), which keeps the services in files, so a service installed
// by the Service Installer can be controlled here. Only what the callers use is here.
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace System.ServiceProcess
{
    public class ServiceController : IDisposable
    {
        private const int SC_MANAGER_CONNECT = 0x0001;
        private const int SERVICE_QUERY_STATUS = 0x0004;
        private const int SERVICE_START = 0x0010;
        private const int SERVICE_STOP = 0x0020;
        private const int SERVICE_CONTROL_STOP = 1;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        private readonly string serviceName;
        private string displayName;
        private ServiceControllerStatus? status;

        public ServiceController(string name)
        {
            // The name is kept unchecked and passed as it is to OpenServiceW. An empty or invalid
            // name therefore fails only at the first query, where the framework's constructor
            // throws ArgumentException, and a display name is not resolved to the service name as
            // the framework does.
            serviceName = name;
        }

        /// <summary>
        /// Read from the service control manager on first use and kept.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (displayName == null)
                {
                    displayName = QueryDisplayName();
                }
                return displayName;
            }
        }

        /// <summary>
        /// Like the framework's, the status is read once and kept until Refresh.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (!status.HasValue)
                {
                    status = QueryStatus();
                }
                return status.Value;
            }
        }

        public void Refresh()
        {
            status = null;
        }

        /// <summary>
        /// Throws InvalidOperationException (with the Win32 error inside) when the service cannot
        /// be started, e.g. because it is already running.
        /// </summary>
        public void Start()
        {
            IntPtr scm = OpenManager();
            try
            {
                IntPtr service = OpenService(scm, SERVICE_START);
                try
                {
                    if (!StartServiceW(service, 0, IntPtr.Zero))
                    {
                        throw new InvalidOperationException(string.Format("Cannot start service {0} on computer '.'.", serviceName),
                            new Win32Exception(Marshal.GetLastWin32Error()));
                    }
                }
                finally
                {
                    CloseServiceHandle(service);
                }
            }
            finally
            {
                CloseServiceHandle(scm);
            }
            Refresh();
        }

        /// <summary>
        /// Sends the stop control. Throws InvalidOperationException when the service cannot take it,
        /// e.g. because it is not running.
        /// </summary>
        public void Stop()
        {
            IntPtr scm = OpenManager();
            try
            {
                IntPtr service = OpenService(scm, SERVICE_STOP);
                try
                {
                    // Only this service gets the stop control, whereas the framework's Stop first
                    // stops the running services that depend on it.
                    SERVICE_STATUS serviceStatus = new SERVICE_STATUS();
                    if (!ControlService(service, SERVICE_CONTROL_STOP, ref serviceStatus))
                    {
                        throw new InvalidOperationException(string.Format("Cannot stop {0} service on computer '.'.", serviceName),
                            new Win32Exception(Marshal.GetLastWin32Error()));
                    }
                }
                finally
                {
                    CloseServiceHandle(service);
                }
            }
            finally
            {
                CloseServiceHandle(scm);
            }
            Refresh();
        }

        /// <summary>
        /// Polls the status every 250 ms until it is the desired one; throws TimeoutException when
        /// the timeout has passed first.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime start = DateTime.UtcNow;
            Refresh();
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow - start > timeout)
                {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }
                Thread.Sleep(250);
                Refresh();
            }
        }

        public void Dispose()
        {
        }

        private ServiceControllerStatus QueryStatus()
        {
            IntPtr scm = OpenManager();
            try
            {
                IntPtr service = OpenService(scm, SERVICE_QUERY_STATUS);
                try
                {
                    SERVICE_STATUS serviceStatus = new SERVICE_STATUS();
                    if (!QueryServiceStatus(service, ref serviceStatus))
                    {
                        throw new InvalidOperationException(string.Format("Cannot open {0} service on computer '.'.", serviceName),
                            new Win32Exception(Marshal.GetLastWin32Error()));
                    }
                    return (ServiceControllerStatus)serviceStatus.dwCurrentState;
                }
                finally
                {
                    CloseServiceHandle(service);
                }
            }
            finally
            {
                CloseServiceHandle(scm);
            }
        }

        private string QueryDisplayName()
        {
            IntPtr scm = OpenManager();
            try
            {
                int length = 256;
                StringBuilder buffer = new StringBuilder(length + 1);
                if (!GetServiceDisplayNameW(scm, serviceName, buffer, ref length))
                {
                    int error = Marshal.GetLastWin32Error();
                    if (error != ERROR_INSUFFICIENT_BUFFER)
                    {
                        throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", serviceName),
                            new Win32Exception(error));
                    }
                    length++;
                    buffer = new StringBuilder(length + 1);
                    if (!GetServiceDisplayNameW(scm, serviceName, buffer, ref length))
                    {
                        throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", serviceName),
                            new Win32Exception(Marshal.GetLastWin32Error()));
                    }
                }
                return buffer.ToString();
            }
            finally
            {
                CloseServiceHandle(scm);
            }
        }

        private static IntPtr OpenManager()
        {
            IntPtr scm = OpenSCManagerW(null, null, SC_MANAGER_CONNECT);
            if (scm == IntPtr.Zero)
            {
                throw new InvalidOperationException("Cannot open Service Control Manager on computer '.'.",
                    new Win32Exception(Marshal.GetLastWin32Error()));
            }
            return scm;
        }

        private IntPtr OpenService(IntPtr scm, int access)
        {
            IntPtr service = OpenServiceW(scm, serviceName, access);
            if (service == IntPtr.Zero)
            {
                throw new InvalidOperationException(string.Format("Cannot open {0} service on computer '.'.", serviceName),
                    new Win32Exception(Marshal.GetLastWin32Error()));
            }
            return service;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SERVICE_STATUS
        {
            public int dwServiceType;
            public int dwCurrentState;
            public int dwControlsAccepted;
            public int dwWin32ExitCode;
            public int dwServiceSpecificExitCode;
            public int dwCheckPoint;
            public int dwWaitHint;
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenSCManagerW(string machineName, string databaseName, int access);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenServiceW(IntPtr scm, string serviceName, int access);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool QueryServiceStatus(IntPtr service, ref SERVICE_STATUS status);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StartServiceW(IntPtr service, int argumentCount, IntPtr arguments);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ControlService(IntPtr service, int control, ref SERVICE_STATUS status);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetServiceDisplayNameW(IntPtr scm, string serviceName, StringBuilder displayName, ref int length);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr handle);
    }
}
