/*
 * Assembles a sensitive-area view for one camera by wrapping a basic view with two editable
 * content presenters. For each presenter, the building-blocks factory first picks an accessor type
 * for the camera, one for its source and one for its config tunneling. It then makes the presenter
 * that matches that type.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Imp
{
  internal class SensitiveAreaViewFactory : ISensitiveAreaViewFactory
  {
    public SensitiveAreaViewFactory(IViewBuildingBlocksFactory buildingBlocksFactory)
    {
      _buildingBlocksFactory = buildingBlocksFactory;
    }

    ISensitiveAreaView ISensitiveAreaViewFactory.DoMake(IBasicView basicView, ICamera camera)
    {
      IViewContentPresenter sourcePresenter = _buildingBlocksFactory.DoMakeCorespondingContentPresenter(
          _buildingBlocksFactory.GetSourceAccessorType(camera), ContentPresenterMode.Editable);

      IViewContentPresenter refImageConfigPresenter = _buildingBlocksFactory.DoMakeCorespondingContentPresenter(
          _buildingBlocksFactory.GetConfigTunnelingAccessorType(camera), ContentPresenterMode.Editable);

      return new SensitiveAreaView(basicView, sourcePresenter, refImageConfigPresenter);
    }

    private readonly IViewBuildingBlocksFactory _buildingBlocksFactory;
  }
}
