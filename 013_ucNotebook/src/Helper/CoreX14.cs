/*
 * Collects small system helpers for the notebook module: folder cleanup, launching bundled or
 * installed tools, firmware and driver calls through WMI and pnputil, and a daily usage report.
 * The report path runs UsageUpload, then the timer tick, then UploadToServer, then
 * CreatePerfAsync, which posts a UsageRecord. Most state lives in registry values under
 * ComData.regPath, read and written through RegiRdWt, so behaviour carries over between runs. Most
 * failures are swallowed and turn into a default return value. The private instance helpers share
 * only the VM1 and VM2 fields.
 */
using ComHeader;
using CoreFrame;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using ucNotebook.Service;
using static CoreFrame.Component;
using System.ComponentModel.Design;

namespace ucNotebook.Helper
{
    public class CoreX14
    {
        #region Diffsion

        /// <summary>
        /// Leaves Folder existing and empty by deleting it with all its contents and then creating
        /// it again. Any error is ignored, so after a failure the folder may be missing or only
        /// partly cleared.
        /// </summary>
        public static void FolderClean()
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(Folder);

                //Delete recursively
                if (dir.Exists)
                {
                    dir.Delete(true);
                }
                dir.Create();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Shared by UsageUpload and UploadTimeTick; it runs on the dispatcher of the thread that
        /// first touches the class.
        /// </summary>
        private static DispatcherTimer UploadTime = new DispatcherTimer();

        /// <summary>
        /// Used by NetOnline only for its boolean result; the connection flags it returns are
        /// thrown away.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        /// <summary>
        /// Picks the largest unit the size is strictly greater than and prints two decimals. For
        /// example, 1536 gives "1.50KB", while exactly 1024 gives "1024Byte" because the
        /// comparisons use &gt;.
        /// </summary>
        public static string SizeConvert(double _size)
        {
            string _string = ""; ;
            if (_size > 1024 * 1024 * 1024)
            {
                _string = (_size / 1024 / 1024 / 1024).ToString("0.00") + "GB";
            }
            else if (_size > 1024 * 1024)
            {
                _string = (_size / 1024 / 1024).ToString("0.00") + "MB";
            }
            else if (_size > 1024)
            {
                _string = (_size / 1024).ToString("0.00") + "KB";
            }
            else
            {
                _string = _size.ToString() + "Byte";
            }

            return _string;
        }

