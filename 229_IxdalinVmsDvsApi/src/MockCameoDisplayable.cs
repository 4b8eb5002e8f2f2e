/*
 * Wraps one fixed Guid as the Id of a displayable, so it can be tagged and mapped like other
 * ObjectTag implementers.
 */
using System;

namespace Ixdalin.Vms.Dvs.Api
{
    public class MockCameoDisplayable : CameoDisplayable, ObjectTag
    {
        private readonly Guid id;

        /// <summary>
        /// Parsing throws if the string is null or not in a recognized Guid format.
        /// </summary>
        public MockCameoDisplayable(string guid)
            : this(new Guid(guid))
        {
        }

        public MockCameoDisplayable(Guid id)
        {
            this.id = id;
        }

        public Guid Id => id;
    }
}
