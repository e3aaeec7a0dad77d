/*
 * Turns an ambient light reading into a level value for one of four colour-temperature tables.
 * GetLightSensor reads a 24-bit value through WMI. SurchingIndex maps it to a bracket in LuxValue.
 * Each ColorXXXX method takes that bracket's entry from its own 20-entry table and adds
 * ComData.bEyeOffset5.
 */
using ComHeader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace ucNotebook.Helper
{
    public class Lumens
    {
        #region Light Value
        /// <summary>
        /// Returns the index of the last threshold that is less than or equal to the value, clamped
        /// to 0..19. For example, 150 lies between 141 (index 4) and 167, so it gives 4. A value of
        /// 141 also gives 4. Anything below 58 gives 0, and anything from 1105 up gives 19.
        /// </summary>
        private static int SurchingIndex(ulong value)
        {

            int index = 0;
            for (var idx = 0; idx < LuxValue.Count; idx++)
            {
                if (value < LuxValue[idx])
                {
                    if (idx != 0)
                    {
                        index = idx - 1;
                    }
                    else
                    {
                        index = idx;
                    }
                    break;
                }
                else
                {
                    index = idx;
                }
            }

            return index;
        }
        public static uint Color5800(ulong lumens)
        {
            int idx = SurchingIndex(lumens);

            // The tables line up one-to-one with LuxValue's 20 thresholds; index 4 here yields 25
            // plus the offset.
            return (uint)new List<uint>() { 15, 15, 15, 15, 25, 41, 42, 53, 59, 60, 65, 70, 70, 74, 78, 78, 85, 86, 87, 88 }.ElementAt(idx) + ComData.bEyeOffset5;
        }
        public static uint Color6000(ulong lumens)
        {
            int idx = SurchingIndex(lumens);

            return (uint)new List<uint>() { 15, 15, 15, 15, 25, 42, 43, 54, 57, 58, 64, 70, 71, 74, 78, 78, 85, 87, 89, 90 }.ElementAt(idx) + ComData.bEyeOffset5;
        }
        public static uint Color6500(ulong lumens)
        {
            int idx = SurchingIndex(lumens);

            return (uint)new List<uint>() { 16, 16, 16, 16, 26, 42, 43, 54, 59, 60, 65, 71, 72, 79, 79, 83, 85, 89, 90, 91 }.ElementAt(idx) + ComData.bEyeOffset5;
        }
        public static uint Color6800(ulong lumens)
        {
            int idx = SurchingIndex(lumens);

            return (uint)new List<uint>() { 17, 17, 17, 17, 27, 45, 49, 55, 64, 64, 68, 73, 74, 83, 83, 83, 91, 91, 91, 92 }.ElementAt(idx) + ComData.bEyeOffset5;
        }
        public static void GetLightSensor(out ulong lumens)
        {
            ulong lux = 0;
            try
            {
                ConnectionOptions co = new ConnectionOptions();
                co.EnablePrivileges = true;
                co.Impersonation = ImpersonationLevel.Impersonate;

                ManagementScope Scope = new ManagementScope(@"root\WMI", co);
                ManagementPath Path = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass Classes = new ManagementClass(Scope, Path, null);

                ManagementBaseObject inParams = Classes.GetMethodParameters("GetLightSensorValue");

                foreach (ManagementObject mo1 in Classes.GetInstances())
                {
                    // Only the first instance is queried.
                    ManagementBaseObject result = mo1.InvokeMethod("GetLightSensorValue", inParams, null);
                    byte B1 = (byte)result["Byte1"];
                    byte B2 = (byte)result["Byte2"];
                    byte B3 = (byte)result["Byte3"];
                    // The three bytes form a little-endian 24-bit value, with Byte1 as the low
                    // byte. On any failure the output stays 0, which maps to index 0.
                    lux = (ulong)((B3 << 16) | (B2 << 8) | B1);
                    break;
                }
            }
            catch
            {

            }
            lumens = lux;
        }
        /// <summary>
        /// Thresholds must stay in ascending order and keep the same count as every colour table.
        /// </summary>
        private static List<UInt64> LuxValue = new List<UInt64>()
        { 58, 65, 98, 117, 141, 167, 197, 230, 269, 312, 361, 415, 472, 540, 610, 690, 780, 877, 985, 1105 };
        #endregion
    }
}
