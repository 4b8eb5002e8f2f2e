using System;
using Ixdalin.Utilities;
using Ixdalin.Frontend.Shared.FaceRecognition.SubjectManagement;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.SubjectManagement
{
    /// <summary>The face recognition subject groups of the servers; null for a group that is not known.</summary>
    public interface ISubjectInfoProvider
    {
        SubjectGroupModel GetSubjectGroup(InstanceId groupId);

        SubjectGroupModel GetDefaultSubjectGroup(Guid serverId);
    }
}
