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
}
