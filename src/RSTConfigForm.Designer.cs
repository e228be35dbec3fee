namespace IRSTConfig
{
    partial class RSTConfigForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanelMain = new System.Windows.Forms.FlowLayoutPanel();
            this.checkBoxMaster = new System.Windows.Forms.CheckBox();
            this.linkLabelAdvanced = new System.Windows.Forms.LinkLabel();
            this.groupBoxAdvanced = new System.Windows.Forms.GroupBox();
            this.checkBoxTimer = new System.Windows.Forms.CheckBox();
            this.trackBarTimer = new System.Windows.Forms.TrackBar();
            this.labelTimerValue = new System.Windows.Forms.Label();
            this.checkBoxCriticalBattery = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanelMain.SuspendLayout();
            this.groupBoxAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTimer)).BeginInit();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanelMain
            // 
            this.flowLayoutPanelMain.AutoSize = true;
            this.flowLayoutPanelMain.Controls.Add(this.checkBoxMaster);
            this.flowLayoutPanelMain.Controls.Add(this.linkLabelAdvanced);
            this.flowLayoutPanelMain.Controls.Add(this.groupBoxAdvanced);
            this.flowLayoutPanelMain.Controls.Add(this.flowLayoutPanelButtons);
            this.flowLayoutPanelMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanelMain.Name = "flowLayoutPanelMain";
            this.flowLayoutPanelMain.Padding = new System.Windows.Forms.Padding(9);
            this.flowLayoutPanelMain.TabIndex = 0;
            this.flowLayoutPanelMain.WrapContents = false;
            // 
            // checkBoxMaster
            // 
            this.checkBoxMaster.AutoSize = true;
            this.checkBoxMaster.Name = "checkBoxMaster";
            this.checkBoxMaster.TabIndex = 0;
            this.checkBoxMaster.CheckedChanged += new System.EventHandler(this.checkBoxMaster_CheckedChanged);
            // 
            // linkLabelAdvanced
            // 
            this.linkLabelAdvanced.AutoSize = true;
            this.linkLabelAdvanced.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.linkLabelAdvanced.Name = "linkLabelAdvanced";
            this.linkLabelAdvanced.TabIndex = 1;
            this.linkLabelAdvanced.TabStop = true;
            this.linkLabelAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAdvanced_LinkClicked);
            // 
            // groupBoxAdvanced
            // 
            this.groupBoxAdvanced.Controls.Add(this.checkBoxTimer);
            this.groupBoxAdvanced.Controls.Add(this.trackBarTimer);
            this.groupBoxAdvanced.Controls.Add(this.labelTimerValue);
            this.groupBoxAdvanced.Controls.Add(this.checkBoxCriticalBattery);
            this.groupBoxAdvanced.Name = "groupBoxAdvanced";
            this.groupBoxAdvanced.Size = new System.Drawing.Size(420, 150);
            this.groupBoxAdvanced.TabIndex = 2;
            this.groupBoxAdvanced.TabStop = false;
            this.groupBoxAdvanced.Visible = false;
            // 
            // checkBoxTimer
            // 
            this.checkBoxTimer.AutoSize = true;
            this.checkBoxTimer.Location = new System.Drawing.Point(12, 24);
            this.checkBoxTimer.Name = "checkBoxTimer";
            this.checkBoxTimer.TabIndex = 0;
            this.checkBoxTimer.CheckedChanged += new System.EventHandler(this.checkBoxWake_CheckedChanged);
            // 
            // trackBarTimer
            // 
            this.trackBarTimer.LargeChange = 10;
            this.trackBarTimer.Location = new System.Drawing.Point(28, 56);
            this.trackBarTimer.Name = "trackBarTimer";
            this.trackBarTimer.Size = new System.Drawing.Size(260, 45);
            this.trackBarTimer.TabIndex = 1;
            this.trackBarTimer.TickFrequency = 60;
            this.trackBarTimer.ValueChanged += new System.EventHandler(this.trackBarTimer_ValueChanged);
            // 
            // labelTimerValue
            // 
            this.labelTimerValue.AutoSize = true;
            this.labelTimerValue.Location = new System.Drawing.Point(296, 60);
            this.labelTimerValue.Name = "labelTimerValue";
            this.labelTimerValue.TabIndex = 2;
            // 
            // checkBoxCriticalBattery
            // 
            this.checkBoxCriticalBattery.AutoSize = true;
            this.checkBoxCriticalBattery.Location = new System.Drawing.Point(12, 112);
            this.checkBoxCriticalBattery.Name = "checkBoxCriticalBattery";
            this.checkBoxCriticalBattery.TabIndex = 3;
            this.checkBoxCriticalBattery.CheckedChanged += new System.EventHandler(this.checkBoxWake_CheckedChanged);
            // 
            // flowLayoutPanelButtons
            // 
            this.flowLayoutPanelButtons.Controls.Add(this.buttonCancel);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonSave);
            this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            this.flowLayoutPanelButtons.Size = new System.Drawing.Size(426, 32);
            this.flowLayoutPanelButtons.TabIndex = 3;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 25);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(80, 25);
            this.buttonSave.TabIndex = 0;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // RSTConfigForm
            // 
            this.AcceptButton = this.buttonSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.flowLayoutPanelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RSTConfigForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.flowLayoutPanelMain.ResumeLayout(false);
            this.flowLayoutPanelMain.PerformLayout();
            this.groupBoxAdvanced.ResumeLayout(false);
            this.groupBoxAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTimer)).EndInit();
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMain;
        private System.Windows.Forms.CheckBox checkBoxMaster;
        private System.Windows.Forms.LinkLabel linkLabelAdvanced;
        private System.Windows.Forms.GroupBox groupBoxAdvanced;
        private System.Windows.Forms.CheckBox checkBoxTimer;
        internal System.Windows.Forms.TrackBar trackBarTimer;
        private System.Windows.Forms.Label labelTimerValue;
        private System.Windows.Forms.CheckBox checkBoxCriticalBattery;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
