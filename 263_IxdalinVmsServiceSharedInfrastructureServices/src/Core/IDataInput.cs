namespace Ixdalin.Vms.Core
{
    public delegate void DataInputDlgt(LogContainer data);

    /// <summary>
    /// A device that raises data input (metadata) events, each carrying its data in a log container.
    /// </summary>
    public interface IDataInput
    {
        event DataInputDlgt DataInputEvent;
    }

    /// <summary>
    /// A virtual data input: data sent to the server through its SDK, raised like a device's data input.
    /// </summary>
    public interface IVirtualDataInput
    {
        event DataInputDlgt DataInputEvent;
    }
}
