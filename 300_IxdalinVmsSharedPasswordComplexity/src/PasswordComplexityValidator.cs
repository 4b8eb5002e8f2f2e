using System.Linq;

using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Types;

namespace Ixdalin.Vms.Shared.PasswordComplexity
{
    /// <summary>
    /// Checks passwords against the rules of a SecuritySettingsDataObject: minimum length, and, with
    /// the complexity check on, at least 3 of 4 character classes (lower case, upper case, digit,
    /// special character), not digits only, no whitespace or control characters. With the history
    /// check on, the new password must differ from the current one.
    /// </summary>
    public class PasswordComplexityValidator : IPasswordComplexityValidator
    {
        /// <summary>The minimum length used when no security settings are given.</summary>
        private const short DefaultMinimumPasswordLength = 10;

        public PasswordComplexityCheckResult Validate(string password, SecuritySettingsDataObject securitySettings)
        {
            bool complexityEnabled = securitySettings == null || securitySettings.PasswordComplexityCheckEnabled;
            bool lengthEnabled = securitySettings == null || securitySettings.MinimumPasswordLengthEnabled;
            short minimumLength = securitySettings == null ? DefaultMinimumPasswordLength : securitySettings.MinimumPasswordLength;

            password = password ?? string.Empty;

            if (lengthEnabled && password.Length < minimumLength)
            {
                return Fail(PasswordComplexityCheckState.HasCorrectLength, RuleText(lengthEnabled, minimumLength, complexityEnabled));
            }

            if (complexityEnabled)
            {
                if (password.Any(c => char.IsWhiteSpace(c) || char.IsControl(c)))
                {
                    return Fail(PasswordComplexityCheckState.UsesCharacterClassesNotAllowed, RuleText(lengthEnabled, minimumLength, complexityEnabled));
                }

                if (password.Length > 0 && password.All(char.IsDigit))
                {
                    return Fail(PasswordComplexityCheckState.UsesDigitsNotAllowed, RuleText(lengthEnabled, minimumLength, complexityEnabled));
                }

                int classes = (password.Any(char.IsLower) ? 1 : 0)
                    + (password.Any(char.IsUpper) ? 1 : 0)
                    + (password.Any(char.IsDigit) ? 1 : 0)
                    + (password.Any(c => !char.IsLetterOrDigit(c)) ? 1 : 0);
                if (classes < 3)
                {
                    return Fail(PasswordComplexityCheckState.HasSufficientComplexity, RuleText(lengthEnabled, minimumLength, complexityEnabled));
                }
            }

            return new PasswordComplexityCheckResult { CheckState = PasswordComplexityCheckState.Passed, ErrorMessage = string.Empty };
        }

        /// <summary>
        /// The broker, profile id and element provider factory name the user whose password changes;
        /// the only earlier password known is the current one, passed as its MD5 hash.
        /// </summary>
        public PasswordComplexityCheckResult ValidateWithSecuritySettings(SecuritySettingsDataObject securitySettings, string newPassword,
            byte[] oldPasswordMd5, ObjectBroker broker, ObjectId userProfileId, IElementProviderFactory elementProviderFactory)
        {
            var result = Validate(newPassword, securitySettings);
            if (result.CheckState != PasswordComplexityCheckState.Passed)
            {
                return result;
            }

            if (securitySettings != null && securitySettings.PasswordHistoryEnabled && oldPasswordMd5 != null
                && PasswordUtility.ComparePasswordMd5(newPassword ?? string.Empty, oldPasswordMd5))
            {
                return Fail(PasswordComplexityCheckState.IsNotUsed, "The new password must differ from the previous password.");
            }

            return result;
        }

        private static PasswordComplexityCheckResult Fail(PasswordComplexityCheckState state, string message)
        {
            return new PasswordComplexityCheckResult { CheckState = state, ErrorMessage = message };
        }

        private static string RuleText(bool lengthEnabled, short minimumLength, bool complexityEnabled)
        {
            string text = "The password does not meet the password rules.";
            if (lengthEnabled)
            {
                text += string.Format(" It must be at least {0} characters long.", minimumLength);
            }

            if (complexityEnabled)
            {
                text += " It must contain characters of at least 3 of these classes: lower case, upper case, digits, special characters;"
                    + " it may not consist of digits only or contain spaces.";
            }

            return text;
        }
    }
}
