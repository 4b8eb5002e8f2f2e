using System;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// Interface for managing tools.
    /// </summary>
    public interface IToolMgr
    {
        /// <summary>
        /// Finds a created <see cref="Tool"/> by its name.
        /// </summary>
        /// <param name="name">The name of the <see cref="Tool"/> to search.</param>
        /// <returns>The <see cref="Tool"/>.</returns>
        /// <seealso cref="IToolMgr.FindCreatedTool(System.Type)"/>
        /// <seealso cref="IToolCreator.MakeControl(String, Control)"/>
        /// <seealso cref="IToolCreator.MakeTool(String, Control)"/>
        Tool FindCreatedTool(string name);

        /// <summary>
        /// Finds a created <see cref="Tool"/> by its type.
        /// </summary>
        /// <param name="toolType">The type of the <see cref="Tool"/> to search.</param>
        /// <returns>The <see cref="Tool"/>.</returns>
        /// <seealso cref="IToolMgr.FindCreatedTool(String)"/>
        /// <seealso cref="IToolCreator.MakeControl(String, Control)"/>
        /// <seealso cref="IToolCreator.MakeTool(String, Control)"/>
        Tool FindCreatedTool(Type toolType);
    }
}
