using System;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	/// <summary>
	/// Base class to send the rcp request, with and without output stream.
	/// Supports deriving classes to implement rcp get and set request, with input number, output data.
	/// This base class provides helper method to send the rcp request both for get and set request.
	/// </summary>
	internal abstract class RcpClientRequestImp
	{
        #region Private Members

        private readonly OpCode opCode;
		private readonly int timeout;

		/// <summary>
		/// Milliseconds; also used when a caller passes zero or a negative timeout.
		/// </summary>
		private const int DefaultTimeout = 5000;
		/// <summary>
		/// Session id 0 is sent with every request.
		/// </summary>
		private const uint SessionId = 0;

		#endregion

		#region Protected internal methods

		/// <summary>
		/// Base class constructor, that atleast takes in opcode. Default timeout value of 5000ms is used.
		/// </summary>
		/// <param name="opCode">OpCode for the rcp request.</param>
		protected internal RcpClientRequestImp(OpCode opCode) : this(opCode, DefaultTimeout)
		{
		}

		/// <summary>
		/// Base class constructor, that takes in rcp opcode and timeout for the rcp request.
		/// </summary>
		/// <param name="opCode">OpCode for the rcp request.</param>
		/// <param name="timeout">Timeout for the rcp request.</param>
		protected internal RcpClientRequestImp(OpCode opCode, int timeout)
		{
			this.opCode = opCode;
			// Zero or negative timeouts fall back to the default, e.g. -1 becomes 5000 ms.
			this.timeout = timeout <= 0 ? DefaultTimeout : timeout;
		}

		private RcpClientRequestImp()
		{
		}

		/// <summary>
		/// Callback when the request has finished, or failed due to timeout or error.
		/// </summary>
		protected internal abstract void RequestFinished(object clientData, RcpHeader hdr, RcpInputStream payload);

		#endregion

		#region Protected helper methods

		/// <summary>
		/// Sends an Rcp Request, by initializing the RcpClient.
		/// </summary>
		/// <param name="connectionString">url to request to.</param>
		/// <param name="inputNumber">instance number of input.</param>
		/// <param name="clientData">to be passed to call back. Sender of request.</param>
		protected void SendRequest(string connectionString, int inputNumber, object clientData)
		{
			// Input number is cast to ushort; values outside 0 to 65535 wrap silently.
			var client = new RcpClient(connectionString, SessionId, (ushort)inputNumber);
			client.sendRequest(timeout, opCode, RequestFinished, clientData);
		}

		/// <summary>
		/// Sends an Rcp Request, by initializing the RcpClient with data to be written to output stream.
		/// </summary>
		/// <param name="connectionString">url to request to.</param>
		/// <param name="inputNumber">instance number of input.</param>
		/// <param name="data">data to be available in output stream.</param>
		/// <param name="clientData">to be passed to call back. Sender of request.</param>
		protected void SendRequestOutput(string connectionString, int inputNumber, object data, object clientData)
		{
			var outputStream = new RcpOutputStream();
			// The stream is filled before the client is created, so a bad data value fails before
			// any connection.
			FillOutputStream(outputStream, data);

			var client = new RcpClient(connectionString, SessionId, (ushort)inputNumber);
			client.sendRequest(timeout, opCode, outputStream, RequestFinished, clientData);
		}

		/// <summary>
		/// Template method to be implemented by deriving class for setting new data via Rcp Client through output stream.
		/// </summary>
		/// <param name="outputStream">Data stream passed to the rcp sendRequest method.</param>
		/// <param name="data">Data to be written to output stream.</param>
		protected virtual void FillOutputStream(RcpOutputStream outputStream, object data)
		{
			// Only set requests need an override; get-only subclasses never reach this.
			throw new InvalidOperationException("Derived class should implement this properly.");
		}
		#endregion

	}
}
