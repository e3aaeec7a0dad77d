/*
 * Switches an NVIDIA GPU and its companion devices off and on by chaining one-shot
 * DispatcherTimers. Each Tick handler stops its own timer, runs one device step and then starts
 * the next timer. Devices are toggled three ways: by running DevManView.exe with a device name, by
 * DeviceHelper calls with a class GUID and instance ID, and by a WMI method that sets the GPU
 * power; the adapter name comes from a Win32_VideoController query and is cached in myNvidiaName.
 * A chain starts from a button, from a WM_COPYDATA text sent to the window, or from the hdmi
 * command-line argument, which runs a hidden start-up sequence and then closes the window. A named
 * mutex stops a second instance.
 */
using DisableDevice;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Threading;  

using System.Windows;
using System.Windows.Interop;

namespace WpfAppDisableGpu
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// myMode starts as Optimus; the hdmi start-up path sets AdvancedOptimus, and the second
        /// Optimus stage acts only while that value holds.
        /// </summary>
        public enum AiPowerMode
        {
            Cpu=0, 
            Gpu=1, 
            Optimus=2, 
            AdvancedOptimus=3,
            CpuInit=4
        }

        /// <summary>
        /// Managed mirror of the Win32 structure that a WM_COPYDATA lParam points to; the
        /// sequential layout and field order must match it for Marshal.PtrToStructure to read the
        /// right fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// lpData is read as a pointer to a null-terminated ANSI string, so the sender must
            /// send single-byte text with a terminator; cbData is not used to bound the read.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// WndProc acts on this message only.
        /// </summary>
        const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Held in a static field so the mutex stays referenced for the life of the process; while
        /// it exists, a later instance opening the same name gets isNewInstance false.
        /// </summary>
        private static System.Threading.Mutex mtx;
        private static String appGuid = "{789414C2-E39F-4F63-180F-6B1C974D52E9}"; 

        /// <summary>
        /// Filled by getDisplayAdapters. While it is empty, DevDisEnClicked does nothing for any
        /// device, so each chain looks the name up before its first DevManView step.
        /// </summary>
        string myNvidiaName = String.Empty;
        /// <summary>
        /// PIDs of GPU processes from the latest nvidia-smi run; killClicked ends these, so it only
        /// has work after doNvidiaSMI_getProcess has filled the list.
        /// </summary>
        List<int> listGpuAppId = new List<int>();


        // timer
        DispatcherTimer _timerNvAudioOff = new DispatcherTimer();
        DispatcherTimer _timerNvAudioOn = new DispatcherTimer();
        DispatcherTimer _timerNvVirtualWaveOn = new DispatcherTimer();
        DispatcherTimer _timerPlatformOff = new DispatcherTimer();
        DispatcherTimer _timerGpuDisable = new DispatcherTimer();
        DispatcherTimer _timerGpuPowerOff = new DispatcherTimer();
        DispatcherTimer _timerGpuPowerOn = new DispatcherTimer();
        DispatcherTimer _timerGpuEnable = new DispatcherTimer();
        DispatcherTimer _timerPlatformOn = new DispatcherTimer();
        /// <summary>
        /// When ticked, it calls DeviceHelper.SetDeviceEnabledStop on a fixed HD audio instance and
        /// then hands over to _timerNvAudioOff.
        /// </summary>
        DispatcherTimer _timerNvAudioBeforeOff = new DispatcherTimer();
        DispatcherTimer _timerInit = new DispatcherTimer();

        /// <summary>
        /// Holds the first command-line argument after the program path; the value hdmi hides the
        /// window and selects the automatic sequence in OnInitTick.
        /// </summary>
        string myModeAction = String.Empty;

        DispatcherTimer _timerOptimus_stage1 = new DispatcherTimer();
        DispatcherTimer _timerOptimus_stage2 = new DispatcherTimer();
        DispatcherTimer _timerClose = new DispatcherTimer();

        /// <summary>
        /// Holds the PID of the last nvidia-smi row parsed; listGpuAppId keeps all of them.
        /// </summary>
        int myProcess = 0;
        Process devManViewProc1 = null;

        public MainWindow()
        {
            InitializeComponent();

            // prevent duplicate-call
            bool isNewInstance;
            // With initiallyOwned false, this call only detects whether the name already exists;
            // isNewInstance false means another instance created it, and this one exits with code
            // 1.
            MainWindow.mtx = new Mutex(false, MainWindow.appGuid, out isNewInstance);
            try
            {
                if (!isNewInstance)
                {
                    Environment.Exit(1);
                }
            }
            catch {
                this.Close();
            }

            // GetCommandLineArgs puts the program path at index 0, so a mode word is present only
            // when Length exceeds 1.
            String[] myArgs = Environment.GetCommandLineArgs();
            if ( myArgs.Length > 1 )
            {
                Console.WriteLine("----------------" + myArgs[0]);
                myModeAction = myArgs[1];
                if (myModeAction == "hdmi")
                {
                    // In hdmi mode the window is hidden at once; the sequence then runs without
                    // user input and ends by closing the window.
                    this.Hide();
                }
            }
            else
            {
                Console.WriteLine(myArgs[0]);
            }


            // The disable chain runs _timerNvAudioOff (5 s), _timerPlatformOff (3 s),
            // _timerGpuDisable (2 s) and _timerGpuPowerOff (3 s). Power-off therefore comes about
            // 13 s after the virtual audio device is disabled, plus the time each DevManView run
            // takes, because each handler starts the next timer only after its tool has exited.
            _timerNvAudioOff.Tick += new EventHandler(OnNvAudioOffTick);
            _timerNvAudioOff.Interval = TimeSpan.FromSeconds(5);

            _timerNvAudioBeforeOff.Tick += new EventHandler(OnNvAudioBeforeOffTick);
            _timerNvAudioBeforeOff.Interval = TimeSpan.FromSeconds(5);

            _timerNvAudioOn.Tick += new EventHandler(OnNvAudioOnTick);
            _timerNvAudioOn.Interval = TimeSpan.FromSeconds(5);

            _timerNvVirtualWaveOn.Tick += new EventHandler(OnNvVirtualWaveOnTick);
            _timerNvVirtualWaveOn.Interval = TimeSpan.FromSeconds(5);

            _timerPlatformOff.Tick += new EventHandler(OnPlatformOffTick);
            _timerPlatformOff.Interval = TimeSpan.FromSeconds(3);

            _timerGpuDisable.Tick += new EventHandler(OnGpuDisableTick);
            _timerGpuDisable.Interval = TimeSpan.FromSeconds(2);

            _timerGpuPowerOff.Tick += new EventHandler(OnGpuPowerOffTick);
            _timerGpuPowerOff.Interval = TimeSpan.FromSeconds(3);


            // The enable chain runs _timerGpuPowerOn (1 s), _timerGpuEnable (4 s),
            // _timerPlatformOn (2 s), _timerNvAudioOn (5 s) and _timerNvVirtualWaveOn (5 s), about
            // 17 s in all. It brings the devices back in exactly the reverse of the disable order.
            _timerPlatformOn.Tick += new EventHandler(OnPlatformOnTick);
            _timerPlatformOn.Interval = TimeSpan.FromSeconds(2);

            _timerGpuEnable.Tick += new EventHandler(OnGpuEnableTick);
            _timerGpuEnable.Interval = TimeSpan.FromSeconds(4);

            _timerGpuPowerOn.Tick += new EventHandler(OnGpuPowerOnTick);
            _timerGpuPowerOn.Interval = TimeSpan.FromSeconds(1);

            if ( myNvidiaName == String.Empty )
            {
            }

            // The start-up decision runs from the dispatcher 1 s after the constructor has
            // returned, not inside it.
            _timerInit.Tick += new EventHandler(OnInitTick);
            _timerInit.Interval = TimeSpan.FromSeconds(1);

            // The hdmi sequence runs stage 1 after 0.5 s and stage 2 4 s later; if stage 2
            // succeeds, _timerClose closes the window 5 s after that.
            _timerOptimus_stage1.Tick += new EventHandler(OnOptimus_stage1_Tick);
            _timerOptimus_stage1.Interval = TimeSpan.FromMilliseconds(500);

            _timerOptimus_stage2.Tick += new EventHandler(OnOptimus_stage2_Tick);
            _timerOptimus_stage2.Interval = TimeSpan.FromSeconds(4);

            _timerClose.Tick += new EventHandler(OnClose_Tick);
            _timerClose.Interval = TimeSpan.FromSeconds(5);

            _timerInit.Start();
        }

        void OnInitTick( object sender, EventArgs e )
        {
            _timerInit.Stop();

            // Any mode word other than hdmi, or none, leaves the window waiting for buttons or
            // WM_COPYDATA messages.
            if (myModeAction == "hdmi")
            {
                this.myMode = AiPowerMode.AdvancedOptimus;
                _timerOptimus_stage1.Start();
            }
        }

        void OnOptimus_stage1_Tick(object sender, EventArgs e)
        {
            _timerOptimus_stage1.Stop();

            // The tool is started with the argument optimus only if it exists under the working
            // directory, and it is not waited for.
            synchNorranoShortcut("optimus");

            PowerOnClicked();
            // Puts 1 s between the power-on WMI call and the device rescan; the dispatcher
            // processes nothing during the sleep.
            Thread.Sleep(1000);

            // The pnputil rescan finishes before stage 2 is scheduled, because DeviceManagerNotify
            // waits for it.
            DeviceManagerNotify();

            _timerOptimus_stage2.Start();
        }

        void OnOptimus_stage2_Tick(object sender, EventArgs e)
        {
            _timerOptimus_stage2.Stop();

            // Acts only if myMode is still AdvancedOptimus, the value OnInitTick set before
            // starting stage 1.
            if ( myMode == AiPowerMode.AdvancedOptimus )
            {
                try
                {
                    // The platform device is enabled only when WMI lists an adapter whose
                    // description contains nvidia. If none is found, or anything here throws,
                    // _timerClose is not started and the hidden window stays open.
                    if (getDisplayAdapters_Nvidia() !=
                        String.Empty)
                    {
                        EnableNvidia_Platform(true);
                        _timerClose.Start();
                    }
                }
                catch 
                { 
                }
            }
        }

        void OnClose_Tick(object sender, EventArgs e)
        {
            _timerClose.Stop();
            this.Close();
        }

        /// <summary>
        /// Builds the tool path from Environment.CurrentDirectory, the working directory rather
        /// than the executable's folder. It returns false without starting anything when the file
        /// is missing, and true as soon as the tool has been started.
        /// </summary>
        bool synchNorranoShortcut( string myModeType)
        {
            Process _proc = new Process();
            String myPath = System.Environment.CurrentDirectory;
            _proc.StartInfo.FileName = myPath + "\\Lib\\GBT_Notebook\\Ai Power Gear.exe";

            if (!File.Exists(_proc.StartInfo.FileName))
            {
                return false;
            }

            _proc.StartInfo.Arguments = myModeType;
            // UseShellExecute false with CreateNoWindow runs the tool directly, without a console
            // window.
            _proc.StartInfo.UseShellExecute = false;
            _proc.StartInfo.CreateNoWindow = true;
            _proc.Start();

            return true;
        }

        /// <summary>
        /// Toggles the platform device through DeviceHelper by class GUID and a fixed ACPI instance
        /// ID, so unlike DevDisEnClicked it does not depend on myNvidiaName.
        /// </summary>
        public void EnableNvidia_Platform( bool enable )
        {
            string dComponent = "{62f9c741-b25a-46ce-b54c-9bccce08b6f2}";
            string deviceId = @"ACPI\NVDA0820\NPCF";

            var guid = new Guid(dComponent);
            DisableDevice.DeviceHelper.SetDeviceEnabled(guid, deviceId, enable);
        }

        /// <summary>
        /// Returns the matching Description, or an empty string if no adapter matches; unlike
        /// getDisplayAdapters it leaves myNvidiaName and the status board untouched.
        /// </summary>
        public string getDisplayAdapters_Nvidia()
        {
            string myResult = String.Empty;

            ManagementObjectSearcher myVideoObject = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");

                string myAdapterName=String.Empty;
                string myAdapterID = String.Empty;
            foreach (ManagementObject obj in myVideoObject.Get())
            {
                myAdapterName = String.Empty;
                myAdapterID = String.Empty;
                foreach (PropertyData data in obj.Properties)
                {
                    if (data.Name == "Description")
                    {
                        // ToLower makes the test case-insensitive, so a Description such as NVIDIA
                        // GeForce matches.
                        if (data.Value.ToString().ToLower().Contains("nvidia"))
                        {
                            myResult = data.Value.ToString();
                            // break leaves only the property loop. The outer loop goes on, so with
                            // several matching adapters the one enumerated last is returned.
                            break;
                        }
                    }
                }
            }

            return myResult;
        }


        /// <summary>
        /// Registers WndProc on the window's HWND source, the same hook that OnSourceInitialized
        /// adds.
        /// </summary>
        void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// The HWND exists only once the source is initialized, so the hook is added here rather
        /// than in the constructor; from then on every window message passes through WndProc.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                IntPtr handle = source.Handle;
                source.AddHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// For message 1 it adds ok to the status board; it leaves handled unchanged and returns
        /// zero.
        /// </summary>
        private IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr lParam, IntPtr wParam, ref bool handled)
        {
            switch (msg)
            {
                case 1:
                    statusBoard.Items.Add("ok");
                    break;
            }
            return IntPtr.Zero;
        }  



        AiPowerMode myMode = AiPowerMode.Optimus;

        /// <summary>
        /// Acts only on WM_COPYDATA and logs every text it receives. The text optimus starts the
        /// enable chain and any other text starts the disable chain. handled stays false, so WPF
        /// still processes the message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
