/*
 * Declares the COM dual interface for a search session. It has calls to add or clear event-type
 * filters and track-ID filters, and calls to Start with an int timeout or to Stop. Every member is
 * marked InternalCall with MethodCodeType.Runtime, so the runtime forwards each call to the native
 * object and there is no managed body.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// As a ComImport dual interface, its declaration order must match the native vtable;
    /// reordering members would send early-bound calls to the wrong slot.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("7EA4139D-5EFE-4BD2-9EF7-211F199DA18C")]
    public interface ISearchSession
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void AddEventFilter([In] EventTypeEnum EventType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void AddIdentifierFilter([In] int TrackID);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearEventFilter();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearIdentifierFilter();
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Start([In] int Timeout);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Stop();
    }
}
