/*
 * Exposes dynamic-lighting support for a device found by discovery. Get_Device_Info subscribes to
 * device announcements and starts discovery, and the handler stores the announced device ID and
 * sets is_MB_Support_DL before forwarding the list to mUI_Event. The get and set methods then read
 * or write AmbientLightingEnabled in the registry using that stored ID.
 */
using System;
using System.Collections.Generic;
using GBT_Comm_Fun;

namespace Dynamic_Lighting_Fun_Lib
{
    public class MB_Dynamic_Lighying_Fun_Class
    {
        public GBT_Capability_Event_delegate mUI_Event;
        public bool is_MB_Support_DL { get; private set; }
        private Dynamic_Lighting_Device_Class Dynamic_Device_Obj = new Dynamic_Lighting_Device_Class();

        private string MB_Device_ID = "";
        public MB_Dynamic_Lighying_Fun_Class()
        {
            is_MB_Support_DL = false;
        }

        public void Set_MB_Dynamic_Lighting_Status(int Set_Status)
        {
            // MB_Device_ID stays empty until a device event arrives. Set_Dynamic_Light_Reg_Status
            // writes only the device subkeys whose names the ID contains, so until then it writes none.
            Registry_Tool_Fun_Class.Set_Dynamic_Light_Reg_Status(MB_Device_ID, Set_Status, "AmbientLightingEnabled");
        }

        public int Get_MB_Dynamic_Lighting_Status()
        {
            // While MB_Device_ID is still empty, the path becomes the Devices key itself, so that
            // key's own AmbientLightingEnabled value is returned, or 0 when it is absent.
            return Registry_Tool_Fun_Class.Get_Dynamic_Light_Reg_Status(MB_Device_ID, "AmbientLightingEnabled");
        }

        public void Get_Device_Info()
        {
            try
            {
                // The handler is attached before the watcher starts, so devices announced during
                // enumeration reach it.
                Dynamic_Device_Obj.Device_Change_Event += Dynamic_Device_Obj_Device_Change_Event;
                Dynamic_Device_Obj.Get_Device_List();

            }
            catch (Exception)
            {

                is_MB_Support_DL = false;
            }
        }

        private void Dynamic_Device_Obj_Device_Change_Event(List<Device_Capability_Desp> ltEventargs)
        {
            // Each event carries the list built for one added device, and the first entry holding
            // a Device_ID supplies the stored ID. A later device announcement therefore replaces
            // the earlier ID.
            int item_Index = ltEventargs.FindIndex(delegate (Device_Capability_Desp X) { return X.Ext_Desp.ContainsKey("Device_ID"); });
            if (item_Index != -1)
            {
                MB_Device_ID = "";
                ltEventargs[item_Index].Ext_Desp.TryGetValue("Device_ID", out MB_Device_ID);
                is_MB_Support_DL = true;
                // 發出通知事件 
                if (mUI_Event != null)
                {
                    mUI_Event(ltEventargs);
                   
                }
            }

        }



    }
}
