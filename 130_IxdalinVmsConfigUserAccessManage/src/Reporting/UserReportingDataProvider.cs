/*
 * Flattens the access models of one user group into reporting DTOs: decoder channels grouped by
 * analog monitor group, devices and cameras found in the logical tree, and the events-and-alarms
 * rows for one event type. Every model comes from the injected IStatefulUserAccessModelProvider.
 * OpenSession hands back a RetrieveSession whose Dispose calls Invalidate on that provider, so
 * callers can wrap a batch of retrievals in a using block. Decoder rows are collected into a list
 * at once, while device and event rows are produced lazily and are built only when the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.UserAccessManagement.CameraPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.DecoderPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.EventsAlarms;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.LogicalTree;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Reporting
{
    internal class UserReportingDataProvider : IUserReportingDataProvider
    {
        /// <summary>
        /// Source of every model read here, and the object a session invalidates on dispose.
        /// </summary>
        private readonly IStatefulUserAccessModelProvider modelProvider;

        public UserReportingDataProvider(IStatefulUserAccessModelProvider userAccessModelProvider)
        {
            // Null is rejected at once, so later methods never need to check it.
            if (userAccessModelProvider == null)
            {
                throw new ArgumentNullException("userAccessModelProvider");
            }

            modelProvider = userAccessModelProvider;
        }

        public IDisposable OpenSession()
        {
            // Each call returns a new session over this provider; sessions are not counted or
            // nested, so disposing any one of them invalidates the provider.
            return new RetrieveSession(this);
        }

        public IEnumerable<DecoderPermissionsReportingDto> RetrieveDecoderPermissionsReportingData(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            IDecoderPermissionsModel decoderPermissionsAccessModel = modelProvider.GetDecoderPermissionsModel(userGroupBaseDataObject);
            IList<DecoderPermissionsReportingDto> reportingData = new List<DecoderPermissionsReportingDto>();
            // Channels assigned to a monitor group come first, in the order of
            // AllAnalogMonitorGroups and then AssignedDecoderChannels; a group with no assigned
            // channels adds no row.
            foreach (AnalogMonitorGroupDto analogMonitorGroupDto in decoderPermissionsAccessModel.AllAnalogMonitorGroups)
            {
                foreach (DecoderChannelDto decoderChannelDto in decoderPermissionsAccessModel.AssignedDecoderChannels(analogMonitorGroupDto))
                {
                    DecoderPermissionsReportingDto reportingDto = new DecoderPermissionsReportingDto(
                        analogMonitorGroupDto.DisplayName,
                        decoderChannelDto.DisplayName,
                        decoderPermissionsAccessModel.HasAuthorization(decoderChannelDto));
                    reportingData.Add(reportingDto);
                }
            }

            // Unassigned channels follow, all under the resource text for unassigned channels in
            // place of a group name.
            foreach (DecoderChannelDto decoderChannelDto in decoderPermissionsAccessModel.UnAssignedDecoderChannels())
            {
                DecoderPermissionsReportingDto reportingDto = new DecoderPermissionsReportingDto(
                    Resources.Resources.UnassignedDecoderChannels,
                    decoderChannelDto.DisplayName,
                    decoderPermissionsAccessModel.HasAuthorization(decoderChannelDto));
                reportingData.Add(reportingDto);
            }

            // Returned as a filled list, so the rows reflect the model as it stood during this
            // call.
            return reportingData;
        }

        public IEnumerable<DevicePermissionsReportingDto> RetrieveDevicePermissionsReportingData(UserGroupBaseDataObject userGroupBaseDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            // to guarantee that camera directives are created
            modelProvider.GetCameraPermissionsModel(userGroupBaseDataObject);
            ILogicalTreeAuthorizationModel logicalTreeAuthModel = modelProvider.GetLogicalTreeAuthorizationModel(userGroupBaseDataObject);
            // Starts with the root's children, so the root node itself never becomes a row.
            return RetrieveDevicePermissionsRecursive(logicalTreeAuthModel.UserGroup, logicalTreeAuthModel.LogicalTreeNodeRoot.Children);
        }

        private static IEnumerable<DevicePermissionsReportingDto> RetrieveDevicePermissionsRecursive(
            UserGroupDto userGroupDto,
            IEnumerable<LogicalTreeNodeDto> logicalTreeNodes)
        {
            // Depth-first pre-order walk: each node's row is yielded before the rows of its
            // children. As an iterator it runs only when the caller enumerates, and each
            // enumeration walks the tree again.
            foreach (LogicalTreeNodeDto logicalTreeNode in logicalTreeNodes)
            {
                CameraDto cameraDto;
                if (logicalTreeNode.TryGetLinkedObjectAsCamera(out cameraDto))
                {
                    CameraDirectiveDto cameraDirectiveDto;
                    // A camera without a stored directive gets a transient one from the group, so
                    // a row with its permission flags can still be built.
                    if (!userGroupDto.TryGetCameraDirective(cameraDto, out cameraDirectiveDto))
                    {
                        cameraDirectiveDto = userGroupDto.CreateTransientCameraDirective(cameraDto);
                    }

                    // The model row computes the flags, and they are passed to the constructor by
                    // position, so their order must stay aligned with
                    // CameraPermissionsReportingDto.
                    CameraPermissionsModelRow row = new CameraPermissionsModelRow(userGroupDto, logicalTreeNode, cameraDto, cameraDirectiveDto, null);
                    yield return new CameraPermissionsReportingDto(
                        row.CameraName,
                        row.LocationName,
                        row.Access,
                        row.Live,
                        row.LiveAudio,
                        row.ManualAlarmRecording,
                        row.Playback,
                        row.PlaybackAudio,
                        row.Metadata,
                        row.Export,
                        row.Ptz,
                        row.Roi,
                        row.PtzAux,
                        row.PtzPresets,
                        row.ReferenceImage);
                }
                else
                {
                    // Nodes not linked to a camera report the linked object's ToString text, the
                    // parent's display name as location, and the group's authorization for the
                    // node; at the top level the parent is the root node.
                    yield return new DevicePermissionsReportingDto(
                        logicalTreeNode.LinkedObject.ToString(),
                        logicalTreeNode.Parent.DisplayName,
                        userGroupDto.HasAuthorization(logicalTreeNode));
                }

                // The recursion nests one iterator per tree level, so each row from a deep node
                // passes through every enclosing level.
                foreach (var reportingDto in RetrieveDevicePermissionsRecursive(userGroupDto, logicalTreeNode.Children))
                {
                    yield return reportingDto;
                }
            }
        }

        public IEnumerable<EventsAlarmsPermissionsReportingDto> RetrieveEventsAlarmsReportingData(
            UserGroupBaseDataObject userGroupBaseDataObject,
            EventTypeDataObject eventTypeDataObject)
        {
            if (userGroupBaseDataObject == null)
            {
                throw new ArgumentNullException("userGroupBaseDataObject");
            }

            if (eventTypeDataObject == null)
            {
                throw new ArgumentNullException("eventTypeDataObject");
            }

            IEventsAlarmsAccessModel eventsAlarmsAccessModel = modelProvider.GetEventsAlarmsAccessModel(userGroupBaseDataObject, eventTypeDataObject);

            // Select is deferred: rows are mapped to DTOs only when enumerated, one per model row
            // in the model's order.
            return eventsAlarmsAccessModel.Rows.Select(
                eventsAlarmsAccessModelRow => new EventsAlarmsPermissionsReportingDto(
                    eventsAlarmsAccessModelRow.DisplayName,
                    eventsAlarmsAccessModelRow.IsRedundantDevice,
                    eventsAlarmsAccessModelRow.Authorized));
        }

        /// <summary>
        /// Returned by OpenSession; it holds the provider only to reach its model provider on
        /// dispose.
        /// </summary>
        private sealed class RetrieveSession : IDisposable
        {
            private readonly UserReportingDataProvider reportingDataProvider;

            internal RetrieveSession(UserReportingDataProvider reportingDataProvider)
            {
                this.reportingDataProvider = reportingDataProvider;
            }

            public void Dispose()
            {
                // Nothing records that this already ran, so each call to Dispose calls Invalidate
                // again.
                this.reportingDataProvider.modelProvider.Invalidate();
            }
        }
    }
}
