/*
 * Reports whether area selection for reference images is enabled.
 */
namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
	public interface IAreaSelectionPropertyProvider
	{
		bool IsEnabled { get; }
	}
}
