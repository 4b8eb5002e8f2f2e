/*
 * Declares the COM interface for one VCA configuration. It has a read-only ViprocId, a settable
 * DisplayMode and State, and a Configuration held as IVcaConfigData. Its calls attach a plugin,
 * upload or download the configuration, set tags, read and write string options, and initialize or
 * uninitialize. Strings cross as BSTRs and the configuration object crosses as an interface
 * pointer. No member has a managed body; each call reaches the native object by vtable slot or by
 * dispatch ID.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("1413992C-F4A7-4935-B422-07B4F9CF2D6F"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IVcaConfig
    {
        [DispId(1)]
        uint ViprocId { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        get; }
        [DispId(2)]
        VcaDisplayModesEnum DisplayMode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        [param: In]
        set; }
        /// <summary>
        /// ViprocId, PluginID and Mode are unsigned 32-bit values, and Language is marshaled as a
        /// BSTR; a null string is passed as a null BSTR.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AttachPlugin([In] uint ViprocId, [In] uint PluginID, [In] uint Mode, [In, MarshalAs(UnmanagedType.BStr)] string Language);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UploadConfiguration();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void DownloadConfiguration();
        /// <summary>
        /// Setting Configuration passes an IVcaConfigData interface pointer, and the getter and
        /// setter share dispatch ID 6.
        /// </summary>
        [DispId(6)]
        IVcaConfigData Configuration { [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        [param: In, MarshalAs(UnmanagedType.Interface)]
        set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void SetConfigTags([In, MarshalAs(UnmanagedType.Interface)] IVcaConfigData pConfigTag);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        void Initialize();
        [DispId(9)]
        VcaConfigStateEnum State { [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        get; [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [param: In]
        set; }
        /// <summary>
        /// GetOption and SetOption key their values by a string name, and both the name and the
        /// value cross as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOption([In, MarshalAs(UnmanagedType.BStr)] string Option);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        void SetOption([In, MarshalAs(UnmanagedType.BStr)] string Option, [In, MarshalAs(UnmanagedType.BStr)] string Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        void Uninitialize();
    }
}
