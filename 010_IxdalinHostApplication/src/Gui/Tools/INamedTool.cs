namespace Ixdalin.HostApplication.Gui.Tools
{
    /// <summary>
    /// A Host Application tool that has a name.
    /// </summary>
    public interface INamedTool
    {
        /// <summary>
        /// The display name of the tool.
        /// </summary>
        string DisplayName { get; }
    }
}
