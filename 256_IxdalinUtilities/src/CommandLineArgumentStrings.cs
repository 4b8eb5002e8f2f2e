namespace Ixdalin.Utilities
{
    /// <summary>
    /// Names and defaults of the command line arguments the clients read (see <see cref="CommandLine"/>).
    /// </summary>
    public static class CommandLineArgumentStrings
    {
        /// <summary>
        /// "/SingleInstance[:true|false]": the operator client runs in 'Single Instance Mode' (the default) or,
        /// with false, in 'Multiple Instance Mode'.
        /// </summary>
        public const string IsSingleInstance = "SingleInstance";

        public const bool IsSingleInstanceDefault = true;
    }
}
