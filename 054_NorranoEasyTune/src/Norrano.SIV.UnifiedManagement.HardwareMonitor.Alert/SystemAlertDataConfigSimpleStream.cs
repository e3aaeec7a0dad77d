/*
 * Keeps the system alert settings as one XML-serialized SystemAlertProfile in a file under a given
 * folder. The parameterless Read returns the whole profile or null, and the list-filling Read
 * copies its six item lists into lists the caller already holds. Write first reads the old file so
 * its group number survives, then replaces the whole file. CreateNew builds default items from the
 * current sensor readings, writes them and reads them straight back into the caller's lists.
 * ControlSystemAlertFileManagement uses the same Read to decide whether any alert item is
 * displayed.
 */
namespace Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.SIV.Profile;
    using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;

    /// <summary>
    /// The content of the alert file: the board's group number, how often the sensors are read
    /// (seconds) and the alert items of each kind.
    /// </summary>
    public class SystemAlertProfile
    {
        public ulong GroupNumber { get; set; }

        public int CycleDetection { get; set; }

        /// <summary>
        /// The lists start empty so a profile built in code, such as the fallback in Read or the
        /// one in CreateNew, can be added to and copied from without null checks.
        /// </summary>
        public List<SystemAlertDataConfig> Frequency { get; set; } = new List<SystemAlertDataConfig>();

        public List<SystemAlertDataConfig> Voltage { get; set; } = new List<SystemAlertDataConfig>();

        public List<SystemAlertDataConfig> Fan { get; set; } = new List<SystemAlertDataConfig>();

        public List<SystemAlertDataConfig> Temperature { get; set; } = new List<SystemAlertDataConfig>();

        public List<SystemAlertDataConfig> Power { get; set; } = new List<SystemAlertDataConfig>();

        public List<SystemAlertDataConfig> Sound { get; set; } = new List<SystemAlertDataConfig>();

        public IEnumerable<SystemAlertDataConfig> AllItems()
        {
            // Yields the items lazily in this fixed order of kinds, so callers see every Frequency
            // item before any Voltage item, and so on.
            foreach (List<SystemAlertDataConfig> items in new[] { Frequency, Voltage, Fan, Temperature, Power, Sound })
            {
                foreach (SystemAlertDataConfig item in items)
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// The alert file, SystemAlertConfig.xml in the folder it is given (the overclock page writes
    /// it; the alert agent GCCMbSensord reads and watches it). It is XML of <see cref="SystemAlertProfile"/>.
    /// </summary>
    public class SystemAlertDataConfigSimpleStream : IDisposable
    {
        public const string TXT_FILE_NAME = "SystemAlertConfig.xml";

        /// <summary>
        /// Voltages are stored as integers scaled by this factor, so 1.2 V becomes 1200, and the
        /// same factor is passed on as the item's precision.
        /// </summary>
        private const int VAL_VOLTAGE_PRECISION = 1000;
        private const int VAL_TEMPERATURE_LIMIT = 90;
        private const int VAL_TEMPERATURE_MAXIMUM = 125;
        private const int VAL_FAN_LIMIT = 300;
        private const int VAL_FAN_MAXIMUM = 5000;

        public SystemAlertDataConfigSimpleStream(ProfileSaveTypes saveType, string basePath)
        {
            // Only the path is worked out here; nothing on disk is touched until a read or write.
            ProfileFilePath = Path.Combine(basePath, TXT_FILE_NAME);
        }

        public string ProfileFilePath { get; set; }

        public bool IsExist()
        {
            return File.Exists(ProfileFilePath);
        }

        public void Delete()
        {
            // File.Delete raises no error when the file is already gone.
            File.Delete(ProfileFilePath);
        }

        /// <summary>
        /// The file's content; null when there is none or it cannot be read.
        /// </summary>
        public SystemAlertProfile Read()
        {
            try
            {
                // FileShare.ReadWrite lets the file be opened while another process holds it open
                // for writing.
                using (FileStream stream = new FileStream(ProfileFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return (SystemAlertProfile)new XmlSerializer(typeof(SystemAlertProfile)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                // A missing file, a locked file and malformed XML all end up here, so callers
                // cannot tell them apart.
                return null;
            }
        }

        /// <summary>
        /// Puts the file's items into the lists (emptied first) and its cycle into
        /// <paramref name="cycleDetection"/>; false, with the lists empty, when it cannot be read.
        /// </summary>
        public bool Read(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            SystemAlertProfile profile = Read();
            // Whether the read succeeded is captured before the fallback profile below replaces
            // the null.
            bool bRead = profile != null;

            // The fallback carries the caller's own cycle, so a failed read leaves cycleDetection
            // unchanged while the lists are still emptied.
            profile = profile ?? new SystemAlertProfile() { CycleDetection = cycleDetection };

            cycleDetection = profile.CycleDetection;
            // A null destination list is skipped rather than created, because Fill only refills
            // lists that already exist.
            Fill(profile.Frequency, pFrequencyAlertConfigs);
            Fill(profile.Voltage, pVoltageAlertConfigs);
            Fill(profile.Fan, pFanAlertConfigs);
            Fill(profile.Temperature, pTemperatureAlertConfigs);
            Fill(profile.Power, pPowerAlertConfigs);
            Fill(profile.Sound, pSoundAlertConfigs);
            return bRead;
        }

        /// <summary>
        /// Writes the items, keeping the group number the file holds.
        /// </summary>
        public void Write(int cycleDetection,
            List<SystemAlertDataConfig> newFrequencyAlertConfigs, List<SystemAlertDataConfig> newVoltageAlertConfigs, List<SystemAlertDataConfig> newFanAlertConfigs, List<SystemAlertDataConfig> newTemperatureAlertConfigs,
            List<SystemAlertDataConfig> newPowerAlertConfigs, List<SystemAlertDataConfig> newSoundAlertConfigs)
        {
            // The old file is read only for its group number; with no readable file the group
            // number written is 0.
            SystemAlertProfile previous = Read();

            // The caller's lists are placed in the profile as they are and serialized at once,
            // replacing everything the file held.
            Write(new SystemAlertProfile()
            {
                GroupNumber = previous == null ? 0 : previous.GroupNumber,
                CycleDetection = cycleDetection,
                Frequency = newFrequencyAlertConfigs,
                Voltage = newVoltageAlertConfigs,
                Fan = newFanAlertConfigs,
                Temperature = newTemperatureAlertConfigs,
                Power = newPowerAlertConfigs,
                Sound = newSoundAlertConfigs
            });
        }

        /// <summary>
        /// Makes the file from the board's sensors: an item a voltage (limits 10 % around its
        /// reading), a temperature (above 90 °C) and a fan (below 300 rpm), none of them watched
        /// yet; the lists get the new items.
        /// </summary>
        public void CreateNew(ulong groupNumber, HardwareMonitoredDataCollection sensors, ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            SystemAlertProfile profile = new SystemAlertProfile() { GroupNumber = groupNumber, CycleDetection = cycleDetection };

            foreach (HardwareMonitoredData sensor in sensors)
            {
                switch (sensor.Type)
                {
                    case SensorTypes.Voltage:
                        // Example: a reading of 1.205 V gives 1205, so the lower limit is
                        // 1205*9/10 = 1084, the upper is 13255/10 = 1325 (integer division
                        // truncates) and the maximum is 2410.
                        int reading = (int)Math.Round(sensor.Value * VAL_VOLTAGE_PRECISION);
                        profile.Voltage.Add(NewItem(sensor, TuningSelectingRangeTypes.Lower | TuningSelectingRangeTypes.Upper, reading * 9 / 10, reading * 11 / 10, reading * 2, VAL_VOLTAGE_PRECISION));
                        break;

                    case SensorTypes.Temperature:
                        // Only the Upper flag is set, so the lower value of 0 is never checked;
                        // the alert threshold is 90 on a scale of 0 to 125.
                        profile.Temperature.Add(NewItem(sensor, TuningSelectingRangeTypes.Upper, 0, VAL_TEMPERATURE_LIMIT, VAL_TEMPERATURE_MAXIMUM, 1));
                        break;

                    case SensorTypes.Fan:
                        // Only the Lower flag is set, so the upper value of 0 is never checked;
                        // the alert threshold is 300 on a scale of 0 to 5000.
                        profile.Fan.Add(NewItem(sensor, TuningSelectingRangeTypes.Lower, VAL_FAN_LIMIT, 0, VAL_FAN_MAXIMUM, 1));
                        break;
                }
            }

            // Frequency, power and sound sensors fall through the switch, so their lists are
            // written empty.
            Write(profile);
            // Reading back makes the caller's lists and cycle match what the file now holds; if
            // that read fails, the lists are left empty.
            Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs, ref pSoundAlertConfigs);
        }

        public void Dispose()
        {
        }

        private static SystemAlertDataConfig NewItem(HardwareMonitoredData sensor, TuningSelectingRangeTypes limits, int lower, int upper, int maximum, int precision)
        {
            return new SystemAlertDataConfig()
            {
                DeviceUUID = sensor.DeviceUUID,
                Type = sensor.Type,
                Title = sensor.Title,
                SelectingRangeType = limits,
                SelectionRange = new TuningSelectionRange() { LowerValue = lower, UpperValue = upper, MinimumValue = 0, MaximumValue = maximum, Precision = precision }
            };
        }

        private static void Fill(List<SystemAlertDataConfig> source, List<SystemAlertDataConfig> destination)
        {
            if (destination != null)
            {
                // Clearing before AddRange replaces the caller's contents instead of appending to
                // them; the items themselves are shared, not copied.
                destination.Clear();
                destination.AddRange(source);
            }
        }

        private void Write(SystemAlertProfile profile)
        {
            // Creating the folder first lets the first write succeed in a folder that does not
            // exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(ProfileFilePath));
            // FileMode.Create truncates an existing file, and FileShare.Read still lets the Read
            // above open it during the write.
            using (FileStream stream = new FileStream(ProfileFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                new XmlSerializer(typeof(SystemAlertProfile)).Serialize(stream, profile);
            }
        }
    }

    public static class ControlSystemAlertFileManagement
    {
        /// <summary>
        /// True when the alert file in <paramref name="folderPath"/> watches any item.
        /// </summary>
        public static bool IsEnable(string folderPath)
        {
            // The save type argument does not change the path, which comes only from the folder.
            SystemAlertProfile profile = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.Local, folderPath).Read();

            if (profile == null)
            {
                // A missing or unreadable file counts as not enabled.
                return false;
            }
            foreach (SystemAlertDataConfig item in profile.AllItems())
            {
                // The scan stops at the first displayed item, whatever its kind.
                if (item.DisplayItem)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
