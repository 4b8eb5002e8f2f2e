using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Win32
{
    /// <summary>
    /// dwStartType values of CreateService.
    /// </summary>
    public enum ServiceStartType : uint
    {
        Automatic = 0x00000002, // SERVICE_AUTO_START
        Manual = 0x00000003, // SERVICE_DEMAND_START
        Disabled = 0x00000004 // SERVICE_DISABLED
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SERVICE_STATUS
    {
        public uint dwServiceType;
        public uint dwCurrentState;
        public uint dwControlsAccepted;
        public uint dwWin32ExitCode;
        public uint dwServiceSpecificExitCode;
        public uint dwCheckPoint;
        public uint dwWaitHint;
    }

    /// <summary>
    /// SERVICE_DESCRIPTION (ANSI), info level SERVICE_CONFIG_DESCRIPTION of ChangeServiceConfig2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ServiceDescription
    {
        public string lpDescription;

        public ServiceDescription(string description)
        {
            this.lpDescription = description;
        }
    }

    /// <summary>
    /// SERVICE_FAILURE_ACTIONS (ANSI), info level SERVICE_CONFIG_FAILURE_ACTIONS of ChangeServiceConfig2.
    /// lpsaActions points to cActions SC_ACTION entries (type, delay in ms).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ServiceFailureActions
    {
        public int dwResetPeriodSeconds;
        public string lpRebootMsg;
        public string lpCommand;
        public int cActions;
        public IntPtr lpsaActions;
    }
}
