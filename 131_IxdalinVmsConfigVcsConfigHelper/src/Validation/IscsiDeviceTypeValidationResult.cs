/*
 * Holds an immutable message that reports how the Configuration Manager's iSCSI type definitions
 * differ from the types used so far. SUCCESS carries an empty message. The constructor is private,
 * so every other instance comes from one of the factory methods, each of which formats a fixed
 * sentence from the type number, the names and, where given, a supported-type text.
 */
using System;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Validation
{
    public class IscsiDeviceTypeValidationResult
    {
        /// <summary>
        /// A single shared instance whose message is String.Empty.
        /// </summary>
        public static readonly IscsiDeviceTypeValidationResult SUCCESS = new IscsiDeviceTypeValidationResult(String.Empty);
        
        private readonly string validationResultMessage;

        private IscsiDeviceTypeValidationResult(string message)
        {
            validationResultMessage = message;
        }

        public string ValidationResultMessage
        {
            get
            {
                return validationResultMessage;
            }
        }

        public static IscsiDeviceTypeValidationResult ISCSIDeviceType_No_More_Defined(int undefinedDeviceType, string undefinedDeviceTypeName)
        {
            return new IscsiDeviceTypeValidationResult(String.Format("The Configuration Manager no longer defines the iSCSI type: {0} ({1})", undefinedDeviceType, undefinedDeviceTypeName));
        }

        public static IscsiDeviceTypeValidationResult ISCSIDeviceType_Name_Changed(int deviceType, string deviceTypeNameOwn, string deviceTypeNameCmLib)
        {
            // The format places argument {2}, the Configuration Manager's name, before {1}, the
            // name used so far. For example, type 3 with own name A and library name B reads
            // "iSCSI type 3: B (used so far: A)".
            return new IscsiDeviceTypeValidationResult(String.Format("The Configuration Manager defines a different name for the iSCSI type {0}: {2} (used so far: {1})", deviceType, deviceTypeNameOwn, deviceTypeNameCmLib));
        }

        public static IscsiDeviceTypeValidationResult ISCSIDeviceType_Unknown(int unknownDeviceType, string unknownDeviceTypeName)
        {
            return new IscsiDeviceTypeValidationResult(String.Format("The Configuration Manager defines an unkown iSCSI type: {0} ({1})", unknownDeviceType, unknownDeviceTypeName));
        }

        public static IscsiDeviceTypeValidationResult ISCSIDeviceType_No_More_Supported(int unsupportedDeviceType, string unsupportedDeviceTypeName, string supportedDeviceTypeText)
        {
            return new IscsiDeviceTypeValidationResult(String.Format("The Configuration Manager no longer supports the iSCSI type: {0} ({1} - {2})", unsupportedDeviceType, unsupportedDeviceTypeName, supportedDeviceTypeText));
        }

        /// <summary>
        /// The deviceType parameter is an object, so the message shows its ToString text, unlike
        /// the int parameters of the other factories. The name order is the same as in
        /// ISCSIDeviceType_Name_Changed.
        /// </summary>
        public static IscsiDeviceTypeValidationResult ISCSIDeviceType_Supported_Name_Changed(object deviceType, string deviceTypeNameOwn, string deviceTypeNameCmLib)
        {
            return new IscsiDeviceTypeValidationResult(String.Format("The Configuration Manager defines a different name for the supported iSCSI type {0}: {2} (used so far: {1})", deviceType, deviceTypeNameOwn, deviceTypeNameCmLib));
        }

        public static IscsiDeviceTypeValidationResult ISCSIDeviceType_Again_Supported(int supportedDeviceType, string supportedDeviceTypeName, string supportedDeviceTypeText)
        {
            return new IscsiDeviceTypeValidationResult(String.Format("The Configuration Manager again supports the iSCSI type: {0} ({1} - {2})", supportedDeviceType, supportedDeviceTypeName, supportedDeviceTypeText));
        }
    }
}
