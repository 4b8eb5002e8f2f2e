/*
 * Marks types whose content can be refreshed by calling Update.
 */
namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
	internal interface IContentUpdatable
	{
		void Update();
	}
}
