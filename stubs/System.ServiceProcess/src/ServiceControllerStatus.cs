// Stand-in for System.ServiceProcess.ServiceControllerStatus of the .NET Framework (see ServiceController.cs).
// The values are the Win32 SERVICE_STATUS.dwCurrentState codes.
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }
}
