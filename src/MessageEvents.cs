using System;
using System.Windows.Forms;

namespace IRSTConfig
{
    /// <summary>
    /// Hidden window that receives the messages RunOnceCheck posts: a second copy's request to show
    /// the settings, and a request to refresh them.
    /// </summary>
    internal class MessageEvents : NativeWindow
    {
        private static MessageEvents _messageEvents;

        /// <summary>
        /// The window is made on the first read.
        /// </summary>
        internal static IntPtr WindowHandle
        {
            get
            {
                if (_messageEvents == null)
                {
                    _messageEvents = new MessageEvents();
                    // A hidden top-level window, since broadcast messages reach only those.
                    _messageEvents.CreateHandle(new CreateParams { Caption = string.Empty });
                }
                return _messageEvents.Handle;
            }
        }

        protected override void WndProc(ref Message m)
        {
            uint message = (uint)m.Msg;
            if (message == RunOnceCheck.WM_POPUP_SETTINGS_WINDOW)
            {
                NotificationApplicationContext.Instance.configSettings_Click(null, null);
            }
            else if (message == RunOnceCheck.WM_UPDATE_KNOBS)
            {
                NotificationApplicationContext.Instance.UpdateKnobsForRuntimeChange();
            }
            base.WndProc(ref m);
        }
    }
}
