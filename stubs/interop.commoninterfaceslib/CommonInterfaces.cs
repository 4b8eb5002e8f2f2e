// Stand-in for interop.commoninterfaceslib, the COM interop assembly of the DiBos servers' shared interfaces.
// Only the members the callers use; the GUIDs are the stand-in's own. The objects hold the state they are given.
using System.Runtime.InteropServices;

namespace interop.commoninterfaceslib
{
    public enum enumInputStatus
    {
        INPUTSTATUS_INACTIVE = 0,
        INPUTSTATUS_ACTIVE = 1,
        INPUTSTATUS_OUTOFORDER = 2,
    }

    public enum enumDriveState
    {
        DRIVESTATE_OK = 0,
        DRIVESTATE_ERROR = 1,
    }

    [Guid("3560ABB5-E6E6-44B9-BBF6-8A36B9DEF12D")]
    public interface IVideoInfo
    {
        int ID { get; }
        string Name { get; }
    }

    [Guid("5978EA32-9E1B-4993-8917-D08A35B8CB59")]
    public interface IInputInfo
    {
        int ID { get; }
        string Name { get; }
        enumInputStatus Status { get; }
    }

    /// <summary>An input whose status change carries a data record (virtual input, ATM, POS data).</summary>
    [Guid("18346E2D-A116-4338-9DDB-BF0EA9C8A294")]
    public interface IInputInfo2 : IInputInfo
    {
        object Data { get; }
    }

    [Guid("835403F7-EF23-4C48-AB8D-A26E9D880639")]
    public interface IDriveInfo
    {
        string Drive { get; }
        enumDriveState State { get; }
    }

    /// <summary>Stand-in input info: holds what it is given.</summary>
    public class InputInfoClass : IInputInfo2
    {
        public InputInfoClass(int id, string name, enumInputStatus status, object data = null)
        {
            ID = id;
            Name = name;
            Status = status;
            Data = data;
        }

        public int ID { get; }
        public string Name { get; }
        public enumInputStatus Status { get; set; }
        public object Data { get; set; }
    }

    /// <summary>Stand-in drive info: holds what it is given.</summary>
    public class DriveInfoClass : IDriveInfo
    {
        public DriveInfoClass(string drive, enumDriveState state)
        {
            Drive = drive;
            State = state;
        }

        public string Drive { get; }
        public enumDriveState State { get; set; }
    }
}
