using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;

namespace Ixdalin.Vms.Server
{
    /// <summary> A DiBos WebServices Device sets a SubDeviceInfo </summary>
    public interface IDibosWsDevice
    {
        /// <summary> Sets the error. </summary>
        void SetError();

        ///<summary> Sets the SubDeviceInfo and updates the device </summary>
        ///<param name="subDeviceInfo">remote device </param>
        void Update(SubDeviceInfo subDeviceInfo);
    }
}
