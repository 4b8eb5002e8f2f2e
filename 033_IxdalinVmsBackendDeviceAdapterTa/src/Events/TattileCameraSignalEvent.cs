/*
 * A camera signal event carrying its type, plate text and country, and a serial number that
 * defaults to -1 when not assigned.
 */
namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events
{
    internal class TattileCameraSignalEvent: TattileCameraEventBase
    {
        public TattileCameraSignalEvent()
        {
            SerialNumber = -1;
        }
        public TattileCameraSignalEventType EventType { get; set; }
        public int SerialNumber { get; set; }
        public string PlateString { get; set; }
        public string PlateCountry { get; set; }
    }
}
