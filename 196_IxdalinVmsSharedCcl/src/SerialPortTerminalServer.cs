using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Vms.Shared.CclParser;
using log4net;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Shared.Ccl
{
    /// <summary>
    /// Encapsulates terminal server connected to a serial port
    /// for sending user prompts and reading user input
    /// </summary>
    public sealed class SerialPortTerminalServer : IDataReceiver, IDataWriter
    {
        /// <summary>
        /// Represents the current operating serial port
        /// </summary>
        private SerialPort serialPort;
        /// <summary>
        /// Logger used for logging messages of different levels
        /// </summary>
        private static ILog logger;
        /// <summary>
        /// Maximum number of received but non-processed data chunks that can be stored in queue
        /// </summary>
        private const int MaxQueueCount = 126;
        /// <summary>
        /// Thread used for processing received data
        /// </summary>
        private Thread processThread;

        /// <summary>
        /// Event triggered whenever a new line is read from serial port
        /// </summary>
        public event DataDlgt DataReceived;
        /// <summary>
        /// Persistent reference containing currently received but not processed data
        /// for more details see http://msdn2.microsoft.com/en-us/library/system.io.ports.serialport.datareceived(VS.80).aspx
        /// </summary>
        private string lineBuffer = string.Empty;
        /// <summary>
        /// Queue containing chunks of received but not processed data
        /// </summary>
        private readonly Queue<byte[]> queueReceivedData = new Queue<byte[]>();
        /// <summary>
        /// Event signaled whenever a new chunk of data is received
        /// </summary>
        private readonly AutoResetEvent hasDataEvent = new AutoResetEvent(false);
        /// <summary>
        /// Event signaled whenever the server is asked to stop
        /// </summary>
        private readonly ManualResetEvent terminateThreadEvent = new ManualResetEvent(true);

        /// <summary>
        /// Default constructor
        /// </summary>
        public SerialPortTerminalServer()
        {
            Prompt = string.Empty;
            // The logger field is static, so each new instance reassigns the same shared logger.
            logger = LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// Instance containing current prompt
        /// </summary>
        public string Prompt { get; set; }

        /// <summary>
        /// Opens the specified serial port
        /// </summary>
        /// <param name="portName">see <see cref="SerialPort.PortName"/></param>
        /// <param name="baudRate">see <see cref="SerialPort.BaudRate"/></param>
        /// <param name="dataBits">see<see cref="SerialPort.DataBits"/></param>
        /// <param name="parity">see with Ixdalin.Vms.Shared.CcLang.SerialProtocolParity see <see cref="SerialPort.Parity"/></param>
        /// <param name="stopBits">see<see cref="SerialPort.StopBits"/></param>
        /// <param name="handshake">see with Ixdalin.Vms.Shared.CcLang.SerialProtocolHandshake <see cref="SerialPort.Handshake"/></param>
        /// <returns>true if succeeded in opening the specified serial port, false otherwise</returns>
        public bool ConnectToSerialPort(string portName, int baudRate, int dataBits, int parity, int stopBits, int handshake)
        {
            try
            {
                //disconnect in case we're already connected to a serial port
                DisconnectFromSerialPort();

                // The dataBits argument is not used. The port is always opened with 8 data bits.
                serialPort = new SerialPort(portName, baudRate, ConvertParity(parity), 8/*data bits same as user bits*/, ConvertStop(stopBits));

                if ((handshake == (int)AllegiantMacro.SerialProtocolHandshake.Hardware) ||
                    (handshake == (int)AllegiantMacro.SerialProtocolHandshake.XOnXOff))
                {
                    serialPort.Handshake = Handshake.XOnXOff;
                    serialPort.DtrEnable = true;
                    serialPort.RtsEnable = true;
                }
                else
                {
                    serialPort.Handshake = Handshake.None;
                    serialPort.DtrEnable = false;
                    serialPort.RtsEnable = false;
                }

                serialPort.ReadTimeout = 0; //reading operation returns all data being buffered, without waiting for any termination character(e.g /r)
                // Writes block for at most 2000 ms, after which the SerialPort raises a
                // TimeoutException to the caller.
                serialPort.WriteTimeout = 2000;
                serialPort.DataReceived += serialPort_DataReceived;
                serialPort.PinChanged += serialPort_PinChanged;
                // Handlers are attached before Open so that no data event raised after opening is
                // missed.
                serialPort.Open();

                //Start listening for chunks of data
                StartDataProcessorThread();

                //Show corect line enter after MCM download menu is displayed
                StartNewLine();
                StartNewLine();

                //Show Prompt
                WritePrompt();

                return true;
            }
            catch (InvalidOperationException e)
            {
                logger.ErrorFormat("The specified serial port is already open: {0}", e.Message);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                logger.ErrorFormat("The specified serial port is probably in use by another application: {0}", e.Message);
                return false;
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to open Serial Port: {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Converts numerical stop to value recognized by .NET runtime
        /// </summary>
        /// <param name="stop">can be<see cref="SerialProtocolStop.None"/><see cref="SerialProtocolStop.One"/><see cref="SerialProtocolStop.Two"/></param>
        /// <returns>.NET StopBits</returns>
        private StopBits ConvertStop(int stop)
        {
            switch (stop)
            {
                case (int)AllegiantMacro.SerialProtocolStop.None: return StopBits.None;
                case (int)AllegiantMacro.SerialProtocolStop.One: return StopBits.One;
                case (int)AllegiantMacro.SerialProtocolStop.Two: return StopBits.Two;
                // An unrecognized stop value falls back to StopBits.None. Opening the port with
                // that value may throw, which is caught below and returns false.
                default: return StopBits.None;
            }
        }

        /// <summary>
        /// Converts numerical parity value to value recognized by .NET runtime
        /// </summary>
        /// <param name="parity">can be<see cref="SerialProtocolParity.None"/><see cref="SerialProtocolParity.Odd"/><see cref="SerialProtocolParity.Even"/></param>
        /// <returns>.NET Parity</returns>
        private Parity ConvertParity(int parity)
        {
            switch (parity)
            {
                case (int)AllegiantMacro.SerialProtocolParity.None: return Parity.None;
                case (int)AllegiantMacro.SerialProtocolParity.ODD: return Parity.Odd;
                case (int)AllegiantMacro.SerialProtocolParity.EVEN: return Parity.Even;
                // An unrecognized parity value falls back to no parity.
                default: return Parity.None;
            }
        }

        private void serialPort_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            try
            {
                //The carrier detect line is used to detect when a user has reconnected
                //and the web page prompt can be printed
                if (e.EventType == SerialPinChange.CDChanged)
                {
                    // The prompt is reprinted only on the transition to CD held, not when the line
                    // drops.
                    if (serialPort.CDHolding)//if using hardware handshake (RTS and CTS), this is device side CTS line
                    {
                        StartNewLine();
                        StartNewLine();
                        WritePrompt();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception when non-data signal event has occurred on the port", ex);
                // Non-critical exceptions are logged and swallowed so that the port's event thread
                // keeps running. Critical ones are rethrown.
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }
        }

        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Byte is the only event type in use but if the other types are used
                // this should be extended to handle them
                if (e.EventType != SerialData.Chars)
                {
                    return;
                }

                // Only the bytes already buffered are read. With ReadTimeout at 0, this call does
                // not wait for more to arrive.
                byte[] buffer = new byte[serialPort.BytesToRead];
                serialPort.Read(buffer, 0, buffer.Length);
                EnqueueData(buffer);
            }
            catch (Exception ex)
            {
                logger.Error("Exception when reading data from the serial port", ex);
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Stores readable data and signals that new data is available
        /// </summary>
        /// <param name="dataReceived">data buffer</param>
        private void EnqueueData(byte[] dataReceived)
        {
            lock (queueReceivedData)
            {
                // Once MaxQueueCount chunks are waiting, further chunks are dropped rather than
                // queued. The limit counts chunks, not bytes.
                if (queueReceivedData.Count < MaxQueueCount)
                {
                    queueReceivedData.Enqueue(dataReceived);
                }

                //signal data is available
                hasDataEvent.Set();
            }
        }

        /// <summary>
        /// Thread procedure that processes data
        /// </summary>
        /// <param name="param">not uded</param>
        private void ProcessDataThread(object param)
        {
            // The terminate event is placed first so WaitAny reports index 0 for it when both
            // events are signaled, and a stop request wins over pending data.
            WaitHandle[] waitHandles = new WaitHandle[] { terminateThreadEvent, hasDataEvent };
            while (true)//if we get an exception, we do not want the procedure to exit
            {
                int eventIndex = WaitHandle.WaitAny(waitHandles);
                if (eventIndex == 0)
                {
                    break;//terminate event was signaled... stop the procedure
                }

                //we are not operating under lock here so we need to keep the state in a local variable
                PARSER_STATE state = PARSER_STATE.NORMAL;
                //iterate until there is nothing to read and terminate thread was not asked to stop
                do
                {
                    byte[] dataReceivedCopy = null;
                    lock (queueReceivedData)
                    {
                        if (queueReceivedData.Count == 0)
                        {
                            // Leaving the do-loop goes back to WaitAny. Because hasDataEvent is
                            // auto-reset, any chunk queued after this check has set it again, so
                            // that data is not stranded.
                            break;//there is no data to process... go and wait for data
                        }

                        dataReceivedCopy = queueReceivedData.Dequeue();
                    }

                    //this block is outside the lock in order to minimize the time spent to hold lock
                    try
                    {
                        state = ParseData(dataReceivedCopy, state);
                    }
                    catch (Exception e)
                    {
                        logger.Error("Exception while parsing data read from serial port", e);
                        // Non-critical parse errors are logged, and the loop continues with the
                        // next chunk, keeping the last successfully returned state.
                        if (ExceptionHandler.IsCritical(e))
                        {
                            throw;
                        }
                    }
                } while (!terminateThreadEvent.WaitOne(0, false));//the terminate event was signaled... stop the procedure
            }
        }

        private PARSER_STATE ParseData(byte[] receivedData, PARSER_STATE initialState)
        {
            PARSER_STATE state = initialState;
            // Bytes are decoded with the port's own Encoding, so the characters the parser sees
            // depend on serialPort.Encoding.
            foreach (char c in serialPort.Encoding.GetChars(receivedData))
            {
                if (state == PARSER_STATE.NORMAL)
                    state = ParseNormal(c);
                else
                    state = ParseEsc(c);
            }
            return state;
        }

        /// <summary>
        /// Ignore sequences that been with ESC tha
        /// </summary>
        private PARSER_STATE ParseEsc(char chr)
        {
            // After ESC, a '[' or 'O' keeps the sequence open. The next character ends it and is
            // consumed without echo. For ESC [ A, ESC sets ESC_SEQ, '[' keeps it, and 'A' returns
            // NORMAL without being added to the line.
            if (chr == '[' || chr == 'O')
            {
                logger.Debug("ParseEsc - found Cursor or function key " + ((byte)chr).ToString());
                return PARSER_STATE.ESC_SEQ;
            }
            else
            {
                logger.Debug("ParseEsc - sequence finished");
                return PARSER_STATE.NORMAL;
            }
        }

        /// <summary>
        /// Analize and parse normal characters
        /// </summary>
        private PARSER_STATE ParseNormal(char chr)
        {
            PARSER_STATE state = PARSER_STATE.NORMAL;
            switch (chr)
            {
                // if delete is pressed
                case '\b':
                    // Backspace on an empty line is ignored, so the cursor never moves back into
                    // the prompt.
                    if (lineBuffer.Length > 0)
                    {
                        // write \b [space] \b (backspace, space, backspace), 
                        // because on some terminals this command just put cursor
                        // on one space back.
                        serialPort.Write("\b \b");
                        // delete one last char
                        lineBuffer = lineBuffer.Substring(0, lineBuffer.Length - 1);
                    }
                    break;
                // if escapes is pressed
                case (char)27:
                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug("Found ESC sequence");
                    }
                    state = PARSER_STATE.ESC_SEQ;
                    break;
                // if enter is pressed
                case '\r':
                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug("\\r detected: " + lineBuffer);
                    }
                    // The line break is sent before the line is dispatched, so any output from the
                    // command parser starts on a fresh line.
                    StartNewLine();
                    if (DataReceived != null)
                    {
                        // A separate copy of the line is handed to subscribers before lineBuffer
                        // is reset. Subscribers run on the processing thread, before the prompt is
                        // rewritten.
                        DataReceived(string.Copy(lineBuffer));
                    }

                    lineBuffer = string.Empty;
                    WritePrompt();
                    break;
                // if any other character, print character in serial port
                // and save it in internal buffer
                default:
                    serialPort.Write(chr.ToString());
                    lineBuffer += chr.ToString();
                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug("default: " + lineBuffer);
                    }
                    break;
            }
            return state;
        }

        #region IDataWriter

        public void Write(string message)
        {
            serialPort.Write(message);
        }

        public void WriteLine(string message)
        {
            Write(message);
            // Line endings are sent as LF then CR, and every line break in this class uses that
            // order.
            serialPort.Write("\n\r");
        }

        public void StartNewLine()
        {
            serialPort.Write("\n\r");
        }

        public void WritePrompt()
        {
            serialPort.Write(Prompt);
        }

        #endregion //IDataWriter

        public void HandleParsingErrors(string errorMessage)
        {
            //clear any pending data
            lock (queueReceivedData)
            {
                queueReceivedData.Clear();
            }

            WriteLine(errorMessage);
            StartNewLine();
        }

        /// <summary>
        /// Closes the port if it is open
        /// </summary>
        /// <returns> if data was disposed of successfully</returns>
        public bool DisconnectFromSerialPort()
        {
            // The method returns true only when an open port was actually closed. Calling it with
            // no port, or with a closed port, returns false but still stops the thread and clears
            // the queue.
            bool retCode = false;
            try
            {
                //Stop Data processor
                StopDataProcessorThread();

                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.DataReceived -= serialPort_DataReceived;
                    serialPort.PinChanged -= serialPort_PinChanged;
                    serialPort.Close();
                    retCode = true;
                }

                lock (queueReceivedData)
                {
                    queueReceivedData.Clear();
                }
            }
            catch (Exception e)
            {
                logger.Warn("Failed to close Serial Port ", e);
            }

            return retCode;
        }

        /// <summary>
        /// Stops thread that processes incoming data
        /// </summary>
        private void StopDataProcessorThread()
        {
            if (processThread != null)
            {
                // Setting the event before Join is what makes the thread leave both its wait and
                // its drain loop. Without it, Join would block forever.
                terminateThreadEvent.Set();
                processThread.Join();

                processThread = null;
            }
        }

        /// <summary>
        /// Starts thread that processes incoming data
        /// </summary>
        private void StartDataProcessorThread()
        {
            // terminateThreadEvent starts signaled, which stands for "no thread running". It must
            // be reset before the thread starts, or the thread's first WaitAny would return 0 and
            // the thread would exit at once.
            terminateThreadEvent.Reset();
            processThread = new Thread(ProcessDataThread);
            processThread.Name = "AllegiantCclDataProcessor";
            processThread.Start();
        }

        #region PARSER_STATE enum

        private enum PARSER_STATE
        {
            ESC_SEQ,
            NORMAL
        }
        
        #endregion
    } //end of SerialPortTerminalServer
}
