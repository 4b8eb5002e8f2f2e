/*
 * Declares a lookup that returns a monitor's resolution as a Rectangle, keyed by monitor number.
 */
using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.Granularity
{
    public interface IMonitorResolutionProvider
    {
        Rectangle GetResolution(int monitorNr);
    }
}
