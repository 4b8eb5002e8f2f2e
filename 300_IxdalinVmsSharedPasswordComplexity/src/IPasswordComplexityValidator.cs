using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Types;

namespace Ixdalin.Vms.Shared.PasswordComplexity
{
    /// <summary>
    /// Checks a password against the password rules of a user group's security settings.
    /// </summary>
    public interface IPasswordComplexityValidator
    {
        /// <summary>
        /// Checks a password against the given security settings; null settings mean the default
        /// policy (complexity on, minimum length 10).
        /// </summary>
        PasswordComplexityCheckResult Validate(string password, SecuritySettingsDataObject securitySettings);

        /// <summary>
        /// Checks a new password against the security settings, including the history rule, which
        /// compares it with the current password's MD5 hash.
        /// </summary>
        PasswordComplexityCheckResult ValidateWithSecuritySettings(SecuritySettingsDataObject securitySettings, string newPassword,
            byte[] oldPasswordMd5, ObjectBroker broker, ObjectId userProfileId, IElementProviderFactory elementProviderFactory);
    }
}
