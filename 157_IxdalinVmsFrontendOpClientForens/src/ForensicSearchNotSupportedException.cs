/*
 * Serializable exception type that only carries a message, for unsupported forensic search cases.
 */
using System;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    [Serializable]
    internal class ForensicSearchNotSupportedException : Exception
    {
        public ForensicSearchNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
