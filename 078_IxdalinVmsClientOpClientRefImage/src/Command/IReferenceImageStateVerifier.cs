using System;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
	/// <summary>
	/// This interface provides Rcp opeations to determine State of reference image usage for encoder. 
	/// </summary>
	public interface IReferenceImageStateVerifier
	{
		#region Methods

		/// <summary>
		/// The method determines the state of reference image usage for encoder.
		/// </summary>
		/// <param name="data"> reference image connecting data.</param>
		/// <param name="clientData">to be passed to callback. Sender of request.</param>
		void VerifyReferenceImageStateAsynchronously(CameraConnectingData data, object clientData);

		#endregion

		#region Events

		/// <summary>
		/// Is fired whenever a VerifyReferenceImageStateAsynchronously() has succeeded.
		/// </summary>
		event EventHandler<VerifyStateEventArgs> VerifySucceeded;

		/// <summary>
		/// Is fired whenever a VerifyReferenceImageStateAsynchronously() has failed.
		/// </summary>
		event EventHandler<ErrorEventArgs> VerifyFailed;

		#endregion
	}
}
