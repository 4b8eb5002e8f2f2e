/*
 * Passes device-detection callbacks from _IOpenDeviceDetectEvents on to three public delegate
 * fields: two kinds of detection notice and one removal notice. Each callback tests only its own
 * field and returns quietly when it is null, so code interested in just one notice can leave the
 * other fields unset. No arguments are checked or changed on the way through.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Ixdalin.VideoSDK.Divar700Lib
{
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IOpenDeviceDetectEvents_SinkHelper : _IOpenDeviceDetectEvents
    {

        public _IOpenDeviceDetectEvents_DeviceDetectedEventHandler m_DeviceDetectedDelegate;
        public _IOpenDeviceDetectEvents_DeviceRemovedEventHandler m_DeviceRemovedDelegate;
        public _IOpenDeviceDetectEvents_DeviceDetected2EventHandler m_DeviceDetected2Delegate;
        public int m_dwCookie;

        /// <summary>
        /// All eight values, from the IP address string to the channel count, are handed over in
        /// the same order; a null string argument is passed on as null.
        /// </summary>
        public void DeviceDetected(string IpAddress,
                                   string DeviceAddress,
                                   string DeviceId,
                                   string Name,
                                   string Serial,
                                   DeviceTypeEnum Type,
                                   DeviceSubtypeEnum SubType,
                                   int NoOfChannels)
        {
            if (m_DeviceDetectedDelegate != null)
            {
                m_DeviceDetectedDelegate(IpAddress,
                                         DeviceAddress,
                                         DeviceId,
                                         Name,
                                         Serial,
                                         Type,
                                         SubType,
                                         NoOfChannels);
            }
            else
            {
                return;
            }
        }

        public void DeviceRemoved(string AddressInfo,
                                  AddressTypeEnum AddrType)
        {
            if (m_DeviceRemovedDelegate != null)
            {
                m_DeviceRemovedDelegate(AddressInfo,
                                        AddrType);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Delivers the detection as a single CDeviceInfo object through its own field, so a
        /// handler set only on m_DeviceDetectedDelegate does not see these calls.
        /// </summary>
        public void DeviceDetected2(CDeviceInfo Info)
        {
            if (m_DeviceDetected2Delegate != null)
            {
                m_DeviceDetected2Delegate(Info);
            }
            else
            {
                return;
            }
        }

        internal _IOpenDeviceDetectEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_DeviceDetectedDelegate = null;
            m_DeviceRemovedDelegate = null;
            m_DeviceDetected2Delegate = null;
        }
    }
}
