namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// An output of a video matrix (for example an analog monitor of a matrix switch). The camera
    /// currently switched onto it is authorized together with the output.
    /// </summary>
    public interface IMatrixOutput
    {
        /// <summary>
        /// The encoder camera currently assigned to this output, or null.
        /// </summary>
        CameraDataObject AssignedEncoderCamera { get; }
    }
}
