using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.HostApplication.ApiHost
{
    /// <summary>
    /// Serialization context of stored user data that names the types allowed in it; objects read
    /// with it find the list as the StreamingContext's additional object.
    /// </summary>
    public class SecureSerializationContext : ISerializationContext, IAllowedTypesForSerializationProvider
    {
        private readonly List<Type> allowedTypes;

        public SecureSerializationContext(IEnumerable<Type> allowedTypes)
        {
            this.allowedTypes = allowedTypes.ToList();
        }

        public IEnumerable<Type> GetAllowedTypes()
        {
            return this.allowedTypes;
        }
    }
}
