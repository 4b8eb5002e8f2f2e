using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Ixdalin.Diagnostics
{
    /// <summary>
    /// A process with what System.Diagnostics.Process does not tell: its parent's id.
    /// </summary>
    public sealed class Process
    {
        private readonly int id;

        private Process(int id)
        {
            this.id = id;
        }

        public static Process GetCurrentProcess()
        {
            using (var process = System.Diagnostics.Process.GetCurrentProcess())
            {
                return new Process(process.Id);
            }
        }

        /// <summary>
        /// The id of the process that started this one; on Windows 0 when the query fails.
        /// </summary>
        public int ParentId
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    // /proc/<pid>/stat is "pid (comm) state ppid ..."; comm may hold spaces and
                    // brackets, so fields are counted from the last ')'.
                    string stat = File.ReadAllText("/proc/" + id + "/stat");
                    string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                    return int.Parse(fields[1]);
                }

                using (var process = System.Diagnostics.Process.GetProcessById(id))
                {
                    var information = new PROCESS_BASIC_INFORMATION();
                    int returnLength;
                    int status = NtQueryInformationProcess(process.Handle, ProcessBasicInformation, ref information, Marshal.SizeOf(information), out returnLength);
                    return status == 0 ? information.InheritedFromUniqueProcessId.ToInt32() : 0;
                }
            }
        }

        /// <summary>
        /// Ends the process at once, without running finalizers or shutdown code.
        /// </summary>
        public void Kill()
        {
            using (var process = System.Diagnostics.Process.GetProcessById(id))
            {
                process.Kill();
            }
        }

        private const int ProcessBasicInformation = 0;

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_BASIC_INFORMATION
        {
            public IntPtr ExitStatus;
            public IntPtr PebBaseAddress;
            public IntPtr AffinityMask;
            public IntPtr BasePriority;
            public IntPtr UniqueProcessId;
            public IntPtr InheritedFromUniqueProcessId;
        }

        [DllImport("ntdll.dll")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass, ref PROCESS_BASIC_INFORMATION processInformation, int processInformationLength, out int returnLength);
    }
}
