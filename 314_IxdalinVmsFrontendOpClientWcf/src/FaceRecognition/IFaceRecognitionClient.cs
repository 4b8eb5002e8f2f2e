using System;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.FaceRecognition
{
    /// <summary>
    /// The client of a server's face recognition service: a face recognition alarm's match, the matched subject with its
    /// images, and the alarm's snapshots. No part implements it: P1's contract (270) offers no snapshot images.
    /// </summary>
    public interface IFaceRecognitionClient
    {
        /// <summary>The alarm's match; null for an alarm with no face recognition data.</summary>
        FaceRecognitionAlarmData GetAlarmData(InstanceId alarmId);

        Task<SubjectData> GetSubjectDataAsync(Guid subjectId);

        Task<byte[]> GetSubjectImageAsync(Guid subjectId, string imageId);

        Task<byte[][]> GetSubjectImagesAsync(Guid subjectId);

        Task<byte[][]> GetSnapshotImagesAsync(InstanceId alarmId);
    }

    /// <summary>The subject a face recognition alarm matched and how sure the match is (0..1).</summary>
    public class FaceRecognitionAlarmData
    {
        public FaceRecognitionAlarmData(Guid subjectId, double confidence)
        {
            SubjectId = subjectId;
            Confidence = confidence;
        }

        public Guid SubjectId { get; }

        public double Confidence { get; }
    }
}
