namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Interface representing Aux Command.
    /// </summary>
    public interface IAuxCommand
    {
        /// <summary>
        /// Get and set the number for AUX command.
        /// </summary>
        int Number { get; set; }

        /// <summary>
        /// Get and set the name for command.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Get and set the commandId for command.
        /// </summary>
        int CommandId { get; set; }

        /// <summary>
        /// Get and set the code for command.
        /// </summary>
        string Code { get; set; }
    }
}
