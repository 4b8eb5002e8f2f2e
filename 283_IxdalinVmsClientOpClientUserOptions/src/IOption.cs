namespace Ixdalin.Vms.Client.OpClient.UserOptions
{
    /// <summary>
    /// A page of the operator's options.
    /// </summary>
    public interface IOption
    {
    }

    /// <summary>
    /// Makes an options page (a new one each time).
    /// </summary>
    public interface IOptionFactory
    {
        IOption Create();
    }
}
