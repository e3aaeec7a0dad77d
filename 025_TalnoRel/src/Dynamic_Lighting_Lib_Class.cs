/*
 * Keeps a locked list of Dynamic Lighting devices, each tagged with its AmbientLightingEnabled
 * registry value, and reports it to the UI through mUI_Event. When devices arrive, the
 * device-change handler reads each one's registry status, appends it and raises the event with
 * code 0. The registry-change handler rereads every listed device and raises code 1, unless
 * Reg_Change_Flag is false. Subscribers get a copy of the list taken under the lock. Check_UWP and
 * Kill_UWP start and end the helper app by its process name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;

namespace TalnoRel
{
    /// <summary>
    /// Lists the Dynamic Lighting devices (the lamp-array watcher of Dynamic_Lighting_Fun_Lib) with each
    /// one's AmbientLightingEnabled switch from the registry, reports registry changes, and starts and
    /// ends the helper app that colours the devices (it serves RPC_Fun_Class.UWP_PipeName).
    /// </summary>
    public class Dynamic_Lighting_Lib_Class
    {
        // The helper app: its package (the Dynamic Lighting provider that Registry_Tool_Fun orders) and
        // the name of its process.
        public static string UWP_Package_Name = "65d483df-b37e-4fcf-94de-8b795233db63_1mmjbktjj1mkp";
        public static string UWP_Process_Name = "IXTELIO_RGB_Sync_UWP";
        public event DL_UI_Event_Handler mUI_Event;
        // While false, registry changes are not reported (SyncDevice is writing them itself).
        public bool Reg_Change_Flag = true;
        private Dynamic_Lighting_Fun_Lib.Dynamic_Lighting_Device_Class Device_Obj = new Dynamic_Lighting_Fun_Lib.Dynamic_Lighting_Device_Class();
        private Registry_Tool_Fun Reg_Obj = new Registry_Tool_Fun();
        private List<Device_Capability_Desp> Device_List = new List<Device_Capability_Desp>();

        public Dynamic_Lighting_Lib_Class()
        {
            Device_Obj.Device_Change_Event += Device_Obj_Device_Change_Event;
            Reg_Obj.Reg_Change_Event += Reg_Obj_Reg_Change_Event;
        }

        public void Check_UWP()
        {
            try
            {
                // The app is launched through its shell AppsFolder entry only when Check_Program
                // does not report a process of that name, so repeated calls do not start it again.
                if (!Tool_Fun.Check_Program(UWP_Process_Name))
                    Process.Start(@"shell:AppsFolder\" + UWP_Package_Name + "!App");
            }
            catch (Exception ec)
            {
                Log_Fun.Save_to_Log("Check_UWP", ec.Message);
            }
        }

        public void Kill_UWP()
        {
            Tool_Fun.Kill_Process(UWP_Process_Name, false);
        }

        public void Get_Device()
        {
            Reg_Obj.Start_Reg_Monitor();
            Device_Obj.Get_Device_List();
        }

        public Device_Capability_Desp Get_Device_By_ID(int Device_ID)
        {
            lock (Device_List)
                return Device_List.Find(x => x.Device_ID == Device_ID);
        }

        private void Device_Obj_Device_Change_Event(List<Device_Capability_Desp> lstEventArgs)
        {
            lock (Device_List)
            {
                foreach (Device_Capability_Desp Device in lstEventArgs)
                {
                    // The status is read before the device joins the list, so no copy handed out
                    // holds a device without its AmbientLightingEnabled entry.
                    Read_Reg_Status(Device);
                    Device_List.Add(Device);
                }
            }
            Raise_UI_Event(0);
        }

        private void Reg_Obj_Reg_Change_Event(List<Dynamic_Lighting_REG_Class> Reg_Info)
        {
            if (!Reg_Change_Flag)
                return;
            lock (Device_List)
            {
                // Each status is written into the device's own Ext_Desp in place, so devices
                // inside copies already handed to the UI see the new value too.
                foreach (Device_Capability_Desp Device in Device_List)
                    Read_Reg_Status(Device);
            }
            Raise_UI_Event(1);
        }

        private void Raise_UI_Event(int Event_Fun)
        {
            List<Device_Capability_Desp> lstDevice;
            // The handlers run outside the lock, on a copy, so the watcher can keep adding devices
            // while a handler iterates.
            lock (Device_List)
                lstDevice = new List<Device_Capability_Desp>(Device_List);
            mUI_Event?.Invoke(lstDevice, Event_Fun);
        }

        private static void Read_Reg_Status(Device_Capability_Desp Device)
        {
            // Ext_Desp must hold a "Device_ID" key, or the indexer throws KeyNotFoundException; a
            // status of 1 is stored as the string "1".
            int Status = Registry_Tool_Fun.Get_Dynamic_Light_Reg_Status(Device.Ext_Desp["Device_ID"], "AmbientLightingEnabled");
            Device.Ext_Desp["AmbientLightingEnabled"] = Status.ToString();
        }
    }
}
