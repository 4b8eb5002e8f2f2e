using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>
    /// The kinds of recording target (the page's target images name None, PrimaryVrm, SecondaryVrm, VrmPool and
    /// StreamingGateway; its filters name the same kinds under other names, aliases here).
    /// </summary>
    public enum RecordingTargetType
    {
        None = 0,
        PrimaryVrm,
        Recorder = PrimaryVrm,
        Remote = PrimaryVrm,
        Target = PrimaryVrm,
        SecondaryVrm,
        Mirror = SecondaryVrm,
        VrmPool,
        Group = VrmPool,
        StreamingGateway,
        OperationsMonitor = StreamingGateway,
        Video
    }

    /// <summary>A recording target of a camera (a VRM, its pool, a streaming gateway), in the target tree.</summary>
    public class RecordingTargetData : IHasDisplayName
    {
        public RecordingTargetData(Guid dataObjectId, string displayName, RecordingTargetType targetType, RecordingTargetData parent)
        {
            DataObjectId = dataObjectId;
            DisplayName = displayName;
            ShortName = displayName;
            TargetType = targetType;
            Parent = parent;
            Children = new List<RecordingTargetData>();
            parent?.Children.Add(this);
        }

        public Guid DataObjectId { get; private set; }

        public string DisplayName { get; private set; }

        public string ShortName { get; set; }

        public RecordingTargetType TargetType { get; private set; }

        public RecordingTargetData Parent { get; private set; }

        public List<RecordingTargetData> Children { get; private set; }

        /// <summary>The secondary (mirror) target of this one, if any.</summary>
        public RecordingTargetData Mirror { get; set; }

        public bool TargetForVcsCamera { get; set; }

        public bool TargetForStreamingGatewayCamera { get; set; }

        public override bool Equals(object obj) => obj is RecordingTargetData other && other.DataObjectId == DataObjectId;

        public override int GetHashCode() => DataObjectId.GetHashCode();

        public override string ToString() => DisplayName;
    }
}
