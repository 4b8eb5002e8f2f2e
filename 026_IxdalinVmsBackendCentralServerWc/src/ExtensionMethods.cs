/*
 * Maps a face recognition event from the recognition-server contract into the web-service
 * FaceRecognitionData shape and stamps it with the id of the device that triggered it.
 */
using System;
using System.Linq;
using Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Events;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FaceRecognitionService
{
  internal static class ExtensionMethods
  {
    internal static FaceRecognitionData Convert(this FaceRecognitionEvent faceRecognitionEvent, Guid trsDeviceId)
    {
      // Only the first classification survives, and a null or empty list gives an empty
      // ClassificationData rather than null. Null reference or image lists become an empty array
      // and a count of 0, so callers never see nulls in those fields. Three image URLs give
      // NumberOfSnapshotImages of 3.
      return new FaceRecognitionData
      {
        StartTimeUtc = faceRecognitionEvent.StartTimeUtc,
        EndTimeUtc = faceRecognitionEvent.EndTimeUtc,
        Classification = faceRecognitionEvent.Classifications?.Select(cl => new ClassificationData
        {
          Confidence = cl.Confidence,
          SubjectId = cl.SubjectId,
          SubjectName = cl.SubjectName
        }).FirstOrDefault() ?? new ClassificationData(),
        References = faceRecognitionEvent.ReferencedData?.Select(rd => new ReferenceData
        {
          BoundingRect = new FaceRect
          {
            XPos = rd.Rectangle.Left,
            YPos = rd.Rectangle.Top,
            Width = rd.Rectangle.Width,
            Height = rd.Rectangle.Height
          },
          TimeStampUtc = rd.TimeStampUtc
        }).ToArray() ?? new ReferenceData[0],
        NumberOfSnapshotImages = faceRecognitionEvent.ImageUrls?.Count() ?? 0,
        VideoSourceObjectId = faceRecognitionEvent.VideoSourceObjectId,
        TriggeringTrsId = trsDeviceId
      };
    }
  }
}
