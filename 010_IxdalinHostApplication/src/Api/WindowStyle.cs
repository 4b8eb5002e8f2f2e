namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// The visual styles of the Host Application windows.
    /// </summary>
    public enum WindowStyle
    {
        /// <summary>
        /// The explicit values fix each style's number even if members are reordered, which matters
        /// if a style is stored as an integer.
        /// </summary>
        ManagementSuite = 0,
        Office2003 = 1,
        VisualStudio2005 = 2,
    }
}
