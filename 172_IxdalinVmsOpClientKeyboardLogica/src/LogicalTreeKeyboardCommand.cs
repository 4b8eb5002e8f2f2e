/*
 * Implements a named command that builds a panel mock and runs the logical-tree soft-key mode on
 * it. The constructor only stores four services. Execute passes them into the mode, together with
 * a fresh panel mock and an alphanumeric drawing context bound to that panel. The mode is entered
 * before it is attached to the panel, and the panel is shown last.
 */
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;
using Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Mode;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;
using Ixdalin.Vms.Shared.Keyboard.Services;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ClientTestPlugin
{
    internal class LogicalTreeKeyboardCommand : ICommand
    {
        private readonly IActionProviderServiceFactory actionProviderServiceFactory;
        private readonly ILogicalTreeNodeAccessor logicalTreeNodeAccessor;
        private readonly IDisplayNameProviderService displayNameProviderService;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;

        internal LogicalTreeKeyboardCommand(
            IActionProviderServiceFactory actionProviderServiceFactory, 
            ILogicalTreeNodeAccessor logicalTreeNodeAccessor,
            IDisplayNameProviderService displayNameProviderService,
             IMultisiteStatusProvider multisiteStatusProvider) 
        {
            this.actionProviderServiceFactory = actionProviderServiceFactory;
            this.logicalTreeNodeAccessor = logicalTreeNodeAccessor;
            this.displayNameProviderService = displayNameProviderService;
            this.multisiteStatusProvider = multisiteStatusProvider;
        }

        void ICommand.Execute()
        {
            // Each execution creates a new panel and mode, so nothing is shared between calls.
            var panelMock = new PanelMock();

            var displayGraphics = new AlphaNumericDisplayDrawingContext(panelMock);

            // The same panel mock goes to both the mode and the drawing context, so the mode draws
            // onto the panel it drives.
            ISoftKeyMode mode = new LogicalTreeKeyboardMode(actionProviderServiceFactory, 
                                                   new NullSelectionNodeFeedbackConsumer(), panelMock, displayGraphics, logicalTreeNodeAccessor, displayNameProviderService, null, multisiteStatusProvider);

            mode.Enter();

            panelMock.SetSoftKeyMode(mode);

            panelMock.Show();
        }

        string ICommand.Name
        {
            get { return "LogicalTreeDisplay"; }
        }
    }
}
