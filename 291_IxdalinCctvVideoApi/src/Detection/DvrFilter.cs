using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Cctv.VideoApi.Detection
{
    /// <summary>
    /// Takes the DVRs among scanned devices (the wiring's "ScanDvrFilter"): the DIVAR recorders, known by their ProgId
    /// (ProgIds.IsDivarProgId, as the device passwords page tells them apart).
    /// </summary>
    public class DvrFilter : IDeviceDataPredicate
    {
        public bool Accepted(IDeviceData deviceData)
        {
            return ProgIds.IsDivarProgId(deviceData.ProgId);
        }
    }
}
