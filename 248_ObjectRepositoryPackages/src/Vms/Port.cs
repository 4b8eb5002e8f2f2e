namespace ObjectRepository.Packages.Vms
{
    /// <summary>The serial port of an encoder a dome is wired to, as the recording settings page's port lists hold it (COM1 is 0).</summary>
    public enum Port
    {
        COM1 = 0,
        COM2 = 1
    }

}
