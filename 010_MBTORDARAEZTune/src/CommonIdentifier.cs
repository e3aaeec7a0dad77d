/*
 * Checks whether the hardware a configuration was saved for still matches the current machine, and
 * whether the board is supported at all. Each instance is bound to one FunctionTypes value and to
 * one summary file beside the executing assembly. IsChange builds a HardwareSummary from the CPU
 * vendor and product, the motherboard group number and a zero voltage field, then compares it with
 * the stored one. It writes the file only when no stored summary could be read, and
 * UpdateFileContent overwrites the file with the current summary. IsSupportHardware is static and
 * judges support from the group number and the CPU vendor alone.
 */
using System;
using System.IO;
using System.Reflection;

using Norrano.Xml;
using Norrano.Processor;
using Norrano.SystemInformation.Mainboard;

namespace MB.TORDARA.EZTune
{
    class CommonIdentifier : ConfigFileBase
    {
        #region Attribute
        private const string TXT_PREFIX_FILE_NAME = "mbezt";
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Numeric casts that match no FunctionTypes member are rejected with NotSupportedException
        /// before any property is set. The file name is the prefix plus the member name, so
        /// FunctionTypes.Fan gives mbeztFan.config in the assembly's directory.
        /// </summary>
        public CommonIdentifier(FunctionTypes selectedFunction)
        {
            string assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fileName = string.Empty;

            if (!Enum.IsDefined(typeof(FunctionTypes), selectedFunction))
            {
                throw new NotSupportedException();
            }

            FunctionSelection = selectedFunction;
            fileName = string.Format("{0}{1}.config", TXT_PREFIX_FILE_NAME, selectedFunction.ToString());
            FilePath = Path.Combine(assemblyLocation, fileName);
        }
        #endregion

        #region Class method
        /// <summary>
        /// A group number of 0 returns false. Above 0x90000000 any vendor passes; below that, Intel
        /// needs more than 0x80000000, AMD needs more than 0x40000000, and any other vendor fails.
        /// For example, 0x50000000 passes on AMD but not on Intel, while 0x85000000 passes on both.
        /// </summary>
        public static bool IsSupportHardware()
        {
            bool result = false;
            ulong groupNumber = 0;
            ProcessorVendors cpuManuature = default(ProcessorVendors);
            uint cpuProductID = 0;

            RetrieveSIVParameter(out groupNumber);
            if (groupNumber == 0)
            {
                return result;
            }

            result = CheckSupportHardwareByUniversalGroupNumber(groupNumber);
            if (result == true)
            {
                return result;
            }

            ProcessorInterpretor.GetManuature(out cpuManuature, out cpuProductID);
            result = CheckSupportHardwareByCpuManuature(cpuManuature, groupNumber);
            return result;
        }
        #endregion

        #region Class properties declaration region
        public FunctionTypes FunctionSelection { get; private set; }
        public string FilePath { get; private set; }
        /// <summary>
        /// Checked on every read, so it reflects a file created or deleted after construction.
        /// </summary>
        public bool Exists { get { return File.Exists(FilePath); } }
        #endregion

