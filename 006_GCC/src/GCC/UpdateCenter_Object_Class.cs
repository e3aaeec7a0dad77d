/*
 * Builds the descriptor used to load the update-center control from an external library. The class
 * name is fixed, and the library path comes from GCC_Lib_Loader_Class for that name. Any failure
 * is logged and can leave Update_Center_Control null or without a path.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GCC_Main_COMM_Fun;
using Microsoft.Win32;
using ExtLIB_Loader_Lib;
using System.Windows.Forms;

namespace GCC
{
    public class UpdateCenter_Object_Class
    {
        public UserControl_Obj_Class Update_Center_Control;
        public String Class_Name = "";

        public UpdateCenter_Object_Class()
        {
            try
            {
                Class_Name = "Update_Center.UpdateCenterControl";

                Update_Center_Control = new UserControl_Obj_Class();
                Update_Center_Control.Class_Name = Class_Name;
                Update_Center_Control.LIB_Path = GCC_Lib_Loader_Class.Get_Ext_WIN32_Lib_From_Key(Class_Name);
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("UpdateCenter_Object_Class", ex.Message);
            }
        }
    }
}
