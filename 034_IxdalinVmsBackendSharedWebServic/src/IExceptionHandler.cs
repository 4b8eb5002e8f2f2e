using System;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    // IExceptionHandler: Abstract interface on ServiceHost that needs to be implemented by the respective applications
    public interface IExceptionHandler
    {
        /// <summary>
        /// Returns whether the exception was handled and which action the host should take next.
        /// </summary>
        bool HandleException(object sender, UnhandledExceptionEventArgs e, out ServiceHostServiceAction finalAction);
    }
}
