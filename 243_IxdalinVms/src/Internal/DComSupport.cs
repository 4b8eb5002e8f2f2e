using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Internal
{
    /// <summary>
    /// Wrapper functions for COM/OLE functions dealing with their security model.
    /// </summary>
    public class DComSupport
    {
        /// <summary>
        /// The functions involved can only be called once per process, at initialization, and programmers are warned not to call them while any threads are started. 
        /// In reality, the _second_ call to CoInitializeSecurity is dropped and E_FAIL is returned, so the order of function calls is _very_ important.
        /// Documentation for this function is the same as described in DComSupport-Readme.txt.
        /// </summary>
        /// <remarks>https://docs.microsoft.com/de-de/windows/win32/api/combaseapi/nf-combaseapi-coinitializesecurity</remarks>
        /// <remarks>Changes to any of the parameters handling are WELCOME, as long as they are based on fact and are submitted to people in the know.</remarks>
        /// <param name="pVoid">Points to security descriptor. Format retrieved from string or self-generated IID.</param>
        /// <param name="cAuthSvc">Count of entries in asAuthSvc.  
        /// Negative value indicates COM should do the picking.
        /// Unless you have special requirements, use the default value (-1).
        /// </param>
        /// <param name="asAuthSvc">Array of names to register.
        /// Unless you have special requirements set this parameter to NULL and let it default to the package (main) security.</param>
        /// <param name="pReserved1">Reserved for future use; must be NULL.</param>
        /// <param name="level">authentication level.  RPC_C_AUTHN_LEVEL_NONE disables all security tracking.</param>
        /// <param name="impers">impersonation level.  RPC_C_IMP_LEVEL_IDENTIFY simply gives the server a token for identification without allowing server manipulation of security information.</param>
        /// <param name="pAuthList">SOLE_AUTHENTICATION_SERVICE list.  Which authentication and authorization of the server is to be carried out of the first parameter.</param>
        /// <param name="dwCapabilities">Used in conjunction with pAuthList. Unless you have special requirements, use the default value.</param>
        /// <param name="pReserved3">Reserved for future use; must be NULL.</param>
        /// <returns>Result from the low-level Win32 function C function.</returns>
        [DllImport("ole32.dll")]
        public static extern int CoInitializeSecurity(
              IntPtr pVoid,
              int cAuthSvc,
              IntPtr asAuthSvc,
              IntPtr pReserved1,
              RpcLevel level,
              RpcImpers impers,
              IntPtr pAuthList,
              int dwCapabilities,
              IntPtr pReserved3);

        /// <summary>
        /// Client authentication level.
        /// </summary>
        public enum RpcLevel
        {
            /// <summary>
            /// Default authentication level for security blanket; used in a call to the IClientSecurity::QueryBlanket method.
            /// </summary>
            Default = 0,

            /// <summary>
            /// No authentication performed.
            /// </summary>
            None = 1,

            /// <summary>
            /// The credentials of the client are used only when a new communication channel with the server is established. 
            /// At the start of a client/server communication session, the server and client cooperate to create a security context that is attached to the communication channel. 
            /// On each call from client to server, the relevant fields in the call are marked to indicate that they are to be encrypted. 
            /// Authenticate each message only when the associated call is made. Note that when using the connection mode, the client identity is available throughout the lifetime of the connection. 
            /// Specifically, the identity is available even when there are no explicit client calls pending in the server.
            /// </summary>
            /// <remarks>Current documentation is as described in DComSupport-Readme.txt.</remarks>
            Connect = 2,

            /// <summary>
            /// Authenticate only at the beginning of each remote procedure call when the server receives the request. 
            /// Does not apply to remote activations. 
            /// Subsequent packets are not authenticated (but are verified for integrity). 
            /// Prevents unauthorized users from sending a call to the server, but does not prevent a hostile user from tampering with the call after authentication. 
            /// </summary>
            /// <remarks>Current documentation is as described in DComSupport-Readme.txt.</remarks>
            Call = 3,

            /// <summary>
            /// Authenticate only that all data received is from the expected client (not from unknown clients or imposters). 
            /// Verify that none of the data transferred between client and server has been modified. 
            /// Ensure that the data was not replayed by an unauthorized source between the original request and the authentication.
            /// </summary>
            /// <remarks>Current documentation is as described in DComSupport-Readme.txt.</remarks>
            Pkt = 4,

            /// <summary>
            /// Authenticate and verify that none of the data transferred between client and server has been modified.
            /// </summary>
            /// <remarks>Current documentation is as described in DComSupport-Readme.txt.</remarks>
            PktIntegrity = 5,

            /// <summary>
            /// Authenticate, verify the authenticity, and encrypt the argument values of each remote procedure call. 
            /// This is the most secure authorization setting. 
            /// In addition to call-level authentication, where the credentials of the client are verified on the first call to the server, credentials are also verified at the beginning of each call.
            /// Each packet of data received by the server is checked to verify that it originated from the same client that initiated the call. 
            /// Also provides the services specified by the RPC_C_AUTHN_LEVEL_PKT_INTEGRITY level.
            /// Mutual authentication valid.
            /// When the pAuthList array of structures is non-null and the AuthnSvc member of the SOLE_AUTHENTICATION_SERVICE structure is set to RPC_C_AUTHN_WINNT, RPC_C_AUTHN_LEVEL_PKT_PRIVACY affects cloaking only, not mutual authentication. 
            /// Establish the identity of the client process at the server by using NTLM and the authentication information defined in SOLE_AUTHENTICATION_SERVICE.
            /// Do not use the identify information for access checks (impersonation). 
            /// Servers should use the client process identity for auditing purposes.
            /// </summary>
            PktPrivacy = 6
        }

        /// <summary>
        /// Identity level.
        /// </summary>
        public enum RpcImpers
        {
            /// <summary>
            /// Default impersonation.
            /// </summary>
            Default = 0,

            /// <summary>
            /// None public identity.
            /// </summary>
            Anonymous = 1,

            /// <summary>
            /// Obtain the client identity. Allows the server to identify (but not impersonate) the client.
            /// </summary>
            Identify = 2,

            /// <summary>
            /// Allows server to impersonate the client's security context while acting on behalf of the client.
            /// </summary>
            /// <remarks>Current documentation is as described in DComSupport-Readme.txt.</remarks>
            Impersonate = 3,

            /// <summary>
            /// Allows server to impersonate the client's security context on remote system while is acting on behalf of the client.
            /// </summary>
            /// <remarks>Current documentation is as described in DComSupport-Readme.txt.</remarks>
            Delegate = 4
        }
    }
}
