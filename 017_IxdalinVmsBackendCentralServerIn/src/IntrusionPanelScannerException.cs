using System;
using System.Runtime.Serialization;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Signals that an error occured on an <see cref="IIntrusionPanelScanner"/>.
    /// </summary>
    [Serializable]
    public class IntrusionPanelScannerException : Exception
    {
        /// <summary>
        /// Type of the error
        /// </summary>
        public IntrusionPanelScannerErrorType ScannerErrorType { get; private set; }

        /// <summary>
        /// Create new exception
        /// </summary>
        public IntrusionPanelScannerException() : this(null)
        {
        }

        /// <summary>
        /// Create new exception
        /// </summary>
        public IntrusionPanelScannerException(string message)
            : this(message, IntrusionPanelScannerErrorType.OtherError)
        {
        }

        /// <summary>
        /// Create new exception
        /// </summary>
        public IntrusionPanelScannerException(string message, Exception innerException)
            : this(message, IntrusionPanelScannerErrorType.OtherError, innerException)
        {
        }

        /// <summary>
        /// Create new exception
        /// </summary>
        public IntrusionPanelScannerException(string message, IntrusionPanelScannerErrorType scannerErrorType)
            : this(message, scannerErrorType, null)
        {
        }

        /// <summary>
        /// Create new exception
        /// </summary>
        public IntrusionPanelScannerException(string message, IntrusionPanelScannerErrorType scannerErrorType, Exception innerException)
            : base(message, innerException)
        {
            // Every other constructor ends up here, so one that takes no category records
            // OtherError. The message and inner exception go to Exception unchanged, even when
            // null.
            ScannerErrorType = scannerErrorType;
        }

        /// <summary>
        /// Create new exception from serialized info stream
        /// </summary>
        protected IntrusionPanelScannerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the fields Exception itself stores are written here. The serialization
            // constructor reads the same set through its base call, so any value added here must
            // also be read back there.
            base.GetObjectData(info, context);
        }
    }
}
