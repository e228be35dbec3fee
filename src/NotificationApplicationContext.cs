/*
 * Runs a tray application that keeps the IRST settings in step across three places: the registry,
 * a device driver reached through DeviceIOControl calls, and a settings form. The constructor does
 * one of two things. It either removes the logon task and stops, or it publishes the singleton and
 * calls InitializeContext, which opens the driver, reconciles the stored configuration with what
 * the driver and the BIOS snapshot report, and sets the tray icon. Tray clicks are debounced
 * through a timer and lead either to the context menu or to the settings form. Edits accepted in
 * the form are written to the driver, persisted to the registry and announced to the service pipe,
 * with _irstConfig as the shared working copy these paths read and rewrite.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using IRSTConfig.Resources;
using Microsoft.Win32.TaskScheduler;

namespace IRSTConfig
{
    class NotificationApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Tray state derived from _irstConfig: On when the config is valid and either wake flag is
        /// set, Off otherwise. The status expressions in this class only ever produce On or Off;
        /// Invalid appears only as InitializeContext's starting value and in RefreshIcon's switch.
        /// </summary>
        private enum IRSTStatus
        {
            Invalid,
            On,
            Off
        }

        #region Member Variables
        private IContainer _components;
        /// <summary>
        /// Created only by InitializeIcon, which runs only when _invisibleAppSetting is false.
        /// </summary>
        internal NotifyIcon _notifyIcon;

        private RSTConfigForm _configForm;

        private IDriverWrapper _driverWrapper;

        private IRSTConfig _irstConfig;

        private AboutBox _aboutBox; 
        
        /// <summary>
        /// Set true only at the end of InitializeContext. It stays false when the driver is
        /// unusable and the context exits early, and the constructor relies on that to skip opening
        /// the settings form.
        /// </summary>
        private bool _isInitialized = false; 
        /// <summary>
        /// When true, no tray icon is created and icon refreshes are skipped. It also decides
        /// whether the HideMessagePrompts registry value is honoured at all.
        /// </summary>
        internal bool _invisibleAppSetting;

        /// <summary>
        /// Suppresses the error message boxes. It is true only when running invisibly and the
        /// registry value is set.
        /// </summary>
        private bool _hideMessagePrompts;

        private bool _isRightToLeft; 
        /// <summary>
        /// Passed to each MessageBox.Show here so dialogs follow the UI culture's reading
        /// direction; 0 adds no options.
        /// </summary>
        private MessageBoxOptions _messageBoxRightToLeftOptions; 


        /// <summary>
        /// Set in the constructor before InitializeContext runs, but not on the uninstall path,
        /// where Instance stays null.
        /// </summary>
        private static NotificationApplicationContext _NotificationApplicationContext; 
        internal static NotificationApplicationContext Instance
        {
            get { return _NotificationApplicationContext; } 
        }

        /// <summary>
        /// Handed to the DriverWrapper constructor. All later driver calls go through the resulting
        /// wrapper.
        /// </summary>
        private Guid _GUID_IFFS_INTERFACE = new Guid(0xE7AB5E0C, 0x11E8, 0x4802,
                                                    0xBF, 0x90, 0x31, 0x80,
                                                    0x61, 0xB5, 0x7D, 0x01);

        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// Order matters here. The singleton is published before InitializeContext and the service
        /// check run, and the settings form is opened only when initialization reached its end.
        /// </summary>
        public NotificationApplicationContext(bool showSettingsForm, bool invisibleAppSetting, bool unInstallTask)
        {
            if (unInstallTask)
            {
                // unInstallTask is true here, so this passes false and TaskSchedulerAtStart
                // deletes the logon task. The constructor then returns without building any state
                // or UI.
                TaskSchedulerAtStart(!unInstallTask);
                return;
            }
            _invisibleAppSetting = invisibleAppSetting;
            _hideMessagePrompts = invisibleAppSetting && HideMessagePrompts;
            _NotificationApplicationContext = this;

            
            InitializeContext();
            
            // Runs after InitializeContext even when that method ended with ExitThread.
            SvcPipe.AsyncCheckServiceNotfication();
            if (IsContextInitialized) //If message box is displayed, initialization is not complete
            {
                if (showSettingsForm)
                {
                    // Null sender and args are fine because the handler uses neither.
                    configSettings_Click(null, null);
                }
            }
        }


        internal bool IsContextInitialized
        {
            get { return _isInitialized; }
        }

        /// <summary>
        /// Reads the HideMessagePrompts registry value
        /// </summary>
        internal bool HideMessagePrompts
        {
            get
            {
                // Convert.ToBoolean treats any nonzero number as true. A missing value reads as
                // false.
                object val = RegistryManager.RetrieveRegistryKey("HideMessagePrompts");
                return val != null && Convert.ToBoolean(val);
            }
        }

        #endregion

        #region Notify Icon Context Menu and Click Events
        /// <summary>
        /// Reconciles the registry copy in _irstConfig, the driver's live values and the BIOS
        /// snapshot in biosIrstConfig. A valid registry copy is pushed to the driver unless
        /// CheckBIOSIRSTUpdated finds the BIOS values changed; in that case those values are
        /// already in _irstConfig and the driver holds them. An invalid registry copy is replaced
        /// by what the driver reports, and that result is saved as both the current config and the
        /// BIOS snapshot.
        /// </summary>
        private void InitializeContext()
        {
            // Intialize the IRST settings and driver wrapper
            _irstConfig = RegistryManager.RetrieveConfigurationFromRegKeys();
            IRSTStatus status = IRSTStatus.Invalid;

            _isRightToLeft = Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft;
            _messageBoxRightToLeftOptions = (_isRightToLeft ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0);
            // Runs before the driver check, so the logon task is created or updated even when the
            // driver turns out to be unusable.
            TaskSchedulerAtStart(true);

            // Initialize the Driver Wrapper instance
            _driverWrapper = new DriverWrapper(_GUID_IFFS_INTERFACE);
            // Without a usable driver the context ends at once: no icon is created and
            // _isInitialized stays false.
            if (!_driverWrapper.IsValid)
            {
                if (!_hideMessagePrompts)
                {

                    MessageBox.Show(ApplicationResources.IRSTTurnedOff, Utility.LocalizedToolName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, _messageBoxRightToLeftOptions);
                }

                ExitThread();
                return;
            }
            // Configure and initialize the context menu
            if (!_invisibleAppSetting)
            {
                InitializeIcon();
            }

            // Get the settings and configure the UI for configuration
            if (_irstConfig.isValid)
            {
                // Check if BIOS updated the IRST configurations
                if (!CheckBIOSIRSTUpdated()) 
                {
                    // Update Driver
                    SetFFSDetail();
                    // Pushes the registry copy into the driver, flags first and then the timer;
                    // both return values are ignored here.
                    SetTimerValue();
                }

                // Handle the Runtime modification of Critical Battery Wake Control status   
                object disableCriticalBatteryWakeControl = RegistryManager.RetrieveRegistryKey("DisableCriticalBatteryWakeControl");
                // This registry switch overrides the saved critical-battery flag on every start.
                // The cleared flag is persisted, and only the flags are re-sent because the timer
                // is unchanged.
                if (disableCriticalBatteryWakeControl != null && Convert.ToBoolean(disableCriticalBatteryWakeControl))
                {
                    _irstConfig.entryOnCritBattWakeEnable = false;
                    RegistryManager.PersistConfigurationRegKeys(_irstConfig);
                    SetFFSDetail();
                }
            }
            else
            {
                // The registry copy is unusable, so the driver's values are used instead.
                // GetIRSTConfigs shows its own error if the driver call throws, and a failed read
                // leaves isValid false.
                GetIRSTConfigs(ref _irstConfig);
                object disableCriticalBatteryWakeControl = RegistryManager.RetrieveRegistryKey("DisableCriticalBatteryWakeControl");
                if (disableCriticalBatteryWakeControl != null && Convert.ToBoolean(disableCriticalBatteryWakeControl))
                {
                    _irstConfig.entryOnCritBattWakeEnable = false;
                    RegistryManager.PersistConfigurationRegKeys(_irstConfig);
                    SetFFSDetail();
                }

                // Both the current keys and the BIOS snapshot keys receive the driver's values;
                // CheckBIOSIRSTUpdated compares against that snapshot on later starts.
                RegistryManager.PersistConfigurationRegKeys(_irstConfig);
                RegistryManager.PersistBIOSConfigurationRegKeys(_irstConfig);

                // Updated default settings
                if (_irstConfig.isValid)
                {
                    // The driver's values at this point also become the BIOS defaults that
                    // restoreBiosBootupSetting may reapply on exit.
                    biosIrstConfig = _irstConfig;
                    SetFFSDetail();
                    SetTimerValue();
                }
            }
            if (!_invisibleAppSetting)
            {
                // Example: a valid config with RTC wake off and critical-battery wake on gives On;
                // both off, or an invalid config, gives Off. This replaces the default icon that
                // InitializeIcon set.
                status = (_irstConfig.isValid && (_irstConfig.entryOnRtcWakeEnable || _irstConfig.entryOnCritBattWakeEnable) ? IRSTStatus.On : IRSTStatus.Off);
                // Assign the IRST icon
                _notifyIcon.Icon = new Icon((status == IRSTStatus.On) ? Properties.Resources.IRSTIcon : Properties.Resources.IRSTIconDisable, 16, 16);
            }
            IntPtr wndHandle = MessageEvents.WindowHandle;


            // Set last, so the early return above leaves the context marked uninitialized.
            _isInitialized = true;
        }

        private IRSTConfig biosIrstConfig = new IRSTConfig();
        /// <summary>
        /// Reads the driver into biosIrstConfig and compares its wake flags and timer with the
        /// snapshot stored in the registry. It returns true only when a stored snapshot exists and
        /// differs; before returning it copies the driver values into _irstConfig and persists both
        /// copies. With no valid stored snapshot it saves one and returns false, and a driver call
        /// that throws also returns false with nothing changed.
        /// </summary>
        private bool CheckBIOSIRSTUpdated()
        {
            bool biosConfigChanged = false;
            if (GetIRSTConfigs(ref biosIrstConfig))
            {

                // Use the one persisted by Uninstall
                IRSTConfig biosPersistedIrstConfig = RegistryManager.RetrieveBIOSConfigurationFromRegKeys();
                // RestoreSettingOnExit is not read from the driver, so it is carried over from the
                // stored snapshot.
                biosIrstConfig.RestoreSettingOnExit = biosPersistedIrstConfig.RestoreSettingOnExit;

                // Check if stored BIOS configurations are any changed
                // BIOS restores all default boot options while doing FW update 
                if (biosPersistedIrstConfig.isValid)
                {
                    // Example: a stored timer of 10 against a driver value of 20 counts as a
                    // change, even if both flags match.
                    if ((biosIrstConfig.entryOnCritBattWakeEnable != biosPersistedIrstConfig.entryOnCritBattWakeEnable)
                        || (biosIrstConfig.entryOnRtcWakeEnable != biosPersistedIrstConfig.entryOnRtcWakeEnable)
                        || (biosIrstConfig.timerValue != biosPersistedIrstConfig.timerValue))
                    {
                        _irstConfig.entryOnCritBattWakeEnable = biosIrstConfig.entryOnCritBattWakeEnable;
                        _irstConfig.entryOnRtcWakeEnable = biosIrstConfig.entryOnRtcWakeEnable;
                        _irstConfig.timerValue = biosIrstConfig.timerValue;
                        _irstConfig.isValid = true;
                        biosConfigChanged = true;
                        RegistryManager.PersistConfigurationRegKeys(_irstConfig);
                        RegistryManager.PersistBIOSConfigurationRegKeys(biosIrstConfig);
                    }
                }
                else
                {
                    RegistryManager.PersistBIOSConfigurationRegKeys(biosIrstConfig);
                }
            }
            return biosConfigChanged;
        }

        /// <summary>
        /// Builds the tray icon with an empty context menu, which ContextMenuStrip_Opening fills
        /// each time it opens. Single and double clicks both go to MouseClicks.
        /// </summary>
        private void InitializeIcon()
        {
            // Initialize the notification instance
            _components = new System.ComponentModel.Container();
            _notifyIcon = new NotifyIcon(_components)
            {
                Text = Utility.LocalizedToolName,
                Visible = true
            };

            _notifyIcon.ContextMenuStrip = new ContextMenuStrip();
            _notifyIcon.ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);


            // Event Handlers
            _notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(MouseClicks);
            _notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(MouseClicks);
            // With the system double-click time as interval, a click is acted on only once a
            // second click can no longer arrive.
            _clickTimer.Interval = SystemInformation.DoubleClickTime;
            _clickTimer.Tick+=new EventHandler(clickTimer_Tick);

            // This method only runs when _invisibleAppSetting is false, so the enabled icon is
            // always set here, and InitializeContext then swaps it according to status.
            if (!_invisibleAppSetting)
            {
                _notifyIcon.Icon = new Icon(Properties.Resources.IRSTIcon, 16, 16);
            }
        }

        /// <summary>
        /// Returns false only when a driver call throws. A driver call that merely returns an error
        /// still yields true with irstConfig.isValid cleared, so callers also need isValid. On an
        /// exception it shows an error box unless prompts are hidden.
        /// </summary>
        private bool GetIRSTConfigs(ref IRSTConfig irstConfig)
        {
            bool retVal = false;
            try
            {
                // Order matters: GetFFSDetail sets isValid true on success and GetTimerValue can
                // only clear it. A timer read failure after a good flag read therefore still
                // leaves the config invalid.
                GetFFSDetail(ref irstConfig);
                GetTimerValue(ref irstConfig);
                retVal = true;
            }
            catch
            {
                retVal = false;

                if (!_hideMessagePrompts)
                {
                    MessageBox.Show(ApplicationResources.UnknownErrorGettingConfiguration, Utility.LocalizedToolName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, _messageBoxRightToLeftOptions);
                }
            }
            return retVal;
        }

        private void GetFFSDetail(ref IRSTConfig irstConfig)
        {
            long retVal = -1;

            _FFS_Data readValues;
            retVal = _driverWrapper.DeviceIOControl(DriverIntegration.IoctlFFSGetConfig, out readValues);

            if (retVal== (long)StatusCodes.ERROR_SUCCESS)
            {
                // Bit 0 of consolidatedFlag is RTC wake and bit 1 is critical-battery wake.
                // Example: 3 turns both on, while 2 turns on only critical-battery wake.
                irstConfig.entryOnRtcWakeEnable = Convert.ToBoolean(readValues.consolidatedFlag & 1UL);
                irstConfig.entryOnCritBattWakeEnable = Convert.ToBoolean(readValues.consolidatedFlag & 2UL);
                irstConfig.isValid = true;
            }
            else
            {
                irstConfig.isValid = false;
            }
        }

        private void GetTimerValue(ref IRSTConfig irstConfig)
        {
            long retVal = -1;

            _FTV_Data readValues;
            retVal = _driverWrapper.DeviceIOControl(DriverIntegration.IoctlFTVGetConfig, out readValues);

            if (retVal == (long)StatusCodes.ERROR_SUCCESS)
            {
                // The driver's unsigned timer is cast to int. isValid is left as GetFFSDetail set
                // it.
                irstConfig.timerValue = (int)readValues.timerValue;
            }
            else
            {
                irstConfig.isValid = false;
            }
        }

        // Sets Timer Value to IRST driver
        private bool SetTimerValue()
        {
            _FTV_Data ftvData = new _FTV_Data();
            ftvData.timerValue = (UInt32) _irstConfig.timerValue;

            return _driverWrapper.DeviceIOControl(DriverIntegration.IoctlFTVSetConfig, ftvData)
                == (long)StatusCodes.ERROR_SUCCESS;
        }


        // Sets flags to IRST driver to enable/disable WakeControl and/or BatteryControl
        private bool SetFFSDetail()
        {
            _FFS_Data ffsData = new _FFS_Data();
            // Inverse of GetFFSDetail's decoding: RTC wake contributes 1 and critical-battery wake
            // 2, so both together give 3.
            ffsData.consolidatedFlag = Convert.ToUInt64((_irstConfig.entryOnRtcWakeEnable ? 1 : 0)
                | (_irstConfig.entryOnCritBattWakeEnable ? 2 : 0));
            return _driverWrapper.DeviceIOControl(DriverIntegration.IoctlFFSSetConfig, ffsData) == (long)StatusCodes.ERROR_SUCCESS;
        }




        /// <summary>
        /// Stores the latest click kind in the timer's Tag: -1 for the right button, otherwise the
        /// click count. The timer is started only if idle, so further clicks within one interval
        /// just overwrite Tag, and the last one decides what clickTimer_Tick does.
        /// </summary>
        private void MouseClicks(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                _clickTimer.Tag = -1;
            }
            else
            {
                _clickTimer.Tag = e.Clicks;
            }

            if (_clickTimer.Enabled)
            {
                return;
            }
            else
            {
                _clickTimer.Start();
            }
        }

        private System.Windows.Forms.Timer _clickTimer = new System.Windows.Forms.Timer();


        private void clickTimer_Tick(object sender, EventArgs e)
        {
            _clickTimer.Stop();

            // A Tag of 1, a single left click, matches no case and does nothing. -1 and 0 open the
            // menu and refresh state, and 2 opens the settings form.
            switch ((int)_clickTimer.Tag)
            {
                case -1:
                case 0:
                    // Shows the menu through a non-public NotifyIcon method, so it opens the same
                    // way as on a right click. Where NotifyIcon lacks it (Mono, which opens the menu
                    // on a right click by itself), only this call is skipped.
                    MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu",
                           BindingFlags.Instance | BindingFlags.NonPublic);
                    mi?.Invoke(_notifyIcon, null);  

                    // While the form is open, it is reloaded with the driver's current values.
                    if (_configForm != null && _configForm.Visible)
                    {
                        if (GetIRSTConfigs(ref _irstConfig))
                        {
                            _configForm.CurrentConfig = _irstConfig;
                            _configForm.RefreshKnobs();
                        }
                    }


                    // Reads the driver again to refresh the icon and balloon; this also happens
                    // when the form is closed.
                    if (!_invisibleAppSetting && GetIRSTConfigs(ref _irstConfig))
                    {
                        RefreshIcon((_irstConfig.isValid && (_irstConfig.entryOnRtcWakeEnable || _irstConfig.entryOnCritBattWakeEnable) ? IRSTStatus.On : IRSTStatus.Off));
                    }
                    break;
                case 2:
                    configSettings_Click(null, null);
                    break;
            }
        }


        /// <summary>
        /// Rebuilt on every opening so the item texts and reading direction follow the current
        /// resources and culture. Cancel is reset to false so the menu opens.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            // Recreate the menu opening
            _notifyIcon.ContextMenuStrip.Items.Clear();
            _notifyIcon.ContextMenuStrip.Items.Add(ApplicationResources.Settings, null, configSettings_Click);
            _notifyIcon.ContextMenuStrip.Items.Add(ApplicationResources.About, null, showHelpItem_Click);
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            _notifyIcon.ContextMenuStrip.Items.Add(ApplicationResources.Exit, null, exitItem_Click);
            _notifyIcon.ContextMenuStrip.RightToLeft = _isRightToLeft ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.Inherit;
        }

        /// <summary>
        /// Creates the about box once and reuses it; later calls only show and focus it.
        /// </summary>
        private void showHelpItem_Click(object sender, EventArgs e)
        {
            if (_aboutBox == null)
            {
                _aboutBox = new AboutBox();
                _aboutBox.Show();
            }
            else
            {
                _aboutBox.Visible = true;
                _aboutBox.Activate();
            }
        }

        /// <summary>
        /// Reads live driver values first and gives up if that throws. The form is created once,
        /// hidden, and hooked to VisibleChanged and the timer track bar, and later calls reuse it.
        /// </summary>
        internal void configSettings_Click(object sender, EventArgs e)
        {
            if (!GetIRSTConfigs(ref _irstConfig))
            { 
                return;
            }

            if (_configForm == null) 
            {
                _configForm = new RSTConfigForm();
                _configForm.Hide();
                _configForm.VisibleChanged += new EventHandler(_configForm_VisibleChanged);
                _configForm.trackBarTimer.ValueChanged+=new EventHandler(trackBarTimer_ValueChanged);
                
            }
            // CurrentConfig is set before RefreshKnobs so the controls show the values just read.
            _configForm.CurrentConfig = _irstConfig;

            _configForm.Visible = true;
            // Reset on each showing so a hide left over from an earlier OK does not count as a new
            // acceptance in _configForm_VisibleChanged.
            _configForm.DialogResult = DialogResult.None;
            _configForm.Activate();
            _configForm.RefreshKnobs();
            if (!_invisibleAppSetting)
            {
                RefreshIcon((_irstConfig.isValid && (_irstConfig.entryOnRtcWakeEnable || _irstConfig.entryOnCritBattWakeEnable) ? IRSTStatus.On : IRSTStatus.Off));
            }
        }

        private void exitItem_Click(object sender, EventArgs e)
        {
            // Only on OK are the BIOS settings reapplied if requested, and then the context ends,
            // which runs ExitThreadCore.
            if (MessageBox.Show(ApplicationResources.ApplicationExitWarning, Utility.LocalizedToolName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, _messageBoxRightToLeftOptions) == DialogResult.OK)
            {
                restoreBiosBootupSetting();
                ExitThread();
            }
        }

        /// <summary>
        /// An OK close adopts the form's config as the working copy and pushes it through
        /// UpdateKnobs. Any other hide discards the form's edits.
        /// </summary>
        private void _configForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!_configForm.Visible && _configForm.DialogResult == DialogResult.OK)
            {
                _irstConfig = _configForm.CurrentConfig;
                UpdateKnobs();
            }
        }

        /// <summary>
        /// Acts only when the track bar moves while the form is hidden and RTC wake is on. The new
        /// timer is then sent to the driver and persisted only if the driver accepted it; changes
        /// made while the form is visible go through the OK path instead.
        /// </summary>
        private void trackBarTimer_ValueChanged(object sender, EventArgs e)
        {
            if (!_configForm.Visible && _irstConfig.isValid && _irstConfig.entryOnRtcWakeEnable)
            {
                _irstConfig.timerValue = _configForm.trackBarTimer.Value;

                if (_driverWrapper != null && _driverWrapper.IsValid)
                {
                    if (SetTimerValue())
                    {
                        RegistryManager.PersistConfigurationRegKeys(_irstConfig);
                    }
                    else
                    {
                        LoggingManager.Logger.LogError("trackBarTimer_ValueChanged::Failed to update the timer value");
                    }
                }
            }
        }

        /// <summary>
        /// Closes both forms and hides the icon before disposing it so it leaves the tray at once.
        /// It then closes the service pipe and lets the base class end the thread.
        /// </summary>
        protected override void ExitThreadCore()
        {
            if (_configForm != null)
            {
                _configForm.CloseForm();
                _configForm = null;
            }

            if (_aboutBox != null)
            {
                _aboutBox.CloseForm();
                _aboutBox = null;
            }

            // Removes the hidden tray icon
            if (_notifyIcon != null)
            {
                _notifyIcon.Visible = false;
                _notifyIcon.Dispose();
            }

            SvcPipe.SvcPipeClose();
            base.ExitThreadCore();
        }

        /// <summary>
        /// Reapplies the BIOS snapshot only when it is valid and its RestoreSettingOnExit flag is
        /// set. _irstConfig is replaced first because SetFFSDetail and SetTimerValue read from it;
        /// nothing is persisted.
        /// </summary>
        internal void restoreBiosBootupSetting()
        {
            if (biosIrstConfig.isValid && biosIrstConfig.RestoreSettingOnExit)
            {
                LoggingManager.Logger.LogError("restoreBiosBootupSetting::Restoring settings as BIOS!!");
                _irstConfig = biosIrstConfig;
                SetFFSDetail();
                SetTimerValue();
            }
        }



        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the balloon title and text, swaps the icon to the enabled or disabled image, and
        /// shows the balloon.
        /// </summary>
        private void RefreshIcon(IRSTStatus irstStatus)
        {
            _notifyIcon.BalloonTipTitle = ApplicationResources.Status;
            string message = string.Empty;
            switch (irstStatus)
            {
                case IRSTStatus.Invalid:
                    message = ApplicationResources.IRSTTurnedOff;
                    break;
                case IRSTStatus.On:
                    message = ApplicationResources.TurnedOn;
                    break;
                case IRSTStatus.Off:
                    message = ApplicationResources.TurnedOff;
                    break;
            }

            if (!_invisibleAppSetting && !String.IsNullOrEmpty(message))
            {
                _notifyIcon.BalloonTipText = String.Format("{0} {1}", Utility.TechnologyName, message);

                // The old icon is disposed only after the new one is assigned, so the tray is not
                // left holding a disposed icon.
                Icon previousIcon = _notifyIcon.Icon;
                _notifyIcon.Icon = new Icon((irstStatus == IRSTStatus.On) ? Properties.Resources.IRSTIcon : Properties.Resources.IRSTIconDisable, 16, 16);
                if (previousIcon != null)
                {
                    previousIcon.Dispose();
                }

                // The argument is the balloon timeout in milliseconds.
                _notifyIcon.ShowBalloonTip(50);
            }
        }

        /// <summary>
        /// Reloads the driver's values, persists them and refreshes the icon. It returns early,
        /// changing nothing, if the driver call throws.
        /// </summary>
        internal void UpdateKnobsForRuntimeChange()
        {
            if (!GetIRSTConfigs(ref _irstConfig))
            {
                return;
            }

            RegistryManager.PersistConfigurationRegKeys(_irstConfig);

            if (!_invisibleAppSetting)
            {
                RefreshIcon((_irstConfig.isValid && (_irstConfig.entryOnRtcWakeEnable || _irstConfig.entryOnCritBattWakeEnable) ? IRSTStatus.On : IRSTStatus.Off));

                if (_configForm != null)
                {
                    // Invoke runs the form update on the form's own thread and waits for it to
                    // finish.
                    _configForm.Invoke(new MethodInvoker(() =>
                    {
                        _configForm.CurrentConfig = _irstConfig;
                        _configForm.RefreshKnobs();
                        _configForm.InitialConfig = _irstConfig;
                        _configForm.RefreshKnobs(); 
                    }));
                }
            }

        }

        /// <summary>
        /// Sends the flags and the timer to the driver. Only when both succeed is the config
        /// persisted and the icon refreshed, with the critical-battery flag cleared if the form
        /// reports that control disabled. Either failure shows a warning, and the service is
        /// notified in every case.
        /// </summary>
        private void UpdateKnobs()
        {
            bool bConfigSuccess = SetFFSDetail();
            bool bTimerSuccess = SetTimerValue();
            if (bConfigSuccess && bTimerSuccess)
            {
                _irstConfig.entryOnCritBattWakeEnable = !_configForm.IsCriticalBatteryWakeControlDisabled && _irstConfig.entryOnCritBattWakeEnable;
                RegistryManager.PersistConfigurationRegKeys(_irstConfig);

                RefreshIcon((_irstConfig.isValid && (_irstConfig.entryOnRtcWakeEnable || _irstConfig.entryOnCritBattWakeEnable) ? IRSTStatus.On : IRSTStatus.Off));
            }
            else
            {
                MessageBox.Show(ApplicationResources.ConfigurationUpdateFailed, Utility.LocalizedToolName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, _messageBoxRightToLeftOptions);
            }

            SvcPipe.SendUIUpdateToService();
        }

        /// <summary>
        /// Tasks under two other names are deleted first. Then the task named ParenthesesToolName
        /// is deleted, recreated, retargeted to this executable or kept, depending on taskNeeded
        /// and whether its XML holds the group principal. Returns true when no exception occurs;
        /// any exception is logged and yields false.
        /// </summary>
        private bool TaskSchedulerAtStart(bool taskNeeded)
        {
            bool retValue = false;
            try
            {
                using (TaskService taskService = new TaskService())
                {
                    string oldTaskName = "Intel® Rapid Start Technology Configuration Tool";
                    Task oldTask = taskService.FindTask(oldTaskName, true);
                    if (oldTask != null)
                    {
                        taskService.RootFolder.DeleteTask(oldTaskName);
                        oldTask.Dispose();
                    }

                    string unlocalizedToolName = Utility.ToolName;
                    Task unlocalizedTask = taskService.FindTask(unlocalizedToolName, true);
                    if (unlocalizedTask != null)
                    {
                        taskService.RootFolder.DeleteTask(unlocalizedToolName);
                        unlocalizedTask.Dispose();
                    }

                    string taskName = Utility.ParenthesesToolName;
                    Task task = taskService.FindTask(taskName, true);
                    if (task != null)
                    {

                        bool trustedLocation = false;
                        foreach (Task localTask in taskService.RootFolder.Tasks)
                        {
                            // A task whose XML lacks this group principal is deleted below, and
                            // recreated through CreateTaskAtLogin when taskNeeded is true.
                            if (task.Name.Equals(taskName) && task.Xml.Contains("<GroupId>S-1-5-32-544</GroupId>"))
                            {
                                trustedLocation = true;
                            }
                        }

                        // A task without the group principal is deleted, and it is recreated by
                        // CreateTaskAtLogin only when taskNeeded is true.
                        if (!trustedLocation)
                        {
                            taskService.RootFolder.DeleteTask(taskName);
                            if (taskNeeded)
                            {
                                CreateTaskAtLogin(taskService);
                            }
                        }
                        else
                        {
                            if (!taskNeeded)
                            {
                                taskService.RootFolder.DeleteTask(taskName);
                            }
                            else
                            {
                                // This would have been the perfect spot for a using block, but there is a compiler bug causing
                                // the taskDefinition variable to get garbled. So we do it without.
                                TaskDefinition taskDefinition = task.Definition;
                                // Replacing every action points the existing task at the current
                                // executable path.
                                ExecAction actionTask = new ExecAction(Application.ExecutablePath);
                                try
                                {
                                    taskDefinition.Actions.Clear();
                                    taskDefinition.Actions.Add(actionTask);
                                    task.RegisterChanges();
                                }
                                finally
                                {
                                    if (actionTask != null)
                                    {
                                        actionTask.Dispose();
                                    }
                                }
                            }
                        }

                        task.Dispose();
                    }
                    else
                    {
                        if (taskNeeded)
                        {
                            CreateTaskAtLogin(taskService);
                        }
                    }
                    retValue = true;
                }
            }
            catch
            {
                LoggingManager.Logger.LogError("TaskSchedulerAtStart::Unexpected error encountered creating task scheduler");
            }
            return retValue;
        }

        /// <summary>
        /// Registers a task that starts this executable at the highest run level 2 seconds after
        /// logon. The task also starts and keeps running on battery power, allows parallel
        /// instances, and is registered for a group principal through TaskLogonType.Group.
        /// </summary>
        private void CreateTaskAtLogin(TaskService taskService)
        {
            // Create a new task definition and assign properties
            TaskDefinition taskDefinition = taskService.NewTask();
            string localizedToolName = Utility.LocalizedToolName;
            string taskName = Utility.ParenthesesToolName;

            taskDefinition.RegistrationInfo.Description =
                String.Format(ApplicationResources.TaskAtLogin, localizedToolName);

            taskDefinition.Principal.RunLevel = TaskRunLevel.Highest;

            // Create a trigger that will fire in 2 seconds of user logon.
            using (LogonTrigger triggerLogin = new LogonTrigger())
            {
                triggerLogin.Enabled = true;
                triggerLogin.Delay = TimeSpan.FromSeconds(2);
                taskDefinition.Triggers.Add(triggerLogin);
                // Create an action that will launch the current application when the trigger fires
                using (ExecAction action = new ExecAction(Application.ExecutablePath))
                {
                    taskDefinition.Actions.Add(action);

                    taskDefinition.Settings.DisallowStartIfOnBatteries = false;
                    taskDefinition.Settings.StopIfGoingOnBatteries = false;

                    // Parallel lets a new instance start even while another one is running.
                    taskDefinition.Settings.MultipleInstances = TaskInstancesPolicy.Parallel;

                    // Register the task in the passed folder
                    taskService.RootFolder.RegisterTaskDefinition(taskName, taskDefinition,
                            TaskCreation.Create, "S-1-5-32-544", null, TaskLogonType.Group);
                }
            }
        }
        #endregion
    }
}
