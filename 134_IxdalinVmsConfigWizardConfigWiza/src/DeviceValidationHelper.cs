namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    #region Usings

    using System;

    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.Cctv.VideoApi.Detection;
    using Ixdalin.IoCServiceProvider;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;

    #endregion

    /// <summary>
    /// Offers a helper class for checking device parameters based on device data.
    /// </summary>
    public static class DeviceValidationHelper
    {
        #region Constants

        /// <summary>
        /// Guards both the lazy load in IsDvr and the explicit setter, so a predicate set by
        /// SetDvrDeviceDataPredicate is not overwritten by a concurrent lazy load.
        /// </summary>
        private static readonly object ScanDvrFilterSyncObject = new object();

        #endregion

        #region Static Fields

        /// <summary>
        /// Will be lazy loaded by the <see cref=" IsDvr"/> method.
        /// </summary>
        private static IDeviceDataPredicate dvrDeviceDataPredicate;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Indicates whether a device is a decoder or not.
        /// </summary>
        /// <param name="streamProcessingType">Stream processing type</param>
        /// <returns>true, if the device is a decoder. false, if it is not.</returns>
        public static bool IsDecoder(StreamProcessingType streamProcessingType)
        {
            // EncodingAndDecoding counts as a decoder here and as an encoder in IsEncoder, so one
            // device can be both.
            return streamProcessingType.Equals(StreamProcessingType.Decoding) ||
                   streamProcessingType.Equals(StreamProcessingType.EncodingAndDecoding);
        }

        /// <summary>
        /// Indicates whether a device is an encoder or not.
        /// </summary>
        /// <param name="deviceData">The deviceData.</param>
        /// <returns>true, if the device is an encoder. false, if it is not.</returns>
        public static bool IsEncoder(IDeviceData deviceData)
        {
            if (deviceData == null)
            {
                throw new ArgumentNullException("deviceData");
            }

            // A DVR reports an encoding processing type too; excluding it keeps DVRs out of the
            // encoder set. This can trigger the lazy load of the DVR predicate.
            return IsEncoder(deviceData.ProcessingType) && !IsDvr(deviceData);
        }

        /// <summary>
        /// Indicates whether a device is an encoder or not.
        /// </summary>
        /// <param name="streamProcessingType">Stream processing type</param>
        /// <returns>true, if the device is an encoder. false, if it is not.</returns>
        public static bool IsEncoder(StreamProcessingType streamProcessingType)
        {
            return streamProcessingType.Equals(StreamProcessingType.Encoding) ||
                   streamProcessingType.Equals(StreamProcessingType.EncodingAndDecoding);
        }

        /// <summary>
        /// Returns a value indicating if a device is a storage.
        /// </summary>
        /// <param name="deviceData">The deviceData.</param>
        /// <returns><c>true</c>, if it is a storage, otherwise <c>false</c>.</returns>
        public static bool IsStorage(IDeviceData deviceData)
        {
            if (deviceData == null)
            {
                throw new ArgumentNullException("deviceData");
            }

            // DeviceType is checked with Contains, so a device carrying several type flags or
            // entries is a storage as long as VrmStorage is among them.
            return deviceData.DeviceType.Contains(ScanDeviceTypeEnum.VrmStorage);
        }

        /// <summary>
        /// Returns a value indicating if a device is a streaming gateway.
        /// </summary>
        /// <param name="deviceData">The deviceData.</param>
        /// <returns><c>true</c>, if it is a streaming gateway, otherwise <c>false</c>.</returns>
        public static bool IsStreamingGateway(IDeviceData deviceData)
        {
            if (deviceData == null)
            {
                throw new ArgumentNullException("deviceData");
            }

            return deviceData.DeviceType.Contains(ScanDeviceTypeEnum.StreamingGateway);
        }

        /// <summary>
        /// Sets the filter to distinguish DVRs from other device types.
        /// </summary>
        /// <param name="deviceDataPredicate">The device data predicate.</param>
        public static void SetDvrDeviceDataPredicate(IDeviceDataPredicate deviceDataPredicate)
        {
            if (deviceDataPredicate == null)
            {
                throw new ArgumentNullException("deviceDataPredicate");
            }

            lock (ScanDvrFilterSyncObject)
            {
                dvrDeviceDataPredicate = deviceDataPredicate;
            }
        }

        /// <summary>
        /// Returns a value indicating if a device is a DVR.
        /// </summary>
        /// <param name="deviceData">The deviceData.</param>
        /// <returns><c>true</c>, if it is a DVR, otherwise <c>false</c>.</returns>
        public static bool IsDvr(IDeviceData deviceData)
        {
            if (deviceData == null)
            {
                throw new ArgumentNullException("deviceData");
            }

            // Double-checked lazy load: the outer test avoids taking the lock on every call, the
            // inner test keeps a second thread from replacing a predicate set while it waited.
            if (dvrDeviceDataPredicate == null)
            {
                lock (ScanDvrFilterSyncObject)
                {
                    if (dvrDeviceDataPredicate == null)
                    {
                        // If no "ScanDvrFilter" object is registered, the call that follows fails
                        // on every use until a predicate is set explicitly.
                        dvrDeviceDataPredicate = ServiceProvider.GetObject<IDeviceDataPredicate>("ScanDvrFilter");
                    }
                }
            }

            return dvrDeviceDataPredicate.Accepted(deviceData);
        }

        #endregion
    }
}
