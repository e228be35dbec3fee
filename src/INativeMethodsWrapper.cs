/*
 * Declares the native calls the program routes through an interface: CreateFile returns a
 * SafeHandle, and DeviceIOControl passes the output buffer and byte count by ref so an
 * implementation can fill both.
 */
using System;
using System.Runtime.InteropServices;

namespace IRSTConfig
{
    public interface INativeMethodsWrapper
    {
        SafeHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        long DeviceIOControl(SafeHandle handle, uint functionId,
            byte[] inputBuffer, uint inputBufferSize,
            ref byte[] outBuffer, uint outBufferSize,
            ref uint bytesReturned, IntPtr overlapped);

        bool ExitWindowsEx(int flags, int reason);
    }
}
