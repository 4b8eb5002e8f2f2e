using System;
using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Cctv.VideoApi.Detection
{
    /// <summary>Decides whether a device (as a scan or a type list describes it) is taken.</summary>
    public interface IDeviceDataPredicate
    {
        bool Accepted(IDeviceData deviceData);
    }

    /// <summary>Gives the name of a numeric device type id.</summary>
    public interface IDeviceEnumTranslator
    {
        string GetEnumString(int deviceTypeId);
    }

    /// <summary>
    /// A device known only by its type name, to ask a device type filter about a type; it holds nothing else, so
    /// its other members throw.
    /// </summary>
    public class DeviceTypeDeviceData : IDeviceData
    {
        public DeviceTypeDeviceData(string deviceType)
        {
            DeviceType = deviceType;
        }

        public string DeviceType { get; }

        public int DeviceTypeId => throw new NotSupportedException();
        public string DisplayName => throw new NotSupportedException();
        public string Description => throw new NotSupportedException();
        public string IpAddress => throw new NotSupportedException();
        public string MacAddress => throw new NotSupportedException();
        public string ProgId => throw new NotSupportedException();
        public StreamProcessingType ProcessingType => throw new NotSupportedException();
        public string Url => throw new NotSupportedException();
        public IEnumerable<string> AllUrls => throw new NotSupportedException();
        public bool SupportsHttps { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public bool SupportsAudio => throw new NotSupportedException();
        public string NetworkScanResponseDetails => throw new NotSupportedException();
    }
}
