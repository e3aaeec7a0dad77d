using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using Microsoft.Win32;

namespace CoreFrame
{
    /// <summary>
    /// What is installed on this machine: its devices with their drivers, and the versions of
    /// apps, firmware and data the update catalog lists. A reader that finds nothing gives null.
    /// </summary>
    public static class Detect
    {
        /// <summary>The devices GatherSystemInfo found.</summary>
        public static List<UpdateObject> UpdateGroup = new List<UpdateObject>();

        private const string Bios = "HARDWARE\\DESCRIPTION\\System\\BIOS";

        /// <summary>
        /// The SID of the user signed in at the console (the one whose settings the pop-up
        /// reads, even when it runs elevated), else of the user running this process.
        /// </summary>
        public static string GetSid()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Authentication\\LogonUI"))
            {
                if (key?.GetValue("LastLoggedOnUserSID") is string sid && sid.Length > 0)
                    return sid;
            }
            return WindowsIdentity.GetCurrent().User?.Value;
        }

        /// <summary>Fills UpdateGroup with every device that has a signed driver.</summary>
        public static void GatherSystemInfo()
        {
            UpdateGroup.Clear();
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT DeviceName, HardWareID, DriverVersion FROM Win32_PnPSignedDriver"))
                {
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        if (mo["HardWareID"] != null)
                            UpdateGroup.Add(new UpdateObject { HWid = mo["HardWareID"].ToString(), Drv = mo["DriverVersion"]?.ToString(), Name = mo["DeviceName"]?.ToString() ?? "" });
                    }
                }
            }
            catch (Exception)
            {
                // Without WMI no device is known, and no driver item matches.
            }
        }

        /// <summary>Version of the installed Store (UWP) package of that name, e.g. DolbyLaboratories.DolbyAccess.</summary>
        public static void UwpV(string package, out string ver)
        {
            ver = null;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Classes\\Local Settings\\Software\\Microsoft\\Windows\\CurrentVersion\\AppModel\\Repository\\Packages"))
            {
                if (key == null || string.IsNullOrEmpty(package))
                    return;
                // Full names read <name>_<version>_<arch>_<resource>_<publisher>.
                ver = key.GetSubKeyNames().Select(n => n.Split('_'))
                    .Where(p => p.Length > 1 && string.Equals(p[0], package, StringComparison.OrdinalIgnoreCase) && Version.TryParse(p[1], out _))
                    .Select(p => Version.Parse(p[1])).OrderBy(v => v).LastOrDefault()?.ToString();
            }
        }

        /// <summary>Version of the host program GCC.exe.</summary>
        public static void ItselfV(out string ver)
        {
            ver = FileVer(Path.Combine(HostFolder(), "GCC.exe"));
        }

        /// <summary>Version of the notebook plug-in ucNotebook.dll.</summary>
        public static void ucNbV(out string ver)
        {
            ver = FileVer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ucNotebook.dll"))
                ?? FileVer(Path.Combine(HostFolder(), "Lib", "GBT_Notebook", "ucNotebook.dll"));
        }

        public static void DragonV(out string ver)
        {
            ver = FileVer(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Realtek", "Dragon", "Dragon.exe"));
        }

        /// <summary>X-Rite Color Assistant.</summary>
        public static void XcaV(out string ver)
        {
            ver = FileVer(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "X-Rite Color Assistant", "XRiteColorAssistant.exe"));
        }

        /// <summary>The Stable Diffusion models: the date (yyyyMMdd) of the newest model file.</summary>
        public static void SdModelV(out string ver)
        {
            ver = NewestDay(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "NORRANO", "StableDiffusion", "models"));
        }

        /// <summary>The AI boost database beside the plug-in: the date (yyyyMMdd) of its newest file.</summary>
        public static void BoostDb(out string ver, out bool exists)
        {
            string folder = Path.Combine(HostFolder(), "Lib", "GBT_Notebook", "boost");
            exists = Directory.Exists(folder);
            ver = exists ? NewestDay(folder) : null;
        }

        public static void BoostDb(ref string ver)
        {
            BoostDb(out ver, out _);
        }

        /// <summary>
        /// An installed program from the Uninstall list whose display name contains name: its
        /// version, its full display name in name, and whether it was found in x64. x64 picks
        /// the 64-bit list (true) or the 32-bit one (false).
        /// </summary>
        public static void ReturnFromRegistry(ref bool x64, ref string name, out string ver)
        {
            ver = null;
            using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, x64 ? RegistryView.Registry64 : RegistryView.Registry32))
            using (RegistryKey list = hive.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall"))
            {
                foreach (string sub in list?.GetSubKeyNames() ?? new string[0])
                {
                    using (RegistryKey app = list.OpenSubKey(sub))
                    {
                        string display = app?.GetValue("DisplayName") as string;
                        if (display != null && !string.IsNullOrEmpty(name) && display.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            name = display;
                            ver = app.GetValue("DisplayVersion") as string;
                            break;
                        }
                    }
                }
            }
            x64 = ver != null;
        }

        /// <summary>Intel RST driver version: of the RAID/VMD controller (name) or, without RAID, of model.</summary>
        public static void IrstV(string name, string model, bool raid, out string ver)
        {
            ver = Device(raid ? name : model)?.Drv;
        }

        /// <summary>
        /// Firmware revision from a hardware ID, dotted like the keyboard reports it:
        /// ...&amp;REV_0105 gives "1.0.5".
        /// </summary>
        public static string FwHwidRev(string hwid)
        {
            string rev = HwidRev(hwid)?.TrimStart('0');
            return rev == null ? null : string.Join(".", (rev.Length == 0 ? "0" : rev).ToCharArray());
        }

        /// <summary>The REV_ part of a hardware ID, e.g. "0105"; null without one.</summary>
        public static string HwidRev(string hwid)
        {
            int at = hwid?.IndexOf("REV_", StringComparison.OrdinalIgnoreCase) ?? -1;
            return at < 0 ? null : hwid.Substring(at + 4).Split('&', '\\')[0];
        }

        /// <summary>Card reader: the version of its driver file (path) or else of the device named name.</summary>
        public static void CreaderV(string name, string path, out string ver)
        {
            ver = string.IsNullOrEmpty(path) ? null : FileVer(Environment.ExpandEnvironmentVariables(path));
            ver = ver ?? Device(name)?.Drv;
        }

        /// <summary>BIOS version (e.g. "FB05") and its release date as Windows records them.</summary>
        public static void BiosV(out string name, out string date)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Bios))
            {
                name = (key?.GetValue("BIOSVersion") as string)?.Trim();
                date = (key?.GetValue("BIOSReleaseDate") as string)?.Trim();
            }
        }

        /// <summary>Embedded controller version "major.minor"; null when the BIOS reports none (255).</summary>
        public static void EcV(out string ver)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Bios))
            {
                object major = key?.GetValue("ECFirmwareMajorRelease"), minor = key?.GetValue("ECFirmwareMinorRelease");
                ver = major == null || Convert.ToInt32(major) == 255 ? null : Convert.ToInt32(major) + "." + Convert.ToInt32(minor);
            }
        }

        /// <summary>The X-Rite second generation colour profiles: present means version 1.0.0.0.</summary>
        public static void XrtieGen2Profiles(out bool installed, out string ver)
        {
            Profiles("*X-Rite*.icm", out installed, out ver);
        }

        /// <summary>The Pantone colour profiles: present means version 1.0.0.0.</summary>
        public static void XpanV(out bool installed, out string ver)
        {
            Profiles("*Pantone*.icm", out installed, out ver);
        }

        /// <summary>The local recovery image (a .wim under Lib\GBT_Notebook\Recovery): its date code yyyyMMdd.</summary>
        public static void WimfileV(out string ver)
        {
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "Lib", "GBT_Notebook", "Recovery");
            string wim = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.wim", SearchOption.AllDirectories).FirstOrDefault() : null;
            ver = wim == null ? null : File.GetLastWriteTime(wim).ToString("yyyyMMdd");
        }

        /// <summary>Date code of USB-PD controller 1 or 2, as its updater records it (HKLM\SOFTWARE\GCC, PdFw1 / PdFw2).</summary>
        public static void PdFwV(string index, out string ver)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\GCC"))
                ver = key?.GetValue("PdFw" + index)?.ToString();
        }

        /// <summary>Firmware revisions of the drives whose model contains model; model becomes the full model name.</summary>
        public static void SsdV(ref string model, out List<string> versions)
        {
            versions = new List<string>();
            if (string.IsNullOrEmpty(model))
                return;
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Model, FirmwareRevision FROM Win32_DiskDrive"))
                {
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        string found = mo["Model"]?.ToString().Trim();
                        if (found != null && found.IndexOf(model, StringComparison.OrdinalIgnoreCase) >= 0 && mo["FirmwareRevision"] != null)
                        {
                            versions.Add(mo["FirmwareRevision"].ToString().Trim());
                            model = found;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Without WMI no drive is known.
            }
        }

        private static UpdateObject Device(string name)
        {
            return string.IsNullOrEmpty(name) ? null : UpdateGroup.Find(u => u.Name != null && u.Name.Contains(name));
        }

        private static void Profiles(string pattern, out bool installed, out string ver)
        {
            string folder = Path.Combine(Environment.SystemDirectory, "spool", "drivers", "color");
            installed = Directory.Exists(folder) && Directory.GetFiles(folder, pattern).Length > 0;
            ver = installed ? "1.0.0.0" : null;
        }

        private static string FileVer(string path)
        {
            return File.Exists(path) ? FileVersionInfo.GetVersionInfo(path).FileVersion : null;
        }

        private static string NewestDay(string folder)
        {
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(File.GetLastWriteTime).DefaultIfEmpty().Max().ToString("yyyyMMdd")
                : null;
        }

        /// <summary>The folder of GCC.exe: this program's folder or one of the two above it (plug-ins and helpers sit in Lib\&lt;name&gt;).</summary>
        private static string HostFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            for (int up = 0; up < 3 && dir != null; up++, dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "GCC.exe")))
                    return dir.FullName;
            }
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
