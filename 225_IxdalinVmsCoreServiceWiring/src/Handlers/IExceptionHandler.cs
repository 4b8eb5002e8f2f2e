/*
 * Single-call contract shared by the filters and the terminating actions.
 */
using System;

namespace Ixdalin.Vms.Core.ServiceWiring.Handlers
{
    public interface IExceptionHandler
    {
        void HandleException(Exception ex);
    }
}
