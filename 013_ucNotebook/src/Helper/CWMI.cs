/*
 * Wraps Windows Management Instrumentation queries and method calls, a few kernel32 device calls,
 * diskpart runs and three native NvFunc exports so the rest of the program can read and change
 * notebook hardware and system settings. The CIMV2 namespace gives disks, volumes, the OS,
 * services, CD-ROM drives, BIOS and model data; the WMI namespace gives a 32-byte RW_GMWMI buffer,
 * raw SMBIOS tables, monitor brightness, and the GB_WMIACPI_Get and GB_WMIACPI_Set classes behind
 * fan, battery, charge, mux and boot-animation settings. The class keeps no fields, so every call
 * opens its own scope and runs independently, and callers can invoke the methods in any order.
 * Most helpers log failures to the console and fall back to a default, a zero value or false
 * instead of throwing. Some instance methods route through GetWMIData and CallMethod, which bind
 * to one fixed ACPI instance name. Most static fan and power setters instead enumerate
 * GB_WMIACPI_Set and act on the first instance returned.
 */
using ComHeader;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Management;
using static ucNotebook.StructModel;
using System.Net.NetworkInformation;
using System.ServiceProcess;

namespace ucNotebook.Helper
{
    /// <summary>
    /// Holds only constants and methods, so an instance carries no state, and static and instance
    /// members can be mixed freely; the instance methods exist only because they are declared
    /// without static.
    /// </summary>
    public class CWMI
    {
        #region "Read & Write interface"
        /// <summary>
        /// Compared against the handle returned by CreateFile in EjectMedia to detect a failed open
        /// of the drive.
        /// </summary>
        private const int INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// The access-right values are written as signed ints because the P/Invoke declaration
        /// takes int; unchecked lets the high bit be set without a compile error.
        /// </summary>
        private const int GENERIC_READ = unchecked((int)0x80000000);
        private const int GENERIC_WRITE = unchecked((int)0x40000000);
        private const int FILE_SHARE_READ = 0x00000001;
        private const int FILE_SHARE_WRITE = 0x00000002;
        private const int OPEN_EXISTING = 3;

        /// <summary>
        /// Control codes passed to DeviceIoControl by EjectMedia in this order: lock, dismount,
        /// allow media removal, then eject.
        /// </summary>
        private const int FSCTL_LOCK_VOLUME = 589848; // 0x00090018
        private const int FSCTL_DISMOUNT_VOLUME = 589856; // 0x00090020
        private const int IOCTL_STORAGE_EJECT_MEDIA = 2967560; // 0x002D4808;
        private const int IOCTL_STORAGE_MEDIA_REMOVAL = 2967556; // 0x002D4804;

        /// <summary>
        /// CharSet.Unicode binds the wide-character entry point, so the "\\.\X:" device path built
        /// in EjectMedia is passed as UTF-16.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFile(String lpFileName, int dwDesiredAccess, int dwShareMode,
            IntPtr lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Used with null buffers for every control code except IOCTL_STORAGE_MEDIA_REMOVAL, which
        /// takes a one-byte input buffer.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool DeviceIoControl(IntPtr hDevice, int dwIoControlCode, byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// Native exports with the C calling convention, called only from SetWhisper; the caller
        /// must ensure the DLL can be found at run time or a DllNotFoundException is thrown on the
        /// first call.
        /// </summary>
        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnableWhisper(bool bEnable);

        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetWhisperMode(ulong mode);

        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMinFPS(ulong fps);

        /// <summary>
        /// Fixed size of the RW_GMWMI BufferBytes exchange; both byte_swap branches touch exactly
        /// indexes 0 to 31, so any array passed to it must hold at least this many bytes.
        /// </summary>
        const int BUFFER_BYTES_SIZE = 32;