if ( msg == WM_COPYDATA)
            {
                COPYDATASTRUCT myCopy = new COPYDATASTRUCT();
                // lParam points to the sender's structure, which is valid only during this call,
                // so the text is read out here.
                myCopy = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

                string myText = myCopy.lpData;
                    statusBoard.Items.Add(myText);

                if (myText == "optimus")
                {
                    _timerGpuPowerOn.Start();
                }
                else
                {
                    // The name is looked up before disabling, because DevDisEnClicked returns at
                    // once while myNvidiaName is empty.
                    if (myNvidiaName == string.Empty)
                    {
                        getDisplayAdapters();
                    }
                    DevDisEnClicked("NVIDIA Virtual Audio Device (Wave Extensible) (WDM)", false);
                    _timerNvAudioOff.Start();
                }


                            
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Static helper with a fixed PCI instance ID, so it matches only a device whose instance
        /// path is exactly this string.
        /// </summary>
        public static void EnableAudioController(bool enable)
        {
            // device-component
            //     pciVen10deDev22bcSubsys95001458Rev01 (Audio)
            // audio machine id
            string dComponent = "{4d36e97d-e325-11ce-bfc1-08002be10318}";
            string deviceId = @"PCI\VEN_10DE&DEV_22BC&SUBSYS_95001458&REV_A1\4&2021F5B&0&0108";
            var guid = new Guid(dComponent);
            DisableDevice.DeviceHelper.SetDeviceEnabled(guid, deviceId, enable);
        }

        void OnPlatformOnTick(object sender, EventArgs e)
        {
            _timerPlatformOn.Stop();

            // Third enable step. DevDisEnClicked still needs myNvidiaName, which OnGpuEnableTick
            // filled.
            DevDisEnClicked("NVIDIA Platform Controllers and Framework", true);
            _timerNvAudioOn.Start();
        }

        void OnGpuPowerOnTick(object sender, EventArgs e)
        {
            _timerGpuPowerOn.Stop();

            // First enable step: the GPU is powered through WMI before any device is enabled, and
            // the adapter enable follows 4 s later.
            PowerOnClicked();

            _timerGpuEnable.Start();
        }

        void OnGpuEnableTick(object sender, EventArgs e)
        {
            _timerGpuEnable.Stop();

            // The name may still be empty if the enable chain is the first action since start-up,
            // so it is looked up here.
            if (myNvidiaName == string.Empty)
            {
                getDisplayAdapters();
            }
            DevDisEnClicked(myNvidiaName, true);

            _timerPlatformOn.Start();
        }

        void OnGpuPowerOffTick( object sender, EventArgs e)
        {
            _timerGpuPowerOff.Stop();

            // Last disable step; no timer is chained after it.
            PowerOffClicked();
        }

        void OnGpuDisableTick( object sender, EventArgs e)
        {
            _timerGpuDisable.Stop();

            // Disables the adapter by its cached name; the power-off follows 3 s later.
            DevDisEnClicked(myNvidiaName, false);

            _timerGpuPowerOff.Start();
        }

        void OnPlatformOffTick(object sender, EventArgs e)
        {
            _timerPlatformOff.Stop();

            DevDisEnClicked("NVIDIA Platform Controllers and Framework", false);

            _timerGpuDisable.Start();
        }

        void OnNvAudioOffTick( object sender, EventArgs e)
        {
            _timerNvAudioOff.Stop();

            // Second disable step, after the virtual audio device; the platform device follows 3 s
            // later.
            DevDisEnClicked("NVIDIA High Definition Audio", false);

            _timerPlatformOff.Start();
        }

        void OnNvAudioBeforeOffTick(object sender, EventArgs e)
        {
            _timerNvAudioBeforeOff.Stop();

            string dComponent = "{4d36e97d-e325-11ce-bfc1-08002be10318}";
            string deviceId = @"HDAUDIO\FUNC_01&VEN_10DE&DEV_00A5&SUBSYS_14589500&REV_1001\5&AE3991E&0&0001";
            var guid = new Guid(dComponent);
            // Passes a fixed HD audio instance ID and true to SetDeviceEnabledStop, then continues
            // with the normal audio-off step 5 s later.
            DisableDevice.DeviceHelper.SetDeviceEnabledStop(guid, deviceId, true);

            _timerNvAudioOff.Start();
        }

        void OnNvAudioOnTick(object sender, EventArgs e)
        {
            _timerNvAudioOn.Stop();

            // Fourth enable step; the virtual audio device follows 5 s later.
            DevDisEnClicked("NVIDIA High Definition Audio", true);
            
            _timerNvVirtualWaveOn.Start();
        }

        void OnNvVirtualWaveOnTick(object sender,  EventArgs e)
        {
            _timerNvVirtualWaveOn.Stop();
            // Final enable step; the virtual audio device, disabled first, comes back last.
            DevDisEnClicked("NVIDIA Virtual Audio Device (Wave Extensible) (WDM)", true);
        }

        void offClicked(object sender, RoutedEventArgs e )
        {
            // Button entry to the disable chain, with the same steps as a WM_COPYDATA text other
            // than optimus.
            if (myNvidiaName == string.Empty)
            {
                getDisplayAdapters();
            }
            DevDisEnClicked("NVIDIA Virtual Audio Device (Wave Extensible) (WDM)", false);
            _timerNvAudioOff.Start();
        }

        void onClicked(object sender, RoutedEventArgs e)
        {
            // Button entry to the enable chain, the same as the optimus message.
            _timerGpuPowerOn.Start();
        }


        /// <summary>
        /// Runs DevManView with /enable or /disable and the name in double quotes, e.g. /disable
        /// "NVIDIA High Definition Audio". The guard tests myNvidiaName, not myName, so audio and
        /// platform devices are also skipped until the adapter has been found. WaitForExit blocks
        /// the UI thread until the tool ends.
        /// </summary>
        void DevDisEnClicked(string myName, bool bEnable)
        {
            statusBoard.Items.Add($"Nvidia GPU Name: {myNvidiaName}");
            if (myNvidiaName == string.Empty) return;

            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            if (bEnable)
            {
                _proc.StartInfo.Arguments = "/enable " + "\"" + myName + "\"";
            }
            else
            {
                _proc.StartInfo.Arguments = "/disable " + "\"" + myName + "\"";
            }

            _proc.Start();
            _proc.WaitForExit();
        }




        void testClicked(object sender, RoutedEventArgs e)
        {
            getDisplayAdapters();
        }

        void testDevDisClicked(object sender, RoutedEventArgs e)
        {
            statusBoard.Items.Add($"Nvidia GPU Name: {myNvidiaName}");
            if (myNvidiaName == string.Empty) return;

            // Ends the listed GPU processes before disabling the adapter; there are processes to
            // end only after nvidia-smi has been run.
            killClicked();

            statusBoard.Items.Add($"Disable Nvidia GPU");
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/disable " + "\"" + myNvidiaName + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        void testDevDisClicked2(object sender, RoutedEventArgs e)
        {
            // Removing double quotes from the typed name keeps the argument a single quoted token
            // for DevManView.
            string myName = testName.Text.Replace("\"", String.Empty);

            statusBoard.Items.Add($"Disable audio");
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/disable " + "\"" + myName + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        void testDevDisClicked2v(object sender, RoutedEventArgs e)
        {
            // Same pattern as the first test box, but reads the second text box.
            string myName = testName2.Text.Replace("\"", String.Empty);

            statusBoard.Items.Add($"Disable audio virtual");
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/disable " + "\"" + myName + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        void testPlatformDisClicked(object sender, RoutedEventArgs e)
        {
            statusBoard.Items.Add($"Nvidia GPU Name: {myNvidiaName}");
            if (myNvidiaName == string.Empty) return;

            // Ends the listed GPU processes first, as testDevDisClicked does, then disables the
            // platform device by its fixed name.
            killClicked();

            string myPlatform = "NVIDIA Platform Controllers and Framework";

            statusBoard.Items.Add($"Disable Nvidia GPU");
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/disable " + "\"" + myPlatform + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }



        /// <summary>
        /// Fills myNvidiaName and logs each matching description. With several adapters whose
        /// descriptions contain nvidia, the last one enumerated wins, because break exits only the
        /// property loop. If none matches, the field keeps its previous value.
        /// </summary>
        void getDisplayAdapters()
        {
            ManagementObjectSearcher myVideoObject = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");

            foreach (ManagementObject obj in myVideoObject.Get())
            {
                foreach (PropertyData data in obj.Properties)
                {
                    if (data.Name == "Description")
                    {
                        if (data.Value.ToString().ToLower().Contains("nvidia"))
                        {
                            statusBoard.Items.Add($"{data.Value.ToString()}");
                            myNvidiaName = data.Value.ToString();
                            break;
                        }
                    }
                }
            }
        }

        void testDevEnClicked(object sender, RoutedEventArgs e)
        {
            // Returns silently, without logging, when no adapter has been found.
            if (myNvidiaName == string.Empty) return;

            statusBoard.Items.Add($"Enable Nvidia GPU");
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/enable " + "\"" + myNvidiaName + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        void testDevEnClicked2(object sender, RoutedEventArgs e)
        {
            // Quotes are stripped for the same reason as in testDevDisClicked2.
            string myName = testName.Text.Replace("\"", String.Empty);

            statusBoard.Items.Add($"Enable audio");
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/enable " + "\"" + myName + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        void testDevEnClicked2v(object sender, RoutedEventArgs e)
        {
            string myName = testName2.Text.Replace("\"", String.Empty);

            statusBoard.Items.Add($"Enable audio virtual");
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/enable " + "\"" + myName + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        void testPlatformEnClicked(object sender, RoutedEventArgs e)
        {
            // Requires the adapter name only as a gate; the device enabled is the platform device,
            // given by its fixed name.
            if (myNvidiaName == string.Empty) return;

            statusBoard.Items.Add($"Enable Nvidia Platform");
            string myPlatform = "NVIDIA Platform Controllers and Framework";
            Process _proc = new Process();
            _proc.StartInfo.FileName = "DevManView.exe";
            _proc.StartInfo.Arguments = "/enable " + "\"" + myPlatform + "\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        void NvSmiClicked(object sender, RoutedEventArgs e)
        {
            statusBoard.Items.Add($"run Nvidia-SMI");
            doNvidiaSMI_getProcess();
        }

        void doNvidiaSMI_getProcess()
        {
            // The list is rebuilt on every run, so PIDs from an earlier snapshot are dropped.
            if ( listGpuAppId.Count > 0 )
            {
                listGpuAppId.Clear();
            }

            // The output is read to the end of the stream, so the call blocks the UI thread until
            // nvidia-smi closes its output.
            ProcessStartInfo myStartInfo = new ProcessStartInfo(
    "C:\\Windows\\System32\\nvidia-smi.exe");
            myStartInfo.UseShellExecute = false;
            myStartInfo.RedirectStandardOutput = true;
            myStartInfo.CreateNoWindow = true;

            System.Diagnostics.Debug.Write("Test1 \n");

            var proc = Process.Start(myStartInfo);
            using (StreamReader reader = proc.StandardOutput)
            {
                string resLine = String.Empty;
                while ((resLine = reader.ReadLine()) != null)
                {
                    // Only lines containing N/A are treated as process rows; the other table lines
                    // are ignored.
                    if (resLine.IndexOf("N/A") > -1)
                    {
                        // Splitting on runs of spaces turns a row such as | 0 N/A N/A 1234 C+G
                        // app.exe | into |, 0, N/A, N/A, 1234, C+G, …, so index 4 is the PID and
                        // index 5 the type.
                        string[] myws = System.Text.RegularExpressions.Regex.Split(resLine, " +");
                        if (myws.Length > 5)
                        {
                            // Keeps rows of type C or C+G; a row of type G alone is skipped.
                            if ((myws[5] == "C") || (myws[5] == "C+G"))
                            {
                                // Convert.ToInt32 throws if field 4 is not a number, and nothing
                                // inside this method catches that exception.
                                myProcess = Convert.ToInt32(myws[4]);
                                listGpuAppId.Add(myProcess);
                            }
                        }
                    }
                }
                if (listGpuAppId.Count > 0)
                {
                    foreach (int myAppId in listGpuAppId)
                    {
                        // The PIDs come from a snapshot. A process that has ended since nvidia-smi
                        // ran, or that cannot be opened, is left off the board.
                        try
                        {
                            Process processGet = Process.GetProcessById(myAppId);
                            string myPath = processGet.MainModule.FileName;
                            // Takes the text after the last backslash and strips .exe after
                            // lowercasing, e.g. C:\Games\Play.EXE gives play.
                            int myPos = myPath.LastIndexOf("\\");
                            string myName = myPath.Substring(myPos + 1);
                            statusBoard.Items.Add($"{myName.ToLower().Replace(".exe",String.Empty)}");
                        }
                        catch { }
                    }
                }
            }
        }

        void doNotifyDeviceManager()
        {
            ProcessStartInfo myStartInfo = new ProcessStartInfo(
                "C:\\Windows\\System32\\pnputil.exe");
            myStartInfo.UseShellExecute = false;
            myStartInfo.RedirectStandardOutput = true;
            myStartInfo.CreateNoWindow = true;

            var proc = Process.Start(myStartInfo);
            using (StreamReader reader = proc.StandardOutput)
            {
            }
        }

        /// <summary>
        /// Kills each PID from the last nvidia-smi snapshot; a process that has ended or cannot be
        /// opened throws and is skipped. The list is not cleared afterwards.
        /// </summary>
        void killClicked()
        {
            if ( listGpuAppId.Count > 0 )
            {
                statusBoard.Items.Add($"Kill Gpu Applications.");
                foreach (int myAppId in listGpuAppId)
                {
                    try
                    {
                        Process processGet = Process.GetProcessById(myAppId);
                        processGet.Kill();
                    }
                    catch { }
                }
            }
        }




        private void PowerOffClicked(object sender, RoutedEventArgs e)
        {
            PowerOffClicked();
        }

        /// <summary>
        /// Invokes SetNvPowerConfig on the GB_WMIACPI_Set class in root\WMI with Data 3;
        /// PowerOnClicked differs only in sending 4. Because of the break, only the first instance
        /// returned is invoked. Any failure is swallowed after the status line has been written, so
        /// callers cannot tell whether the call worked.
        /// </summary>
        private void PowerOffClicked()
        {
            statusBoard.Items.Add($"Power Off Gpu.");
            ConnectionOptions myConInstance = new ConnectionOptions();
            myConInstance.EnablePrivileges = true;
            myConInstance.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope myManScope = new ManagementScope("root\\WMI", myConInstance);
            ManagementPath myManPath = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass myManClass = new ManagementClass(myManScope, myManPath, null);

            try
            {
                // The input parameters come from the class definition and are filled once, then
                // passed to the instance method.
                ManagementBaseObject inParams = myManClass.Methods["SetNvPowerConfig"].InParameters;
                inParams["Data"] = 3;
                foreach (ManagementObject obj in myManClass.GetInstances())
                {
                    ManagementBaseObject outParams = obj.InvokeMethod("SetNvPowerConfig", inParams, null);
                    break;
                }
            }
            catch
            {
            }
        }


        private void PowerOnClicked(object sender, RoutedEventArgs e)
        {
            PowerOnClicked();
        }

        /// <summary>
        /// The same WMI call with Data 4. The enable chain and hdmi stage 1 both use it.
        /// </summary>
        private void PowerOnClicked()
        {
            statusBoard.Items.Add($"Power On Gpu.");
            ConnectionOptions myConInstance = new ConnectionOptions();
            myConInstance.EnablePrivileges = true;
            myConInstance.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope myManScope = new ManagementScope("root\\WMI", myConInstance);
            ManagementPath myManPath = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass myManClass = new ManagementClass(myManScope, myManPath, null);

            try
            {
                ManagementBaseObject inParams = myManClass.Methods["SetNvPowerConfig"].InParameters;
                inParams["Data"] = 4;
                foreach (ManagementObject obj in myManClass.GetInstances())
                {
                    ManagementBaseObject outParams = obj.InvokeMethod("SetNvPowerConfig", inParams, null);
                    break;
                }
            }
            catch
            {
            }
        }








        void DeviceViewEnable()
        {
            Process _proc = new Process();
            _proc.StartInfo.FileName = "<path to DevManView.exe>\\DevManView.exe";
            _proc.StartInfo.Arguments = "/disable";

            _proc.Start();
            _proc.WaitForExit();
        }



        void DeviceManagerClicked(object sender, RoutedEventArgs e)
        {
            // Button entry for the pnputil device rescan.
            DeviceManagerNotify();
        }
 

        /// <summary>
        /// Writes every property of every Win32_SoundDevice to the console and passes the same text
        /// to Helpers.printLog with the file name 0.txt.
        /// </summary>
        void getAudio()
        {
            ManagementObjectSearcher myVideoObject = new ManagementObjectSearcher("SELECT * FROM Win32_SoundDevice");
            ManagementObjectCollection myArray = myVideoObject.Get();

            string myName = String.Empty;
            string myDevice = String.Empty;
            foreach (ManagementObject obj in myArray)
            {
                myName = String.Empty;
                myDevice = String.Empty;
                foreach (PropertyData data in obj.Properties)
                {
                    Console.Out.WriteLine($"{data.Name}:{data.Value}");
                    string myText = $"{data.Name}:{data.Value}"; ;
                    Helpers.printLog("0.txt", myText);

                    if (data.Name == "Caption")
                    {
                    }
                    else if (data.Name == "DeviceID")
                    {
                    }
                }

                if ((myName.ToLower().Contains("high")) && (myName.ToLower().Contains("nvidia")))
                {
                }
                else if (myName.ToLower().Contains("virtual"))
                {
                }
                else if (myName.ToLower().Contains("broadcast"))
                {
                }
            }
        }

        /// <summary>
        /// Runs pnputil /scan-devices from System32 without a window and waits for it, so the UI
        /// thread is blocked until the rescan ends.
        /// </summary>
        void DeviceManagerNotify()
        {
            Process _procNotify = new Process();
            _procNotify.StartInfo.FileName = "C:\\Windows\\System32\\pnputil.exe";
            _procNotify.StartInfo.Arguments = "/scan-devices";
            _procNotify.StartInfo.UseShellExecute = false;
            _procNotify.StartInfo.CreateNoWindow = true;

            _procNotify.Start();
            _procNotify.WaitForExit();
        }


        void DeviceViewDisable()
        {
            Process _proc = new Process();
            _proc.StartInfo.Arguments = "/enable " + "\"<name of the device>\"";

            _proc.Start();
            _proc.WaitForExit();
        }

        /// <summary>
        /// Lists devices of every class through DevconHelper, takes the first one whose Name is
        /// Nvidia, disables it, waits 1 s and enables it again; neither result changes what happens
        /// next.
        /// </summary>
        private async void testConv()
        {
            var helper = new DevconHelper();

            // Passing * to include all device classes, see https://docs.microsoft.com/en-us/windows-hardware/drivers/devtest/devcon-usage
            var devices = await helper.GetDevicesAsync("*");

            // The comparison is exact and case-sensitive, so a name such as NVIDIA GeForce does
            // not match and nothing is toggled.
            var device = devices.FirstOrDefault(x => x.Name == "Nvidia");
            if (device != null)
            {
                var isDisabled = await helper.DisableAsync(device);
                if (isDisabled)
                {
                }
                else
                {
                }

                await Task.Delay(1000);

                var isEnabled = await helper.EnableAsync(device);
                if (isEnabled)
                {
                }
                else
                {
                }
            }
            else
            {
            }
        }
    }
}
