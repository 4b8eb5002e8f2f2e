/*
 * Tunneling accessor whose type selects the image configuration presenter in the factory.
 */
namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    internal class TunnelingConfigImageContentAccessor : TunnelingContentAccessor
    {
        public TunnelingConfigImageContentAccessor(object content) : base(content)
        {
        }
    }
}
