using Ixdalin.Cctv.DeviceApi.DeviceData;

namespace Ixdalin.Vms.Shared.Dome.Support
{
    /// <summary>One PTZ command for one dome camera.</summary>
    public interface IDomeAction
    {
        void Execute();
    }

    /// <summary>Runs the dome actions of a camera in the order and at the time it chooses.</summary>
    public interface IDomeActionProcessor
    {
        void Execute(IDomeAction domeAction);
    }

    /// <summary>Gives the action processor that runs a camera's dome actions.</summary>
    public interface IDomeCameraActionProcessorMapper
    {
        IDomeActionProcessor GetActionProcessorForCamera(ICameraDeviceData camera);
    }
}
