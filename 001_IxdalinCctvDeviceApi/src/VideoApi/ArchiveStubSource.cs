namespace Ixdalin.Cctv.VideoApi.Device.Stub
{
    using Ixdalin.Cctv.VideoApi.Device;

    /// <summary>
    /// The source of an exported archive (archive stub): the device that created the archive.
    /// </summary>
    public class ArchiveStubSource
    {
        public ArchiveStubSource(ArchiveCreator archiveCreator)
        {
            ArchiveCreator = archiveCreator;
        }

        /// <summary>A recorded camera's source: the recorder's connection, the camera's input and the VRM's connection (null without VRM).</summary>
        public ArchiveStubSource(ConnectingData connectingData, int inputNumber, ConnectingData vrmData)
        {
            ConnectingData = connectingData;
            InputNumber = inputNumber;
            VrmData = vrmData;
        }

        public ConnectingData ConnectingData { get; private set; }

        public int InputNumber { get; private set; }

        public ConnectingData VrmData { get; private set; }

        /// <summary>Gets the device that recorded the archive.</summary>
        public ArchiveCreator ArchiveCreator { get; private set; }
    }

    /// <summary>
    /// The device that recorded an exported archive, as the archive names it.
    /// </summary>
    public class ArchiveCreator
    {
        public ArchiveCreator(string protocol, string deviceType, string ipAddress)
        {
            Protocol = protocol;
            DeviceType = deviceType;
            IpAddress = ipAddress;
        }

        public string Protocol { get; private set; }

        public string DeviceType { get; private set; }

        public string IpAddress { get; private set; }
    }
}
