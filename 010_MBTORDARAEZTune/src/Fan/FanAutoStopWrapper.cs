/*
 * Keeps one shared copy of the auto fan stop settings read from AutoFanStopManagementModule and
 * writes user edits back to it. The constructor reads the current settings into m_configures, and
 * Refresh empties that list and reads again. Write passes a new list to BulkEnableAutoFanStop,
 * which matches entries by Title, edits m_configures in place and writes the whole list to the
 * module. When a fan that was enabled is being turned off, an extra write with altered minimum
 * values comes first, followed by a fixed wait. Write turns any exception from that path into a
 * false result.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;


namespace MB.TORDARA.EZTune.Fan
{
    class FanAutoStopWrapper
    {
        /// <summary>
        /// Created by the first Instance access and then shared by every caller.
        /// </summary>
        private static FanAutoStopWrapper m_instance;

        /// <summary>
        /// Together with the next constant this sets the pause after the disabling write: 8 sleeps
        /// of 500 ms, about 4000 ms in total.
        /// </summary>
        const int VAL_DISABLE_WAIT_COUNT = 8;
        const int VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS = 500;
        
        private AutoFanStopManagementModule m_autoFanStopManager;
        /// <summary>
        /// Configures returns this same list object, so callers see the in-place changes made by
        /// Write and Refresh.
        /// </summary>
        private List<AutoFanStopConfig> m_configures;
        
        /// <summary>
        /// Reads the settings at construction. Configures is already filled when the module reports
        /// support, and empty otherwise.
        /// </summary>
        public FanAutoStopWrapper()
        {
            m_autoFanStopManager = new AutoFanStopManagementModule();
            m_configures = new List<AutoFanStopConfig>();

            RetrieveConfigureFromService(ref m_configures);
        }
        
        public static FanAutoStopWrapper Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new FanAutoStopWrapper();

                return m_instance;
            }
        }

        /// <summary>
        /// False when the module field is null; otherwise the module's own answer.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                if (m_autoFanStopManager == null)
                    return false;

                return m_autoFanStopManager.IsSupported;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller's edits change the list that Write later
        /// compares against.
        /// </summary>
        public List<AutoFanStopConfig> Configures
        {
            get { return m_configures; }
        }

        /// <summary>
        /// Returns false without changing anything when the module is unsupported. Otherwise every
        /// exception from the apply path becomes false: the ArgumentException for empty or
        /// mismatched lists and the InvalidOperationException for a failed final write. By then
        /// m_configures may already hold some of the new values.
        /// </summary>
        public bool Write(List<AutoFanStopConfig> newConfigs)
        {
            bool b = false;

            if (IsSupported == false)
            {
                return b;
            }

            try
            {
                BulkEnableAutoFanStop(newConfigs, ref m_configures);

                b = true;
            }
            catch (Exception)
            {
                b = false;
            }

            return b;
        }

        /// <summary>
        /// Keeps the same list instance and only empties it, so references taken earlier from
        /// Configures stay valid after the reread.
        /// </summary>
        public void Refresh()
        {
            if (m_configures == null)
                m_configures = new List<AutoFanStopConfig>();
            if(m_configures.Count > 0)
                m_configures.Clear();
            RetrieveConfigureFromService(ref m_configures);
        }

        /// <summary>
        /// Leaves the list untouched when the module field is null or the module reports no
        /// support; otherwise Read fills m_configures.
        /// </summary>
        private void RetrieveConfigureFromService(ref List<AutoFanStopConfig> pCurrentConfigs)
        {
            if (m_autoFanStopManager == null)
            {
                return;
            }


            // A module whose engine is unsupported is replaced by a newly created one, and support
            // is checked on that new module.
            if (m_autoFanStopManager.IsEngineSupported == false)
            {
                m_autoFanStopManager = new AutoFanStopManagementModule();
            }


            if (m_autoFanStopManager.IsSupported == false)
            {
                return;
            }
            m_autoFanStopManager.Read(ref m_configures);
        }
        
        /// <summary>
        /// Applies newAutoFanStopConfigs onto originalAutoFanStopConfigs, matching entries by
        /// Title, and writes to the module only when some field differs. Both lists must be
        /// non-empty and of equal length, which FindDisableFanControl checks; otherwise
        /// ArgumentException is thrown.
        /// </summary>
        private void BulkEnableAutoFanStop(List<AutoFanStopConfig> newAutoFanStopConfigs, ref List<AutoFanStopConfig> originalAutoFanStopConfigs)
        {
            int originalIndex = 0;
            List<int> userDisableFanControl = null;
            bool isDirtySet = false;
            int i = 0;
            Stopwatch sWatch = null;

            if (newAutoFanStopConfigs == null || newAutoFanStopConfigs.Count == 0)
            {
                throw new ArgumentException();
            }

            if (originalAutoFanStopConfigs == null || originalAutoFanStopConfigs.Count == 0)
            {
                throw new ArgumentException();
            }

            userDisableFanControl = new List<int>();
            if (FindDisableFanControl(newAutoFanStopConfigs, originalAutoFanStopConfigs, ref userDisableFanControl) == false)
            {
                throw new ArgumentException();
            }

            // Fans switching from enabled to disabled get a separate write first: their original
            // entries take a MinimumValue of 2, the whole list is written, and the thread blocks
            // for 8 × 500 ms = 4000 ms. Example: user list [A on, B off] against original [A on, B
            // on] gives userDisableFanControl = [1], so only B's entry is altered here.
            if (userDisableFanControl.Count > 0)
            {
                sWatch = Stopwatch.StartNew();
                for (i = 0; i < userDisableFanControl.Count; i++)
                {
                    // userDisableFanControl holds positions in the new list, so each one is mapped
                    // back to the original list through its Title.
                    originalIndex = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, newAutoFanStopConfigs[userDisableFanControl[i]].Title);
                    originalAutoFanStopConfigs[originalIndex].TemperatureInputConfig.MinimumValue = 2;
                }
                
                m_autoFanStopManager.Write(originalAutoFanStopConfigs);

                for (i = 0; i < VAL_DISABLE_WAIT_COUNT; i++)
                {
                    Thread.Sleep(VAL_DISABLE_WAIT_AMOUT_OF_TIME_MS);
                }
                sWatch.Stop();
            }
            
            // The loop bound uses the original count, which equals the new count once
            // FindDisableFanControl has passed. Each new entry is located in the original list by
            // Title, because the two lists need not share order. For fans handled above,
            // MinimumValue is set back to the new list's value here, so the 2 applies only to the
            // first write.
            for (i = 0; i < originalAutoFanStopConfigs.Count; i++)
            {
                originalIndex = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, newAutoFanStopConfigs[i].Title);

                if (originalAutoFanStopConfigs[originalIndex].IsEnabled != newAutoFanStopConfigs[i].IsEnabled)
                {
                    originalAutoFanStopConfigs[originalIndex].IsEnabled = newAutoFanStopConfigs[i].IsEnabled;
                    isDirtySet = true;
                }

                if (originalAutoFanStopConfigs[originalIndex].TemperatureInputConfig.Index != newAutoFanStopConfigs[i].TemperatureInputConfig.Index)
                {
                    originalAutoFanStopConfigs[originalIndex].TemperatureInputConfig.Index = newAutoFanStopConfigs[i].TemperatureInputConfig.Index;
                    isDirtySet = true;
                }

                if (originalAutoFanStopConfigs[originalIndex].TemperatureInputConfig.MinimumValue != newAutoFanStopConfigs[i].TemperatureInputConfig.MinimumValue)
                {
                    originalAutoFanStopConfigs[originalIndex].TemperatureInputConfig.MinimumValue = newAutoFanStopConfigs[i].TemperatureInputConfig.MinimumValue;
                    isDirtySet = true;
                }

                if (originalAutoFanStopConfigs[originalIndex].TemperatureInputConfig.DebounceValue != newAutoFanStopConfigs[i].TemperatureInputConfig.DebounceValue)
                {
                    originalAutoFanStopConfigs[originalIndex].TemperatureInputConfig.DebounceValue = newAutoFanStopConfigs[i].TemperatureInputConfig.DebounceValue;
                    isDirtySet = true;
                }
            }

            // Skips the final write when every compared field already matched.
            if (isDirtySet == false)
            {
                return;
            }

            // A false result from the module becomes InvalidOperationException, which Write
            // reports as false.
            if (m_autoFanStopManager.Write(originalAutoFanStopConfigs) == false)
                throw new InvalidOperationException();

        }

        /// <summary>
        /// Fills pUserDisableIndexTable with each position i in the user list whose IsEnabled is
        /// false while the same-titled original entry is true. Returns false when the table is null
        /// or the list lengths differ; in the second case the table is left empty. Titles missing
        /// from the original list are skipped, not reported.
        /// </summary>
        private bool FindDisableFanControl(List<AutoFanStopConfig> userAutoFanStopConfigs,
            List<AutoFanStopConfig> originalAutoFanStopConfigs,
            ref List<int> pUserDisableIndexTable)
        {
            bool b = false;
            int length = 0;
            int originalIndex = 0;
            int i = 0;

            if (pUserDisableIndexTable == null)
            {
                return b;
            }

            if (pUserDisableIndexTable.Count > 0)
            {
                pUserDisableIndexTable.Clear();
            }

            if (userAutoFanStopConfigs.Count != originalAutoFanStopConfigs.Count)
            {
                return b;
            }

            length = userAutoFanStopConfigs.Count;

            b = true;

            for (i = 0; i < length; i++)
            {

                if (userAutoFanStopConfigs[i].IsEnabled == false)
                {
                    originalIndex = AutoFanStopConfigFinder.IndexOf(originalAutoFanStopConfigs, userAutoFanStopConfigs[i].Title);

                    if (originalIndex >= 0)
                    {
                        if (userAutoFanStopConfigs[i].IsEnabled != originalAutoFanStopConfigs[originalIndex].IsEnabled)
                            pUserDisableIndexTable.Add(i);
                    }
                }
            }

            return b;
        }
    }
}
