/*
 * Tunneling accessor whose type selects the cameo configuration presenter in the factory.
 */
namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    internal class TunnelingConfigCameoContentAccessor : TunnelingContentAccessor
    {
        public TunnelingConfigCameoContentAccessor(object content) : base(content)
        {
        }
    }
}
