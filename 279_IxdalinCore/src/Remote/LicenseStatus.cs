using System;

namespace Ixdalin.Core.Remote
{
    /// <summary>
    /// The state of one licence package as the licence source reports it.
    /// </summary>
    [Serializable]
    public class LicenseStatus
    {
        /// <summary>
        /// 0: active without expiry; 1: key missing; 2: key mismatch; 4: expired; any other value is the
        /// encoded expiry date.
        /// </summary>
        public long licStatus;

        /// <summary>How many of the package are activated.</summary>
        public int Count;

        /// <summary>The package's type number, the key of its entry in a licence bundle info.</summary>
        public string TypeNumber;

        /// <summary>The package's readable name.</summary>
        public string Name;
    }
}
