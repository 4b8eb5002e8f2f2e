namespace Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// The central server's face recognition service: the subjects (people) kept on the face recognition system
    /// (TRS), their images, and the recognition behind a face recognition alarm.
    /// </summary>
    [ServiceContract]
    public interface IFaceRecognitionService
    {
        [OperationContract]
        SubjectData[] GetSubjects();

        /// <summary>Stores a new subject; answers its id.</summary>
        [OperationContract]
        Guid AddSubject(SubjectData subject);

        /// <summary>Null when there is no such subject.</summary>
        [OperationContract]
        SubjectData GetSubjectData(Guid subjectId);

        [OperationContract]
        SubjectImage[] GetSubjectImages(Guid subjectId);

        /// <summary>The recognition that raised the alarm; null when the alarm is unknown or no face recognition alarm.</summary>
        [OperationContract]
        FaceRecognitionData GetFaceRecognitionData(Guid alarmId);
    }
}