        /// <summary>
        /// Copies 32 bytes from unmanaged memory and writes them into the BufferBytes property of
        /// the first RW_GMWMI instance, returning true once Put has been called; it returns false
        /// when no instance exists or any step throws. The pointer must address at least 32
        /// readable bytes, because Marshal.Copy reads that many without any length check.
        /// </summary>
        public static bool WriteGMWMI(IntPtr ptrBufferBytes)
        {
            try
            {
                byte[] pByyesSrcBuffer = new byte[BUFFER_BYTES_SIZE];

                System.Runtime.InteropServices.Marshal.Copy(ptrBufferBytes, pByyesSrcBuffer, 0, BUFFER_BYTES_SIZE);

                // The array was created with BUFFER_BYTES_SIZE elements just above, so this test
                // never returns false as written.
                if (pByyesSrcBuffer.GetLength(0) != BUFFER_BYTES_SIZE)
                {
                    return false;
                }

                // EnablePrivileges and Impersonate are set so the write is made with the caller's
                // identity and enabled privileges; ReadGMWMI below connects with default options
                // instead.
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope(@"root\WMI", options1);
                SelectQuery query = new SelectQuery("RW_GMWMI");
                ManagementObjectSearcher objectSearcher_Win32 = new ManagementObjectSearcher(objWMIService1_Win32, query);

                // The return inside the loop means only the first instance the searcher yields is
                // written; any further instances are left untouched.
                foreach (ManagementObject mojbObject in objectSearcher_Win32.Get())
                {
                    byte[] pByyesDestBuffer = new byte[BUFFER_BYTES_SIZE];

                    // Called with swap set to false, which copies the 32 bytes in their original
                    // order into a new array.
                    byte_swap(pByyesSrcBuffer, ref pByyesDestBuffer, false);

                    mojbObject.SetPropertyValue("BufferBytes", pByyesDestBuffer);
                    // Put commits the changed property back through WMI; without it
                    // SetPropertyValue only changes the local copy of the object.
                    mojbObject.Put();
                    return true;
                }
            }
            catch (ManagementException mex)
            {
                Console.WriteLine(mex.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Returns a 32-byte copy of BufferBytes from the first RW_GMWMI instance, or null when
        /// there is no instance or the read throws. A BufferBytes array shorter than 32 bytes makes
        /// byte_swap throw IndexOutOfRangeException, which the general catch logs before null is
        /// returned.
        /// </summary>
        public static byte[] ReadGMWMI()
        {
            try
            {
                ManagementScope objWMIService1_Win32 = new ManagementScope(@"root\WMI");

                SelectQuery query = new SelectQuery("RW_GMWMI");

                ManagementObjectSearcher objectSearcher_Win32 = new ManagementObjectSearcher(objWMIService1_Win32, query);

                foreach (ManagementObject mojbObject in objectSearcher_Win32.Get())
                {
                    // The cast assumes the property comes back as a byte array; a null value
                    // passes the cast but then fails inside byte_swap, again ending in null.
                    byte[] pByyesSrcBuffer = (byte[])mojbObject["BufferBytes"];
                    byte[] pByyesDestBuffer = new byte[BUFFER_BYTES_SIZE];

                    byte_swap(pByyesSrcBuffer, ref pByyesDestBuffer, false);

                    return pByyesDestBuffer;
                }
            }
            catch (ManagementException mex)
            {
                Console.WriteLine(mex);
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return null;
        }
        #endregion
        #region "WMI获取系统相关信息"
        /// <summary>
        /// Appends to the caller's list without clearing it, so calling twice adds every disk
        /// again. USB disks are listed first with interface "USB", then SCSI disks reporting
        /// external hard disk media are listed with "EXT DISK". Only ManagementException is caught
        /// here; any other exception, such as a conversion failure, reaches the caller.
        /// </summary>
        public void Get_USB_Disk_Info(ref List<ComHeader.DiskInfo> lstUSBDiskInfo)
        {
            //1、USB硬盘磁盘判断
            try
            {
                ManagementObjectSearcher wmi_USBDisk = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_DiskDrive where InterfaceType='USB'");
                foreach (ManagementObject share in wmi_USBDisk.Get())
                {
                    //对象存在INDEX和SIZE属性
                    if (share["Index"] != null && share["Size"] != null)
                    {
                        string diskIndex = share["Index"].ToString();
                        string strDevceModelName = share["Model"].ToString();
                        string strArgDriveCapacity = share["Size"].ToString();
                        // Size is in bytes; the divisions below give, for 32,000,000,000 bytes,
                        // 32,000,000,000 / 1024 / 1024 = 30517.578..., then / 1000 = 30.5175...,
                        // which is stored as the display string.
                        double dbDriveCapacity = Convert.ToDouble(share["Size"]);
                        dbDriveCapacity = dbDriveCapacity / 1024 / 1024 / 1000;//MB->GB
                        strArgDriveCapacity = dbDriveCapacity.ToString("#.###0");
                        //增加U盘容量判断
                        Int16 intCap = Convert.ToInt16(dbDriveCapacity);
                        ComHeader.DiskInfo temp = new ComHeader.DiskInfo();
                        temp.DiskSize = strArgDriveCapacity;
                        temp.ModelName = strDevceModelName;
                        temp.DiskIndex = diskIndex;
                        temp.DiskInterface = "USB";
                        lstUSBDiskInfo.Add(temp);
                    }
                }

                //2、NorthBit SSD硬盘磁判断
                ManagementObjectSearcher wmi_NorthBit_SSD = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_DiskDrive where InterfaceType='SCSI' and MediaType = 'External hard disk media'");
                foreach (ManagementObject share in wmi_NorthBit_SSD.Get())
                {
                    //对象存在INDEX和SIZE属性
                    if (share["Index"] != null && share["Size"] != null)
                    {
                        string diskIndex = share["Index"].ToString();
                        string strDevceModelName = share["Model"].ToString();
                        string strArgDriveCapacity = share["Size"].ToString();
                        double dbDriveCapacity = Convert.ToDouble(share["Size"]);
                        dbDriveCapacity = dbDriveCapacity / 1024 / 1024 / 1000;//MB->GB
                        strArgDriveCapacity = dbDriveCapacity.ToString("#.###0");
                        //增加U盘容量判断
                        Int16 intCap = Convert.ToInt16(dbDriveCapacity);
                        ComHeader.DiskInfo temp = new ComHeader.DiskInfo();
                        temp.DiskSize = strArgDriveCapacity;
                        temp.ModelName = strDevceModelName;
                        temp.DiskIndex = diskIndex;
                        temp.DiskInterface = "EXT DISK";
                        lstUSBDiskInfo.Add(temp);
                    }
                }
            }
            catch (ManagementException e)
            {
                Console.WriteLine("An error occurred while querying for WMI data: " + e.Message);
            }
        }

        /// <summary>
        /// Looks for the volume labelled "RecoveryImage" and stores its used bytes (Capacity minus
        /// FreeSpace) in BackImgSize, returning true. Volumes are checked in enumeration order, and
        /// the first volume whose Label is null ends the search with false, so a match listed after
        /// an unlabelled volume is not found; BackImgSize is changed only on success.
        /// </summary>
        public bool Get_Backup_Img_Size(ref double BackImgSize)
        {
            try
            {
                ManagementObjectSearcher managementObSear = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_Volume");
                foreach (ManagementObject management_OB in managementObSear.Get())
                {
                    if (management_OB["Label"] != null)
                    {
                        if (management_OB["Label"].ToString() == "RecoveryImage")
                        {
                            // double.Parse uses the current culture; the WMI values are unsigned
                            // integers rendered without separators, so for example 20,000,000,000
                            // capacity and 5,000,000,000 free gives 15,000,000,000 used bytes.
                            double label_capacity = double.Parse(management_OB["Capacity"].ToString());
                            double label_freespace = double.Parse(management_OB["FreeSpace"].ToString());
                            BackImgSize = label_capacity - label_freespace;
                            return true;
                        }
                        else
                            continue;
                    }
                    else
                        return false;
                }
                return false;
            }
            catch (ManagementException e)
            {
                Console.WriteLine("An error occurred while querying for WMI data: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Hiden Recovery Drivice by Removing Drive Assignment
        /// </summary>
        /// <param name="drv"></param>
        public void hidRCDrive(string drv)
        {
            try
            {
                // The first two characters give the device ID form WMI expects, so "E:\" becomes
                // "E:"; drv must have at least two characters or Substring throws.
                string drive_str = drv.Substring(0, 2);
                string disk_ID = string.Empty;
                string rc_disk_ID = string.Empty;
                // Walks logical disk, then partition, then physical drive through the two
                // association classes; if several partitions or drives are returned, the last
                // drive's DeviceID wins.
                ManagementObjectSearcher management_OB_Search1 = new ManagementObjectSearcher("ASSOCIATORS OF {Win32_LogicalDisk.DeviceID='" + EscapeWql(drive_str) + "'} WHERE AssocClass = Win32_LogicalDiskToPartition");
                foreach (ManagementObject management_OB1 in management_OB_Search1.Get())
                {
                    ManagementObjectSearcher management_OB_Search2 = new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + EscapeWql(management_OB1["DeviceID"]?.ToString()) + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition");
                    foreach (ManagementObject management_OB2 in management_OB_Search2.Get())
                    {
                        disk_ID = management_OB2["DeviceID"].ToString();
                    }
                }

                // Only the final character of the drive's DeviceID is used, so a DeviceID ending
                // in "1" gives "sel disk 1". If no drive was found disk_ID is still empty and
                // Substring throws, which the catch below reports.
                string tmp = disk_ID.Substring(disk_ID.Length - 1, 1);
                string selDisk = "sel disk " + tmp;

                string strDrive = drv.Substring(0, 1); //ex: for "X:\" we have "X"
                // Partition numbers 1 through 9 are tried one diskpart process at a time; the loop
                // ends at the first partition whose output mentions the token.
                for (int i = 1; i < 10; i++)
                {
                    Process diskPart = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = "diskpart.exe",
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            RedirectStandardInput = true,
                            RedirectStandardOutput = true
                        }
                    };
                    diskPart.Start();
                    // Commands are written to diskpart's redirected input and "exit" closes the
                    // session, so ReadToEnd can complete once the process ends.
                    diskPart.StandardInput.WriteLine(selDisk);
                    diskPart.StandardInput.WriteLine("sel partition " + i.ToString());
                    diskPart.StandardInput.WriteLine("detail partition");
                    diskPart.StandardInput.WriteLine("exit");
                    string output = diskPart.StandardOutput.ReadToEnd();
                    diskPart.WaitForExit();
                    diskPart.Close();

                    if (output.Contains("RecoveryIma"))
                    {
                        // Keeps the partition number as text for the removal script, which runs
                        // after this inner scan.
                        rc_disk_ID = i.ToString(); //create a string copy, the "i" number reseted on each loop
                        // The detail output is split on single spaces, so runs of spaces become
                        // empty strings; the scan below skips those to reach the nearest real
                        // token.
                        string[] output_table = output.Split(' ');

                        for (int k = 0; k <  output_table.Length; k++)
                        {
                            if(output_table[k] == "RecoveryIma")
                            {
                                // Walks left from the token to the first non-empty entry and
                                // compares it with the bare drive letter; for "E:\" that letter is
                                // "E". The loop stops before index 0, so a letter at position 0 is
                                // never examined.
                                for(int m = k-1; m > 0;m--)
                                {//get drativeLetter
                                    if(output_table[m] != "")
                                    {
                                        // The letter is removed only when it matches; when the
                                        // nearest token is something else, nothing is changed and
                                        // the outer break still ends the partition search.
                                        if (output_table[m] == strDrive)
                                        {
                                            Process diskPart1 = new Process
                                            {
                                                StartInfo = new ProcessStartInfo
                                                {
                                                    FileName = "diskpart.exe",
                                                    UseShellExecute = false,
                                                    CreateNoWindow = true,
                                                    RedirectStandardInput = true,
                                                    RedirectStandardOutput = true
                                                }
                                            };
                                            diskPart1.Start();
                                            diskPart1.StandardInput.WriteLine(selDisk);
                                            diskPart1.StandardInput.WriteLine("sel partition " + rc_disk_ID);
                                            // REMOVE LETTER detaches the drive letter from the
                                            // selected partition while leaving the partition and
                                            // its data in place.
                                            diskPart1.StandardInput.WriteLine("REMOVE LETTER=" + strDrive);
                                            diskPart1.StandardInput.WriteLine("exit");
                                            // This run's output is redirected but never read;
                                            // WaitForExit relies on the short script ending before
                                            // the output buffer fills.
                                            diskPart1.WaitForExit();
                                            diskPart1.Close();
                                        }
                                        break;
                                    }
                                }

                                break;
                            }
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Classifies the installed layout from volume labels: "SYSTEM64" or "SYSTEM32" gives
        /// "dualOS", and "SYSTEM", "WINDOWS" or "Windows" gives "singleOS". Every volume is
        /// checked, and the last matching label decides the result, so a dualOS volume seen before
        /// a "Windows" volume still yields "singleOS". It returns "empty" when nothing matches or
        /// the query fails.
        /// </summary>
        public string UpdateVolLabel()
        {
            string VOLLABEL = "empty";
            try
            {
                ManagementObjectSearcher managementObjSearcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_Volume");

                foreach (ManagementObject managementOBJ in managementObjSearcher.Get())
                {
                    if (managementOBJ["Label"] != null)
                    {
                        string vol_label = managementOBJ["Label"].ToString();

                        if (vol_label == "SYSTEM64" || vol_label == "SYSTEM32")//NBK Win7-64OS
                        {
                            VOLLABEL = "dualOS";
                        }
                        else if (vol_label == "SYSTEM")
                        {
                            VOLLABEL = "singleOS";
                        }
                        else if (vol_label == "WINDOWS")
                        {
                            VOLLABEL = "singleOS";
                        }
                        else if (vol_label == "Windows")
                        {
                            VOLLABEL = "singleOS";
                        }
                    }
                }
            }
            catch (ManagementException e)
            {
                Console.WriteLine("An error occurred while querying for WMI data: " + e.Message);
            }
            return VOLLABEL;
        }


        /// <summary>
        /// Returns the BuildNumber of the last Win32_OperatingSystem instance, normally the only
        /// one; it returns an empty string on ManagementException and on an empty result.
        /// </summary>
        public string OSBuildNumber()
        {
            string OSBuildNumber = "";
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_OperatingSystem");

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    OSBuildNumber = queryObj["BuildNumber"].ToString();
                }
            }
            catch (ManagementException e)
            {
                Console.WriteLine(e.ToString());
            }
            return OSBuildNumber;
        }
        #endregion
        #region "用戶sid"
        /// <summary>
        /// Copies 32 bytes from data into data2. With swap true, bytes 0 to 3 are exchanged in
        /// pairs and each of the seven following 4-byte groups is reversed, so [a,b,c,d,e,f,g,h]
        /// becomes [b,a,d,c,h,g,f,e]. With swap false it is a plain copy. Both arrays must have at
        /// least 32 elements and must be different arrays, because the swapping branch would
        /// otherwise overwrite bytes before it reads them.
        /// </summary>
        public static void byte_swap(byte[] data, ref byte[] data2, bool swap = false)
        {
            if (swap)
            {
                data2[0] = data[1];
                data2[1] = data[0];
                data2[2] = data[3];
                data2[3] = data[2];

                // Seven groups of four starting at index 4 cover indexes 4 to 31, which with the
                // first four bytes makes the full 32-byte buffer.
                for (int i = 0; i < 7; i++)
                {
                    int k = i * 4;
                    data2[k + 4] = data[k + 7];
                    data2[k + 5] = data[k + 6];
                    data2[k + 6] = data[k + 5];
                    data2[k + 7] = data[k + 4];
                }
            }
            else
            {
                data2[0] = data[0];
                data2[1] = data[1];
                data2[2] = data[2];
                data2[3] = data[3];

                for (int i = 0; i < 7; i++)
                {
                    int k = i * 4;
                    data2[k + 4] = data[k + 4];
                    data2[k + 5] = data[k + 5];
                    data2[k + 6] = data[k + 6];
                    data2[k + 7] = data[k + 7];
                }
            }
        }
        #endregion
        #region "EC and Bios"
        /// <summary>
        /// Sets curSid to the SID of the account that owns the first process named explorer, as
        /// reported by Win32_Process.GetOwnerSid. If no explorer process exists, reading procs[0]
        /// throws inside the try, the exception is logged, and curSid keeps its previous value; an
        /// empty WMI result also leaves it unchanged.
        /// </summary>
        public static void GetSid(ref string curSid)
        {
            Process[] procs = Process.GetProcessesByName("explorer");
            // GetProcessesByName returns an array, so this check always passes; the empty case is
            // handled by the try below.
            if (procs != null)
            {
                string username = string.Empty;
                string sidstr = string.Empty;
                string domain = string.Empty;
                try
                {
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ObjectQuery("Select * from Win32_Process Where ProcessID = '" + procs[0].Id.ToString() + "'"));
                    ManagementObjectCollection moc = searcher.Get();

                    if (moc.Count == 0)
                        return;

                    foreach (ManagementObject mo in moc)
                    {
                        String[] o = new String[2];
                        // GetOwner fills the two-element array with the user name and the domain
                        // through the object array overload of InvokeMethod.
                        mo.InvokeMethod("GetOwner", o);

                        string sUserName = (string)mo["Name"];

                        if (o[0] != null) { username = o[0]; }
                        if (o[1] != null) { domain = o[1]; }

                        var args = new string[1];
                        // GetOwnerSid writes the SID string into the single slot of args, which is
                        // then copied to the caller and the loop stops after the first process.
                        mo.InvokeMethod("GetOwnerSid", args);

                        curSid = args[0];
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }

        }
        #endregion

        #region 控制中心

        /// <summary>
        /// Calls GetBatteryHealth on the first GB_WMIACPI_Get instance and stores its Data output
        /// in bStatus. The cast to byte only succeeds if Data arrives boxed as a byte; a different
        /// boxed type throws InvalidCastException, which is logged, and bStatus keeps its old
        /// value, as it does when there are no instances.
        /// </summary>
        public static void getBatteryHealth(ref byte bStatus)
        {
            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                // The input parameter object is built once from the class definition and reused
                // for the instance call, even though this method sends no values in it.
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.GetMethodParameters("GetBatteryHealth");

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("GetBatteryHealth", objWMIService1_InPar, null);

                    bStatus = (byte)objWMIService1_OutPar["Data"];
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Fills the first five entries of byData with Year, Month, Day, Hour and Minute from
        /// GetPowerOnTime, so the caller must pass an array of at least five bytes. It returns
        /// false only when something throws, and true even when no instance was found and the array
        /// was left unchanged.
        /// </summary>
        public static bool GetPowerOnTime(ref byte[] byData)
        {
            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.GetMethodParameters("GetPowerOnTime");

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("GetPowerOnTime", objWMIService1_InPar, null);

                    byData[0] = (byte)objWMIService1_OutPar["Year"];
                    byData[1] = (byte)objWMIService1_OutPar["Month"];
                    byData[2] = (byte)objWMIService1_OutPar["Day"];
                    byData[3] = (byte)objWMIService1_OutPar["Hour"];
                    byData[4] = (byte)objWMIService1_OutPar["Minute"];
                    // A reading with Minute 59, Hour 23, Day 29 and Month 11 passes; Minute 60,
                    // Hour 24, Day 30 or more, or Month 12 or more makes all five entries zero.
                    // The Year value is not checked.
                    if (byData[4] < 60 && byData[3] < 24 && byData[2] < 30 && byData[1] < 12)
                        break;
                    else
                    {
                        byData[0] = 0;
                        byData[1] = 0;
                        byData[2] = 0;
                        byData[3] = 0;
                        byData[4] = 0;
                    }
                    break;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the five bytes of byData as the Year, Month, Day, Hour and Minute inputs of
        /// SavePowerOnTime on the first GB_WMIACPI_Set instance, running the work on a thread-pool
        /// task. The task result is false if setting the parameters or the call throws, and true
        /// otherwise, including when there is no instance. The array must hold at least five bytes.
        /// </summary>
        public static Task<bool> SavePowerOnTime(byte[] byData)
        {
            return Task.Run(() =>
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                try
                {
                    // Methods[...].InParameters gives the method's input object; a missing method
                    // name throws here and is turned into a false result.
                    ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SavePowerOnTime"].InParameters;
                    objWMIService1_InPar["Year"] = byData[0];
                    objWMIService1_InPar["Month"] = byData[1];
                    objWMIService1_InPar["Day"] = byData[2];
                    objWMIService1_InPar["Hour"] = byData[3];
                    objWMIService1_InPar["Minute"] = byData[4];

                    foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                    {
                        ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SavePowerOnTime", objWMIService1_InPar, null);
                        break;
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            });

        }

        /// <summary>
        /// Runs synchronously on the caller's thread, passing byData as the Data input of
        /// SetChargeMode on the first GB_WMIACPI_Set instance. It returns false on any exception,
        /// and true otherwise, even when no instance was found to receive the value.
        /// </summary>
        public static bool SetChargeMode(byte byData)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetChargeMode"].InParameters;
                objWMIService1_InPar["Data"] = byData;
                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetChargeMode", objWMIService1_InPar, null);
                    break;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as getBatteryHealth, reading the Data output of GetCPUFanDuty into bStatus;
        /// on any failure the value is left as it was.
        /// </summary>
        public void getCPUFanDuty(ref byte bStatus)
        {
            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.GetMethodParameters("GetCPUFanDuty");

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("GetCPUFanDuty", objWMIService1_InPar, null);

                    bStatus = (byte)objWMIService1_OutPar["Data"];
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the Data output of GetGPUFanDuty into bStatus, leaving it unchanged on failure or
        /// when there are no instances.
        /// </summary>
        public void getGPUFanDuty(ref byte bStatus)
        {
            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.GetMethodParameters("GetGPUFanDuty");

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("GetGPUFanDuty", objWMIService1_InPar, null);

                    bStatus = (byte)objWMIService1_OutPar["Data"];
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the Data output of GetFan3Duty into bStatus, with the same first-instance and
        /// error rules as the other fan readers.
        /// </summary>
        public void getFan3Duty(ref byte bStatus)
        {
            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.GetMethodParameters("GetFan3Duty");

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("GetFan3Duty", objWMIService1_InPar, null);

                    bStatus = (byte)objWMIService1_OutPar["Data"];
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the Data output of GetFan4Duty into bStatus, with the same first-instance and
        /// error rules as the other fan readers.
        /// </summary>
        public void getFan4Duty(ref byte bStatus)
        {
            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.GetMethodParameters("GetFan4Duty");

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("GetFan4Duty", objWMIService1_InPar, null);

                    bStatus = (byte)objWMIService1_OutPar["Data"];
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Turns the GetPowerOnTime reading into a rough hour count and grades it: up to 7000 hours
        /// is "Good", up to 14000 "Normal", above that "Critical". If the WMI read fails, the array
        /// stays all zero and the result is "Good". Unlike GetPowerOnTime, no range check is
        /// applied to the bytes here.
        /// </summary>
        public static string GetFanHealth()
        {
            byte[] byData = new byte[5];
            string strFanStatus = null;

            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.GetMethodParameters("GetPowerOnTime");

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("GetPowerOnTime", objWMIService1_InPar, null);

                    byData[0] = (byte)objWMIService1_OutPar["Year"];
                    byData[1] = (byte)objWMIService1_OutPar["Month"];
                    byData[2] = (byte)objWMIService1_OutPar["Day"];
                    byData[3] = (byte)objWMIService1_OutPar["Hour"];
                    byData[4] = (byte)objWMIService1_OutPar["Minute"];
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            int iYear = byData[0];
            int iMonth = byData[1];
            int iDay = byData[2];
            int iHour = byData[3];
            int iMinute = byData[4];
            // Years count as 365 days and months as 30 days, so Year 1, Month 2, Day 3, Hour 4
            // gives 8760 + 1440 + 72 + 4 = 10276 hours, which grades as "Normal". Minutes do not
            // enter the count.
            int iUseHour = (iYear * 365 * 24 + iMonth * 30 * 24 + iDay * 24 + iHour);

            // The hours elapsed since a fixed reference date act as an upper limit; a count above
            // that limit is replaced by half the elapsed hours before grading.
            DateTime dt1 = new DateTime(2019, 01, 01);
            DateTime dt2 = DateTime.Now;
            TimeSpan span = new TimeSpan(dt2.Ticks - dt1.Ticks);
            int iTotalDay = (int)span.TotalHours;
            if (iUseHour > iTotalDay)
                iUseHour = iTotalDay / 2;

            if (iUseHour <= 7000)
            {
                strFanStatus = "Good";
            }
            else if (iUseHour > 7000 && iUseHour <= 14000)
            {
                strFanStatus = "Normal";
            }
            else if (iUseHour > 14000)
            {
                strFanStatus = "Critical";
            }

            return strFanStatus;
        }

        /// <summary>
        /// Sends 1 or 0 as a UInt16 Data input to SetAutoFanStatus on the first GB_WMIACPI_Set
        /// instance. Errors are logged and otherwise ignored, so the caller cannot tell whether the
        /// setting was applied.
        /// </summary>
        public static void SetAutoFanStatus(bool bVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetAutoFanStatus"].InParameters;
                UInt16 data = (UInt16)(bVal ? 1 : 0);
                objWMIService1_InPar["Data"] = data;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetAutoFanStatus", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Sends 1 or 0 to the WMI method SetFixedFanStatus, whose name differs in word order from
        /// this C# method; failures are only logged.
        /// </summary>
        public static void SetFanFixedStatus(bool bVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetFixedFanStatus"].InParameters;
                UInt16 data = (UInt16)(bVal ? 1 : 0);
                objWMIService1_InPar["Data"] = data;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetFixedFanStatus", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Sends 1 or 0 to SetStepFanStatus on the first GB_WMIACPI_Set instance, logging and
        /// ignoring any failure.
        /// </summary>
        public static void SetStepFanStatus(bool bVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetStepFanStatus"].InParameters;
                UInt16 data = (UInt16)(bVal ? 1 : 0);
                objWMIService1_InPar["Data"] = data;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetStepFanStatus", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Passes the byte unchanged to the WMI method SetFixedFanSpeed; no range is enforced here,
        /// so any limit is left to the method on the WMI side.
        /// </summary>
        public static void SetFanFixedSpeed(byte byVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetFixedFanSpeed"].InParameters;
                objWMIService1_InPar["Data"] = byVal;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetFixedFanSpeed", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Passes the byte unchanged to the WMI method SetGPUFanDuty on the first GB_WMIACPI_Set
        /// instance.
        /// </summary>
        public static void SetGpuFanDuty(byte byVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetGPUFanDuty"].InParameters;
                objWMIService1_InPar["Data"] = byVal;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetGPUFanDuty", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Private and not called anywhere in this class; it sends the byte to SetFixedFan3Duty.
        /// </summary>
        private static void SetFan3FixedDuty(byte byVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetFixedFan3Duty"].InParameters;
                objWMIService1_InPar["Data"] = byVal;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetFixedFan3Duty", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Private and not called anywhere in this class; it sends the byte to SetFixedFan4Duty.
        /// </summary>
        private static void SetFan4FixedDuty(byte byVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetFixedFan4Duty"].InParameters;
                objWMIService1_InPar["Data"] = byVal;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetFixedFan4Duty", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Runs on a thread-pool task and passes byData to the WMI method SetNvThermalTarget. The
        /// task result is false only when an exception is caught and logged, and true even if no
        /// instance exists.
        /// </summary>
        public static Task<bool> SetQuietMode(byte byData)
        {
            return Task.Run(() =>
            {
                ConnectionOptions options1 = new ConnectionOptions();
                options1.EnablePrivileges = true;
                options1.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

                ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
                ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
                try
                {
                    ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetNvThermalTarget"].InParameters;
                    objWMIService1_InPar["Data"] = byData;

                    foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                    {
                        ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetNvThermalTarget", objWMIService1_InPar, null);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// Does nothing unless NvWhisper is true. It then sets the firmware whisper flag through
        /// WMI and the driver flag through the native EnableWhisper call, both from status. When
        /// enabling, it also passes mode to the native SetWhisperMode and sets a minimum frame
        /// rate: 0 gives 30, 1 gives 40, 2 gives 60, and any other mode leaves the frame rate as it
        /// was.
        /// </summary>
        public static void SetWhisper(bool NvWhisper, bool status, ulong mode)
        {
            if (NvWhisper == true)
            {
                // The firmware side is updated before the native calls, so if a native call
                // throws, for example because NvFunc.dll cannot be loaded, the WMI setting has
                // already changed.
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
        /// Writes the whisper flag through the WMI method SetWhisperMode, which is separate from
        /// the native SetWhisperMode import that takes a mode number; failures are logged.
        /// </summary>
        public static void SetWhisperFan(bool bVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetWhisperMode"].InParameters;
                UInt16 data = (UInt16)(bVal ? 1 : 0);
                objWMIService1_InPar["Data"] = data;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetWhisperMode", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Sends 1 or 0 to the WMI method SetNvPowerConfig on the first GB_WMIACPI_Set instance,
        /// logging and ignoring failures.
        /// </summary>
        public static void SetNvPowerCfg(bool bVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetNvPowerConfig"].InParameters;
                UInt16 data = (UInt16)(bVal ? 1 : 0);
                objWMIService1_InPar["Data"] = data;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetNvPowerConfig", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the StartMode text of the named service, or an empty string when no service
        /// matches. The name is escaped before being put into the WQL string, and query errors are
        /// not caught here.
        /// </summary>
        public string GetStartupType(string serviceName)
        {
            ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_Service WHERE Name = '" + EscapeWql(serviceName) + "'");

            foreach (ManagementObject _ServiceObj in search.Get())
            {
                return _ServiceObj["StartMode"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Invokes Win32_Service.ChangeStartMode with the given mode text on the named service. The
        /// method's return code is discarded and exceptions, such as for an unknown service, reach
        /// the caller.
        /// </summary>
        public void ChangeSCStartupType(string ServiceName, string Type)
        {
            //Type "Automatic"; "Manual"; "Disabled"
            var management = new ManagementObject(new ManagementPath("Win32_Service.Name='" + EscapeWql(ServiceName) + "'"));
            object[] args = { Type };
            management.InvokeMethod("ChangeStartMode", args);
        }

        /// <summary>
        /// Doubles backslashes before escaping single quotes, so the backslash added for a quote is
        /// not doubled again: a'b\c becomes a\'b\\c. A null input returns null.
        /// </summary>
        private static string EscapeWql(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// For every CD-ROM drive whose DeviceID contains IDE\CDROM, passes its Id, the drive
        /// letter such as "E:", to EjectMedia. Its results are ignored, and any exception during
        /// enumeration is swallowed.
        /// </summary>
        public void GetCDRomLetter()
        {
            ManagementObjectSearcher cdroms = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_CDROMDrive");

            try
            {
                int c = 0;
                foreach (ManagementObject _Mo in cdroms.Get())
                {
                    string usbName = _Mo["Id"].ToString();
                    if (_Mo["DeviceID"].ToString().Contains(@"IDE\CDROM"))
                        EjectMedia(usbName);

                    c++;
                }
            }
            catch (Exception e)
            {
                string err = e.Message;
            }

        }

        /// <summary>
        /// Opens the volume as \\.\ plus the given name, for example \\.\E:, locks it, dismounts
        /// it, allows removal and then ejects the media. It returns true only when the dismount
        /// succeeded, whatever happens with the eject, and false if the device cannot be opened.
        /// The handle is closed on every path after a successful open.
        /// </summary>
        public bool EjectMedia(string sPhysicalDrive)
        {
            bool bLock = false;
            bool bDismount = false;

            IntPtr hDrive = CreateFile("\\\\.\\" + sPhysicalDrive, GENERIC_READ, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            // ToInt32 turns the pointer into a number so it can be compared with -1, the value
            // CreateFile returns on failure.
            if (hDrive.ToInt32() == INVALID_HANDLE_VALUE)
                return false;

            int iBytesReturned;

            //
            // try to lock the drive
            //
            // if we cannot lock it, try to dismount it anyway
            //
            for (int i = 0; i < 10; ++i)
            {
                int lockedBytes = 0;
                bLock = DeviceIoControl(hDrive, FSCTL_LOCK_VOLUME, null, 0, null, 0, out lockedBytes, IntPtr.Zero);
                if (bLock)
                    break;
                System.Threading.Thread.Sleep(500);
            }

            if (bLock)
            {
                //
                // did get lock, dismount it
                //
                iBytesReturned = 0;
                bLock = DeviceIoControl(hDrive, FSCTL_DISMOUNT_VOLUME, null, 0, null, 0, out iBytesReturned, IntPtr.Zero);
                if (bLock)
                {
                    bDismount = true;

                    //
                    // ok.. to go one step further, try to eject the media
                    //
                    byte[] preventRemovalBuff = { 0x00 };
                    int preventRemovalBytes = 0;
                    bLock = DeviceIoControl(hDrive, IOCTL_STORAGE_MEDIA_REMOVAL, preventRemovalBuff, 1, null, 0, out preventRemovalBytes, IntPtr.Zero);
                    if (bLock)
                        bLock = DeviceIoControl(hDrive, IOCTL_STORAGE_EJECT_MEDIA, null, 0, null, 0, out iBytesReturned, IntPtr.Zero);
                }
            }

            // The CloseHandle result only reuses bLock; the return value reports the dismount step
            // alone.
            bLock = CloseHandle(hDrive);

            return bDismount;
        }

        /// <summary>
        /// Adds Model, Family, System Type and ChassisSKUNumber from Win32_ComputerSystem to the
        /// caller's dictionary. Dictionary.Add throws if a key already exists, so the dictionary
        /// must not already hold these keys. A null property also throws, because ToString is
        /// called on each one without a check.
        /// </summary>
        public void GetModelString(ref Dictionary<string, string> productInfo)
        {

            // These EnumerationOptions wait without a timeout, fetch one object per block, and
            // make the call block until results are ready rather than return immediately.
            ManagementObjectSearcher modelInfo = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM win32_computersystem",
               new EnumerationOptions(null, TimeSpan.MaxValue, 1, true, false, true, true, false, true, true));

            foreach (ManagementObject dataInfo in modelInfo.Get())
            {
                string tempString = dataInfo["SystemFamily"].ToString().Trim();
                string typeString = dataInfo["SystemType"].ToString().Trim();
                string modelString = dataInfo["Model"].ToString().Trim();
                string skuString = dataInfo["ChassisSKUNumber"].ToString().Trim();

                productInfo.Add("Model", modelString);
                productInfo.Add("Family", tempString);
                productInfo.Add("System Type", typeString);
                productInfo.Add("ChassisSKUNumber", skuString);
            }

            // The searcher is disposed only after a clean loop; an exception inside the loop
            // leaves disposal to the garbage collector.
            modelInfo.Dispose();
        }

        /// <summary>
        /// Stores CurrentBrightness from WmiMonitorBrightness in iBright. With several monitors,
        /// the last one enumerated wins, and with none, or on an error, iBright keeps its old
        /// value.
        /// </summary>
        public void GetBrightness(ref int iBright)
        {
            ManagementObjectSearcher brightness = new ManagementObjectSearcher(@"root\WMI", "SELECT * FROM WmiMonitorBrightness");

            try
            {
                foreach (ManagementObject _Mo in brightness.Get())
                {
                    iBright = Convert.ToInt16(_Mo["CurrentBrightness"]);
                }
            }
            catch (Exception e)
            {
                string err = e.Message;
            }
        }

        /// <summary>
        /// Fills BiosVersion with "BIOS: " plus SMBIOSBIOSVersion, and ECVersion with text built
        /// from bytes 22 and 23 of the raw SMBIOS table. Neither query is wrapped in a try, so
        /// connection or query errors reach the caller. A table shorter than 24 bytes throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void GetBIOSVersion(ref string BiosVersion, ref string ECVersion)
        {
            #region "BIOS Versoty"

            // The {0} placeholder is filled with "." below, giving the local machine path
            // \\.\ROOT\CIMV2.
            string strUserServer = @"\\{0}\" + @"ROOT\CIMV2";
            ConnectionOptions optionsPackges = new ConnectionOptions();

            ManagementScope scopePackes = new ManagementScope(string.Format(strUserServer, "."), optionsPackges);
            scopePackes.Connect();
            ObjectQuery objqPackages = new ObjectQuery(@"SELECT * FROM Win32_BIOS");

            ManagementObjectSearcher mosPackages = new ManagementObjectSearcher(scopePackes, objqPackages);
            foreach (ManagementObject objPackages in mosPackages.Get())
            {
                BiosVersion = "BIOS: " + ((string)objPackages["SMBIOSBIOSVersion"]);
            }
            #endregion

            #region "EC Version"

            ManagementScope scopeSmBios_RawSMBiosTables = new ManagementScope(@"\\.\ROOT\WMI");
            ObjectQuery objqSmBios_RawSMBiosTables = new ObjectQuery("SELECT * FROM MSSmBios_RawSMBiosTables Where InstanceName=\"SMBiosData\"");

            ManagementObjectSearcher mosSmBios_RawSMBiosTables = new ManagementObjectSearcher(scopeSmBios_RawSMBiosTables, objqSmBios_RawSMBiosTables);

            foreach (ManagementObject objSmBios_RawSMBiosTables in mosSmBios_RawSMBiosTables.Get())
            {
                byte[] smBiosData = objSmBios_RawSMBiosTables["SMBiosData"] as byte[];
                byte ECFWBuildNumberEx = smBiosData[22];
                byte ECFWBuildNumber = smBiosData[23];
                bool ExternalFWVersion = false;
                bool BoolValue = false;
                byte ECFWType = 0;
                byte bValue = 0;

                // Bit 0 of byte 22 selects the prefix: clear gives "R", set gives "F".
                if ((ECFWBuildNumberEx & 0x1) != 1)
                {
                    BoolValue = true;
                }

                // Bits 1 and 2 select the type digit: 2 maps to 1, 3 maps to 2, and 0 or 1 map to
                // 0.
                bValue = (byte)((ECFWBuildNumberEx & 0x6) >> 1);

                if (bValue == 0x02)
                {
                    ECFWType = 1;
                }
                else if (bValue == 0x03)
                {
                    ECFWType = 2;
                }
                else
                {
                    ECFWType = 0;
                }

                // A non-zero high nibble adds a "T" suffix holding that nibble; for byte 22 = 0x35
                // and byte 23 = 0x12 the result is "EC: F112T03".
                if ((ECFWBuildNumberEx & 0xF0) != 0)
                {
                    ExternalFWVersion = true;
                    ECFWBuildNumberEx = (byte)(ECFWBuildNumberEx >> 4);
                }

                if (BoolValue == true)
                {
                    if (ExternalFWVersion)
                    {
                        ECVersion = string.Format("EC: R{0:X}{1:X2}T{2:x2}", ECFWType, ECFWBuildNumber, ECFWBuildNumberEx);
                    }
                    else
                    {
                        ECVersion = string.Format("EC: R{0:X}{1:X2}", ECFWType, ECFWBuildNumber);
                    }
                }
                else
                {
                    if (ExternalFWVersion)
                    {
                        ECVersion = string.Format("EC: F{0:X}{1:X2}T{2:x2}", ECFWType, ECFWBuildNumber, ECFWBuildNumberEx);
                    }
                    else
                    {
                        ECVersion = string.Format("EC: F{0:X}{1:X2}", ECFWType, ECFWBuildNumber);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Stores the Data result of GetChargePolicy, which is 0 when the call fails with a
        /// ManagementException.
        /// </summary>
        public void GetChargePolicy(ref UInt32 uiVal)
        {
            uiVal = GetWMIData(@"ROOT\WMI", "GB_WMIACPI_Get", "GetChargePolicy");
        }

        /// <summary>
        /// Sends the value as Data to SetChargePolicy, with 2 sent as 0; every other value,
        /// including negatives, is passed through as it is.
        /// </summary>
        public void SetChargePolicy(int iVal)
        {
            WMI_ARGS[] wMI_ARGS = new WMI_ARGS[1];
            wMI_ARGS[0] = new WMI_ARGS();
            wMI_ARGS[0].DataType = "Data";

            if (iVal == 2)
                wMI_ARGS[0].value = 0;
            else
                wMI_ARGS[0].value = iVal;

            CallMethod(@"ROOT\WMI", "GB_WMIACPI_Set", "SetChargePolicy", wMI_ARGS);
        }

        /// <summary>
        /// Sends iVal unchanged as the Data input of SetChargeStop through CallMethod, so failures
        /// are only logged.
        /// </summary>
        public void SetChargeStop(int iVal)
        {
            WMI_ARGS[] wMI_ARGS = new WMI_ARGS[1];
            wMI_ARGS[0] = new WMI_ARGS();
            wMI_ARGS[0].DataType = "Data";
            wMI_ARGS[0].value = iVal;

            CallMethod(@"ROOT\WMI", "GB_WMIACPI_Set", "SetChargeStop", wMI_ARGS);
        }

        /// <summary>
        /// Binds directly to the instance of the named class with a fixed InstanceName in the given
        /// namespace, calls the method with no inputs, and converts its Data output to uint. It
        /// returns 0 on ManagementException; other exceptions, such as a null result or a failed
        /// conversion, reach the caller.
        /// </summary>
        public uint GetWMIData(string scop, string classes, string method)
        {
            uint cycle = 0;
            try
            {
                ManagementObject mo =
                new ManagementObject(scop, classes + ".InstanceName='ACPI\\PNP0C14\\DCK_0'", null);

                ManagementBaseObject inParams = null;
                ManagementBaseObject result = null;
                result = mo.InvokeMethod(method, inParams, null);

                cycle = Convert.ToUInt32(result["Data"]);
            }
            catch (ManagementException err)
            {
                Console.WriteLine("An error occured while trying to execute the WMI method: " + err.Message);
            }
            return cycle;
        }

        /// <summary>
        /// Binds to the same fixed instance as GetWMIData, fills the method's input parameters by
        /// name from each WMI_ARGS entry's DataType and value, and invokes the method. A
        /// ManagementException, for example for an unknown parameter name, is logged; output values
        /// are discarded.
        /// </summary>
        public void CallMethod(string scop, string classes, string method, WMI_ARGS[] value)
        {
            try
            {
                ConnectionOptions options1 = new ConnectionOptions();
                ManagementObject mo =
                new ManagementObject(scop, classes + ".InstanceName='ACPI\\PNP0C14\\DCK_0'", null);

                ManagementBaseObject inParams = mo.GetMethodParameters(method);

                InvokeMethodOptions options = new InvokeMethodOptions();
                for (int i = 0; i < value.Length; i++)
                {
                    inParams[value[i].DataType] = value[i].value;
                }

                ManagementBaseObject outParams = mo.InvokeMethod(method, inParams, options);
            }
            catch (ManagementException err)
            {
                Console.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// Sends 1 or 0 to the WMI method SetAIBoostStatus on the first GB_WMIACPI_Set instance,
        /// logging only the message of any failure.
        /// </summary>
        public void SetAIBoost208(bool bVal)
        {
            ConnectionOptions options1 = new ConnectionOptions();
            options1.EnablePrivileges = true;
            options1.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope objWMIService1_Win32 = new ManagementScope("root\\WMI", options1);

            ManagementPath objWMIService1_Path_Win32 = new ManagementPath("GB_WMIACPI_Set");
            ManagementClass objWMIService1_Class = new ManagementClass(objWMIService1_Win32, objWMIService1_Path_Win32, null);
            try
            {
                ManagementBaseObject objWMIService1_InPar = objWMIService1_Class.Methods["SetAIBoostStatus"].InParameters;
                UInt16 data = (UInt16)(bVal ? 1 : 0);
                objWMIService1_InPar["Data"] = data;

                foreach (ManagementObject obj in objWMIService1_Class.GetInstances())
                {
                    ManagementBaseObject objWMIService1_OutPar = obj.InvokeMethod("SetAIBoostStatus", objWMIService1_InPar, null);
                    break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message.ToString());
            }
        }

        /// <summary>
        /// True only when GetPEG2orSG2 returns exactly 1; a failed call returns 0 from GetWMIData
        /// and so reads as false.
        /// </summary>
        public bool GetMuxStatus()
        {
            if (GetWMIData(@"ROOT\WMI", "GB_WMIACPI_Get", "GetPEG2orSG2") != 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Sends 1 for true and 0 for false to SetPEG2orSG2 through CallMethod, so failures are
        /// only logged.
        /// </summary>
        public void SetMuxStatus(bool input)
        {
            WMI_ARGS[] wMI_ARGS = new WMI_ARGS[1];
            wMI_ARGS[0] = new WMI_ARGS();
            wMI_ARGS[0].DataType = "Data";
            wMI_ARGS[0].value = input ? 1 : 0;

            CallMethod(@"ROOT\WMI", "GB_WMIACPI_Set", "SetPEG2orSG2", wMI_ARGS);
        }

        /// <summary>
        /// Takes a comma-separated list of drive IDs such as "C:,D:" and reports total and used
        /// bytes of the first listed fixed disk (DriveType 3) that WMI enumerates. The break stops
        /// after one match, so later listed drives are not added. For C: with 500 GB size and 200
        /// GB free, the result is total 500 GB and used 300 GB; with no match both are 0.
        /// </summary>
        public static void GetDiskUsage(ref string letter, out UInt64 total, out UInt64 used)
        {
            UInt64 totalSpace = 0;
            UInt64 userSpace = 0;
            UInt64 freeSpace = 0;

            // Entries are compared whole with DeviceID, so spaces around the commas, as in "C:,
            // D:", make an entry fail to match.
            string[] letters = letter.Split(new char[] { ',' });

            ManagementObjectSearcher usedSpace = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_LogicalDisk",
                new EnumerationOptions(null, TimeSpan.MaxValue, 1, true, false, true, true, false, true, true));
            foreach (ManagementObject queryObj in usedSpace.Get())
            {
                if (queryObj["DriveType"] != null && Convert.ToInt32(queryObj["DriveType"]) == 3 && letters.Contains(queryObj["DeviceID"].ToString()))
                {
                    // The unboxing casts assume Size and FreeSpace arrive as UInt64; a null value
                    // there throws.
                    totalSpace += (UInt64)queryObj["Size"];
                    freeSpace += (UInt64)queryObj["FreeSpace"];
                    break;
                }
            }
            userSpace = totalSpace - freeSpace;

            total = totalSpace;
            used = userSpace;
        }

        /// <summary>
        /// True only when getPostAnimate returns exactly 1, so failures read as false.
        /// </summary>
        public bool GetSystemAnimate()
        {
            if (GetWMIData(@"ROOT\WMI", "GB_WMIACPI_Get", "getPostAnimate") != 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Sends 1 for true and 0 for false to SetPostAnimate through CallMethod.
        /// </summary>
        public void SetSystemAnimate(bool value)
        {
            WMI_ARGS[] wMI_ARGS = new WMI_ARGS[1];
            wMI_ARGS[0] = new WMI_ARGS();
            wMI_ARGS[0].DataType = "Data";
            wMI_ARGS[0].value = value ? 1 : 0;

            CallMethod(@"ROOT\WMI", "GB_WMIACPI_Set", "SetPostAnimate", wMI_ARGS);
        }
        #endregion
    }
}
