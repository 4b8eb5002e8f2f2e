/*
 * Callback type that receives a video status as an untyped object.
 */
namespace Ixdalin.Vms.Core.DibosManager
{
	public delegate void VideoStatusEventHandler( object videoStatus );
}
