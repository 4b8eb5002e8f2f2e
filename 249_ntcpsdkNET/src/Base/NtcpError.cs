/*
 * Declares the SDK's int-backed result codes, with zero as success. Codes sit in separate ranges,
 * and members without a value continue counting from the previous one.
 */
namespace ntcpsdk.NET.Base
{
    public enum NtcpError : int
    {
        NTCP_OK = 0,
        NTCP_ERR_GENERIC = 1,
        /// <summary>
        /// Values here are implicit: this member is 2, and the count runs on to
        /// NTCP_ERR_WAIT_FOR_CLOSE at 23.
        /// </summary>
        NTCP_ERR_NULL_POINTER,
        NTCP_ERR_MALLOC,
        NTCP_ERR_STRUCT_CORRUPTED,
        NTCP_ERR_INVALID_PARAMETER,
        NTCP_ERR_NOT_INITIALIZED,
        NTCP_ERR_UNKNOWN_COMMAND,
        NTCP_ERR_PARAMETER_CODE_NOT_FOUND,
        NTCP_ERR_BUFFER_CORRUPTED,
        NTCP_ERR_BUFFER_TOO_SMALL,
        NTCP_ERR_WINSOCK_INIT,
        NTCP_ERR_SOCKET_INIT,
        NTCP_ERR_SOCKET_BIND,
        NTCP_ERR_SOCKET_GENERIC,
        NTCP_ERR_SOCKET_TIMEOUT,
        NTCP_ERR_SOCKET_CLOSED,
        NTCP_ERR_SOCKET_RCV_BUFFER_CORRUPTED,
        NTCP_ERR_INVALID_IP,
        NTCP_ERR_THREAD_CREATE,
        NTCP_ERR_THREAD_TIMEOUT,
        NTCP_ERR_NO_CONNECTION_AVAILABLE,
        NTCP_ERR_NO_NEW_MESSAGES,
        NTCP_ERR_WAIT_FOR_CLOSE,

        NTCP_ERR_STREAMING_IN_PROGRESS = 50,
        NTCP_ERR_STREAMING_STOPPED,
        NTCP_ERR_STREAMING_MAX_REACHED,
        NTCP_ERR_STREAMING_NO_STREAM_AVAILABLE,

        /// <summary>
        /// Implicitly 54, following the streaming codes 50–53, so inserting a member above it would
        /// change its value.
        /// </summary>
        NTCP_ERR_ROOT_PERMISSION_REQUIRED,

        NTCP_ERR_TLS_CERT_VERIFY = 60,

        NTCP_ERR_INTERNAL_CAMERA = 250,

        NTCP_ERR_NOT_SUPPORTED_YET = 999,

        // The names the Tattile adapter (033) uses for the same codes.
        Error_NTCP_NO_ERROR = NTCP_OK,
        /// <summary>
        /// Aliases share numeric values, so ToString on 0 may return any of the three success
        /// names.
        /// </summary>
        NTCP_NO = NTCP_OK,
        Error_NTCP_NOT_INITIALIZED = NTCP_ERR_NOT_INITIALIZED,
        NTCP_ERR_PARAMETERNOTFOUND = NTCP_ERR_PARAMETER_CODE_NOT_FOUND,
    }
}
