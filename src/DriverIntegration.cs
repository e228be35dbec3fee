using System;
using System.Runtime.InteropServices;

namespace IRSTConfig
{
    internal enum StatusCodes : uint
    {
        ERROR_SUCCESS = 0
    }

    /// <summary>
    /// The driver's IOCTL codes, and DeviceIOControl calls that carry one structure each way.
    /// </summary>
    internal static class DriverIntegration
    {
        // CTL_CODE(FILE_DEVICE_UNKNOWN, function, METHOD_BUFFERED, FILE_ANY_ACCESS)
        private const uint FILE_DEVICE_UNKNOWN = 0x22;
        private const uint METHOD_BUFFERED = 0;
        private const uint FILE_ANY_ACCESS = 0;

        internal const uint IoctlFFSGetConfig = (FILE_DEVICE_UNKNOWN << 16) | (FILE_ANY_ACCESS << 14) | (0x801 << 2) | METHOD_BUFFERED;
        internal const uint IoctlFFSSetConfig = (FILE_DEVICE_UNKNOWN << 16) | (FILE_ANY_ACCESS << 14) | (0x802 << 2) | METHOD_BUFFERED;
        internal const uint IoctlFTVGetConfig = (FILE_DEVICE_UNKNOWN << 16) | (FILE_ANY_ACCESS << 14) | (0x803 << 2) | METHOD_BUFFERED;
        internal const uint IoctlFTVSetConfig = (FILE_DEVICE_UNKNOWN << 16) | (FILE_ANY_ACCESS << 14) | (0x804 << 2) | METHOD_BUFFERED;

        /// <summary>
        /// Reads one structure from the driver; it is left zeroed when the call fails.
        /// </summary>
        internal static long DeviceIOControl<T>(this IDriverWrapper driverWrapper, uint functionId, out T outData) where T : struct
        {
            byte[] outBuffer = new byte[Marshal.SizeOf(typeof(T))];
            uint bytesReturned = 0;
            long retVal = driverWrapper.DeviceIOControl(functionId, null, 0, ref outBuffer, (uint)outBuffer.Length, ref bytesReturned, IntPtr.Zero);

            GCHandle pinned = GCHandle.Alloc(outBuffer, GCHandleType.Pinned);
            try
            {
                outData = (T)Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                pinned.Free();
            }
            return retVal;
        }

        /// <summary>
        /// Sends one structure to the driver.
        /// </summary>
        internal static long DeviceIOControl<T>(this IDriverWrapper driverWrapper, uint functionId, T inData) where T : struct
        {
            byte[] inBuffer = new byte[Marshal.SizeOf(typeof(T))];
            GCHandle pinned = GCHandle.Alloc(inBuffer, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(inData, pinned.AddrOfPinnedObject(), false);
            }
            finally
            {
                pinned.Free();
            }

            byte[] outBuffer = null;
            uint bytesReturned = 0;
            return driverWrapper.DeviceIOControl(functionId, inBuffer, (uint)inBuffer.Length, ref outBuffer, 0, ref bytesReturned, IntPtr.Zero);
        }
    }
}
