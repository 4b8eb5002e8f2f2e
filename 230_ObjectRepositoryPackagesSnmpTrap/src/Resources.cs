using System.Resources;
using System.Reflection;
using System;
using System.IO;

namespace ObjectRepository.Packages.SnmpTrap {
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        /// <summary>
        /// Resource manager, assembly and prefix are set once by the static constructor and only
        /// read afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager rm;
        private static Assembly assembly;
        private static string prefix;
        
        /// <summary>
        /// BandWidth Utilization Bytes Both Directions
        /// </summary>
        internal static string IDS_BANDWIDTH_BOTH {
            get {
                // Looks up the localized text for the counter name; if the key is absent from the
                // resource set the lookup gives null rather than throwing.
                return GetString("IDS_BANDWIDTH_BOTH");
            }
        }
        
        /// <summary>
        /// BandWidth Utilization Bytes In
        /// </summary>
        internal static string IDS_BANDWIDTH_IN {
            get {
                return GetString("IDS_BANDWIDTH_IN");
            }
        }
        
        /// <summary>
        /// BandWidth Utilization Bytes Out
        /// </summary>
        internal static string IDS_BANDWIDTH_OUT {
            get {
                return GetString("IDS_BANDWIDTH_OUT");
            }
        }
        
        /// <summary>
        /// QB Quality of Service Both
        /// </summary>
        internal static string IDS_QUALITY_BOTH {
            get {
                return GetString("IDS_QUALITY_BOTH");
            }
        }
        
        /// <summary>
        /// QB Quality of Service In
        /// </summary>
        internal static string IDS_QUALITY_IN {
            get {
                return GetString("IDS_QUALITY_IN");
            }
        }
        
        /// <summary>
        /// QB Quality of Service Out
        /// </summary>
        internal static string IDS_QUALITY_OUT {
            get {
                return GetString("IDS_QUALITY_OUT");
            }
        }
        
        /// <summary>
        /// No Traffic Detected Both
        /// </summary>
        internal static string IDS_NOTRAFFIC_BOTH {
            get {
                return GetString("IDS_NOTRAFFIC_BOTH");
            }
        }
        
        /// <summary>
        /// No Traffic Detected In
        /// </summary>
        internal static string IDS_NOTRAFFIC_IN {
            get {
                return GetString("IDS_NOTRAFFIC_IN");
            }
        }
        
        /// <summary>
        /// No Traffic Detected Out
        /// </summary>
        internal static string IDS_NOTRAFFIC_OUT {
            get {
                return GetString("IDS_NOTRAFFIC_OUT");
            }
        }
        
        /// <summary>
        /// RMON Events Dropped
        /// </summary>
        internal static string IDS_RMON_DROP_EVENTS {
            get {
                return GetString("IDS_RMON_DROP_EVENTS");
            }
        }
        
        /// <summary>
        /// RMON Octets Received
        /// </summary>
        internal static string IDS_RMON_OCTETS {
            get {
                return GetString("IDS_RMON_OCTETS");
            }
        }
        
        /// <summary>
        /// RMON Packets Received
        /// </summary>
        internal static string IDS_RMON_PKTS {
            get {
                return GetString("IDS_RMON_PKTS");
            }
        }
        
        /// <summary>
        /// RMON Broadcast Packets Received
        /// </summary>
        internal static string IDS_RMON_BROADCAST_PKTS {
            get {
                return GetString("IDS_RMON_BROADCAST_PKTS");
            }
        }
        
        /// <summary>
        /// RMON Multicast Packets Received
        /// </summary>
        internal static string IDS_RMON_MULTICAST_PKTS {
            get {
                return GetString("IDS_RMON_MULTICAST_PKTS");
            }
        }
        
        /// <summary>
        /// RMON Packets with CRC Errors
        /// </summary>
        internal static string IDS_RMON_CRC_ALIGN_ERRORS {
            get {
                return GetString("IDS_RMON_CRC_ALIGN_ERRORS");
            }
        }
        
