/*
 * Mirrors the fan configs held in Configurations and Positions into the panel's child controls:
 * the auto fan stop switch, the fan position panel, the temperature input panel and the fan curve
 * plot. It compares the user's edits in those controls with the stored values and raises Changed
 * with the combined FanConfigChangedTypes flags. Each child-control event runs the same steps for
 * the fan picked in FanSelectionComboBox: compute one change flag per section, OR them together,
 * enable Add and Export only when nothing differs, then call OnChanged. The stored lists are
 * written only by the Configurations region. The find-location mode is kept in
 * FindLocationButtonMode and locks the other controls while it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.IC.Profile;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace MB.TORDARA.EZTune.Fan
{
    #region Signal 
    public partial class FanAdvancedPanel
    {
        #region Animation
        /// <summary>
        /// Reports whether find-location mode is on. A null button counts as not running. The state
        /// comes from FindLocationButtonMode through ReadTag4FindLocationButton, not from the text
        /// the button shows.
        /// </summary>
        private bool CheckRunning4FindLocationButton
            (System.Windows.Controls.Button targetButton)
        {
            bool bRunning               = false;
            FanUserOperationModes tag   = FanUserOperationModes.Normal;

            if (null == targetButton)
                return bRunning;

            ReadTag4FindLocationButton(targetButton, out tag);

            bRunning = (FanUserOperationModes.FindLocationInCase == tag);

            return bRunning;
        }

        /// <summary>
        /// Toggles find-location mode for the picked fan: Normal becomes FindLocationInCase, and
        /// any other mode becomes Normal. The order of the steps matters. The new mode is stored
        /// and the button text set first, then the other controls are locked or unlocked, and only
        /// then is FindLocationButtonClick raised, so handlers find the panel already in its new
        /// state.
        /// </summary>
        private void RunFindLocationButton
            (System.Windows.Controls.Button targetButton)
        {
            FanUserOperationModes nextMode  = FanUserOperationModes.Normal;
            int fanControlIndex             = 0;

            RetrieveIndexFromFanSelectionComboBox
                (out fanControlIndex);

            if (0 > fanControlIndex)
                return;

            if (false == CheckRunning4FindLocationButton(targetButton))
            {
                nextMode = FanUserOperationModes.FindLocationInCase;
            }
            else
            {
                nextMode = FanUserOperationModes.Normal;
            }

            // Writing the tag before EnableControl4FindLocationButton keeps FindLocationButtonMode
            // and the button text in step with the locked controls when the event is raised.
            WriteTag4FindLocationButton(targetButton, nextMode);

            EnableControl4FindLocationButton(nextMode);

            // The event carries the fan index and the new mode, so a listener can start or stop
            // locating that fan.
            OnFindLocationButtonClick(fanControlIndex, nextMode);
        }

        /// <summary>
        /// In FindLocationInCase, the profile picker, fan picker, auto fan stop switch, temperature
        /// radio button and plot are disabled, so the fan and profile cannot change mid-run. Normal
        /// enables them again. Any other mode value also disables them, because bEnable starts
        /// false and only Normal sets it true.
        /// </summary>
        private void EnableControl4FindLocationButton
            (FanUserOperationModes newFanUserOperationMode)
        {
            bool bEnable = false;

            switch (newFanUserOperationMode)
            {
                case FanUserOperationModes.Normal:
                    bEnable = true;
                    break;
                case FanUserOperationModes.FindLocationInCase:
                    bEnable = false;
                    break;
            }

            this.UcProfileComboBox.IsEnabled    = bEnable;
            this.FanSelectionComboBox.IsEnabled = bEnable;

            // The auto fan stop switch goes through its helper, which writes IsEnabled only when
            // the value differs.
            EnableAutoFanStopStatus(bEnable);

            this.TemperatureLocationRadioButton.IsEnabled   = bEnable;

            this.UcFanGroupPlotModel.IsEnabled              = bEnable;
        }

        /// <summary>
        /// Sets the button text to "STOP" while locating and "SETUP" otherwise, and records the
        /// mode in FindLocationButtonMode, which ReadTag4FindLocationButton reads back. A null
        /// button leaves both the text and the stored mode untouched.
        /// </summary>
        private void WriteTag4FindLocationButton
            (System.Windows.Controls.Button targetButton, FanUserOperationModes newFanUserOperationMode)
        {
            string tagValue = string.Empty;

            if (null == targetButton)
                return;

            if (FanUserOperationModes.FindLocationInCase == newFanUserOperationMode)
            {
                tagValue = "STOP";
            }
            else
            {
                tagValue = "SETUP";
            }

            targetButton.Content  = tagValue;

            // The stored mode, not the text, is the state the rest of the panel reads.
            this.FindLocationButtonMode = newFanUserOperationMode;
        }

        /// <summary>
        /// Returns Normal for a null button. Otherwise it returns the stored mode, whatever text
        /// the button shows.
        /// </summary>
        private void ReadTag4FindLocationButton
            (System.Windows.Controls.Button targetButton, out FanUserOperationModes pCurrentFanUserOperationMode)
        {
            pCurrentFanUserOperationMode = FanUserOperationModes.Normal;

            if (null == targetButton)
                return;

            pCurrentFanUserOperationMode = this.FindLocationButtonMode;
        }
        #endregion Animation

        #region Information
        /// <summary>
        /// Gives ProfileImportChanged while the profile stage is Import or ImportInternal, so an
        /// imported but unapplied config keeps counting as a change. Every other stage, including
        /// None, gives Original.
        /// </summary>
        private FanConfigChangedTypes CheckOutImportConfigChanged()
        {
            FanConfigChangedTypes changedFlag = FanConfigChangedTypes.Original;
            ProfileStages currentProfileStageType = this.ProfileGroupSelectionStatus;

            switch (currentProfileStageType)
            {
                case ProfileStages.Import:
                case ProfileStages.ImportInternal:
                    {
                        changedFlag = FanConfigChangedTypes.ProfileImportChanged;
                    }
                    break;
                default:
                    {
                        changedFlag = FanConfigChangedTypes.Original;
                    }
                    break;
            }

            return changedFlag;
        }
        #endregion Information

        /// <summary>
        /// Enables or disables the auto fan stop switch, the fan map grid and the chart grid
        /// together. FanSelectionComboBox_SelectionChanged disables them when the picked fan has no
        /// usable config.
        /// </summary>
        private void EnableFunctionGrids(bool bEnable)
        {
            EnableAutoFanStopStatus(bEnable);
            EnableFanMapLayputGrid(bEnable);
            EnableFanChartLayoutGrid(bEnable);
        }

        /// <summary>
        /// Runs when a new Configurations list is set. It refreshes the position, auto fan stop,
        /// temperature input and plot for the picked fan. It returns false for a null or empty
        /// list, an empty fan picker, or a failed plot refresh. The list is indexed at the picked
        /// fan without a bounds check, so it must hold an entry there.
        /// </summary>
        private bool HandleOnConfigurationsPropertyChanged(List<SmartFanDataPointConfig> newTuningConfigDatas)
        {
            bool bHandled                   = false;

            int fanControlIndex             = 0;
            FanPositions currentFanPosition = FanPositions.Unknown;
            bool bAutoFanStop               = false;

            if (null == newTuningConfigDatas || 0 == newTuningConfigDatas.Count)
                return bHandled;

            if (true == CheckEmptyFanSelectionComboBox())
                return bHandled;

            RetrieveIndexFromFanSelectionComboBox
                (out fanControlIndex);

            if (0 <= fanControlIndex)
            {
                // A fan past the end of Positions is shown as FanPositions.Unknown, the initial
                // value.
                if (fanControlIndex < this.Positions.Count)
                {
                    currentFanPosition = this.Positions[fanControlIndex];
                }

                Refresh4FanPositionPanel
                    (fanControlIndex, currentFanPosition);

                // The switch state is derived from the stored mode set's first point, the same
                // rule the change checks use.
                RefreshAutoFanStopStatus
                    (newTuningConfigDatas[fanControlIndex]);

                RefreshFanPositionTemperatureInPanell4HardwareMonitor
                    (fanControlIndex, newTuningConfigDatas[fanControlIndex].TemperatureInputSelection);

                // bAutoFanStop is still false here and is passed as the import flag, so the plot's
                // original mode and auto fan stop state are reset to this config, and later edits
                // are measured against it.
                bHandled = RefreshFanGroupPlotModel
                             (fanControlIndex, bAutoFanStop, newTuningConfigDatas[fanControlIndex]);
            }

            return bHandled;
        }

        /// <summary>
        /// Chooses which curve styles the plot offers. Gen2 gets Slope only, and Gen3 gets Slope
        /// and StairStep. Any other generation returns false and leaves the plot's Options as they
        /// are.
        /// </summary>
        private bool HandleOnFanControlVersionPropertyChanged
            (FanControlGenerations newFanControlGeneration)
        {
            bool bHandled                               = false;

            FanChartOptions newFanChartOption           = FanChartOptions.None;

            switch (newFanControlGeneration)
            {
                case FanControlGenerations.Gen2:
                    {
                        newFanChartOption   = FanChartOptions.Slope;
                    }
                    break;
                case FanControlGenerations.Gen3:
                    {
                        newFanChartOption   = (FanChartOptions.Slope | FanChartOptions.StairStep);
                    }
                    break;
                default:
                    {
                        return bHandled;
                    }
            }

            if (FanChartOptions.None != newFanChartOption)
            {
                if (this.UcFanGroupPlotModel.Options != newFanChartOption)
                {
                    this.UcFanGroupPlotModel.Options                    = newFanChartOption;
                }
                // Returns true for a known generation even when Options already matched.
                bHandled = true;
            }
            return bHandled;
        }

        /// <summary>
        /// Runs after a config list has been swapped in. It works out which sections now differ
        /// from the new list and whether the profile picker has moved off the last applied index,
        /// then updates Add and Export and raises Changed with no command.
        /// </summary>
        private void HandleOnImported(int fanControlIndex)
        {
            int fanCartIndex            = 0;

            FanConfigChangedTypes AutoFanStopChanged = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChaned = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionTemperatureInChaned = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanGroupPlotChanged = FanConfigChangedTypes.Original;

            FanConfigChangedTypes changedFlags = FanConfigChangedTypes.Original;

            fanCartIndex = fanControlIndex;

            // Each section is compared against the config at the same index, so the index must
            // refer to the fan whose controls were just refreshed.
            AutoFanStopChanged = CheckOutChanged4AutoFanStopStatus(fanCartIndex);
            FanPositionChaned   = CheckOutChanged4FanPositionPanel(fanCartIndex);
            FanPositionTemperatureInChaned   = CheckOutChanged4FanPositionTemperatureInPanel(fanCartIndex);
            FanGroupPlotChanged = CheckOutChanged4FanGroupPlotModel(fanCartIndex);

            changedFlags = (AutoFanStopChanged | FanPositionChaned | 
                            FanPositionTemperatureInChaned | FanGroupPlotChanged);

            // A profile pick that differs from ProfileGroupOriginalSelectedIndex counts as an
            // import change even when every fan setting matches, which keeps Export disabled until
            // Apply records the new pick.
            if (this.ProfileGroupOriginalSelectedIndex != this.UcProfileComboBox.SelectedIndex)
            {
                changedFlags |= FanConfigChangedTypes.ProfileImportChanged;
            }

            EnableExportButton(changedFlags);

            OnChanged(changedFlags, CommandButtonTypes.None);
        }
    }
    #endregion Signal

#region Event 
    public partial class FanAdvancedPanel 
    {
        /// <summary>
        /// Runs only on the first Loaded event, guarded by HasLoaded. The panel is disabled and a
        /// 500 ms DispatcherTimer polls until the panel is visible. The timer is not stopped here,
        /// so it keeps ticking while the panel stays hidden.
        /// </summary>
        private void FanAdvancedPanel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (false == this.HasLoaded)
            {
                this.HasLoaded      = true;

                if (true == this.IsEnabled)
                {
                    this.IsEnabled = false;
                }

                System.Windows.Threading.DispatcherTimer timer  = null;

                timer                           = new System.Windows.Threading.DispatcherTimer();
                timer.Interval                  = TimeSpan.FromMilliseconds(500.0);
                timer.Tick                      += ResetTimer_Tick;
                timer.Start();
            }
        }

        /// <summary>
        /// Stops its own timer at the first tick where the panel is visible, then resets the Add
        /// button state and enables the panel. Ticks while the panel is hidden change nothing.
        /// </summary>
        private void ResetTimer_Tick(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer targetTimer  = null;

            targetTimer = sender as System.Windows.Threading.DispatcherTimer;

            if (null == targetTimer)
                return;

            if (true == this.IsVisible)
            {
                targetTimer.Stop();

                // The Add button is reset before the panel is enabled, so its state already
                // matches the profile list when the user can first reach it.
                ResetProfileComboBox();

                this.IsEnabled  = true;
            }
        }

        /// <summary>
        /// If the panel leaves the visual tree while find-location mode is on, the button runs once
        /// more. This returns the mode to Normal, re-enables the controls and raises
        /// FindLocationButtonClick with Normal.
        /// </summary>
        private void FanAdvancedPanel_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (true == this.FanLocationRadioButton.IsChecked
                && true == CheckRunning4FindLocationButton(this.FindLocationButton))
            {
                RunFindLocationButton(FindLocationButton);
            }
        }

        /// <summary>
        /// If the temperature radio button is checked during find-location mode, the mode is kept.
        /// The button text is rewritten and FindLocationButtonClick is raised again with
        /// FindLocationInCase for the picked fan. In Normal mode the handler does nothing.
        /// </summary>
        private void TemperatureLocationRadioButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            FanUserOperationModes currentUserOperationMode  = FanUserOperationModes.Normal;

            int fanControlIndex                             = 0;

            if (false == (sender is System.Windows.Controls.RadioButton))
                return;

            ReadTag4FindLocationButton(FindLocationButton, out currentUserOperationMode);

            if (FanUserOperationModes.FindLocationInCase == currentUserOperationMode)
            {
                RetrieveIndexFromFanSelectionComboBox(out fanControlIndex);

                if (0 <= fanControlIndex)
                {
                    WriteTag4FindLocationButton(FindLocationButton, currentUserOperationMode);
                    OnFindLocationButtonClick(fanControlIndex, currentUserOperationMode);
                }
            }
        }

        /// <summary>
        /// The sender must be a Button. The toggle itself is done by RunFindLocationButton.
        /// </summary>
        private void FindLocationButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Button targetButton  = null;

            targetButton = sender as System.Windows.Controls.Button;

            if (null == targetButton)
                return;

            RunFindLocationButton(targetButton);
        }

        private void FindLocationButton_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gives the fan picker's selected index, or 0 when nothing is picked (-1), so callers fall
        /// back to fan 0 rather than getting a negative index.
        /// </summary>
        private void RetrieveIndexFromFanSelectionComboBox
            (out int pCurrentFanControlIndex)
        {
            if (0 <= this.FanSelectionComboBox.SelectedIndex)
            {
                pCurrentFanControlIndex = this.FanSelectionComboBox.SelectedIndex;
            }
            else
            {
                pCurrentFanControlIndex = 0;
            }
        }

        /// <summary>
        /// Loads the newly picked fan into every section. No selection or an empty Configurations
        /// does nothing. An index past the config list, or a null entry, disables the function
        /// grids and stops. Otherwise the grids are enabled and the position, temperature input,
        /// auto fan stop and plot are refreshed in that order. Changed is then raised as Original,
        /// because a freshly loaded fan starts unedited.
        /// </summary>
        private void FanSelectionComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox targetCombobox                = null;
            int fanControlIndex                                             = 0;

            SmartFanDataPointConfig targetFanDataPointConfig                = null;
            FanPositions currentFanPositionType                             = FanPositions.Unknown;
            int currentTemperatureInputSelection                            = 0;

            bool bAutoFanStopStatus                                         = false;

            int numOf_FanControl                                            = 0;

            targetCombobox = (sender as System.Windows.Controls.ComboBox);

            if (null == targetCombobox)
                return;

            fanControlIndex     = targetCombobox.SelectedIndex;

            if (-1 == fanControlIndex)
                return;

            if (0 == this.Configurations.Count)
                return;

            numOf_FanControl = this.Configurations.Count;

            // A fan title with no matching config, for example a fifth title with four configs,
            // leaves the grids disabled.
            if (fanControlIndex >= numOf_FanControl)
            {
                EnableFunctionGrids(false);
                return;
            }
            targetFanDataPointConfig    = this.Configurations[fanControlIndex];

            if (null == targetFanDataPointConfig)
            {
                EnableFunctionGrids(false);
                return;
            }

            EnableFunctionGrids(true);

            // A fan past the end of Positions keeps FanPositions.Unknown.
            if (fanControlIndex < this.Positions.Count)
            {
                currentFanPositionType          = this.Positions[fanControlIndex];
            }
            Refresh4FanPositionPanel
                (fanControlIndex, currentFanPositionType);

            if (null != targetFanDataPointConfig)
            {
                currentTemperatureInputSelection    = targetFanDataPointConfig.TemperatureInputSelection;
            }
            
            RefreshFanPositionTemperatureInPanell4HardwareMonitor
                (fanControlIndex, currentTemperatureInputSelection);

            RefreshAutoFanStopStatus(targetFanDataPointConfig);

            // bAutoFanStopStatus is still false and is passed as the import flag, so the plot's
            // baseline becomes this fan's stored config.
            RefreshFanGroupPlotModel
                (fanControlIndex, bAutoFanStopStatus, targetFanDataPointConfig);

            OnChanged(FanConfigChangedTypes.Original, CommandButtonTypes.None);
        }

        /// <summary>
        /// Reads the stored temperature input for a fan. It falls back to 0 for a negative index,
        /// an empty list, an index past the end or a null entry.
        /// </summary>
        private void RetrieveTemperatureInputIndexFromConfigurations
            (int fanControlIndex, out int temperatureInputIndex)
        {
            int configCount = 0;

            temperatureInputIndex   = 0;

            if (0 > fanControlIndex)
                return;

            if (0 == this.Configurations.Count)
                return;

            configCount = this.Configurations.Count;

            if (fanControlIndex >= configCount
                || null == this.Configurations[fanControlIndex])
                return;

            temperatureInputIndex    = this.Configurations[fanControlIndex].TemperatureInputSelection;
        }

        /// <summary>
        /// Derives the stored auto fan stop state and compares it with the switch. Only
        /// Slope_Stepping and Stair_Stepping can be on: the set for the current mode is found, and
        /// the state is true when its first point has X above 0.0. For example, X = 20 gives true
        /// and X = 0 gives false. Other modes count as off, and a null config reports no change.
        /// </summary>
        private bool CheckChanged4AutoFanStopStatus
            (SmartFanDataPointConfig sourceConfig)
        {
            bool bChanged                           = false;

            bool autoFanStopStatus                  = false;

            int smartFanModeSettingIndex            = 0;
            SmartFanDataPointSet smartFanDataSet    = null;

            if (null == sourceConfig)
                return bChanged;

            FanConfigMode currentFanConfigMode      = sourceConfig.Mode;

            switch (currentFanConfigMode)
            {
                case FanConfigMode.Slope_Stepping:
                case FanConfigMode.Stair_Stepping:
                    {
                        smartFanModeSettingIndex
                            = sourceConfig.IndexOfModeSettings(sourceConfig.Mode);

                        if (0 <= smartFanModeSettingIndex)
                        {
                            smartFanDataSet
                                = sourceConfig.ModeSettings[smartFanModeSettingIndex];

                            // An empty point set keeps the state off.
                            if (0 < smartFanDataSet.DataPoints.Count)
                            {
                                autoFanStopStatus
                                    = (0.0 < smartFanDataSet.DataPoints[0].X);
                            }
                        }
                    }
                    break;
                default:
                    autoFanStopStatus = false;
                    break;
            }

            // IsChecked is a bool?, so a null switch state differs from both true and false and
            // reads as changed.
            if (this.AutoFanStopToggleSwitch.IsChecked != autoFanStopStatus)
            {
                bChanged = true;
            }

            return bChanged;
        }

        /// <summary>
        /// Uses the same derivation as the overload above, but compares with a given flag instead
        /// of the switch, so callers can test a state the switch may not show yet.
        /// </summary>
        private bool CheckChanged4AutoFanStopStatus(SmartFanDataPointConfig sourceConfig, bool bEnableAutoFanStop)
        {
            bool bChanged                           = false;

            bool autoFanStopStatus                  = false;

            int smartFanModeSettingIndex            = 0;
            SmartFanDataPointSet smartFanDataSet    = null;

            if (null == sourceConfig)
                return bChanged;

            FanConfigMode currentFanConfigMode = sourceConfig.Mode;

            switch (currentFanConfigMode)
            {
                case FanConfigMode.Slope_Stepping:
                case FanConfigMode.Stair_Stepping:
                    {
                        smartFanModeSettingIndex
                            = sourceConfig.IndexOfModeSettings(sourceConfig.Mode);

                        if (0 <= smartFanModeSettingIndex)
                        {
                            smartFanDataSet
                                = sourceConfig.ModeSettings[smartFanModeSettingIndex];

                            if (0 < smartFanDataSet.DataPoints.Count)
                            {
                                autoFanStopStatus
                                    = (0.0 < smartFanDataSet.DataPoints[0].X);
                            }
                        }
                    }
                    break;
                default:
                    autoFanStopStatus = false;
                    break;
            }

            if (autoFanStopStatus != bEnableAutoFanStop)
            {
                bChanged = true;
            }

            return bChanged;
        }

        /// <summary>
        /// Fixed disables the switch. Every other mode, including Undefined, enables it.
        /// </summary>
        private void EnableAutoFanStopStatus
            (FanConfigMode currentFanConfigMode)
        {
            bool bEnable = false;

            if (FanConfigMode.Fixed == currentFanConfigMode)
            {
                bEnable = false;
            }
            else
            {
                bEnable = true;
            }

            EnableAutoFanStopStatus(bEnable);
        }

        private void EnableAutoFanStopStatus(bool bEnable)
        {
            if (this.AutoFanStopToggleSwitch.IsEnabled != bEnable)
            {
                this.AutoFanStopToggleSwitch.IsEnabled = bEnable;
            }    
        }

        /// <summary>
        /// Sets the switch from the config's stored mode set, using
        /// CheckEnableAutoFanStop4ePropertyConfigurations. A null config sets it off.
        /// </summary>
        private void RefreshAutoFanStopStatus(SmartFanDataPointConfig sourceConfig)
        {
            this.AutoFanStopToggleSwitch.IsChecked = new bool?(CheckEnableAutoFanStop4ePropertyConfigurations(sourceConfig));
        }

        /// <summary>
        /// Sets the switch directly from a point set: it is on when the first point has X above
        /// 0.0.
        /// </summary>
        private void RefreshAutoFanStopStatus(SmartFanDataPointSet sourceConfig)
        {
            this.AutoFanStopToggleSwitch.IsChecked = new bool?(CheckEnableAutoFanStop4ePropertyConfigurations(sourceConfig));
        }

        /// <summary>
        /// Gives FanAutoStopSwitchChanged when the stored state for the fan differs from
        /// bEnableAutoFanStop. An index of -1, or one past Configurations, gives Original.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4AutoFanStopStatus
            (int fanControlIndex, bool bEnableAutoFanStop)
        {
            FanConfigChangedTypes changedFlag = FanConfigChangedTypes.Original;

            int fanCartIndex = 0;
            bool bAutoFanStop = false;

            if (-1 == fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Configurations.Count)
                return changedFlag;

            fanCartIndex = fanControlIndex;
            bAutoFanStop = bEnableAutoFanStop;

            if (true == CheckChanged4AutoFanStopStatus(this.Configurations[fanCartIndex], bAutoFanStop))
            {
                changedFlag = FanConfigChangedTypes.FanAutoStopSwitchChanged;
            }
            else
            {
                changedFlag = FanConfigChangedTypes.Original;
            }

            return changedFlag;
        }

        /// <summary>
        /// Works like the overload above, but reads the switch's current IsChecked, with null
        /// counted as off.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4AutoFanStopStatus
            (int fanControlIndex)
        {
            FanConfigChangedTypes changedFlag = FanConfigChangedTypes.Original;

            int fanCartIndex = 0;
            bool bAutoFanStop = false;

            if (-1 == fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Configurations.Count)
                return changedFlag;

            fanCartIndex = fanControlIndex;
            bAutoFanStop = (true == this.AutoFanStopToggleSwitch.IsChecked);

            if (true == CheckChanged4AutoFanStopStatus(this.Configurations[fanCartIndex], bAutoFanStop))
            {
                changedFlag = FanConfigChangedTypes.FanAutoStopSwitchChanged;
            }
            else
            {
                changedFlag = FanConfigChangedTypes.Original;
            }

            return changedFlag;
        }

        /// <summary>
        /// Handles a switch change. The plot receives the new auto fan stop state first, so the
        /// plot's IsChanged check below already sees it. All four section flags are then recomputed
        /// for the fan, combined, and pushed to the export buttons and to Changed.
        /// </summary>
        private void Report4AutoFanStopToggleSwitch(int fanControlIndex, bool ToggleSwitchIsCheck)
        {
            int fanCartIndex = 0;
            bool bAutoFanStop = false;

            FanConfigChangedTypes changedFlag;

            FanConfigChangedTypes AutoFanStopChanged = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChaned = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionTemperatureInChaned = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanGroupPlotChanged = FanConfigChangedTypes.Original;

            fanCartIndex        = fanControlIndex;
            bAutoFanStop        = ToggleSwitchIsCheck;

            // Without this step the plot would still hold the old state, and FanGroupPlotChanged
            // would miss a change made only with the switch.
            this.UcFanGroupPlotModel.AutoFanStopStatus    = bAutoFanStop;

            // The auto fan stop flag compares the stored config with the value passed in, not with
            // IsChecked, so it does not depend on when IsChecked is updated.
            AutoFanStopChanged  = CheckOutChanged4AutoFanStopStatus(fanCartIndex, bAutoFanStop);
            FanPositionChaned   = CheckOutChanged4FanPositionPanel(fanCartIndex);
            FanPositionTemperatureInChaned   = CheckOutChanged4FanPositionTemperatureInPanel(fanCartIndex);
            FanGroupPlotChanged = CheckOutChanged4FanGroupPlotModel(fanCartIndex);

            changedFlag         = (AutoFanStopChanged | FanPositionChaned | 
                                    FanPositionTemperatureInChaned | FanGroupPlotChanged);

            EnableExportButton(changedFlag);

            OnChanged(changedFlag, CommandButtonTypes.None);
        }

        /// <summary>
        /// Click, Checked and Unchecked each report the switch's current state for the picked fan.
        /// The shared work is done in Report4AutoFanStopToggleSwitch.
        /// </summary>
        private void AutoFanStopToggleSwitch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton targetButton   = null;
            int fanCartIndex                                                = 0;
            bool bToggleTargetButtonCheckedStatus                           = false;

            targetButton = sender as System.Windows.Controls.Primitives.ToggleButton;

            if (null == targetButton)
                return;

            fanCartIndex = this.ControlIndex;

            bToggleTargetButtonCheckedStatus = (true == targetButton.IsChecked);

            Report4AutoFanStopToggleSwitch(fanCartIndex, bToggleTargetButtonCheckedStatus);
        }

        private void AutoFanStopToggleSwitch_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton targetButton    = null;
            int fanCartIndex                                                = 0;
            bool bToggleTargetButtonCheckedStatus                           = false;

            targetButton = sender as System.Windows.Controls.Primitives.ToggleButton;

            if (null == targetButton)
                return;

            fanCartIndex        = this.ControlIndex;

            bToggleTargetButtonCheckedStatus  = (true == targetButton.IsChecked);

            Report4AutoFanStopToggleSwitch(fanCartIndex, bToggleTargetButtonCheckedStatus);
        }

        private void AutoFanStopToggleSwitch_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton targetButton    = null;
            int fanCartIndex                                                = 0;
            bool bToggleTargetButtonCheckedStatus                           = false;

            targetButton = sender as System.Windows.Controls.Primitives.ToggleButton;

            if (null == targetButton)
                return;

            fanCartIndex    = this.ControlIndex;

            bToggleTargetButtonCheckedStatus  = (true == targetButton.IsChecked);

            Report4AutoFanStopToggleSwitch(fanCartIndex, bToggleTargetButtonCheckedStatus);
        }

        /// <summary>
        /// Add and Export are enabled only when no section differs from the stored config (the flag
        /// is Original). Any set bit, including ProfileImportChanged, disables both.
        /// </summary>
        private void EnableExportButton
            (FanConfigChangedTypes newChangedFlag)
        {
            if (FanConfigChangedTypes.Original == newChangedFlag)
            {   
                this.UcProfileComboBox.IsEnabledAddButton   = true;
                this.UcProfileComboBox.IsEnabledExportButton = true;
            }
            else
            {
                this.UcProfileComboBox.IsEnabledAddButton   = false;
                this.UcProfileComboBox.IsEnabledExportButton = false;
            }
        }

        /// <summary>
        /// Marks the profile picker's current pick as the applied one. HandleOnImported compares
        /// later picks against this index.
        /// </summary>
        private void SyncProfileGroupOriginalSelectedIndexByProfileComboBox()
        {
            if (this.ProfileGroupOriginalSelectedIndex != this.UcProfileComboBox.SelectedIndex)
            {
                this.ProfileGroupOriginalSelectedIndex = this.UcProfileComboBox.SelectedIndex;
            }
        }

        /// <summary>
        /// Moves the picker back to the last applied profile index, if it differs.
        /// </summary>
        private void ChangeIndexByProfileGroupOriginalSelectedIndex()
        {
            if (this.ProfileGroupOriginalSelectedIndex != this.UcProfileComboBox.SelectedIndex)
            {
                this.UcProfileComboBox.SelectedIndex = this.ProfileGroupOriginalSelectedIndex;
            }
        }

        /// <summary>
        /// Reasserts the Add button state. With profiles present it ends enabled, and with none it
        /// ends disabled. Each branch first sets the opposite value when needed, so the last
        /// assignment is always a change from the other state.
        /// </summary>
        private void ResetProfileComboBox()
        {
            if (0 < this.UcProfileComboBox.Configurations.Count)
            {
                if (true == this.UcProfileComboBox.IsEnabledAddButton)
                {
                    this.UcProfileComboBox.IsEnabledAddButton   = false;
                }

                this.UcProfileComboBox.IsEnabledAddButton       = true;
            }
            else
            {
                if (false == this.UcProfileComboBox.IsEnabledAddButton)
                {
                    this.UcProfileComboBox.IsEnabledAddButton   = true;
                }

                this.UcProfileComboBox.IsEnabledAddButton       = false;
            }
        }

        /// <summary>
        /// Forwards the pick only when this panel has fan configs. The event is raised again as
        /// ProfileComboBoxSelectionChanged with the same added and removed items.
        /// </summary>
        private void UcProfileComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            string log = string.Empty;

            if (false == (sender is ProfileComboBox))
                return;

            if (0 == this.Configurations.Count)
                return;

            OnProfileComboBoxSelectionChanged(e);
        }

        /// <summary>
        /// Caption and message are filled when Export returns false or throws. The box is shown
        /// from finally, and an exception is also written to debug output.
        /// </summary>
        private void UcProfileComboBox_ExportButtonClick(object sender, ProfileExportButtonClickRoutedEventArgs e)
        {
            string caption          = string.Empty;
            string message          = string.Empty;

            FanConfigFileManagement fanConfigFileManagement   = null;

            if (false == (sender is ProfileComboBox))
                return;

            try
            {
                // The whole Configurations list, covering every fan, is written to the path chosen
                // in the picker.
                fanConfigFileManagement   = MB.TORDARA.EZTune.Fan.FanConfigFileManagement.Instance;

                if (!fanConfigFileManagement.Export(e.NewFilePath, this.Configurations))
                {
                    MB.TORDARA.EZTune.Languages.FanCulturesHelper.
                        GetErrorExportFailedText(this, out caption, out message);
                }
            }
            catch (System.ArgumentNullException ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                MB.TORDARA.EZTune.Languages.FanCulturesHelper.GetErrorExportFailedText(this, out caption, out message);
            }
            catch (System.InvalidOperationException ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                MB.TORDARA.EZTune.Languages.FanCulturesHelper.GetErrorExportFailedText(this, out caption, out message);
            }
            catch (System.NotSupportedException ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                MB.TORDARA.EZTune.Languages.FanCulturesHelper.GetErrorExportFailedText(this, out caption, out message);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                MB.TORDARA.EZTune.Languages.FanCulturesHelper.GetErrorExportFailedText(this, out caption, out message);
            }
            finally
            {
                // An empty message means the export went through, so no box is shown.
                if (false == string.IsNullOrEmpty(message) && false == string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(
                        message, 
                        caption,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }    
            }
        }

        /// <summary>
        /// Reads a config file into a new list. On success it hands the list to SyncConfigPanel as
        /// an Import, which merges it into Configurations. A false result shows the
        /// incorrect-format message.
        /// </summary>
        private void UcProfileComboBox_ImportButtonClick(object sender, ProfileImportButtonClickRoutedEventArgs e)
        {
            List<SmartFanDataPointConfig> newConfigs    = null;

            CommandButtonTypes commandButtonType        = CommandButtonTypes.Import;

            string caption                              = string.Empty;
            string message                              = string.Empty;

            FanConfigFileManagement fanConfigFileManagement   = null;

            if (false == (sender is ProfileComboBox))
                return;

            try
            {
                newConfigs = new List<SmartFanDataPointConfig>();

                fanConfigFileManagement   = MB.TORDARA.EZTune.Fan.FanConfigFileManagement.Instance;

                if (fanConfigFileManagement.Import(e.NewFilePath, ref newConfigs))
                {
                    SyncConfigPanel(commandButtonType, newConfigs);
                }
                else
                {
                    MB.TORDARA.EZTune.Languages.FanCulturesHelper.
                        GetErrorImportFailedIncorrectFormatText(this, out caption, out message);
                }
            }
            catch (System.ArgumentNullException ex)
            {
                // Argument, invalid-operation and other exceptions are only written to debug
                // output and leave message empty, so the user sees no box.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            catch (System.InvalidOperationException ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            catch (System.PlatformNotSupportedException ex)
            {
                // An incompatible file takes the incompatible-file caption from the helper.
                MB.TORDARA.EZTune.Languages.FanCulturesHelper.
                        GetErrorImportFailedIncompatibleText(this, out caption, out message);
                // The exception text replaces the helper's message, while the helper's caption is
                // kept.
                message = ex.Message;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            finally
            {
                if (false == string.IsNullOrEmpty(message) && false == string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(
                        message, 
                        caption, 
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Forwards only when the edit carries an item. That item is raised again as
        /// ProfileComboBoxEditButtonClick.
        /// </summary>
        private void UcProfileComboBox_EditButtonClick(object sender, ProfileEditButtonClickRoutedEventArgs e)
        {
            string log = string.Empty;

            if (false == (sender is ProfileComboBox))
                return;

            if (null == e.NewItem)
                return;

            log = string.Format("Profile Description = {0}", e.NewItem.Description);
        
            OnProfileComboBoxEditButtonClick(e);
        }
        
        /// <summary>
        /// Raised again with the source and destination items of the add.
        /// </summary>
        private void UcProfileComboBox_AddButtonClick(object sender, ProfileAddButtonClickRoutedEventArgs e)
        {
            string log = string.Empty;

            if (false == (sender is ProfileComboBox))
                return;

            OnProfileComboBoxAddButtonClick(e);
        }

        /// <summary>
        /// A removal that carries no removed items is not forwarded.
        /// </summary>
        private void UcProfileComboBox_RemoveButtonClick(object sender, ProfileRemoveButtonClickRoutedEventArgs e)
        {
            string log = string.Empty;

            if (false == (sender is ProfileComboBox))
                return;

            if (0 == e.RemovedItems.Count)
                return;

            OnProfileComboBoxRemoveButtonClick(e);
        }
    }
    #endregion Event

    #region FanMapLayput 
    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// The fan map grid is switched together with the chart grid by EnableFunctionGrids.
        /// </summary>
        private void EnableFanMapLayputGrid(bool bEnable)
        {
            if (this.FanMapLayputGrid.IsEnabled != bEnable)
            {
                this.FanMapLayputGrid.IsEnabled = bEnable;
            }
        }
    }
    #endregion FanMapLayput

    #region FanPositionPanel
    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// Gives FanPositionIndexChanged when the panel's Location differs from the stored
        /// position. A negative index, or one past Positions, gives Original.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4FanPositionPanel
            (int fanControlIndex)
        {
            FanConfigChangedTypes changedFlag = FanConfigChangedTypes.Original;

            int fanCartIndex = 0;

            FanPositions currentFanPosition = FanPositions.Unknown;

            if (0 > fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Positions.Count)
                return changedFlag;

            fanCartIndex        = fanControlIndex;
            currentFanPosition  = UcFanPositionPanel.Location;

            if (this.Positions[fanCartIndex] != currentFanPosition)
            {
                changedFlag     = FanConfigChangedTypes.FanPositionIndexChanged;
            }

            return changedFlag;
        }

        /// <summary>
        /// Event-time variant. It compares the stored position with the location carried by the
        /// event args. The index comes from the fan picker (0 when none is picked), not from the
        /// fanControlIndex argument.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4FanPositionPanel
            (int fanControlIndex, FanPositionChangedRoutedEventArgs newRoutedEventArgs)
        {
            FanConfigChangedTypes changedFlag = FanConfigChangedTypes.Original;

            int fanCartIndex    = 0;

            this.RetrieveIndexFromFanSelectionComboBox(out fanCartIndex);

            if (0 > fanCartIndex)
                return changedFlag;

            if (fanCartIndex >= this.Positions.Count)
                return changedFlag;

            if (this.Positions[fanCartIndex] != newRoutedEventArgs.NewSelection)
            {
                changedFlag     = FanConfigChangedTypes.FanPositionIndexChanged;
            }

            return changedFlag;
        }

        /// <summary>
        /// Shows the given position and decides whether the fan location can be edited. Fan 0 hides
        /// the location panel, switches to the temperature radio button, and disables the position
        /// panel. Any other fan shows the location panel and enables it.
        /// </summary>
        private void Refresh4FanPositionPanel
            (int fanControlIndex, FanPositions newPosition)
        {
            bool bEnable = false;

            if (this.UcFanPositionPanel.Location != newPosition)
            {
                this.UcFanPositionPanel.Location = newPosition;
            }

            if (0 == fanControlIndex)
            {
                if (System.Windows.Visibility.Hidden != this.FanLocationStackPanel.Visibility)
                {
                    this.FanLocationStackPanel.Visibility   = System.Windows.Visibility.Hidden;

                    // Only an explicit false leads to checking the button. A null IsChecked is
                    // left as it is, because false == null is false for bool?.
                    if (false == this.TemperatureLocationRadioButton.IsChecked)
                    {
                        this.TemperatureLocationRadioButton.IsChecked   = true;
                    }
                }

                bEnable = false;

                UcFanPositionPanel.IsEnabled    = bEnable;

                return;
            }

            if (System.Windows.Visibility.Visible != this.FanLocationStackPanel.Visibility)
            {
                this.FanLocationStackPanel.Visibility = System.Windows.Visibility.Visible;
            }

            bEnable = true;

            UcFanPositionPanel.IsEnabled    = bEnable;
        }

        /// <summary>
        /// Puts the panel back to the stored position. A negative or out-of-range index does
        /// nothing.
        /// </summary>
        private void Reset4FanPositionPanel(int fanControlIndex)
        {
            int fanCartIndex = 0;

            FanPositions originalFanPosition = FanPositions.Unknown;

            if (0 > fanControlIndex)
                return;

            if (fanControlIndex >= this.Positions.Count)
                return;

            fanCartIndex            = fanControlIndex;
            originalFanPosition     = this.Positions[fanCartIndex];

            if (this.UcFanPositionPanel.Location != originalFanPosition)
            {
                this.UcFanPositionPanel.Location    = originalFanPosition;
            }
        }

        private void RetrieveLocation4FanPositionPanel
            (out FanPositions pCurrentFanPosition)
        {
            // Returns the position the user currently has picked on the panel, which Apply writes
            // back.
            pCurrentFanPosition = this.UcFanPositionPanel.Location;
        }
    }

    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// Handles a position pick by the user. The position flag uses the new location in the
        /// event args, while the other three sections are compared as they stand. The combined
        /// flags drive the export buttons and Changed.
        /// </summary>
        private void UcFanPositionPanel_LocationChanged(object sender, FanPositionChangedRoutedEventArgs e)
        {
            int fanCartIndex    = 0;

            FanConfigChangedTypes AutoFanStopChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes TemperatureInChanged  = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanChartChanged       = FanConfigChangedTypes.Original;

            FanConfigChangedTypes changedFlags          = FanConfigChangedTypes.Original;

            if (false == (sender is FanPositionPanel))
                return;

            fanCartIndex = this.ControlIndex;

            AutoFanStopChanged      = CheckOutChanged4AutoFanStopStatus
                                        (fanCartIndex);

            // The event args version is used because it reads e.NewSelection directly rather than
            // UcFanPositionPanel.Location.
            FanPositionChanged      = CheckOutChanged4FanPositionPanel
                                        (fanCartIndex, e);

            TemperatureInChanged    = CheckOutChanged4FanPositionTemperatureInPanel
                                        (fanCartIndex);

            FanChartChanged         = CheckOutChanged4FanGroupPlotModel(fanCartIndex);

            changedFlags            = AutoFanStopChanged | FanPositionChanged 
                                        | TemperatureInChanged | FanChartChanged;

            EnableExportButton(changedFlags);

            OnChanged(changedFlags, CommandButtonTypes.None);
        }
    }
    #endregion FanPositionPanel

    #region FanPositionTemperatureInPanel
    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// Gives TemperatureInIndexChanged when the temperature panel's selection differs from the
        /// stored TemperatureInputSelection. An index of -1, or one past Configurations, gives
        /// Original.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4FanPositionTemperatureInPanel
            (int fanControlIndex)
        {
            FanConfigChangedTypes changedFlag = FanConfigChangedTypes.Original;

            if (-1 == fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Configurations.Count)
                return changedFlag;

            if (true == CheckChanged4FanPositionTemperatureInPanel
                            (this.Configurations[fanControlIndex], this.UcFanPositionTemperatureInPanel.SelectedIndex))
            {
                changedFlag = FanConfigChangedTypes.TemperatureInIndexChanged;
            }
            else
            {
                changedFlag = FanConfigChangedTypes.Original;
            }

            return changedFlag;
        }

        /// <summary>
        /// Does the same test, but with the new position from the event args instead of the panel's
        /// SelectedIndex.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4FanPositionTemperatureInPanel
            (int fanControlIndex, TemperatureInputSelectionChangedRoutedEventArgs newRoutedEventArg)
        {
            FanConfigChangedTypes changedFlag   = FanConfigChangedTypes.Original;

            int fanCartIndex                    = 0;
            int temperatureInIndex              = 0;

            if (-1 == fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Configurations.Count)
                return changedFlag;

            fanCartIndex        = fanControlIndex;
            temperatureInIndex  = newRoutedEventArg.NewPosition;

            if (true == CheckChanged4FanPositionTemperatureInPanel
                            (this.Configurations[fanCartIndex], temperatureInIndex))
            {
                changedFlag     = FanConfigChangedTypes.TemperatureInIndexChanged;
            }
            else
            {
                changedFlag     = FanConfigChangedTypes.Original;
            }

            return changedFlag;
        }

        /// <summary>
        /// A null config reports no change.
        /// </summary>
        private bool CheckChanged4FanPositionTemperatureInPanel
            (SmartFanDataPointConfig sourceConfig, int newTemperatureInIndex)
        {
            bool bChanged = false;

            if (null == sourceConfig)
                return bChanged;

            if (sourceConfig.TemperatureInputSelection != newTemperatureInIndex)
            {
                bChanged = true;
            }

            return bChanged;
        }

        /// <summary>
        /// Points the temperature panel at the fan and passes it the fresh sensor data.
        /// RefreshHardwareMonitor calls this on each monitor update.
        /// </summary>
        private void RefreshFanPositionTemperatureInPanell4HardwareMonitor
            (int targetFanControlIndex, HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            if (this.UcFanPositionTemperatureInPanel.FanControlIndex != targetFanControlIndex)
            {
                this.UcFanPositionTemperatureInPanel.FanControlIndex = targetFanControlIndex;
            }

            this.UcFanPositionTemperatureInPanel.Refresh(newHardwareMonitoredDatas);
        }

        /// <summary>
        /// Loads the stored temperature input into the panel. The panel is enabled only for fans
        /// above index 0, so fan 0 or a negative index leaves it disabled.
        /// </summary>
        private void RefreshFanPositionTemperatureInPanell4HardwareMonitor
            (int targetFanControlIndex, int targetTemperatureInputSelection)
        {
            bool bEnable = false;

            if (this.UcFanPositionTemperatureInPanel.FanControlIndex != targetFanControlIndex)
            {
                this.UcFanPositionTemperatureInPanel.FanControlIndex = targetFanControlIndex;
            }

            if (this.UcFanPositionTemperatureInPanel.SelectedIndex != targetTemperatureInputSelection)
            {
                this.UcFanPositionTemperatureInPanel.SelectedIndex   = targetTemperatureInputSelection;
            }

            bEnable = (0 < targetFanControlIndex);

            UcFanPositionTemperatureInPanel.IsEnabled    = bEnable;
        }

        private void RetrieveSelectedIndex4FanPositionTemperatureInPanel
            (out int pCurrentTemperatureInputSelection)
        {
            pCurrentTemperatureInputSelection = this.UcFanPositionTemperatureInPanel.SelectedIndex;
        }
    }

    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// Handles a new temperature input pick. It follows the same steps as the position handler,
        /// with the event args used for the temperature flag.
        /// </summary>
        private void UcFanPositionTemperatureInPanel_LocationChanged(object sender, TemperatureInputSelectionChangedRoutedEventArgs e)
        {
            int fanCartIndex    = 0;

            FanConfigChangedTypes AutoFanStopChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes TemperatureInChanged  = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanChartChanged       = FanConfigChangedTypes.Original;

            FanConfigChangedTypes changedFlags          = FanConfigChangedTypes.Original;

            if (false == (sender is FanPositionTemperatureInPanel))
                return;

            fanCartIndex = this.ControlIndex;

            AutoFanStopChanged      = CheckOutChanged4AutoFanStopStatus
                                        (fanCartIndex);

            FanPositionChanged      = CheckOutChanged4FanPositionPanel
                                        (fanCartIndex);

            TemperatureInChanged    = CheckOutChanged4FanPositionTemperatureInPanel
                                        (fanCartIndex, e);

            FanChartChanged         = CheckOutChanged4FanGroupPlotModel(fanCartIndex);

            changedFlags            = AutoFanStopChanged | FanPositionChanged 
                                        | TemperatureInChanged | FanChartChanged;

            EnableExportButton(changedFlags);

            OnChanged(changedFlags, CommandButtonTypes.None);
        }
    }
    #endregion FanPositionTemperatureInPanel

    #region FanChartLayout
    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// The chart grid is switched together with the fan map grid by EnableFunctionGrids.
        /// </summary>
        private void EnableFanChartLayoutGrid(bool bEnable)
        {
            if (this.FanChartLayoutGrid.IsEnabled != bEnable)
            {
                this.FanChartLayoutGrid.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Undoes plot edits. The mode and auto fan stop state go back to the plot's stored
        /// originals before Setup(true), so the plot is rebuilt in its original mode.
        /// </summary>
        private void ResetFanGroupPlotModel(int targetFanControlIndex)
        {
            if (this.UcFanGroupPlotModel.Mode != this.UcFanGroupPlotModel.OriginalMode)
            {
                this.UcFanGroupPlotModel.Mode = this.UcFanGroupPlotModel.OriginalMode;
            }

            if (this.UcFanGroupPlotModel.AutoFanStopStatus != this.UcFanGroupPlotModel.AutoFanStopOriginalStatus)
            {
                this.UcFanGroupPlotModel.AutoFanStopStatus = this.UcFanGroupPlotModel.AutoFanStopOriginalStatus;
            }

            this.UcFanGroupPlotModel.Setup(true);
        }

        /// <summary>
        /// Loads a config's curves into the plot. When bImportConfiguration is false, the plot's
        /// OriginalMode is reset too, which makes this config the baseline. When it is true, only
        /// the shown mode changes, and edits still compare against the old baseline. The slope
        /// curve is loaded first and the fixed curve only if that worked. The result is the fixed
        /// step's, so a config without a Fixed set returns false even though the slope curve is
        /// shown.
        /// </summary>
        private bool RefreshFanGroupPlotModel(
            int targetFanControlIndex, bool bImportConfiguration, SmartFanDataPointConfig newSmartFanDataPointConfig)
        {
            bool bRefreshed = false;
            FanConfigMode currentFanConfigMode = FanConfigMode.Undefined;

            if (0 > targetFanControlIndex)
                return bRefreshed;

            if (null == newSmartFanDataPointConfig || FanConfigMode.Undefined == newSmartFanDataPointConfig.Mode)
                return bRefreshed;

            currentFanConfigMode = newSmartFanDataPointConfig.Mode;

            // An import keeps OriginalMode, so the plot still reports a change after a different
            // config has been loaded for review.
            if (!bImportConfiguration)
            {
                if (this.UcFanGroupPlotModel.OriginalMode != currentFanConfigMode)
                {
                    this.UcFanGroupPlotModel.OriginalMode = currentFanConfigMode;
                }
            }

            // The shown mode follows the config whether or not this is an import.
            if (this.UcFanGroupPlotModel.Mode != currentFanConfigMode)
            {
                this.UcFanGroupPlotModel.Mode = currentFanConfigMode;
            }

            bRefreshed = RefreshFanGroupPlotModel4SlopeMode(
                             targetFanControlIndex, bImportConfiguration, newSmartFanDataPointConfig);

            // A failed slope load skips the fixed load and leaves the plot's earlier fixed curve
            // in place.
            if (false == bRefreshed)
                return bRefreshed;

            bRefreshed = RefreshFanGroupPlotModel4FixedMode(
                             targetFanControlIndex, bImportConfiguration, newSmartFanDataPointConfig);

            return bRefreshed;
        }

        /// <summary>
        /// Loads the stepping curve. A Fixed config is shown through its Slope_Stepping set. The
        /// method returns false when the index is negative, the config is null or Undefined, the
        /// mode set is missing or null, or the set converts to no pairs.
        /// </summary>
        private bool RefreshFanGroupPlotModel4SlopeMode(
            int targetFanControlIndex, bool bImportConfiguration, SmartFanDataPointConfig newSmartFanDataPointConfig)
        {
            bool bRefreshed = false;

            FanConfigMode currentFanConfigMode  = FanConfigMode.Undefined;
            SmartFanDataPointSet workloadTemperateConfig = null;

            int smartFanModeSettingIndex        = 0;

            bool bCpuById                       = false;

            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> workloadTemperaturePairs
                                    = null;

            bool bEnableAutoFanStop                 = false;
            bool bChangeOriginalValue               = false;

            if (0 > targetFanControlIndex)
                return bRefreshed;

            if (null == newSmartFanDataPointConfig || FanConfigMode.Undefined == newSmartFanDataPointConfig.Mode)
                return bRefreshed;

            currentFanConfigMode = newSmartFanDataPointConfig.Mode;

            // A Fixed config is looked up by its Slope_Stepping curve. The stored mode is left
            // as it is.
            if (FanConfigMode.Fixed == currentFanConfigMode)
            {
                currentFanConfigMode = FanConfigMode.Slope_Stepping;
            }

            // Computed from the looked-up curve, so a Fixed config takes auto-stop from its
            // Slope_Stepping curve.
            smartFanModeSettingIndex
                = newSmartFanDataPointConfig.IndexOfModeSettings(currentFanConfigMode);

            bEnableAutoFanStop = (0 <= smartFanModeSettingIndex)
                && CheckEnableAutoFanStop4ePropertyConfigurations(newSmartFanDataPointConfig.ModeSettings[smartFanModeSettingIndex]);

            // The original auto fan stop state moves only on a non-import load, following the same
            // rule as OriginalMode.
            if (!bImportConfiguration)
            {
                if (this.UcFanGroupPlotModel.AutoFanStopOriginalStatus != bEnableAutoFanStop)
                {
                    this.UcFanGroupPlotModel.AutoFanStopOriginalStatus = bEnableAutoFanStop;
                }
            }

            // The shown auto fan stop state always follows the loaded config.
            if (this.UcFanGroupPlotModel.AutoFanStopStatus != bEnableAutoFanStop)
            {
                this.UcFanGroupPlotModel.AutoFanStopStatus = bEnableAutoFanStop;
            }

            smartFanModeSettingIndex
                = newSmartFanDataPointConfig.IndexOfModeSettings(currentFanConfigMode);

            if (-1 == smartFanModeSettingIndex)
                return bRefreshed;

            workloadTemperateConfig = newSmartFanDataPointConfig.ModeSettings[smartFanModeSettingIndex];

            if (null == workloadTemperateConfig)
            {
                return bRefreshed;
            }

            // The CPU flag is derived from the config title and passed to the pair converter.
            bCpuById = FanTextConverter.IsCPUByIndexOf(newSmartFanDataPointConfig.Title);

            workloadTemperaturePairs
                    = new List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair>();

            WorkloadTemperaturePairConverter.To(
                currentFanConfigMode, workloadTemperateConfig, bCpuById, ref workloadTemperaturePairs);

            if (0 == workloadTemperaturePairs.Count)
            {
                return bRefreshed;
            }

            // A non-import load also replaces the plot's original points, so later IsChanged
            // checks compare with this curve.
            bChangeOriginalValue        = (!bImportConfiguration);

            this.UcFanGroupPlotModel.Setup(
                workloadTemperaturePairs, (double)workloadTemperateConfig.DeltaTemperature, bChangeOriginalValue);

            bRefreshed = true;

            return bRefreshed;
        }

        /// <summary>
        /// Loads the Fixed set whatever mode the config is in. It returns false when there is no
        /// Fixed set, the set is null, or it yields no pairs. Setup here is given the Fixed mode,
        /// unlike the stepping overload.
        /// </summary>
        private bool RefreshFanGroupPlotModel4FixedMode(
            int targetFanControlIndex, bool bImportConfiguration, SmartFanDataPointConfig newSmartFanDataPointConfig)
        {
            bool bRefreshed = false;

            FanConfigMode currentFanConfigMode  = FanConfigMode.Undefined;
            SmartFanDataPointSet workloadTemperateConfig = null;

            int smartFanModeSettingIndex        = 0;

            bool bIsCPU                         = false;

            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> workloadTemperaturePairs
                                    = null;

            bool bChangeOriginalValue               = false;

            if (0 > targetFanControlIndex)
                return bRefreshed;

            if (null == newSmartFanDataPointConfig || FanConfigMode.Undefined == newSmartFanDataPointConfig.Mode)
                return bRefreshed;

            currentFanConfigMode = FanConfigMode.Fixed;

            smartFanModeSettingIndex
                = newSmartFanDataPointConfig.IndexOfModeSettings(currentFanConfigMode);

            if (-1 == smartFanModeSettingIndex)
                return bRefreshed;

            workloadTemperateConfig = newSmartFanDataPointConfig.ModeSettings[smartFanModeSettingIndex];

            if (null == workloadTemperateConfig)
            {
                return bRefreshed;
            }

            bIsCPU = FanTextConverter.IsCPUByIndexOf(newSmartFanDataPointConfig.Title);

            workloadTemperaturePairs
                    = new List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair>();

            WorkloadTemperaturePairConverter.To(
                currentFanConfigMode, workloadTemperateConfig, bIsCPU, ref workloadTemperaturePairs);

            if (0 == workloadTemperaturePairs.Count)
            {
                return bRefreshed;
            }

            bChangeOriginalValue        = (!bImportConfiguration);

            this.UcFanGroupPlotModel.Setup(
                currentFanConfigMode, workloadTemperaturePairs, (double)workloadTemperateConfig.DeltaTemperature, bChangeOriginalValue);

            bRefreshed = true;

            return bRefreshed;
        }

        /// <summary>
        /// Shows a single point set as a Slope_Stepping curve, used for the Default command.
        /// bChangeOriginalValue decides whether OriginalMode and the original auto fan stop state
        /// move, but the curve itself is passed to Setup with false. The CPU flag is read from
        /// Configurations at this index, so the index must lie inside that list.
        /// </summary>
        private bool RefreshFanGroupPlotModel(int targetFanControlIndex, SmartFanDataPointSet newSmartFanDataPointSet,
                                                bool bChangeOriginalValue = false)
        {
            bool bRefreshed = false;

            FanConfigMode currentFanConfigMode = FanConfigMode.Undefined;
            SmartFanDataPointSet smartFanDataPointSet = null;

            bool bEnableAutoFanStop                 = false;

            bool bIsCPU                         = false;

            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> workloadTemperaturePairs
                                    = null;

            int intDeltaTemperatureInput         = 1;

            if (0 > targetFanControlIndex)
                return bRefreshed;

            if (null == newSmartFanDataPointSet)
                return bRefreshed;

            currentFanConfigMode  = FanConfigMode.Slope_Stepping;
            smartFanDataPointSet  = newSmartFanDataPointSet;

            if (bChangeOriginalValue)
            {
                if (this.UcFanGroupPlotModel.OriginalMode != currentFanConfigMode)
                {
                    this.UcFanGroupPlotModel.OriginalMode = currentFanConfigMode;
                }
            }

            if (this.UcFanGroupPlotModel.Mode != currentFanConfigMode)
            {
                this.UcFanGroupPlotModel.Mode = currentFanConfigMode;
            }

            // The auto fan stop state comes from the given set's first point, not from the stored
            // config.
            bEnableAutoFanStop = CheckEnableAutoFanStop4ePropertyConfigurations(newSmartFanDataPointSet);

            if (bChangeOriginalValue)
            {
                if (this.UcFanGroupPlotModel.AutoFanStopOriginalStatus != bEnableAutoFanStop)
                {
                    this.UcFanGroupPlotModel.AutoFanStopOriginalStatus = bEnableAutoFanStop;
                }
            }

            if (this.UcFanGroupPlotModel.AutoFanStopStatus != bEnableAutoFanStop)
            {
                this.UcFanGroupPlotModel.AutoFanStopStatus = bEnableAutoFanStop;
            }

            bIsCPU = FanTextConverter.IsCPUByIndexOf(Configurations[targetFanControlIndex].Title);
            
            workloadTemperaturePairs
                    = new List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair>();

            WorkloadTemperaturePairConverter.To(
                currentFanConfigMode, smartFanDataPointSet, bIsCPU, ref workloadTemperaturePairs);

            if (0 == workloadTemperaturePairs.Count)
            {
                return bRefreshed;
            }

            Configurations[targetFanControlIndex].IndexOfModeSettings(currentFanConfigMode);

            // The set's integer DeltaTemperature becomes the plot's interval, for example 3
            // becomes 3.0.
            intDeltaTemperatureInput           = smartFanDataPointSet.DeltaTemperature;

            this.UcFanGroupPlotModel.Setup(
                workloadTemperaturePairs, (double)intDeltaTemperatureInput, false);

            bRefreshed = true;

            return bRefreshed;
        }

        /// <summary>
        /// Pushes live readings into the plot. The fan speed is found by the fan picker's text
        /// among Fan sensors, the temperature by the name mapped from the temperature input index,
        /// and the sound level by the "Noise Level" sound meter. A reading that is not found stays
        /// 0, and the sound level is shown only when found.
        /// </summary>
        private void RefreshFanGroupPlotModel4HardwareMonitor
            (int targetFanControlIndex, int targetTemperatureInIndex
            , HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            string targetTestString                 = string.Empty;
            string temperatureString                = string.Empty;

            int sensorIndex                         = 0;
            float sensorValue                       = 0.0f;

            float temperatureValue                  = 0.0f;

            float soundValue                        = 0.0f;

            Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes newSensorType
                                                    = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Fan;
            System.Windows.Visibility soundVisibility
                                                    = System.Windows.Visibility.Collapsed;

            if (null == newHardwareMonitoredDatas || 0 == newHardwareMonitoredDatas.Count)
                return;

            if (this.FanSelectionComboBox.SelectedValue == null)
                return;

            targetTestString        = this.FanSelectionComboBox.SelectedValue.ToString();
            newSensorType           = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Fan;

            sensorIndex = FindData.IndexOf(newSensorType, targetTestString, ref newHardwareMonitoredDatas);
            if (0 <= sensorIndex)
            {
                sensorValue     = newHardwareMonitoredDatas[sensorIndex].Value;
            }

            // An unmapped index falls back to "CPU", so the temperature comes from that sensor.
            RetrieveTemperatureInTextFromTable(targetTemperatureInIndex, out temperatureString);

            newSensorType           = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature;

            sensorIndex = FindData.IndexOf(newSensorType, temperatureString, ref newHardwareMonitoredDatas);
            if (0 <= sensorIndex)
            {
                temperatureValue    = newHardwareMonitoredDatas[sensorIndex].Value;
            }

            targetTestString        = "Noise Level";
            newSensorType           = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.SoundMeter;
            sensorIndex = FindData.IndexOf(newSensorType, targetTestString, ref newHardwareMonitoredDatas);
            if (0 <= sensorIndex)
            {
                soundValue          = newHardwareMonitoredDatas[sensorIndex].Value;
                soundVisibility     = System.Windows.Visibility.Visible;
            }

            this.UcFanGroupPlotModel.TemperatureValue = temperatureValue;

            // The fan speed is cut to an int, so 1234.9 becomes 1234.
            this.UcFanGroupPlotModel.FanSpeed = (int)sensorValue;

            this.UcFanGroupPlotModel.SoundLevel = soundValue;
            // Visibility is written only on a change. It stays Collapsed when no sound meter
            // reading was found.
            if (this.UcFanGroupPlotModel.SoundLevelVisibility != soundVisibility)
            {
                this.UcFanGroupPlotModel.SoundLevelVisibility = soundVisibility;
            }
        }

        /// <summary>
        /// Returns the plot's current mode, which Gen2 Apply writes back as the fan mode.
        /// </summary>
        private void RetrieveMode4FanGroupPlotModel
            (out FanConfigMode pCurrentConfigMode)
        {
            pCurrentConfigMode = this.UcFanGroupPlotModel.Mode;
        }

        /// <summary>
        /// Reads the plot's current mode, the curve points for that mode and the delta interval.
        /// </summary>
        private void RetrieveConfig4FanGroupPlotModel(
            out FanConfigMode pCurrentConfigMode, ref List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> pCurrentCoordinates,
            out double pCurrentDeltaTemperatureInterval)
        {
            this.UcFanGroupPlotModel.Get(out pCurrentConfigMode, ref pCurrentCoordinates);
            pCurrentDeltaTemperatureInterval = this.UcFanGroupPlotModel.DeltaTemperatureInterval;
        }

        /// <summary>
        /// Reads the curve for a given mode, letting Gen2 Apply fetch the slope and fixed curves
        /// separately.
        /// </summary>
        private void RetrieveConfig4FanGroupPlotModel(
            FanConfigMode targetConfigMode, ref List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> pCurrentCoordinates,
            out double pCurrentDeltaTemperatureInterval)
        {
            this.UcFanGroupPlotModel.Get(targetConfigMode, ref pCurrentCoordinates);
            pCurrentDeltaTemperatureInterval = this.UcFanGroupPlotModel.DeltaTemperatureInterval;
        }

        /// <summary>
        /// Passes the flag straight to the plot's Setup. Apply calls it with false after reading
        /// the edited curve.
        /// </summary>
        private void SyncConfig4FanGroupPlotModel(bool bSynchronizeWithOriginalDataPoints)
        {
            this.UcFanGroupPlotModel.Setup(bSynchronizeWithOriginalDataPoints);
        }

        /// <summary>
        /// Gives FanChartChanged when the plot reports itself changed. The config only needs to
        /// exist; its points are not compared here, because the plot keeps its own original points.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4FanGroupPlotModel(
            int fanControlIndex)
        {
            FanConfigChangedTypes changedFlag = FanConfigChangedTypes.Original;

            if (-1 == fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Configurations.Count)
                return changedFlag;

            if (true == CheckChanged4FanGroupPlotModel(
                            this.UcFanGroupPlotModel, this.Configurations[fanControlIndex]))
            {
                changedFlag = FanConfigChangedTypes.FanChartChanged;
            }
            else
            {
                changedFlag = FanConfigChangedTypes.Original;
            }

            return changedFlag;
        }

        /// <summary>
        /// Runs the same test against the plot that raised a Changed event.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4FanGroupPlotModel
            (FanGroupPlotModel targetUserControl, int fanControlIndex, FanConfigChangedRoutedEventArgs newRoutedEventArgs)
        {
            FanConfigChangedTypes changedFlag   = FanConfigChangedTypes.Original;

            if (-1 == fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Configurations.Count)
                return changedFlag;

            if (true == CheckChanged4FanGroupPlotModel
                            (targetUserControl, this.Configurations[fanControlIndex]))
            {
                changedFlag = FanConfigChangedTypes.FanChartChanged;
            }
            else
            {
                changedFlag = FanConfigChangedTypes.Original;
            }

            return changedFlag;
        }

        /// <summary>
        /// Runs the same test against the plot that raised a ModeChanged event.
        /// </summary>
        private FanConfigChangedTypes CheckOutChanged4FanGroupPlotModel
            (FanGroupPlotModel targetUserControl, int fanControlIndex, FanConfigModeChangedRoutedEventArgs newRoutedEventArgs)
        {
            FanConfigChangedTypes changedFlag   = FanConfigChangedTypes.Original;

            if (-1 == fanControlIndex)
                return changedFlag;

            if (fanControlIndex >= this.Configurations.Count)
                return changedFlag;

            if (true == CheckChanged4FanGroupPlotModel
                            (targetUserControl, this.Configurations[fanControlIndex]))
            {
                changedFlag = FanConfigChangedTypes.FanChartChanged;
            }
            else
            {
                changedFlag = FanConfigChangedTypes.Original;
            }

            return changedFlag;
        }

        private bool CheckChanged4FanGroupPlotModel
            (FanGroupPlotModel targetUserControl, SmartFanDataPointConfig sourceConfig)
        {
            bool bChanged = false;

            if (null == sourceConfig)
                return bChanged;

            bChanged = targetUserControl.IsChanged();

            return bChanged;
        }
    }

    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// Handles a curve edit. It recomputes the four section flags and adds
        /// ProfileImportChanged, so an unapplied import keeps Export disabled after edits.
        /// </summary>
        private void UcFanGroupPlotModel_Changed(object sender, FanConfigChangedRoutedEventArgs e)
        {
            FanGroupPlotModel targetFanGroupPlotModel  = null;

            int fanCartIndex    = 0;

            FanConfigChangedTypes AutoFanStopChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes TemperatureInChanged  = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanChartChanged       = FanConfigChangedTypes.Original;
            FanConfigChangedTypes ProfileImportChanged  = FanConfigChangedTypes.Original;

            FanConfigChangedTypes changedFlags          = FanConfigChangedTypes.Original;

            targetFanGroupPlotModel = sender as FanGroupPlotModel;

            if (null == targetFanGroupPlotModel)
                return;

            fanCartIndex            = this.ControlIndex;

            AutoFanStopChanged      = CheckOutChanged4AutoFanStopStatus
                                        (fanCartIndex);

            FanPositionChanged      = CheckOutChanged4FanPositionPanel
                                        (fanCartIndex);

            TemperatureInChanged    = CheckOutChanged4FanPositionTemperatureInPanel
                                        (fanCartIndex);

            FanChartChanged         = CheckOutChanged4FanGroupPlotModel
                                        (targetFanGroupPlotModel, fanCartIndex, e);

            ProfileImportChanged    = CheckOutImportConfigChanged();

            changedFlags            = AutoFanStopChanged | FanPositionChanged 
                                        | TemperatureInChanged | FanChartChanged | ProfileImportChanged;

            EnableExportButton(changedFlags);

            OnChanged(changedFlags, CommandButtonTypes.None);
        }

        /// <summary>
        /// Handles a mode switch on the plot. Fixed skips the auto fan stop check and disables the
        /// switch, while other modes check it and enable the switch. Unlike the curve handler, this
        /// one does not add the import stage to the flags.
        /// </summary>
        private void UcFanGroupPlotModel_ModeChanged(object sender, FanConfigModeChangedRoutedEventArgs e)
        {
            FanGroupPlotModel targetFanGroupPlotModel  = null;

            int fanCartIndex    = 0;

            FanConfigChangedTypes AutoFanStopChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanPositionChanged    = FanConfigChangedTypes.Original;
            FanConfigChangedTypes TemperatureInChanged  = FanConfigChangedTypes.Original;
            FanConfigChangedTypes FanChartChanged       = FanConfigChangedTypes.Original;

            FanConfigChangedTypes changedFlags          = FanConfigChangedTypes.Original;

            targetFanGroupPlotModel = sender as FanGroupPlotModel;

            if (null == targetFanGroupPlotModel)
                return;

            fanCartIndex            = this.ControlIndex;

            if (e.NewMode != FanConfigMode.Fixed)
            {
                AutoFanStopChanged  = CheckOutChanged4AutoFanStopStatus
                                        (fanCartIndex);
            }

            this.EnableAutoFanStopStatus(e.NewMode);

            FanPositionChanged      = CheckOutChanged4FanPositionPanel
                                        (fanCartIndex);

            TemperatureInChanged    = CheckOutChanged4FanPositionTemperatureInPanel
                                        (fanCartIndex);

            FanChartChanged         = CheckOutChanged4FanGroupPlotModel
                                        (targetFanGroupPlotModel, fanCartIndex, e);

            changedFlags            = AutoFanStopChanged | FanPositionChanged 
                                        | TemperatureInChanged | FanChartChanged;

            EnableExportButton(changedFlags);

            OnChanged(changedFlags, CommandButtonTypes.None);
        }
    }
    #endregion FanChartLayout

    #region Configurations
    public partial class FanAdvancedPanel 
    {
        /// <summary>
        /// Returns the stored auto fan stop state for a config. Slope_Stepping and Stair_Stepping
        /// use the first point of their own set. Auto and Fixed are off, and any other mode keeps
        /// the initial false. Null gives false.
        /// </summary>
        private bool CheckEnableAutoFanStop4ePropertyConfigurations(SmartFanDataPointConfig sourceConfig)
        {
            bool result = false;

            int smartFanModeSettingIndex = 0;

            if (null == sourceConfig)
                return result;

            switch (sourceConfig.Mode)
            {
                case FanConfigMode.Slope_Stepping:
                case FanConfigMode.Stair_Stepping:
                    {
                        smartFanModeSettingIndex
                            = sourceConfig.IndexOfModeSettings(sourceConfig.Mode);

                        if (0 <= smartFanModeSettingIndex)
                        {
                            result
                                = CheckEnableAutoFanStop4ePropertyConfigurations
                                    (sourceConfig.ModeSettings[smartFanModeSettingIndex]);
                        }
                    }
                    break;
                case FanConfigMode.Auto:
                case FanConfigMode.Fixed:
                    {
                        result     = false;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// On when the first point's X is above 0.0, so points starting at X = 30 give true. An
        /// empty set or null is off.
        /// </summary>
        private bool CheckEnableAutoFanStop4ePropertyConfigurations(SmartFanDataPointSet sourceSmartFanDataPointSet)
        {
            bool result                                     = false;

            if (null == sourceSmartFanDataPointSet)
                return result;

            if (0 < sourceSmartFanDataPointSet.DataPoints.Count)
            {
                result = (0.0 < sourceSmartFanDataPointSet.DataPoints[0].X);
            }

            return result;
        }

        /// <summary>
        /// Writes the applied edits for one fan into Configurations and Positions. The mode is
        /// written unless Undefined, the temperature input unless negative, and the position when
        /// the index lies inside Positions. A non-empty curve is converted once, and the same point
        /// set is written into both Slope_Stepping and Stair_Stepping, so the two stepping modes
        /// keep matching points.
        /// </summary>
        private void UpdatePropertyConfigurations4SmartFanMode(int fanControlIndex,
            FanConfigMode newFanConfigMode, List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> newWorkloadTemperaturePair, double newDeltaTemperatureInterval,
            int newTemperatureInIndex, FanPositions newFanPosition)
        {
            SmartFanDataPointSet newDataPointSet    = null;

            FanConfigMode currentFanConfigmode      = FanConfigMode.Undefined;

            if (null == this.Configurations || 0 == this.Configurations.Count
                || fanControlIndex >= this.Configurations.Count)
            {
                return;
            }

            // Mode
            if (FanConfigMode.Undefined != newFanConfigMode
                && newFanConfigMode != this.Configurations[fanControlIndex].Mode)
            {
                this.Configurations[fanControlIndex].Mode                       = newFanConfigMode;
            }

            // Temperature In 
            if (0 <= newTemperatureInIndex
                && this.Configurations[fanControlIndex].TemperatureInputSelection != newTemperatureInIndex
                && this.Configurations[fanControlIndex].TemperatureInputSelection != newTemperatureInIndex)
            {
                this.Configurations[fanControlIndex].TemperatureInputSelection  = newTemperatureInIndex;
            }

            // Fan Position
            if (fanControlIndex < this.Positions.Count
                && this.Positions[fanControlIndex] != newFanPosition
                && this.Positions[fanControlIndex] != newFanPosition)
            {
                this.Positions[fanControlIndex]                                 = newFanPosition;
            }

            //  Fan Speed Control
            if (null != newWorkloadTemperaturePair && 0 < newWorkloadTemperaturePair.Count)
            {
                newDataPointSet = new SmartFanDataPointSet();

                // The conversion uses the passed mode, which may be Undefined when the curve was
                // not read from the plot.
                WorkloadTemperaturePairConverter.To(newFanConfigMode, newWorkloadTemperaturePair, ref newDataPointSet);

                // Stepping
                if (0 < newDataPointSet.DataPoints.Count)
                {
                    currentFanConfigmode        = FanConfigMode.Slope_Stepping;

                    this.UpdatePropertyConfigurations(fanControlIndex,
                        currentFanConfigmode, newDataPointSet, newDeltaTemperatureInterval);

                    currentFanConfigmode        = FanConfigMode.Stair_Stepping;

                    this.UpdatePropertyConfigurations(fanControlIndex,
                        currentFanConfigmode, newDataPointSet, newDeltaTemperatureInterval);
                }
            }
        }

        /// <summary>
        /// Writes a fixed curve into the Fixed set. A null or empty list, or one that converts to
        /// no points, leaves the config unchanged.
        /// </summary>
        private void UpdatePropertyConfigurations4RpmFixedMode(int fanControlIndex,
            List<Norrano.OxyPlotGCC.Fan.WorkloadTemperaturePair> newWorkloadTemperaturePair, double newDeltaTemperatureInterval)
        {
            SmartFanDataPointSet newDataPointSet    = null;
            FanConfigMode currentFanConfigmode      = FanConfigMode.Fixed;
            
            if (null == this.Configurations || 0 == this.Configurations.Count
                || fanControlIndex >= this.Configurations.Count)
            {
                return;
            }

            if (null == newWorkloadTemperaturePair || 0 == newWorkloadTemperaturePair.Count)
            {
                return;
            }

            newDataPointSet = new SmartFanDataPointSet();

            WorkloadTemperaturePairConverter.To(currentFanConfigmode, newWorkloadTemperaturePair, ref newDataPointSet);

            if (0 == newDataPointSet.DataPoints.Count)
            {
                return;
            }

            this.UpdatePropertyConfigurations(fanControlIndex,
                currentFanConfigmode, newDataPointSet, newDeltaTemperatureInterval);
        }

        /// <summary>
        /// Copies a point set into the config's set for one mode. Only the first min(stored, new)
        /// points are overwritten; points are never added or removed. For example, 5 stored and 4
        /// new points change points 0 to 3 and keep point 4. The method returns without change for
        /// Undefined, a bad index, an empty set or a missing mode set.
        /// </summary>
        private void UpdatePropertyConfigurations(int fanControlIndex,
            FanConfigMode newFanConfigMode, SmartFanDataPointSet newDataPointSet, double newDeltaTemperatureInterval)
        {
            SmartFanDataPointSet newDataPointSettings   = null;

            int smartFanModeSettingIndex                = 0;

            int configPointCount                        = 0;
            int uintDeltaTemperatureInput               = -1;

            if (FanConfigMode.Undefined == newFanConfigMode)
                return;

            if (null == this.Configurations || 0 == this.Configurations.Count
                || fanControlIndex >= this.Configurations.Count)
            {
                return;
            }

            if (null == newDataPointSet || 0 == newDataPointSet.DataPoints.Count)
            {
                return;
            }

            newDataPointSettings         = newDataPointSet;

            smartFanModeSettingIndex
                = this.Configurations[fanControlIndex].IndexOfModeSettings(newFanConfigMode);

            if (-1 == smartFanModeSettingIndex)
                return;

            // Convert.ToInt32 rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            uintDeltaTemperatureInput           = Convert.ToInt32(newDeltaTemperatureInterval);

            configPointCount = this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].DataPoints.Count;

            if (configPointCount > newDataPointSettings.DataPoints.Count)
            {
                configPointCount            = newDataPointSettings.DataPoints.Count;
            }

            for (int dataIndex = 0; dataIndex < configPointCount; dataIndex++)
            {
                // Each coordinate is written only when it differs, so equal points are left
                // untouched.
                if (this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].DataPoints[dataIndex].X
                        != newDataPointSettings.DataPoints[dataIndex].X)
                {
                    this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].DataPoints[dataIndex].X
                                                                    = newDataPointSettings.DataPoints[dataIndex].X;
                }

                if (this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].DataPoints[dataIndex].Y
                        != newDataPointSettings.DataPoints[dataIndex].Y)
                {
                    this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].DataPoints[dataIndex].Y
                                                                    = newDataPointSettings.DataPoints[dataIndex].Y;
                }
            }

            if (this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].DeltaTemperature  != uintDeltaTemperatureInput)
            {
                this.Configurations[fanControlIndex].ModeSettings[smartFanModeSettingIndex].DeltaTemperature
                                                                    = uintDeltaTemperatureInput;
            }
        }
    }
    #endregion Configurations

    #region Message
    public partial class FanAdvancedPanel
    {
        /// <summary>
        /// Maps a temperature input index to its sensor name. It defaults to "CPU" when the table
        /// is empty, the key is missing, or the entry is blank. A missing key is caught and written
        /// to debug output.
        /// </summary>
        private void RetrieveTemperatureInTextFromTable
            (int sourceIndex, out string destinationText)
        {
            string tableText                    = string.Empty;

            destinationText                     = "CPU";

            if (0 == this.TemperatureInTextPairs.Count)
                return;

            try
            {
                tableText                       = this.TemperatureInTextPairs[sourceIndex];
            }
            catch (System.Collections.Generic.KeyNotFoundException ex1)
            {
                System.Diagnostics.Debug.WriteLine(ex1.Message);
            }
            finally
            {
                if (false == string.IsNullOrEmpty(tableText)
                    && false == string.IsNullOrWhiteSpace(tableText))
                {
                    destinationText     = tableText;
                }
            }
        }

        /// <summary>
        /// Shows the modal message box with the text as one 32-point paragraph. The box is owned by
        /// this panel's window and centred on it, or centred on the screen when there is no window.
        /// A true dialog result maps to Yes; false or null maps to No.
        /// </summary>
        private System.Windows.MessageBoxResult ShowMessageBox(
            string messageBoxText, string caption, 
            System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon)
        {
            System.Windows.Documents.Paragraph defaultParagraph = null;
            System.Collections.Generic.List<System.Windows.Documents.Paragraph> newParagraphs = null;

            System.Windows.Window defaultOwner                      = null;
            CommonMessageBox newMessageBox                          = null;

            newParagraphs   = new System.Collections.Generic.List<System.Windows.Documents.Paragraph>();

            defaultParagraph        = new System.Windows.Documents.Paragraph();
            defaultParagraph.Margin = new System.Windows.Thickness(0.0);

            defaultParagraph.FontSize   = 32.0;
            defaultParagraph.Foreground = new System.Windows.Media.SolidColorBrush
                                                (System.Windows.Media.Color.FromArgb(255, 0xad, 0xb5, 0xb8));

            defaultParagraph.Inlines.Add(messageBoxText);

            newParagraphs.Add(defaultParagraph);

            newMessageBox = new CommonMessageBox();

            newMessageBox.DisplayButton             = button;
            newMessageBox.DisplayIcon               = icon;

            defaultOwner                            = System.Windows.Window.GetWindow(this);

            if (null != defaultOwner)
            {
                newMessageBox.Owner                 = defaultOwner;
            }

            if (null != defaultOwner)
            {
                newMessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                newMessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            newMessageBox.Header      = caption;
            newMessageBox.AddText   (newParagraphs);

            if (true == newMessageBox.ShowDialog())
            {
                return System.Windows.MessageBoxResult.Yes;
            }

            return System.Windows.MessageBoxResult.No;
        }
    }
    #endregion Message
}
