/*
 * Drives a notebook's fan and thermal modes through methods of the GB_WMIACPI_Set and
 * GB_WMIACPI_Get WMI classes in root\WMI, and drives whisper and frame-rate settings through the
 * native NvFunc.dll. Each public preset first resets the fan step to 0 and then switches the
 * fixed, step and auto flags and the thermal target, before any duty, TPP or notify call. Each of
 * these steps is a private helper that opens its own WMI connection and invokes one method on the
 * first instance found. Custom curves live in a shared 30-byte table of temperature/PWM pairs,
 * which is loaded from and saved to the CurrentUser registry under ComData.regPath; single curve
 * points are read from or pushed to firmware by index. MyCallback copies whisper enable and limit
 * settings from native callback data into ComData.
 */
using ComHeader;
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.IO;
using Microsoft.Win32;
using System.Linq;

namespace ucNotebook.Helper
{
    /// <summary>
    /// All members are static, so the fan table, the newTemperature/newPwm results and the callback
    /// objects form one set shared by every caller in the process, including the task started by
    /// applyFANprofile.
    /// </summary>
    class FanControl
    {
        /// <summary>
        /// Settings block laid out for RegisterCallback, which takes it by reference. Its callback
        /// field is a delegate, and the marshaler passes a delegate field to native code as a
        /// function pointer.
        /// </summary>
        public static NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_SETTINGS callbackSetting = new NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_SETTINGS();
        /// <summary>
        /// A static field keeps this delegate reachable for the life of the process. Native code
        /// holding a function pointer made from a delegate relies on that delegate not being
        /// collected.
        /// </summary>
        public static CSCallback myCallback = new CSCallback(MyCallback);

        // 30:(15*2) FanTable values
        public static byte[] fanTableValues = new byte[30];

        //new fan pwm table
        public static byte newTemperature = 0;
        /// <summary>
        /// These two fields are the output of getFanLevelInRegistry and getFanLevel_Wmi: a caller
        /// calls one of them and then reads both fields, and the next call overwrites them.
        /// </summary>
        public static byte newPwm = 0;
        public static string warningMsg = string.Empty;

        /// <summary>
        /// The NvFunc.dll entry points use the cdecl convention. If the DLL cannot be found on the
        /// process's search path, the first call throws DllNotFoundException.
        /// </summary>
        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterCallback(ref NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_SETTINGS callbackSetting);

        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnableWhisper(bool bEnable);

        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetWhisperMode(ulong mode);

        /// <summary>
        /// SetWhisper calls SetMinFPS with 30, 40 or 60, depending on the whisper mode it was
        /// given.
        /// </summary>
        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMinFPS(ulong fps);

        /// <summary>
        /// Signature of the native callback; the data arrives by reference in the
        /// NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_DATA layout.
        /// </summary>
        public delegate void CSCallback(ref NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_DATA callbackData);

        /// <summary>
        /// Common header made of an untyped pointer followed by 64 reserved bytes. It is embedded
        /// after version in the settings block and at the very start of the callback data.
        /// </summary>
        public struct NV_CLIENT_CALLBACK_SETTINGS_SUPER
        {
            public unsafe void* pCallbackParam;
            public ek rsvd;

            /// <summary>
            /// The fixed buffer gives the reserved area an exact inline size of 64 bytes instead of
            /// a reference to a separate array.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 64)]
            public unsafe struct ek
            {
                public fixed byte FixedElementField[64];
            }
        }

        /// <summary>
        /// Field order is version, shared header, callback pointer, then 64 reserved bytes. The
        /// static initializer above leaves version at 0 and callback at null until something
        /// assigns them.
        /// </summary>
        public struct NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_SETTINGS
        {
            public uint version;
            public NV_CLIENT_CALLBACK_SETTINGS_SUPER super;
            public CSCallback callback;
            public en rsvd;

            [StructLayout(LayoutKind.Sequential, Size = 64)]
            public unsafe struct en
            {
                public fixed byte FixedElementField[64];
            }
        }


