/*
 * Install subscribes OnTextChanged to the box and runs it once straight away, so text already
 * present is cleaned. InstallValidationOnly subscribes without that first run. OnTextChanged
 * checks each character through IsValid, which first rejects the explicit invalid characters and
 * then applies the chosen char set. Uninstall must receive the helper that the install call
 * returned, because it removes that instance's handler.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Keeps characters out of a text box: the given invalid characters and the ones outside the allowed char set.
    /// Installed it removes them as they are typed or pasted and shows the message as a balloon; installed for
    /// validation only it leaves the text as it is and only shows the message.
    /// </summary>
    public class InvalidCharactersTextBoxHelper
    {
        /// <summary>
        /// The exception fallback makes GetBytes throw for a character code page 1252 cannot
        /// encode, instead of substituting a replacement. IsValid uses that exception as its test.
        /// </summary>
        private static readonly Encoding Windows1252 = Encoding.GetEncoding(1252, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);

        private readonly TextBox textBox;
        private readonly string invalidCharacters;
        private readonly string message;
        private readonly AllowedCharSet allowedCharSet;
        private readonly bool validationOnly;

        private InvalidCharactersTextBoxHelper(TextBox textBox, string invalidCharacters, string message, AllowedCharSet allowedCharSet, bool validationOnly)
        {
            this.textBox = textBox;
            // A null list becomes empty, so IndexOf never fails and no extra character is
            // rejected.
            this.invalidCharacters = invalidCharacters ?? string.Empty;
            this.message = message;
            this.allowedCharSet = allowedCharSet;
            this.validationOnly = validationOnly;
        }

        public static InvalidCharactersTextBoxHelper Install(TextBox textBox, string invalidCharacters, string message, AllowedCharSet allowedCharSet)
        {
            InvalidCharactersTextBoxHelper helper = new InvalidCharactersTextBoxHelper(textBox, invalidCharacters, message, allowedCharSet, false);
            textBox.TextChanged += helper.OnTextChanged;
            helper.OnTextChanged(textBox, EventArgs.Empty);
            return helper;
        }

        public static InvalidCharactersTextBoxHelper InstallValidationOnly(TextBox textBox, string invalidCharacters, string message, AllowedCharSet allowedCharSet)
        {
            // There is no initial check here, so text already in the box raises no message until
            // its first change.
            InvalidCharactersTextBoxHelper helper = new InvalidCharactersTextBoxHelper(textBox, invalidCharacters, message, allowedCharSet, true);
            textBox.TextChanged += helper.OnTextChanged;
            return helper;
        }

        public static void Uninstall(TextBox textBox, InvalidCharactersTextBoxHelper textBoxHelper)
        {
            textBox.TextChanged -= textBoxHelper.OnTextChanged;
        }

        /// <summary>
        /// Whether the character may stay in the text box.
        /// </summary>
        public bool IsValid(char c)
        {
            // The explicit list overrides any char set. For example, '/' in the list is rejected
            // even under Ascii.
            if (invalidCharacters.IndexOf(c) >= 0)
            {
                return false;
            }

            switch (allowedCharSet)
            {
                case AllowedCharSet.Ascii:
                    return c < 128;
                case AllowedCharSet.Xml10:
                    // The test works on UTF-16 code units, so both surrogate halves (0xD800 to
                    // 0xDFFF) fall outside the ranges. Any character outside the basic plane is
                    // therefore invalid.
                    return c == '\t' || c == '\n' || c == '\r' || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD);
                case AllowedCharSet.ANSI:
                    // Below 256 means the Latin-1 range; any character code of 256 or above is
                    // rejected.
                    return c < 256;
                case AllowedCharSet.Windows:
                    try
                    {
                        // A lone character is encoded, so an unpaired surrogate also throws and is
                        // rejected.
                        Windows1252.GetBytes(new[] { c });
                        return true;
                    }
                    catch (EncoderFallbackException)
                    {
                        return false;
                    }
                case AllowedCharSet.Basic:
                    // Printable ASCII from 0x20 to 0x7E, so tab, CR and LF are rejected here.
                    return c >= ' ' && c <= '~';
                case AllowedCharSet.LettersAndNumbers:
                    return char.IsLetterOrDigit(c);
                case AllowedCharSet.OnlyLetters:
                    return char.IsLetter(c);
                case AllowedCharSet.AllowValidFileName:
                    return !Path.GetInvalidFileNameChars().Contains(c);
                default:
                    // HandleAsSpace and any other set land here, so only the explicit invalid
                    // characters are tested.
                    return true;
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            string text = textBox.Text;
            if (text.All(IsValid))
            {
                return;
            }

            if (!validationOnly)
            {
                // HandleAsSpace keeps the text's length by replacing each invalid character with a
                // space; otherwise invalid characters are dropped. For example, "a|b" with '|'
                // invalid becomes "a b" in the first case and "ab" in the second.
                string cleaned = allowedCharSet == AllowedCharSet.HandleAsSpace
                    ? new string(text.Select(c => IsValid(c) ? c : ' ').ToArray())
                    : new string(text.Where(IsValid).ToArray());
                textBox.ReplaceText(cleaned, true);
            }

            // The message is shown in both modes, but only when it is set and the box already has
            // a window handle. Install can run before the box is shown.
            if (!string.IsNullOrEmpty(message) && textBox.IsHandleCreated)
            {
                textBox.ShowBalloon(message);
            }
        }
    }
}
