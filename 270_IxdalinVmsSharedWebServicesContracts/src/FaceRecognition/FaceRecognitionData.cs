/*
 * Data contracts for face recognition results. Each FaceRecognitionData holds a single
 * ClassificationData and an array of ReferenceData, and each ReferenceData places a FaceRect at
 * one time stamp.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>One recognition: when, where, who (the first classification) and the face rectangles found.</summary>
    [DataContract]
    public class FaceRecognitionData
    {
        [DataMember] public DateTime StartTimeUtc { get; set; }
        [DataMember] public DateTime EndTimeUtc { get; set; }
        [DataMember] public ClassificationData Classification { get; set; }
        [DataMember] public ReferenceData[] References { get; set; }
        /// <summary>
        /// This is a count only; the snapshot images themselves are not part of this contract.
        /// </summary>
        [DataMember] public int NumberOfSnapshotImages { get; set; }
        [DataMember] public Guid VideoSourceObjectId { get; set; }
        [DataMember] public Guid TriggeringTrsId { get; set; }
    }

    [DataContract]
    public class ClassificationData
    {
        [DataMember] public double Confidence { get; set; }
        [DataMember] public Guid SubjectId { get; set; }
        [DataMember] public string SubjectName { get; set; }
    }

    [DataContract]
    public class ReferenceData
    {
        [DataMember] public FaceRect BoundingRect { get; set; }
        [DataMember] public DateTime TimeStampUtc { get; set; }
    }

    [DataContract]
    public class FaceRect
    {
        /// <summary>
        /// Position (XPos, YPos) and size (Width, Height) of the rectangle are plain ints; the
        /// contract sets no unit or origin for them.
        /// </summary>
        [DataMember] public int XPos { get; set; }
        [DataMember] public int YPos { get; set; }
        [DataMember] public int Width { get; set; }
        [DataMember] public int Height { get; set; }
    }
}
