/*
 * Delegate types through which the host passes window messages, settings-page events, and
 * card-page events that carry a capability key and a device description.
 */
using System;
using GBT_Comm_Fun;

namespace GCC_Main_COMM_Fun
{
    /// <summary>The host's delegates.</summary>
    public class Delegate_Fun_Class
    {
        public delegate void Message_handler_delegate(int message, IntPtr wParam, IntPtr lParam);
        public delegate void Setting_Page_Event_delegate();
        public delegate void Card_Page_Event_delegate(Capability_Keys Query_Cap, Device_Capability_Desp Device_Cap);
    }
}
