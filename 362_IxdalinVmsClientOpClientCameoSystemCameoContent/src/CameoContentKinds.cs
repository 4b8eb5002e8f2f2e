namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    using System.Drawing;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.DeviceApi.DeviceData;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;

    /// <summary>The content of an empty pane (nothing displayed).</summary>
    public interface IDefaultCameoContent : ICameoContent
    {
    }

    /// <summary>A content drawing objects of its own (e.g. a map with devices), which have their own menus.</summary>
    public interface ICameoContentContainingObjects
    {
        /// <summary>The object drawn at a point in the pane's coordinates, if any.</summary>
        bool TryGetObjectAtPosition(Point location, out InstanceId objectId);

        /// <summary>The device drawn at a point in the pane's coordinates, if any.</summary>
        bool TryGetDeviceAtPosition(Point location, out InstanceId deviceId);
    }

    public static class CameoContentExtensions
    {
        /// <summary>What the content shows.</summary>
        public static ICameoDisplayable GetDisplayable(this ICameoContent content)
        {
            return content.CameoDisplayable;
        }

        /// <summary>The device data of the camera a displayable shows, or null when it shows no camera.</summary>
        public static ICameraDeviceData ExtractCameraData(this ICameoDisplayable displayable)
        {
            return displayable.Extract<ICameraDeviceData>() ?? displayable.Extract<ICamera>().ToCameraDeviceData();
        }
    }
}
