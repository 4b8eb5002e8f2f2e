/*
 * Checks a CHAP password against fixed rules and returns a ValidationResult carrying the message
 * of the first rule that fails. The checks run in order: length, upper-case letter, lower-case
 * letter, digit, at least one listed special character, and finally that every character is
 * allowed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator;
using Ixdalin.Vms.Frontend.ConfigClient.UiStrings;

namespace Ixdalin.Vms.Config.VcsConfigurator.GlobalChapPassword
{
    public class ChapPasswordValidator : IChapPasswordValidator
    {
        /// <summary>
        /// Whole-string pattern: only ASCII letters, digits and the characters $ § _ ! - may
        /// appear, and at least one character must be present.
        /// </summary>
        private readonly Regex reg = new Regex("^[a-zA-Z0-9$§_!\\-]+$");
        private readonly char[] validCharList = new char[]
        {
            '!',
            '§',
            '$',
            '_',
            '-'
        };

        /// <summary>
        /// The password must not be null, since its Length is read at once. Example: "Abcdefgh123!"
        /// (12 characters) passes every check, while "Abcdefgh1234" fails only the
        /// special-character check.
        /// </summary>
        public ValidationResult ValidatePassword(string password)
        {
            if (password.Length < 12 || password.Length > 16)
            {
                return new ValidationResult(CommonWpf.PasswordLengthError);
            }

            if (!password.Any(IsValidUpperCasePasswordChar))
            {
                return new ValidationResult(CommonWpf.PasswordUpperCaseCharError);
            }

            if (!password.Any(IsValidLowerCasePasswordChar))
            {
                return new ValidationResult(CommonWpf.PasswordLowerCaseCharError);
            }

            if (!password.Any(IsValidDigitPasswordChar))
            {
                return new ValidationResult(CommonWpf.PasswordDigitCharError);
            }

            if (password.IndexOfAny(validCharList) <= -1)
            {
                return new ValidationResult(CommonWpf.PasswordSpeacialCaseCharError);
            }

            // Reached only when every required kind of character is present. A disallowed
            // character such as '#' still fails here with the special-character message; otherwise
            // the result carries an empty message.
            var errorMessage = CheckForInvalidSpecialCharacters(password);

            return new ValidationResult(errorMessage);
        }

        private string CheckForInvalidSpecialCharacters(string password)
        {
            return !reg.IsMatch(password) ? CommonWpf.PasswordSpeacialCaseCharError : string.Empty;
        }

        private bool IsValidUpperCasePasswordChar(char passChar)
        {
            return passChar >= 'A' && passChar <= 'Z';
        }

        private bool IsValidLowerCasePasswordChar(char passChar)
        {
            return passChar >= 'a' && passChar <= 'z';
        }

        private bool IsValidDigitPasswordChar(char passChar)
        {
            return passChar >= '0' && passChar <= '9';
        }
    }
}
