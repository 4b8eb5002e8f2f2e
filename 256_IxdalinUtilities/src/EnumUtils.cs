using System;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Typed helpers for enumerations.
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// True if <paramref name="value"/> is one of the named values of <typeparamref name="T"/>; false
        /// for any other number cast to the enumeration (e.g. a code received from a device).
        /// </summary>
        public static bool IsDefined<T>(T value) where T : struct, Enum
        {
            return Enum.IsDefined(typeof(T), value);
        }
    }
}
