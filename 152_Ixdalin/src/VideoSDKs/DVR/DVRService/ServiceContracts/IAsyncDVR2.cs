using System.ServiceModel;

namespace Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts
{
    /// <summary>
    /// The DVR service of the recorders' "/DVR2" endpoint: IDVR, whose Initialize returns a DVRInfo2.
    /// </summary>
    [DeliveryRequirements(RequireOrderedDelivery = true)]
    [ServiceContract(Name = "IDVR2", SessionMode = SessionMode.Required, Namespace = "Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts.IDVR2")]
    public interface IAsyncDVR2 : IAsyncDVR
    {
    }
}
