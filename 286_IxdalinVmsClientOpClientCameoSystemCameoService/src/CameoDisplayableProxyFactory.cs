namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
    using INamedObject = Ixdalin.Vms.Shared.Infrastructure.Services.INamedObject;

    /// <summary>Makes what a pane shows of a device (camera, map, monitor group...).</summary>
    public interface ICameoDisplayableProxyFactory
    {
        ICameoDisplayable CreateCameoDisplayable(IDisplayable displayable);
    }

    /// <summary>
    /// "CameoDisplayableProxyFactory" of the wiring: each call gives a new proxy, so the stream and transcoding a
    /// pane chooses stay that pane's own. The device is not checked: a null one fails on first use.
    /// </summary>
    public class CameoDisplayableProxyFactory : ICameoDisplayableProxyFactory
    {
        public ICameoDisplayable CreateCameoDisplayable(IDisplayable displayable)
        {
            return new CameoDisplayableProxyBase(new DeviceDisplayable(displayable));
        }

        /// <summary>A device as a pane shows it: its id, its name and the device itself.</summary>
        private class DeviceDisplayable : ICameoDisplayable
        {
            private readonly IDisplayable device;

            public DeviceDisplayable(IDisplayable device)
            {
                this.device = device;
            }

            public InstanceId InstanceId => device.InstanceId;

            public string DisplayName => (device as ICamera)?.DisplayName ?? (device as INamedObject)?.DisplayName;

            public bool TranscodedEnabled { get; set; }

            public StreamSelector LiveStreamNumber { get; set; }

            public StreamingProtocol StreamingProtocol { get; set; }

            public bool VcaOverlaysVisible { get; set; }

            public bool DisplayIvaRulesOverlaysVisible { get; set; }

            public T Extract<T>() where T : class => device as T;
        }
    }
}
