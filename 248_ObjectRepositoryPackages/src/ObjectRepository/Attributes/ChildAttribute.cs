/*
 * Attribute usable only on properties, carrying a settable integer Order.
 */
using System;

namespace ObjectRepository.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ChildAttribute : Attribute
    {
        public int Order { get; set; }
    }
}
