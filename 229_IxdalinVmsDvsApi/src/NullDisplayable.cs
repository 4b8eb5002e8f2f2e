/*
 * Provides one shared displayable whose Id is a fixed Guid, read through a wrapped
 * MockCameoDisplayable.
 */
using System;

namespace Ixdalin.Vms.Dvs.Api
{
    public class NullDisplayable : CameoDisplayable, ObjectTag
    {
        public static readonly NullDisplayable Instance = new NullDisplayable();

        private readonly MockCameoDisplayable inner;

        /// <summary>
        /// The constructor is private, so Instance is the only object and every caller sees the
        /// same Id.
        /// </summary>
        private NullDisplayable()
        {
            inner = new MockCameoDisplayable("{7D7B246A-6904-437b-BC2B-23360CBC3E92}");
        }

        public Guid Id => inner.Id;
    }
}
