/*
 * Exposes the stream number a camera records from.
 */
namespace ObjectRepository.Vms.Recording
{
    public interface INvrCameraData
    {
        int RecordingStreamNumber { get; }
    }
}
