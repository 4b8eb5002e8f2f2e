using System;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp
{
	/// <summary>
	/// Class that is able to send the rcp set request with input number and output data.
	/// For Rcp request, use the OpCode for 'ReferenceImage'. Note that no session id (sent as 0) is needed as of now.
	/// </summary>
	internal class ReferenceImageSetter : RcpClientRequestImp, IDeviceDataSetter
	{
		#region Constants

		/// <summary>
		/// Opcode sent with the set request; the payload is a single flag written by
		/// FillOutputStream.
		/// </summary>
		private const OpCode opCodeSetRefImage = (OpCode)0x08050031;

		#endregion

		#region Fields

		/// <summary>
		/// Event for indicating success.
		/// </summary>
		private event EventHandler<AsyncOpEventArgs> SetImageSucceeded;

		/// <summary>
		/// Event for indicating failure.
		/// </summary>
		private event EventHandler<ErrorEventArgs> SetImageFailed;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for the request class. 
		/// </summary>
		public ReferenceImageSetter() : base(opCodeSetRefImage)
		{
		}

		#endregion

		#region Implementation of IDeviceDataSetter

		/// <summary>
		/// The cast of data to bool happens later in FillOutputStream, so a non-bool value throws
		/// there, before any request is sent.
		/// </summary>
		void IDeviceDataSetter.SetDataAsynchronously(CameraConnectingData connectingData, object data, object clientData)
		{
			SendRequestOutput(connectingData.Data.ConnectionString, connectingData.InputNumber, data, clientData);
		}

		/// <summary>
		/// Explicit interface events forward to the private events so only callers holding the
		/// IDeviceDataSetter can subscribe.
		/// </summary>
		event EventHandler<AsyncOpEventArgs> IDeviceDataSetter.SetDataSucceeded
		{
			add { SetImageSucceeded += value; }
			remove { SetImageSucceeded -= value; }
		}

		event EventHandler<ErrorEventArgs> IDeviceDataSetter.SetDataFailed
		{
			add { SetImageFailed += value; }
			remove { SetImageFailed -= value; }
		}

		#endregion

		#region Overrides of RcpClientRequestImp

		/// <summary>
		/// Callback when the request has finished, or failed due to timeout or error.
		/// </summary>
		protected internal override void RequestFinished(object clientData, RcpHeader header, RcpInputStream payload)
		{
			// A status of zero is the only success value; any other status is passed on to the
			// failure event.
			if (header.status == 0)
			{
				EventRaiser.TryRaiseEvent(SetImageSucceeded, this, new AsyncOpEventArgs(clientData));
			}
			else
			{
				EventRaiser.TryRaiseEvent(SetImageFailed, this, new ErrorEventArgs(clientData, "Rcp request for the ref image set failed", header.status));
			}
		}

		/// <summary>
		/// Method to fill set data to the OutputStream.
		/// </summary>
		/// <param name="outputStream">Data stream passed to the rcp sendRequest method.</param>
		/// <param name="data">Flag to be written to output stream.</param>
		protected override void FillOutputStream(RcpOutputStream outputStream, object data)
		{
			// Throws if data is not a boxed bool; the update controller always passes true.
			var referenceImage = (bool) data;
			outputStream.writeFlag(referenceImage);
		}

		#endregion
	}
}
