namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A preset position of a dome or panoramic camera.
    /// </summary>
    public interface IPredefinedPosition
    {
        /// <summary>Gets or sets the name of the position.</summary>
        string PosName { get; set; }

        /// <summary>Gets or sets the number of the position.</summary>
        int PosNr { get; set; }

        /// <summary>Gets or sets the dewarping state of the position.</summary>
        IDewarperState DewarperState { get; set; }
    }
}
