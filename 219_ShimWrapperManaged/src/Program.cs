/*
 * Initializes COM on the startup thread as a single-threaded apartment, then sets process-wide COM
 * security, then loads an assembly by name and runs its entry point. The security call must come
 * first, because COM accepts it only once per process and only before interfaces are marshalled.
 * Any failing HRESULT becomes an InvalidOperationException whose message shows the code as eight
 * hex digits.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ShimWrapper.Managed
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            SetCOMSecurity();
            Start();
        }

        private static void Start()
        {
            try
            {
                var configWizardApp = Assembly.Load("Ixdalin.Vms.ConfigWizard.ConfigWizardApp");
                // Passing null as the argument list suits an entry point that takes no parameters.
                configWizardApp.EntryPoint.Invoke(null, null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void SetCOMSecurity()
        {
            int hresult = SafeNativeMethods.CoInitializeEx(IntPtr.Zero, COInitiates.ApartmentThreaded);
            // Only negative HRESULTs are failures, so a success code such as S_FALSE passes.
            // S_FALSE means COM was already initialized on this thread.
            if (hresult < 0)
                throw new InvalidOperationException("CoInitializeEx failed! ErrorCode: 0x" + hresult.ToString("X8"));
            // The -1 lets COM choose the authentication services. RpcLevel.None requests no
            // authentication, and RpcImp.Identify lets servers identify the caller but not
            // impersonate it.
            hresult = SafeNativeMethods.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, RpcLevel.None, RpcImp.Identify, IntPtr.Zero, 0, IntPtr.Zero);
            if (hresult < 0)
                throw new InvalidOperationException("CoInitializeSecurity failed! ErrorCode: 0x" + hresult.ToString("X8"));
        }
    }

    [Flags]
    public enum COInitiates
    {
        None = 0,
        ApartmentThreaded = 2,
        DisableOle1Dde = 4,
        SpeedOverMemory = 8
    }

	public enum RpcImp
    {
        Default = 0,
        Anonymous = 1,
        Identify = 2,
        Impersonate = 3,
        Delegate = 4
    }

    public enum RpcLevel
    {
        Default = 0,
        None = 1,
        Connect = 2,
        Call = 3,
        PartitionKnowledgeTable = 4,
        PartitionKnowledgeTableIntegrity = 5,
        PartitionKnowledgeTablePrivacy = 6
    }

    /// <summary>
    /// SafeNativeMethods provide access to unmanaged COM initialization methods.
    /// </summary>
    internal static class SafeNativeMethods
    {
        [DllImport("ole32.dll")]
        public static extern int CoInitializeSecurity(
            IntPtr ptr,
            int authSvc,
            IntPtr ptrAuthSvc,
            IntPtr reserved1,
            RpcLevel level,
            RpcImp imp,
            IntPtr authList,
            int capabilities,
            IntPtr reserved3);

        [DllImport("ole32.dll")]
        public static extern int CoInitializeEx(IntPtr reserved, COInitiates coInitiates);
    }
}
