using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.DigitalZoom
{
    //Important!Do not change this elementary methodname!
    //Classname must match to ObjectRepository-GUIDs
    /// <exclude>
    /// Excluded from SHFB documentation.
    /// </exclude>
    public abstract class VideoApiDigitalZoomServiceBase: IDigitalZoomService
    {
        /// <summary>
        /// A service is chosen per content through WorksWith.
        /// </summary>
        public abstract bool WorksWith(ICameoContent content);
        public abstract IDigitalZoom DigitalZoom(ICameoContent content);


        /// <exclude>
        /// Excluded from SHFB documentation.
        /// </exclude>
        public bool DigitalZoomActivated (ICameoContent content)
        {
            IDigitalZoom digitalZoom = this.DigitalZoom(content);
            // Zoom counts as active only when a zoom object exists and its step is above 0.
            return digitalZoom != null && digitalZoom.ZoomStep > 0;
        }

        /// <exclude>
        /// Excluded from SHFB documentation.
        /// </exclude>
        public int DigitalZoomStep(ICameoContent content)
        {
            var digitalZoom = this.DigitalZoom(content);
            // Content with no digital zoom reports step 0.
            return (digitalZoom != null) ? digitalZoom.ZoomStep : 0;
        }
    }
    //Important!Do not change this elementary methodname!
    //Classname must match to ObjectRepository-GUIDs
    /// <exclude>
    /// Excluded from SHFB documentation.
    /// </exclude>
    internal class VideoApiDigitalZoomService : VideoApiDigitalZoomServiceBase 
    {
        //Funktion uses for factory to determine right service
        /// <exclude>
        /// Excluded from SHFB documentation.
        /// </exclude>
        public sealed override bool WorksWith (ICameoContent content)
        {
            // Compound playback content is accepted even though it exposes no zoom check here.
            // Other content qualifies only when its DigitalZoom is not null.
            var cameoContentBase = content as VideoApiCameoContentBase;
            var compoundCameoContent = content as Playback.VideoApiCompoundCameoContent;
            return (cameoContentBase != null && cameoContentBase.DigitalZoom != null) || compoundCameoContent != null;
        }

        /// <exclude>
        /// Excluded from SHFB documentation.
        /// </exclude>
        public sealed override IDigitalZoom DigitalZoom (ICameoContent content)
        {
            // Returns null for content that does not provide a digital zoom.
            var digitalZoomProvider = content as IDigitalZoomProvider;
            return digitalZoomProvider != null ? digitalZoomProvider.DigitalZoom : null;
        }
    }
}
