using System;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.VirtualInputs;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal sealed partial class InputRetriever
    {
        /// <summary>
        /// Video inputs of video devices and virtual inputs carry their input number; any other
        /// input is a digital input numbered 0. The parent is the device the input belongs to.
        /// </summary>
        private static void SetInputTypeParentAndNumber(InputDataObject device, ref Input entity)
        {
            entity.ParentId = device.Parent != null ? device.Parent.DataObjectId : Guid.Empty;
            var videoInput = device as VideoSDKInputDataObject;
            if (videoInput != null)
            {
                entity.InputType = (int)InputType.VideoInput;
                entity.Number = videoInput.InputNumber;
            }
            else if (device is VirtualInputDataObject virtualInput)
            {
                entity.InputType = (int)InputType.VirtualInput;
                entity.Number = virtualInput.InputNr;
            }
            else
            {
                entity.InputType = (int)InputType.DigitalInput;
            }
        }
    }
}
