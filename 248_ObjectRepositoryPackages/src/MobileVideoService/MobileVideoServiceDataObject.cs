/*
 * Describes a mobile video service device whose address is stored as a URI string and rewritten
 * whenever it is read. The Uri getter passes LocalUri through GetNetworkAddress, TranslateAddress
 * and TranslateProtocol. NetworkAddress, SupportedRoutedAccessPorts and State all read that
 * translated Uri rather than the stored text. Ping state is not part of the persisted members; it
 * lives in one static container indexed by Uri.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi;
using Ixdalin.Net;
using Ixdalin.Utilities;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.MobileVideoService
{
    [DataClass(typeof(MobileVideoServicePackage))]
    public class MobileVideoServiceDataObject 
        : DeviceDataObject, IPingable, IMappableNetworkDevice, IMobileVideoService
    {
        /// <summary>
        /// Shared by every instance and constructed with State.Unknown. Entries are indexed by the
        /// translated Uri, so two objects that resolve to the same Uri read and write the same
        /// entry.
        /// </summary>
        private static readonly ValueContainer<string, State> States = new ValueContainer<string, State>(State.Unknown)
        {
            IgnoreNullKeys = true
        };

        [DataMember(TypeKey = "Uri")]
        public string LocalUri
        {
            get { return (string) base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMemberReference]
        public string Uri
        {
            get
            {
                // The default port is filled in before translation, so a URI without a port still
                // yields a full address. When translation leaves the address unchanged, the stored
                // LocalUri text is returned as is; otherwise the rebuilt URL with the translated
                // address and protocol is returned.
                DeviceUrl u = new DeviceUrl(LocalUri);
                string networkAddress = GetNetworkAddress(u);
                u.NetworkAddress = TranslateAddress(networkAddress);
                u.Protocol = TranslateProtocol(u.Protocol, networkAddress);
                return u.NetworkAddress == networkAddress ? LocalUri : u.ToString();
            }
            set { LocalUri = value; }
        }

        [DataMember]
        public string UserName
        {
            get { return (string) base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Password
        {
            get { return (string) base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        public string NetworkAddress
        {
            get { return GetNetworkAddress(new DeviceUrl(Uri)); }
        }

        private static string GetNetworkAddress(DeviceUrl u)
        {
            if (!u.Port.HasValue)
            {
                if (IsEqualProtocol(u.Protocol, "https"))
                    return new FullNetworkAddress(u.Host, 443).ToString();
                if (IsEqualProtocol(u.Protocol, "http"))
                    return new FullNetworkAddress(u.Host, 80).ToString();
            }
            return u.NetworkAddress;
        }

        public IEnumerable<PortAndProtocol> SupportedRoutedAccessPorts
        {
            get
            {
                int httpsPort = 443;
                int httpPort = 80;
                DeviceUrl u = new DeviceUrl(Uri);
                if (u.Port.HasValue)
                {
                    if (IsEqualProtocol(u.Protocol, "https"))
                        httpsPort = u.Port.Value;
                    else if (IsEqualProtocol(u.Protocol, "http"))
                        httpPort = u.Port.Value;
                }
                yield return new PortAndProtocol(httpsPort, Network.Protocol.Https);
                yield return new PortAndProtocol(httpPort, Network.Protocol.Http);
            }
        }

        private static bool IsEqualProtocol(string p1, string p2)
        {
            return String.Equals(p1, p2, StringComparison.OrdinalIgnoreCase);
        }

        public override string DeviceTypeDisplayName
        {
            get { return Res.DeviceType_Mvs; }
        }

        #region Pingable Members

        /// <summary>
        /// Reads and writes go to the States entry for the current Uri. Changing LocalUri therefore
        /// switches to a different entry rather than carrying the state along.
        /// </summary>
        public State State
        {
            get { return States[Uri]; }
            set { States[Uri] = value; }
        }
        #endregion
    }
}
