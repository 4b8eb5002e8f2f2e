/*
 * Enumerations exchanged by the authentication service: how credentials are read, which kind of
 * application logs on, and what the attempt came to. Each starts at 0 and counts up by one in
 * declaration order. DataContractSerializer writes the member name, so reordering changes the
 * numeric values while renaming changes the wire text. A member without [EnumMember] cannot be
 * serialized.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How the credentials of a log-on are to be read.
    /// </summary>
    [DataContract]
    public enum AuthenticationMode
    {
        /// <summary>
        /// Password is 0, the value an unset field of this type holds; counting on from there,
        /// SingleFactor ends the list at 12.
        /// </summary>
        [EnumMember] Password = 0,
        [EnumMember] FourEyesPassword,
        [EnumMember] RemoteUserGroup,
        [EnumMember] ExplicitPassword,
        [EnumMember] PasswordInRepository,
        [EnumMember] RemoteUserGroupCredentials,
        [EnumMember] SingleUser,
        [EnumMember] MultiUser,
        [EnumMember] FourEyes,
        [EnumMember] Regular,
        [EnumMember] RemoteUsergroup,
        [EnumMember] Explicit,
        [EnumMember] SingleFactor,
    }

    /// <summary>
    /// The kind of application that logs on.
    /// </summary>
    [DataContract]
    public enum AuthApplicationType
    {
        /// <summary>
        /// Unknown is 0, so an AuthApplicationType field absent from a received message reads as
        /// Unknown.
        /// </summary>
        [EnumMember] Unknown = 0,
        [EnumMember] OperatorClient,
        [EnumMember] ManagementClient,
        [EnumMember] InternalService,
        [EnumMember] ConfigService,
        [EnumMember] OperatorClientLocalStorageService,
        [EnumMember] MobileDesktop,
        [EnumMember] MkhsSnapshotService,
        [EnumMember] Unlocking,
        [EnumMember] HelperApplication,
        [EnumMember] Operator,
        [EnumMember] OperatorGartevo,
        [EnumMember] Configuration,
        [EnumMember] Persistency,
        [EnumMember] AlarmSource,
        [EnumMember] VideoSource,
        [EnumMember] Dvr,
        [EnumMember] Fso,
        [EnumMember] MapSource,
        [EnumMember] Export,
        [EnumMember] Construction,
        [EnumMember] MobilityApplication,
        /// <summary>
        /// Remote is 22 and Standard is 23; new members go at the end so the earlier numbers keep
        /// their values.
        /// </summary>
        [EnumMember] Remote,
        [EnumMember] Standard,
    }

    /// <summary>
    /// Outcome of an authentication; its name is also the message of the FaultException a
    /// rejected channel open reports.
    /// </summary>
    [DataContract]
    public enum AuthenticationResult
    {
        /// <summary>
        /// Only Success is 0; Succeeded (16), Ok (41) and Successful (45) are separate values, so a
        /// test for Success alone matches none of them.
        /// </summary>
        [EnumMember] Success = 0,
        [EnumMember] Fail,
        [EnumMember] UnknownFail,
        [EnumMember] InvalidCredentials,
        [EnumMember] AccessDenied,
        [EnumMember] UserMustChangePassword,
        [EnumMember] AccountLocked,
        [EnumMember] AccountExpired,
        [EnumMember] PowerViewerExpired,
        [EnumMember] BlockingApplicationLoginQueueUpdated,
        [EnumMember] InvalidCertificate,
        [EnumMember] ReAuthenticationNeeded,
        [EnumMember] AdUserGroupMissing,
        [EnumMember] AdMigrationMissing,
        [EnumMember] AdUserNameInvalid,
        [EnumMember] AdUserMissing,
        [EnumMember] Succeeded,
        [EnumMember] AuthenticationFailed,
        [EnumMember] NewPasswordConfirmationMismatch,
        [EnumMember] NewPasswordWasUsedBefore,
        [EnumMember] PasswordEmpty,
        [EnumMember] PasswordChangeCanceled,
        [EnumMember] PasswordTooShort,
        [EnumMember] ExpirationDaysExpired,
        [EnumMember] InvalidatedByAdmin,
        [EnumMember] InvalidatedByIncorrectLoginAttempts,
        [EnumMember] IsGoodPassword,
        [EnumMember] IsForceChangedPassword,
        [EnumMember] PasswordChangeRequired,
        [EnumMember] PasswordChanged,
        [EnumMember] SingleUserPasswordIsValid,
        [EnumMember] BypassMainServerNotAvailable,
        [EnumMember] ClientVersionMismatch,
        [EnumMember] ConfigurationCorrupt,
        [EnumMember] FourEyesPending,
        [EnumMember] GeneralError,
        [EnumMember] InvalidUrl,
        [EnumMember] LogonMethodIsNotAllowed,
        [EnumMember] MainServerNotAvailable,
        [EnumMember] NoConfigurationDataAvailable,
        [EnumMember] NoVersionInformationAvailable,
        [EnumMember] Ok,
        [EnumMember] Scheduled,
        [EnumMember] SecondFactorIncorrect,
        [EnumMember] SshProtocolError,
        [EnumMember] Successful,
        [EnumMember] Successful2FAuthenticationFailed,
        [EnumMember] TokenExpired,
        [EnumMember] TokenRequired,
        [EnumMember] TwoFactorAuthenticationRequired,
        [EnumMember] UnExpectedError,
        [EnumMember] Unauthorized,
        /// <summary>
        /// Unknown is 52, so a field of this type left at its default reads as Success, not
        /// Unknown.
        /// </summary>
        [EnumMember] Unknown,
        [EnumMember] UnsupportedCryptoKeyType,
        [EnumMember] UserNameNotFound,
        /// <summary>
        /// WaitingForHigherPriorityOperation is 55, the last of 56 members; because a member's name
        /// doubles as the fault message, renaming one also changes the FaultException text callers
        /// see.
        /// </summary>
        [EnumMember] WaitingForHigherPriorityOperation,
    }
}