        /// <summary>
        /// Selects which member of Data is valid in each Setting. MyCallback acts only on
        /// SPL_ENABLE and SPL_LIMIT and skips the other ids; UNKNOWN holds the largest uint value.
        /// </summary>
        public enum NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID : uint
        {
            NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_SPL_ENABLE = 0,
            NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_SPL_LIMIT = 1,
            NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_MIN_FPS = 2,
            NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_JPP_ENABLE = 3,
            NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_JPP_LIMIT = 4,
            NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_SPL_ENABLE_PLATFORM = 5,

            NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_UNKNOWN = uint.MaxValue
        };

        /// <summary>
        /// A union: every field sits at offset 0, so they all overlay the same 32 bytes, and only
        /// the field that matches Setting.id carries meaning for a given entry.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 32)]
        public unsafe struct Data
        {
            [FieldOffset(0)]
            public bool splEnable;

            [FieldOffset(0)]
            public uint splLimit;

            [FieldOffset(0)]
            public uint minFps;

            [FieldOffset(0)]
            public bool jppEnable;

            [FieldOffset(0)]
            public uint jppLimit;

            [FieldOffset(0)]
            public bool splEnablePlatform;

            /// <summary>
            /// The 32-byte reserved buffer overlays the other fields and fills the union out to the
            /// 32 bytes given on the attribute.
            /// </summary>
            [FieldOffset(0)]
            public el rsvd;

            [StructLayout(LayoutKind.Sequential, Size = 32)]
            public unsafe struct el
            {
                public fixed byte FixedElementField[32];
            }
        }

        /// <summary>
        /// 36 bytes: a 4-byte id followed by the 32-byte Data union.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 36)]
        public struct Setting
        {
            public NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID id;
            public Data data;
        }


        /// <summary>
        /// Callback payload: the header, a count, 64 reserved bytes, then a fixed block of 32
        /// Setting entries, of which only the first numSettings are meant to be read.
        /// </summary>
        public struct NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_DATA
        {
            public NV_CLIENT_CALLBACK_SETTINGS_SUPER super;
            public uint numSettings;

            [StructLayout(LayoutKind.Sequential, Size = 64)]
            public unsafe struct em
            {
                public fixed byte FixedElementField[64];
            }

            public em rsvd;
            /// <summary>
            /// ByValArray with SizeConst 32 makes the marshaler copy exactly 32 Settings inline
            /// into a managed array, so setting has length 32 whatever numSettings says.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Setting[] setting;
        }


        /// <summary>
        /// Copies each reported whisper setting into ComData: SPL_ENABLE sets WhisperOnOff and
        /// SPL_LIMIT sets WhisperMode. If both appear, both are updated in array order. Example:
        /// numSettings 2 with ids 1 then 0 first sets WhisperMode from splLimit, then WhisperOnOff
        /// from splEnable.
        /// </summary>
        public static void MyCallback(ref NV_SYS_CLIENT_JPAC_CONTROL_CALLBACK_DATA callbackData)
        {
            // A count of zero leaves ComData untouched.
            if (callbackData.numSettings > 0)
            {
                for (int i = 0; i < callbackData.numSettings; i++)
                {
                    switch (callbackData.setting[i].id)
                    {
                        case NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID.NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_SPL_ENABLE:
                            ComData.WhisperOnOff = callbackData.setting[i].data.splEnable;
                            break;
                        case NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID.NV_SYS_CLIENT_JPAC_CONTROL_SETTING_ID_SPL_LIMIT:
                            ComData.WhisperMode = callbackData.setting[i].data.splLimit;
                            break;
                        default:
                            break;

                    }
                }
            }
        }


        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetGpuPstate();

        /// <summary>
        /// Reads one curve point from the in-memory table: level n uses byte 2n as the temperature
        /// and byte 2n+1 as the PWM. Example: level 3 reads fanTableValues[6] into newTemperature
        /// and fanTableValues[7] into newPwm. Levels 0 to 14 fit the 30-byte table; 15 or more
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static void getFanLevelInRegistry(int level)
        {
            newPwm = getfanTableValues(level * 2 + 1);
            newTemperature = getfanTableValues(level * 2);
        }

