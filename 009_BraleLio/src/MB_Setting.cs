/*
 * Holds shared data: jsFiles keeps process-wide strings for four headers in three groups, all
 * empty until assigned, and ScnData pairs a zone number with a list of scene entries.
 */
using System.Collections.Generic;
using System.Windows;
using GBT_Comm_Fun;

namespace BraleLio
{
    internal static class jsFiles
    {
        public static string ArgbG2Header0Info = string.Empty;
        public static string ArgbG2Header1Info = string.Empty;
        public static string ArgbG2Header2Info = string.Empty;
        public static string ArgbG2Header3Info = string.Empty;

        public static string ArgbG2Header0Setting = string.Empty;
        public static string ArgbG2Header1Setting = string.Empty;
        public static string ArgbG2Header2Setting = string.Empty;
        public static string ArgbG2Header3Setting = string.Empty;

        public static string header0_info = string.Empty;
        public static string header1_info = string.Empty;
        public static string header2_info = string.Empty;
        public static string header3_info = string.Empty;
    }

    internal class ScnData
    {
        /// <summary>
        /// -1 until a zone is assigned.
        /// </summary>
        public int iZone = -1;
        public List<RgbCommon.ScenesData_v2> lstSD = new List<RgbCommon.ScenesData_v2>();
    }
}
