using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace CoreFrame
{
    /// <summary>
    /// The machine's update catalog and what it says about each item. CommonInfo finds the
    /// model, loads its catalog from Address into doc; the item readers below hand out the
    /// fields of one catalog element.
    /// </summary>
    /// <remarks>
    /// Catalog: &lt;driver&gt; with one element per item (chipset, audio, igpu, bios, wimfile
    /// ...). Attributes: name, ver, link, msg (msg0 ... msg8 by Lang), forcedskip, isrun, reboot
    /// ("1"/"true"), date, title, desc, size (bytes), ven, dev; some items add hwid (ngpu), model
    /// and oem (irst), path and root (cder), bios and ec (fw), target (bios, ec).
    /// </remarks>
    public static class Component
    {
        /// <summary>
        /// Where the catalogs are served: Address is Server + model code + ".xml". A URL or a
        /// folder; set by appSettings key "CoreFrame.Server" of the program's config.
        /// </summary>
        public static string Server = ConfigurationManager.AppSettings["CoreFrame.Server"] ?? "https://download.example/notebook/";
        /// <summary>0 for the update page, 1 for the update pop-up (honours "do not show today").</summary>
        public static int trigger;
        /// <summary>Download folder.</summary>
        public static string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update");
        /// <summary>The catalog's location, null when the model has no code.</summary>
        public static string Address;
        /// <summary>The machine's model code (e.g. X7XAZF), null for an unknown model.</summary>
        public static string Name;
        /// <summary>Windows build number (22000 and up is Windows 11).</summary>
        public static int OsVer;
        /// <summary>Language code "0" to "8" of the messages, "2" (English) by default.</summary>
        public static string Lang = "2";
        /// <summary>The loaded catalog, null when it could not be read.</summary>
        public static XDocument doc;
        /// <summary>The storage runs through Intel RST (RAID/VMD).</summary>
        public static bool Raid;
        /// <summary>X-Rite Color Assistant (second generation profiles) is installed.</summary>
        public static bool XriteGen2;
        /// <summary>H-generation models report the keyboard under other device IDs.</summary>
        public static bool vH_kbhwid_issue;
        /// <summary>The model has Dolby audio; the dolbyFunc item applies only then.</summary>
        public static bool DolbyAccess;

        /// <summary>
        /// Finds the model, its code and catalog, and loads the catalog. With reload false a
        /// catalog already loaded is kept.
        /// </summary>
        public static void CommonInfo(bool reload = true)
        {
            using (RegistryKey nt = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion"))
                OsVer = int.TryParse(nt?.GetValue("CurrentBuildNumber") as string, out int build) ? build : 0;
            Name = ModelProcess.M_Code("Update", ModelProcess.GetModel());
            Address = Name == null ? null : Server + Name + ".xml";
            vH_kbhwid_issue = Name != null && Name.EndsWith("H");
            using (RegistryKey rst = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\iaStorVD"))
                Raid = rst != null && Convert.ToInt32(rst.GetValue("Start", 4)) == 0;
            Detect.XcaV(out string xca);
            XriteGen2 = xca != null;
            if (!reload && doc != null)
                return;
            try
            {
                doc = Address == null ? null : XDocument.Load(Address);
            }
            catch (Exception)
            {
                doc = null;
            }
        }

        /// <summary>
        /// Whether the catalog may be walked: it is loaded and, for the pop-up, the user has not
        /// ticked "do not show today" (GNSE) on the day of the last pop-up (GNSD).
        /// </summary>
        public static bool MasterTrigger()
        {
            if (doc?.Root?.Name != "driver")
                return false;
            if (trigger != 1)
                return true;
            using (RegistryKey key = Registry.Users.OpenSubKey(Detect.GetSid() + "\\Software\\GCC", true))
            {
                if (key == null)
                    return true;
                string today = DateTime.Today.ToString("yyyyMMdd");
                if (Convert.ToInt32(key.GetValue("GNSE")) != 0)
                {
                    if (key.GetValue("GNSD") as string == today)
                        return false;
                    key.SetValue("GNSE", 0, RegistryValueKind.DWord);
                }
                key.SetValue("GNSD", today);
                return true;
            }
        }

        /// <summary>A plain item (driver, app, audio, camfw, wimfile ...).</summary>
        public static bool Common(string item, out string name, out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev)
        {
            XElement e = Item(item);
            if (item == "dolbyFunc" && !DolbyAccess && !Helper.DolbyProcess())
                e = null;
            return Fields(e, out name, out ver, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev);
        }

        /// <summary>
        /// A Wi-Fi or Bluetooth card. A model may list several cards under one item; the one
        /// whose ven and dev this machine has is taken, else the first.
        /// </summary>
        public static bool ComboCard(string item, out string name, out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev)
        {
            XElement[] cards = Root()?.Elements(item).ToArray() ?? new XElement[0];
            XElement e = cards.FirstOrDefault(c => Detect.UpdateGroup.Any(u => u.HWid != null && (string)c.Attribute("ven") != null && (string)c.Attribute("dev") != null
                && u.HWid.Contains((string)c.Attribute("ven")) && u.HWid.Contains((string)c.Attribute("dev")))) ?? cards.FirstOrDefault();
            return Fields(e, out name, out ver, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev);
        }

        /// <summary>Intel RST: name and model are the device names IrstV reads the version from.</summary>
        public static bool Irst(out string name, out string ver, out string model, out string oem, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size)
        {
            XElement e = Item("irst");
            name = A(e, "name");
            model = A(e, "model");
            oem = A(e, "oem");
            ver = A(e, "ver");
            return Tail(e, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size);
        }

        public static bool Igpu(out string name, out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev)
        {
            return Fields(Item("igpu"), out name, out ver, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev);
        }

        /// <summary>NVIDIA GPU; hwid is its device ID when ven and dev are not given.</summary>
        public static bool Ngpu(out string name, out string hwid, out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev)
        {
            XElement e = Item("ngpu");
            hwid = A(e, "hwid");
            return Fields(e, out name, out ver, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev);
        }

        /// <summary>Card reader: path is the driver file CreaderV reads, root its folder.</summary>
        public static bool Creader(out string name, out string ver, out string path, out string root, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size)
        {
            XElement e = Item("cder");
            name = A(e, "name");
            path = A(e, "path");
            root = A(e, "root");
            ver = A(e, "ver");
            return Tail(e, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size);
        }

        /// <summary>BIOS and EC package: BIOS version, BIOS date code and EC version.</summary>
        public static bool FW(out string bios, out string ver, out string ec, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size)
        {
            XElement e = Item("fw");
            bios = A(e, "bios");
            ver = A(e, "ver");
            ec = A(e, "ec");
            return Tail(e, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size);
        }

        public static bool Kbfw(out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev)
        {
            return Fields(Item("kbfw"), out _, out ver, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev);
        }

        public static bool Lbfw(out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev)
        {
            return Fields(Item("lbfw"), out _, out ver, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size, out ven, out dev);
        }

        /// <summary>"bios" or "ec" alone: ver is shown, target is what the installed one is compared with.</summary>
        public static bool BiosEc(string item, out string ver, out string target, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size)
        {
            XElement e = Item(item);
            target = A(e, "target");
            ver = A(e, "ver");
            return Tail(e, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size);
        }

        /// <summary>SSD firmware: the drive model and the catalog's firmware revision.</summary>
        public static bool Ssdfw(out string model, out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size)
        {
            XElement e = Item("ssdfw");
            model = A(e, "model");
            ver = A(e, "ver");
            return Tail(e, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size);
        }

        private static XElement Root()
        {
            return doc?.Root?.Name == "driver" ? doc.Root : null;
        }

        private static XElement Item(string item)
        {
            return Root()?.Element(item);
        }

        private static string A(XElement e, string attribute)
        {
            return (string)e?.Attribute(attribute);
        }

        private static bool Flag(XElement e, string attribute)
        {
            string value = A(e, attribute);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static bool Fields(XElement e, out string name, out string ver, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size, out string ven, out string dev)
        {
            name = A(e, "name");
            ven = A(e, "ven");
            dev = A(e, "dev");
            ver = A(e, "ver");
            return Tail(e, out link, out msg, out forcedskip, out isrun, out reboot, out date, out title, out desc, out size);
        }

        /// <summary>The fields every item has; false when the item is not in the catalog.</summary>
        private static bool Tail(XElement e, out string link, out string msg, out bool forcedskip, out bool isrun, out bool reboot, out string date, out string title, out string desc, out string size)
        {
            msg = A(e, "msg" + Lang) ?? A(e, "msg");
            date = A(e, "date");
            title = A(e, "title");
            desc = A(e, "desc");
            size = A(e, "size");
            link = A(e, "link");
            forcedskip = Flag(e, "forcedskip");
            isrun = Flag(e, "isrun");
            reboot = Flag(e, "reboot");
            return e != null;
        }
    }
}
