/*
 * Builds a descriptor for the external RGB sync UI by fixing its class name and asking the library
 * loader for the matching library path.
 */
using System;
using ExtLIB_Loader_Lib;
using GCC_Main_COMM_Fun;

namespace GCC;

public class RGB_Syn_Object_Class
{
    public string Class_Name = "";

    public UserControl_Obj_Class? RGB_Sync_Control;

    public RGB_Syn_Object_Class()
    {
        try
        {
            // This one name is stored on both objects and is the lookup key for the path. If the
            // lookup throws, the error is only logged and RGB_Sync_Control keeps its name but gets
            // no path here.
            Class_Name = "BelteFen.RGB_Sync_UI";
            RGB_Sync_Control = new UserControl_Obj_Class();
            RGB_Sync_Control.Class_Name = Class_Name;
            RGB_Sync_Control.LIB_Path = GCC_Lib_Loader_Class.Get_Ext_WIN32_Lib_From_Key(Class_Name);
        }
        catch (Exception ex)
        {
            Log_Fun.Save_to_Log("RGB_Syn_Fun", ex.Message);
        }
    }
}
