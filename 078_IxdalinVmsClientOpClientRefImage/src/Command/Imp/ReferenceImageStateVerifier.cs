using System;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
	/// <summary>
	/// Class that checks the reference state of encoder, and fires appropriate events based on the state.
	/// </summary>
	internal class ReferenceImageStateVerifier : RcpClientRequestImp, IReferenceImageStateVerifier
	{
		#region Constants

		/// <summary>
		/// Opcode for reading whether the encoder uses a reference image.
		/// </summary>
		private const OpCode OpCodeReferenceUseState = (OpCode)0x0A230C30;
		
		#endregion

		#region events

		/// <summary>
		/// Event for indicating success.
		/// </summary>
		private event EventHandler<VerifyStateEventArgs> VerifySucceeded;

		/// <summary>
		/// Event for indicating failure.
		/// </summary>
		private event EventHandler<ErrorEventArgs> VerifyFailed;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for ReferenceImageStateVerifier.
		/// </summary>
		public ReferenceImageStateVerifier() : base(OpCodeReferenceUseState)
		{
		}

		#endregion

		#region Implementation of IReferenceImageStateVerifier

		/// <summary>
		/// Method to get the state of encoder asynchornously using RCP.
		/// </summary>
		/// <param name="data"> reference image connecting data.</param>
		/// <param name="clientData">to be passed to callback. Sender of request.</param>
		void IReferenceImageStateVerifier.VerifyReferenceImageStateAsynchronously(CameraConnectingData data, object clientData)
		{
			// A get request carries no output data, so SendRequest is used instead of
			// SendRequestOutput.
			SendRequest(data.Data.ConnectionString, data.InputNumber, clientData);
		}

		/// <summary>
		/// Callback that gets called when Rcp request to get state is received or failed due to of error.
		/// This method fires the appropriate event when ever rcp responses.
		/// </summary>
		protected override internal void RequestFinished(object clientData, RcpHeader hdr, RcpInputStream payload)
		{
			// Any exception while reading is turned into the failure event so callers always get
			// one of the two events.
			try
			{
				if (hdr.status == 0)
				{
					// A null payload or zero bytes available is reported as a failure rather than
					// read.
					if (payload?.available() > 0)
					{
						// Only the lowest bit of the first octet is the state; other bits are
						// ignored, e.g. 0x03 and 0x01 both mean true.
						bool referenceState = (payload.readOctet() & 0x01) != 0;
						EventRaiser.TryRaiseEvent(VerifySucceeded, this, new VerifyStateEventArgs(clientData, referenceState));
					}
					else
					{
						EventRaiser.TryRaiseEvent(VerifyFailed, this, new ErrorEventArgs(clientData, "Reference state access detected the payload buffer is empty."));
					}
				}
				else
				{
					EventRaiser.TryRaiseEvent(VerifyFailed, this, new ErrorEventArgs(clientData, "Reference state access failed (rcp).", hdr.status));
				}
			}
			catch (Exception ex)
			{
				EventRaiser.TryRaiseEvent(VerifyFailed, this, new ErrorEventArgs(clientData, "Reference state access failed (rcp) because of unhandled exception.", ex.Message));
			}
		}

		/// <summary>
		/// Declares private events and handlers that add (or remove) the provided
		/// handler to (or from) the set of handlers for this event.
		/// </summary>
		event EventHandler<VerifyStateEventArgs> IReferenceImageStateVerifier.VerifySucceeded
		{
			// ReSharper disable once ArrangeAccessorOwnerBody
			add { VerifySucceeded += value; }
			// ReSharper disable once ArrangeAccessorOwnerBody
			remove { VerifySucceeded -= value; }
		}

		/// <summary>
		/// Declares private events and handlers that add (or remove) the provided
		/// handler to (or from) the set of handlers for this event.
		/// </summary>
		event EventHandler<ErrorEventArgs> IReferenceImageStateVerifier.VerifyFailed
		{
			// ReSharper disable once ArrangeAccessorOwnerBody
			add { VerifyFailed += value; }
			// ReSharper disable once ArrangeAccessorOwnerBody
			remove { VerifyFailed -= value; }
		}

		#endregion
	}
}
