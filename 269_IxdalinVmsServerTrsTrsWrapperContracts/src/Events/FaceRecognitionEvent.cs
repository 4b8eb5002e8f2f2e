using System;
using System.Collections.Generic;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Events
{
    /// <summary>Who a recognised face is, with what confidence.</summary>
    public class Classification
    {
        public double Confidence { get; set; }

        public Guid SubjectId { get; set; }

        public string SubjectName { get; set; }
    }

    /// <summary>A face recognition the TRS reports: the camera and video source, the time span, the
    /// classifications (best first), where the face was seen and the snapshot images.</summary>
    public class FaceRecognitionEvent
    {
        public FaceRecognitionEvent(Guid id, IList<Classification> classifications, Guid cameraId, Guid videoSourceObjectId,
            DateTime startTimeUtc, DateTime endTimeUtc, IList<ReferenceData> referencedData, IList<Uri> imageUrls)
        {
            Id = id;
            Classifications = classifications;
            CameraId = cameraId;
            VideoSourceObjectId = videoSourceObjectId;
            StartTimeUtc = startTimeUtc;
            EndTimeUtc = endTimeUtc;
            ReferencedData = referencedData;
            ImageUrls = imageUrls;
        }

        public Guid Id { get; }

        public IList<Classification> Classifications { get; }

        public Guid CameraId { get; }

        public Guid VideoSourceObjectId { get; }

        public DateTime StartTimeUtc { get; }

        public DateTime EndTimeUtc { get; }

        public IList<ReferenceData> ReferencedData { get; }

        public IList<Uri> ImageUrls { get; }
    }
}
