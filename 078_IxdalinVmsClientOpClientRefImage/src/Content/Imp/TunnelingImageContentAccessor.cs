/*
 * Tunneling accessor for reference images, paired with the image presenter.
 */
namespace Ixdalin.Vms.Client.OpClient.RefImage.Content.Imp
{
    internal class TunnelingImageContentAccessor : TunnelingContentAccessor
    {
        public TunnelingImageContentAccessor(object content) : base(content)
        {
        }
    }
}
