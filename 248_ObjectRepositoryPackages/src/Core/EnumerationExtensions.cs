/*
 * Reads the Display attribute name of an enum value by reflection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace ObjectRepository.Packages.Core
{
    public static class EnumerationExtensions
    {
        public static string GetDisplayName(this Enum value)
        {
            // A member without a DisplayAttribute gives null. A value that names no single member,
            // such as combined flags, makes First throw.
            return value.GetType()
                .GetMember(value.ToString())
                .First()
                .GetCustomAttribute<DisplayAttribute>()?
                .GetName();
        }
    }
}
