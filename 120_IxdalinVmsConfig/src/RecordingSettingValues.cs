using System;
using Infragistics.Win.UltraWinDataSource;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>The data a grid view shows in its drop-down lists (a setting model gives it to its view).</summary>
    internal interface IListData
    {
    }

    /// <summary>A cell of a grid view's data row and its (new) value.</summary>
    internal class GridCellEventArgs : EventArgs
    {
        public GridCellEventArgs(string key, object value, UltraDataRow row)
        {
            Key = key;
            Value = value;
            Row = row;
        }

        public string Key { get; private set; }

        public object Value { get; private set; }

        public UltraDataRow Row { get; private set; }
    }

    /// <summary>A recording stream as the scheduled settings' stream lists show it (equal by stream).</summary>
    internal class StreamValue
    {
        public StreamValue(RecordingStreamEnum stream)
        {
            Stream = stream;
        }

        public RecordingStreamEnum Stream { get; private set; }

        public override bool Equals(object obj) => obj is StreamValue other && other.Stream == Stream;

        public override int GetHashCode() => Stream.GetHashCode();

        public override string ToString() => Stream == RecordingStreamEnum.NoRecording ? Resource.NoRecording : Stream.ToString();
    }

    /// <summary>A recording mode as the scheduled settings' mode list shows it (equal by mode).</summary>
    internal class RecordingModeValue
    {
        public RecordingModeValue(RecordingModeEnum mode)
        {
            Mode = mode;
        }

        public RecordingModeEnum Mode { get; private set; }

        public override bool Equals(object obj) => obj is RecordingModeValue other && other.Mode == Mode;

        public override int GetHashCode() => Mode.GetHashCode();

        public override string ToString() => Mode.ToString();
    }
}