        /// <summary>
        /// RMON Packets undersized
        /// </summary>
        internal static string IDS_RMON_UNDERSIZE_PACKETS {
            get {
                return GetString("IDS_RMON_UNDERSIZE_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON Packets oversized
        /// </summary>
        internal static string IDS_RMON_OVERSIZE_PACKETS {
            get {
                return GetString("IDS_RMON_OVERSIZE_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON Fragments received
        /// </summary>
        internal static string IDS_RMON_FRAGMENTS {
            get {
                return GetString("IDS_RMON_FRAGMENTS");
            }
        }
        
        /// <summary>
        /// RMON Jabbers received
        /// </summary>
        internal static string IDS_RMON_JABBERS {
            get {
                return GetString("IDS_RMON_JABBERS");
            }
        }
        
        /// <summary>
        /// RMON Collision events
        /// </summary>
        internal static string IDS_RMON_COLLISIONS {
            get {
                return GetString("IDS_RMON_COLLISIONS");
            }
        }
        
        /// <summary>
        /// RMON 64 Octet packets received
        /// </summary>
        internal static string IDS_RMON_64_OCTET_PACKETS {
            get {
                return GetString("IDS_RMON_64_OCTET_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON 65 to 127 Octet packets received
        /// </summary>
        internal static string IDS_RMON_65TO127_OCTET_PACKETS {
            get {
                return GetString("IDS_RMON_65TO127_OCTET_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON 128 to 255 Octet packets received
        /// </summary>
        internal static string IDS_RMON_128TO255_OCTET_PACKETS {
            get {
                return GetString("IDS_RMON_128TO255_OCTET_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON 256 to 511 Octet packets received
        /// </summary>
        internal static string IDS_RMON_256TO511_OCTET_PACKETS {
            get {
                return GetString("IDS_RMON_256TO511_OCTET_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON 512 to 1023 Octet packets received
        /// </summary>
        internal static string IDS_RMON_512TO1023_OCTET_PACKETS {
            get {
                return GetString("IDS_RMON_512TO1023_OCTET_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON 1024 to 1518 Octet packets received
        /// </summary>
        internal static string IDS_RMON_1024TO1518_OCTET_PACKETS {
            get {
                return GetString("IDS_RMON_1024TO1518_OCTET_PACKETS");
            }
        }
        
        /// <summary>
        /// RMON Dropped Frames received
        /// </summary>
        internal static string IDS_RMON_DROPPED_FRAMES {
            get {
                return GetString("IDS_RMON_DROPPED_FRAMES");
            }
        }
        
        /// <summary>
        /// Administrative Status    
        /// </summary>
        internal static string IDS_IFC_AdminStatus {
            get {
                return GetString("IDS_IFC_AdminStatus");
            }
        }
        
        /// <summary>
        /// Operational Status    
        /// </summary>
        internal static string IDS_IFC_OperStatus {
            get {
                return GetString("IDS_IFC_OperStatus");
            }
        }
        
        /// <summary>
        /// Octets received on interface
        /// </summary>
        internal static string IDS_IFC_InOctets {
            get {
                return GetString("IDS_IFC_InOctets");
            }
        }
        
        /// <summary>
        /// Unicasts received on interface
        /// </summary>
        internal static string IDS_IFC_InUcastPkts {
            get {
                return GetString("IDS_IFC_InUcastPkts");
            }
        }
        
        /// <summary>
        /// non unicasts received on interface
        /// </summary>
        internal static string IDS_IFC_InNUcastPkts {
            get {
                return GetString("IDS_IFC_InNUcastPkts");
            }
        }
        
        /// <summary>
        /// Inbound discards on interface
        /// </summary>
        internal static string IDS_IFC_InDiscards {
            get {
                return GetString("IDS_IFC_InDiscards");
            }
        }
        
        /// <summary>
        /// Inbound errors on interface
        /// </summary>
        internal static string IDS_IFC_InErrors {
            get {
                return GetString("IDS_IFC_InErrors");
            }
        }
        
        /// <summary>
        /// Inbound Unknown protocols on interface
        /// </summary>
        internal static string IDS_IFC_InUnknownProtos {
            get {
                return GetString("IDS_IFC_InUnknownProtos");
            }
        }
        
        /// <summary>
        /// Octets sent on interface
        /// </summary>
        internal static string IDS_IFC_OutOctets {
            get {
                return GetString("IDS_IFC_OutOctets");
            }
        }
        
        /// <summary>
        /// Unicasts sent on interface
        /// </summary>
        internal static string IDS_IFC_OutUcastPkts {
            get {
                return GetString("IDS_IFC_OutUcastPkts");
            }
        }
        
        /// <summary>
        /// non unicasts sent on interface
        /// </summary>
        internal static string IDS_IFC_OutNUcastPkts {
            get {
                return GetString("IDS_IFC_OutNUcastPkts");
            }
        }
        
        /// <summary>
        /// Outbound discards on interface
        /// </summary>
        internal static string IDS_IFC_OutDiscards {
            get {
                return GetString("IDS_IFC_OutDiscards");
            }
        }
        
        /// <summary>
        /// Outbound errors on interface
        /// </summary>
        internal static string IDS_IFC_OutErrors {
            get {
                return GetString("IDS_IFC_OutErrors");
            }
        }
        
        /// <summary>
        /// Outbound Queue Length
        /// </summary>
        internal static string IDS_IFC_OutQLen {
            get {
                return GetString("IDS_IFC_OutQLen");
            }
        }
        
        /// <summary>
        /// Total input datagrams received
        /// </summary>
        internal static string IDS_IP_InReceives {
            get {
                return GetString("IDS_IP_InReceives");
            }
        }
        
        /// <summary>
        /// Header errors received in datagrams
        /// </summary>
        internal static string IDS_IP_InHdrErrors {
            get {
                return GetString("IDS_IP_InHdrErrors");
            }
        }
        
        /// <summary>
        /// Address errors in datagrams
        /// </summary>
        internal static string IDS_IP_InAdrErrors {
            get {
                return GetString("IDS_IP_InAdrErrors");
            }
        }
        
        /// <summary>
        /// Datagrams forwarded 
        /// </summary>
        internal static string IDS_IP_ForwDatagrams {
            get {
                return GetString("IDS_IP_ForwDatagrams");
            }
        }
        
        /// <summary>
        /// Inbound Unknown protocols in 
        /// </summary>
        internal static string IDS_IP_InUknownProtos {
            get {
                return GetString("IDS_IP_InUknownProtos");
            }
        }
        
        /// <summary>
        /// Inbound discards datagrams
        /// </summary>
        internal static string IDS_IP_InDiscards {
            get {
                return GetString("IDS_IP_InDiscards");
            }
        }
        
        /// <summary>
        /// Inbound delivered datagrams
        /// </summary>
        internal static string IDS_IP_InDelivers {
            get {
                return GetString("IDS_IP_InDelivers");
            }
        }
        
        /// <summary>
        /// Outbound requests
        /// </summary>
        internal static string IDS_IP_OutRequests {
            get {
                return GetString("IDS_IP_OutRequests");
            }
        }
        
        /// <summary>
        /// Outbound discarded datagrams
        /// </summary>
        internal static string IDS_IP_OutDiscards {
            get {
                return GetString("IDS_IP_OutDiscards");
            }
        }
        
        /// <summary>
        /// Outbound discarded no route
        /// </summary>
        internal static string IDS_IP_OutNoRoutes {
            get {
                return GetString("IDS_IP_OutNoRoutes");
            }
        }
        
        /// <summary>
        /// Reassembly timeouts
        /// </summary>
        internal static string IDS_IP_ReasmTimeout {
            get {
                return GetString("IDS_IP_ReasmTimeout");
            }
        }
        
        /// <summary>
        /// Reassembly required
        /// </summary>
        internal static string IDS_IP_ReasmReqds {
            get {
                return GetString("IDS_IP_ReasmReqds");
            }
        }
        
        /// <summary>
        /// Reassembly successful
        /// </summary>
        internal static string IDS_IP_ReasmOKs {
            get {
                return GetString("IDS_IP_ReasmOKs");
            }
        }
        
        /// <summary>
        /// Reassembly failures
        /// </summary>
        internal static string IDS_IP_ReasmFails {
            get {
                return GetString("IDS_IP_ReasmFails");
            }
        }
        
        /// <summary>
        /// Fragment successful
        /// </summary>
        internal static string IDS_IP_FragOKs {
            get {
                return GetString("IDS_IP_FragOKs");
            }
        }
        
        /// <summary>
        /// Fragment failed
        /// </summary>
        internal static string IDS_IP_FragFails {
            get {
                return GetString("IDS_IP_FragFails");
            }
        }
        
        /// <summary>
        /// Fragment created
        /// </summary>
        internal static string IDS_IP_FragCreates {
            get {
                return GetString("IDS_IP_FragCreates");
            }
        }
        
        /// <summary>
        /// Routing Discards
        /// </summary>
        internal static string IDS_IP_RoutingDiscards {
            get {
                return GetString("IDS_IP_RoutingDiscards");
            }
        }
        
        /// <summary>
        /// Active Opens
        /// </summary>
        internal static string IDS_TCP_ActiveOpens {
            get {
                return GetString("IDS_TCP_ActiveOpens");
            }
        }
        
        /// <summary>
        /// Passive Opens
        /// </summary>
        internal static string IDS_TCP_PassiveOpens {
            get {
                return GetString("IDS_TCP_PassiveOpens");
            }
        }
        
        /// <summary>
        /// Opens Failures: Connections failed from SYN-SENT or SYN-RCVD
        /// </summary>
        internal static string IDS_TCP_AttemptFails {
            get {
                return GetString("IDS_TCP_AttemptFails");
            }
        }
        
        /// <summary>
        /// Resets from ESTABLISHED or CLOSE-WAIT
        /// </summary>
        internal static string IDS_TCP_EstabResets {
            get {
                return GetString("IDS_TCP_EstabResets");
            }
        }
        
        /// <summary>
        /// Current Established
        /// </summary>
        internal static string IDS_TCP_CurrEstab {
            get {
                return GetString("IDS_TCP_CurrEstab");
            }
        }
        
        /// <summary>
        /// Input Segments
        /// </summary>
        internal static string IDS_TCP_InSegs {
            get {
                return GetString("IDS_TCP_InSegs");
            }
        }
        
        /// <summary>
        /// Output Segments
        /// </summary>
        internal static string IDS_TCP_OutSegs {
            get {
                return GetString("IDS_TCP_OutSegs");
            }
        }
        
        /// <summary>
        /// Retransmitted Segments
        /// </summary>
        internal static string IDS_TCP_RetransSegs {
            get {
                return GetString("IDS_TCP_RetransSegs");
            }
        }
        
        /// <summary>
        /// Input Datagrams
        /// </summary>
        internal static string IDS_UDP_InDatagrams {
            get {
                return GetString("IDS_UDP_InDatagrams");
            }
        }
        
        /// <summary>
        /// No Ports
        /// </summary>
        internal static string IDS_UDP_NoPorts {
            get {
                return GetString("IDS_UDP_NoPorts");
            }
        }
        
        /// <summary>
        /// Input Errors received
        /// </summary>
        internal static string IDS_UDP_InErrors {
            get {
                return GetString("IDS_UDP_InErrors");
            }
        }
        
        /// <summary>
        /// Output Datagrams
        /// </summary>
        internal static string IDS_UDP_OutDatagrams {
            get {
                return GetString("IDS_UDP_OutDatagrams");
            }
        }
        
        /// <summary>
        /// An alignment error...
        /// </summary>
        internal static string IDS_DOT3_AlignmentErrors {
            get {
                return GetString("IDS_DOT3_AlignmentErrors");
            }
        }
        
        /// <summary>
        /// A received frame cyclic redundancy check (CRC) value is not...
        /// </summary>
        internal static string IDS_DOT3_FCSErrors {
            get {
                return GetString("IDS_DOT3_FCSErrors");
            }
        }
        
        /// <summary>
        /// , a count of one...
        /// </summary>
        internal static string IDS_DOT3_SingleCollisionFrames {
            get {
                return GetString("IDS_DOT3_SingleCollisionFrames");
            }
        }
        
        /// <summary>
        /// a count of a frame that is involved in multiple collisions
        /// </summary>
        internal static string IDS_DOT3_MultipleCollisionFrames {
            get {
                return GetString("IDS_DOT3_MultipleCollisionFrames");
            }
        }
        
        /// <summary>
        /// SQE test error messages are generated by some MAC sublayers...
        /// </summary>
        internal static string IDS_DOT3_SQETestErrors {
            get {
                return GetString("IDS_DOT3_SQETestErrors");
            }
        }
        
        /// <summary>
        /// A count of frames ...
        /// </summary>
        internal static string IDS_DOT3_DeferredTransmissions {
            get {
                return GetString("IDS_DOT3_DeferredTransmissions");
            }
        }
        
        /// <summary>
        /// The number of times that a collision is detected...
        /// </summary>
        internal static string IDS_DOT3_LateCollisions {
            get {
                return GetString("IDS_DOT3_LateCollisions");
            }
        }
        
        /// <summary>
        /// A count of frames for which transmission...
        /// </summary>
        internal static string IDS_DOT3_ExcessiveCollisions {
            get {
                return GetString("IDS_DOT3_ExcessiveCollisions");
            }
        }
        
        /// <summary>
        /// A count of frames for which transmission on a...
        /// </summary>
        internal static string IDS_DOT3_InternalMacTransmitErrors {
            get {
                return GetString("IDS_DOT3_InternalMacTransmitErrors");
            }
        }
        
        /// <summary>
        /// A count of times that the carrier sense condition...
        /// </summary>
        internal static string IDS_DOT3_CarrierSenseErrors {
            get {
                return GetString("IDS_DOT3_CarrierSenseErrors");
            }
        }
        
        /// <summary>
        /// A count of frames received on a particular...
        /// </summary>
        internal static string IDS_DOT3_FrameTooLongs {
            get {
                return GetString("IDS_DOT3_FrameTooLongs");
            }
        }
        
        /// <summary>
        /// A count of frames for which reception on a particular...
        /// </summary>
        internal static string IDS_DOT3_InternalMacReceiveErrors {
            get {
                return GetString("IDS_DOT3_InternalMacReceiveErrors");
            }
        }
        
        /// <summary>
        /// A count of individual MAC frames for which transmission...
        /// </summary>
        internal static string IDS_DOT3_CollFrequencies {
            get {
                return GetString("IDS_DOT3_CollFrequencies");
            }
        }
        
        /// <summary>
        /// Video Content Signal
        /// </summary>
        internal static string IDS_TRAP_VCS_SIGNAL {
            get {
                return GetString("IDS_TRAP_VCS_SIGNAL");
            }
        }
        
        /// <summary>
        /// Video Content Analysis
        /// </summary>
        internal static string IDS_TRAP_VCS_MOTION {
            get {
                return GetString("IDS_TRAP_VCS_MOTION");
            }
        }
        
        /// <summary>
        /// HDD Lost Trap
        /// </summary>
        internal static string IDS_TRAP_RAID_HDDLOST {
            get {
                return GetString("IDS_TRAP_RAID_HDDLOST");
            }
        }

        /// <summary>
        /// Returns the formatted resource string for the specified name. See String.Format
        /// </summary>
        internal static string GetString(string name, params object[] list) {
            // The looked-up text is used as a composite format string, so braces in a translation
            // must be valid placeholders for the supplied arguments or string.Format throws a
            // FormatException.
            return string.Format(rm.GetString(name), list);
        }

        /// <summary>
        /// Returns the resource string for the specified name.
        /// </summary>
        internal static string GetString(string name) {
            // Returns the text for the current UI culture, falling back through parent cultures to
            // the neutral resources.
            return rm.GetString(name);
        }

        /// <summary>
        /// Deserialize an object from the resources.
        /// </summary>
        /// <param name="name">Name of the object</param>
        /// <param name="type">Type of the serialized object</param>
        private static object GetObject(string name, Type type) {
            // The manifest name is built from the same prefix that the static constructor found,
            // so the name must be given without that prefix, for example "Icon.bmp" rather than
            // the full dotted name.
            Stream s = assembly.GetManifestResourceStream(prefix + name);
            // The target type needs a public constructor taking a single Stream; the stream is
            // handed over and not closed here.
            return Activator.CreateInstance(type, s);
        }

        /// <summary>
        /// The base name of the embedded resources is found at run time so that renaming the
        /// default namespace or folder does not break lookups.
        /// </summary>
        static Resources() {
            // Find prefix to the current class namespace
            assembly = typeof(Resources).Assembly;
            prefix = null;
            foreach (string resName in assembly.GetManifestResourceNames()) {
                // The match ignores case on the resource name, but the suffix length is compared
                // to the original length, so only names ending exactly in "resources.resources"
                // qualify.
                int i = resName.ToLower().LastIndexOf("resources.resources");
                // LastIndexOf gives -1 when there is no match, and that never equals the length
                // minus 19 for names of 19 characters or more, so only a true suffix match sets
                // the prefix. For "ObjectRepository.Packages.SnmpTrap.Resources.resources" the
                // prefix becomes "ObjectRepository.Packages.SnmpTrap.".
                if (i >= 0 && i == resName.Length - "resources.resources".Length) {
                    // When several names match, the last one enumerated wins.
                    prefix = resName.Substring(0, i);
                }
            }
            // If no name matched, the prefix stays null and the base name is plain "Resources";
            // lookups then fail when the first string is requested, not here.
            rm = new System.Resources.ResourceManager(
                prefix + "Resources", 
                assembly);
        }
    }
}
