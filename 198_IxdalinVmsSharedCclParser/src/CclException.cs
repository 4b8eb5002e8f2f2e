/*
 * Defines the errors the command parser raises, each a CclException with a fixed console-ready
 * message. ParserEngine lets any CclException pass through unchanged and turns other action
 * failures into the out-of-range error defined here.
 */
using System;

namespace Ixdalin.Vms.Shared.CclParser
{
    public class CclException : ApplicationException
    {
        public CclException(string msg) : base(msg) { }
    }
    /// <summary>
    /// Inside this namespace this name resolves to this class rather than
    /// System.ArgumentOutOfRangeException, so throwing it yields a CclException.
    /// </summary>
    public class ArgumentOutOfRangeException : CclException
    {
        public ArgumentOutOfRangeException() : base("Error:  argument(s) out of range") { }
    }

    public class CommandNotFoundException : CclException
    {
        public CommandNotFoundException(string arg) : base(string.Format("Error:  Console Command \"{0}\" not found", arg)) { }
    }
    public class InvalidSequenceException : CclException
    {
        public InvalidSequenceException() : base("         Error 50") { }

    }
    public class InvalidCameraException : CclException
    {
        public InvalidCameraException() : base("Error:  invalid camera number")
        { }
    }
    public class NonNumericArgumentException : CclException
    {
        /// <summary>
        /// The message names the current parse mode, e.g. Hexadecimal, taken from the enum's
        /// ToString.
        /// </summary>
        public NonNumericArgumentException(ParseMode mode) :
            base(string.Format("Error:  expected numeric ({0}) argument", mode.ToString())) { }
    }
    public class TooManyArgumentsException : CclException
    {
        public TooManyArgumentsException() : base("Error:  too many arguments") { }
    }
    public class NotEnoughArgumentsException : CclException
    {
        public NotEnoughArgumentsException() : base("Error:  not enough arguments") { }
    }
}
