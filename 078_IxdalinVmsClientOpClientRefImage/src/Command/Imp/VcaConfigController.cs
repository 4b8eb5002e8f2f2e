/*
 * Adds content refreshing to a camera video data controller by passing each Update call on to its
 * content presenter whenever that presenter can update too.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.View;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
    internal class VcaConfigController : VideoDataController, IContentUpdatable
    {
        internal VcaConfigController(ICamera content, IViewContentAccessor accessor, IBasicView basicView, IViewContentPresenter contentPresenter, IControllerListener listener)
            : base(content, accessor, basicView, contentPresenter, listener)
        {
        }

        #region IContentUpdatable Members

        void IContentUpdatable.Update()
        {
            // A presenter that does not implement IContentUpdatable is skipped, so Update then
            // does nothing.
            if (ContentPresenter is IContentUpdatable presenter)
            {
                presenter.Update();
            }
        }
        #endregion
    }
}
