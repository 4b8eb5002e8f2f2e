namespace Ixdalin.Vms.Config.DeviceStatePinger
{
    /// <summary>
    /// A device given by its address and credentials (not by a configuration object), as the password checks take it;
    /// built with <see cref="Builder"/>.
    /// </summary>
    public partial class DeviceData
    {
        private DeviceData()
        {
        }

        public static DeviceDataBuilder Builder => new DeviceDataBuilder();

        public string NetworkAddress { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string Protocol { get; private set; }

        public string DeviceType { get; private set; }

        public string ProgId { get; private set; }

        /// <summary>What the caller attaches to the device, handed back with its results.</summary>
        public object Tag { get; private set; }

        public class DeviceDataBuilder
        {
            private readonly DeviceData data = new DeviceData();

            public DeviceDataBuilder NetworkAddress(string value) { data.NetworkAddress = value; return this; }

            public DeviceDataBuilder UserName(string value) { data.UserName = value; return this; }

            public DeviceDataBuilder Password(string value) { data.Password = value; return this; }

            public DeviceDataBuilder Protocol(string value) { data.Protocol = value; return this; }

            public DeviceDataBuilder DeviceType(string value) { data.DeviceType = value; return this; }

            public DeviceDataBuilder ProgId(string value) { data.ProgId = value; return this; }

            public DeviceDataBuilder Tag(object value) { data.Tag = value; return this; }

            public DeviceData Create() { return data; }
        }
    }
}
