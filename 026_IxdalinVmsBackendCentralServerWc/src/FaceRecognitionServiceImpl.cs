using System;
using System.Linq;
using System.ServiceModel;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition;
using log4net;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FaceRecognitionService
{
    /// <summary>
    /// The face recognition service: subjects and their images come from the TRS through the host's subject
    /// management service, a face recognition alarm's data from the alarm provider and the triggering event's
    /// properties (FaceRecognitionEventConverter). One instance per WCF session.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        AddressFilterMode = AddressFilterMode.Any)]
    public class FaceRecognitionServiceImpl : ServiceBaseImpl, IFaceRecognitionService
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FaceRecognitionServiceImpl));

        /// <summary>
        /// The caller's session comes from its authentication data; on an endpoint without user name security there
        /// is none, and no session channel is registered.
        /// </summary>
        public FaceRecognitionServiceImpl() : this(WcfAuthenticationData.Current?.SessionId)
        {
        }

        public FaceRecognitionServiceImpl(string sessionId)
            : base(FaceRecognitionServiceHost.SessionChannelRegistry, sessionId, true)
        {
        }

        public SubjectData[] GetSubjects()
        {
            return FaceRecognitionServiceHost.SubjectManagementService.GetSubjectsAsync().Result
                .Select(s => s.ToSubjectData())
                .ToArray();
        }

        public Guid AddSubject(SubjectData subject)
        {
            if (subject == null)
            {
                throw new ArgumentNullException(nameof(subject));
            }

            var trsSubject = FaceRecognitionServiceHost.SubjectManagementService.AddSubjectAsync(subject.ToTrsSubjectData()).Result;
            Logger.InfoFormat("Subject '{0}' added", subject.Name);
            return trsSubject.ToSubjectData().Id;
        }

        public SubjectData GetSubjectData(Guid subjectId)
        {
            return FaceRecognitionServiceHost.SubjectManagementService.GetSubjectAsync(subjectId).Result?.ToSubjectData();
        }

        public SubjectImage[] GetSubjectImages(Guid subjectId)
        {
            return FaceRecognitionServiceHost.SubjectManagementService.GetSubjectImagesAsync(subjectId).Result?
                .Select(i => i.ToSubjectImage())
                .ToArray();
        }

        public FaceRecognitionData GetFaceRecognitionData(Guid alarmId)
        {
            var properties = (FaceRecognitionServiceHost.AlarmProvider[alarmId]?.TriggeringEvent as IMetaDataEvent)?.EventCallArguments;
            if (properties == null)
            {
                return null;
            }

            return FaceRecognitionEventConverter.PropertiesToEvent(properties)
                .Convert(FaceRecognitionEventConverter.PropertiesToTrsDeviceId(properties));
        }
    }
}
