using System;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Extensions of <see cref="Type"/>.
    /// </summary>
    public static class TypeExtender
    {
        /// <summary>
        /// The name the system stores and exchanges a type by: the full type name and the simple
        /// assembly name, without version, culture and key, e.g. "Ixdalin.Utilities.InstanceId, Ixdalin.Utilities".
        /// Such a name still resolves when the assembly version changes.
        /// </summary>
        public static string GetQualifiedGartevoTypeString(this Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }
    }
}
