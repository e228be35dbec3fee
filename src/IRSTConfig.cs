/*
 * Declares a WCF service contract that mirrors the native DeviceIOControl call without a handle
 * argument, plus a public struct of plain settings fields with no behaviour.
 */
using System;
using System.ServiceModel;

namespace IRSTConfig
{
    #region service model contracts
    [ServiceContract]
    public interface IDriverWrapper
    {
        [OperationContract]
        Int64 DeviceIOControl(UInt32 functionId,
            byte[] inputBuffer, UInt32 inputBufferSize,
            ref byte[] outBuffer, UInt32 outBufferSize,
            ref UInt32 bytesReturned, IntPtr overlapped);

        /// <summary>
        /// Marking the getter with OperationContract exposes the IsValid read as its own service
        /// operation.
        /// </summary>
        bool IsValid { [OperationContract] get; }
    }
    #endregion

    public struct IRSTConfig
    {
        public bool entryOnRtcWakeEnable;
        public bool entryOnCritBattWakeEnable;
        public int timerValue;
        public bool isValid;
        public bool RestoreSettingOnExit;
    }
}
