/*
 * Is told when a video data controller has finished working on a view.
 */
using Ixdalin.Vms.Client.OpClient.RefImage.View;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
	public interface IControllerListener
	{
		#region Methods

		void ControllerComplete(IVideoDataController sender, IBasicView operatedView);

		#endregion
	}
}
