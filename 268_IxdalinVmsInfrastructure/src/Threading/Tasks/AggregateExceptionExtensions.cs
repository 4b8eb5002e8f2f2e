using System;

namespace Ixdalin.Vms.Infrastructure.Threading.Tasks
{
    public static class AggregateExceptionExtensions
    {
        /// <summary>The first exception inside an aggregate (nested aggregates flattened), or the aggregate itself
        /// when it holds none.</summary>
        public static Exception GetInnerException(this AggregateException exception)
        {
            var flattened = exception.Flatten();
            return flattened.InnerExceptions.Count > 0 ? flattened.InnerExceptions[0] : exception;
        }
    }
}
