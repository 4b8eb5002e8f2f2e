/*
 * Wraps another handler and forwards an exception only when its runtime type's full name is in the
 * configured list.
 */
using Ixdalin.Collections.Functionals;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core.ServiceWiring.Handlers
{
    public class ExceptionNameFilter : IExceptionHandler
    {
        private readonly IExceptionHandler handler;
        private readonly IEnumerable<string> exceptions;

        public ExceptionNameFilter(IExceptionHandler handler, IEnumerable exceptions)
        {
            this.handler = handler;
            this.exceptions = Maps.TypeEnum<string>(exceptions);
        }

        public void HandleException(Exception ex)
        {
            // Only the runtime type's own full name is checked, not the names of its base types.
            if (Predicates.Contains(exceptions, ex.GetType().FullName))
            {
                handler.HandleException(ex);
            }
        }
    }
}
