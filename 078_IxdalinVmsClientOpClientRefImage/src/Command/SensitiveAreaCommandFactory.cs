/*
 * Builds sensitive area commands from dependencies injected once. Each DoMake call returns a new
 * command that holds the given main view as its parent, plus the given source and configuration
 * content. The view factory, controller factory, building blocks factory, configuration setter and
 * comparer instances are shared by every command made.
 */
using System.Collections;
using Ixdalin.HostApplication.Api.Commands;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using Ixdalin.Vms.Client.OpClient.RefImage.View.Imp;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    public class SensitiveAreaCommandFactory : ISensitiveAreaCommandFactory
    {
        private readonly ISensitiveAreaViewFactory viewFactory;
        private readonly IVideoDataControllerFactory dataControllerFactory;
        private readonly IViewBuildingBlocksFactory buildingBlocksFactory;
        private readonly IDeviceDataSetter configurationSetter;
        private readonly IComparer contentComparer;

        public SensitiveAreaCommandFactory(
            ISensitiveAreaViewFactory viewFactory,
            IVideoDataControllerFactory dataControllerFactory,
            IViewBuildingBlocksFactory buildingBlocksFactory,
            IDeviceDataSetter configurationSetter,
            IComparer contentComparer)
        {
            this.viewFactory = viewFactory;
            this.dataControllerFactory = dataControllerFactory;
            this.buildingBlocksFactory = buildingBlocksFactory;
            this.configurationSetter = configurationSetter;
            this.contentComparer = contentComparer;
        }

        /// <summary>
        /// The content objects are handed over as passed, and the command compares the edited
        /// configuration against configContent to decide whether to save.
        /// </summary>
        public IContextCommand DoMake(
            IBasicView mainView,
            object sourceContent, 
            object configContent)
        {
            return new SensitiveAreaCommand(
                viewFactory, mainView,
                dataControllerFactory, buildingBlocksFactory,
                configurationSetter, contentComparer,
                sourceContent, configContent);
        }
    }
}
