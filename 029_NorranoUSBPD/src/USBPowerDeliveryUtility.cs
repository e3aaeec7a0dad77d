/*
 * Reports the power drawn through a USB Power Delivery port by running an external command-line
 * tool twice, once for current and once for input voltage, and multiplying the two readings. At
 * construction, support is decided once: the tool must exist in an "ite" folder beside the running
 * assembly, and a WMI query must find a Plug and Play device with the fixed device ID. ReadWatt
 * then serializes the two tool runs under a machine-wide named mutex. Any failure along the way
 * yields 0 watts rather than an exception.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Management;
using System.Threading;

namespace Norrano.USBPD
{
    /// <summary>
    /// 提供對 USB Power Delivery (USBPD) 設備功耗資訊的讀取與支援狀態偵測功能。
    /// </summary>
    public class USBPowerDeliveryUtility
    {
        private const string TXT_TargetDeviceId = @"ACPI\MSFT8000\1";
        private const string TXT_IterhpGenPwrExe = @"ITERHPGenPWR.exe";
        /// <summary>
        /// Relative path, resolved against the assembly's directory in the constructor.
        /// </summary>
        private static readonly string EXE_FullPath = Path.Combine("ite", TXT_IterhpGenPwrExe);
        // 命令參數與單位對照
        private const int VAL_SlaveAddress = 0x4E;
        /// <summary>
        /// Passed as the second tool argument, so a call produces arguments like "0x4E 1 /CURRENT".
        /// </summary>
        private const int VAL_DataSize = 1;

        /// <summary>
        /// 初始化 <see cref="USBPowerDeliveryUtility"/> 類別的新執行個體，
        /// </summary>
        public USBPowerDeliveryUtility()
        {
            try
            {

                // Any exception while building the path or querying WMI falls to the catch below
                // and leaves support off.
                ExeFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), EXE_FullPath);

                // 檢查執行檔絕對路徑是否存在
                if (!File.Exists(ExeFilePath))
                {
                    IsSupported = false;
                    return;
                }

                IsSupported = IsSupport();
            }
            catch (Exception)
            {
                IsSupported = false;
            }
        }

        /// <summary>
        /// 靜態方法用來檢查是否有支援的 USB PD 設備
        /// </summary>
        public static bool IsSupport()
        {
            // WQL string literals need each backslash doubled, so the ID is sent as
            // ACPI\\MSFT8000\\1.
            string query = $"SELECT * FROM Win32_PnPEntity WHERE DeviceID = '{TXT_TargetDeviceId.Replace(@"\", @"\\")}'";

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            {
                // The first returned device is enough to report support; its properties are not
                // inspected.
                foreach (ManagementObject wmiObj in searcher.Get())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 獲取是否支持 USB PD 設備的屬性
        /// </summary>
        public bool IsSupported { get; private set; }

        /// <summary>
        /// 獲取 USB PD 執行檔的路徑
        /// </summary>
        public string ExeFilePath { get; private set; }

        /// <summary>
        /// 讀取當前 USB PD 設備的功率（瓦特）
        /// <para>如果讀取失敗或設備無反應，將返回 0 瓦特</para>
        /// </summary>
        public double ReadWatt()
        {
            double result = 0;
            // Nullable because ReadValue returns null when a reading cannot be obtained.
            double? current = 0, vol = 0;

            if (!IsSupported)
            {
                return result;
            }


            bool createdNew;
            string mutexName = @"Global\Access_SMBUS.HTP.Method";

            // The Global prefix makes this mutex visible across sessions, so any process using the
            // same name is serialized with these tool runs. It is created unowned and must be
            // acquired with WaitOne.
            using (Mutex mutex = new Mutex(false, mutexName, out createdNew))
            {
                try
                {
                    //等待鎖 (Timeout 5 seconds)
                    if (mutex.WaitOne(5000))
                    {
                        // Release happens only on the path where WaitOne succeeded. A timeout
                        // skips both reads and returns 0, and an abandoned mutex makes WaitOne
                        // throw into the outer catch.
                        try
                        {
                            // 1. 读单位是 A
                            current = ReadValue("/CURRENT");

                            // 2. 读单位是 V
                            vol = ReadValue("/VIN");

                            // Only positive pairs are multiplied, e.g. 5.02 V and 1.234 A give
                            // 6.19468, rounded to 6.195 W.
                            if (vol != null && current != null && vol > 0 && current > 0)
                            {
                                result = Math.Round((double)(vol * current), 3);
                            }
                        }
                        finally
                        {
                            //释放锁
                            mutex.ReleaseMutex();
                        }
                    }
                }
                catch (Exception)
                {
                    //异常处理
                }
            }
            return result;
        }

        /// <summary>
        /// 執行 USBPD設備的功率讀取 封包命令並解析輸出結果。
        /// </summary>
        /// <param name="argument">一個或多個封包檔名，以空格分隔</param>
        private double? ReadValue(string argument)
        {
            ProcessStartInfo As_StartInfo = new ProcessStartInfo
            {
                FileName = ExeFilePath,
                Arguments = $"0x{VAL_SlaveAddress:X} {VAL_DataSize} {argument}",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            try
            {
                using (Process process = Process.Start(As_StartInfo))
                {
                    // The process is allowed to finish before its whole redirected output is read
                    // at once.
                    process.WaitForExit();
                    string output = process.StandardOutput.ReadToEnd();

                    // 同理處理 A 與 V
                    if (argument == "/CURRENT")
                    {
                        // Takes the number before the first space on the first line ending in "A",
                        // so "1.25 A" parses as 1.25 with invariant culture.
                        string lineA = FindLine(output, "A");
                        if (lineA != null && double.TryParse(lineA.Split(' ')[0],
                            System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out double Vol))
                        {
                            return Vol;
                        }
                    }
                    else if (argument == "/VIN")
                    {
                        string lineV = FindLine(output, "V");
                        if (lineV != null && double.TryParse(lineV.Split(' ')[0],
                            System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out double Current))
                        {
                            return Current;
                        }
                    }
                }
            }
            catch
            {
                // 捕獲其他未知異常
            }
            // Reached when the tool cannot start, no line carries the unit, the number does not
            // parse, or the argument is neither switch.
            return null;
        }

        /// <summary>
        /// 在封包中搜尋特定單位的行。
        /// </summary>
        private string FindLine(string output, string unit)
        {
            using (StringReader Sr_StringReader = new StringReader(output))
            {
                string line;
                while ((line = Sr_StringReader.ReadLine()) != null)
                {
                    // The first trimmed line ending with the unit wins, so an earlier unrelated
                    // line ending in that letter would be chosen instead.
                    if (line.Trim().EndsWith(unit)) return line.Trim();
                }
            }
            return null;
        }
    }
}
