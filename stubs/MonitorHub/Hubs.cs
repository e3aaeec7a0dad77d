// Stand-in (see Scaler.cs): the four back ends as their callers name them. Each adds only its own
// enumeration, identification and flashing calls to the shared setting commands.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MonitorHub;

public class VIA_HUB : Scaler
{
    private static IntPtr lastList = IntPtr.Zero;

    // 2109:8883 VIA scalers, 2109:8886 MTK scalers, 2109:8884 RTK scalers behind the VIA hub.
    private static string Bus(ushort pid) => pid == 0x8883 ? "via" : pid == 0x8886 ? "mtk" : pid == 0x8884 ? "rtkctl" : "";

    // A zero-terminated array of device handles, valid until the next call.
    public static unsafe IntPtr* Check_VIA_USB_Device(ushort vid, ushort pid)
    {
        List<Monitor> found = vid == 0x2109 ? Attached(Bus(pid)) : new List<Monitor>();
        if (lastList != IntPtr.Zero) Marshal.FreeHGlobal(lastList);
        lastList = Marshal.AllocHGlobal(IntPtr.Size * (found.Count + 1));
        IntPtr* list = (IntPtr*)lastList;
        for (int i = 0; i < found.Count; i++) list[i] = found[i].Handle;
        list[found.Count] = IntPtr.Zero;
        return list;
    }

    public static int VIA_find_Device() => Attached("via").Count + Attached("mtk").Count + Attached("rtkctl").Count;
    public static void VIA_Close(IntPtr dev) { }
    public static void GetSocModel_VIA(Monitor_Handle h, byte[] str) => WriteName(h, str, false);
    public static void GetSocModel_MTK(Monitor_Handle h, byte[] str) => WriteName(h, str, false);
    public static void GetSocModel_RTK(Monitor_Handle h, byte[] str) => WriteName(h, str, false);
    public static void GetSocProductID_VIA(Monitor_Handle h, byte[] str) => WriteName(h, str, true);
    public static void GetSocProductID_MTK(Monitor_Handle h, byte[] str) => WriteName(h, str, true);
    public static int VIA_NovaFlash(IntPtr dev, string filename, int ISPFlash, int Model) => Flash(Find(new Monitor_Handle { VIA = dev }), filename);
    public static int MTKFlash(IntPtr dev, string filename, int StartAddress) => Flash(Find(new Monitor_Handle { MTK = dev }), filename);
    public static int VIA_RTK_fnNewFlashBIOS(IntPtr dev, int srcType, int id, ushort vid, ushort pid, bool BootCode, string FilePath)
        => Flash(Find(new Monitor_Handle { MTK = dev }), FilePath);
}

public class RTK_HUB : Scaler
{
    public static bool DLL_init() => true;
    public static int RTK_Get_MultiHID(ushort vendor_id, ushort product_id) => vendor_id == 0x0BDA && product_id == 0x1100 ? Attached("rtk").Count : 0;
    public static int RTK_Open_mutiHID(int index) => index >= 0 && index < Attached("rtk").Count ? 0 : -1;
    public static void RTK_HND_Release() { }
    public static void RTK_HID_Close() { }
    public static void GetSocModel_Realtek(Monitor_Handle h, byte[] str) => WriteName(h, str, false);
    public static void GetSocProductID_Realtek(Monitor_Handle h, byte[] str) => WriteName(h, str, true);
    public static uint fnNewFlashBIOS(int srcType, int id, ushort vid, ushort pid, bool BootCode, string FilePath)
        => (uint)Flash(Find(new Monitor_Handle { index = 1, Realtek = id }), FilePath);
}

public class Gen_HUB : Scaler
{
    public static int Gen_init() => Attached("genesys").Count;
    public static void GetSocModel_Genesys(Monitor_Handle h, byte[] str) => WriteName(h, str, false);
    public static void GetSocProductID_Genesys(Monitor_Handle h, byte[] str) => WriteName(h, str, true);
}

namespace HDMI_LIB
{
    public class MS_HUB : Scaler
    {
        public static ushort GetDDCVer(Monitor_Handle h) => Get(h, "DDCVer");
    }

    public class WindowsMonitor
    {
        public class A_WinMonitor
        {
            public string ModelName;
            public IntPtr hdl;
        }

        public static List<A_WinMonitor> GetMonitor_Array()
        {
            var list = new List<A_WinMonitor>();
            foreach (var m in MS_HUB.Displays()) list.Add(new A_WinMonitor { ModelName = m.Key, hdl = m.Value });
            return list;
        }
    }
}
