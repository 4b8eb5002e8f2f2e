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

        // The names below are the ones the host application's code and its callers use.
        OfficeStyle = Office2003,
        VisualStudio2005Style = VisualStudio2005,
        ToolWindow = 3,
        Default = 4,
        Standard = 5,
        Windows10 = 6,
    }
}
