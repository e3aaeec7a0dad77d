using System;
using System.Collections.Generic;
using System.IO;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.Xml;

namespace MB.TORDARA.EZTune.Fan
{
    /// <summary>
    /// This class handle all the business logic about the configuration file management,
    /// user can export (or save) the current configuration to configuration file for future using,
    /// and import (or read) the current configuration from configuration file.
    /// </summary>
    class FanConfigFileManagement : ConfigFileBase
    {
        /// <summary>
        /// private member indicates this instance
        /// </summary>
        private static FanConfigFileManagement m_instance = null;

        /// <summary>
        /// default class constructor
        /// </summary>
        public FanConfigFileManagement()
        {
        }

        /// <summary>
        /// indicates this instance
        /// </summary>
        public static FanConfigFileManagement Instance
        {
            // Created on first access and then reused, though the public constructor still allows
            // separate instances.
            get
            {
                if (m_instance == null)
                {
                    m_instance = new FanConfigFileManagement();
                }
            
                return m_instance;
            }
        }

        /// <summary>
        /// This method is for exporting Configuration file.
        /// Save the specified configurations to config file.
        /// </summary>
        /// <param name="targetSaveFilePath">the full path that the configution file will be saved to.</param>
        /// <param name="newConfigs">the configurations that will be saved to configuration file.</param>
        /// <returns>true indicates write configuration file successfully.</returns>
        public bool Export(string targetSaveFilePath, List<SmartFanDataPointConfig> newConfigs)
        {
            FanConditionalConfig pConditionalConfig = null;
            UInt64 cpuVendorId = 0;
            UInt64 cpuModelId = 0;
            UInt64 sivNumber = 0;
            bool retResult = false;

            // NOTE:
            // newConfigs can't be NULL or EMPTY.
            if (newConfigs == null || newConfigs.Count == 0)
            {
                // new configurations are invalid.
                throw new ArgumentNullException();
            }

            // NOTE:
            // configuration file path can't be NULL or EMPTY.
            if (string.IsNullOrEmpty(targetSaveFilePath) || string.IsNullOrWhiteSpace(targetSaveFilePath))
            {
                // specified file path is invalid.
                throw new ArgumentNullException();
            }

            // Only the vendor ID goes into the file; the model ID must be nonzero here but is
            // never compared on import.
            ConfigFileBase.RetrieveCPUParameter(out cpuVendorId, out cpuModelId);
            if (cpuVendorId == 0 || cpuModelId == 0)
            {
                // CPUID is not supported.
                throw new InvalidOperationException();
            }

            // The SIV number is stored too and must equal this machine's value on import.
            ConfigFileBase.RetrieveSIVParameter(out sivNumber);
            if (sivNumber == 0)
            {
                // no SIV is supported.
                throw new NotSupportedException();
            }

            // The vendor ID is narrowed to 32 bits when stored.
            pConditionalConfig = new FanConditionalConfig()
            {
                CPUVendorID = (UInt32)cpuVendorId,
                SIVNumber = sivNumber
            };

            // The file holds clones of the entries rather than the caller's own objects.
            foreach (var config in newConfigs)
            {
                pConditionalConfig.Configurations.Add((SmartFanDataPointConfig)config.Clone());
            }

            retResult = new GenericConfigurationFileEx<FanConditionalConfig>(targetSaveFilePath).Write(pConditionalConfig, false);
            return retResult;
        }

        /// <summary>
        /// Replaces the contents of pCurrentConfigs with the entries read from the file. Returns
        /// false if the read fails, returns true with an empty list if the file has no entries, and
        /// throws PlatformNotSupportedException when the stored vendor or SIV number differs from
        /// this machine.
        /// </summary>
        public bool Import(string targetSaveFilePath, ref List<SmartFanDataPointConfig> pCurrentConfigs)
        {
            bool retResult = false;
            FanConditionalConfig pConditionalConfig = null;
            UInt64 cpuVendorId = 0;
            UInt64 cpuModelId = 0;
            UInt64 sivNumber = 0;

            // NOTE:
            // the specified configurations can't be NULL.
            if (pCurrentConfigs == null)
            {
                throw new ArgumentNullException();
            }

            // The list is emptied before every check below, so any exception or false return
            // leaves the caller with an empty list.
            if (pCurrentConfigs.Count > 0)
            {
                pCurrentConfigs.Clear();
            }

            // NOTE:
            // configuration file path can't be NULL or EMPTY.
            if (string.IsNullOrEmpty(targetSaveFilePath) || string.IsNullOrWhiteSpace(targetSaveFilePath))
            {
                // specified file path is invalid.
                throw new ArgumentNullException();
            }

            if (File.Exists(targetSaveFilePath) == false)
            {
                throw new FileNotFoundException();
            }

            ConfigFileBase.RetrieveCPUParameter(out cpuVendorId, out cpuModelId);
            if (cpuVendorId == 0 || cpuModelId == 0)
            {
                // CPUID is not supported.
                throw new InvalidOperationException();
            }

            ConfigFileBase.RetrieveSIVParameter(out sivNumber);
            if (sivNumber == 0)
            {
                // no SIV is supported.
                throw new NotSupportedException();
            }

            pConditionalConfig = new FanConditionalConfig();
            retResult = new GenericConfigurationFileEx<FanConditionalConfig>(targetSaveFilePath).Read(ref pConditionalConfig);
            // On a failed read the method returns false with the list still empty.
            if (retResult == false)
            {
                return retResult;
            }

            // NOTE:
            // No configurations stored in configuration file.
            if (pConditionalConfig.Configurations.Count == 0)
            {
                // This comes before the platform check, so a file with no entries succeeds on any
                // machine.
                return retResult;
            }

            // NOTE:
            // Current platform (CPU vendor & SIV) doesn't match to the conditional configuration.
            if ((pConditionalConfig.CPUVendorID != cpuVendorId) ||
                (pConditionalConfig.SIVNumber != sivNumber))
            {
                // A mismatch throws instead of returning false, so callers can tell it apart from
                // a read failure.
                throw new PlatformNotSupportedException();
            }


            foreach (var config in pConditionalConfig.Configurations)
            {
                pCurrentConfigs.Add((SmartFanDataPointConfig)config.Clone());
            }

            return retResult;
        }
    }
}
