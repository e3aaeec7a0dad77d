/*
 * Writes a list of CPU profiles to an XML file together with the processor maker and SIV number of
 * the machine, and reads such a file back only when those values match the current machine.
 * OverclockConditionalConfig is the stored shape. RetrieveCPUParameter and RetrieveSIVParameter
 * supply the platform values, and RetrievePlatform turns zero values into exceptions before any
 * file is written or compared.
 */
namespace MB.TORDARA.EZTune.Overclock
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Norrano.EasyTune.Common;
    using Norrano.Xml;

    /// <summary>
    /// An exported CPU profile: its settings with the processor maker and board (SIV number) they
    /// were made on.
    /// </summary>
    public class OverclockConditionalConfig : ConditionalConfigBase<OverclockProfileData>
    {
    }

    /// <summary>
    /// Exports and imports CPU profiles as XML files. A file made on another processor maker or
    /// board is refused (PlatformNotSupportedException).
    /// </summary>
    class OverclockConfigFileManagement : ConfigFileBase
    {
        /// <summary>
        /// One shared instance for the whole program.
        /// </summary>
        public static OverclockConfigFileManagement Instance { get; } = new OverclockConfigFileManagement();

        public bool Export(string targetSaveFilePath, List<OverclockProfileData> newConfigs)
        {
            ulong cpuVendorId;
            ulong sivNumber;

            // An empty list is refused like a null one, so an exported file always holds at least
            // one profile.
            if (newConfigs == null || newConfigs.Count == 0 || string.IsNullOrWhiteSpace(targetSaveFilePath))
            {
                throw new ArgumentNullException();
            }
            // Runs before the file is opened, so an unknown platform throws without writing
            // anything.
            RetrievePlatform(out cpuVendorId, out sivNumber);

            // The vendor ID is stored as a uint; Import compares it against the full value read at
            // that time.
            OverclockConditionalConfig conditionalConfig = new OverclockConditionalConfig() { CPUVendorID = (uint)cpuVendorId, SIVNumber = sivNumber };
            conditionalConfig.Configurations.AddRange(newConfigs);
            return new GenericConfigurationFileEx<OverclockConditionalConfig>(targetSaveFilePath).Write(conditionalConfig, false);
        }

        public bool Import(string targetSaveFilePath, ref List<OverclockProfileData> pCurrentConfigs)
        {
            ulong cpuVendorId;
            ulong sivNumber;
            OverclockConditionalConfig conditionalConfig = new OverclockConditionalConfig();

            if (pCurrentConfigs == null || string.IsNullOrWhiteSpace(targetSaveFilePath))
            {
                throw new ArgumentNullException();
            }
            // Cleared before any check that can fail, so after an exception or a false result the
            // caller's list is empty.
            pCurrentConfigs.Clear();
            if (!File.Exists(targetSaveFilePath))
            {
                throw new FileNotFoundException();
            }
            RetrievePlatform(out cpuVendorId, out sivNumber);

            // A file that cannot be read gives false rather than an exception.
            if (!new GenericConfigurationFileEx<OverclockConditionalConfig>(targetSaveFilePath).Read(ref conditionalConfig))
            {
                return false;
            }
            // A file with no profiles passes whatever platform it names and imports as an empty
            // list with true.
            if (conditionalConfig.Configurations.Count > 0 && (conditionalConfig.CPUVendorID != cpuVendorId || conditionalConfig.SIVNumber != sivNumber))
            {
                throw new PlatformNotSupportedException();
            }
            pCurrentConfigs.AddRange(conditionalConfig.Configurations);
            return true;
        }

        /// <summary>
        /// The processor maker and the board's SIV number; throws when either is unknown.
        /// </summary>
        private static void RetrievePlatform(out ulong cpuVendorId, out ulong sivNumber)
        {
            ulong cpuModelId;

            // The model ID is only checked, not returned: a zero maker or model gives
            // InvalidOperationException, and a zero SIV number gives NotSupportedException.
            RetrieveCPUParameter(out cpuVendorId, out cpuModelId);
            if (cpuVendorId == 0 || cpuModelId == 0)
            {
                throw new InvalidOperationException();
            }
            RetrieveSIVParameter(out sivNumber);
            if (sivNumber == 0)
            {
                throw new NotSupportedException();
            }
        }
    }
}
