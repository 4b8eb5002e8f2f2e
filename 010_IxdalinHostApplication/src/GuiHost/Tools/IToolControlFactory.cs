using System.Windows.Forms;

namespace Ixdalin.HostApplication.GuiHost.Tools
{
    /// <summary>
    /// A factory for user interface controls.
    /// </summary>
    public interface IToolControlFactory
    {
        /// <summary>
        /// The name of the factory.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Creates a user interface control.
        /// </summary>
        /// <param name="name">The name of the <see cref="Control"/> to create.</param>
        /// <returns>The control.</returns>
        Control MakeControl(string name);
    }
}
