/*
 * Wraps a System.IO.Ports.SerialPort as the keyboard's read and write connection. Open, Close,
 * Read, Write and Dispose each catch and log exceptions instead of throwing, and report failure
 * only as false, as null or not at all. Close and Dispose set the port to null, so IsOpen is false
 * afterwards, and later reads or writes end in a logged error.
 */
using log4net;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard;
using System;
using System.IO.Ports;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    public sealed class WorkstationSerialPort : IKeyboardConnection, IWriteConnection, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WorkstationSerialPort));
        private SerialPort serialPort = new SerialPort();

        public WorkstationSerialPort(string portName, Int32 baudRate, Parity parity, Int32 dataBits, StopBits stopBits, Handshake handshake)
        {
            // Writes give up after 250 ms instead of waiting without limit, which is the
            // SerialPort default.
            serialPort.WriteTimeout = 250;
            serialPort.PortName = portName;
            serialPort.BaudRate = baudRate;
            serialPort.Parity = parity;
            serialPort.DataBits = dataBits;
            serialPort.StopBits = stopBits;
            serialPort.Handshake = handshake;
        }

        public WorkstationSerialPort(string portName)
        {
            serialPort.WriteTimeout = 250;
            // OpenSerialPort uses this constructor; it fixes the port at 19200 baud, 8 data bits,
            // no parity, one stop bit and RTS/CTS handshaking.
            InitializeTerminalModePortSettings(portName);
        }

        private void InitializeTerminalModePortSettings(string portName)
        {
            serialPort.PortName = portName;
            serialPort.BaudRate = 19200;
            serialPort.Parity = Parity.None;
            serialPort.DataBits = 8;
            serialPort.StopBits = StopBits.One;
            serialPort.Handshake = Handshake.RequestToSend;
        }

        public bool Open()
        {
            try
            {
                serialPort.Open();
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Could not open serial port", e);
                return false;
            }
        }

        public void Close()
        {
            try
            {
                serialPort.Close();
            }
            catch (Exception e)
            {
                Logger.Error("Could not close serial port", e);
            }
            finally
            {
                serialPort = null;
            }
        }

        public byte[] Read()
        {
            try
            {
                // Reads only what is already buffered, so the call does not wait. It returns null
                // when no data is pending or the read fails, and never returns an empty array.
                int length = serialPort.BytesToRead;
                if (length <= 0) return null;
                byte[] vData = new byte[length];
                serialPort.Read(vData, 0, length);
                return vData;
            }
            catch (Exception e)
            {
                Logger.Error("Could not read data from serial port", e);
            }
            return null;
        }

        public void Write(byte[] data, int count)
        {
            try
            {
                serialPort.Write(data, 0, count);
            }
            catch (Exception e)
            {
                Logger.Error("Could not write to serial port", e);
            }
        }

        public bool IsOpen
        {
            get { return serialPort != null && serialPort.IsOpen; }
        }

        public void Dispose()
        {
            // The null check makes a second Dispose, or a Dispose after Close, do nothing.
            if (serialPort == null)
                return;

            try
            {
                serialPort.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error("Could not dispose serial port", e);
            }
            serialPort = null;
        }
    }
}
