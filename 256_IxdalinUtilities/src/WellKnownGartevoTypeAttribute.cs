using System;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Marks a type of the system as known to be safe when it is read back from serialized data;
    /// deserialization binders accept such types without listing them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public sealed class WellKnownGartevoTypeAttribute : Attribute
    {
    }
}
