/*
 * Exposes shared mutable state through public static fields; instances hold no data of their own.
 */
using System;
using System.Collections.Generic;

namespace Dynamic_Lighting_Fun_Lib
{
    class dlDevIdList
    {
        public dlDevIdList()
        {
        }

        public static int devId = 0;
        public static string szDevId = "";
        public static List<String> dlIds = new List<String>();
    }
}
