using System;
using System.Net;
using System.Reflection;
using Ixdalin.Net;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Collections.Generic;
using System.Linq;

namespace ObjectRepository.Packages.SnmpTrap
{
    /// <summary>
    /// A stored list of trap sender ranges; each entry holds RangeFrom and RangeTo as strings, and
    /// a single device is a range whose two ends are equal.
    /// </summary>
    [DataClass(typeof(SnmpTrapDeviceListPackage))]
    public class SnmpTrapDeviceListDataObject : CoreDataObject
    {
        /// <summary>
        /// Defines a collection of a list of devices, either single devices or ranges from one 
        /// single device /RangeFrom to another one /RangeTo
        /// </summary>
        [DataMember(typeof(SnmpTrapDeviceRangeDataObject), Binding.Aggregate)]
        public ValueCollection<SnmpTrapDeviceRangeDataObject> SnmpTrapDeviceList
        {
            // A new collection wrapper is built on each access over the stored member value, so
            // changes made through it go to this object.
            get { return new ValueCollection<SnmpTrapDeviceRangeDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// returns a single device /
        /// </summary>
        /// <returns></returns>
        public string GetSingleDevice()
        {
            // Sanity check, SnmpTrapDeviceList should always have a member...
            if (SnmpTrapDeviceList.Count == 0)
            {
                // An empty list yields an empty string rather than null, so callers can test the
                // length.
                return "";
            }

            // Only the first entry is read; any further ranges are ignored by this method.
            SnmpTrapDeviceRangeDataObject[] testDevices = (SnmpTrapDeviceRangeDataObject[])SnmpTrapDeviceList.ToArray(typeof(SnmpTrapDeviceRangeDataObject));
            SnmpTrapDeviceRangeDataObject testDevice = testDevices[0];
            if (testDevice == null)
            {
                return "";
            }

            // Only the start of the first range is returned; for an entry made by SetSingleDevice
            // both ends are the same IP or host name.
            return testDevice.RangeFrom;
        }

        /// <summary>
        /// sets a single device (discarding all other devices), either by IP or by DNS name
        /// </summary>
        /// <param name="DeviceIpOrName"></param>
        internal void SetSingleDevice(string DeviceIpOrName)
        {
            // The existing ranges are cleared first, so an empty name leaves the list empty.
            SnmpTrapDeviceList.Clear();
            if (DeviceIpOrName.Length > 0)
            {
                // A host name is stored unchecked in both ends; the range methods below ignore
                // ends that do not parse to an IP.
                SnmpTrapDeviceList.Add(new SnmpTrapDeviceRangeDataObject(DeviceIpOrName, DeviceIpOrName));
            }
        }

        /// <summary>
        /// Adds another single device for the snmp trap, extending an adjacent range, if possible
        /// </summary>
        /// <param name="ipAddressObject"></param>
        /// <returns></returns>
        public bool AddSingleDevice(IPAddress ipAddressObject)
        {
            NetworkDeviceAddress adrToCheck = new NetworkDeviceAddress(ipAddressObject);
            // Invalid and broadcast addresses are rejected and the list is left unchanged.
            if (!adrToCheck.IsIPValid(NetworkDeviceAddress.enuIPValidMode.NoBroadcast))
            {
                return false;
            }

            // An address already covered by a range counts as success, so no duplicate entry is
            // added.
            if (IsIPinDeviceList(ipAddressObject))
            {
                //already in list, success
                return true;
            }

            AppendToRange(adrToCheck);

            return true;
        }

        /// <summary>
        /// Removes another single device from the snmp trap, splitting ranges, if necessary
        /// </summary>
        /// <param name="ipAddressObject"></param>
        /// <returns></returns>
        public bool RemoveSingleRangeDevice(IPAddress ipAddressObject)
        {
            NetworkDeviceAddress adrToCheck = new NetworkDeviceAddress(ipAddressObject);
            // These checks run before the removal, so false means either an invalid address or an
            // address that is not in the list.
            if (!adrToCheck.IsIPValid(NetworkDeviceAddress.enuIPValidMode.NoBroadcast))
            {
                return false;
            }
            if (!IsIPinDeviceList(ipAddressObject))
            {
                //not in the list
                return false;
            }

            // Only false from TryRemoveFromRange falls through; the membership check above makes
            // this rare.
            if (TryRemoveFromRange(adrToCheck))
            {
                //success!
                return true;
            }

            return false;
        }

        /// <summary>
        /// compares the ip address with the ip addresses in the lists
        /// </summary>
        /// <returns></returns>
        public bool IsIPinDeviceList(IPAddress IP)
        {
            NetworkDeviceAddress adrToCheck = new NetworkDeviceAddress(IP);
            if (!adrToCheck.IsIPValid(NetworkDeviceAddress.enuIPValidMode.NoBroadcast))
            {
                return false;
            }

            foreach (var range in SnmpTrapDeviceList)
            {
                // Host names are not resolved here; an end that does not parse yields
                // IPAddress.None and the whole range is skipped.
                NetworkDeviceAddress adrRangeFrom = new NetworkDeviceAddress(range.RangeFrom, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                NetworkDeviceAddress adrRangeTo = new NetworkDeviceAddress(range.RangeTo, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                if ((adrRangeFrom.IP != IPAddress.None) && (adrRangeTo.IP != IPAddress.None))
                {
                    if (adrRangeFrom.IsIPGreaterThan(adrRangeTo))
                    {
                        var adrHelper = adrRangeFrom;
                        adrRangeFrom = adrRangeTo;
                        adrRangeTo = adrHelper;
                    }

                    // Both ends are inclusive.
                    if ((adrToCheck.IsIPGreaterOrEqual(adrRangeFrom)) && (adrToCheck.IsIPLessOrEqual(adrRangeTo)))
                    {
                        //match
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Appends an ip address to one of the ranges (or extends one of the actual ranges by one address)
        /// </summary>
        /// <param name="adrToCheck"></param>
        private void AppendToRange(NetworkDeviceAddress adrToCheck)
        {
            //Check, if there is a range, adrToCheck should be appended/joined to
            foreach (var range in SnmpTrapDeviceList.ToList())
            {
                // The loop walks a snapshot from ToList because a joined range may be removed from
                // the live list.
                NetworkDeviceAddress adrRangeFrom = new NetworkDeviceAddress(range.RangeFrom, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                NetworkDeviceAddress adrRangeTo = new NetworkDeviceAddress(range.RangeTo, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                if ((adrRangeFrom.IP != IPAddress.None) && (adrRangeTo.IP != IPAddress.None))
                {
                    // ok, range is valid, is append?
                    if (adrToCheck.IsIPLessThan(adrRangeFrom) &&
                        Equals(adrToCheck.IP, adrRangeFrom.IP.GetNextIpAddress(-1)))
                    {
                        //yes, append to range start, also, maybe we can join two ranges
                        range.RangeFrom = adrToCheck.ToString();

                        // check if there is a range that ends directly before adrToCheck
                        var rangeJoin = SnmpTrapDeviceList.FirstOrDefault(r =>
                        {
                            // A range with RangeTo one below the new address is merged into the
                            // range just extended. For example, [..5] + 6 + [7..] gives one range.
                            NetworkDeviceAddress adrTemp = new NetworkDeviceAddress(r.RangeTo, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                            return Equals(adrTemp.IP, adrToCheck.IP.GetNextIpAddress(-1));
                        });

                        if (rangeJoin != null)
                        {

                            // The merged range takes the start of the lower range, and the lower
                            // entry is removed.
                            range.RangeFrom = rangeJoin.RangeFrom;
                            SnmpTrapDeviceList.Remove(rangeJoin);
                        }

                        // Only the first adjacent range is extended, so each call makes at most
                        // one join.
                        return;
                    }
                    else if (adrToCheck.IsIPGreaterThan(adrRangeTo) &&
                        Equals(adrToCheck.IP, adrRangeTo.IP.GetNextIpAddress(1)))
                    {
                        //yes, append to range end, also, maybe we can join two ranges
                        range.RangeTo = adrToCheck.ToString();

                        // check if there is a range that starts directly after adrToCheck
                        var rangeJoin = SnmpTrapDeviceList.FirstOrDefault(r =>
                        {
                            // A range with RangeFrom one above the new address is merged into the
                            // range just extended.
                            NetworkDeviceAddress adrTemp = new NetworkDeviceAddress(r.RangeFrom, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                            return Equals(adrTemp.IP, adrToCheck.IP.GetNextIpAddress(1));
                        });
                        if (rangeJoin != null)
                        {

                            range.RangeTo = rangeJoin.RangeTo;
                            SnmpTrapDeviceList.Remove(rangeJoin);
                        }

                        return;
                    }

                }
            }

            //no range joined/appended
            //directly add as single
            SnmpTrapDeviceList.Add(new SnmpTrapDeviceRangeDataObject(adrToCheck.ToString(), adrToCheck.ToString()));
        }

        /// <summary>
        /// if the ip address exists in one of the ranges, the range will be split into two and remove 
        /// ... or, in case, it's Single IP address, it is just removed from the list...
        /// </summary>
        /// <param name="adrToCheck"></param>
        private bool TryRemoveFromRange(NetworkDeviceAddress adrToCheck)
        {
            bool retVal = false;
            // The loop walks a snapshot because entries may be removed or added while it runs. All
            // ranges holding the address are changed, not just the first.
            foreach (var range in SnmpTrapDeviceList.ToList())
            {
                NetworkDeviceAddress adrRangeFrom = new NetworkDeviceAddress(range.RangeFrom, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                NetworkDeviceAddress adrRangeTo = new NetworkDeviceAddress(range.RangeTo, NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
                // A range of exactly this address is removed outright.
                if (adrRangeFrom.IsIPEqualTo(adrToCheck) && adrRangeTo.IsIPEqualTo(adrToCheck))
                {
                    //If this is Range From to Same address, remove the range...
                    SnmpTrapDeviceList.Remove(range);
                    retVal = true;
                }
                else if (adrToCheck.IsIPEqualTo(adrRangeFrom))
                {
                    //In case the ip address is the start, just move On address forward...
                    range.RangeFrom = (adrToCheck.IP.GetNextIpAddress(1)).ToString();
                    retVal = true;
                }
                else if (adrToCheck.IsIPEqualTo(adrRangeTo))
                {
                    //In case the ip address is the destination, just move this address back...
                    range.RangeTo = (adrToCheck.IP.GetNextIpAddress(-1)).ToString();
                    retVal = true;
                }
                else if ((adrToCheck.IsIPGreaterThan(adrRangeFrom)) && (adrToCheck.IsIPLessThan(adrRangeTo)))
                {
                    //ok, IP is in the middle, so range has to be split...
                    range.RangeTo = (adrToCheck.IP.GetNextIpAddress(-1)).ToString();
                    // The lower half keeps the entry and the upper half becomes a new entry. For
                    // example, removing .5 from 1..9 gives 1..4 and 6..9.
                    SnmpTrapDeviceList.Add(new SnmpTrapDeviceRangeDataObject((adrToCheck.IP.GetNextIpAddress(1)).ToString(), adrRangeTo.ToString()));
                    retVal = true;
                }
            }

            // True if at least one range changed.
            return retVal;
        }
    }
}
