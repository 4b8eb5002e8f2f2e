using System;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A call invoked on the GUI thread failed; the inner exception says why (e.g. the GUI is disposed).
    /// </summary>
    [Serializable]
    public class InvokeFailedException : Exception
    {
        public InvokeFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
