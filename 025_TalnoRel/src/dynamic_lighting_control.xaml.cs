/*
 * A device user control that copies colors to lighting devices and sets their registry switches
 * from the sync list given to SyncDevice. A background thread started by the constructor sets up
 * Dynamic_Lighting_Lib_Class and attaches Dynamic_Lighting_Lib_Obj_mUI_Event, which stores each
 * device list in lstEventArgs and forwards it through UI_Event. SyncDevice walks that list, reads
 * or forces AmbientLightingEnabled through Registry_Tool_Fun, reorders providers and sets Is_Sync.
 * SyncRGB then starts the DL_Pattern cycle or sends one color, but only while Is_Sync is true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GBT_Comm_Fun;
using System.Threading;
using Windows.System;
using GCC_Main_COMM_Fun;


namespace TalnoRel
{
    /// <summary>
    /// dynamic_lighting_control.xaml 的交互逻辑
    /// </summary>
    public partial class IXTELIO_Dynamic_Lighting_Control : System.Windows.Controls.UserControl, GBT_Comm_Fun.IGBT_Usercontrol_Interface
    {
        private Thread Ini_UC_Thread;
        private Thread Pipe_Thread;
        private Device_Capability_Desp Show_Device_info;
        public event GBT_Capability_Event_delegate device_Plug_Event;
        public event GBT_Capability_Event_delegate UI_Event;
        private GBT_Capability_Event_delegate m_device_Plug_Event;
        private GBT_Capability_Event_delegate m_UI_Event;
        Dynamic_Lighting_Lib_Class dynamic_Lighting_Lib_Obj = new Dynamic_Lighting_Lib_Class();
        public List<Device_Capability_Desp> lstEventArgs { get; set; } = new List<Device_Capability_Desp>();

        /// <summary>
        /// Gate for SyncRGB: cleared when SyncDevice begins and set again only when it ends with
        /// sync enabled.
        /// </summary>
        bool Is_Sync = true;
        /// <summary>
        /// Last value SyncRGB handled; the cycle-start value acts only when this differs from it.
        /// </summary>
        private uint Pri_Color = 0;
        DL_Pattern DL_Pattern_Obj = new DL_Pattern();
        public IXTELIO_Dynamic_Lighting_Control()
        {
            this.InitializeComponent();
            // Setup runs off the UI thread, so the constructor returns before the library calls
            // finish.
            Ini_UC_Thread = new Thread(Ini_UC);
            Ini_UC_Thread.IsBackground = true;
            Ini_UC_Thread.Start();
        }
        public bool CheckUSBDeviceOwner(out GBT_Comm_Fun.Device_Capability_Desp devInfo, string devpath)
        {
            bool ret = false;
            devInfo = new Device_Capability_Desp();
            return ret;
        }

        public System.Windows.Controls.Page Get_Setting_Page()
        {
            return null;
        }

        /// <summary>
        /// async void, so callers cannot await it, and its exceptions are caught here. The handler
        /// stays detached and Reg_Change_Flag stays false while registry values are rewritten; both
        /// are restored after a one-second delay.
        /// </summary>
        public async void SyncDevice(List<Device_Sync_Info> lsDevInfo)
        {
            try
            {
                bool isDevEnableSync = false;
                Is_Sync = false;
                dynamic_Lighting_Lib_Obj.mUI_Event -= Dynamic_Lighting_Lib_Obj_mUI_Event;
                dynamic_Lighting_Lib_Obj.Reg_Change_Flag = false;
                foreach (Device_Capability_Desp devInfo in lstEventArgs)
                {
                    if (devInfo.Ext_Desp.TryGetValue("Device_ID", out string devID))
                    {
                        //search sync info
                        if (lsDevInfo.Find(x => (x.Device_ID == devInfo.Device_ID) && ((int)x.Device_Category_ID == devInfo.Device_Category_ID)) != null)
                        {
                            if (Registry_Tool_Fun.Get_Dynamic_Light_Reg_Status(devID, "AmbientLightingEnabled") == 0)
                            {
                                isDevEnableSync = false;
                                devInfo.Ext_Desp["AmbientLightingEnabled"] = "0";
                            }
                            else
                            {
                                isDevEnableSync = true;
                                devInfo.Ext_Desp["AmbientLightingEnabled"] = "1";
                                // Forces the flag to 1 on the root key and on every Devices subkey
                                // matching any of these four name fragments, not only on this
                                // device's key.
                                Registry_Tool_Fun.Set_Dynamic_Light_Reg_Status_All(@"VID_048D&PID_5711", 1, "AmbientLightingEnabled");
                                Registry_Tool_Fun.Set_Dynamic_Light_Reg_Status_All(@"VID_048D&PID_5701", 1, "AmbientLightingEnabled");
                                Registry_Tool_Fun.Set_Dynamic_Light_Reg_Status_All(@"VID_048D&PID_5702", 1, "AmbientLightingEnabled");
                                Registry_Tool_Fun.Set_Dynamic_Light_Reg_Status_All(@"VHF", 1, "AmbientLightingEnabled");
                            }
                        }
                        else
                        {
                            devInfo.Ext_Desp["AmbientLightingEnabled"] = "0";
                        }

                    }

                    
                }
                // isDevEnableSync is overwritten for each matched device, so the last match in
                // lstEventArgs order decides: enabled A followed by disabled B leaves it false.
                // Unmatched devices, or those without Device_ID, do not change it.
                if(isDevEnableSync)
                {
                    Registry_Tool_Fun.Set_DL_Providers_Order(true);
                    Is_Sync = true;
                }
                else
                {
                    Registry_Tool_Fun.Set_DL_Providers_Order(false);
                    // Resetting Pri_Color lets a later cycle-start value start the pattern again.
                    Pri_Color = 0;
                    DL_Pattern_Obj.Stop_ColorCyclePattern();
                }
                await Task.Delay(1000);
                dynamic_Lighting_Lib_Obj.Reg_Change_Flag = true;
                // Removing before adding keeps the handler from being attached twice.
                dynamic_Lighting_Lib_Obj.mUI_Event -= Dynamic_Lighting_Lib_Obj_mUI_Event;
                dynamic_Lighting_Lib_Obj.mUI_Event += Dynamic_Lighting_Lib_Obj_mUI_Event;
            }
            catch (Exception ec)
            {
                Log_Fun.Save_to_Log("SyncDevice", ec.Message);
                // The catch restores the flag and subscription the same way, but without the
                // delay.
                dynamic_Lighting_Lib_Obj.Reg_Change_Flag = true;
                dynamic_Lighting_Lib_Obj.mUI_Event -= Dynamic_Lighting_Lib_Obj_mUI_Event;
                dynamic_Lighting_Lib_Obj.mUI_Event += Dynamic_Lighting_Lib_Obj_mUI_Event;
            }
        }

        public void SyncRGB(uint uiColor)
        {
            try
            {
                if (Is_Sync == true)
                {
                    // 0x45000000 selects the color cycle instead of a fixed color. It starts the
                    // cycle only when the previous value differed, so repeated calls do not
                    // restart it.
                    if(uiColor == 0x45000000)
                    {
                        if (Pri_Color != uiColor)
                        {
                            Pri_Color = uiColor;
                            DL_Pattern_Obj.Start_ColorCyclePattern();
                        }
                    }
                    else
                    {
                        // Any other value stops a running cycle first, so animation callbacks stop
                        // sending colors; Set_To_Device then blocks until the pipe send ends.
                        if (DL_Pattern_Obj.Is_Sync)
                        {
                            DL_Pattern_Obj.Stop_ColorCyclePattern();
                        }
                        Pri_Color = uiColor;
                        DL_Pattern.Set_To_Device(uiColor);
                    }
                       
                    
                }
            }
            catch (Exception ec)
            {

            }
        }

        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            try
            {
                // Show_Device_info is null when no device matches, and the name text is then left
                // unchanged.
                Show_Device_info = dynamic_Lighting_Lib_Obj.Get_Device_By_ID(DevInfo.Device_ID);
                if(Show_Device_info != null)
                {
                    Txt_Device_Name.Text = Show_Device_info.Device_Desp_Name;
                }
                    
            }
            catch (Exception ec)
            {
                Log_Fun.Save_to_Log("SyncUI", ec.Message);
            }
        }

        public void UICulture(string CurrentUICulture)
        {
            
        }

        private void Ini_UC()
        {
            dynamic_Lighting_Lib_Obj.Check_UWP();
            dynamic_Lighting_Lib_Obj.mUI_Event += Dynamic_Lighting_Lib_Obj_mUI_Event;
            dynamic_Lighting_Lib_Obj.Get_Device();
        }

        /// <summary>
        /// Event_Fun 0 forwards the list unchanged. 1 puts a marker entry whose Ext_Desp holds
        /// DLEvent "0" ahead of the devices, so receivers get one extra entry. Any other value only
        /// updates lstEventArgs.
        /// </summary>
        private  void Dynamic_Lighting_Lib_Obj_mUI_Event(List<Device_Capability_Desp> mltEventargs, int Event_Fun)
        {
            lstEventArgs = mltEventargs;
            switch (Event_Fun)
            {
                case 0:
                    UI_Event?.Invoke(lstEventArgs);
                    break;
                case 1:
                    List<Device_Capability_Desp> lstobj = new List<Device_Capability_Desp>();
                    Device_Capability_Desp obj = new Device_Capability_Desp();
                    obj.Ext_Desp = new Dictionary<string, string>();
                    obj.Ext_Desp.Add("DLEvent", "0");
                    lstobj.Add(obj);
                    lstobj.AddRange(mltEventargs);
                    UI_Event?.Invoke(lstobj);
                    break;
            }

        }

        private async void Show_Setting_Page()
        {
                bool laucn_flag = await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings:personalization-lighting"));
        }

        public void Message_handler(int message, IntPtr wParam, IntPtr lParam)
        {
           if(message == 0xF060)
            {
                dynamic_Lighting_Lib_Obj.Kill_UWP();
            }
        }

    }
}
