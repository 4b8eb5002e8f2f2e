/*
 * Immutable value that pairs a device's connection data with a camera input number; DoMake builds
 * both from a camera and fills the device type with the fixed placeholder constant.
 */
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Infrastructure.ArgumentGuard;
namespace Ixdalin.Vms.Client.OpClient.RefImage.Shared {
  public struct CameraConnectingData {
    private readonly ConnectingData data;
    private readonly int inputNumber;
    private const string dummyDeviceType = "unknown";

    public CameraConnectingData(ConnectingData data, int inputNumber) {
      this.data = data;
      this.inputNumber = inputNumber;
    }

    public static CameraConnectingData DoMake(Ixdalin.Cctv.DeviceApi.ICamera camera) {
      ArgumentGuard.VerifyNullObject(camera, "camera");
      // Address, protocol and credentials come from the camera, and the input number is kept
      // beside ConnectingData, not inside it.
      return new CameraConnectingData(new ConnectingData(camera.NetworkAddress, camera.Type.Protocol, camera.Credentials, dummyDeviceType), camera.InputNumber);
    }

    public ConnectingData Data {
      get { return data; }
    }

    public int InputNumber {
      get { return inputNumber; }
    }
  }
}
