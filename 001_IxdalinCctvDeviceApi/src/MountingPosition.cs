namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Mounting position of a camera; stored as its integer value.
    /// </summary>
    public enum MountingPosition
    {
    }
}
