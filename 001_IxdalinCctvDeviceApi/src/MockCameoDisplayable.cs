using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    using System;

    /// <summary>
    /// Mock implementation of <see cref="IDisplayable"/> to support windows and Cameo view pages, e.g. in Workstation.
    /// </summary>
    public class MockCameoDisplayable : IDisplayable
    {
        /// <summary>
        /// <see cref="InstanceId"/> built from the <see cref="Guid"/> provided by the caller.
        /// </summary>
        private InstanceId id;

        /// <summary>
        /// Initializes a new instance of the <see cref="MockCameoDisplayable"/> class with <see cref="string"/> value for <see cref="Guid"/>.
        /// </summary>
        /// <param name="guid">
        /// <see cref="string"/> value for <see cref="Guid"/>that will be returned by <see cref="InstanceId"/> property.
        /// </param>
        public MockCameoDisplayable(string guid)
            : this(new Guid(guid))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MockCameoDisplayable"/> class with <see cref="Guid"/> value.
        /// </summary>
        /// <param name="id"><see cref="Guid"/> that will be returned by <see cref="InstanceId"/> property.</param>
        public MockCameoDisplayable(Guid id)
        {
            // Only the caller's guid varies; the second InstanceId part is always Guid.Empty. The
            // string constructor parses through new Guid, which throws on null or on text that is
            // not in a guid format.
            this.id = new InstanceId(id, Guid.Empty);
        }

        /// <summary>
        /// Gets <see cref="InstanceId"/> by its <see cref="Guid"/> value that is provided from outside.
        /// </summary>
        public InstanceId InstanceId
        {
            get
            {
                return this.id;
            }
        }
    }
}
