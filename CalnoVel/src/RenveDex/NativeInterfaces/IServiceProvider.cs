/*
 * Declares COM's IServiceProvider for managed code, which queries a service by GUID and returns a
 * raw interface pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace RenveDex.NativeInterfaces
{
    [ComVisible(false), ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    public interface IServiceProvider
    {
        /// <summary>
        /// Because of PreserveSig, the HRESULT comes back as the return value instead of being
        /// thrown, so callers must check it before using ppvObject.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int QueryService(
            ref Guid guidService,
            ref Guid riid,
            out IntPtr ppvObject);
    }
}
