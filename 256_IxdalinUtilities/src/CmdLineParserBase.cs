namespace Ixdalin.Utilities
{
    /// <summary>
    /// Base of simple command line parsers with single letter options: "-x", "-xvalue" or "-x value".
    /// Derived classes handle each option and each plain argument, and
    /// check the result at the end.
    /// </summary>
    public abstract class CmdLineParserBase
    {
        private string[] arguments;
        private int index;
        private int countArgs;
        private bool optArgIsNextArgument;

        /// <summary>
        /// Parses <paramref name="args"/>. On the first option or argument that is rejected, and when
        /// the final check fails, <see cref="Usage"/> is called and false is returned.
        /// </summary>
        public bool Parse(string[] args)
        {
            arguments = args ?? new string[0];
            countArgs = 0;
            for (index = 0; index < arguments.Length; index++)
            {
                var arg = arguments[index];
                if (IsOption(arg))
                {
                    var opt = arg[1];
                    var optArg = arg.Substring(2);
                    optArgIsNextArgument = false;
                    if (optArg.Length == 0 && index + 1 < arguments.Length && !IsOption(arguments[index + 1]))
                    {
                        optArg = arguments[++index];
                        optArgIsNextArgument = true;
                    }

                    if (!ProcessOption(opt, optArg))
                    {
                        Usage(string.Format("Invalid option '{0}'.", arg));
                        return false;
                    }
                }
                else if (!ProcessArg(arg, countArgs++))
                {
                    Usage(string.Format("Invalid argument '{0}'.", arg));
                    return false;
                }
            }

            if (!FinalArgCheck(countArgs))
            {
                Usage("Invalid command line.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles a plain argument (one that is not an option); <paramref name="nArg"/> counts the plain
        /// arguments from 0. Returns false to reject it.
        /// </summary>
        protected abstract bool ProcessArg(string arg, int nArg);

        /// <summary>
        /// Handles option <paramref name="opt"/> with the text that follows it, or with the next argument
        /// if nothing follows it (empty if there is none). Returns false to reject it.
        /// </summary>
        protected abstract bool ProcessOption(char opt, string optArg);

        /// <summary>
        /// Called after all arguments with the number of plain arguments. Returns false to reject the
        /// command line.
        /// </summary>
        protected abstract bool FinalArgCheck(int countArgs);

        /// <summary>
        /// Tells the user how to call the program; <paramref name="badArgMsg"/> says what was wrong.
        /// </summary>
        protected abstract void Usage(string badArgMsg);

        /// <summary>
        /// For an option that takes no value: the text given as its value is yet another argument. Text
        /// taken from the next command line argument is processed as that argument; text attached to the
        /// option letter ("-lr") is processed as further option letters.
        /// </summary>
        protected bool YetAnotherArgument(string optArg)
        {
            if (string.IsNullOrEmpty(optArg))
            {
                return true;
            }

            if (optArgIsNextArgument)
            {
                optArgIsNextArgument = false;
                return IsOption(optArg) ? ProcessOption(optArg[1], optArg.Substring(2)) : ProcessArg(optArg, countArgs++);
            }

            return ProcessOption(optArg[0], optArg.Substring(1));
        }

        private static bool IsOption(string arg)
        {
            return arg.Length > 1 && arg[0] == '-';
        }
    }
}
