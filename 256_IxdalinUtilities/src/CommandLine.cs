using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Named arguments of a command line: "/Name:value", "/Name=value" or a bare "/Name" (also with '-'
    /// instead of '/'). Names are compared case-insensitively; the first occurrence of a name counts.
    /// </summary>
    public class CommandLine
    {
        private readonly Dictionary<string, string> arguments;

        /// <param name="args">The arguments, without or with the program name in front (it is not named, so it is ignored).</param>
        public CommandLine(string[] args)
        {
            arguments = ParseNamedArguments(args);
        }

        /// <summary>
        /// The boolean argument <paramref name="name"/>: a bare "/Name" is true, "/Name:true|false|1|0"
        /// gives that value; missing or not readable as a boolean gives <paramref name="defaultValue"/>.
        /// </summary>
        public bool ArgumentAsBool(string name, bool defaultValue)
        {
            string value;
            if (!arguments.TryGetValue(name, out value))
            {
                return defaultValue;
            }

            if (value == null)
            {
                return true;
            }

            bool result;
            if (bool.TryParse(value, out result))
            {
                return result;
            }

            return value == "1" ? true : value == "0" ? false : defaultValue;
        }

        /// <summary>
        /// The boolean argument <paramref name="name"/> of the command line of this process (see
        /// <see cref="ArgumentAsBool"/>).
        /// </summary>
        public static CommandLineArgument<bool> GetArgumentAsBool(string name, bool defaultValue)
        {
            var commandLine = new CommandLine(Environment.GetCommandLineArgs().Skip(1).ToArray());
            return new CommandLineArgument<bool>(name, commandLine.ArgumentAsBool(name, defaultValue));
        }

        /// <summary>
        /// Maps each "/Name:value", "/Name=value" or bare "/Name" (null value) of <paramref name="args"/>
        /// to its value; other arguments are skipped.
        /// </summary>
        internal static Dictionary<string, string> ParseNamedArguments(string[] args)
        {
            var arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var arg in args ?? new string[0])
            {
                if (arg == null || arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                {
                    continue;
                }

                var separator = arg.IndexOfAny(new[] { ':', '=' }, 1);
                var name = separator < 0 ? arg.Substring(1) : arg.Substring(1, separator - 1);
                var value = separator < 0 ? null : arg.Substring(separator + 1);
                if (name.Length > 0 && !arguments.ContainsKey(name))
                {
                    arguments.Add(name, value);
                }
            }

            return arguments;
        }
    }
}
