using System.Collections.Generic;

namespace Ixdalin.Utilities.Pipes
{
    /// <summary>
    /// Receives messages of text lines through a pipe from the process at the other end.
    /// </summary>
    public interface IPipeReader
    {
        /// <summary>
        /// Waits for the next message and returns its lines; an empty list when the other end closed
        /// the pipe.
        /// </summary>
        IList<string> ReadLines();
    }
}