        /// <summary>
        /// Asks firmware for curve point level through GB_WMIACPI_Get.GetFanIndexValue and stores
        /// its Value and Temperture outputs. Only the first instance is queried, and with no
        /// instances the earlier newPwm and newTemperature are kept. Any exception, including a
        /// failed unboxing when an output is not exactly a byte, sets both fields to 100.
        /// </summary>
        public static void getFanLevel_Wmi(int level)
        {
            try
            {
                ConnectionOptions options = new ConnectionOptions();
                options.EnablePrivileges = true;
                options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope(@"root\WMI", options);
                ManagementPath path = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass managementClass = new ManagementClass(scope, path, null);
                // GetMethodParameters returns a fresh input object; Index is its only field set,
                // and the object is used for a single invocation.
                ManagementBaseObject inParams = managementClass.GetMethodParameters("GetFanIndexValue");
                inParams["Index"] = level;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)obj.InvokeMethod("GetFanIndexValue", inParams, null);
                    newPwm = (byte)outParams["Value"];
                    newTemperature = (byte)outParams["Temperture"];
                    break;
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                newPwm = 100;
                newTemperature = 100;
            }
        }

        /// <summary>
        /// Writes one curve point (index, temperature, PWM) through
        /// GB_WMIACPI_Set.SetFanIndexValue. The result is true whenever no exception is thrown,
        /// even with no instances, because outParams is not read; it is false only when an
        /// exception is caught.
        /// </summary>
        public static bool setFanLevel_Wmi(byte Index, byte Temperture, byte Value)
        {
            try
            {
                ConnectionOptions options = new ConnectionOptions();
                options.EnablePrivileges = true;
                options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope(@"root\WMI", options);
                ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass managementClass = new ManagementClass(scope, path, null);
                ManagementBaseObject inParams = managementClass.GetMethodParameters("SetFanIndexValue");
                inParams["Index"] = Index;
                inParams["Temperture"] = Temperture;
                inParams["Value"] = Value;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)obj.InvokeMethod("SetFanIndexValue", inParams, null);
                    break;
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Plain index into the 30-byte table, so only indexes 0 to 29 are valid and others throw.
        /// </summary>
        public static byte getfanTableValues(int index)
        {
            return fanTableValues[index];
        }

        /// <summary>
        /// Loads the saved curve from the CustomFanTable binary value into fanTableValues. It
        /// returns true only when the value exists, is not 22 bytes long, and the in-memory table's
        /// first byte is still 0. A missing value, a 22-byte value, a table whose first byte is
        /// already nonzero, or any exception gives false.
        /// </summary>
        public static bool ReadFanTableRegistry()
        {
            try
            {
                RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
                // CreateSubKey opens the key and creates it when absent, so a first run finds an
                // empty key and a null value rather than throwing.
                RegistryKey CSPath = RootKey.CreateSubKey(ComData.regPath);
                byte[] cbVal = new byte[30];
                // GetValue returns null when CustomFanTable has never been written, which skips to
                // closing the keys and returning false.
                object ooo = CSPath.GetValue("CustomFanTable");
                if (ooo != null)
                {
                    cbVal = (byte[])ooo;
                    // A 22-byte value is not loaded. Any other value shorter than 30 bytes makes
                    // the copy loop below throw, and the catch turns that into false.
                    if (cbVal.Count() == 22)
                    {
                        return false;
                    }

                    CSPath.Close();
                    RootKey.Close();
                    // The registry copy is applied only while the first table byte is 0, so a
                    // table already filled in memory with a nonzero first temperature is kept as
                    // it is.
                    if (fanTableValues[0] == 0)
                    {
                        for (int i = 0; i < 30; i++)
                            fanTableValues[i] = cbVal[i];
                        return true;
                    }
                    else
                        return false;
                }

                CSPath.Close();
                RootKey.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Saves all 30 table bytes as REG_BINARY under CustomFanTable, the format
        /// ReadFanTableRegistry reads back. There is no try/catch, so registry errors reach the
        /// caller.
        /// </summary>
        public static void WriteFanTableRegistry()
        {
            RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            RegistryKey CSPath = RootKey.CreateSubKey(ComData.regPath);
            byte[] cbVal = new byte[30];
            for (int i = 0; i < 30; i++)
                cbVal[i] = getfanTableValues(i);
            CSPath.SetValue("CustomFanTable", cbVal, RegistryValueKind.Binary);
            CSPath.Close();
            RootKey.Close();
        }

        /// <summary>
        /// Acts only when NvWhisper is true (callers pass ComData.bNvwhisper). It sets the firmware
        /// flag through SetWhisperFan first, then calls the native EnableWhisper. On enable it
        /// sends the mode and maps it to a minimum FPS: 0 gives 30, 1 gives 40, 2 gives 60, and any
        /// other mode sets no FPS. On disable the mode argument is ignored.
        /// </summary>
        public static void SetWhisper(bool NvWhisper, bool status, ulong mode)
        {
            if (NvWhisper == true)
            {
                SetWhisperFan(status);
                EnableWhisper(status);
                if (status == true)
                {
                    SetWhisperMode(mode);

                    if (mode == 0)
                        SetMinFPS(30);
                    else if (mode == 1)
                        SetMinFPS(40);
                    else if (mode == 2)
                        SetMinFPS(60);
                }
            }
        }

        /// <summary>
        /// Sets the firmware whisper flag through the WMI method SetWhisperMode, sending 1 for true
        /// and 0 for false as a UInt16 in Data.
        /// </summary>
        public static void SetWhisperFan(bool bVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetWhisperMode"].InParameters;
                UInt16 byData = (UInt16)(bVal ? 1 : 0);
                inParams["Data"] = byData;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetWhisperMode", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Full-speed preset: fixed and step modes on, auto off, thermal target 0, then 229 sent
        /// both as the fixed fan speed and as the GPU fan duty, TPP on, and notify code 3. Each
        /// step is a separate WMI call in this order, except SetQuietMode, which runs on its own
        /// task without being awaited and so can finish after the later calls.
        /// </summary>
        public static void SetFanMax()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(true);
            SetStepFanStatus(true);
            SetAutoFanStatus(false);
            SetQuietMode(0);
            SetFanFixedSpeed(229);
            SetGpuFanDuty(229);
            SetThermalTppStatus(true);
            SetThermalTppStatusForP6PB(true);
            SendFanNotify(0x03);
        }

        /// <summary>
        /// Quiet preset: fixed, step and auto flags off, thermal target 1, TPP off, notify code 0.
        /// </summary>
        public static void SetFanQuiet()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(false);
            SetAutoFanStatus(false);
            SetQuietMode(1);
            SetThermalTppStatus(false);
            SetThermalTppStatusForP6PB(false);
            SendFanNotify(0x00);
        }

        /// <summary>
        /// Same as SetFanQuiet except that the thermal target is 0 and the notify code is 1.
        /// </summary>
        public static void SetFanNormal()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(false);
            SetAutoFanStatus(false);
            SetQuietMode(0);
            SetThermalTppStatus(false);
            SetThermalTppStatusForP6PB(false);
            SendFanNotify(0x01);
        }

        /// <summary>
        /// Gaming preset: auto fan on. When both ComData.bThermalTpp and ComData.bPatchP6PB115W are
        /// true, SetTppStatus receives 1 and then 0, so 0 is the last value sent.
        /// </summary>
        public static void SetFanGaming()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(false);
            SetAutoFanStatus(true);
            SetQuietMode(0);
            SetThermalTppStatus(true);
            SetThermalTppStatusForP6PB(false);
            SendFanNotify(0x02);
        }

