/*
 * Makes a context command for a main view from source and configuration content objects.
 */
using Ixdalin.HostApplication.Api.Commands;
using Ixdalin.Vms.Client.OpClient.RefImage.View;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
	public interface ISensitiveAreaCommandFactory
	{
		IContextCommand DoMake(IBasicView mainView, object sourceContent, object configContent);
	}
}
