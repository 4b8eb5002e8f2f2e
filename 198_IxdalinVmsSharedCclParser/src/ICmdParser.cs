namespace Ixdalin.Vms.Shared.CclParser
{
    /// <summary>
    /// Recognises one command; returns null for text it does not handle and throws for bad
    /// arguments.
    /// </summary>
    public interface ICmdParser
    {
        /// <summary>
        /// Parses the command.
        /// </summary>
        /// <param name="cmd2Parse">The command.</param>
        ICclCommand ParseCommand(string cmd2Parse);

        /// <summary>
        /// Gets or sets the parsing mode.
        /// </summary>
        /// <value>The parsing mode.</value>
        ParseMode Mode { get; set; }

    }
}