        public static void GNSexecute()
        {
            try
            {

                // exe decides whether the tool is launched; wk mirrors the GNSE flag, where 0
                // means the launch is not limited to once a day.
                bool exe = false;
                bool wk = false;
                // The date as a yyyyMMdd number, so any later calendar day compares as a larger
                // integer.
                int today = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
                if (!RegiRdWt.KeyExist(ComData.regPath, "GNSE"))
                {
                    // On first run the flag is created as 0, which falls into the always-run
                    // branch below.
                    RegiRdWt.wKey(ComData.regPath, "GNSE", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    wk = false;
                }
                else
                {
                    wk = RegiRdWt.gKeyI(ComData.regPath, "GNSE") == 0 ? false : true;
                }
                // With no stored date yet, today's date is recorded and the tool runs once.
                if (!RegiRdWt.KeyExist(ComData.regPath, "RENNORIO"))
                {
                    RegiRdWt.wKey(ComData.regPath, "RENNORIO", today, Microsoft.Win32.RegistryValueKind.DWord);
                    exe = true;
                }
                else
                {
                    if (wk)
                    {
                        // With the flag set, the tool runs at most once per day: only a date later
                        // than the stored one triggers a launch and moves the stored date forward.
                        if (today > RegiRdWt.gKeyI(ComData.regPath, "RENNORIO"))
                        {
                            RegiRdWt.wKey(ComData.regPath, "RENNORIO", today, Microsoft.Win32.RegistryValueKind.DWord);
                            exe = true;
                        }
                    }
                    else
                    {
                        //使用者取消過下一輪重新執行
                        exe = true;
                    }

                }

                if (exe)
                {
                    // Resolved next to the running executable, so the tool must sit under
                    // Lib\GBT_Notebook beside it.
                    string loadPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\GBT_Notebook\\RENNORIO.exe";
                    if (File.Exists(loadPath))
                    {
                        Process.Start(loadPath);
                        Loggin.Save_to_Log("[NB]RENNORIO Execute", "True");
                    }

                }
                else
                {
                    // A "False" log entry means the launch was skipped by the date rule; a missing
                    // exe logs nothing at all.
                    Loggin.Save_to_Log("[NB]RENNORIO Execute", "False");
                }
            }
            catch
            {
                Loggin.Save_to_Log("[NB]RENNORIO Execute", "Fail");
            }

        }
        public static void PDWarmReset()
        {
            ConnectionOptions co = new ConnectionOptions();
            co.EnablePrivileges = true;
            co.Impersonation = ImpersonationLevel.Impersonate;

            ManagementScope Scope = new ManagementScope(@"root\WMI", co);
            ManagementPath Path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass Classes = new ManagementClass(Scope, Path, null);
            try
            {
                // Passes Data = 1 to SetPDWarmReset. The loop breaks after the first instance, so
                // at most one object receives the call. Errors are ignored.
                ManagementBaseObject inParams = Classes.Methods["SetPDWarmReset"].InParameters;
                inParams["Data"] = 1;
                foreach (ManagementObject mo1 in Classes.GetInstances())
                {
                    mo1.InvokeMethod("SetPDWarmReset", inParams, null);
                    break;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Deletes the color folder beside the executable. There is no try block here, so a failed
        /// delete throws to the caller.
        /// </summary>
        public static void RemoveColor()
        {
            string Color = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\GBT_Notebook\\color";
            if (Directory.Exists(Color))
            {
                DirectoryInfo di = new DirectoryInfo(Color);
                di.Delete(true);
            }
        }
        /// <summary>
        /// Returns 1 when any gathered device has one of the three listed VID/PID hardware ID
        /// pairs, and 0 otherwise.
        /// </summary>
        public static int NewGenKeyboardPowerSaving()
        {
            int Attempt = 0;
            //Gather Device
            Detect.GatherSystemInfo();
            var tmpVal1 = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8000"));
            var tmpVal2 = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8001"));
            var tmpVal3 = Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8002"));

            if (tmpVal1 != null || tmpVal2 != null || tmpVal3 != null)
            {
                Attempt = 1;
            }
            return Attempt;
        }

        /// <summary>
        /// Returns 1 for any power line status other than Online, including Offline and Unknown,
        /// and 0 only when the status is Online.
        /// </summary>
        public static int GetPower()
        {
            int power_plugged = 0;
            if (SystemInformation.PowerStatus.PowerLineStatus != System.Windows.Forms.PowerLineStatus.Online)
            {
                power_plugged = 1;
            }

            return power_plugged;
        }
        /// <summary>
        /// True only when the installed GUI exists and Process.Start did not throw.
        /// </summary>
        public static bool ExecuteDiffusion()
        {
            bool ret = false;
            try
            {
                if (File.Exists("C:\\Program Files\\NORRANO\\StableDiffusion\\StableDiffusionGui.exe"))
                {

                    Process.Start("C:\\Program Files\\NORRANO\\StableDiffusion\\StableDiffusionGui.exe");
                    ret = true;
                }
            }
            catch
            {

            }
            return ret;
        }
        /// <summary>
        /// Only checks that Run.bat exists; it starts nothing.
        /// </summary>
        public static bool ExecuteWebUI()
        {
            bool WebUi = false;
            try
            {
                if (File.Exists("C:\\NORRANO\\SDWebUI\\Run.bat"))
                {
                    WebUi = true;
                }
            }
            catch
            {

            }
            return WebUi;
        }

        /// <summary>
        /// Call once: each call attaches another handler to the same static timer. The first check
        /// happens after 300 seconds.
        /// </summary>
        public static void UsageUpload()
        {
            UploadTime.Tick += new EventHandler(UploadTimeTick);
            UploadTime.Interval = TimeSpan.FromSeconds(300);
            UploadTime.Start();
        }
        private static void UploadTimeTick(object sender, EventArgs e)
        {
            if (NetOnline() == true)
            {
                // The timer stops on the first tick that finds a connection, so at most one upload
                // is tried per session, even when today's upload has already been done.
                UploadTime.Stop();
                if (RegiRdWt.KeyExist(ComData.regPath, "TimeStamp"))
                {
                    int timestamp = RegiRdWt.gKeyI(ComData.regPath, "TimeStamp");
                    if (Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd")) > timestamp)
                    {
                        // The date is saved before sending, so a failed request is not retried on
                        // the same day.
                        RegiRdWt.wKey(ComData.regPath, "TimeStamp", DateTime.Now.ToString("yyyyMMdd"), Microsoft.Win32.RegistryValueKind.String);
                        //One time a day
                        UploadToServer();
                    }
                }
                else
                {
                    RegiRdWt.wKey(ComData.regPath, "TimeStamp", DateTime.Now.ToString("yyyyMMdd"), Microsoft.Win32.RegistryValueKind.String);
                    UploadToServer();
                }
            }
        }
        private static bool NetOnline()
        {
            int Description = 0;
            return InternetGetConnectedState(out Description, 0);
        }
        private static void UploadToServer()
        {
            //Create Data Structure
            try
            {
                UsageRecord SendData = new UsageRecord();

                // The real UUID is sent only when DataCollect is "true", in any letter case. A
                // missing key or any other value sends the literal "NULL".
                if (RegiRdWt.KeyExist(ComData.regPath, "DataCollect"))
                {
                    if (RegiRdWt.KeyValue(ComData.regPath, "DataCollect").ToLower() == "true")
                    {
                        SendData.Id = Boost.getUUID();
                    }
                    else
                    {
                        SendData.Id = "NULL";
                    }
                }
                else
                {
                    SendData.Id = "NULL";
                }

                SendData.TimeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The task is not awaited, so this catch covers only building the record and
                // starting the request. Later failures stay inside the returned task.
                CreatePerfAsync(SendData);
            }
            catch
            { }
        }
        private static async Task<HttpResponseMessage> CreatePerfAsync(UsageRecord postdata)
        {
            HttpClient client = new HttpClient();

            client.BaseAddress = new Uri("https://usage-api.example/");
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            //Debug key
            client.DefaultRequestHeaders.Add("Ocp-Apim-Trace", "true");
            //Azure key
            client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", "YOUR_SUBSCRIPTION_KEY");

            // Serializes the record as JSON, including the public Function field, and posts it to
            // the Perf path under the base address. EnsureSuccessStatusCode turns a non-2xx reply
            // into an exception that faults the task.
            HttpResponseMessage response = await client.PostAsJsonAsync("Perf", postdata);
            response.EnsureSuccessStatusCode();
            return response;
        }
        /// <summary>
        /// Runs pnputil /scan-devices without a window and blocks the caller until it exits.
        /// </summary>
        public static void ReScanDevs()
        {
            try
            {
                Process cmdProcess = new Process();

                cmdProcess.StartInfo.FileName = "Pnputil";
                cmdProcess.StartInfo.Arguments = "/scan-devices";
                cmdProcess.StartInfo.UseShellExecute = false;
                cmdProcess.StartInfo.CreateNoWindow = true;
                cmdProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                cmdProcess.Start();
                cmdProcess.WaitForExit();
            }
            catch
            {

            }
        }
        #endregion

        #region Dongle

        internal static bool IsTestKeyExist()
        {
            bool exists = false;
            try
            {
                // The key is opened for writing. If it is missing, the null key throws on
                // GetValue, which is caught and returns false.
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\NORRANO\\Control Center", true);
                if (registryKey.GetValue("tHttp") == null)
                {
                    exists = false;
                }
                else
                {
                    exists = true;
                }
                registryKey.Close();
            }
            catch
            {
            }
            return exists;
        }
        /// <summary>
        /// Exact, case-sensitive match against a fixed list of panel IDs.
        /// </summary>
        private bool ModifyFrequency(string panel)
        {
            bool listed = false;
            if (new string[]
            {
                "BOE09B9",
                "SHP1553",
                "SHP1563",
                "SHP14C5",
                "SHP1532",
                "SHP155D"
            }.Contains(panel))
            {
                listed = true;
            }
            return listed;
        }
        /// <summary>
        /// Sends a HEAD request with a one-second timeout and formats its Content-Length. Any
        /// failure, or a missing header, leaves the length at 0, so the result is "0Byte".
        /// </summary>
        private string FileSize(string adress)
        {
            int length = 0;
            try
            {
                WebRequest webRequest = WebRequest.Create(adress);
                webRequest.Timeout = 1000;
                webRequest.Method = "HEAD";
                WebResponse response = webRequest.GetResponse();
                length = Convert.ToInt32(response.Headers.Get("Content-Length"));
                response.Close();
                webRequest.Abort();
            }
            catch
            {
            }
            return SizeConvert(length);
        }

        private void XtuExecution()
        {
            try
            {
                // Starts the service only when it is not already running. WaitForStatus has no
                // timeout, so this blocks until the service reports Running.
                ServiceController serviceController = new ServiceController("XTU3SERVICE");
                if (serviceController.Status != ServiceControllerStatus.Running)
                {
                    serviceController.Start();
                    serviceController.WaitForStatus(ServiceControllerStatus.Running);
                }
            }
            catch
            {
            }
        }

        private bool HyperV_VM_exist()
        {
            bool installed = false;
            try
            {
                // Lists Windows optional features. InstallState 1 means Enabled, so the result is
                // true if either Hyper-V or the Virtual Machine Platform is enabled.
                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_OptionalFeature", new EnumerationOptions(null, TimeSpan.MaxValue, 1, true, false, true, true, false, true, true));
                foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                {
                    if (managementObject["Name"] != null)
                    {
                        string featureName = managementObject["Name"].ToString().Trim();
                        if (featureName == "Microsoft-Hyper-V-All")
                        {
                            if (Convert.ToInt32(managementObject["InstallState"]) == 1)
                            {
                                installed = true;
                            }
                            // The caption is stored whatever the install state, so VM1 can be set
                            // while the method still returns false.
                            this.VM1 = managementObject["Caption"].ToString().Trim();
                        }
                        if (featureName == "VirtualMachinePlatform")
                        {
                            if (Convert.ToInt32(managementObject["InstallState"]) == 1)
                            {
                                installed = true;
                            }
                            this.VM2 = managementObject["Caption"].ToString().Trim();
                        }
                    }
                }
            }
            catch
            {
            }
            return installed;
        }
        #endregion

        /// <summary>
        /// Caption of the Hyper-V feature from the last scan; null until that feature is found.
        /// </summary>
        private string VM1;

        /// <summary>
        /// Caption of the Virtual Machine Platform feature from the last scan; null until that
        /// feature is found.
        /// </summary>
        private string VM2;
    }
}
