/*
 * Converts subjects and subject images between the recognition-server wrapper types and the
 * web-service contract types, with subjects going in both directions. On the server side the
 * comment, group id and default image travel as named string attributes, so ToTrsSubjectData
 * writes them as key-value pairs. ToSubjectData reads them back through TrsSubjectExtensions and
 * the VmsSubjectId and SubjectGroupId helpers.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.FaceRecognition;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FaceRecognitionService
{
  internal static class Extensions
  {
    internal static SubjectData ToSubjectData(this TrsSubject trsSubject)
    {
      return new SubjectData
      {
        Id = trsSubject.VmsSubjectId(),
        Name = trsSubject.Name,
        Comment = TrsSubjectExtensions.GetComment(trsSubject),
        GroupId = trsSubject.SubjectGroupId(),
        DefaultImageId = TrsSubjectExtensions.GetDefaultImage(trsSubject)
      };
    }

    internal static TrsSubjectData ToTrsSubjectData(this SubjectData subject)
    {
      // A null Comment or DefaultImageId is stored as an empty string, so all three attribute keys
      // are always present. GroupId is written through its ToString form.
      List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>
      {
        new KeyValuePair<string, string>(SubjectAttributes.Comment, subject.Comment ?? string.Empty),
        new KeyValuePair<string, string>(SubjectAttributes.GroupId, subject.GroupId.ToString()),
        new KeyValuePair<string, string>(
          SubjectAttributes.DefaultImageId,
          subject.DefaultImageId ?? string.Empty)
      };
      return new TrsSubjectData(subject.Name, attributes);
    }

    /// <summary>
    /// The image bytes come from GetImageData on the wrapper image, and the id is carried over
    /// unchanged.
    /// </summary>
    internal static SubjectImage ToSubjectImage(this TrsSubjectImage trsSubjectImage)
    {
      return new SubjectImage
      {
        Id = trsSubjectImage.Id,
        Image = trsSubjectImage.GetImageData()
      };
    }
  }
}
