/*
 * Callback type that receives one picture record from the jobserver interop library.
 */
using interop.jobserver;

namespace Ixdalin.Vms.Core.DibosManager
{
	public delegate void VideoPictureEventHandler( IPictureRecord pictureRecord );
}
