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
    }
}
