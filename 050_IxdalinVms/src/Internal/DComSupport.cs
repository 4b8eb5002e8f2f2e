using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Internal
{
	/// <summary>
	/// The DComSupport class initializes the DCom security.
	/// </summary>
	public class DComSupport
	{
		/// <summary>
		/// The RpcImpers is used to set the appropriate value for the RpcImpers in the CoInitializeSecurity().
		/// </summary>
		public enum RpcImpers
		{
			/// <summary>
			/// Default.
			/// </summary>
			Default = 0,
			/// <summary>
			/// Anonymous.
			/// </summary>
			Anonymous = 1,
			/// <summary>
			/// Identify.
			/// </summary>
			Identify = 2,
			/// <summary>
			/// Impersonate.
			/// </summary>
			Impersonate = 3,
			/// <summary>
			/// Delegate.
			/// </summary>
			Delegate = 4,
		};

		/// <summary>
		/// The RpcLevel is used to set the appropriate value for the RpcLevel in the CoInitializeSecurity().
		/// </summary>
		public enum RpcLevel
		{
			/// <summary>
			/// Default.
			/// </summary>
			Default = 0,
			/// <summary>
			/// None.
			/// </summary>
			None = 1,
			/// <summary>
			/// Connect.
			/// </summary>
			Connect = 2,
			/// <summary>
			/// Call.
			/// </summary>
			Call = 3,
			/// <summary>
			/// Pkt.
			/// </summary>
			Pkt = 4,
			/// <summary>
			/// Packet integrity.
			/// </summary>
			PktIntegrity = 5,
			/// <summary>
			/// Packet privacy.
			/// </summary>
			PktPrivacy = 6,
		};

		#region Imports

		/// <summary>
		/// Initializes the security layer for the DCOM library. Initialize this before any clients may connect.
		/// </summary>
		/// <param name="pVoid">Security descriptor for the connection/communication.</param>
		/// <param name="cAuthSvc">Count of -1 indicates let DCOM choose what to use.</param>
		/// <param name="asAuthSvc">List of authentication services.</param>
		/// <param name="pReserved1">Unused.</param>
		/// <param name="level">Authentication level chosen for communication.</param>
		/// <param name="impers">Impersonation level chosen for communication.</param>
		/// <param name="pAuthList">Points to an array of pointers to SOLE_AUTHENTICATION_INFO structures.</param>
		/// <param name="dwCapabilities">Indicates the capabilities of the client or server process.</param>
		/// <param name="pReserved3">Pointer to a secondary SECURITY_DESCRIPTOR structure.</param>
		/// <returns>HRESULT error code.</returns>
		[DllImport(@"ole32.dll")]
		public static extern int CoInitializeSecurity(IntPtr pVoid, int cAuthSvc, IntPtr asAuthSvc, IntPtr pReserved1, RpcLevel level, RpcImpers impers, IntPtr pAuthList, int dwCapabilities, IntPtr pReserved3);

		#endregion //Imports
	}
}
