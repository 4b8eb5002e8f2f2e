using System.IO;

namespace ntcpsdk.NET.Base
{
    /// <summary>
    /// These codes fall into ranges: 50000s are general failures, 50100s data and settings errors,
    /// 50200s trigger and engine state, 50300s features not available, and 51000s no new data yet.
    /// </summary>
    public enum CameraError
    {
        ML_OK = 0,	                                //!< No error.
        Error_CAMERA_NO_ERROR = ML_OK,              // the name the Tattile adapter (033) uses


        ML_ERR = 50000,                             //!< Generic error
        ML_ERR_INVALID_COMMAND_CODE = 50001,        //!< Invalid command code
        ML_ERR_NETWORK = 50002, 	                //!< General network error
        ML_ERR_INSUFFICIENT_MEMORY = 50003,	        //!< Not enough memory
        ML_ERR_FILL_BUFFER = 50004,	                //!< General buffer allocation/filling error

        ML_ERR_MISSING_PARAMETER = 50005,           //!< Some parameters are missing
        ML_ERR_FILE_DELETE = 50006,                 //!< File deletion failed
        ML_ERR_FILE_READ = 50007,		            //!< read failure
        ML_ERR_FILE_WRITE = 50008,                  //!< write failure
        ML_ERR_PARTITION_FORMAT = 50009,            //!< bad partition format

        /// <summary>
        /// Start on a streamer returns this when a stream is already active.
        /// </summary>
        ML_ERR_ALREADY_DONE = 50010,                //!< Requested action has already been done
        ML_ERR_DEVICE_BUSY = 50011,                 //!< Device busy, unable to execute comamand 
        ML_ERR_WRONG_PARAMETER = 50012,	            //!< Some parameters are not correct
        ML_ERR_SYS_EXECUTE = 50013,	                //!< Execution of a command / system failed

        ML_ERR_GET_IMAGE_FAILED = 50014,            //!< Unable to get image (general error)
        ML_ERR_IMAGE_SIZE = 50015,                  //!< Image dimension error
        ML_ERR_IMAGE_FORMAT = 50016,                //!< Image format error
        ML_ERR_JPEG_ENCODE = 50017,                 //!< Image JPEG encode
        ML_ERR_NOT_ALLOWED = 50018,                 //!< Operation not allowed
        ML_ERR_TOO_SOON = 50019,                    //!< Operation too soon

        // INVALID VALUES
        ML_ERR_INVALID_DATA_RECEIVED = 50100,       //!< Invalid / unexpected data was received
        ML_ERR_INTERNAL_ERROR = 50101,              //!< Received invalid / unexpected data (internal data corruption or invalid command)
        ML_ERR_INVALID_STRING_KEY_VALUE = 50102,    //!< Received invalid / unexpected string data
        ML_ERR_INVALID_LONG_KEY_VALUE = 50103,      //!< Received invalid / unexpected long data

        ML_ERR_INI_FILE_WRITE = 50104,	            //!< Unable to write ini file
        ML_ERR_INI_FILE_READ = 50105,	            //!< Unable to read ini file

        ML_ERR_WRONG_PACKET_SIZE = 50106,	        //!< Wrong packet size
        ML_ERR_SIGNATURE_INVALID = 50107,	        //!< Signature is invalid
        ML_ERR_SIGNATURE_MISSING_FIELDS = 50108,    //!< Some data is missing on signature command
        ML_ERR_INI_WRONG_DATA = 50109,	            //!< Some ini data is wrong
        ML_ERR_INI_NEED_REBOOT = 50110,	            //!< Some ini data need reboot to take effect

        ML_ERR_TRIGGER_MSG_QUEUE_IS_FULL = 50200,   //!< Message queue is full
        ML_ERR_TRIGGER_MSG_QUEUE_SEND_FAILED = 50201,//!< Unable to send message to queue
        ML_ERR_FTP_STORE = 50202,                   //!< FTP Store error
        ML_ERR_ENGINE_IS_STOP = 50203,              //!< Engine is stopped
        ML_ERR_ENGINE_IS_NOT_CONFIGURED = 50204,    //!< Engine is not configured
        /// <summary>
        /// Returned by a stream read when the stream id is no longer known, which resets the
        /// streamer.
        /// </summary>
        ML_ERR_TRIGGER_INVALID = 50205,             //!< The requested stream was not found
        ML_ERR_WRONG_TRIGGER_MODE = 50206,          //!< Wrong trigger mode

        ML_ERR_FTP_STORE_DISABLED = 50300,          //!< Unable to activate FTPstore feature
        ML_ERR_IMAGE_OCR_NOT_AVAILABLE = 50301,     //!< OCR power is not available in this device
        ML_ERR_IMAGE_COL_NOT_AVAILABLE = 50302,     //!< Color power is not available in this device
        ML_ERR_IMAGE_HQ_NOT_AVAILABLE = 50303,      //!< High quality power is not available in this device

        /// <summary>
        /// This and the code below report that nothing is pending yet, not a failure, and pollers
        /// should retry.
        /// </summary>
        ML_ERR_NO_NEW_IMAGES = 51000,               //!< No new images
        /// <summary>
        /// The event receiver treats this as no event pending and keeps polling the connection.
        /// </summary>
        ML_ERR_NO_NEW_TRANSIT = 51100,              //!< No new TransitPlus results
    }
}