        /// <summary>
        /// Custom-auto preset: step mode on, then the ComData.DutyValue entry at the index saved
        /// under FanCustom is sent through SetFanAdjustStatus. An index past the end of DutyValue
        /// makes ElementAt throw, and with no try/catch here the exception reaches the caller. This
        /// preset makes no TPP or notify call.
        /// </summary>
        public static void SetFanCustomAuto()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(true);
            SetAutoFanStatus(false);
            SetQuietMode(0);

            RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            RegistryKey CSPath = RootKey.CreateSubKey(ComData.regPath);
            // Convert.ToInt16 accepts the boxed int that SetValue stored, and returns 0 for null,
            // so a missing FanCustom value selects index 0.
            int myIndex = Convert.ToInt16(CSPath.GetValue("FanCustom"));
            SetFanCustomStatus(ComData.DutyValue.ElementAt(myIndex));
            CSPath.Close();
            RootKey.Close();


        }
        /// <summary>
        /// Custom-fixed preset: fixed and step modes on, TPP off, then the DutyValue entry at the
        /// index saved under FanFixed is sent to both the fixed fan speed and the GPU fan duty,
        /// followed by notify code 4. Example: FanFixed = 2 sends DutyValue's third entry to both.
        /// </summary>
        public static void SetFanCustomFixed()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(true);
            SetStepFanStatus(true);
            SetAutoFanStatus(false);
            SetQuietMode(0);
            SetThermalTppStatus(false);
            SetThermalTppStatusForP6PB(false);

            RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            RegistryKey CSPath = RootKey.CreateSubKey(ComData.regPath);
            int myIndex = Convert.ToInt16(CSPath.GetValue("FanFixed"));
            byte myDuty = ComData.DutyValue.ElementAt(myIndex);

            SetFanFixedSpeed(myDuty);
            SetGpuFanDuty(myDuty);
            CSPath.Close();
            RootKey.Close();
            SendFanNotify(0x04);

        }

        /// <summary>
        /// Stores the chosen fixed-duty index as an int, which the registry keeps as a DWORD;
        /// SetFanCustomFixed and readFanCustomFixed read it back.
        /// </summary>
        public static void WriteFanCustomFixed(int myValue)
        {
            RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            RegistryKey CSPath = RootKey.CreateSubKey(ComData.regPath);
            CSPath.SetValue("FanFixed", myValue);
            CSPath.Close();
            RootKey.Close();
        }

        /// <summary>
        /// Returns the saved fixed-duty index, or 0 when none has been saved. A stored value
        /// outside the Int16 range makes Convert.ToInt16 throw OverflowException.
        /// </summary>
        public static int readFanCustomFixed()
        {
            RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            RegistryKey CSPath = RootKey.CreateSubKey(ComData.regPath);
            Int16 myIndex = Convert.ToInt16(CSPath.GetValue("FanFixed"));
            CSPath.Close();
            RootKey.Close();
            return (int)myIndex;
        }

        /// <summary>
        /// Deep preset: step mode on with fixed and auto off, thermal target 0, TPP off, notify
        /// code 5; no duty value is sent.
        /// </summary>
        public static void SetFanDeep()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(true);
            SetAutoFanStatus(false);
            SetQuietMode(0);
            SetThermalTppStatus(false);
            SetThermalTppStatusForP6PB(false);
            SendFanNotify(0x05);
        }

        /// <summary>
        /// The three whisper presets share the same flag reset and differ only in the mode passed
        /// to SetWhisper: balanced 2 (60 FPS), quiet 1 (40 FPS), quieter 0 (30 FPS). They send no
        /// notify code, and the whisper calls are skipped unless ComData.bNvwhisper is true.
        /// </summary>
        public static void SetFanWhisperBalanced()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(false);
            SetAutoFanStatus(false);
            SetQuietMode(0);

            SetWhisper(ComData.bNvwhisper, true, 2);

        }

        public static void SetFanWhisperQuiet()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(false);
            SetAutoFanStatus(false);
            SetQuietMode(0);
            SetWhisper(ComData.bNvwhisper, true, 1);
        }

        public static void SetFanWhisperQuieter()
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(false);
            SetAutoFanStatus(false);
            SetQuietMode(0);
            // Mode 0 also sets a minimum of 30 FPS inside SetWhisper.
            SetWhisper(ComData.bNvwhisper, true, 0);

        }

        /// <summary>
        /// Step mode on, then the DutyValue entry at index 15 is sent through SetFanAdjustStatus,
        /// so DutyValue must hold at least 16 entries or ElementAt throws.
        /// </summary>
        public static void SetFanAiGaimg(bool gpu)
        {
            SetCurrentFanStep(0);
            SetFanFixedStatus(false);
            SetStepFanStatus(true);
            SetAutoFanStatus(false);
            SetQuietMode(0);

            SetFanCustomStatus(ComData.DutyValue.ElementAt(15));

        }

        /// <summary>
        /// The helpers from here on share one pattern. Each opens root\WMI with privileges enabled
        /// and impersonation, binds GB_WMIACPI_Set, fills the method's Data input, invokes it on
        /// the first instance only, and then breaks. Booleans are sent as UInt16 1 or 0 and bytes
        /// as they are. Exceptions are written to the console and not rethrown, so callers get no
        /// signal that a setting failed.
        /// </summary>
        private static void SetAutoFanStatus(bool bVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetAutoFanStatus"].InParameters;
                UInt16 byData = (UInt16)(bVal ? 1 : 0);
                inParams["Data"] = byData;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetAutoFanStatus", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// The WMI method called is SetFixedFanStatus, whose words come in a different order from
        /// this helper's name.
        /// </summary>
        private static void SetFanFixedStatus(bool bVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetFixedFanStatus"].InParameters;
                UInt16 byData = (UInt16)(bVal ? 1 : 0);
                inParams["Data"] = byData;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetFixedFanStatus", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Every caller in this class passes 0, before any mode flags change.
        /// </summary>
        private static void SetCurrentFanStep(byte byVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetCurrentFanStep"].InParameters;
                inParams["Data"] = byVal;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetCurrentFanStep", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        private static void SetStepFanStatus(bool bVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetStepFanStatus"].InParameters;
                UInt16 byData = (UInt16)(bVal ? 1 : 0);
                inParams["Data"] = byData;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetStepFanStatus", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Invokes the WMI method SetFixedFanSpeed with the raw byte. Callers pass 229, a DutyValue
        /// entry, or the scaled value computed in applyFANprofile.
        /// </summary>
        private static void SetFanFixedSpeed(byte byVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetFixedFanSpeed"].InParameters;
                inParams["Data"] = byVal;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetFixedFanSpeed", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Public, unlike the other duty setters. It invokes SetGPUFanDuty, and the presets that
        /// call it send the same value they send as the fixed fan speed.
        /// </summary>
        public static void SetGpuFanDuty(byte byVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetGPUFanDuty"].InParameters;
                inParams["Data"] = byVal;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetGPUFanDuty", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Sends the byte through SetFixedFan3Duty; SetFan4FixedDuty below does the same through
        /// SetFixedFan4Duty.
        /// </summary>
        private static void SetFan3FixedDuty(byte byVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetFixedFan3Duty"].InParameters;
                inParams["Data"] = byVal;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetFixedFan3Duty", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        private static void SetFan4FixedDuty(byte byVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetFixedFan4Duty"].InParameters;
                inParams["Data"] = byVal;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetFixedFan4Duty", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Sends a duty byte through the WMI method SetFanAdjustStatus, which the custom-auto paths
        /// use instead of the fixed speed.
        /// </summary>
        private static void SetFanCustomStatus(byte byVal)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetFanAdjustStatus"].InParameters;
                inParams["Data"] = byVal;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetFanAdjustStatus", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Runs three steps inline on one ManagementClass: auto off, step on, fixed off. It pauses
        /// 500 ms after each step, so the calling thread blocks for about 1.5 seconds. Each step
        /// has its own try, so a failure in one step does not stop the next.
        /// </summary>
        private static void SetCustomFan()
        {
            ConnectionOptions options = new ConnectionOptions();
            options.EnablePrivileges = true;
            options.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\WMI", options);
            ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass managementClass = new ManagementClass(scope, path, null);

            //step 1  SetAutoFanStatus
            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetAutoFanStatus"].InParameters;
                UInt16 byData = (UInt16)0;
                inParams["Data"] = byData;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetAutoFanStatus", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }

            System.Threading.Thread.Sleep(500);
            //step 2 SetStepFanStatus -> True             
            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetStepFanStatus"].InParameters;
                UInt16 byData = (UInt16)1;
                inParams["Data"] = byData;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetStepFanStatus", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }

            System.Threading.Thread.Sleep(500);
            //step 3 SetFixedFanStatus ->false
            try
            {
                ManagementBaseObject inParams = managementClass.Methods["SetFixedFanStatus"].InParameters;
                UInt16 byData = (UInt16)0;
                inParams["Data"] = byData;
                foreach (ManagementObject obj in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)
                                obj.InvokeMethod("SetFixedFanStatus", inParams, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            System.Threading.Thread.Sleep(500);

        }


        /// <summary>
        /// Appends msg and a line break to filename. FileInfo.AppendText creates the file when it
        /// is absent, and the using block closes the writer after each line.
        /// </summary>
        public static void printLog(string filename, string msg)
        {
            FileInfo fileInfo = new FileInfo(filename);
            using (StreamWriter stream = fileInfo.AppendText())
            {
                stream.WriteLine(msg);
            }
        }

        /// <summary>
        /// Applies a profile on a thread-pool task, chosen by method: 5 fixed speed 229, 0 silence
        /// with thermal target 1, 1 work with target 0, 3 custom auto or fixed depending on
        /// autoandfix being 0 or 1, 4 a per-point curve taken from value, 2 auto fan on. Other
        /// method values, or 3 with autoandfix other than 0 or 1, send nothing. Calls run in order
        /// on the task, except SetQuietMode, which starts its own task.
        /// </summary>
        public static Task<bool> applyFANprofile(byte method, byte autoandfix, byte[] value)
        {
            return Task.Run(() =>
            {
                bool bRet = false;
                if (method == 5)
                {
                    SetAutoFanStatus(false);
                    SetFanFixedStatus(false);
                    SetCurrentFanStep(0);
                    SetStepFanStatus(true);

                    // Auto is switched off again, after step mode is set, before fixed mode is
                    // turned on and the speed is sent.
                    SetAutoFanStatus(false);
                    SetFanFixedStatus(true);
                    SetFanFixedSpeed((byte)229);
                    SetQuietMode(0);
                }
                else if (method == 0)
                {           //Silence
                    SetFanFixedStatus(false);
                    SetStepFanStatus(false);
                    SetCurrentFanStep(0);
                    SetAutoFanStatus(false);
                    SetQuietMode(1);
                }
                else if (method == 1)
                {           //Work
                    SetFanFixedStatus(false);
                    SetStepFanStatus(false);
                    SetCurrentFanStep(0);
                    SetAutoFanStatus(false);
                    SetQuietMode(0);
                }
                else if ((method == 3) && (autoandfix == 0))
                {        //Custom Auto
                         //step 1  SetAutoFanStatus
                    SetAutoFanStatus(false);
                    SetFanFixedStatus(false);
                    SetCurrentFanStep(0);
                    //step 2 SetStepFanStatus -> True
                    SetStepFanStatus(true);
                    SetAutoFanStatus(false);
                    SetFanFixedStatus(false);
                    // value[0] chooses a percentage, 30 + 5 × value[0], of 229. Example: value[0]
                    // = 4 gives 229 × 50 / 100 = 114 with integer division; 0 gives 68 and 14
                    // gives 229. From 17 upward the result passes 255, and the byte cast keeps
                    // only the low 8 bits. An empty value makes value[0] throw, which faults the
                    // returned task.
                    SetFanCustomStatus((byte)(229 * (30 + value[0] * 5) / 100));
                    SetQuietMode(0);

                }
                else if ((method == 3) && (autoandfix == 1))
                {        //Custom Fixed
                         //step 1  SetAutoFanStatus
                    SetAutoFanStatus(false);
                    SetFanFixedStatus(false);
                    SetCurrentFanStep(0);
                    //step 2 SetStepFanStatus -> True
                    SetStepFanStatus(true);
                    //step 3 SetFixedFanStatus -> True
                    SetAutoFanStatus(false);
                    SetFanFixedStatus(true);
                    // Same scaling as the custom-auto branch, but sent as a fixed speed rather
                    // than an adjust duty.
                    SetFanFixedSpeed((byte)(229 * (30 + value[0] * 5) / 100));
                    SetQuietMode(0);

                }
                else if (method == 4)
                {    //Custom
                    SetQuietMode(0);
                    SetAutoFanStatus(false);
                    SetFanFixedStatus(false);
                    SetCurrentFanStep(0);
                    SetStepFanStatus(true);

                    // Walks value as temperature/PWM pairs and writes each pair as curve point i.
                    // The loop runs only while a whole pair remains, so an odd trailing byte is
                    // ignored, and a 0/0 pair ends the curve early. Example: {45, 80, 70, 150, 0,
                    // 0, 90, 200} writes points 0 and 1 and stops at the third pair. A 30-byte
                    // value gives at most 15 points, the same layout as fanTableValues.
                    for (byte i = 0; i * 2 + 1 < value.Length; i++)
                    {
                        byte Temperture = value[(int)i * 2];
                        byte Value = value[(int)i * 2 + 1];

                        if (Temperture == 0 && Value == 0)
                            break;

                        // Each point is written on its own, and a failed point does not stop the
                        // loop.
                        setFanLevel_Wmi(i, Temperture, Value);
                    }

                }
                else if (method == 2)
                {   //AI Gaming
                    SetFanFixedStatus(false);
                    SetStepFanStatus(false);
                    SetCurrentFanStep(0);
                    SetAutoFanStatus(true);
                    SetQuietMode(0);
                }
                return bRet;
            });
        }

        /// <summary>
        /// Sends byData through the WMI method SetNvThermalTarget on its own thread-pool task and
        /// returns that task. The task's result is true unless an exception was caught. Callers in
        /// this class do not await it, so the call overlaps whatever the caller does next.
        /// </summary>
        public static Task<bool> SetQuietMode(byte byData)
        {
            return Task.Run(() =>
            {
                ConnectionOptions options = new ConnectionOptions();
                options.EnablePrivileges = true;
                options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope(@"root\WMI", options);
                ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass managementClass = new ManagementClass(scope, path, null);

                try
                {
                    ManagementBaseObject inParams = managementClass.Methods["SetNvThermalTarget"].InParameters;
                    inParams["Data"] = byData;
                    foreach (ManagementObject obj in managementClass.GetInstances())
                    {
                        ManagementBaseObject outParams = (ManagementBaseObject)
                                    obj.InvokeMethod("SetNvThermalTarget", inParams, null);
                        break;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                    return false;
                }
            });
        }

        /// <summary>
        /// Calls SetTppStatus only when ComData.bThermalTpp is set; any exception is ignored
        /// without being logged.
        /// </summary>
        private static void SetThermalTppStatus(bool bVal)
        {
            if (ComData.bThermalTpp)
            {
                ConnectionOptions options = new ConnectionOptions();
                options.EnablePrivileges = true;
                options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope(@"root\WMI", options);
                ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass managementClass = new ManagementClass(scope, path, null);

                try
                {
                    ManagementBaseObject inParams = managementClass.Methods["SetTppStatus"].InParameters;
                    UInt16 byData = (UInt16)(bVal ? 1 : 0);
                    inParams["Data"] = byData;
                    foreach (ManagementObject obj in managementClass.GetInstances())
                    {
                        ManagementBaseObject outParams = (ManagementBaseObject)
                                    obj.InvokeMethod("SetTppStatus", inParams, null);
                        break;
                    }
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Uses the same WMI method as SetThermalTppStatus but is gated by ComData.bPatchP6PB115W.
        /// The presets call this one second, so when both flags are set its value is the one sent
        /// last.
        /// </summary>
        private static void SetThermalTppStatusForP6PB(bool bVal)
        {
            if (ComData.bPatchP6PB115W)
            {
                ConnectionOptions options = new ConnectionOptions();
                options.EnablePrivileges = true;
                options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope(@"root\WMI", options);
                ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass managementClass = new ManagementClass(scope, path, null);

                try
                {
                    ManagementBaseObject inParams = managementClass.Methods["SetTppStatus"].InParameters;
                    UInt16 byData = (UInt16)(bVal ? 1 : 0);
                    inParams["Data"] = byData;
                    foreach (ManagementObject obj in managementClass.GetInstances())
                    {
                        ManagementBaseObject outParams = (ManagementBaseObject)
                                    obj.InvokeMethod("SetTppStatus", inParams, null);
                        break;
                    }
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Reports the chosen preset to firmware through SetFanModeNotify, only when
        /// ComData.NbCapabilities.AiNexus is set. The presets send these codes: 0 quiet, 1 normal,
        /// 2 gaming, 3 max, 4 custom fixed, 5 deep. Exceptions are ignored.
        /// </summary>
        private static void SendFanNotify(UInt16 bVal)
        {
            if (ComData.NbCapabilities.AiNexus)
            {
                ConnectionOptions options = new ConnectionOptions();
                options.EnablePrivileges = true;
                options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope(@"root\WMI", options);
                ManagementPath path = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass managementClass = new ManagementClass(scope, path, null);

                try
                {
                    ManagementBaseObject inParams = managementClass.Methods["SetFanModeNotify"].InParameters;
                    inParams["Data"] = bVal;
                    foreach (ManagementObject obj in managementClass.GetInstances())
                    {
                        ManagementBaseObject outParams = (ManagementBaseObject)
                                    obj.InvokeMethod("SetFanModeNotify", inParams, null);
                        break;
                    }
                }
                catch { }
            }
        }
    }
}
