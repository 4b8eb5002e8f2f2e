/*
 * Builds a ReferenceImageView from a subtitle, the source, target and configuration presenters,
 * the area-selection flag and the GUI application given at construction; each DoMake call returns
 * a new view.
 */
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.View.Imp;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View
{
    internal class ReferenceImageViewFactory : IReferenceImageViewFactory
    {
        private readonly IGuiApplication guiApp;

        public ReferenceImageViewFactory(IGuiApplication guiApp)
        {
            this.guiApp = guiApp;
        }

        public IMainView DoMake(string subTitle, IViewContentPresenter sourceViewContentPresenter, IViewContentPresenter targetViewContentPresenter, IViewContentPresenter configViewContentPresenter, bool enableAreaSelection)
        {
            return new ReferenceImageView(subTitle, sourceViewContentPresenter, targetViewContentPresenter, configViewContentPresenter, this.guiApp, enableAreaSelection);
        }
    }
}
