/*
 * Lets the host create RecordCameraTool instances under that type's name, each bound to the single
 * controller passed at construction.
 */
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Client.OpClient.RecordCameraController
{
    /// <summary>
    /// This factory class extends the Tool creation process by
    /// providing this customized tool
    /// </summary>
    internal class RecordCameraToolFactory : IToolFactory
    {
        private readonly RecordCameraController recordCameraController;
        
        internal RecordCameraToolFactory(RecordCameraController recordCameraController)
        {
            this.recordCameraController = recordCameraController;
        }

        public string Name
        {
            get
            {
                return typeof(RecordCameraTool).Name;
            }
        }

        public Tool MakeTool(string name)
        {
            // The requested name is ignored; every call returns a new tool that subscribes to the
            // controller's Changed event.
            return new RecordCameraTool(recordCameraController);
        }
    }
}
