using System;
using System.Runtime.InteropServices;

namespace IRSTConfig
{
    /// <summary>
    /// INativeMethodsWrapper over the Win32 calls of NativeMethods.
    /// </summary>
    internal class NativeMethodsWrapper : INativeMethodsWrapper
    {
        public SafeHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile)
        {
            return NativeMethods.CreateFile(fileName, desiredAccess, shareMode, securityAttributes, creationDisposition, flagsAndAttributes, templateFile);
        }

        /// <summary>
        /// Returns ERROR_SUCCESS, or the Win32 error of the failed call.
        /// </summary>
        public long DeviceIOControl(SafeHandle handle, uint functionId,
            byte[] inputBuffer, uint inputBufferSize,
            ref byte[] outBuffer, uint outBufferSize,
            ref uint bytesReturned, IntPtr overlapped)
        {
            if (NativeMethods.DeviceIoControl(handle, functionId, inputBuffer, inputBufferSize, outBuffer, outBufferSize, out bytesReturned, overlapped))
            {
                return (long)StatusCodes.ERROR_SUCCESS;
            }
            return Marshal.GetLastWin32Error();
        }

        public bool ExitWindowsEx(int flags, int reason)
        {
            return NativeMethods.ExitWindowsEx(flags, reason);
        }
    }
}
