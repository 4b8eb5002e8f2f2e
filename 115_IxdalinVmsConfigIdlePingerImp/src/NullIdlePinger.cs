/*
 * An IIdlePinger whose StartPing and StopPing do nothing; its connection-change event is raised
 * only from the constructor, with a null argument.
 */
using Ixdalin.Vms.Config.IdlePinger;

namespace Ixdalin.Vms.Config.IdlePinger.Imp
{
    internal class NullIdlePinger : IIdlePinger
    {
        public event DeviceConnectionChangeDelegate OnDeviceConnectionChanged;
        public void StartPing() { }
        public void StopPing() { }

        public NullIdlePinger()
        {
            if (OnDeviceConnectionChanged != null)
                OnDeviceConnectionChanged(null);
        }
    }
}
