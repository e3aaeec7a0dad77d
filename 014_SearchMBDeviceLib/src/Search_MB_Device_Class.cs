/*
 * Enumerates every present device of every setup class through SetupAPI, reads each device's first
 * hardware ID string, and keeps devices whose ID contains a PCI, HD audio, ACPI, USB or HID
 * pattern. For each kept device, Get_PCI_Device fills numeric device, subsystem and revision
 * values that small hex-parsing helpers cut out of the ID text. The device's driver key name is
 * then used to read DriverVersion from the Class key under HKLM. Results build up in Devices_List,
 * which Search_All_Devices replaces with a fresh list before each scan, so callers should read the
 * list only after that call returns.
 */
using GCC_Main_COMM_Fun;
using MB_Update_Lib;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Search_MB_Device_Lib
{
    public class Search_MB_Device_Class
    {
        /// <summary>
        /// Set on the first CreateInstance call and returned by every later call.
        /// </summary>
        private static Search_MB_Device_Class m_instance;

        /// <summary>
        /// Stays null until Search_All_Devices runs. A device is added only when both its Source_ID
        /// and PCI_ver are non-empty after the probing in Get_Device_From_Setup_Di.
        /// </summary>
        public List<PCI_Device_Info> Devices_List;
        private List<string> Device_ID_List = new List<string>() {"USB","HDAUDIO" ,"HID", "ACPI", "PCI"};

        public Search_MB_Device_Class()
        {
            
        }

        /// <summary>
        /// Returns the shared instance. Because the constructor is also public, callers can still
        /// make separate instances that do not share Devices_List.
        /// </summary>
        public static Search_MB_Device_Class CreateInstance(bool isDistyVersion)
        {
            if (m_instance == null)
                m_instance = new Search_MB_Device_Class();

            return m_instance;
        }

        /// <summary>
        /// A new list is made on every call, so running the scan twice does not add the same
        /// devices twice.
        /// </summary>
        public void Search_All_Devices()
        {
            Devices_List = new List<PCI_Device_Info>();
            Get_Device_From_Setup_Di();
        }

        private void Get_Device_From_Setup_Di()
        {
            string Source_ID_Str;
            uint regDataType;
            uint reqSize;
            Int32 nBufferSize = 2048;

            UInt32 memberIndex = 0;
            bool Break_0001 = true;

            try
            {
                // The returned device-info set is released by SetupDiDestroyDeviceInfoList only
                // after the loop ends normally.
                IntPtr list = WIN32_LIB.SetupDiGetClassDevs(IntPtr.Zero, null, IntPtr.Zero, 6);//ALL Devices Get (DIGCF_PRESENT | DIGCF_ALLCLASSES)

                //Get all hardware devices

                WIN32_LIB.SP_DEVINFO_DATA deviceInfoData = new WIN32_LIB.SP_DEVINFO_DATA();
                // SetupAPI requires cbSize to be set to the structure's size before
                // SetupDiEnumDeviceInfo will fill it.
                deviceInfoData.cbSize = (UInt32)Marshal.SizeOf(deviceInfoData);


                while (Break_0001)
                {

                    Source_ID_Str = string.Empty;

                    // Indexes run from 0 upward, and the loop stops at the first index the
                    // enumeration rejects, which happens when no items are left.
                    if (!WIN32_LIB.SetupDiEnumDeviceInfo(list, memberIndex, ref deviceInfoData))
                    {
                        Break_0001 = false;
                    }
                    else
                    {
                        PCI_Device_Info Temp_PCI_Device = new PCI_Device_Info();

                        // One 2048-byte unmanaged buffer per device is shared by both property
                        // reads and freed at the end of the iteration.
                        IntPtr ptrBuf = Marshal.AllocHGlobal(nBufferSize);

                        // SPDRP_HARDWAREID is a multi-string list. Get_String_From_Ptr stops at
                        // the first null character, so only the first, most specific ID is
                        // examined.
                        if (WIN32_LIB.SetupDiGetDeviceRegistryProperty(list, ref deviceInfoData, 1u, out regDataType, ptrBuf, (uint)nBufferSize, out reqSize))//SPDRP_HARDWAREID
                        {
                            Source_ID_Str = Get_String_From_Ptr(ptrBuf);

                            // The record is passed by ref, so the ID fields are filled in place.
                            // Source_ID and the version are set only when a pattern matches.
                            if (Get_PCI_Device(ref Temp_PCI_Device, Source_ID_Str))
                            {
                                Temp_PCI_Device.Source_ID = Source_ID_Str;

                                // SPDRP_DRIVER gives the driver key name (class GUID plus instance
                                // number), which Check_PCI_Device appends to the Class registry
                                // path.
                                if (WIN32_LIB.SetupDiGetDeviceRegistryProperty(list, ref deviceInfoData, 9u, out regDataType, ptrBuf, (uint)nBufferSize, out reqSize))//SPDRP_DRIVER
                                {
                                    Source_ID_Str = Get_String_From_Ptr(ptrBuf);
                                    Check_PCI_Device(Source_ID_Str, out Temp_PCI_Device.PCI_ver);

                                }
                                else
                                {
                                    // A matched device with no driver property still gets a
                                    // non-empty version, so it passes the filter below.
                                    Temp_PCI_Device.PCI_ver = "0.0.0.0";
                                }
                            }
                        }

                        if (Temp_PCI_Device.Source_ID.Count() > 0 && Temp_PCI_Device.PCI_ver.Count() > 0)
                            Devices_List.Add(Temp_PCI_Device);

                        Marshal.FreeHGlobal(ptrBuf);
                    }
                    memberIndex++;
                }

                WIN32_LIB.SetupDiDestroyDeviceInfoList(list);
            }
            catch (Exception ex)
            {
                // Any exception ends the whole scan. Devices already added stay in Devices_List.
                Log_Fun.Save_to_Log("Vendor SW", ex.Message);
            }
        }

        /// <summary>
        /// Patterns are tested in a fixed order: PCI\VEN_, HDAUDIO\FUNC_, ACPI\VEN_, USB\VID_,
        /// HID\VID_. The first match fills the IDs and returns true. IndexOf matches anywhere in
        /// the string, not only at its start. ACPI entries are accepted if they contain _ITE&amp;.
        /// Otherwise they are rejected if they contain PNP&amp;DEV_0000, and accepted in every
        /// other case. Both ACPI paths set RevID to 0.
        /// </summary>
        private Boolean Get_PCI_Device(ref PCI_Device_Info Device_List, String Temp_Dev_Str)
        {
            Int32 First;
            Boolean Get_Device_Is_PCI_Device = false;

            First = Temp_Dev_Str.IndexOf("PCI\\VEN_");

            if (First != -1)
            {
                Device_List.DevID = Get_Dev_ID(Temp_Dev_Str);
                Device_List.SubID = Get_Sub_ID(Temp_Dev_Str);
                Device_List.RevID = Get_Rev_ID(Temp_Dev_Str);
                Log_Fun.Save_to_Log("PCI\\VEN_ ", Temp_Dev_Str);
                return true;
            }
            First = Temp_Dev_Str.IndexOf("HDAUDIO\\FUNC_");

            if (First != -1)
            {
                Device_List.DevID = Get_Dev_ID(Temp_Dev_Str);
                Device_List.SubID = Get_Sub_ID(Temp_Dev_Str);
                Device_List.RevID = Get_Rev_ID(Temp_Dev_Str);
                Log_Fun.Save_to_Log("HDAUDIO\\FUNC_ ", Temp_Dev_Str);
                return true;
            }
            else
            {
                First = Temp_Dev_Str.IndexOf("ACPI\\VEN_");
                if (First != -1)
                {
                    First = Temp_Dev_Str.IndexOf("_ITE&");

                    if (First != -1)
                    {
                        Device_List.DevID = Get_Dev_ID(Temp_Dev_Str);
                        Device_List.SubID = Get_Sub_ID(Temp_Dev_Str);
                        Device_List.RevID = 0;
                        Log_Fun.Save_to_Log("_ITE& true ", Temp_Dev_Str);
                        return true;
                    }
                    //比對非ITE IC 不需要的device
                    First = Temp_Dev_Str.IndexOf("PNP&DEV_0000");
                    if (First != -1)
                    {
                        Log_Fun.Save_to_Log("PNP&DEV_0000 is true ", Temp_Dev_Str);
                        return Get_Device_Is_PCI_Device;
                    }
                    Device_List.DevID = Get_Dev_ID(Temp_Dev_Str);
                    Device_List.SubID = Get_Sub_ID(Temp_Dev_Str);
                    Device_List.RevID = 0;
                    Log_Fun.Save_to_Log("ACPI\\VEN_ ", Temp_Dev_Str);
                    return true;

                }
                else
                {
                    First = Temp_Dev_Str.IndexOf("USB\\VID_");

                    if (First != -1)
                    {
                        // USB and HID IDs use VID_/PID_ fields, so the vendor goes into DevID and
                        // the product into SubID instead of the &DEV_ and &SUBSYS_ layout.
                        Device_List.DevID = Get_VID_ID(Temp_Dev_Str);
                        Device_List.SubID = Get_PID_ID(Temp_Dev_Str);
                        Device_List.RevID = Get_Rev_ID(Temp_Dev_Str);
                        Log_Fun.Save_to_Log("USB\\VID_ ", Temp_Dev_Str);
                        return true;
                    }
                    else
                    {
                        First = Temp_Dev_Str.IndexOf("HID\\VID_");

                        if (First != -1)
                        {
                            Device_List.DevID = Get_VID_ID(Temp_Dev_Str);
                            Device_List.SubID = Get_PID_ID(Temp_Dev_Str);
                            Device_List.RevID = Get_Rev_ID(Temp_Dev_Str);
                            Log_Fun.Save_to_Log("HID\\VID_ ", Temp_Dev_Str);
                            return true;
                        }
                    }
                }

            }
            return Get_Device_Is_PCI_Device;
        }

        /// <summary>
        /// Joins the 4 characters after &amp;DEV_ with the 4 characters just before it, which are
        /// the vendor digits in VEN_xxxx&amp;DEV_yyyy. Example: PCI\VEN_8086&amp;DEV_A0EF gives
        /// "A0EF8086". HexNumber parsing of 8 digits wraps into Int32, so this value comes out
        /// negative.
        /// </summary>
        private Int32 Get_Dev_ID(String Temp_Dev_Str)
        {
            int Temp_Int;
            int Dev_ID = 0;
            int First;
            string Temp_Str = string.Empty;
            string Temp_String = string.Empty;

            Temp_Str = "&DEV_";


            First = Temp_Dev_Str.IndexOf(Temp_Str);

            if (First != -1)
            {
                Temp_String = Temp_Dev_Str.Substring(First + Temp_Str.Count(), 4);//Get  ex. 1234
                Temp_String += Temp_Dev_Str.Substring(First - 4, 4); ;//Add ex. 1234+5678->12345678

                Temp_Int = 0;

                // Finds the index of the first non-hex character in the joined 8-character string.
                for (Temp_Int = 0; Temp_Int < Temp_String.Length; Temp_Int++)
                {
                    if ((Temp_String[Temp_Int] < '0' || Temp_String[Temp_Int] > '9') &&
                       (Temp_String[Temp_Int] < 'a' || Temp_String[Temp_Int] > 'f') &&
                       (Temp_String[Temp_Int] < 'A' || Temp_String[Temp_Int] > 'F'))
                    {
                        break;
                    }
                }

                // A non-hex character before the last position means the vendor part is not
                // numeric, so only the device digits are kept. Example: ACPI\VEN_ITE&DEV_8987
                // joins to "8987_ITE", stops at index 4, and parses "8987" as 0x8987. If the only
                // bad character is the last one, nothing is trimmed, the parse fails, and 0 is
                // returned.
                if (Temp_Int < Temp_String.Length - 1)
                {
                    Temp_String = Temp_String.Substring(0, 4);
                }

                try
                {
                    int result;
                    if (int.TryParse(Temp_String, NumberStyles.HexNumber, null, out result))
                    {
                        Dev_ID = result;
                    }

                }
                catch (Exception ex)
                {
                    Dev_ID = 0;

                    Log_Fun.Save_to_Log("Get_Dev_ID get exception: ", ex.Message);
                }
            }
            return Dev_ID;
        }

        /// <summary>
        /// Parses exactly 8 characters after &amp;SUBSYS_ as hex, for example &amp;SUBSYS_50361043
        /// gives 0x50361043. If the ID has no &amp;SUBSYS_, or those characters are not all hex,
        /// the result is 0.
        /// </summary>
        private Int32 Get_Sub_ID(String Temp_Dev_Str)
        {
            int Dev_ID = 0;
            int First;
            string Temp_Str = string.Empty;
            string Temp_String = string.Empty;

            Temp_Str = "&SUBSYS_";

            First = Temp_Dev_Str.IndexOf(Temp_Str);

            if (First != -1)
            {
                Temp_String = Temp_Dev_Str.Substring(First + Temp_Str.Length, 8);//Get  ex. 12345678

                try
                {
                    int result;
                    if (int.TryParse(Temp_String, NumberStyles.HexNumber, null, out result))
                    {
                        Dev_ID = result;
                    }

                }
                catch (Exception ex)
                {
                    Dev_ID = 0;

                    Log_Fun.Save_to_Log("Get_Sub_ID get exception: ", ex.Message);
                }
            }
            return Dev_ID;
        }
        /// <summary>
        /// Takes everything after &amp;REV_ up to the end of the string. If &amp;REV_ is missing,
        /// or nothing follows it, the result is 0.
        /// </summary>
        private int Get_Rev_ID(string Temp_Dev_Str)
        {
            int Temp_Int;
            int Dev_ID = 0;
            int First;
            int End;
            string Temp_Str = string.Empty;
            string Temp_String = string.Empty;

            Temp_Str = "&REV_";


            First = Temp_Dev_Str.IndexOf(Temp_Str);

            if (First != -1)
            {
                End = Temp_Dev_Str.Count() - (First + Temp_Str.Count());

                if (End > 0)
                {
                    try
                    {
                        Temp_String = Temp_Dev_Str.Substring(First + Temp_Str.Count(), End);//Get  ex. 12345678

                        int result;
                        // The plain case, for example USB\VID_046D&PID_C52B&REV_1201, parses
                        // 0x1201 directly.
                        if (int.TryParse(Temp_String, NumberStyles.HexNumber, null, out result))
                        {
                            Dev_ID = result;
                        }
                        else
                        {
                            // When more text follows the revision, it is cut at the first non-hex
                            // character. Example: "A1&X" stops at index 2 and parses "A1", giving
                            // 161. If the only bad character is the last one, no cut is made and
                            // the second parse fails, so the result is 0.
                            Temp_Int = 0;

                            for (Temp_Int = 0; Temp_Int < Temp_String.Length; Temp_Int++)
                            {
                                if ((Temp_String[Temp_Int] < '0' || Temp_String[Temp_Int] > '9') &&
                                   (Temp_String[Temp_Int] < 'a' || Temp_String[Temp_Int] > 'f') &&
                                   (Temp_String[Temp_Int] < 'A' || Temp_String[Temp_Int] > 'F'))
                                {
                                    break;
                                }
                            }

                            if (Temp_Int < Temp_String.Length - 1)
                            {
                                Temp_String = Temp_String.Substring(0, Temp_Int);
                            }

                            int result1;
                            if (int.TryParse(Temp_String, NumberStyles.HexNumber, null, out result1))
                            {
                                Dev_ID = result1;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Dev_ID = 0;

                        Log_Fun.Save_to_Log("Get_Rev_ID get exception: ", ex.Message);
                    }
                }
            }
            return Dev_ID;
        }

        /// <summary>
        /// Parses the 4 characters after &amp;PID_ as hex, for example &amp;PID_C52B gives 0xC52B.
        /// If there is no &amp;PID_ or the characters are not hex, the result is 0.
        /// </summary>
        private Int32 Get_PID_ID(String Temp_Dev_Str)
        {
            int Dev_ID = 0;
            int First;
            string Temp_Str = string.Empty;
            string Temp_String = string.Empty;

            Temp_Str = "&PID_";

            First = Temp_Dev_Str.IndexOf(Temp_Str);

            if (First != -1)
            {
                Temp_String = Temp_Dev_Str.Substring(First + Temp_Str.Length, 4);//Get  ex. 1234

                try
                {
                    int result;
                    if (int.TryParse(Temp_String, NumberStyles.HexNumber, null, out result))
                    {
                        Dev_ID = result;
                    }

                }
                catch (Exception ex)
                {
                    Dev_ID = 0;

                    Log_Fun.Save_to_Log("Get_PID_ID get exception: ", ex.Message);
                }
            }
            return Dev_ID;
        }

        private Int32 Get_VID_ID(String Temp_Dev_Str)
        {
            int Dev_ID = 0;
            int First;
            string Temp_Str = string.Empty;
            string Temp_String = string.Empty;


            // No leading ampersand is needed here, because VID_ directly follows the backslash in
            // USB\VID_ and HID\VID_ IDs.
            Temp_Str = "VID_";

            First = Temp_Dev_Str.IndexOf(Temp_Str);    //First = VID_

            if (First != -1)
            {
                // USB\VID_046D&PID_C52B yields "046D", which parses to 0x046D.
                Temp_String = Temp_Dev_Str.Substring(First + Temp_Str.Length, 4);//Get  ex. 1234

                try
                {
                    int result;
                    if (int.TryParse(Temp_String, NumberStyles.HexNumber, null, out result))
                    {
                        Dev_ID = result;
                    }

                }
                catch (Exception ex)
                {
                    Dev_ID = 0;

                    Log_Fun.Save_to_Log("Get_VID_ID get exception: ", ex.Message);
                }
            }
            return Dev_ID;
        }

        private Boolean Check_PCI_Device(string ID_String, out string Current_ver)
        {
            String DRV_Register_Name = string.Empty;
            Boolean Check_Device_Is_PCI_Device = false;

            Current_ver = string.Empty;
            DRV_Register_Name = "SYSTEM\\CurrentControlSet\\Control\\Class\\" + ID_String;//HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Class\{533C5B84-EC70-11D2-9505-00C04F79DEAF}\0000

            // The 64-bit registry view makes a 32-bit process read the native Class key instead of
            // the redirected one.
            RegistryKey rkHKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

            RegistryKey rkSrchHL = rkHKLM.OpenSubKey(DRV_Register_Name);

            if (rkSrchHL != null)
            {
                foreach (string RName in rkSrchHL.GetValueNames())
                {
                    // The name match is exact and case-sensitive. Scanning stops at the first
                    // match.
                    if (RName.Equals("DriverVersion"))
                    {
                        Current_ver = rkSrchHL.GetValue(RName) as String;
                        Check_Device_Is_PCI_Device = true;
                        break;
                    }
                }
            }
            if (!Check_Device_Is_PCI_Device)
            {
                Current_ver = "0.0.0.0";
            }
            if (rkSrchHL != null)
                rkSrchHL.Close();
            rkHKLM.Close();
            return Check_Device_Is_PCI_Device;
        }

        private string Get_String_From_Ptr(IntPtr ptrBuf)
        {
            string result;
            try
            {
                // On Windows, PtrToStringAuto reads UTF-16 up to the first null character.
                result = Marshal.PtrToStringAuto(ptrBuf);
                
                if(result == null)
                {
                    // "N/A" matches none of the patterns in Get_PCI_Device, so such a device is
                    // skipped.
                    result = "N/A";
                }
            }
            catch (Exception ex)
            {
                result = "N/A";
                Log_Fun.Save_to_Log("Vendor SW", ex.Message);
            }
            return result;
        }
    }
}
