/*
 * Supplies one shared ICameoDisplayable whose ID is a fixed Guid, taken from an inner
 * MockCameoDisplayable that is built once when the class initializes.
 */
using System;

namespace Ixdalin.Vms.Dvs.Api
{
    public class NullDisplayable :
        Ixdalin.Vms.Shared.CameoSystem.CameoContent.ICameoDisplayable
    {
        static public readonly NullDisplayable Instance = new NullDisplayable();
        private MockCameoDisplayable inner;

        /// <summary>
        /// Private, so callers use Instance rather than new.
        /// </summary>
        private NullDisplayable()
        {
            inner = new MockCameoDisplayable("7D7B246A-6904-437b-BC2B-23360CBC3E92");
        }
        #region ICameoDisplayable Members

        public Guid ID
        {
            get { return inner.ID; }
        }
        #endregion
    }
}
