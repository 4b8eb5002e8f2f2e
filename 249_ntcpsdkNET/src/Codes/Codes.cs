namespace ntcpsdk.NET.Codes
{
    /// <summary>
    /// Result codes of the camera and of the stream and receiver calls; the values are those of
    /// <see cref="Base.CameraError"/>, plus the timeout of a receiver's wait for a connection.
    /// </summary>
    public enum ML_ERROR
    {
        ML_OK = 0,
        ML_ERR_ALREADY_DONE = 50010,
        ML_ERR_TIMEOUT = 50020,
        ML_ERR_TRIGGER_INVALID = 50205,
        ML_ERR_NO_NEW_TRANSIT = 51100,
    }

    /// <summary>The lowest TLS version a client accepts.</summary>
    public enum VrcTlsVersion
    {
        TLS_VERSION_V12 = 12,
    }
}
