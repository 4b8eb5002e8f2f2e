using Ixdalin.Collections.Functionals;
using Ixdalin.Collections.Functionals.Lambda;
using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core.ServiceWiring.Handlers
{
    /// <summary>
    /// Passes an exception on to the wrapped handler when a configured type matches its runtime
    /// type.
    /// </summary>
    public class ExceptionTypeFilter : IExceptionHandler
    {
        private readonly IExceptionHandler handler;
        private readonly IEnumerable<Type> exceptionTypes;

        public ExceptionTypeFilter(IExceptionHandler handler, IEnumerable<string> exceptions)
        {
            this.handler = handler;
            // Names are resolved once, here. The lookup ignores case and does not throw, so a name
            // it cannot resolve yields null.
            exceptionTypes = Maps.Map(exceptions, (string type) => Type.GetType(type, false, true));
        }

        public void HandleException(Exception ex)
        {
            // Matches when a configured type equals the thrown type or is derived from it. Names
            // that did not resolve (null) are skipped.
            if (Filters.Filter(exceptionTypes, exceptionType => exceptionType != null && Lambdas.Or(
                exceptionType.IsSubclassOf(ex.GetType()),
                Lambdas.Equals(exceptionType, ex.GetType()))).Count > 0)
            {
                handler.HandleException(ex);
            }
        }
    }
}
