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

    /// <summary>
    /// Data codes of the entries a command buffer carries (login data, camera info). The numbers are the
    /// stand-in's own: the camera protocol's table is not in the tree.
    /// </summary>
    public enum VrcDataCode
    {
        Data_User = 0x100001,
        Data_Password = 0x100002,
        Data_AccessMode = 0x100003,
        DataCode_SerialNumber = 0x100010,
        DataCode_Ocr_SoftwareVersion = 0x100011,
    }

    /// <summary>Command codes sent to a camera; the numbers are the stand-in's own.</summary>
    public enum VrcCommandCode
    {
        Cmd_UserLogin = 1001,
        Cmd_GetCameraInfo = 1002,
        Cmd_FileRead = 1003,
        Cmd_FileWrite = 1004,
    }

    /// <summary>Values of TLS_SetVerify: whether the server certificate is checked.</summary>
    public static class VrcTlsVerify
    {
        public const int TLS_VERIFY_DISABLED = 0;
        public const int TLS_VERIFY_ENABLED = 1;
    }

    /// <summary>Values of TLS_SetVerifyHost: whether the certificate's host name is checked.</summary>
    public static class VrcTlsVerifyHost
    {
        public const int TLS_VERIFYHOST_DISABLED = 0;
        public const int TLS_VERIFYHOST_ENABLED = 1;
    }
}
