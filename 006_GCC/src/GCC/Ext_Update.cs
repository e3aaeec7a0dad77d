/*
 * Returns the library download map from Download_Lib_Class.Get_Map_File(false), or an empty list
 * if that call throws.
 */
using GCC_Main_COMM_Fun;
using System;
using System.Collections.Generic;


namespace GCC
{
    public class Ext_Update
    {
        public List<Download_Lib_Map_Class> Get_Fource_Update_Info()
        {
            List<Download_Lib_Map_Class> ret = new List<Download_Lib_Map_Class>();
            try
            {
                ret = Download_Lib_Class.Get_Map_File(false);
            }
            catch (Exception) 
            {
            }
            return ret;
        }
    }
}
