using System;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// This expection will be thrown if more than one recording quality is set to defuault. In this case we can't decide which 
    /// default quality should be used. Since this is a user error, the excepion can be used to generate a user friendly message.
    /// </summary>
    public class ToManyRecodingQualitiesException : Exception
    {
        /// <summary>
        /// Default exception constructor
        /// </summary>
        /// <param name="message"></param>
        public ToManyRecodingQualitiesException(string message) : base(message) { }
    }
}
