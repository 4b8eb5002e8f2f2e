/*
 * Exception raised when a preset's codec flag gets a conflicting value.
 */
using System;

namespace ObjectRepository.Vms.QualityPreset
{
    public class InconsistentCodecException : Exception
    {
        public InconsistentCodecException(string msg)
            : base(msg)
        {
        }
    }
}
