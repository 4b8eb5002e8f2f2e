using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// Finds the types user preferences hold, so that reading them back may create those types only.
    /// </summary>
    public static class UserPreferencesExtensionsHelper
    {
        /// <summary>
        /// Types every stored preferences object holds besides the values read through extension
        /// classes: the (nested) preferences objects themselves.
        /// </summary>
        public static readonly IEnumerable<Type> AdditionalTypesAllowedForSerialization = new[] { typeof(UserPreferences) };

        /// <summary>
        /// The value types an extension class reads and writes preferences as: T of each
        /// <see cref="TypedUserPreferences{T}"/> its public static methods return.
        /// </summary>
        public static IEnumerable<Type> GetUserPreferencesAccessedTypes(Type userPreferencesExtensions)
        {
            return userPreferencesExtensions.GetMethods(BindingFlags.Public | BindingFlags.Static)
                                            .Select(method => method.ReturnType)
                                            .Where(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(TypedUserPreferences<>))
                                            .Select(type => type.GetGenericArguments()[0])
                                            .Distinct()
                                            .ToList();
        }
    }
}
