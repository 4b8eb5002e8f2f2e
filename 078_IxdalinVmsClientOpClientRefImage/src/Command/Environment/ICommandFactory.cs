/*
 * Creates a command for a context object and gives its display name.
 */
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	public interface ICommandFactory
	{
		ICommand DoMake(object context);

		string Name { get; }
	}
}
