namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The device that writes messages into the server's logbook (as log message events), with the
    /// name of the user they came from where there is one.
    /// </summary>
    public interface ILogWriter
    {
        void Write(string message);

        void Write(string message, string userName);
    }
}
