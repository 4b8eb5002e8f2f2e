/*
 * Describes an SMTP device's settings: server name, sender address, port, SSL flag, timeout,
 * authentication method and credentials. Each property reads and writes through the base class
 * indexer, passing the MethodInfo of the accessor that is running. The constructor gives every
 * setting except UserName and Password a default.
 */
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Smtp
{
    [DataClass(typeof(SmtpPackage))]
    public class SmtpDeviceDataObject : DeviceDataObject
    {
        public const string DEFAULT_SMTP_SERVER_NAME = "localhost";
        /// <summary>
        /// Besides being the constructor default, SmtpPackage.Upgrade writes this value into every
        /// stored SmtpDeviceDataObject when upgrading to major version 2, so changing it also
        /// changes what that upgrade writes.
        /// </summary>
        public const string DEFAULT_SMTP_SENDER_ADDRESS = "sender@mail.example";

        /// <summary>
        /// Per the AuthentificationMethod summary, 0 means no authentication, so new devices need
        /// no UserName or Password.
        /// </summary>
        public const int DEFAULT_AUTHENTIFICATION_METHOD = 0;
        public const int DefaultPort = 25;
        public const int DefaultSslPort = 587;
        public const int DEFAULT_TIMEOUT = 120;
        public const bool DefaultSslConnection = true;

        public SmtpDeviceDataObject()
            : base()
        {
            SmtpServerName = DEFAULT_SMTP_SERVER_NAME;
            SmtpSenderAddress = DEFAULT_SMTP_SENDER_ADDRESS;
            AuthentificationMethod = DEFAULT_AUTHENTIFICATION_METHOD;
            // New devices use DefaultSslPort (587) rather than DefaultPort (25), which matches
            // UseSsl defaulting to true; keep the two in step if either default changes.
            PortNr = DefaultSslPort;
            Connectiontimeout = DEFAULT_TIMEOUT;
            UseSsl = DefaultSslConnection;
        }

		/// <summary>
        /// The connection timeout
        /// </summary>
        [DataMember]
        public int Connectiontimeout
        {
            // Unboxing a null with (int) throws, so this getter depends on a value having been
            // stored, as the constructor does.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

		/// <summary>
        /// Whether the connection uses SSL
        /// </summary>
        [DataMember]
        public bool UseSsl
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }


		/// <summary>
        /// The Port Nr.
        /// </summary>
        [DataMember]
        public int PortNr
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Authenification Method: 
        /// 0 = none
        /// 1 = plain: plain text
        /// 2 = login: base64 encoded text
        /// </summary>
        [DataMember]
        public int AuthentificationMethod
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// User name (optional if authenfication is disabled)
        /// </summary>
        [DataMember]
        public string UserName
        {
            // UserName and Password are not set by the constructor; unlike the int and bool
            // getters, a null value passes through the (string) cast.
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Password (optional if authenfication is disabled)
        /// </summary>
        [DataMember]
        public string Password
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// IP address of SMTP SERVER
        /// </summary>
        [DataMember]
        public string SmtpServerName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The Sender e-mail address
        /// </summary>
        [DataMember]
        public string SmtpSenderAddress
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
    }
}
