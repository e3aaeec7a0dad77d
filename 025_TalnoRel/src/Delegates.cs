using System.Collections.Generic;
using GBT_Comm_Fun;

namespace TalnoRel
{
    public delegate void RGB_Sync_Event_Handler(string Color_value);
    public delegate void Reg_Change_Event_Handler(List<Dynamic_Lighting_REG_Class> Reg_Info);
    /// <summary>
    /// Event_Fun 0: the device list changed; 1: a Dynamic Lighting switch in the registry changed.
    /// </summary>
    public delegate void DL_UI_Event_Handler(List<Device_Capability_Desp> mltEventargs, int Event_Fun);
}
