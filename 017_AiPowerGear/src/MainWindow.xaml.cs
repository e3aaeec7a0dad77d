/*
 * Runs as a hidden window that waits two seconds, acts once on the mode given as the second
 * command-line argument, and then closes. The "eco" and "optimus" modes show a Windows toast with
 * a localized dismiss button, and the "reset" mode deletes a registry value. The toast activation
 * handler is registered in the constructor before the timer starts. When a toast or its button is
 * activated, the handler writes "0" to PowerGearMsg.txt and sets AiPowerGearToast under
 * HKLM\Software\GccRGBFusion, the value that reset removes.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Resources;
using System.Globalization;
using Ai_Power_Gear.Properties;

namespace Ai_Power_Gear
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Acts as a one-shot delay, because the tick handler stops it before doing anything else.
        /// </summary>
        readonly DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Stays empty when no mode argument is passed; an empty string contains none of the mode
        /// words, so the tick only closes the window.
        /// </summary>
        string myMode = string.Empty;

        public MainWindow( )
        {
            InitializeComponent();
            // The window is never shown; all the work happens in this constructor and in the timer
            // tick.
            this.Hide();
            _timer.Tick += OnTickCloudMatrix;
            _timer.Interval = TimeSpan.FromSeconds( 2 );
            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the program path and args[1] is the mode, so launching with "app.exe eco"
            // sets myMode to "eco"; any further arguments are ignored.
            if (args.Length > 1)
            {
                
                Console.WriteLine("----------------" + args[0]);
                myMode = args[1];
            }
            else{
                Console.WriteLine(args[0]);
            }
            
            doToastAction();
            _timer.Start();
        }

        private void doToastAction( )
        {
            // Raised when the user activates one of this app's toasts or its button; the work is
            // run through the dispatchers so that it happens on the UI thread.
            ToastNotificationManagerCompat.OnActivated += toastArgs => {
                // Obtain the arguments from the notification
                ToastArguments args = ToastArguments.Parse( toastArgs.Argument );
                
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The relative path resolves against the current working directory, and
                        // StreamWriter overwrites any existing file, so the file always holds just
                        // "0" afterwards.
                        using (StreamWriter sw = new StreamWriter("PowerGearMsg.txt"))
                        {
                            sw.WriteLine("0");
                        }
                        // CreateSubKey opens the key if it exists or creates it, and writing under
                        // LocalMachine needs write access to that hive.
                        RegistryKey rk = Registry.LocalMachine;
                        RegistryKey sk = rk.CreateSubKey("Software\\GccRGBFusion");
                        if (sk != null)
                        {
                            sk.SetValue("AiPowerGearToast", "0");
                            sk.Close();
                        }
                        rk.Close();
                    });
                }));
            };
        }

        private void OnTickCloudMatrix( object sender, EventArgs e )
        {
            // Stopping first keeps the tick from running again while the toast or registry work is
            // in progress.
            _timer.Stop();
            // Modes are tested by substring in this order, so a mode such as "eco-optimus" shows
            // only the eco toast.
            if( myMode.Contains("eco") ) {
                neverEco();
            } else if( myMode.Contains("optimus") ) {
                neverOptimus();
            } else if( myMode.Contains("reset") ) {
                resetCurrentDataOfRegistry();
            }
            Close();
        }

        /// <summary>
        /// Picks the button label by substring match on the culture name, so "de-DE" gives
        /// "Schließen", while any culture not listed, such as "de-AT", keeps "Dismiss".
        /// </summary>
        private void neverEco( ) {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            string strDismiss = "Dismiss";
            if( ci.ToString().Contains("zh-TW") ) {
                strDismiss = "關閉通知";
            } else if(ci.ToString().Contains("zh-CN")) {
                strDismiss = "关闭通知";
            } else if(ci.ToString().Contains("ja-JP")) {
                strDismiss = "閉じる";
            } else if(ci.ToString().Contains("de-DE")) {
                strDismiss = "Schließen";
            } else if(ci.ToString().Contains("ko-KR")) {
                strDismiss = "닫기";
            } else if(ci.ToString().Contains("es-ES")) {
                strDismiss = "Cerrar";
            } else if(ci.ToString().Contains("fr-FR")) {
                strDismiss = "Fermer";
            } else if(ci.ToString().Contains("ru-RU")) {
                strDismiss = "Закрыть";
            } else if(ci.ToString().Contains("pl-PL")) {
                strDismiss = "Zamknij";
            }
            try
            {
                // The toast carries action and conversationId as its launch arguments, while the
                // button carries action=reply; background activation means a button click raises
                // OnActivated without bringing a window forward.
                var content = new ToastContentBuilder()
                    .AddArgument("action", "viewConversation")
                    .AddArgument("conversationId", 9813)
                    .AddText("")
                    .AddText("Turn off GPU for power saving")
                    .AddButton(new ToastButton()
                        .SetContent(strDismiss)
                        .AddArgument("action", "reply")
                        .SetBackgroundActivation());
                // Any failure to build or show the toast is swallowed, and the window still closes
                // after the tick.
                content.Show();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same label selection and toast layout as neverEco; only the body text differs.
        /// </summary>
        private void neverOptimus( ) {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            string strDismiss = "Dismiss";
            if( ci.ToString().Contains("zh-TW") ) {
                strDismiss = "關閉通知";
            } else if(ci.ToString().Contains("zh-CN")) {
                strDismiss = "关闭通知";
            } else if(ci.ToString().Contains("ja-JP")) {
                strDismiss = "閉じる";
            } else if(ci.ToString().Contains("de-DE")) {
                strDismiss = "Schließen";
            } else if(ci.ToString().Contains("ko-KR")) {
                strDismiss = "닫기";
            } else if(ci.ToString().Contains("es-ES")) {
                strDismiss = "Cerrar";
            } else if(ci.ToString().Contains("fr-FR")) {
                strDismiss = "Fermer";
            } else if(ci.ToString().Contains("ru-RU")) {
                strDismiss = "Закрыть";
            } else if(ci.ToString().Contains("pl-PL")) {
                strDismiss = "Zamknij";
            }
            try
            {
                var content = new ToastContentBuilder()
                    .AddArgument("action", "viewConversation")
                    .AddArgument("conversationId", 9813)
                    .AddText("")
                    .AddText("Auto switch for power saving and performance")
                    .AddButton(new ToastButton()
                        .SetContent(strDismiss)
                        .AddArgument("action", "reply")
                        .SetBackgroundActivation());
                content.Show();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the same toast as neverOptimus but with a fixed English button label, whatever the
        /// culture.
        /// </summary>
        private void testClicked( object sender, EventArgs e ) {
            try
            {
                var content = new ToastContentBuilder()
                    .AddArgument("action", "viewConversation")
                    .AddArgument("conversationId", 9813)
                    .AddText("")
                    .AddText("Auto switch for power saving and performance")
                    .AddButton(new ToastButton()
                        .SetContent("Never show again.")
                        .AddArgument("action", "reply")
                        .SetBackgroundActivation());
                content.Show();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens HKCU\Software\GCC, creating it if needed, and reads the named value as a string.
        /// It returns an empty string when the value is missing, or when reading or casting fails,
        /// for example on a DWORD value.
        /// </summary>
        public string readCurrentDataOfRegistry( string registryTitle ) {
            string currentData = string.Empty;
            try
            {
                RegistryKey rk_cu = Registry.CurrentUser;
                RegistryKey sk_cu = rk_cu.CreateSubKey("Software\\GCC");
                string cpu_id_value_string = (string)sk_cu.GetValue(registryTitle);
                sk_cu.Close();
                rk_cu.Close();
                if (cpu_id_value_string != null)
                {
                    currentData = cpu_id_value_string;
                }
            }
            catch
            {
            }
            return currentData;
        }

        /// <summary>
        /// Runs for the "reset" mode and removes the AiPowerGearToast value that toast activation
        /// sets.
        /// </summary>
        public void resetCurrentDataOfRegistry( ) {
            try {
                RegistryKey rk = Registry.LocalMachine;
                // Removes the value the toast button writes. If Software\GccRGBFusion is absent,
                // OpenSubKey returns null and the call throws. If AiPowerGearToast is absent,
                // DeleteValue throws. Both cases are swallowed, so reset does nothing when there
                // is nothing to remove.
                rk.OpenSubKey("Software\\GccRGBFusion",true ).DeleteValue("AiPowerGearToast");
            } catch {
            }
        }
    }
}
