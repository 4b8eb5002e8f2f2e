using ObjectRepository;
using ObjectRepository.Packages.PosBridge;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config
{
    internal class PosBridgeCounter
    {
        //<summary>
        //Check whether the PosBridge name has already been added to the system
        //Returns true if already present
        //</summary>
        internal static bool PosBridgeAlreadyInDB(string posBridgeName)
        {
            // Any object whose DisplayName matches the name as entered counts as a duplicate. How
            // the match is made is left to Filter.
            ObjectBroker broker = ObjectRepositoryAccess.Latest;
            IExtent posBridgeExt = broker[typeof(PosBridgeDeviceDataObject)].Filter("DisplayName", posBridgeName);
            if (posBridgeExt.Count > 0)
            {
                return true;
            }
            return false;
       }
    }
}
