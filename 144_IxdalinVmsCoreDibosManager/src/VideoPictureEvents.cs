/*
 * Forwards each picture callback from the COM picture-events interface to subscribers of
 * VideoPictureEvent and does nothing when there are none.
 */
using interop.jobserver;

namespace Ixdalin.Vms.Core.DibosManager
{
	/// <summary/>
	public class VideoPictureEvents : _IVideoCtrlPictureEvents
	{
		#region Public Events

		/// <summary/>
		public event VideoPictureEventHandler VideoPictureEvent;

		#endregion Public Events

		#region Public Methods

		/// <summary/>
		public void OnPicture(IPictureRecord pIPictureRecord)
		{
			if (VideoPictureEvent != null)
			{
				VideoPictureEvent(pIPictureRecord);
			}
		}
		#endregion Public Methods
	}
}
