using System.Collections.Generic;
using System.Threading;
using System.Windows;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;

namespace GCC
{
    public partial class MainWindow : Window
    {
        /// <summary>Serialises the handling of plug-in events (Process_Event_Fun).</summary>
        private readonly object EventLock = new object();

        /// <summary>Serialises the device rescans of hot-plug notices (USB_Change_Message).</summary>
        private readonly object UsbLock = new object();

        /// <summary>
        /// Asks for the licence on a first run and ends the program when it is declined. Then the
        /// plug-ins are found and their assemblies loaded on a worker thread (Load_Lib_Thread:
        /// class map, present devices; without Force_Update_Flag only the update plug-in), and
        /// created on the UI thread with the RGB sync and update pages before the device list is
        /// shown. Callable from any thread.
        /// </summary>
        private void Start_Load_Lib()
        {
            Adapter.Invoke(obj =>
            {
                if (E_Window.Check_First_Run() && new Eula_window().ShowDialog() != true)
                {
                    Close_GCC(true);
                }
            }, null);
            new Thread(() =>
            {
                Load_Lib_Thread();
                Adapter.Invoke(obj =>
                {
                    Create_Lib_Instance();
                    Ini_RGB_Sync_Obj();
                    Ini_Update_Center_Obj();
                    Show_Device_Page();
                }, null);
            })
            { IsBackground = true }.Start();
        }

        private void Show_No_Internet_Message()
        {
            Pop_Msg(Lang_Obj.Get_Lang("No Internet"));
        }

        private void Show_Update_CheckERROR_Message()
        {
            Pop_Msg(Lang_Obj.Get_Lang("Update Check Error"));
        }

        /// <summary>
        /// The dynamic-lighting plug-in reports, with a leading "DLEvent" entry, that the ambient
        /// lighting switches of its devices changed; its lstEventArgs already holds them. The
        /// device list is built again, so Patch_Isync takes the new AmbientLightingEnabled values
        /// into isSync and Ini_RGB_Sync sends the new sync group; the RGB page redraws its devices.
        /// </summary>
        private void Process_Dynamic_Light_Event(List<Device_Capability_Desp> ltEventargs)
        {
            Log_Fun.Save_to_Log("Process_Dynamic_Light_Event", ltEventargs.Count.ToString());
            Create_Device_List();
            if (Page_Nav.Current_Page_Nav == Nav_Class.Page_Nav_enum.Cap_Page && Page_Nav.Current_Cap == Capability_Keys.RGB)
            {
                Show_Device_But(Page_Nav.Current_Cap);
            }
        }
    }
}
