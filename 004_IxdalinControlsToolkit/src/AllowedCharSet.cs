namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// The character sets that may be allowed in a text box.
    /// </summary>
    public enum AllowedCharSet
    {
        /// <summary>
        /// The numbers are fixed explicitly, so the member values stay stable if members are
        /// reordered.
        /// </summary>
        Unrestricted = 0,
        Ascii = 1,
        Xml10 = 2,

        // The names below are the ones the toolkit's callers pass.
        None = Unrestricted,
        ASCIIOnly = Ascii,
        /// <summary>Characters of the Latin-1 range (below 256).</summary>
        ANSI = 3,
        /// <summary>Characters of the Windows code page 1252.</summary>
        Windows = 4,
        /// <summary>Printable ASCII (space to tilde).</summary>
        Basic = 5,
        LettersAndNumbers = 6,
        OnlyLetters = 7,
        /// <summary>Characters allowed in a file name.</summary>
        AllowValidFileName = 8,
        /// <summary>Any character; invalid characters are replaced by a space instead of being removed.</summary>
        HandleAsSpace = 9,
    }
}
