/*
 * Asks a VRM endpoint over RCP to discover the storage behind one iSCSI IP address, parses the XML
 * reply into a Storage made of Targets and Luns, and reports the outcome through the
 * DiscoveryFinished event. StartDiscovery only sends the request and passes the address string
 * along as state. The reply reaches OnSCSIIDeviceDiscoverd, which hands the XML to
 * InitializeStorage and then raises the event with the storage and an error code.
 */
using System;
using System.Net;
using System.Xml;
using Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces;
using Ixdalin.Vms.Shared.Vcs.VcsRcpWrapper;
using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Impl
{
    public class StorageDiscoverer : IStorageDiscoverer
    {
        #region Private fields

        /// <summary>
        /// Timeout handed to the discovery request's sendRequest call.
        /// </summary>
        private const int RCP_REQUEST_TIMEOUT = 20000;
        #endregion Private fields

        #region IStorageDiscoverer interface implementation
        void IStorageDiscoverer.StartDiscovery(string vrmUrl, string iScsiIPAdress)
        {
            // Parsing happens before any request is built, so a malformed address throws here and
            // nothing is sent.
            IPAddress scsiIPAddress = IPAddress.Parse(iScsiIPAdress);

            var outputStream = new RcpOutputStream();
            // The request payload is just the iSCSI address, converted by VcsHelper and written as
            // one unsigned long.
            outputStream.writeULong(VcsHelper.ConvertIpAddress(scsiIPAddress));
            var client = new RcpClient(vrmUrl, 0u, 0);
            // The original address string is passed as the callback state so the reply handler can
            // name the Storage it builds.
            client.sendRequest(RCP_REQUEST_TIMEOUT, (OpCode)0x9CC0C30, outputStream, OnSCSIIDeviceDiscoverd, iScsiIPAdress);
        }
        #endregion IStorageDiscoverer interface implementation

        #region Private methods
        /// <summary>
        /// Called when a SCSI-Id device config string is received.
        /// </summary>
        /// <param name="obj">The iSCSI IP address the request was sent for.</param>
        /// <param name="header"><see cref="RcpHeader"/> received.</param>
        /// <param name="inputStream"><see cref="RcpInputStream"/> received.</param>
        private void OnSCSIIDeviceDiscoverd(object obj, RcpHeader header, RcpInputStream inputStream)
        {
            var errorCode = StorageDiscoveryError.NoError;
            // The Storage is created before the status check, so even an error result carries the
            // address it was asked about.
            var storage = new Storage((string)obj);
            if (header.status != (byte)RcpStatus.SUCCESS)
            {
                errorCode = StorageDiscoveryError.RcpError;
            }
            else
            {
                // A successful reply whose action is not DONE leaves the Storage empty and still
                // reports NoError.
                if (header.action == (byte)RcpAction.DONE)
                {
                    var inputGrammar = inputStream.readString();
                    errorCode = InitializeStorage(ref storage, inputGrammar);
                }
            }

            // The event is raised once per reply, whatever the outcome; after an XmlParseError the
            // storage passed is null.
            FireDiscoveryFinished(new DiscoveryFinishedArgs(storage, errorCode));
        }

        /// <summary>
        /// Parses XML to gather discovered storage devices and their targets/luns info.
        /// </summary>
        /// <param name="storage"> Storage object which would be initialized by storages found by discovery.</param>
        /// <param name="xmlConfigStream"> XML grammar for storages.</param>
        /// <returns>An appropriate error code if there is any problem.</returns>
        private static StorageDiscoveryError InitializeStorage(ref Storage storage, string xmlConfigStream)
        {
            // Assigning InnerXml parses the text, so malformed XML throws XmlException here.
            var doc = new XmlDocument { InnerXml = xmlConfigStream };
            var xmlNodeList = doc.SelectNodes("/iSCSI/Target");
            // Target ids count up across the whole document and are not reused when an empty
            // target is removed; with three targets where the second has no luns, ids 0 and 2
            // remain.
            var targetIdValue = 0;
            foreach (XmlNode targetNode in xmlNodeList)
            {
                Target target = null;
                foreach (XmlNode childNode in targetNode.ChildNodes)
                {
                    // A Target element's ReportLun entries attach to the most recent TargetAddress
                    // seen within that same element.
                    if (childNode.Name.Equals("TargetAddress"))
                    {
                        target = new Target(targetIdValue++);
                        storage.Add(target);
                    }
                    if (childNode.Name.Equals("ReportLun"))
                    {
                        foreach (XmlNode lunSubNode in childNode.ChildNodes)
                        {
                            var lunNode = lunSubNode.SelectSingleNode("./Lun");
                            var sizeNode = lunSubNode.SelectSingleNode("./SizeMB");
                            if (lunNode != null)
                            {
                                // Both the Lun and SizeMB texts must parse as integers.
                                var lun = new Lun(int.Parse(lunNode.InnerText), int.Parse(sizeNode.InnerText));
                                if (target != null)
                                {
                                    target.Add(lun);
                                }
                                else
                                {
                                    // Found Lun's without iScsi target, result XML grammar is not in expected format. 
                                    storage = null;
                                    return StorageDiscoveryError.XmlParseError;
                                }
                            }
                        }
                        // Only a target whose ReportLun produced no Lun is dropped; a target with
                        // no ReportLun child at all stays in the storage.
                        if (target != null && target.Luns.Length < 1)
                        {
                            storage.Remove(target);
                        }
                    }
                }
            }
            return StorageDiscoveryError.NoError;
        }

        #endregion Private methods

        #region Events
        /// <summary>
        /// Occurs when discovery finishes
        /// </summary>
        public event EventHandler<DiscoveryFinishedArgs> DiscoveryFinished;

        /// <summary>
        /// Raise DiscoveryFinished event
        /// </summary>
        private void FireDiscoveryFinished(DiscoveryFinishedArgs e)
        {
            // With no subscribers the result is silently discarded.
            if (DiscoveryFinished != null)
            {
                DiscoveryFinished(this, e);
            }
        }
        #endregion Events
    }
}
