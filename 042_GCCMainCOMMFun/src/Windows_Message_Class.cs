using System;
using System.Collections.Generic;

namespace GCC_Main_COMM_Fun
{
    /// <summary>A window message and the handlers it goes to.</summary>
    public class Windows_Message_Class
    {
        public List<Delegate_Fun_Class.Message_handler_delegate> Message_Fun_List = new List<Delegate_Fun_Class.Message_handler_delegate>();
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
    }
}
