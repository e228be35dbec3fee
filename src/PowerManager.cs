/*
 * Reads the password-protection setting of the active Windows power scheme for AC and DC power
 * through native power APIs, leaving null for a side that could not be read. The class itself is a
 * lazily created singleton with a dispose pattern, while GetOSPasswordProtection is static and
 * needs no instance.
 */
using System;
using System.Runtime.InteropServices;

namespace IRSTConfig
{
    class PowerManager : IDisposable
    {
        #region Member Variables
        /// <summary>
        /// Passed as the subgroup, together with GUID_PASSWORD_PROTECTION, to address the setting
        /// within the active scheme.
        /// </summary>
        private static Guid GUID_NO_SUBGROUP = new Guid(0xFEA3413E, 0x7E05, 0x4911, 0x9A, 0x71, 0x70, 0x03, 0x31, 0xF1, 0xC2, 0x94);
        internal static Guid GUID_PASSWORD_PROTECTION = new Guid(0x0E796BDB, 0x100D, 0x47D6, 0xA2, 0xD5, 0xF7, 0xD2, 0xDA, 0xA5, 0x1F, 0x51);

        /// <summary>
        /// Sentinel that GetOSPasswordProtection sets before each read.
        /// </summary>
        internal const int DEFAULT_VALUE = 99999999;

        private const Int32 DEVICE_NOTIFY_WINDOW_HANDLE = 0x00;

        private static PowerManager _powerManager;
        private bool _disposed;
        #endregion

        #region Constructor and Destructor
        private PowerManager()
        {
        }

        /// <summary>
        /// Created on first read and reused after that.
        /// </summary>
        internal static PowerManager Instance
        {
            get
            {
                if (_powerManager == null)
                {
                    _powerManager = new PowerManager();
                }
                return _powerManager;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Both outputs start as null. They stay null when the active scheme cannot be read, when a
        /// read leaves the sentinel unchanged, or when an exception is logged. Example: a read
        /// value of 1 gives true, and 0 gives false.
        /// </summary>
        internal static void GetOSPasswordProtection(out Boolean? ACPasswordLock, out Boolean? DCPasswordLock)
        {
            ACPasswordLock = null;
            DCPasswordLock = null;
            try
            {
                Guid ActiveCurrentPowerScheme = Guid.Empty;

                UInt32 retVal = NativeMethods.PowerGetActiveScheme(System.IntPtr.Zero, out ActiveCurrentPowerScheme);
                // PowerGetActiveScheme reports success as 0.
                if (retVal == 0)
                {
                    uint passwordSetting = DEFAULT_VALUE;
                    NativeMethods.PowerReadACValueIndex(System.IntPtr.Zero, ref ActiveCurrentPowerScheme, ref GUID_NO_SUBGROUP, ref GUID_PASSWORD_PROTECTION, out passwordSetting);
                    if (passwordSetting != DEFAULT_VALUE)
                    {
                        ACPasswordLock = Convert.ToBoolean(passwordSetting);
                        // Reset so that a DC read which leaves the value untouched is not taken as
                        // the AC result.
                        passwordSetting = DEFAULT_VALUE;
                    }
                    NativeMethods.PowerReadDCValueIndex(System.IntPtr.Zero, ref ActiveCurrentPowerScheme, ref GUID_NO_SUBGROUP, ref GUID_PASSWORD_PROTECTION, out passwordSetting);
                    if (passwordSetting != DEFAULT_VALUE)
                    {
                        DCPasswordLock = Convert.ToBoolean(passwordSetting);
                    }
                }
                else
                {
                    LoggingManager.Logger.LogError("GetOSPasswordProtection::Issue while getting active power scheme from OS");
                }
            }
            catch
            {
                LoggingManager.Logger.LogError("GetOSPasswordProtection::Issue while getting password protection value from OS");
            }
        }

        public void Dispose()
        {
            Dispose(true); // explicitly disposing
            GC.SuppressFinalize(this);  // we've disposed - finalizer no longer needed
        }
        #endregion

        #region Private Methods
        ~PowerManager()
        {
            Dispose(false); // finalizer
        }

        /// <summary>
        /// _disposed is set before the shared instance is disposed, so when this object is that
        /// instance the nested Dispose call returns at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                _disposed = true;
                if (disposing)
                {
                    _powerManager.Dispose();
                }
            }
        }
        #endregion
    }
}
