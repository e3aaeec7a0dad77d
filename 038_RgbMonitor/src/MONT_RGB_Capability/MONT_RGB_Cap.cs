/*
 * Finds the monitors behind the HID controllers when constructed, keeps them in lstMon and turns
 * the host's JSON commands into per-monitor LED updates. Every path to the hardware ends in
 * ApplyAdvanced or SetAllLedColor on an entry of lstMon, chosen by its position, which is also the
 * Device_ID reported at init and the devIdx inside LEDParam. Zone settings are kept in a JSON
 * record file so that init can hand them back; set_adv writes that file, and init only reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GBT_Comm_Fun;
using McuFwUpdate.IT8297;
using RGBFI;
using RgbCommon;
using RgbMonitor;

namespace MONT_RGB_Capability
{
    /// <summary>
    /// Capability of the monitors' RGB LEDs: one RGB_Monitor for each controller on USB HID
    /// 048D:8295 that reports itself as a monitor; monitor n is Device_ID / devIdx n.
    /// Commands (RGB_Command JSON):
    /// init: Ext_Desp["moninfos"] = JSON list of { iMIdx, iType (0 two zones, 1 one zone),
    /// szDeviceName, zone_0, zone_1 (LEDParam) }, the zones as last recorded (static red before);
    /// set_adv / set_adv_notrecord: szParam = JSON List of LEDParam, each monitor's entries zone 0
    /// first; set_adv also records them in rgbmon.json beside the assembly;
    /// sync_dev: "RRGGBB,id-id-" sets one colour on the listed monitors;
    /// sync_dev_ext: "pattern,id-id-" runs one PatternType effect on every zone of them.
    /// </summary>
    public class MONT_RGB_Cap : IGBT_UWP_Capability_interface
    {
        private const ushort m_vid = 0x048D;
        private const ushort m_pid = 0x8295;
        private const ushort devUp = 0xFF89;
        private const ushort m_reportId = 0xCC;
        // Defaults of a zone that has no record: full brightness (index 9) and the monitor's
        // default speed level 5.
        private const int DEFAULT_BRI = 9;
        private const int DEFAULT_SP = 5;

        public int Support_Flag { get; }

        public event GBT_Capability_Event_delegate Capability_Event;

        /// <summary>
        /// Path of rgbmon.json, fixed in the constructor; only ReadRecord and SetAdvanced use it.
        /// </summary>
        private readonly string RecordFile;
        /// <summary>
        /// Filled once in the constructor and not changed afterwards; a monitor's index here is its
        /// devIdx and Device_ID.
        /// </summary>
        private readonly List<IRGBDev> lstMon = new List<IRGBDev>();

        /// <summary>
        /// One entry of the moninfos list that GetMonInfos builds for init.
        /// </summary>
        private class MontInfo
        {
            public int iMIdx { get; set; }
            public int iType { get; set; }
            public string szDeviceName { get; set; }
            public LEDParam zone_0 { get; set; }
            public LEDParam zone_1 { get; set; }
        }

        public MONT_RGB_Cap()
        {
            // The folder the library is installed in (CodeBase: also when the assembly runs from a shadow copy).
            string CurrentPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) + Path.DirectorySeparatorChar;
            RecordFile = CurrentPath + "rgbmon.json";
            LogFile.m_logfile = CurrentPath + "RgbMonitor_Log.txt";

            // ConnectDevice fills this array, and entry i gives the feature report length handed
            // to the i-th listed controller.
            HID_ReportByteLengt[] lengths = new HID_ReportByteLengt[256];
            // The return value is the number of matching controllers; zero or less leaves lstMon
            // empty and Support_Flag at 0.
            int nDevice = InvkGHidApi.ConnectDevice(m_vid, m_pid, devUp, m_reportId, lengths);
            if (nDevice > 0)
            {
                Connected_Devices[] cDevs = new Connected_Devices[nDevice];
                InvkGHidApi.GetConnectedList(m_vid, m_pid, cDevs);
                for (int i = 0; i < nDevice; i++)
                {
                    // Controllers of other kinds are skipped, so a monitor's index in lstMon can
                    // be smaller than i.
                    if (cDevs[i].device != McuOnDevice.Monitor)
                        continue;
                    try
                    {
                        RGB_Monitor mon = new RGB_Monitor((byte)cDevs[i].devNum, lengths[i].FeatureLength, CurrentPath);
                        if (mon.DevId != 0)
                            lstMon.Add(mon);
                    }
                    catch (Exception ex)
                    {
                        // The controller's monitor is not among the active displays.
                        LogFile.wrLog("[ex101]: MONT_RGB_Cap(), device " + i + ": " + ex.Message);
                    }
                }
            }
            // Without monitors Support_Flag stays 0, so init reports no RGB feature; with at least
            // one it is RGB, 0x10.
            if (lstMon.Count > 0)
                Support_Flag = (int)Support_Flag_Enum.RGB_LED;
        }

        public bool IsSupport()
        {
            return lstMon.Count > 0;
        }

        public bool Get_SetCapability(string Command, out Device_Capability_Desp retDesc)
        {
            retDesc = new Device_Capability_Desp();
            RGB_Command InCMD = (RGB_Command)Json_Fun.From_Json_String(Command, typeof(RGB_Command));
            if (InCMD == null)
                return false;
            // Any other command falls to default and returns false.
            switch (InCMD.szCmd)
            {
                case "init":
                    retDesc.Support_Flag = Support_Flag;
                    retDesc.Device_Category_ID = (int)Category_ID_Enum.GBT_CATEGORY_MONITOR_RGB;
                    // moninfos is built from the record file, so settings sent with
                    // set_adv_notrecord never appear in it.
                    retDesc.Ext_Desp.Add("moninfos", Json_Fun.Get_Json_String(GetMonInfos(), typeof(List<MontInfo>)));
                    // Besides the reply, one description per monitor is raised as an event, and
                    // its Device_ID is the list position that later commands use.
                    Capability_Event?.Invoke(lstMon.Select((mon, i) => new Device_Capability_Desp
                    {
                        Device_Category_ID = (int)Category_ID_Enum.GBT_CATEGORY_MONITOR_RGB,
                        Device_ID = i,
                        Device_Desp_Name = mon.DeviceName,
                        Support_Flag = Support_Flag
                    }).ToList());
                    return true;
                case "set_adv":
                    return SetAdvanced(InCMD.szParam, true);
                case "set_adv_notrecord":
                    return SetAdvanced(InCMD.szParam, false);
                case "sync_dev":
                case "sync_dev_ext":
                    // Example: "FF0000,0-2-" gives colour FF0000 and ids 0 and 2;
                    // RemoveEmptyEntries drops the empty piece after the trailing dash.
                    string[] args = InCMD.szParam.Split(',');
                    bool bOk = true;
                    foreach (string id in args[1].Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int idx = int.Parse(id);
                        // An unknown id makes the whole command return false, but the remaining
                        // ids are still served.
                        if (idx < 0 || idx >= lstMon.Count)
                        {
                            bOk = false;
                            continue;
                        }
                        if (InCMD.szCmd == "sync_dev")
                        {
                            // The colour is read as hexadecimal, so FF0000 becomes 16711680; a
                            // zero return from the device counts as success.
                            bOk &= lstMon[idx].SetAllLedColor(Convert.ToUInt32(args[0], 16)) == 0;
                            continue;
                        }
                        List<LEDParam> zones = new List<LEDParam>();
                        // Adds one entry per zone the monitor has, each with the same pattern
                        // number from args[0], full brightness and default speed, and ledColor0
                        // set to -1.
                        for (int z = 0; z < lstMon[idx].RGBs.Count; z++)
                            zones.Add(new LEDParam { devIdx = idx, ledMode = int.Parse(args[0]), ledColor0 = -1, briLv = DEFAULT_BRI, spLv = DEFAULT_SP });
                        bOk &= ApplyAdvanced(idx, zones);
                    }
                    return bOk;
                default:
                    return false;
            }
        }

        /// <summary>Sends each monitor its entries (by devIdx); record keeps them for init.</summary>
        private bool SetAdvanced(string szParam, bool record)
        {
            List<LEDParam> lstParam = (List<LEDParam>)Json_Fun.From_Json_String(szParam, typeof(List<LEDParam>));
            if (lstParam == null)
                return false;
            bool bOk = true;
            // Entries are grouped by devIdx, so each monitor gets a single Apply call with all its
            // zones in the order they arrived.
            foreach (IGrouping<int, LEDParam> mon in lstParam.GroupBy(p => p.devIdx))
                bOk &= mon.Key >= 0 && mon.Key < lstMon.Count && ApplyAdvanced(mon.Key, mon.ToList());
            if (record)
            {
                List<LEDParam> lstRecord = ReadRecord();
                // The record keeps one set per monitor, so every old entry of a monitor named in
                // this command is replaced, even when its apply failed or its devIdx is out of
                // range.
                lstRecord.RemoveAll(r => lstParam.Any(p => p.devIdx == r.devIdx));
                lstRecord.AddRange(lstParam);
                try
                {
                    // The whole file is rewritten; a write failure is logged and makes the result
                    // false even though the LEDs have already changed.
                    File.WriteAllText(RecordFile, Json_Fun.Get_Json_String(lstRecord, typeof(List<LEDParam>)));
                }
                catch (Exception ex)
                {
                    LogFile.wrLog("[ex102]: SetAdvanced(), " + ex.Message);
                    bOk = false;
                }
            }
            return bOk;
        }

        private bool ApplyAdvanced(int idx, List<LEDParam> zones)
        {
            // The zones reach the device as JSON in sInfo, which is set before Apply is called
            // with the advanced mode; Apply returning 0 counts as success.
            lstMon[idx].sInfo = Json_Fun.Get_Json_String(zones, typeof(List<LEDParam>));
            return lstMon[idx].Apply((int)ModeType.Monitor_AdvancedMode) == 0;
        }

        private List<LEDParam> ReadRecord()
        {
            List<LEDParam> lstRecord = null;
            // When the file is missing or parsing gives null, the result is an empty list, so
            // every zone then gets defaults in GetMonInfos.
            if (File.Exists(RecordFile))
                lstRecord = (List<LEDParam>)Json_Fun.From_Json_String(File.ReadAllText(RecordFile), typeof(List<LEDParam>));
            return lstRecord ?? new List<LEDParam>();
        }

        private List<MontInfo> GetMonInfos()
        {
            List<LEDParam> lstRecord = ReadRecord();
            List<MontInfo> lstInfo = new List<MontInfo>();
            for (int i = 0; i < lstMon.Count; i++)
            {
                IRGBDev mon = lstMon[i];
                // Record entries are matched by position in lstMon, so they follow whichever
                // monitor now has that index.
                List<LEDParam> zones = lstRecord.Where(p => p.devIdx == i).ToList();
                // Pads the list to two zones; if the record holds more than two entries for a
                // monitor, only the first two reach the reply.
                for (int z = zones.Count; z < 2; z++)
                    zones.Add(new LEDParam
                    {
                        devIdx = i,
                        ledMode = (int)PatternType.PT_ON,
                        ledColor0 = (int)mon.RGBs[Math.Min(z, mon.RGBs.Count - 1)].RGBtoUInt32(),
                        briLv = DEFAULT_BRI,
                        spLv = DEFAULT_SP
                    });
                lstInfo.Add(new MontInfo
                {
                    iMIdx = i,
                    iType = mon.RGBs.Count == 1 ? 1 : 0,
                    szDeviceName = mon.DeviceName,
                    zone_0 = zones[0],
                    zone_1 = zones[1]
                });
            }
            return lstInfo;
        }
    }
}
