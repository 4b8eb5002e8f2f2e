/*
 * Gives the two read-only properties of one timeline row, its int TrackID and its EventTypeEnum,
 * as returned by ITimeline's TimelineInfo indexer.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("B29D011F-4ACD-46A0-A020-9863F029B2D4"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITimelineRowInfo
    {
        [DispId(1)]
        int TrackID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        get; }
        [DispId(2)]
        EventTypeEnum EventType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        get; }
    }
}
