/*
 * Starts the tray application. Main reads an invisible-mode flag from the registry, adjusts the UI
 * culture, and uses RunOnceCheck's named mutex so only one instance per session continues. A later
 * instance broadcasts a registered message asking the running one to show its settings, then
 * quits. The surviving instance parses a -u or -s switch, waits for explorer and winlogon, then
 * runs NotificationApplicationContext until its loop ends. Entry must run before either Send
 * method because it fills the static message ids, and Exit releases the mutex Entry took.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace IRSTConfig
{    
    internal static class Program
    {
	    /// <summary>
        /// Main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            LoggingManager logger = LoggingManager.Logger;
            logger.LogError("IRSTConfig.Main() Start!!!");
            // This value is read before the mutex check because a duplicate instance uses it to
            // decide whether to signal the first one; it also blocks the -s switch below.
            bool bIsInInvisibleMode = IsInvisibleMode;
            bool bIsUninstallMode = false;

            //This is the handle for french and portuguese machine
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "fr" ||
                System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "pt")
            {
                // For French and Portuguese UI cultures, resource lookups switch to the thread's
                // formatting culture; other languages keep their UI culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            }

            // Right-to-left cultures get RTL reading and right alignment, others get no options;
            // only the catch block's error box uses them.
            MessageBoxOptions options = (System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft) ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
            
            // Entry returns false when another process already owns the mutex, so this process
            // exits before parsing its arguments.
            if (RunOnceCheck.Entry() == false)
            {
                // An invisible-mode duplicate exits without signalling, so the running instance's
                // window is not raised.
                if (bIsInInvisibleMode == false)
                {
                    logger.LogError("IRSTConfig.Main::Instance is exist! Pop-up original instance and program exit..");
                    RunOnceCheck.SendPopupSettingsMessage();
                }
                return; //exit the application.
            }

            // Only a first argument shorter than five characters is considered; -u or /u, in any
            // case, selects uninstall mode regardless of invisible mode.
            if (args.Length > 0 && args[0].Length < 5)
            {
                if (string.Equals(args[0], "-u", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(args[0], "/u", StringComparison.OrdinalIgnoreCase))
                {
                    bIsUninstallMode = true;
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            NotificationApplicationContext context = null;
            try
            {
                // Check if explorer.exe & winlogon.exe exist
                int i = 0;
                // The sleep comes before each check, so even a ready desktop costs one second. i
                // reaches 60 after 59 sleeps, which caps the wait near a minute, and startup then
                // continues with a logged warning.
                while (true)
                {
                    if (60 > ++i)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    else
                    {
                        logger.LogError("Main::Timeout for 1 minute!!! Taskbar icon may not be shown...");
                        break;
                    }
                    System.Diagnostics.Process[] procExplorer = System.Diagnostics.Process.GetProcessesByName("explorer");
                    System.Diagnostics.Process[] procWinLogon = System.Diagnostics.Process.GetProcessesByName("winlogon");
                    if (procExplorer.Length != 0 && procWinLogon.Length != 0)
                        break;
                }

                bool bIsStartUpMode = false;
                // An invisible instance never gets startup mode, even when -s or /s is passed.
                if (!bIsInInvisibleMode && args.Length > 0 && args[0].Length < 5)
                {
                    if (string.Equals(args[0], "-s", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(args[0], "/s", StringComparison.OrdinalIgnoreCase))
                    {
                        bIsStartUpMode = true;
                    }
                }

                context = new NotificationApplicationContext(bIsStartUpMode, bIsInInvisibleMode, bIsUninstallMode);
                // When initialization fails, the message loop is skipped and the process goes
                // straight to cleanup.
                if (context.IsContextInitialized)
                {
                    Application.Run(context);
                }
            }
            catch
            {
                // An exception from the wait, from context creation or from the message loop ends
                // here; the context is still disposed afterwards.
                MessageBox.Show(Resources.ApplicationResources.UnknownErrorAppTerminating, Utility.LocalizedToolName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
            }
            finally
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
            // This is reached only by the instance that created the mutex, so the release matches
            // the ownership Entry took.
            RunOnceCheck.Exit();
            logger.LogError("IRSTConfig.Main() Exit!!!");
        }
        /// <summary>
        /// A missing registry value is logged and treated as false; any other value goes through
        /// Convert.ToBoolean.
        /// </summary>
        private static bool IsInvisibleMode
        {
            get
            {
                object val = RegistryManager.RetrieveRegistryKey("InvisibleMode");

                if (val == null)
                {
                    LoggingManager.Logger.LogError("Error in getting retry setting from RegistryManager.RetrieveRegistryKey");
                }
                else
                {
                    return Convert.ToBoolean(val);
                }
                return false;
            }
        }
    }

    public static class RunOnceCheck
    {
        /// <summary>
        /// These message ids stay 0 until Entry assigns them, and the Send methods broadcast
        /// whatever value is stored.
        /// </summary>
        public static uint WM_POPUP_SETTINGS_WINDOW;
        public static uint WM_UPDATE_KNOBS;
        public static uint WM_TASKBAR_CREATED;
        static System.Threading.Mutex ProgramMutex;

        public static bool Entry()
        {
            bool createdNew = false;
            string mutexName = string.Format("Local\\{0}", Utility.AssemblyGuid);

            // initiallyOwned is true, so the first instance holds the mutex until Exit; the Local
            // prefix scopes the name to the current session.
            ProgramMutex = new System.Threading.Mutex(true, mutexName, out createdNew);
            // Both ids are registered even when this is not the first instance, because a
            // duplicate needs the popup id to signal the running one.
            WM_POPUP_SETTINGS_WINDOW = NativeMethods.RegisterWindowMessage("WM_POPUP_SETTINGS_WINDOW|{0}", Utility.AssemblyGuid);
            WM_UPDATE_KNOBS = NativeMethods.RegisterWindowMessage("WM_UPDATE_KNOBS|{0}", Utility.AssemblyGuid);

            if (createdNew)
            {
                WM_TASKBAR_CREATED = NativeMethods.RegisterWindowMessage("TaskbarCreated");
                if (WM_TASKBAR_CREATED != 0)
                {
                    // This lets the TaskbarCreated broadcast through the window message filter; a
                    // failure is only logged.
                    bool bRet = NativeMethods.ChangeWindowMessageFilter(WM_TASKBAR_CREATED, NativeMethods.ChangeWindowMessageFilterFlags.Add);
                    if (!bRet)
                    {
                        LoggingManager.Logger.LogError("RunOnceCheck::Error in calling NativeMethods.ChangeWindowMessageFilter() for WM_TASKBAR_CREATED!!!");
                    }
                }
                else
                {
                    LoggingManager.Logger.LogError("RunOnceCheck::Error in registering WM_TASKBAR_CREATED!!!");
                }
            }
            return createdNew;
        }

        public static void SendPopupSettingsMessage()
        {
            // Posted to all top-level windows, and only a window that knows the registered id
            // reacts.
            NativeMethods.PostMessage((IntPtr)NativeOnlyConstants.HWND_BROADCAST, WM_POPUP_SETTINGS_WINDOW, IntPtr.Zero, IntPtr.Zero);
        }

        public static void SendRefreshKnobsMessage()
        {
            NativeMethods.PostMessage((IntPtr)NativeOnlyConstants.HWND_BROADCAST, WM_UPDATE_KNOBS, IntPtr.Zero, IntPtr.Zero);
        }

        public static void Exit()
        {
            ProgramMutex.ReleaseMutex();
        }
    }

    class Utility
    {
        public static string ToolName
        {
            get
            {
                // GetCallingAssembly makes the result come from the assembly whose code reads this
                // property.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
                System.Reflection.AssemblyDescriptionAttribute attribute =
                    System.Attribute.GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyDescriptionAttribute))
                        as System.Reflection.AssemblyDescriptionAttribute;
                return attribute.Description;
            }
        }

        public static string CopyRight
        {
            get
            {
                return Resources.ApplicationResources.IntelCopyright;
            }
        }

        public static string AssemblyGuid
        {
            get
            {
                // This reads the entry assembly's Guid attribute and returns an empty string when
                // there is none.
                object[] attributes = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false);
                if (attributes.Length == 0)
                {
                    return string.Empty;
                }
                return ((System.Runtime.InteropServices.GuidAttribute)attributes[0]).Value;
            }
        }

        public static string TechnologyGeneralName
        {
            get
            {
                return Resources.ApplicationResources.IRST;
            }
        }

        public static string TechnologyName
        {
            get
            {
                return Resources.ApplicationResources.IRSTRegisterd;
            }
        }

        public static string LocalizedToolName
        {
            get
            {
                return Resources.ApplicationResources.IRSTApplicationName;
            }
        }

        public static string ParenthesesToolName
        {
            get
            {
                return Resources.ApplicationResources.IRSTApplicationParenthesesName;
            }
        }
    }
}
