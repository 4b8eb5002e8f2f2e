using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// A component that is able to create <see cref="Tool"/>s for given names.
    /// </summary>
    public interface IToolCreator
    {
        /// <summary>
        /// Makes a control with the given name.
        /// </summary>
        /// <param name="name">The name to look for.</param>
        /// <param name="context">A container that is bound to this tool. Usually tools are
        /// added to <see cref="Control"/> or <see cref="Form"/> objects.
        /// In order to find out in what context the tool is used the <paramref name="context"/>
        /// can be used.</param>
        /// <returns>The created tool.</returns>
        /// <remarks>
        /// To find a <see cref="Control"/> when handling <see cref="Tool"/>s please use
        /// <see cref="IToolMgr.FindCreatedTool(string)"/> or <see cref="IToolMgr.FindCreatedTool(System.Type)"/>
        /// of the <see cref="IGuiApplication"/>.
        /// </remarks>
        /// <seealso cref="IToolMgr.FindCreatedTool(string)"/>
        /// <seealso cref="IToolMgr.FindCreatedTool(System.Type)"/>
        Control MakeControl(string name, Control context);

        /// <summary>
        /// Makes a tool with the given name.
        /// </summary>
        /// <param name="name">The name of the tool the factory can create.</param>
        /// <param name="context">A container that is bound to this tool. Usually tools are
        /// added to <see cref="Control"/> or <see cref="Form"/> objects.
        /// In order to find out in what context the tool is used the <paramref name="context"/>
        /// can be used.</param>
        /// <returns>The created <see cref="Tool"/>.</returns>
        /// <seealso cref="IToolMgr.FindCreatedTool(string)"/>
        /// <seealso cref="IToolMgr.FindCreatedTool(System.Type)"/>
        Tool MakeTool(string name, Control context);
    }
}
