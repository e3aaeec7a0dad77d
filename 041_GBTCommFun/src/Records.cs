using System;
using System.Collections.Generic;

namespace GBT_Comm_Fun
{
    // One device and what it supports, as a plug-in reports it to the host.
    // Device_Category_ID is a Category_ID_Enum value (-1 = the update centre);
    // Support_Flag is a set of Capability_Keys bits.
    public class Device_Capability_Desp
    {
        public long Support_Flag { get; set; }
        public int Device_Category_ID { get; set; }
        public int Device_ID { get; set; }
        public string Device_Desp_Name { get; set; }
        public Dictionary<string, string> Ext_Desp { get; set; } = new Dictionary<string, string>();
    }

    // What the host asks a plug-in page to show.
    public class UI_Ini_Device_Args_Class
    {
        public Capability_Keys FunctionPage { get; set; }
        public int Device_ID { get; set; }
        public Dictionary<string, string> Ext_Desp { get; set; } = new Dictionary<string, string>();
    }

    // One device of the RGB sync group, with the colour setter of its plug-in.
    public class Device_Sync_Info
    {
        public Category_ID_Enum Device_Category_ID { get; set; }
        public int Device_ID { get; set; }
        public Capability_Keys Support_Flag { get; set; }
        public SyncRGB syncRGB { get; set; }
    }

    // A step command for a capability library (UI_ID is a UI_Ids value).
    public class UI_Args_Class
    {
        public int UI_ID { get; set; }
        public Dictionary<string, string> Ext_Args { get; set; } = new Dictionary<string, string>();
    }

    // One entry of the update centre's lists (sent as JSON in Ext_Desp["Update_List"]).
    public class UpdateItemInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string NewVersion { get; set; }
        public string FileSize { get; set; }
        public string Link { get; set; }
        public bool isSelected { get; set; }
        public bool RequireRestart { get; set; }
        public UpdateType ItemType { get; set; }
        public UpdateGroup GroupName { get; set; }
        public Category_ID_Enum Product { get; set; }
        public DetailInformation ItemDescription { get; set; }
        public StatusInfo Status { get; set; }
    }

    public class DetailInformation
    {
        public UpdateType Category { get; set; }
        public Category_ID_Enum ProductType { get; set; }
        public string Version { get; set; }
        public string ReleasedDate { get; set; }
        public string FileSize { get; set; }
        public string Descriptions { get; set; }
    }

    public class StatusInfo
    {
        public SetupStatus StatusMsg { get; set; }
        public int ProgressValue { get; set; }
    }

    // Gaming-mode command of the RGB sync page, read from UI_Ini_Device_Args_Class.Ext_Desp.
    public class Gimate_Sync_Args
    {
        public int iSyncBriLv { get; set; }
        public int iSyncSpeedLv { get; set; }
        public int iSyncRgbMode { get; set; }
        public uint iSyncRgbColor { get; set; }

        public Gimate_Sync_Args(Dictionary<string, string> args)
        {
            iSyncBriLv = int.Parse(args["iSyncBriLv"]);
            iSyncSpeedLv = int.Parse(args["iSyncSpeedLv"]);
            iSyncRgbMode = int.Parse(args["iSyncRgbMode"]);
            iSyncRgbColor = uint.Parse(args["iSyncRgbColor"]);
        }
    }

    // Message exchanged as JSON with the music-capture server of the RGB sync page.
    public class Capture_Lib_Args
    {
        public Capture_Lib_Cmd Cmd { get; set; }
        public CAP_RAW_Data_Class CAP_RAW_Data { get; set; } = new CAP_RAW_Data_Class();
        public List<Music_RGB_RAW_Data> RGB_RAW_Datas { get; set; }

        public class CAP_RAW_Data_Class
        {
            public int Sel_Peaks_Index { get; set; }
            public double peakThreshold { get; set; }
        }
    }

    // One LED report of the capture server; bytes 4, 5 and 6 are red, green and blue.
    public class Music_RGB_RAW_Data
    {
        public byte[] RAW_Data { get; set; }
    }
}
