namespace Ixdalin.Vms.Shared.CclParser
{
    /// <summary>
    /// Runs console lines against registered parsers; setting Mode updates every registered parser.
    /// </summary>
    public interface IParserEngine
    {
        /// <summary>
        /// Add a user defined command parser and action.
        /// </summary>
        /// <param name="parser">The parser.</param>
        /// <param name="action">The action.</param>
        void Add(ICmdParser parser, ICmdAction action);

        /// <summary>
        /// Parses the specified arg.
        /// </summary>
        /// <param name="arg">The string.</param>
        void Parse(string arg);

        /// <summary>
        /// Gets or sets the parsing mode.
        /// </summary>
        /// <value>The parsing mode.</value>
        ParseMode Mode { get; set; }

    }
}
