using System;
using System.Diagnostics.CodeAnalysis;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Represents an an object which provides Service/User Credentials and Connection String
    /// </summary>
    public interface ICredentialProperties
    {
        /// <summary>
        /// Gets the username for the given role.
        /// </summary>
        /// <param name="role">CredentialRole.</param>
        /// <returns>The username.</returns>
        string GetUserName(CredentialRoleEnum role);

        /// <summary>
        /// Gets the password for the given role.
        /// </summary>
        /// <param name="role">CredentialRole.</param>
        /// <returns>The password.</returns>
        string GetPassword(CredentialRoleEnum role);

        /// <summary>
        /// Gets the connection string for the given role.
        /// </summary>
        /// <param name="role">CredentialRole.</param>
        /// <returns>The connection string.</returns>
        string GetConnectionString(CredentialRoleEnum role);
    }
}
