/*
 * Subscribes to two WMI event classes in the local root\WMI namespace and forwards each payload to
 * subscribers of wmiEventHandler through WmiNotify, passing brightness changes as a float and ACPI
 * event data as a byte array. WmiFunc must run first, because it creates the watchers that the
 * start, stop and restart methods act on. The watchers are static fields, so every instance shares
 * them. A separate parser takes 32-byte ACPI packets and records a fan flag in the registry.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Automation;


namespace ucNotebook.Helper
{
    #region

    public class EventWatcherAsync
    {
        #region diffused_area

        private const byte PageUpKey = 0x21;
        private const byte UpArrow = 0x28;
        private const byte KEYEVENTF_EXTENDEDKEY = 0x0001;
        private const byte KEYEVENTF_KEYUP = 0x0002;
        private const byte CtrlKey = 0x11; // Ctrl key
        private const byte CKey = 0x43; // C key
        private const byte EnterKey = 0x0D; // VK_RETURN
        private const byte TabKey = 0x09; // VK_TAB
        private const byte F24 = 0x87; // VK_F24
        private const byte LWIN = 0x5B; // VK_LWIN

        /// <summary>
        /// Imports the user32 keybd_event function, which synthesizes a key press or release from a
        /// virtual-key code; passing KEYEVENTF_KEYUP in dwFlags produces the release.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, IntPtr dwExtraInfo);

        /// <summary>
        /// Monitor wmi event and make appropriate response.
        /// </summary>
        private static ManagementEventWatcher Watcher;
        /// <summary>
        /// Holds the ACPI event subscription, while Watcher holds the brightness one; another call
        /// to WmiFunc replaces both.
        /// </summary>
        private static ManagementEventWatcher Watcher1;
        private static ManagementEventWatcher Watcher2;

        /// <summary>
        /// Subscribers get the payload as the sender argument and EventArgs.Empty as the args, so
        /// they must check its runtime type: float for brightness, byte[] for ACPI data.
        /// </summary>
        public event EventHandler wmiEventHandler;

        /// <summary>
        /// Called from EventArrived callbacks, which ManagementEventWatcher raises on a background
        /// thread, so WPF subscribers must marshal to the dispatcher before touching UI.
        /// </summary>
        public void WmiNotify(Object data)
        {
            if (wmiEventHandler != null)
                wmiEventHandler(data, EventArgs.Empty);
        }

        /// <summary>
        /// Connects and starts both watchers; any exception is printed and swallowed, which skips
        /// the remaining steps and can leave a watcher null or not yet started.
        /// </summary>
        public void WmiFunc()
        {
            try
            {


                String strHost = "localhost";

                ManagementScope scope;
                // With "localhost" the else branch runs, and null connection options mean the
                // current user's credentials are used.
                if (!strHost.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                {
                    ConnectionOptions options = new ConnectionOptions();
                    options.Username = "";
                    options.Password = "";
                    options.Authority = "ntlmdomain:DOMAIN";
                    scope = new ManagementScope(string.Format("\\\\{0}\\root\\WMI", strHost), options);
                }
                else
                {
                    scope = new ManagementScope(string.Format("\\\\{0}\\root\\WMI", strHost), null);
                }
                // Connecting before any watcher is built makes scope errors surface here rather
                // than at Start.
                scope.Connect();
                /////
                string wql = "Select * From WmiMonitorBrightnessEvent";
                Watcher = new ManagementEventWatcher(scope, new EventQuery(wql));
                // The handler is attached before Start so that no event arriving right after Start
                // is missed.
                Watcher.EventArrived += new EventArrivedEventHandler(WmiEventHandler);
                Watcher.Start();
                ////
                string wql1 = "SELECT * FROM GB_WMIACPI_Event";
                Watcher1 = new ManagementEventWatcher(scope, new EventQuery(wql1));
                Watcher1.EventArrived += new EventArrivedEventHandler(WmiEventHandler1);
                Watcher1.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        #endregion

        #region hatching_area

        private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                string type = e.NewEvent.Properties["Hive"].Value.ToString();
                string path = e.NewEvent.Properties["KeyPath"].Value.ToString();
                string valueName = e.NewEvent.Properties["ValueName"].Value.ToString();
            }
            catch (Exception ee)
            {
                ee.Message.ToString();
            }
        }

        /// <summary>
        /// Monitor Wmi Event
        /// </summary>
        /// <param name="flag">true-start or false-stop</param>
        public static void BrightnessMonitor(bool flag)
        {
            // Static, so it acts on the watcher created by any instance and does nothing until
            // WmiFunc has run.
            if (Watcher != null)
            {
                if (flag) Watcher.Start();
                else Watcher.Stop();
            }
        }

        private void WmiEventHandler(object sender, EventArrivedEventArgs e)
        {
            if (e.NewEvent.Properties["Brightness"].Value != null)
            {
                // Unboxing with (byte) succeeds only if the boxed value is a byte; for example, 75
                // becomes 75.0f before notification.
                byte b = (byte)e.NewEvent.Properties["Brightness"].Value;
                WmiNotify((float)b);
            }
        }

        private void WmiEventHandler1(object sender, EventArrivedEventArgs e)
        {
            // A null Data value is dropped and never reaches subscribers.
            if (e.NewEvent.Properties["Data"].Value != null)
            {
                WmiNotify((byte[])e.NewEvent["Data"]);
            }
        }

        private void HandleWMIACPIEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // Throws InvalidCastException if EventDetail is not a byte array; this is caught
                // and printed below.
                ParseWMIEventData((byte[])e.NewEvent["EventDetail"]);
            }
            catch (Exception oException)
            {
                Console.WriteLine(oException.ToString());
            }
        }


        /// <summary>
        /// Parse event data
        /// </summary>
        /// <param name="evBytes"></param>
        private void ParseWMIEventData(byte[] evBytes)
        {
            try
            {
                // Packets of any other length are ignored without notice.
                if (32 == evBytes.GetLength(0)) // Check packet size is 32
                {
                    if (evBytes[1] == 0x03)   //Events are sent to overclock and fan speed
                    {
                        // A value of 0x01 writes FanMax 1, and any other value writes 0; both
                        // branches also set NotifyChange to 1.
                        if (evBytes[3] == 0x01)
                        {
                            Microsoft.Win32.RegistryKey userRoot;
                            // CreateSubKey opens the key or creates it under HKLM, which needs
                            // write access to that hive; a denial throws and is caught below.
                            userRoot = Registry.LocalMachine.CreateSubKey("SOFTWARE\\GCC");
                            if (userRoot != null)
                            {
                                userRoot.SetValue("FanMax", 1);
                                userRoot.SetValue("NotifyChange", 1);
                                userRoot.Close();
                            }
                        }
                        else
                        {
                            Microsoft.Win32.RegistryKey userRoot;
                            userRoot = Registry.LocalMachine.CreateSubKey("SOFTWARE\\GCC");
                            if (userRoot != null)
                            {
                                userRoot.SetValue("FanMax", 0);
                                userRoot.SetValue("NotifyChange", 1);
                                userRoot.Close();
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

        }

        /// <summary>
        /// Temporarily prevent event reporting
        /// </summary>
        public void StopMonitorWMIEvent()
        {
            // Stop keeps each watcher and its handler attached, so RestartMonitorWMIEvent can
            // resume it with Start.
            if (Watcher != null) Watcher.Stop();
            if (Watcher1 != null) Watcher1.Stop();
        }

        /// <summary>
        /// Resume event reporting
        /// </summary>
        public void RestartMonitorWMIEvent()
        {
            if (Watcher != null) Watcher.Start();
            if (Watcher1 != null) Watcher1.Start();
        }

        /// <summary>
        /// APP need close monitor
        /// </summary>
        public void CloseMonitorWMIACPIEvent()
        {
            // After Dispose the watcher cannot be started again.
            Watcher2.Dispose();
        }

        #endregion
    }

    #endregion
}
