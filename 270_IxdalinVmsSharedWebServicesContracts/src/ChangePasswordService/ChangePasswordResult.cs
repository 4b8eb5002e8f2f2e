namespace Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Answer of a password change; Unknown is the default for anything not listed.
    /// </summary>
    [DataContract]
    public enum ChangePasswordResult
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Success,
        [EnumMember] PasswordTooShort,
        [EnumMember] PasswordAlreadyInHistory,
        [EnumMember] PasswordTooShortForIPhone,
        [EnumMember] PasswordTooFewDigits,
        [EnumMember] PasswordTooFewUppercase,
        [EnumMember] PasswordTooFewLowercase,
        [EnumMember] PasswordTooFewSpecialCharacters,
        [EnumMember] WrongOldPassword,
        [EnumMember] PasswordContainsUserName,
        [EnumMember] PasswordNotComplexEnough,
    }
}
