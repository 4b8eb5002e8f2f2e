using System;
using System.Configuration;

namespace Ixdalin.Vms.Core.ServiceWiring.Configuration
{
    /// <summary>
    /// The "exceptions" collection of the recovery section, holding <see cref="ExceptionType"/> entries.
    /// </summary>
    internal class ExceptionTypeCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ExceptionType();
        }

        /// <summary>
        /// Key and Type together identify an entry, as both are marked IsKey.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            ExceptionType exceptionType = (ExceptionType)element;
            return Tuple.Create(exceptionType.Key, exceptionType.Type);
        }
    }
}
