using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Provides helper method for text boxes.
    /// </summary>
    public static class TextBoxHelper
    {
        #region Native Methods

        private const int ECM_FIRST = 0x1500;

        /// <summary>
        /// The edit-control message range begins at 0x1500, and the balloon-tip message is the
        /// third one after it.
        /// </summary>
        private const int EM_SHOWBALLOONTIP = ECM_FIRST + 3;

        /// <summary>
        /// The layout and the Unicode char set have to match the native EDITBALLOONTIP structure,
        /// because the two strings are marshalled as wide-character pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct EditBalloonTip
        {
            /// <summary>
            /// The control reads the structure's size from cbStruct, so it must be set before the
            /// structure is sent.
            /// </summary>
            public int cbStruct;
            public string pszTitle;			// pointer to title string
            public string pszText;			// pointer to text string
            public int ttiIcon;				// tooltip icon
        }
        [DllImport("User32", EntryPoint = "SendMessage", SetLastError = true)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        #endregion

        /// <summary>
        /// Replaces the text in the text box. If cusorCorrection is <c>true</c> the cursor is adjusted to the position
        /// after the changes otherwise it is left untouched.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <param name="newText">The new text.</param>
        public static void ReplaceText(this TextBox textBox, String newText)
        {
            ReplaceText(textBox, newText, false);
        }

        /// <summary>
        /// Replaces the text in the text box. If cusorCorrection is <c>true</c> the cursor is adjusted to the position
        /// after the changes otherwise it is left untouched.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <param name="newText">The new text.</param>
        /// <param name="cusorCorrection">if set to <c>true</c> the cursor is corrected.</param>
        public static void ReplaceText(this TextBox textBox, String newText, bool cusorCorrection)
        {
            // The caret is read before Text is assigned, because assigning Text resets the
            // selection.
            int selStart = textBox.SelectionStart;
            String oldText = textBox.Text;
            textBox.Text = newText;
            if (cusorCorrection)
            {
                // This moves the caret by the change in length. For example, caret 10, old length
                // 20 and new length 15 gives 10 - 5 = 5. The result is clamped at zero below, but
                // it is not clamped to the new length.
                selStart -= (oldText.Length - newText.Length);
                if (selStart < 0)
                {
                    selStart = 0;
                }
            }
            textBox.SelectionStart = selStart;
        }

        /// <summary>
        /// Sets the invalid characters.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <param name="invalidCharacters">The invalid characters.</param>
        /// <param name="message">The message.</param>
        /// <param name="allowedCharSet">The allowed char set.</param>
        public static InvalidCharactersTextBoxHelper SetInvalidCharacters(this TextBox textBox, string invalidCharacters, string message, AllowedCharSet allowedCharSet)
        {
            return InvalidCharactersTextBoxHelper.Install(textBox, invalidCharacters, message, allowedCharSet);
        }

        /// <summary>
        /// Sets the invalid character validation only.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <param name="invalidCharacters">The invalid characters.</param>
        /// <param name="message">The message.</param>
        /// <param name="allowedCharSet">The allowed char set.</param>
        public static InvalidCharactersTextBoxHelper SetInvalidCharacterValidationOnly(this TextBox textBox, string invalidCharacters, string message, AllowedCharSet allowedCharSet)
        {
            return InvalidCharactersTextBoxHelper.InstallValidationOnly(textBox, invalidCharacters, message, allowedCharSet);
        }

        /// <summary>
        /// Unsets the invalid characters.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <param name="textBoxHelper">The text box helper.</param>
        public static void UnsetInvalidCharacters(this TextBox textBox, InvalidCharactersTextBoxHelper textBoxHelper)
        {
            InvalidCharactersTextBoxHelper.Uninstall(textBox, textBoxHelper);
        }

        /// <summary>
        /// Asynchronously shows the balloon.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <param name="message">The message.</param>
        public static void ShowBalloon(this TextBox textBox, String message)
        {
            // The call is posted through BeginInvoke, so it returns at once and the balloon
            // appears after pending messages are handled. The handle must already exist for
            // BeginInvoke to succeed.
            textBox.BeginInvoke(new Action(() => ShowBalloonImp(textBox, message)));
        }

        /// <summary>
        /// Shows the balloon.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <param name="message">The message.</param>
        private static void ShowBalloonImp(this TextBox textBox, String message)
        {
            EditBalloonTip tip = new EditBalloonTip();
            tip.cbStruct = Marshal.SizeOf(tip);
            tip.pszText = message;
            tip.pszTitle = string.Empty;
            tip.ttiIcon = 0;

            // SendMessage needs a native pointer, so the structure is copied into unmanaged memory
            // for the duration of the call.
            IntPtr ipEditBalloonTip = Marshal.AllocHGlobal(Marshal.SizeOf(tip));

            Marshal.StructureToPtr(tip, ipEditBalloonTip, false);

            SendMessage(textBox.Handle, EM_SHOWBALLOONTIP, 0, ipEditBalloonTip);
            // DestroyStructure frees the native string copies that StructureToPtr allocated.
            // FreeHGlobal then frees the block itself. The order matters, because the strings are
            // found through the block.
            Marshal.DestroyStructure(ipEditBalloonTip, typeof(EditBalloonTip));
            Marshal.FreeHGlobal(ipEditBalloonTip);
        }
    }
}
