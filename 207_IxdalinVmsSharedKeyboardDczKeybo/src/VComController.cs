/*
 * Wraps a serial-port object and reports its traffic through one DataReceived event. Each message
 * is tagged Incoming when the port signals arriving data, or Outgoing after SendData writes
 * without error. OpenPort must succeed before data can flow, and Dispose releases the port.
 */
using System;
using System.IO;
using System.IO.Ports;
using Ixdalin.Vms.IOPorts;

namespace Ixdalin.Vms.Shared.Keyboard.DczKeyboardController.VCOM
{
	internal class VComController : IDisposable
	{
		private readonly ComPort comPort = new ComPort();

		private bool disposed;

		public event EventHandler<VComEventArgs> DataReceived;

		public VComController()
		{
			comPort.DataReceived += OnComPortDataReceived;
		}

		/// <summary>
		/// Any exception returns false, and the Outgoing event is raised only after Write returns,
		/// so failed writes are never reported.
		/// </summary>
		public bool SendData(string textData)
		{
			try
			{
				comPort.Write(textData);
				// The reported message gets a trailing newline that is not part of the string
				// passed to Write.
				OnDataReceived(DataDirection.Outgoing, textData + "\n");
			}
			catch (IOException)
			{
				return false;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		private void OnDataReceived(DataDirection direction, string message)
		{
			if (this.DataReceived != null)
			{
				this.DataReceived(this, new VComEventArgs(direction, message));
			}
		}

		public bool OpenPort(int baudRate, int dataBits, StopBits stopBits, Parity parity, string portName)
		{
			// Closing first lets new settings be applied to a port that is already open.
			if (comPort.IsOpen)
			{
				comPort.Close();
			}
			try
			{
				comPort.BaudRate = baudRate;
				comPort.DataBits = dataBits;
				comPort.StopBits = stopBits;
				comPort.Parity = parity;
				comPort.PortName = portName;
				comPort.Open();
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			catch (IOException)
			{
				return false;
			}
			return true;
		}

		private void OnComPortDataReceived(object sender, EventArgs e)
		{
			// Each port event produces one Incoming message, holding whatever text ReadExisting
			// returns.
			string data = comPort.ReadExisting();
			OnDataReceived(DataDirection.Incoming, data);
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The port is disposed at most once, and only when disposing is true; disposed is set
			// either way.
			if (!disposed && disposing)
			{
				comPort.Dispose();
			}
			disposed = true;
		}
	}
}
