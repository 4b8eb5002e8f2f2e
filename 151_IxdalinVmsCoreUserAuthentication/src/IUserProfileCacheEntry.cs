using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core.UserAuthenticationCommon
{
    /// <summary>
    /// The state of one user profile as authentication sees it.
    /// </summary>
    public interface IUserProfileCacheEntry
    {
        Guid ProfileId { get; }

        bool UserMustChangePasswordAtNextLogon { get; }

        DateTime DateTimeUtcOfLastPasswordChange { get; }

        IEnumerable<byte> PasswordMD5 { get; }

        /// <summary>The password's hash string (262's hash engine), where the profile holds no MD5 hash.</summary>
        string PasswordHashString { get; }

        short WrongPasswordCounter { get; }

        bool AccountEnabled { get; }
    }
}
