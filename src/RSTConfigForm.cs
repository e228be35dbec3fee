using System;
using System.Windows.Forms;
using IRSTConfig.Resources;

namespace IRSTConfig
{
    /// <summary>
    /// The settings window. The context hands it CurrentConfig and applies CurrentConfig when the
    /// window hides with DialogResult OK; the window itself writes neither firmware nor registry.
    /// </summary>
    internal partial class RSTConfigForm : Form
    {
        private bool _refreshing;
        private bool _closeForGood;

        public RSTConfigForm()
        {
            InitializeComponent();

            Text = Utility.LocalizedToolName;
            checkBoxMaster.Text = ApplicationResources.LabelMasterIRST;
            linkLabelAdvanced.Text = ApplicationResources.ShowAdvancedSettings;
            groupBoxAdvanced.Text = ApplicationResources.AdvancedSettings;
            checkBoxTimer.Text = ApplicationResources.LabelTimer;
            checkBoxCriticalBattery.Text = ApplicationResources.LabelCriticalBattery;
            buttonSave.Text = ApplicationResources.ButtonSaveText;
            buttonCancel.Text = ApplicationResources.ButtonCancelText;
            toolTip.SetToolTip(checkBoxMaster, ApplicationResources.TooltipMasterSwitch);
            toolTip.SetToolTip(checkBoxTimer, ApplicationResources.TooltipTimer);
            toolTip.SetToolTip(checkBoxCriticalBattery, ApplicationResources.TooltipCriticalBattery);

            trackBarTimer.Minimum = TimerLimit(RegistryManager.REG_MIN_TIMER, 1);
            trackBarTimer.Maximum = TimerLimit(RegistryManager.REG_MAX_TIMER, 1440);
        }

        /// <summary>
        /// What the controls hold once RefreshKnobs has put it there, or Save has taken it back.
        /// </summary>
        internal IRSTConfig CurrentConfig { get; set; }

        /// <summary>
        /// The settings the window was shown with; Save is enabled only while the controls differ.
        /// </summary>
        internal IRSTConfig InitialConfig { get; set; }

        internal bool IsCriticalBatteryWakeControlDisabled
        {
            get
            {
                object val = RegistryManager.RetrieveRegistryKey(RegistryManager.REG_DISABLE_CRITICAL_BATTERY_WAKE_CONTROL);
                return val != null && Convert.ToBoolean(val);
            }
        }

        internal void RefreshKnobs()
        {
            bool criticalBatteryDisabled = IsCriticalBatteryWakeControlDisabled;
            _refreshing = true;
            checkBoxTimer.Checked = CurrentConfig.entryOnRtcWakeEnable;
            checkBoxCriticalBattery.Checked = CurrentConfig.entryOnCritBattWakeEnable && !criticalBatteryDisabled;
            checkBoxCriticalBattery.Enabled = !criticalBatteryDisabled;
            checkBoxMaster.Checked = checkBoxTimer.Checked || checkBoxCriticalBattery.Checked;
            // A value outside the range is shown at its nearest end.
            trackBarTimer.Value = Math.Max(trackBarTimer.Minimum, Math.Min(trackBarTimer.Maximum, CurrentConfig.timerValue));
            _refreshing = false;
            UpdateControls();
        }

        /// <summary>
        /// Closes the window for good; Cancel and the close box only hide it.
        /// </summary>
        internal void CloseForm()
        {
            _closeForGood = true;
            Close();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                InitialConfig = CurrentConfig;
            }
            base.OnVisibleChanged(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!_closeForGood && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                DialogResult = DialogResult.Cancel;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private static int TimerLimit(string regKey, int defaultValue)
        {
            object val = RegistryManager.RetrieveRegistryKey(regKey);
            return val != null ? Convert.ToInt32(val) : defaultValue;
        }

        /// <summary>
        /// CurrentConfig with the controls' values; isValid and RestoreSettingOnExit are kept.
        /// </summary>
        private IRSTConfig ConfigFromControls()
        {
            IRSTConfig config = CurrentConfig;
            config.entryOnRtcWakeEnable = checkBoxTimer.Checked;
            config.entryOnCritBattWakeEnable = checkBoxCriticalBattery.Checked;
            config.timerValue = trackBarTimer.Value;
            return config;
        }

        private void UpdateControls()
        {
            groupBoxAdvanced.Enabled = checkBoxMaster.Checked;
            labelTimerValue.Text = string.Format("{0} {1}", trackBarTimer.Value, ApplicationResources.TimerMinutes);

            IRSTConfig edited = ConfigFromControls();
            buttonSave.Enabled = edited.entryOnRtcWakeEnable != InitialConfig.entryOnRtcWakeEnable
                || edited.entryOnCritBattWakeEnable != InitialConfig.entryOnCritBattWakeEnable
                || edited.timerValue != InitialConfig.timerValue;
        }

        private void checkBoxMaster_CheckedChanged(object sender, EventArgs e)
        {
            // The master switch turns both wakes on or off; critical battery only where allowed.
            if (!_refreshing)
            {
                _refreshing = true;
                checkBoxTimer.Checked = checkBoxMaster.Checked;
                checkBoxCriticalBattery.Checked = checkBoxMaster.Checked && !IsCriticalBatteryWakeControlDisabled;
                _refreshing = false;
            }
            UpdateControls();
        }

        private void checkBoxWake_CheckedChanged(object sender, EventArgs e)
        {
            // The master switch stays checked while either wake is on.
            if (!_refreshing)
            {
                _refreshing = true;
                checkBoxMaster.Checked = checkBoxTimer.Checked || checkBoxCriticalBattery.Checked;
                _refreshing = false;
            }
            UpdateControls();
        }

        private void trackBarTimer_ValueChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void linkLabelAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            groupBoxAdvanced.Visible = !groupBoxAdvanced.Visible;
            linkLabelAdvanced.Text = groupBoxAdvanced.Visible ? ApplicationResources.HideAdvancedSettings : ApplicationResources.ShowAdvancedSettings;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            CurrentConfig = ConfigFromControls();
            DialogResult = DialogResult.OK;
            Hide();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Hide();
        }
    }
}
