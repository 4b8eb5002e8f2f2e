/*
 * Ensures a TLS certificate is bound on a port for every IPv4 address through the Windows HTTP
 * Server API, creating and storing a self-signed server certificate when no time-valid one exists.
 * EnsureCertificateInstalled asks HttpApiWrapper which application id owns the port's binding. It
 * then looks up a matching certificate in the LocalMachine personal store and either keeps the
 * binding, rebinds, or adds a new certificate and binds its hash. HttpApiWrapper runs
 * HttpInitialize before each native query, set or delete call and manages the unmanaged buffers
 * those calls use.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    public static class CertificateUtility
    {
        /// <summary>
        /// Marshals the HTTP Server API configuration calls; every unmanaged buffer here comes from
        /// AllocCoTaskMem and is released with FreeCoTaskMem.
        /// </summary>
        private static class HttpApiWrapper
        {
            /// <summary>
            /// The wildcard address makes each binding apply to all IPv4 addresses on the port
            /// rather than one interface.
            /// </summary>
            private const string AllIpsMask = "0.0.0.0";
            /// <summary>
            /// The configuration flag for HttpInitialize, which the service configuration functions
            /// require before they are called.
            /// </summary>
            private const uint HTTP_INITIALIZE_CONFIG = 0x00000002;

            /// <summary>
            /// Returns a Win32 error code and writes the size the output needs into pReturnLength,
            /// which GetCertificateInstalled relies on to size its buffer.
            /// </summary>
            [DllImport("httpapi.dll", CharSet = CharSet.None, ExactSpelling = false,
                SetLastError = true, EntryPoint = "HttpQueryServiceConfiguration")]
            private static extern uint HttpQueryServiceConfiguration(
                IntPtr serviceIntPtr, HttpServiceConfigId configId,
                IntPtr pInputConfigInfo, int inputConfigInfoLength,
                IntPtr pOutputConfigInfo, int outputConfigInfoLength,
                out int pReturnLength, IntPtr pOverlapped);

            [DllImport("httpapi.dll", CharSet = CharSet.None, ExactSpelling = false,
                SetLastError = true, EntryPoint = "HttpSetServiceConfiguration")]
            private static extern uint HttpSetServiceConfiguration(
                IntPtr serviceIntPtr, HttpServiceConfigId configId,
                IntPtr pConfigInformation, int configInformationLength,
                IntPtr pOverlapped);

            [DllImport("httpapi.dll", CharSet = CharSet.None, ExactSpelling = false,
                SetLastError = true, EntryPoint = "HttpDeleteServiceConfiguration")]
            private static extern uint HttpDeleteServiceConfiguration(
                IntPtr serviceIntPtr, HttpServiceConfigId configId,
                IntPtr pConfigInformation, int configInformationLength,
                IntPtr pOverlapped);

            [DllImport("httpapi.dll", CharSet = CharSet.None, ExactSpelling = false,
                SetLastError = true, EntryPoint = "HttpInitialize")]
            private static extern uint HttpInitialize(HTTPAPI_VERSION Version, uint Flags, IntPtr pReserved);

            /// <summary>
            /// Returns Guid.Empty when the port has no SSL binding, otherwise the application id
            /// stored with the existing binding.
            /// </summary>
            public static Guid GetPortBoundAppId(int port)
            {
                InitializeHttpApi();
                IntPtr pIpPort = GetSocketAddress(AllIpsMask, port);
                IntPtr pOutputConfigInfo;
                uint retVal = GetCertificateInstalled(pIpPort, out pOutputConfigInfo);
                // FileNotFound is how the API reports that no binding exists for this address and
                // port, so it is not treated as a failure.
                if (retVal == (uint)HTTPAPI_ERRORCODES.FileNotFound)
                {
                    return Guid.Empty;
                }
                if (retVal != (uint)HTTPAPI_ERRORCODES.NoError)
                {
                    throw new InvalidOperationException(string.Format("Failed to check certificate bound to a port {0}.", port));
                }

                // The output buffer holds an HTTP_SERVICE_CONFIG_SSL_SET, so it can be read back
                // with the same managed layout used for setting.
                var output = (HTTP_SERVICE_CONFIG_SSL_SET)Marshal.PtrToStructure(pOutputConfigInfo, typeof(HTTP_SERVICE_CONFIG_SSL_SET));
                Marshal.FreeCoTaskMem(pIpPort);
                Marshal.FreeCoTaskMem(pOutputConfigInfo);

                return output.ParamDesc.AppId;
            }

            /// <summary>
            /// Creates a binding of the certificate hash to the wildcard address and port, tagged
            /// with appId; any nonzero result throws.
            /// </summary>
            public static void BindSslCertificate(int port, byte[] hash, Guid appId)
            {
                InitializeHttpApi();
                var ipPort = GetSocketAddress(AllIpsMask, port);

                // Pinning keeps the hash array from moving while native code reads it through
                // pSslHash; it stays pinned until the set call returns.
                var hGCHandle = GCHandle.Alloc(hash, GCHandleType.Pinned);
                uint returnCode;

                // The zero and null parameters leave revocation, CTL and flag settings at the API
                // defaults.
                var sslSet = new HTTP_SERVICE_CONFIG_SSL_SET
                {
                    KeyDesc = { pIpPort = ipPort },
                    ParamDesc = new HTTP_SERVICE_CONFIG_SSL_PARAM
                    {
                        SslHashLength = hash.Length,
                        pSslHash = hGCHandle.AddrOfPinnedObject(),
                        AppId = appId,
                        pSslCertStoreName = null,
                        DefaultCertCheckMode = 0,
                        DefaultRevocationFreshnessTime = 0,
                        DefaultRevocationUrlRetrievalTimeout = 0,
                        pDefaultSslCtlIdentifier = null,
                        pDefaultSslCtlStoreName = null,
                        DefaultFlags = 0
                    }
                };

                var sslSetSize = Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET));
                IntPtr pInputConfigInfo = Marshal.AllocCoTaskMem(sslSetSize);
                // fDeleteOld is false because the buffer is freshly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(sslSet, pInputConfigInfo, false);

                returnCode = HttpSetServiceConfiguration(IntPtr.Zero, HttpServiceConfigId.HttpServiceConfigSslCertInfo, pInputConfigInfo, sslSetSize, IntPtr.Zero);
                // The pin and both buffers are released before the result is checked, so the
                // exception path leaks none of them.
                hGCHandle.Free();
                Marshal.FreeCoTaskMem(pInputConfigInfo);
                Marshal.FreeCoTaskMem(ipPort);
                if (returnCode != 0)
                {
                    throw new InvalidOperationException(string.Format("Failed to bind certificate to a port {0}.", port));
                }
            }

            /// <summary>
            /// Reads the current binding and passes the returned structure back as the delete key;
            /// throws if the lookup fails, including when no binding exists.
            /// </summary>
            public static void DeleteCertificateBinding(int port)
            {
                InitializeHttpApi();
                var pIpPort = GetSocketAddress(AllIpsMask, port);
                IntPtr pOutputConfigInfo;
                uint result = GetCertificateInstalled(pIpPort, out pOutputConfigInfo);

                if (result != (uint)HTTPAPI_ERRORCODES.NoError)
                {
                    Marshal.FreeCoTaskMem(pIpPort);
                    Marshal.FreeCoTaskMem(pOutputConfigInfo);
                    throw new InvalidOperationException(string.Format("Failed to get certificate info from a port {0}.", port));
                }

                // The queried buffer already holds the key with its address pointer, so it serves
                // directly as the delete input.
                result = HttpDeleteServiceConfiguration(IntPtr.Zero, HttpServiceConfigId.HttpServiceConfigSslCertInfo, pOutputConfigInfo, Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_SET)), IntPtr.Zero);
                Marshal.FreeCoTaskMem(pOutputConfigInfo);
                Marshal.FreeCoTaskMem(pIpPort);

                if (result != (uint)HTTPAPI_ERRORCODES.NoError)
                {
                    throw new InvalidOperationException(string.Format("Failed to delete certificate binding for a port {0}.", port));
                }
            }

            /// <summary>
            /// Runs an exact-match query for the given address; the caller owns and must free
            /// pOutputConfigInfo, while the input buffer is freed here.
            /// </summary>
            private static uint GetCertificateInstalled(IntPtr pIpPort, out IntPtr pOutputConfigInfo)
            {
                pOutputConfigInfo = IntPtr.Zero;
                var inputConfigInfoSet = new HTTP_SERVICE_CONFIG_SSL_QUERY
                {
                    QueryDesc = HTTP_SERVICE_CONFIG_QUERY_TYPE.HttpServiceConfigQueryExact,
                    KeyDesc =
                    {
                        pIpPort = pIpPort
                    },
                    dwToken = 0
                };

                int inputConfigInfoSetSize = Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_QUERY));
                IntPtr pInputConfigInfoSet = Marshal.AllocCoTaskMem(inputConfigInfoSetSize);
                Marshal.StructureToPtr(inputConfigInfoSet, pInputConfigInfoSet, false);

                // The first call uses a zero-length buffer so the API reports the real size in
                // returnLength.
                int pOutputConfigInfoSize = 0;
                pOutputConfigInfo = Marshal.AllocCoTaskMem(pOutputConfigInfoSize);

                int returnLength;

                uint result = HttpQueryServiceConfiguration(IntPtr.Zero, HttpServiceConfigId.HttpServiceConfigSslCertInfo,
                        pInputConfigInfoSet, Marshal.SizeOf(inputConfigInfoSet), pOutputConfigInfo, pOutputConfigInfoSize, out returnLength,
                        IntPtr.Zero);

                // On InsufficientBuffer the buffer is reallocated to returnLength and the query
                // repeated; any other first result is returned as is.
                if (result == (uint)HTTPAPI_ERRORCODES.InsufficientBuffer)
                {
                    pOutputConfigInfoSize = returnLength;
                    Marshal.FreeCoTaskMem(pOutputConfigInfo);
                    pOutputConfigInfo = Marshal.AllocCoTaskMem(Convert.ToInt32(pOutputConfigInfoSize));
                    result = HttpQueryServiceConfiguration(IntPtr.Zero, HttpServiceConfigId.HttpServiceConfigSslCertInfo,
                        pInputConfigInfoSet, Marshal.SizeOf(inputConfigInfoSet), pOutputConfigInfo, pOutputConfigInfoSize, out returnLength,
                        IntPtr.Zero);
                }

                Marshal.FreeCoTaskMem(pInputConfigInfoSet);
                return result;
            }

            /// <summary>
            /// Builds a native sockaddr for an IPv4 endpoint and returns an unmanaged pointer the
            /// caller must free.
            /// </summary>
            private static IntPtr GetSocketAddress(string ip, int port)
            {
                var ipep = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(ip), port);
                var socketAddress = ipep.Serialize();
                var sa = new sockaddr
                {
                    sa_family = (ushort)System.Net.Sockets.AddressFamily.InterNetwork,
                    sa_data = new byte[14]
                };

                // Copy port, IPv4 address, and padding
                for (int i = 0; i < sa.sa_data.Length; i++)
                {
                    // Serialize puts the family in bytes 0 and 1, so bytes 2 to 15 are the
                    // network-order port, the four address bytes and zero padding; port 443 gives
                    // sa_data[0]=0x01, sa_data[1]=0xBB.
                    sa.sa_data[i] = socketAddress[i + 2];
                }

                // Two bytes of family plus 14 data bytes give the 16-byte sockaddr that SSL keys
                // point to.
                int size = Marshal.SizeOf(typeof(sockaddr));
                var unmanagedAddr = Marshal.AllocCoTaskMem(size);
                Marshal.StructureToPtr(sa, unmanagedAddr, false);

                return unmanagedAddr;
            }

            /// <summary>
            /// Every public wrapper method calls this first; a nonzero result throws before any
            /// configuration call is made.
            /// </summary>
            private static void InitializeHttpApi()
            {
                HTTPAPI_VERSION hTTPAPI_VERSION = new HTTPAPI_VERSION(1, 0);
                uint result = HttpInitialize(hTTPAPI_VERSION, HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
                if (result != (uint)HTTPAPI_ERRORCODES.NoError)
                {
                    throw new InvalidOperationException("Failed to initialize HTTP API.");
                }
            }

            /// <summary>
            /// Two ushorts packed on 2 bytes match the native version structure passed by value.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 2)]
            private struct HTTPAPI_VERSION
            {
                public ushort MajorVersion;
                public ushort MinorVersion;

                public HTTPAPI_VERSION(ushort majorVersion, ushort minorVersion)
                {
                    MajorVersion = majorVersion;
                    MinorVersion = minorVersion;
                }
            }

            private enum HTTPAPI_ERRORCODES
            {
                NoError = 0,
                FileNotFound = 0x00000002,
                InsufficientBuffer = 0x0000007A
            }

            /// <summary>
            /// Values must match the native enum; only Exact is used, with token 0.
            /// </summary>
            private enum HTTP_SERVICE_CONFIG_QUERY_TYPE
            {
                HttpServiceConfigQueryExact = 0,
                HttpServiceConfigQueryNext,
                HttpServiceConfigQueryMax
            }

            /// <summary>
            /// Key structure holding only the pointer to the sockaddr built by GetSocketAddress.
            /// </summary>
            private struct HTTP_SERVICE_CONFIG_SSL_KEY
            {
                public IntPtr pIpPort;
            }

            /// <summary>
            /// Unicode marshalling turns the string fields into wide-string pointers; null strings
            /// marshal as null pointers.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            private struct HTTP_SERVICE_CONFIG_SSL_PARAM
            {
                public int SslHashLength;
                public IntPtr pSslHash;
                public Guid AppId;
                [MarshalAs(UnmanagedType.LPWStr)] public string pSslCertStoreName;
                public uint DefaultCertCheckMode;
                public int DefaultRevocationFreshnessTime;
                public int DefaultRevocationUrlRetrievalTimeout;
                [MarshalAs(UnmanagedType.LPWStr)] public string pDefaultSslCtlIdentifier;
                [MarshalAs(UnmanagedType.LPWStr)] public string pDefaultSslCtlStoreName;
                public uint DefaultFlags;
            }

            private struct HTTP_SERVICE_CONFIG_SSL_QUERY
            {
                public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;
                public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
                public uint dwToken;
            }

            /// <summary>
            /// Key first, then parameters, matching the native layout so StructureToPtr and
            /// PtrToStructure round-trip it.
            /// </summary>
            private struct HTTP_SERVICE_CONFIG_SSL_SET
            {
                public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
                public HTTP_SERVICE_CONFIG_SSL_PARAM ParamDesc;
            }

            /// <summary>
            /// Order fixes the numeric ids passed to native code, so HttpServiceConfigSslCertInfo
            /// is 1; members must not be reordered.
            /// </summary>
            private enum HttpServiceConfigId
            {
                HttpServiceConfigIpListenList = 0,
                HttpServiceConfigSslCertInfo,
                HttpServiceConfigUrlAclInfo,
                HttpServiceConfigTimeout,
                HttpServiceConfigCache,
                HttpServiceConfigSslSniCertInfo,
                HttpServiceConfigSslCcsCertInfo,
                HttpServiceConfigSetting,
                HttpServiceConfigSslCertInfoEx,
                HttpServiceConfigSslSniCertInfoEx,
                HttpServiceConfigSslCcsCertInfoEx,
                HttpServiceConfigSslScopedCcsCertInfo,
                HttpServiceConfigSslScopedCcsCertInfoEx,
                HttpServiceConfigMax,
            }

            private struct sockaddr
            {
                public ushort sa_family;

                /// <summary>
                /// ByValArray with 14 elements embeds the bytes inline, so the array must hold
                /// exactly 14 entries before StructureToPtr.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public byte[] sa_data;
            }
        }

        /// <summary>
        /// Provider type used together with the named provider for the key container
        /// CreateCertificate makes.
        /// </summary>
        private const int EnhancedRsaAesCryptoProviderIdentifier = 24;
        private const string EnhancedRsaAesCryptoProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider";
        private const string CommonNameTemplate = "CN={0}, O={1}, C={2}";
        private const string CommonName = "GartevoLpr_Server";
        private const string Organization = "Example Security Systems Ltd";
        private const string Country = "DE";
        private const int KeySize = 4096;
        private const string ServerAuthenticationOid = "1.3.6.1.5.5.7.3.1";
        /// <summary>
        /// Default validity in years, shortened when it would pass CertificateUsageDeadline.
        /// </summary>
        private const int CertificateValidityDurationYears = 2;

        /// <summary>
        /// Shared by every binding made here and compared against an existing binding to tell
        /// whether this assembly owns the port.
        /// </summary>
        private static readonly Guid AppId;
        private static readonly DateTimeOffset CertificateUsageDeadline = new DateTimeOffset(new DateTime(2029, 12, 31));

        /// <summary>
        /// Requires the executing assembly to carry a GuidAttribute; attr[0] fails on an assembly
        /// without one, making the type unusable.
        /// </summary>
        static CertificateUtility()
        {
            var attr = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), true);
            AppId = Guid.Parse(((GuidAttribute)attr[0]).Value);
        }
        
        /// <summary>
        /// Returns false only when another application id owns the port's binding; otherwise leaves
        /// a valid certificate bound to AppId and returns true.
        /// </summary>
        public static bool EnsureCertificateInstalled(int port)
        {
            using (var certificateStore = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                var boundAppId = HttpApiWrapper.GetPortBoundAppId(port);
                // A binding from a different application is left untouched and reported as a
                // conflict.
                if (boundAppId != Guid.Empty && boundAppId != AppId)
                {
                    return false;
                }

                certificateStore.Open(OpenFlags.ReadWrite);

                // validOnly is false so self-signed certificates, which do not chain to a trusted
                // root, are still found; the second filter drops expired or not-yet-valid ones.
                X509Certificate2Collection certCollection = certificateStore
                    .Certificates.Find(X509FindType.FindBySubjectName, CommonName, false)
                    .Find(X509FindType.FindByTimeValid, DateTime.Now, false);

                // An own binding with a valid certificate is kept as is; without one, the binding
                // is deleted so a new one can be set for the same key.
                if (boundAppId == AppId)
                {
                    if (certCollection.Count > 0)
                    {
                        return true;
                    }
                    HttpApiWrapper.DeleteCertificateBinding(port);
                }

                X509Certificate2 certificate;
                // Reuses the first matching certificate; only when none matches is a new one
                // created and persisted to the store.
                if (certCollection.Count > 0)
                {
                    certificate = certCollection[0];
                }
                else
                {
                    certificate = CreateCertificate();
                    certificateStore.Add(certificate);
                }
                HttpApiWrapper.BindSslCertificate(port, certificate.GetCertHash(), AppId);

                return true;
            }
        }
        
        /// <summary>
        /// Creates a self-signed RSA certificate for server authentication, valid from a day ago
        /// until the earlier of two years from now or CertificateUsageDeadline.
        /// </summary>
        private static X509Certificate2 CreateCertificate()
        {
            // A fresh GUID names a new key container in the machine key store, so each created
            // certificate gets its own persisted key.
            var csp = new CspParameters(EnhancedRsaAesCryptoProviderIdentifier, EnhancedRsaAesCryptoProviderName, Guid.NewGuid().ToString())
            {
                Flags = CspProviderFlags.UseMachineKeyStore
            };
            var rsaCryptoServiceProvider = new RSACryptoServiceProvider(KeySize, csp);
            var certificateRequest = new CertificateRequest(string.Format(CommonNameTemplate, CommonName, Organization, Country), rsaCryptoServiceProvider, System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
            // The true flag marks the server-authentication usage extension as critical.
            certificateRequest.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid(ServerAuthenticationOid) }, true));
            var subjectAltNameBuilder = new SubjectAlternativeNameBuilder();
            subjectAltNameBuilder.AddDnsName(CommonName);
            // Build(true) marks the subject alternative name, which repeats the common name as a
            // DNS name, as critical.
            certificateRequest.CertificateExtensions.Add(subjectAltNameBuilder.Build(true));
            // Caps expiry at the deadline: a certificate made one year before it expires at the
            // deadline, not two years later.
            var certificateExpirationDate = DateTimeOffset.Now.AddYears(CertificateValidityDurationYears) >= CertificateUsageDeadline
                ? CertificateUsageDeadline
                : DateTimeOffset.Now.AddYears(CertificateValidityDurationYears);
            var certificate = certificateRequest.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), certificateExpirationDate);
            // The friendly name matches CommonName, the same value the subject-name search in
            // EnsureCertificateInstalled looks for.
            certificate.FriendlyName = CommonName;
            return certificate;
        }
    }
}
