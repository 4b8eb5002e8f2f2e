/*
 * Stores recordings through the gateway, reads them back, and checks which fields an update
 * changes and how incomplete recordings are counted per camera. The gateway's type is not public,
 * so it is created by reflection from the service assembly. Each test uses new recording and
 * camera ids, so rows left in the file by earlier runs never match its queries.
 */
using System;
using System.Linq;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers;
using Xunit;

namespace Ixdalin.Tests.DeviceControl
{
    /// <summary>
    /// The recording-info gateway on its database file (RecordingStateDB.sdf under
    /// CommonApplicationData\Ixdalin\VMS\ServerData), through the SQL Server Compact stand-in. The file
    /// outlives the run, so each test works on recordings of its own.
    /// </summary>
    public class RecordingInfoGatewayTests : IDisposable
    {
        /// <summary>
        /// GetType with true throws if the name does not resolve, and CreateInstance with true
        /// allows a non-public constructor. Dispose casts the gateway to IDisposable to release it
        /// after each test.
        /// </summary>
        private readonly IRecordingInfoGateway gateway = (IRecordingInfoGateway)Activator.CreateInstance(
            typeof(DeviceControlServiceImpl).Assembly.GetType("Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers.RecordingInfoGateway", true), true);

        /// <summary>
        /// Every recording in a test shares this UTC start, so equality checks and the time
        /// argument of the count have a known reference.
        /// </summary>
        private readonly DateTime start = new DateTime(2026, 3, 1, 10, 0, 0, DateTimeKind.Utc);

        public void Dispose() => ((IDisposable)gateway).Dispose();

        [Fact]
        public void ARecordingIsStoredWithItsCamerasAndOnlyItsTimesAndCameraStatesAreUpdated()
        {
            Guid cameraId = Guid.NewGuid();
            // Created with a 3.5 second pre-event time and a failure reason, both of which the
            // read-back checks later.
            var recording = new ServerSdkRecordingInfo(Guid.NewGuid(), TrackerRecordingType.Tracker, start)
            {
                Name = "", UserGroupId = Guid.NewGuid(), UserName = "operator",
                Cameras = new[] { new RecordingCameraInfo(cameraId, TimeSpan.FromSeconds(3.5)) { FailureReason = "no disk" } }
            };
            gateway.CreateRecordingInfo(recording);

            // These four changes are made on the same object after it was stored. The assertions
            // below show that the update keeps the stop time and the camera's post-event time and
            // state, and leaves the name as it was created.
            recording.Name = "renamed";
            recording.StopTimeInUtc = start.AddMinutes(5);
            recording.Cameras[0].PostEventTime = TimeSpan.FromSeconds(10);
            recording.Cameras[0].State = RecordingCameraState.Stopped;
            gateway.UpdateRecordingInfo(recording);

            // The same id is passed twice, and Single proves the gateway returns the recording
            // only once.
            var stored = gateway.GetRecordingsInfo(new[] { recording.RecordingId, recording.RecordingId }, null, null, null, null, null, true).Single();
            Assert.Equal("", stored.Name);
            Assert.Equal(recording.UserGroupId, stored.UserGroupId);
            Assert.Equal(TrackerRecordingType.Tracker, stored.RecordingType);
            Assert.Equal(start, stored.StartTimeInUtc);
            // Assert.Equal on DateTime compares ticks and ignores Kind, so the UTC kind of the
            // read-back stop time is checked on its own.
            Assert.Equal(DateTimeKind.Utc, stored.StopTimeInUtc.Value.Kind);
            Assert.Equal(start.AddMinutes(5), stored.StopTimeInUtc);
            var camera = stored.Cameras.Single();
            // The 3.5 second pre-event time comes back as 4 seconds, so the stored value is kept
            // in whole seconds and this case rounds up.
            Assert.Equal(TimeSpan.FromSeconds(4), camera.PreEventTime);
            Assert.Equal(TimeSpan.FromSeconds(10), camera.PostEventTime);
            Assert.Equal(RecordingCameraState.Stopped, camera.State);
            Assert.Equal("no disk", camera.FailureReason);
            Assert.True(gateway.IsRecordingIdAlreadyUsed(recording.RecordingId));
            Assert.Equal(TrackerRecordingType.Tracker, gateway.GetRecordingType(recording.RecordingId));
            // An id that was never stored makes GetRecordingType throw rather than return some
            // default type.
            Assert.ThrowsAny<Exception>(() => gateway.GetRecordingType(Guid.NewGuid()));
        }

        [Fact]
        public void IncompleteRecordingsAreCountedPerCameraFromTheEarliestStartAndByState()
        {
            Guid cameraId = Guid.NewGuid(), otherCamera = Guid.NewGuid();
            // Each call stores a new alarm recording with one camera on cameraId and a zero
            // pre-event time, varying only the start, the stop and the camera state.
            Action<DateTime, DateTime?, RecordingCameraState?> record = (startUtc, stopUtc, state) =>
                gateway.CreateRecordingInfo(new ServerSdkRecordingInfo(Guid.NewGuid(), TrackerRecordingType.Alarm, startUtc)
                {
                    StopTimeInUtc = stopUtc,
                    Cameras = new[] { new RecordingCameraInfo(cameraId, TimeSpan.Zero) { State = state } }
                });
            // The first record is the reference, and each of the next four differs from it in one
            // respect: no state, a stop time, an earlier start, or a failed state.
            record(start, null, RecordingCameraState.Started);
            record(start, null, null);
            record(start, start.AddMinutes(1), RecordingCameraState.Started);
            record(start.AddHours(-1), null, RecordingCameraState.Started);
            record(start, null, RecordingCameraState.Failed);

            // otherCamera has no recordings, so its count is 0, and the counts come back in the
            // order the ids were passed.
            var cameras = new[] { new InstanceId(cameraId, Guid.Empty), new InstanceId(otherCamera, Guid.Empty) };
            Assert.Equal(new[] { 2, 0 }, gateway.GetIncompleteRecordingInfoCount(cameras, start, RecordingCameraState.Started));
            // Passing null for the state widens the count from two to three of the five records
            // stored for the same camera and start.
            Assert.Equal(new[] { 3, 0 }, gateway.GetIncompleteRecordingInfoCount(cameras, start, null));
        }
    }
}
