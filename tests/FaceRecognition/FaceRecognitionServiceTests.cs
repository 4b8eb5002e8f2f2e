using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using Ixdalin.Tests.WcfServices;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.FaceRecognitionService;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Events;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition;
using TrsServer;
using Xunit;

namespace Ixdalin.Tests.FaceRecognition
{
    public class FaceRecognitionRun : MarshalByRefObject
    {
        /// <summary>
        /// Hosts the face recognition service as P1 does (the TRS subsystem as subject management, initial
        /// configuration and setup controller; the endpoint from 213's app.config) against the TRS stand-in, adds a
        /// subject and lists the subjects over net.tcp, and reads the recognition behind a face recognition alarm.
        /// </summary>
        public string[] Run()
        {
            using (var trs = new TrsStandInServer(0))
            using (var subsystem = new TrsSubsystem("ws://127.0.0.1:" + trs.Port))
            {
                var alarms = new AlarmSource();
                var classification = new Classification { SubjectId = Guid.NewGuid(), SubjectName = "Alice", Confidence = 0.9 };
                var recognition = new FaceRecognitionEvent(Guid.NewGuid(), new[] { classification }, Guid.NewGuid(), Guid.NewGuid(),
                    DateTime.UtcNow, DateTime.UtcNow, new[] { new Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services.ReferenceData { Rectangle = new Rectangle(1, 2, 30, 40) } }, new[] { new Uri("http://127.0.0.1/1.jpg") });
                // The event's properties get the TRS device id added, so the stored alarm carries
                // the triggering TRS id that is checked later as TriggeringTrsId.
                var properties = FaceRecognitionEventConverter.EventToProperties(recognition);
                Guid trsId = Guid.NewGuid();
                var device = FaceRecognitionEventConverter.TrsDeviceIdToProperty(trsId);
                properties.Add(device.Key, device.Value);
                // This id is later passed to GetFaceRecognitionData to find the recognition behind
                // the alarm.
                Guid alarmId = alarms.Add(properties);

                // The host type is loaded by name with throwOnError true, so a missing type fails
                // the test at once; it is driven only through IStartAware.
                var host = (IStartAware)Activator.CreateInstance(typeof(FaceRecognitionEventConverter).Assembly.GetType(
                    "Ixdalin.Vms.Backend.CentralServer.WcfServices.FaceRecognitionService.FaceRecognitionServiceHost", true),
                    new NoEvents(), alarms, subsystem, subsystem, new NoSessions(), subsystem);
                host.InitializeModule();
                // Initialize and Start must both run before the endpoint is open. The finally
                // block below mirrors them with StopModule and then ShutdownModule.
                host.StartModule(StartContext.Startup);
                try
                {
                    // The address is fixed, so it must match the endpoint the host opens; security
                    // is off on both sides.
                    var factory = new ChannelFactory<IFaceRecognitionService>(new NetTcpBinding(SecurityMode.None),
                        new EndpointAddress("net.tcp://127.0.0.1:5440/FaceRecognitionService"));
                    try
                    {
                        IFaceRecognitionService client = factory.CreateChannel();
                        Guid id = client.AddSubject(new SubjectData { Name = "Bob", Comment = "visitor" });
                        SubjectData listed = client.GetSubjects().Single();
                        FaceRecognitionData data = client.GetFaceRecognitionData(alarmId);
                        // Each value is returned as a string. The height 40 comes from
                        // Rectangle(1, 2, 30, 40), and "Alice" is the classification stored in the
                        // alarm.
                        return new[]
                        {
                            (id == listed.Id).ToString(), listed.Name, listed.Comment,
                            data.Classification.SubjectName, data.References[0].BoundingRect.Height.ToString(), (data.TriggeringTrsId == trsId).ToString()
                        };
                    }
                    finally
                    {
                        // Abort closes the factory without a graceful handshake, even if a call
                        // above threw.
                        factory.Abort();
                    }
                }
                finally
                {
                    host.StopModule(StartContext.Destruct);
                    host.ShutdownModule();
                }
            }
        }
    }

    public class FaceRecognitionServiceTests
    {
        [Fact]
        public void AddsAndListsSubjectsOnTheTrsAndServesTheRecognitionBehindAnAlarm()
        {
            string[] result = P1Domain.Create<FaceRecognitionRun>().Run();

            Assert.Equal(new[] { "True", "Bob", "visitor", "Alice", "40", "True" }, result);
        }

        [Fact]
        public void EventPropertiesCarryTheVmsIdsOfTheSubjectsAndTheFirstAsPrimary()
        {
            var subjects = new Subjects();
            var vmsId = Guid.NewGuid();
            // The subject carries its VMS id as an attribute, so conversion reports vmsId in place
            // of its TRS id. unknownId matches no subject and stays as it is.
            var known = new TrsSubject(Guid.NewGuid(), "Alice", new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(SubjectAttributes.VmsSubjectId, vmsId.ToString()) });
            subjects.All.Add(known);
            var unknownId = Guid.NewGuid();
            var recognition = new FaceRecognitionEvent(Guid.NewGuid(),
                new[] { new Classification { SubjectId = known.Id, SubjectName = "Alice" }, new Classification { SubjectId = unknownId } },
                Guid.NewGuid(), Guid.NewGuid(), DateTime.UtcNow, DateTime.UtcNow, null, null);

            var properties = FaceRecognitionEventConverter.EventToProperties(recognition, subjects);
            FaceRecognitionEvent back = FaceRecognitionEventConverter.PropertiesToEvent(properties);

            Assert.Equal(new[] { vmsId, unknownId }, back.Classifications.Select(c => c.SubjectId));
            // The primary subject is the first classification, after its id has been mapped to the
            // VMS id.
            Assert.Equal(vmsId, properties["FaceRecognitionPrimarySubjectId"]);
            Assert.Equal(recognition.CameraId, back.CameraId);
            // The additional data exposes that same primary id under "SubjectId".
            Assert.Equal(vmsId, FaceRecognitionEventConverter.GetAdditionalDataFromProperties(properties)["SubjectId"]);
        }

        [Fact]
        public void WithoutClassificationsThePrimarySubjectIsEmptyAndThereIsNoAdditionalData()
        {
            // With null classifications, the primary subject is Guid.Empty and there is no
            // additional data. An empty property dictionary gives Guid.Empty as the TRS device id.
            var recognition = new FaceRecognitionEvent(Guid.NewGuid(), null, Guid.NewGuid(), Guid.NewGuid(), DateTime.UtcNow, DateTime.UtcNow, null, null);

            var properties = FaceRecognitionEventConverter.EventToProperties(recognition);

            Assert.Equal(Guid.Empty, properties["FaceRecognitionPrimarySubjectId"]);
            Assert.Null(FaceRecognitionEventConverter.GetAdditionalDataFromProperties(properties));
            Assert.Equal(Guid.Empty, FaceRecognitionEventConverter.PropertiesToTrsDeviceId(new Dictionary<string, object>()));
        }
    }
}
