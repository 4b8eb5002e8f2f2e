/*
 * COM dispatch event interface that returns a response to a command. The command is identified by
 * a BSTR string and a numeric ID, and the response data arrives as a CCclCommand.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [Guid("CFC8B958-BA2C-42A4-B5B4-7350F71A981E"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ICclEvents { 
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void CCLResponse([In, MarshalAs(UnmanagedType.BStr)] string bsCommand, [In] int nCommandID, [In, MarshalAs(UnmanagedType.Interface)] CCclCommand pResponseData);
    }
}
