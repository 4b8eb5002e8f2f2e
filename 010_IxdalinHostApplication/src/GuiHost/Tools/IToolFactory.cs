using Ixdalin.HostApplication.Api;

namespace Ixdalin.HostApplication.GuiHost.Tools
{
    /// <summary>
    /// A factory for creating <see cref="Tool"/> objects.
    /// </summary>
    public interface IToolFactory
    {
        /// <summary>
        /// The name of the factory.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Creates a <see cref="Tool"/> instance.
        /// </summary>
        /// <param name="name">The name of the <see cref="Tool"/>.</param>
        /// <returns>The tool that was created.</returns>
        Tool MakeTool(string name);
    }
}
