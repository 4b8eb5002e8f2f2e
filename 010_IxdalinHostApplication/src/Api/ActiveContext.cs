using System;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// The tool manager of the part of the window that is active now; commands bound to a tool type take the tool
    /// from it each time it changes.
    /// </summary>
    public class ActiveContext
    {
        private IToolMgr toolMgr;

        public event EventHandler Changed;

        public IToolMgr ToolMgr
        {
            get { return toolMgr; }
            set
            {
                toolMgr = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public Tool GetTool(Type toolType)
        {
            return toolMgr?.FindCreatedTool(toolType);
        }
    }
}
