/*
 * Describes a search result as a grid of RowCount rows by ColCount columns. Each row has an
 * ITimelineRowInfo holding its track ID and event type, and GetCell returns a bool for one cell.
 * StartTime and EndTime return ITime64 objects, and SearchType and Granularity are read-only.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("BD22B039-F99F-49DA-922E-EF54160ADE3C"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITimeline
    {
        [DispId(1)]
        SearchTypeEnum SearchType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        get; }
        [DispId(2)]
        int Granularity { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        get; }
        [DispId(3)]
        int RowCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        get; }
        [DispId(4)]
        int ColCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        get; }
        /// <summary>
        /// IndexerName renames the indexer to TimelineInfo for other .NET languages and for
        /// reflection; C# callers still write timeline[row] and get that row's ITimelineRowInfo.
        /// </summary>
        [IndexerName("TimelineInfo"), DispId(5)]
        ITimelineRowInfo this[[In] int Row] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
        /// <summary>
        /// The buffer address is passed as an int value together with BufferSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void GetRawData([In] int RawDataPointer, [In] int BufferSize);
        /// <summary>
        /// Row and Col are plain ints with no managed bounds check, so out-of-range values reach
        /// the native call unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        bool GetCell([In] int Row, [In] int Col);
        [DispId(8)]
        ITime64 StartTime { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
        [DispId(9)]
        ITime64 EndTime { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
    }
}
