using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core
{
    /// <summary>The static properties of an analog monitor group (monitor wall).</summary>
    [Serializable]
    public class AmgProperties
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
    }

    /// <summary>The state of an analog monitor group that clients are sent: one node per monitor of the matrix.</summary>
    [Serializable]
    public class AmgStatusContainer
    {
        public AmgStatusContainer(AmgProperties properties)
        {
            Properties = properties;
            Nodes = new AmgStatusNode[properties.RowCount, properties.ColumnCount];
            for (int row = 0; row < properties.RowCount; row++)
            {
                for (int col = 0; col < properties.ColumnCount; col++)
                {
                    Nodes[row, col] = new AmgStatusNode();
                }
            }
        }

        public AmgProperties Properties { get; }
        public AmgStatusNode[,] Nodes { get; }
        public int NumberOfStackedAlarms { get; set; }
        public int DisplayedStackedAlarm { get; set; }

        /// <summary>A copy taken under the container's lock, so it can be handed on while the original changes.</summary>
        public static AmgStatusContainer Clone(AmgStatusContainer source)
        {
            lock (source)
            {
                var clone = new AmgStatusContainer(source.Properties)
                {
                    NumberOfStackedAlarms = source.NumberOfStackedAlarms,
                    DisplayedStackedAlarm = source.DisplayedStackedAlarm
                };
                for (int row = 0; row < source.Properties.RowCount; row++)
                {
                    for (int col = 0; col < source.Properties.ColumnCount; col++)
                    {
                        clone.Nodes[row, col] = (AmgStatusNode)source.Nodes[row, col].MemberwiseCloneNode();
                    }
                }
                return clone;
            }
        }
    }

    /// <summary>The state of one monitor of a group.</summary>
    [Serializable]
    public class AmgStatusNode
    {
        public enum AmgMonitorState
        {
            Normal,
            Alarm,
            Blank,
            White,
            Unauthorized
        }

        public AmgMonitorState MonitorState { get; set; }
        public string MonitorName { get; set; }
        public int CurrentLayout { get; set; }
        public bool AudioVolumeSettingSupported { get; set; }
        public uint AudioVolume { get; set; }
        public AmgStatusPane[] Panes { get; set; } = new AmgStatusPane[0];

        internal object MemberwiseCloneNode() => MemberwiseClone();
    }

    /// <summary>The state of one pane of a monitor.</summary>
    [Serializable]
    public class AmgStatusPane
    {
        public int LocalNumber { get; set; }
        public IpDevice CurrentCamera { get; set; }
        public Guid CurrentCameraServerId { get; set; }
        public bool IsSequence { get; set; }
        public bool IsAudioEnabled { get; set; }
        public string SnapshotImageUrl { get; set; }
    }

    /// <summary>A camera as the clients are told it is shown: its name, number, address, input and the user role to reach it.</summary>
    [Serializable]
    public class IpDevice
    {
        public IpDevice(string displayName, int logicalNumber, string networkAddress, int videoInput, string userName, string password)
        {
            DisplayName = displayName;
            LogicalNumber = logicalNumber;
            NetworkAddress = networkAddress;
            VideoInput = videoInput;
            UserName = userName;
            Password = password;
        }

        public string DisplayName { get; }
        public int LogicalNumber { get; }
        public string NetworkAddress { get; }
        public int VideoInput { get; }
        public string UserName { get; }
        public string Password { get; }
    }

    /// <summary>A monitor pane addressed by group, row, column and pane, as handed to remote callers.</summary>
    [Serializable]
    public class AmgRemotingMonitorPosition : IAmgMonitorPosition
    {
        public AmgRemotingMonitorPosition(Guid amgId, int row, int col, int panePosition)
        {
            AmgId = amgId;
            Row = row;
            Col = col;
            PanePosition = panePosition;
        }

        public Guid AmgId { get; }
        public int Row { get; }
        public int Col { get; }
        public int PanePosition { get; }
        public IEnumerable<IAmgMonitorPosition> PositionList => new IAmgMonitorPosition[0];
    }

    /// <summary>A decoder layout: its code, the panes it shows and its name.</summary>
    [Serializable]
    public class AmgDisplayLayout
    {
        public AmgDisplayLayout(int layoutId, int panesCount, string name)
        {
            LayoutID = layoutId;
            PanesCount = panesCount;
            Name = name;
        }

        public int LayoutID { get; }
        public int PanesCount { get; }
        public string Name { get; }
    }

    /// <summary>Commands to a sequence shown on a group monitor.</summary>
    public enum AmgSequenceCommand
    {
        Start,
        Pause,
        Continue,
        Next,
        Previous,
        Stop,
        StepForward,
        StepBackward,
        PlayForward,
        PlayBackward,
        Terminate
    }

    /// <summary>What a user can do with an item on a monitor group.</summary>
    public enum AmgUserAction
    {
        None,
        DirectShow,
        CreateSequenceViaMap,
        CreateAutomatedSequenceViaPane
    }

    /// <summary>The result of starting a sequence on a monitor group.</summary>
    [Serializable]
    public class AmgSequenceActionResult
    {
        public AmgSequenceActionResult(Guid sequenceId, bool isAutomatedSequence, bool exceedsSpace = false, bool overlaps = false, bool permissionsError = false)
        {
            SequenceId = sequenceId;
            IsAutomatedSequence = isAutomatedSequence;
            ExceedsSpace = exceedsSpace;
            Overlaps = overlaps;
            PermissionsError = permissionsError;
        }

        public Guid SequenceId { get; }
        public bool IsAutomatedSequence { get; }
        public bool ExceedsSpace { get; }
        public bool Overlaps { get; }
        public bool PermissionsError { get; }
    }
}