        #region Method
        /// <summary>
        /// Returns true when the stored summary differs from the current one or cannot be read.
        /// Returns false when they match, when no file exists yet, or when a step throws. For Fan
        /// only the CPU vendor ID and SIV number are compared, so a different CPU model from the
        /// same vendor counts as unchanged. Performance and any other value compare all four fields
        /// through HardwareSummary.Equals.
        /// </summary>
        public bool IsChange()
        {
            bool result = false;
            HardwareSummary currentSummary = null;
            HardwareSummary storedSummary = null;
            bool isNeedStore = false;
            bool isException = false;

            // A return inside this try still runs the finally block first, so a missing or
            // unreadable file is written before the caller receives the result.
            try
            {
                RetrieveSummaryFromMotherboard(out currentSummary);
                if (Exists == false)
                {
                    // A first run reports no change and records the current hardware as the
                    // baseline.
                    isNeedStore = true;
                    return result;
                }

                ReadSummaryFile(FilePath, out storedSummary);
                if (storedSummary == null)
                {
                    isNeedStore = true;
                    return true;
                }

                switch (FunctionSelection)
                {
                    case FunctionTypes.Fan:
                        {
                            if (storedSummary.CPUVendorID != currentSummary.CPUVendorID)
                            {
                                result = true;
                                return result;
                            }
                            else if (storedSummary.SIVNumber != currentSummary.SIVNumber)
                            {
                                result = true;
                                return result;
                            }

                            result = false;
                            return result;
                        }
                    case FunctionTypes.Performance:
                    default:
                        result = !(storedSummary.Equals(currentSummary));
                        break;
                }
            }
            catch (Exception)
            {
                // Any failure, including one while reading the file, leaves result false and skips
                // the write below.
                isException = true;
            }
            finally
            {
                // Update file as need.
                if (isException == false)
                {
                    if (isNeedStore == true)
                    {
                        // A summary whose SIV number is 0 is never persisted, which matches the
                        // zero check in IsSupportHardware.
                        if (currentSummary != null && currentSummary.SIVNumber > 0)
                        {
                            WriteSummaryFile(FilePath, currentSummary);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Of the two methods, only this one records a summary that differs from the stored one,
        /// because IsChange writes only when no usable file exists. Failures are swallowed and
        /// leave the file untouched.
        /// </summary>
        public void UpdateFileContent()
        {
            HardwareSummary currentSummary = null;
            bool isException = false;

            try
            {
                RetrieveSummaryFromMotherboard(out currentSummary);
            }
            catch (Exception)
            {
                isException = true;
            }
            finally
            {
                if (isException == false)
                {
                    if (currentSummary != null && currentSummary.SIVNumber > 0)
                    {
                        WriteSummaryFile(FilePath, currentSummary);
                    }
                }
            }
        }
        #endregion
        #region Private method

        #region Configuration file maintanence
        /// <summary>
        /// EZVNumber is always 0 here because RetrieveEasyVoltageParameter sets nothing else.
        /// Exceptions from the hardware queries propagate to the caller.
        /// </summary>
        private void RetrieveSummaryFromMotherboard(out HardwareSummary currentHardwareSummary)
        {
            ulong cpuVendorID = 0;
            ulong cpuNumber = 0;
            ulong sivNumber = 0;
            ulong easyVoltageNumber = 0;

            RetrieveCPUParameter(out cpuVendorID, out cpuNumber);
            RetrieveSIVParameter(out sivNumber);
            RetrieveEasyVoltageParameter(out easyVoltageNumber);

            currentHardwareSummary = new HardwareSummary()
            {
                CPUVendorID = cpuVendorID,
                CPUNumber = cpuNumber,
                SIVNumber = sivNumber,
                EZVNumber = easyVoltageNumber,
            };
        }

        /// <summary>
        /// Does nothing for a blank path or a null summary. Otherwise it deletes any existing file
        /// before writing, so nothing of the old file remains.
        /// </summary>
        private void WriteSummaryFile(string targetFilePath, HardwareSummary newHardwareSummary)
        {
            if (string.IsNullOrEmpty(targetFilePath) || string.IsNullOrWhiteSpace(targetFilePath))
            {
                return;
            }

            if (newHardwareSummary == null)
            {
                return;
            }

            if (File.Exists(targetFilePath))
            {
                File.Delete(targetFilePath);
            }

            GenericConfigurationFile<HardwareSummary> configurationAccess = new GenericConfigurationFileEx<HardwareSummary>(targetFilePath);
            configurationAccess.Write(newHardwareSummary, true);
        }

        /// <summary>
        /// The output stays null for a blank path or a missing file. Otherwise it holds whatever
        /// the configuration reader fills in, and the reader's exceptions propagate.
        /// </summary>
        private void ReadSummaryFile(string targetFilePath, out HardwareSummary targetHardwareSummary)
        {
            targetHardwareSummary = null;

            if (string.IsNullOrEmpty(targetFilePath) || string.IsNullOrWhiteSpace(targetFilePath))
            {
                return;
            }

            if (!File.Exists(targetFilePath))
            {
                return;
            }

            GenericConfigurationAccessBase<HardwareSummary> configurationAccess = new GenericConfigurationFileEx<HardwareSummary>(targetFilePath);
            configurationAccess.Read(ref targetHardwareSummary);
        }
        #endregion

        #region About SmartFan usage condition
        private static bool CheckSupportHardwareByUniversalGroupNumber(ulong targetMotherboardGroupNumber)
        {
            // The comparison is strict, so exactly 0x90000000 falls through to the vendor check.
            return (targetMotherboardGroupNumber > 0x90000000);
        }

        private static bool CheckSupportHardwareByCpuManuature(ProcessorVendors cpuVendor, ulong targetMotherboardGroupNumber)
        {
            bool result = false;

            switch (cpuVendor)
            {
                case ProcessorVendors.Intel:
                    result = targetMotherboardGroupNumber > 0x80000000;
                    break;
                case ProcessorVendors.AMD:
                    result = targetMotherboardGroupNumber > 0x40000000;
                    break;
            }
            return result;
        }

        #endregion
        #endregion
    }
}
