/*
 * Builds the empty capability description that both request handlers of the storage detector fill
 * in. The enum arguments are stored as ints, and Ext_Desp starts as a new empty dictionary so
 * callers can add entries straight away.
 */
using GBT_Comm_Fun;
using System.Collections.Generic;

namespace Norrano.IC.Storage
{
    internal class ICGenericDataConverter
    {
        public static Device_Capability_Desp CreateDeviceDescription(Category_ID_Enum sourceDevuceCategoryID,
                                                                     string sourceDeviceDescription,
                                                                     int sourceDeviceID,
                                                                     Capability_Keys sourceDeviceCapability)
        {
            Device_Capability_Desp libProcedureStatus = new Device_Capability_Desp()
            {
                Device_Category_ID = (int)sourceDevuceCategoryID,
                Device_Desp_Name = sourceDeviceDescription,
                Device_ID = sourceDeviceID,
                Support_Flag = (int)sourceDeviceCapability
            };

            // A fresh dictionary on each call keeps entries from one request out of another.
            libProcedureStatus.Ext_Desp = new Dictionary<string, string>();

            return libProcedureStatus;
        }
    }
}
