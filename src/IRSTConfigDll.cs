/*
 * Declares three internal value structs: one holding three boolean flags, and two that each wrap a
 * single unsigned 64-bit value.
 */
using System;
using Microsoft.Win32;

namespace IRSTConfig
{
    #region data structures
    internal struct _FFS_DETAIL_DATA
    {
        public bool entryOnRtcWakeEnable;
        public bool entryOnCritBattWakeEnable;
        public bool isValid;
    }
    internal struct _FFS_Data
    {
        public UInt64 consolidatedFlag;
    }

    internal struct _FTV_Data
    {
        public UInt64 timerValue;
    };
    #endregion
}
