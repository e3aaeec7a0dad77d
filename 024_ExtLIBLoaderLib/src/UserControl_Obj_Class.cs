/*
 * Wires a loaded user control into the host. Ini_User_Control inspects the control's concrete type
 * by reflection and subscribes its UI_Event to the supplied handler. It adds whichever sync,
 * message and USB-owner methods it finds to the multicast delegate fields, calls Register_Hotkey
 * with the window handle, and keeps the control and its Get_Setting_Page method. The host later
 * calls through these fields, and Ini_Success records whether the wiring finished without an
 * exception.
 */
using System;
using System.Threading.Tasks;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using System.Reflection;

namespace ExtLIB_Loader_Lib
{
    public class UserControl_Obj_Class
    {
        //User Control Handle
        public ucSyncUI ucSyncUI_Fun;
        public ucSyncDevice ucSyncDevice_Fun;
        public SyncRGB ucSyncRGB;
        public Delegate_Fun_Class.Message_handler_delegate ucMessage_handler_fun;
        public ucCheckUSBDeviceOwner ucCheckUSBDeviceOwner_Fun;

        //User Control Interface
        public IGBT_Usercontrol_Interface UI_Controler;
        /// <summary>
        /// Null when the control's type has no public Get_Setting_Page method; assigned only by
        /// Ini_User_Control.
        /// </summary>
        public MethodInfo Get_Setting_Page_Fun;
        //User Control be Initialized Status
        public bool Ini_Success;
        public Assembly DLL_Assembly;

        public string Class_Name
        {
            get;
            set;
        }

        public string LIB_Path
        {
            get;
            set;
        }

        /// <summary>
        /// Each hook is attached only when GetMethod finds that name on the concrete type, so a
        /// missing method leaves the matching field unchanged. Calling this twice on one object
        /// adds the same methods to the delegates again. An overloaded name makes GetMethod throw,
        /// which lands in the catch and leaves the later hooks unattached.
        /// </summary>
        public void Ini_User_Control(IGBT_Usercontrol_Interface Temp_UserControl,
                                     Delegate Delegate_Fun, IntPtr Window_Handle)
        {
            try
            {
                if ((Temp_UserControl != null) && (Delegate_Fun != null))
                {
                    //Save User Control reference
                    Type tp = Temp_UserControl.GetType();

                    //Add Event to parent
                    var theEvent = tp.GetEvent("UI_Event");

                    if (theEvent != null)
                    {
                        // Delegate_Fun must be of the event's handler type, otherwise
                        // AddEventHandler throws and initialization is marked failed.
                        theEvent.AddEventHandler(Temp_UserControl, Delegate_Fun);
                    }


                    //Add Sync RGB Task
                    if (tp.GetMethod("SyncRGB") != null)
                    {
                        ucSyncRGB += Temp_UserControl.SyncRGB;
                    }

                    //Add Sync UI task
                    if (tp.GetMethod("SyncUI") != null)
                    {
                        ucSyncUI_Fun += Temp_UserControl.SyncUI;
                    }

                    //Add Sync Device task
                    if (tp.GetMethod("SyncDevice") != null)
                    {
                        ucSyncDevice_Fun += Temp_UserControl.SyncDevice;
                    }

                    //Add Message_handler task
                    if (tp.GetMethod("Message_handler") != null)
                    {
                        ucMessage_handler_fun += Temp_UserControl.Message_handler;
                    }

                    //Add User control task
                    if (tp.GetMethod("CheckUSBDeviceOwner") != null)
                    {
                        ucCheckUSBDeviceOwner_Fun += Temp_UserControl.CheckUSBDeviceOwner;
                    }

                    //Execute Register_Hotkey Fun
                    MethodInfo Regi_Method = Temp_UserControl.GetType().GetMethod("Register_Hotkey");
                    if (Regi_Method != null)
                    {
                        object[] paras = new object[] { Window_Handle };
                        // Invoke throws unless the method takes exactly one parameter that accepts
                        // the boxed IntPtr.
                        Regi_Method.Invoke(Temp_UserControl, paras);
                    }

                    //Get Get_Setting_Page Fun 
                    Get_Setting_Page_Fun = (tp.GetMethod("Get_Setting_Page"));

                    //UserControl Handle
                    UI_Controler = Temp_UserControl;
                }

                // Also reached when either argument is null, so true means only that no exception
                // was thrown.
                Ini_Success = true;
            }
            catch (Exception ex)
            {
                Ini_Success = false;
                Log_Fun.Save_to_Log("Ini_User_Control", ex.Message);
            }

        }
    }
}
