/*
 * Holds the current navigation state, which is the page shown plus the selected capability and
 * device entry; it starts on the card page.
 */
using GBT_Comm_Fun;

namespace GCC
{
    public class Nav_Class
    {
        public enum Page_Nav_enum
        {
            /// <summary>
            /// Card_Page is 0, so a default-initialised value also means the card page.
            /// </summary>
            Card_Page = 0,
            Cap_Page,
            File_Drop_Page,
            Update_Page,
            Update_Page_2,
            Setting_Page,
            Cap_Page_2,
        }

        public Capability_Keys Current_Cap;
        public Device_Capability_Desp Current_Device_But;
        public Page_Nav_enum Current_Page_Nav = Page_Nav_enum.Card_Page;
    }
}
