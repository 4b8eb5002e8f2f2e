namespace Ixdalin.Vms.Shared.CclParser
{
    /// <summary>
    /// What runs once a parser has accepted a command.
    /// </summary>
    public interface ICmdAction
    {
        /// <summary>
        /// Executes an action according to the parsed command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        void Execute(ICclCommand cmd);
    }
}
