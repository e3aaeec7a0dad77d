using GBT_Comm_Fun;
using System.Collections.Generic;

namespace Norrano.IC.Data.Storage
{
    /// <summary>
    /// What a storage command asks for.
    /// </summary>
    public enum ICStorageTargetTypes
    {
        None,
        InformationInterface,
        SmartInterface,
        AdvancedSmartInterface,
        EraseProcess,
        UpdateFirmware,
    }

    /// <summary>
    /// The input of a storage command, carried as JSON in UI_Args_Class.Ext_Args.
    /// </summary>
    public class ICStorageComboInputArgs
    {
        public ICStorageTargetTypes FunctionSelection { get; set; }

        /// <summary>
        /// The drive's number (\\.\PhysicalDriveN) from the last information request; -1 = none.
        /// </summary>
        public int PhysicalAddress { get; set; } = -1;

        public ICStorageFirmwareUpdateArgs FirmwareUpdateArgs { get; set; }
    }

    public class ICStorageFirmwareUpdateArgs
    {
        /// <summary>
        /// The firmware image to write.
        /// </summary>
        public string FilePath { get; set; }
    }

    /// <summary>
    /// The names of the storage capability's input and output entries.
    /// </summary>
    public static class ICStorageStringValue
    {
        public const string TXT_DEVICE_DESCRIPTION = "Storage";

        /// <summary>
        /// Key of the Ext_Args entry that holds the JSON <see cref="ICStorageComboInputArgs"/>.
        /// </summary>
        public const string TXT_INPUT_PARAMETER = "ICStorageComboInputArgs";

        /// <summary>
        /// The JSON input of a command, or an empty string when the command has none.
        /// </summary>
        public static string ExtractInputParameterToString(Dictionary<string, string> extArgs)
        {
            string strInput;
            return extArgs.TryGetValue(TXT_INPUT_PARAMETER, out strInput) ? strInput : string.Empty;
        }

        /// <summary>
        /// Key of the reply's Ext_Desp entry that holds a retrieval's JSON result; empty for a
        /// selection that retrieves nothing.
        /// </summary>
        public static string ToOutputParameterString(ICStorageTargetTypes selection)
        {
            switch (selection)
            {
                case ICStorageTargetTypes.InformationInterface:
                case ICStorageTargetTypes.SmartInterface:
                case ICStorageTargetTypes.AdvancedSmartInterface:
                    return selection.ToString();
                default:
                    return string.Empty;
            }
        }
    }
}
