/*
 * Converts a status callback's array into UnknownWrapper elements and raises VideoStatusEvent with
 * them.
 */
using System;
using System.Runtime.InteropServices;
using interop.jobserver;

namespace Ixdalin.Vms.Core.DibosManager
{
	/// <summary/>
	public class VideoStatusEvents : _IVideoCtrlStatusEvents
	{
		#region Public Events

		/// <summary/>
		public event VideoStatusEventHandler VideoStatusEvent;

		#endregion Public Events

		#region Public Methods

		/// <summary/>
		public void OnStatus(object vStatus)
		{
			Array statusArray = (Array)vStatus;

			// A null status returns before any subscriber sees it; a non-array value makes the
			// cast throw.
			if (statusArray == null) return;


			// The conversion runs even when there are no subscribers.
			UnknownWrapper[] rValue = new UnknownWrapper[statusArray.GetLength(0)];
			for (int i = 0; i < statusArray.GetLength(0); i++)
			{
				UnknownWrapper wrap = new UnknownWrapper(statusArray.GetValue(i));
				rValue.SetValue(wrap, i);
			}

			if (VideoStatusEvent != null)
			{
				VideoStatusEvent(rValue);
			}
		}
		#endregion Public Methods
	}
}
