/*
 * Enforces one running instance per session with a named mutex keyed by the assembly GUID, and
 * registers the window messages the instances share. Start must run first, since it sets both
 * message fields and the mutex that Stop releases.
 */
using System;
using System.Threading;


namespace IRSTConfig
{
    public static class SingleInstance
    {
        [NonSerialized]
        public static uint WM_POPUP_SETTINGS_WINDOW;
        [NonSerialized]
        public static uint WM_TASKBAR_CREATED; //This is required to restore notification icon when explorer restarts

        #region Member Variable Declaration

        static Mutex mutex;
        #endregion

        #region Method Definition

        public static bool Start()
        {
            bool createdNew = false;

            //Register for taskbar revival message
            WM_TASKBAR_CREATED = NativeMethods.RegisterWindowMessage("TaskbarCreated");
            // RegisterWindowMessage returns zero on failure, so the message filter is changed only
            // for a valid id.
            if (WM_TASKBAR_CREATED != 0)
            {
                NativeMethods.ChangeWindowMessageFilter(WM_TASKBAR_CREATED, NativeMethods.ChangeWindowMessageFilterFlags.Add);
            }
            else
            {
                LoggingManager.Logger.LogError("SingleInstance::Error in registering WM_TASKBAR_CREATED!!!");                
            }

            string id = string.Format("Local\\{0}", Utility.AssemblyGuid);
            // createdNew is true only when no mutex of this name already existed in the session,
            // meaning this is the first instance.
            mutex = new Mutex(true, id, out createdNew);


            //Custom mesage for popping up the window if already open
            WM_POPUP_SETTINGS_WINDOW = NativeMethods.RegisterWindowMessage("WM_POPUP_SETTINGS_WINDOW|{0}", Utility.AssemblyGuid);


            return createdNew;
        }

        public static void SendSpecificMessage()
        {
            NativeMethods.PostMessage((IntPtr)NativeOnlyConstants.HWND_BROADCAST, WM_POPUP_SETTINGS_WINDOW, IntPtr.Zero, IntPtr.Zero);
        }

        public static void Stop()
        {
            // ReleaseMutex requires the calling thread to own the mutex, as it does when Start
            // created it on that thread.
            mutex.ReleaseMutex();
        }

        #endregion
    }
}
