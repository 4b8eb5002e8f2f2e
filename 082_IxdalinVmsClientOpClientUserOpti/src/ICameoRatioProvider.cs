/*
 * Declares a lookup that gives the cameo aspect ratio for a monitor number.
 */
namespace Ixdalin.Vms.Client.OpClient.UserOptions.Imp
{
    public interface ICameoRatioProvider
    {
        CameoAspectRatioEnum GetRatio(int monitorNr);
    }
}
