namespace ObjectRepository.Packages
{
    using ObjectRepository.Packages.Core;
    using System;

    /// <summary>
    /// Logical number converter enables conversion of single site logical numbers to multisite logical for directory
    /// </summary>
    public interface ILogicalNumberConverter
    {
        /// <summary>
        /// Converts between single-site logical numbers and multisite numbers, which combine an
        /// object number with a server, given either as an id or as a logical number.
        /// </summary>
        T GetObjectByMultisiteNumber<T>(Int32 multisiteNumber) where T : CoreDataObject;
        T GetObjectByMultisiteLogicalNumber<T>(Int32 multisiteLogicalNumber) where T : CoreDataObject;
        Int32 BuildMultisiteLogicalNumber(Int32 singlesiteLogicalNumber, Guid serverId);
        Int32 ExtractSingleSiteLogicalNumber(Int32 multisiteLogicalNumber);
        Int32 BuildMultisiteLogicalNumber(Int32 singlesiteLogicalNumber, Int32 serverLogicalNumber);
        /// <summary>
        /// Reverses BuildMultisiteLogicalNumber, returning both parts at once.
        /// </summary>
        void ExtractLogicalNumbers(Int32 multisiteLogicalNumber, out Int32 objectLogicalNumber, out Int32 serverLogicalNumber);
    }
}
