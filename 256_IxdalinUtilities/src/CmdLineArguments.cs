using System.Collections.Generic;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// The named arguments of a command line ("/Name:value", "/Name=value" or a bare "/Name", also with
    /// '-'), looked up by name case-insensitively.
    /// </summary>
    public class CmdLineArguments
    {
        private readonly Dictionary<string, string> arguments;

        public CmdLineArguments(string[] args)
        {
            arguments = CommandLine.ParseNamedArguments(args);
        }

        /// <summary>
        /// True if the argument <paramref name="name"/> is given, with or without a value.
        /// </summary>
        public bool Contains(string name)
        {
            return arguments.ContainsKey(name);
        }

        /// <summary>
        /// The value given for <paramref name="name"/> as written; an empty string for a bare "/Name" and
        /// null if the argument is not given.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string value;
                return arguments.TryGetValue(name, out value) ? value ?? string.Empty : null;
            }
        }
    }
}
