using System;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    /// <summary>
    /// Runs a tool that is either given directly or looked up by type each time the active context
    /// changes.
    /// </summary>
    public class ToolCommand : HostApplication.Api.Command
    {
        private Tool tool;
        private readonly Type toolType;
        private readonly ActiveContext activeContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolCommand"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        public ToolCommand(Tool tool)
        {
            if (tool == null)
            {
                throw new ArgumentNullException(nameof(tool));
            }

            this.tool = tool;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolCommand"/> class.
        /// </summary>
        /// <param name="toolType">Type of the tool.</param>
        /// <param name="activeContext">The active context.</param>
        public ToolCommand(Type toolType, ActiveContext activeContext)
        {
            if (toolType == null) throw new ArgumentNullException(nameof(toolType));
            if (activeContext == null) throw new ArgumentNullException(nameof(activeContext));

            this.toolType = toolType;
            this.activeContext = activeContext;
            // The subscription is never removed, so the context keeps this command alive.
            this.activeContext.Changed += this.ActiveContext_Changed;
        }

        /// <summary>
        /// Execute this command.
        /// </summary>
        public override void Execute()
        {
            // When built by type, the tool stays null until the first context change, and it
            // becomes null again when the new context has no such tool; Execute then does nothing.
            this.tool?.Execute();
        }

        private void ActiveContext_Changed(object sender, EventArgs e)
        {
            tool = activeContext.GetTool(toolType);
        }
    }
}
