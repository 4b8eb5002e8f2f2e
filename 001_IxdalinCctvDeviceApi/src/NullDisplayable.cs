namespace Ixdalin.Cctv.DeviceApi
{
    using System;

    using Ixdalin.Utilities;

    /// <summary>
    /// Default implementation of <see cref="IDisplayable"/>. Necessary to display some error messages where the intended camera IDisplayable is not available.
    /// </summary>
    public class NullDisplayable : IDisplayable
    {
        /// <summary>
        /// Wrapped Displayable. Default implementation, <see cref="MockCameoDisplayable"/> is used here.
        /// </summary>
        private readonly MockCameoDisplayable inner;

        /// <summary>
        /// Prevents a default instance of the <see cref="NullDisplayable"/> class from being created.
        /// </summary>
        private NullDisplayable()
        {
            // A fixed guid, so every use of Instance reports the same InstanceId. The constructor
            // is private, so Instance, created once during type initialization, is the only object
            // of this class.
            this.inner = new MockCameoDisplayable(new Guid("{7D7B246A-6904-437b-BC2B-23360CBC3E92}"));
        }

        /// <summary>
        /// Gets fixed instance of <see cref="NullDisplayable"/>; initialized in place.
        /// </summary>
        public static readonly NullDisplayable Instance = new NullDisplayable();

        /// <summary>
        /// Gets <see cref="InstanceId"/> by its <see cref="Guid"/> value that is provided from outside.
        /// </summary>
        public InstanceId InstanceId { get { return this.inner.InstanceId; } }
    }
}
