namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Class representing predefined position of a camera.
    /// </summary>
    public class PredefinedPosition : IPredefinedPosition
    {
        /// <summary>
        /// Gets or sets the position name.
        /// </summary>
        public string PosName { get; set; }

        /// <summary>
        /// Gets or sets the posiotion number.
        /// </summary>
        public int PosNr { get; set; }

        /// <summary>
        /// Gets or sets the camera parameters set to given position.
        /// </summary>
        public IDewarperState DewarperState { get; set; }
    }
}
