/*
 * Sets processor power limits from an embedded XML profile chosen by model code. OC looks up
 * limits by detected CPU class and stage, and Gen2Oc by fan mode, power step and GPU presence. On
 * non-AMD machines both hand PL1, PL2 and the time window to Write, which encodes them into one
 * 64-bit value and stores it into eight mapped bytes and into MSR 0x610. On AMD, Gen2Oc passes
 * three values to a WMI method on background threads. Gate reads per-fan-mode thresholds from the
 * same profile, and the shared ComHeader.ComData fields pick both the resource and the XML
 * section.
 */
using CoreFrame;
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Media;
using System.Management;
using System.IO;
using System.Threading;
using System.ServiceProcess;

namespace CPUOC
{
    public  class CPU
    {
        [DllImport("YccDrvv3.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 WriteMSR(UInt32 idx, ref UInt64 data);

        [DllImport("YccDrvv3.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 ReadMSR(UInt32 idx, out UInt64 data);

        /// <summary>
        /// Write passes a fixed physical address and length 8 here, reads and writes eight bytes
        /// through the returned pointer, and hands a non-zero pointer to UnMapMemEx afterwards.
        /// </summary>
        [DllImport("YccDrvv3.dll", EntryPoint = "MapMemEx", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MapMemEx(UInt64 Address, UInt64 Length);
        [DllImport("YccDrvv3.dll", EntryPoint = "UnMapMemEx", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean UnMapMemEx(IntPtr intPtr);
        /// <summary>
        /// Walks ocsetting/&lt;CpuType&gt;/&lt;stage&gt; and reads the children whose name
        /// attribute is pl1, pl2 or time, then passes the parsed numbers to Write; stage is passed
        /// by ref but never reassigned here.
        /// </summary>
        public void OC(ref string stage)
        {
            //讀取XML
            Double value_pl1 =  0, value_pl2 =  0, value_time =  0;
                // CpuType is detected only when null or empty and is stored in the shared field,
                // so later calls skip the WMI query.
                if (ComHeader.ComData.CpuType == null || ComHeader.ComData.CpuType == "")
                {
                    processor(out ComHeader.ComData.CpuType);
                }
                // Loading happens outside the try, so a missing resource or malformed XML
                // propagates to the caller.
                XmlDocument SelteviaConfigXmlDoc = new XmlDocument();
                SelteviaConfigXmlDoc.LoadXml(FileAddress());
                XmlNode OC_profile = SelteviaConfigXmlDoc.SelectSingleNode("ocsetting");
                // AllowDecimalPoint permits no sign, exponent, thousands separator or surrounding
                // whitespace, hence the Trim calls; en-US fixes '.' as the separator, so "12.5"
                // parses the same under any system culture.
                NumberStyles style = NumberStyles.AllowDecimalPoint;
                CultureInfo culture = new CultureInfo("en-US");
                try
                {
                    //先判斷CPU型號
                    foreach (XmlNode mode in OC_profile.ChildNodes)
                    {
                        // Every matching element is visited, so with duplicate CPU or stage
                        // elements the last pl1, pl2 or time value read wins.
                        if (mode.Name == ComHeader.ComData.CpuType)
                        {
                            //找對應bios等級
                            foreach (XmlNode level in mode.ChildNodes)
                            {
                                if (level.Name == stage)
                                {
                                    foreach (XmlNode value in level.ChildNodes)
                                    {
                                        // A child without a name attribute throws
                                        // NullReferenceException, which ends the scan in the catch
                                        // with whatever was parsed so far.
                                        if (value.Attributes["name"].Value == "pl1") value_pl1 = Double.Parse(value.InnerText.Trim(), style, culture);
                                        if (value.Attributes["name"].Value == "pl2") value_pl2 = Double.Parse(value.InnerText.Trim(), style, culture);
                                        if (value.Attributes["name"].Value == "time") value_time = Double.Parse(value.InnerText.Trim(), style, culture);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // After logging, control falls through to Write, which does nothing unless all
                    // three values are nonzero; a partial read such as pl1=45 with pl2 still 0
                    // changes no register.
                    Save_to_Log("[NB]CPU Adjust", "Stage : " + stage + ",PL1 : " + value_pl1.ToString() + ",PL2 : " + value_pl2.ToString() + ", TAU : " + value_time.ToString());
                }
            // When no element matched, all three values are still 0 and this call is a no-op.
            Write(value_pl1, value_pl2, value_time);
        }

        /// <summary>
        /// Builds an element name from fan and pwr, picks a child named single or double by gpu,
        /// and reads either Intel limits or AMD parameters from its attributes.
        /// </summary>
        public void Gen2Oc(int fan, bool gpu,int pwr)
        {
            //Gen2 CPU 對應風扇表
            String MachineStatus = null;
            String GPU = gpu == true ? "double" : "single";
            // Fan 0 with pwr 2 gives "eco2" and fan 1 gives "normal2"; fans 2 and 3 ignore pwr.
            // Any other fan value leaves MachineStatus null, nothing matches, and every value
            // stays 0.
            switch (fan)
            {
                case 0:
                    MachineStatus = "eco" + pwr.ToString();
                    break;
                case 1:
                    MachineStatus = "normal" + pwr.ToString();
                    break;
                case 2:
                    MachineStatus = "power";
                    break;
                case 3:
                    MachineStatus = "turbo";
                    break;

            }

            //讀取XML
            Double value_pl1 = 0, value_pl2 = 0, value_time = 0;
            Double value_sppt = 0, value_fastpt = 0, value_spl = 0;

            XmlDocument SelteviaConfigXmlDoc = new XmlDocument();
            SelteviaConfigXmlDoc.LoadXml(FileAddress());
            XmlNode OC_profile = SelteviaConfigXmlDoc.SelectSingleNode("ocsetting");
            NumberStyles style = NumberStyles.AllowDecimalPoint;
            CultureInfo culture = new CultureInfo("en-US");
            // A null or empty CpuType also takes this branch, since Gen2Oc never calls processor
            // itself.
            if (ComHeader.ComData.CpuType != "AMD")
            {
                try
                {
                    //先判斷Gen2
                    foreach (XmlNode Gen2 in OC_profile.ChildNodes)
                    {
                        if (Gen2.Name == "Gen2")
                        {
                            //找對應風扇檔位
                            foreach (XmlNode FanStatus in Gen2.ChildNodes)
                            {
                                if (FanStatus.Name == MachineStatus)
                                {
                                    //判斷是否有gpu
                                    foreach (XmlNode GPUStatus in FanStatus.ChildNodes)
                                    {
                                        if (GPUStatus.Name == GPU)
                                        {
                                            // The digit test accepts only plain digits, so "45.5"
                                            // or "-1" are skipped and leave 0. An empty attribute
                                            // passes All vacuously, and Double.Parse then throws
                                            // into the catch below.
                                            if (GPUStatus.Attributes["PL1"] != null && GPUStatus.Attributes["PL1"].Value.Trim().All(char.IsDigit)) value_pl1 = Double.Parse(GPUStatus.Attributes["PL1"].Value.Trim(), style, culture);
                                            if (GPUStatus.Attributes["PL2"] != null && GPUStatus.Attributes["PL2"].Value.Trim().All(char.IsDigit)) value_pl2 = Double.Parse(GPUStatus.Attributes["PL2"].Value.Trim(), style, culture);
                                            if (GPUStatus.Attributes["TAU"] != null && GPUStatus.Attributes["TAU"].Value.Trim().All(char.IsDigit)) value_time = Double.Parse(GPUStatus.Attributes["TAU"].Value.Trim(), style, culture);
                                            // This break leaves only the GPU loop; the outer loops
                                            // keep scanning, so a later duplicate fan-mode element
                                            // can overwrite these values.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch
                {
                    Save_to_Log("[NB]CPU Adjust Fail", "Fan : " + fan.ToString() + ",PL1 : " + value_pl1.ToString() + ",PL2 : " + value_pl2.ToString() + ",TAU : " + value_time.ToString() + ",GPU : " + gpu.ToString());
                }

                // Reached after a logged failure too; Write skips the update unless PL1, PL2 and
                // TAU are all nonzero.
                Write(value_pl1, value_pl2, value_time);
            }
            else if (ComHeader.ComData.CpuType == "AMD")
            {
                try
                {
                    //先判斷Gen2
                    foreach (XmlNode Gen2 in OC_profile.ChildNodes)
                    {
                        if (Gen2.Name == "Gen2")
                        {
                            //找對應風扇檔位
                            foreach (XmlNode FanStatus in Gen2.ChildNodes)
                            {
                                if (FanStatus.Name == MachineStatus)
                                {
                                    //判斷是否有gpu
                                    foreach (XmlNode GPUStatus in FanStatus.ChildNodes)
                                    {
                                        if (GPUStatus.Name == GPU)
                                        {
                                            if (GPUStatus.Attributes["sPPT"] != null && GPUStatus.Attributes["sPPT"].Value.Trim().All(char.IsDigit)) value_sppt = Double.Parse(GPUStatus.Attributes["sPPT"].Value.Trim(), style, culture);
                                            if (GPUStatus.Attributes["fPPT"] != null && GPUStatus.Attributes["fPPT"].Value.Trim().All(char.IsDigit)) value_fastpt = Double.Parse(GPUStatus.Attributes["fPPT"].Value.Trim(), style, culture);
                                            if (GPUStatus.Attributes["SPL"] != null && GPUStatus.Attributes["SPL"].Value.Trim().All(char.IsDigit)) value_spl = Double.Parse(GPUStatus.Attributes["SPL"].Value.Trim(), style, culture);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch
                {
                    Save_to_Log("[NB]CPU Adjust Fail", "Fan : " + fan.ToString() + ",sPPT : " + value_sppt.ToString() + ",fPPT : " + value_fastpt.ToString() + ",SPL : " + value_spl.ToString() + ",GPU : " + gpu.ToString());
                }

                // Each call starts its own thread, so the three WMI invocations can finish in any
                // order and after Gen2Oc returns; zero values are sent as well, since nothing here
                // checks them.
                SetApuValue("1", value_fastpt);

                SetApuValue("2", value_sppt);

                SetApuValue("3", value_spl);
            }
        }

        /// <summary>
        /// Returns thresholds read from the tj attributes under ocsetting/Gen2/gate, indexed 0 eco,
        /// 1 normal, 2 power and 3 turbo.
        /// </summary>
        public int[] Gate()
        {
            // Entries without a usable element or attribute stay 0.
            int[] Gate_Array = new int[4] {0,0,0,0};
            XmlDocument SelteviaConfigXmlDoc = new XmlDocument();
            SelteviaConfigXmlDoc.LoadXml(FileAddress());
            XmlNode OC_profile = SelteviaConfigXmlDoc.SelectSingleNode("ocsetting");
            NumberStyles style = NumberStyles.AllowDecimalPoint;
            CultureInfo culture = new CultureInfo("en-US");

            try
            {
                foreach (XmlNode Gen2 in OC_profile.ChildNodes)
                {
                    if (Gen2.Name == "Gen2")
                    {
                        //取得gate值
                        foreach (XmlNode gate in Gen2.ChildNodes)
                        {
                            if (gate.Name == "gate")
                            {
                                foreach (XmlNode value in gate.ChildNodes)
                                {
                                    // Same digits-only guard as Gen2Oc: an empty tj passes the
                                    // test and Int32.Parse throws, which ends the scan.
                                    if (value.Attributes["tj"] != null && value.Attributes["tj"].Value.Trim().All(char.IsDigit))
                                    {
                                        // Children with other names are ignored; a duplicate name
                                        // overwrites the earlier value.
                                        switch (value.Name)
                                        {
                                            case "eco":
                                                Gate_Array[0] = Int32.Parse(value.Attributes["tj"].Value.Trim(), style, culture);
                                                break;
                                            case "normal":
                                                Gate_Array[1] = Int32.Parse(value.Attributes["tj"].Value.Trim(), style, culture);
                                                break;
                                            case "power":
                                                Gate_Array[2] = Int32.Parse(value.Attributes["tj"].Value.Trim(), style, culture);
                                                break;
                                            case "turbo":
                                                Gate_Array[3] = Int32.Parse(value.Attributes["tj"].Value.Trim(), style, culture);
                                                break;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch
            {

            }
            // The empty catch means any exception returns the array as filled up to that point.
            return Gate_Array;
        }

        /// <summary>
        /// Reads the whole profile XML from an assembly resource on every call, so each public
        /// method parses a fresh copy.
        /// </summary>
        private String FileAddress()
        {
            // The resource name is "CPUOC.Resource." plus the model code from M_Code plus ".xml".
            // If no such resource exists, the stream is null and the StreamReader constructor
            // throws ArgumentNullException.
            System.IO.Stream oStream = GetType().Assembly.GetManifestResourceStream("CPUOC.Resource." + CoreFrame.ModelProcess.M_Code("OC", ComHeader.ComData.sBiosModelName) + ".xml");
            StreamReader oReader = new StreamReader(oStream);
            String strXmlData = oReader.ReadToEnd();
            // Closing the reader also closes the underlying resource stream.
            oReader.Close();
            return strXmlData;
        }
        /// <summary>
        /// Maps the first processor name reported by WMI to "i5", "i7" or "i9"; that result must
        /// equal an element name in the profile for OC to find limits.
        /// </summary>
        private void processor(out String Processor)
        {
            //抓IntelCPU
            String Mod=null;
            ManagementObjectSearcher t_MOSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
            foreach (ManagementObject MO in t_MOSearcher.Get())
            {
                // Only the first Win32_Processor instance is used, even on multi-socket machines.
                Mod = MO["Name"].ToString();
                break;
            }
            // The i7 test runs first, so "i9-10880H" is classed as i7 before the i9 branch is
            // reached.
            if (Mod.Contains("i7") || Mod.Contains("i9-10880H")|| Mod.Contains("Ultra 7"))
            {
                Mod = "i7";
            }
            else if(Mod.Contains("i9")|| Mod.Contains("Ultra 9"))
            {
                Mod = "i9";
            }
            else if(Mod.Contains("i5")|| Mod.Contains("Ultra 5"))
            {
                Mod = "i5";
            }
            else if(Mod.Contains("Genuine Intel(R) 0000"))
            {
                Mod = "i7";
            }
            t_MOSearcher.Dispose();
            Processor = Mod;
        }

        /// <summary>
        /// Converts PL1 and PL2 in watts and TAU in seconds into the hardware field encoding,
        /// merges them into the current power-limit MSR, and writes the result to both mapped
        /// memory and the MSR.
        /// </summary>
        private void Write (Double PL1, Double PL2, Double TAU)
        {
            try
            {
                // Any zero argument skips the whole update, which is how failed or missing profile
                // lookups become no-ops.
                if (PL1 != 0 && PL2 != 0 && TAU != 0)
                {
                    //讀取單位數值
                    UInt64 unitRegister = 0;
                    // MSR 0x606 supplies the units: bits 0-3 give the power unit 0.5^n and bits
                    // 16-19 the time unit 0.5^m. For example, n=3 gives 0.125 W and m=10 gives
                    // 1/1024 s.
                    ReadMSR(Convert.ToUInt32("606", 16), out unitRegister);
                    double unit = Math.Pow(0.5, (unitRegister & 0xF));
                    double timeunit = Math.Pow(0.5, ((unitRegister & 0xF0000) >> 16));
                    // The fixed physical address is the sum of the two hex constants, and eight
                    // bytes are mapped there.
                    UInt64 PhysicalAddress = Convert.ToUInt64("FEDC0000", 16) + Convert.ToUInt64("59A0", 16);
                    IntPtr MapMemptr = IntPtr.Zero;

                    int attempt = 0;
                    // The loop makes up to four mapping attempts (attempt 0 to 3). It retries only
                    // when MapMemEx throws. A call that returns without throwing ends the loop,
                    // whatever pointer it returned.
                    do
                    {
                        try
                        {
                            MapMemptr = MapMemEx(PhysicalAddress, 8);
                            break;
                        }
                        catch
                        {
                            // Each service is stopped, and only those whose stop reported true are
                            // restarted, in reverse order. StopService also reports true for a
                            // service that was not running, and StartService then does nothing for
                            // it.
                            bool bEasyTuneEngineService = StopService("EasyTuneEngineService");
                            Save_to_Log("[NB] Stop Service_EasyTuneEngineService : ", bEasyTuneEngineService.ToString());
                            bool bGBTECService = StopService("GBTECService");
                            Save_to_Log("[NB] Stop Service_GBTECService : ", bGBTECService.ToString());
                            bool bSelteviaLcdService = StopService("SelteviaLcdService");
                            Save_to_Log("[NB] Stop Service_SelteviaLcdService : ", bSelteviaLcdService.ToString());
                            bool bGdrv3 = StopService("Gdrv3");
                            Save_to_Log("[NB] Stop Service_Gdrv3 : ", bGdrv3.ToString());
                            if (bGdrv3 == true)
                            {
                                bool bGdrv3start = StartService("Gdrv3");
                                Save_to_Log("[NB] Start Service_Gdrv3 : ", bGdrv3start.ToString());
                            }
                            if (bSelteviaLcdService == true)
                            {
                                bool bSelteviaLcdServicestart = StartService("SelteviaLcdService");
                                Save_to_Log("[NB] Start Service_SelteviaLcdService : ", bSelteviaLcdServicestart.ToString());
                            }
                            if (bGBTECService == true)
                            {
                                bool bGBTECServicestart = StartService("GBTECService");
                                Save_to_Log("[NB] Start Service_GBTECService : ", bGBTECServicestart.ToString());
                            }
                            if (bEasyTuneEngineService == true)
                            {
                                bool bEasyTuneEngineServicestart = StartService("EasyTuneEngineService");
                                Save_to_Log("[NB] Start Service_EasyTuneEngineService : ", bEasyTuneEngineServicestart.ToString());
                            }
                            attempt++;
                        }
                    } while (attempt <= 3);

                        byte[] LimitService = new byte[8];
                        // If every mapping attempt threw, MapMemptr is still IntPtr.Zero and this
                        // copy throws into the outer catch, so neither the memory window nor the
                        // MSR is written.
                        Marshal.Copy(MapMemptr, LimitService, 0, 8);
                        UInt64 sptt = (UInt64)((LimitService[0]) | (LimitService[1] << 8) | (LimitService[2] << 16) | (LimitService[3] << 24));
                        Int64 fastpptt = (LimitService[4]) | (LimitService[5] << 8) | (LimitService[6] << 16) | (LimitService[7] << 24);

                        //讀取PL1 and PL2
                        UInt64 power = 0;
                        ReadMSR(Convert.ToUInt32("610", 16), out power);

                        //輸入轉換
                        UInt64 PL1_unit = ((UInt64)(PL1 / unit)) & 0x7fff;
                        UInt64 PL2_unit = (((UInt64)(PL2 / unit)) & 0x7fff) << 32;
                        UInt64 Tau_unit = GetTau(TAU, timeunit);
                        // The mask clears bits 0-14, 17-23 and 32-46 of the current MSR value and
                        // keeps every other bit, including 15, 16, 24-31 and 47-63, before the new
                        // PL1, time and PL2 fields are ORed in.
                        UInt64 binpower = (power & 0xFFFF8000FF018000) | PL1_unit | PL2_unit | Tau_unit;
                        // The high half goes to bytes 4-7 and the low half to bytes 0-3, so the
                        // eight bytes are binpower in little-endian order.
                        UInt64 sppthth = (binpower >> 32) & 0xFFFFFFFF;
                        UInt64 fastdppth = binpower & 0xFFFFFFFF;
                        byte[] LimitServiceArray = new byte[8];
                        LimitServiceArray[0] = (byte)(fastdppth & 0xFF);
                        LimitServiceArray[1] = (byte)((fastdppth & 0xFF00) >> 8);
                        LimitServiceArray[2] = (byte)((fastdppth & 0xFF0000) >> 16);
                        LimitServiceArray[3] = (byte)((fastdppth & 0xFF000000) >> 24);
                        LimitServiceArray[4] = (byte)(sppthth & 0xFF);
                        LimitServiceArray[5] = (byte)((sppthth & 0xff00) >> 8);
                        LimitServiceArray[6] = (byte)((sppthth & 0xFF0000) >> 16);
                        LimitServiceArray[7] = (byte)((sppthth & 0xFF000000) >> 24);

                        int size = Marshal.SizeOf(LimitServiceArray[0]) * LimitServiceArray.Length;
                        // The mapped window is written before the MSR; if this copy throws, the
                        // MSR write below is skipped.
                        Marshal.Copy(LimitServiceArray, 0, MapMemptr, size);

                        // The same merged value is written to MSR 0x610, so both destinations
                        // carry identical limits.
                        WriteMSR(Convert.ToUInt32("610", 16), ref binpower);

                    if(MapMemptr!= IntPtr.Zero)
                    {
                    UnMapMemEx(MapMemptr);
                    }
                }
            }

            catch(Exception ex)
            {
                // Any failure in the block, including unit reads, conversions and copies, is
                // logged here and not rethrown.
                Save_to_Log("[NB]CPU Adjust", ex.Message);
            }

          
        }

        /// <summary>
        /// Encodes a time window of tau seconds as a 7-bit field placed at bits 17-23. Bits 5-6 of
        /// the field hold a multiplier step of 1 + ratio/4, and the low bits hold floor(log2(tau /
        /// unit / multiplier)).
        /// </summary>
        private UInt64 GetTau(double tau, double unit)
        {
            
            UInt64 sel = 0x00;
            Double ratio = 0.00;
            UInt64 value = 0x00;
            //準備資料
            int datab = (int)tau;

            // 1 到 1.75
            if ((datab & (datab - 1)) == 0)
            {
                sel = 0x00;
                ratio = 0.00;
            }
            else if (datab % 5 == 0)
            {
                sel = 0x20;
                ratio = 1.00;
            }
            else if (datab % 3 == 0)
            {
                sel = 0x40;
                ratio = 2.00;
            }
            else if (datab % 7 == 0)
            {
                sel = 0x60;
                ratio = 3.00;
            }
            // Example with tau=28 and unit=1/1024: 28 is not a power of two and not divisible by 5
            // or 3, so the 7 branch applies. 28672 / 1.75 = 16384 and log2 = 14, so value is 0x0E.
            // The cast truncates, so 15 s gives log2(12288) ≈ 13.58, which becomes 13.
            value = (UInt64)(Math.Log(tau / unit / ((1.00) + (0.25) * ratio), 2)) & 0x7F;
            // For tau=28 this returns (0x60 | 0x0E) << 17, which lands in the bits that Write's
            // mask cleared.
            UInt64 ret = (0x00 | sel | value) << 17;
            

            return ret;
        }

        /// <summary>
        /// Calls the WMI method SetApuParameter&lt;num&gt; on the root\WMI class with Val as its
        /// Data argument, on a new thread.
        /// </summary>
        private void SetApuValue(string num, Double Val)
        {
            string method = "SetApuParameter" + num;
            Thread t_TaskThread = new Thread(() =>
            {
                ConnectionOptions connection = new ConnectionOptions();
                connection.EnablePrivileges = true;
                connection.Impersonation = ImpersonationLevel.Impersonate;

                ManagementScope scope = new ManagementScope(@"root\WMI", connection);
                ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass classPath = new ManagementClass(scope, path, null);
                try
                {
                    // An unknown method name, a missing class or a failed invocation ends in the
                    // empty catch, so callers get no error signal.
                    ManagementBaseObject inParams = classPath.Methods[method].InParameters;
                    inParams["Data"] = Val;

                    // Only the first instance returned receives the call.
                    foreach (ManagementObject instanceMO in classPath.GetInstances())
                    {
                        instanceMO.InvokeMethod(method, inParams, null);
                        break;
                    }
                }
                catch
                {
                }
            });
            // The thread is not joined; the caller continues at once and cannot tell when or
            // whether the call completed.
            t_TaskThread.Start();
        }

        /// <summary>
        /// Appends one timestamped line to a per-day file beside the executable; every error is
        /// swallowed.
        /// </summary>
        private void Save_to_Log(string Log_Source, string Log_Message)
        {
            //指定路轻

            try
            {
                // The name uses year, month and day without zero padding, so each day gets its own
                // file.
                string LogPath = AppDomain.CurrentDomain.BaseDirectory + "\\" + "GCCEventlog" + "_" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() + ".txt";

                string Log_Content;
                // The file is never created here; logging happens only if the file already exists.
                if (File.Exists(LogPath) == true)
                {
                    Log_Content = DateTime.Now.ToString() + ":" + Log_Source + ":" + Log_Message + "\r\n";
                    File.AppendAllText(LogPath, Log_Content);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Returns true when the service was stopped within 5 seconds or was not running. It
        /// returns false when the service is missing, the stop fails, or the wait times out.
        /// </summary>
        private bool StopService(String ServiceName)
        {
            bool ret = false;
            try
            {
                ServiceController serviceController = new ServiceController(ServiceName);
                if (serviceController.Status == ServiceControllerStatus.Running)
                {
                    serviceController.Stop();
                    // When the 5-second wait expires, WaitForStatus throws a timeout exception,
                    // which the catch turns into false.
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 5));
                }
                ret = true;

                serviceController.Dispose();
            }
            catch (Exception ex)
            {
                Save_to_Log("[NB]CPU OC stop service : ", ex.Message);
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Returns true only if the service was in Stopped state and then reached Running. A
        /// service that is already running, or is in a pending state, yields false.
        /// </summary>
        private bool StartService(String ServiceName)
        {
            bool ret = false;
            try
            {
                ServiceController serviceController = new ServiceController(ServiceName);
                if (serviceController.Status == ServiceControllerStatus.Stopped)
                {
                    serviceController.Start();
                    // This wait has no timeout, so a service that never reaches Running blocks the
                    // mapping retry loop in Write indefinitely.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running);
                    ret = true;
                }
                serviceController.Dispose();
            }
            catch (Exception ex)
            {
                Save_to_Log("[NB]CPU OC start service : ", ex.Message);
                ret = false;
            }
            return ret;
        }
    }
}
