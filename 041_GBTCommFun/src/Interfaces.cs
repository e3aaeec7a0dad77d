using System;
using System.Collections.Generic;

namespace GBT_Comm_Fun
{
    // Plug-in contract between the host (006_GCC through 024_ExtLIBLoaderLib) and each user-control
    // plug-in. The host finds Get_Setting_Page and Register_Hotkey by reflection, so they are not
    // members here.
    public interface IGBT_Usercontrol_Interface
    {
        List<Device_Capability_Desp> lstEventArgs { get; set; }
        event GBT_Capability_Event_delegate UI_Event;
        event GBT_Capability_Event_delegate device_Plug_Event;
        void SyncUI(UI_Ini_Device_Args_Class DevInfo);
        void SyncRGB(uint uiColor);
        void SyncDevice(List<Device_Sync_Info> lsDevInfo);
        bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath);
        void UICulture(string CurrentUICulture);
        void Message_handler(int message, IntPtr wParam, IntPtr lParam);
    }

    // Contract of the capability libraries (028, 033, 036): a JSON command in, a descriptor out.
    public interface IGBT_UWP_Capability_interface
    {
        event GBT_Capability_Event_delegate Capability_Event;
        int Support_Flag { get; }
        bool IsSupport();
        bool Get_SetCapability(string Command, out Device_Capability_Desp retDesc);
    }

    public delegate void GBT_Capability_Event_delegate(List<Device_Capability_Desp> lstEventArgs);
    public delegate void ucSyncUI(UI_Ini_Device_Args_Class DevInfo);
    public delegate void ucSyncDevice(List<Device_Sync_Info> lsDevInfo);
    public delegate void SyncRGB(uint color);
    public delegate bool ucCheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath);
}
