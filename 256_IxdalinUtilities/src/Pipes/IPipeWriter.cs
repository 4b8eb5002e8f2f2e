using System.Collections.Generic;

namespace Ixdalin.Utilities.Pipes
{
    /// <summary>
    /// Sends messages of text lines through a pipe to the process at the other end.
    /// </summary>
    public interface IPipeWriter
    {
        /// <summary>
        /// Sends <paramref name="lines"/> as one message; returns when it is written.
        /// </summary>
        void WriteLines(IEnumerable<string> lines);
    }
}
