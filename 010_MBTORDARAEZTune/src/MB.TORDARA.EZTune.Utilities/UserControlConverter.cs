/*
 * Adds one motherboard capability to the host's list for a page: FAN_CONTROL for the fan page and
 * COOLER for the performance page. Each entry has category MotherBoard, device ID 0 and the name
 * "Motherboard".
 */
namespace MB.TORDARA.EZTune.Utilities
{
    using System.Collections.Generic;
    using GBT_Comm_Fun;

    /// <summary>
    /// What each page of this library tells the host: the motherboard, with the fan control or the
    /// performance feature.
    /// </summary>
    public static class UserControlConverter
    {
        public static void GenerateFan(ref List<Device_Capability_Desp> pCapabilities)
        {
            Add(Capability_Keys.FAN_CONTROL, ref pCapabilities);
        }

        public static void GeneratePerformance(ref List<Device_Capability_Desp> pCapabilities)
        {
            Add(Capability_Keys.COOLER, ref pCapabilities);
        }

        /// <summary>
        /// The list comes by ref so a null list can be replaced with a new one the caller sees. An
        /// existing list keeps its entries, and each call adds one more, even when the same entry
        /// is already there.
        /// </summary>
        private static void Add(Capability_Keys feature, ref List<Device_Capability_Desp> pCapabilities)
        {
            if (pCapabilities == null)
            {
                pCapabilities = new List<Device_Capability_Desp>();
            }

            pCapabilities.Add(new Device_Capability_Desp()
            {
                Support_Flag = (long)feature,
                Device_Category_ID = (int)Category_ID_Enum.MotherBoard,
                Device_ID = 0,
                Device_Desp_Name = "Motherboard"
            });
        }
    }
}
