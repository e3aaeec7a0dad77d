using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    /// <summary>
    /// The features a drive's controller supports (the bits of IdentifyDeviceData.FeatureFlag).
    /// </summary>
    [Flags]
    public enum ControllerFeatures : uint
    {
        None = 0,
        Smart = 0x01,
        Security = 0x02,
        Trim = 0x04,
        Ncq = 0x08,
        FirmwareDownload = 0x10,
        FormatNvm = 0x20,
    }

    public static class StorageDataConverter
    {
        /// <summary>
        /// The names of the features set in a drive's FeatureFlag; the list is cleared first.
        /// </summary>
        public static void ParseEnableFeature(IdentifyDeviceData identifyData, ref List<string> features)
        {
            features.Clear();
            foreach (ControllerFeatures feature in Enum.GetValues(typeof(ControllerFeatures)))
            {
                if (feature != ControllerFeatures.None && ((ControllerFeatures)identifyData.FeatureFlag & feature) == feature) features.Add(feature.ToString());
            }
        }
    }
}
