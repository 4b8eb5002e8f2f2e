using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services
{
    /// <summary>The subjects (people) the face recognition system (TRS) knows, and their images.</summary>
    public interface ITrsSubjectManagementService
    {
        Task<IList<TrsSubject>> GetSubjectsAsync();

        /// <summary>Null when the TRS has no subject with this id.</summary>
        Task<TrsSubject> GetSubjectAsync(Guid subjectId);

        Task<TrsSubject> AddSubjectAsync(TrsSubjectData subjectData);

        Task<IList<TrsSubjectImage>> GetSubjectImagesAsync(Guid subjectId);
    }

    /// <summary>Keys of the attributes a subject carries on the TRS for the VMS.</summary>
    public static class SubjectAttributes
    {
        public const string VmsSubjectId = "VmsSubjectId";
        public const string Comment = "Comment";
        public const string GroupId = "GroupId";
        public const string DefaultImageId = "DefaultImageId";
    }

    /// <summary>What a subject is created from: its name and its attributes.</summary>
    public class TrsSubjectData
    {
        public TrsSubjectData(string name, IList<KeyValuePair<string, string>> attributes)
        {
            Name = name;
            Attributes = attributes ?? new List<KeyValuePair<string, string>>();
        }

        public string Name { get; }

        public IList<KeyValuePair<string, string>> Attributes { get; }
    }

    /// <summary>A subject as the TRS keeps it: the TRS's id, the name and the attributes.</summary>
    public class TrsSubject : TrsSubjectData
    {
        public TrsSubject(Guid id, string name, IList<KeyValuePair<string, string>> attributes)
            : base(name, attributes)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    public class TrsSubjectImage
    {
        private readonly byte[] imageData;

        public TrsSubjectImage(string id, byte[] imageData)
        {
            Id = id;
            this.imageData = imageData;
        }

        public string Id { get; }

        public byte[] GetImageData()
        {
            return imageData;
        }
    }

    /// <summary>Reads the VMS attributes of a subject.</summary>
    public static class TrsSubjectExtensions
    {
        /// <summary>The VMS side id (cross id) of the subject; without one, the TRS's id.</summary>
        public static Guid VmsSubjectId(this TrsSubject subject)
        {
            return Guid.TryParse(GetAttribute(subject, SubjectAttributes.VmsSubjectId), out var id) ? id : subject.Id;
        }

        /// <summary>Guid.Empty when the subject is in no group.</summary>
        public static Guid SubjectGroupId(this TrsSubject subject)
        {
            return Guid.TryParse(GetAttribute(subject, SubjectAttributes.GroupId), out var id) ? id : Guid.Empty;
        }

        public static string GetComment(TrsSubject subject)
        {
            return GetAttribute(subject, SubjectAttributes.Comment);
        }

        public static string GetDefaultImage(TrsSubject subject)
        {
            return GetAttribute(subject, SubjectAttributes.DefaultImageId);
        }

        private static string GetAttribute(TrsSubject subject, string key)
        {
            return subject.Attributes.Where(a => a.Key == key).Select(a => a.Value).FirstOrDefault();
        }
    }

    /// <summary>Where a face was seen in the picture, and when.</summary>
    public class ReferenceData
    {
        public Rectangle Rectangle { get; set; }

        public DateTime TimeStampUtc { get; set; }
    }
}
