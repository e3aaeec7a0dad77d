/*
 * Hosts the voltage and power tuning rows as two list views backed by ControlConfigDataCollection
 * properties, and reports edits to parent elements through the bubbling Changed routed event.
 * Callers first hand it raw TuningConfigData through InitialConfig, which splits the data by
 * PanelSelection, builds both collections on the first call and afterwards copies new values into
 * the existing collections so the bound views stay attached. ChangeConfig then carries out the
 * Reset, Apply, Default and Import commands by moving each row's CurrentIndex against its
 * ActiveIndex or DefaultIndex. The combo box in each row is wired when the row loads, and its
 * selection changes run the voltage editability rules and raise Changed with a flag saying whether
 * an editable row now differs. Changes to LocaleName and DisableFunctionFlags replace the header
 * text and set IsEditable false on rows whose ApplicationId the flags select.
 */
using Norrano.ControlHelpers;
using Norrano.EasyTune.Common;
using Norrano.EnvironmentControl.Common;
using Norrano.EasyTune.Common.Overclock.Voltage.Rules;
using MB.TORDARA.EZTune.Languages;
using MB.TORDARA.EZTune.Overclock.BlackList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MB.TORDARA.EZTune.Overclock
{
    /// <summary>
    /// Interaction logic for OverclockPowerAndVoltageTuningPanel.xaml
    /// </summary>
    public partial class OverclockPowerAndVoltageTuningPanel : UserControl
    {
        /// <summary>
        /// Bubbles up the element tree, so any ancestor can listen for changes from this panel; the
        /// args carry the change type and the command that caused it.
        /// </summary>
        public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent("Changed", RoutingStrategy.Bubble, typeof(OverclockConfigurationChangedRoutedEventHandler), typeof(OverclockPowerAndVoltageTuningPanel));
        /// <summary>
        /// Default header text, kept until a locale change replaces it with localized text.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(OverclockPowerAndVoltageTuningPanel), new PropertyMetadata("Power & Voltage"));
        /// <summary>
        /// Voltage rows bound to VoltageListView; InitialConfig creates the collection when null
        /// and later keeps the same instance, copying new data into it.
        /// </summary>
        public static readonly DependencyProperty VoltageConfigsProperty = DependencyProperty.Register("VoltageConfigs", typeof(ControlConfigDataCollection), typeof(OverclockPowerAndVoltageTuningPanel), new PropertyMetadata(null));
        public static readonly DependencyProperty PowerConfigsProperty = DependencyProperty.Register("PowerConfigs", typeof(ControlConfigDataCollection), typeof(OverclockPowerAndVoltageTuningPanel), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to en-US, but WPF does not run the callback for the default value, so Header
        /// keeps its own default until LocaleName is actually set.
        /// </summary>
        public static readonly DependencyProperty LocaleNameProperty = DependencyProperty.Register(nameof(LocaleName), typeof(string), typeof(OverclockPowerAndVoltageTuningPanel), new PropertyMetadata("en-US", OnLocaleNameChanged));
        /// <summary>
        /// Decides which rows InitialConfig(List) keeps and which header key a locale change uses,
        /// so it should be set before either of those runs.
        /// </summary>
        public static readonly DependencyProperty PanelSelectionProperty = DependencyProperty.Register(nameof(PanelSelection), typeof(OverclockTuningPanelTypes), typeof(OverclockPowerAndVoltageTuningPanel), new PropertyMetadata(OverclockTuningPanelTypes.PowerAndVoltage));
        /// <summary>
        /// Recomputed from the merged voltage rows in RenewConfig; outside code can read it but the
        /// wrapper's setter is private.
        /// </summary>
        public static readonly DependencyProperty SafeguardFlagsProperty = DependencyProperty.Register(nameof(SafeguardFlags), typeof(TuningSafeguardFeatures), typeof(OverclockPowerAndVoltageTuningPanel), new PropertyMetadata(TuningSafeguardFeatures.None));
        /// <summary>
        /// Each change sets IsEditable false on the matching rows; flags set before InitialConfig
        /// fills the lists affect nothing, and nothing here makes a row editable again when the
        /// flags drop back to None.
        /// </summary>
        public static readonly DependencyProperty DisableFunctionFlagsProperty = DependencyProperty.Register(nameof(DisableFunctionFlags), typeof(OverclockDisableFunctions), typeof(OverclockPowerAndVoltageTuningPanel), new PropertyMetadata(OverclockDisableFunctions.None, OnDisableFunctionFlagsChanged));

        /// <summary>
        /// Wraps AddHandler and RemoveHandler so subscribers attach to the routed event rather than
        /// to a plain delegate field.
        /// </summary>
        public event OverclockConfigurationChangedRoutedEventHandler Changed
        {
            add { AddHandler(ChangedEvent, value); }
            remove { RemoveHandler(ChangedEvent, value); }
        }
        public string Header {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        public ControlConfigDataCollection VoltageConfigs {
            get { return (ControlConfigDataCollection)GetValue(VoltageConfigsProperty); }
            set { SetValue(VoltageConfigsProperty, value); }
        }
        public ControlConfigDataCollection PowerConfigs {
            get { return (ControlConfigDataCollection)GetValue(PowerConfigsProperty); }
            set { SetValue(PowerConfigsProperty, value); }
        }
        /// <summary>
        /// Set false in the constructor and true on the first Loaded event; design-mode instances
        /// skip both.
        /// </summary>
        public bool HasLoaded { get; set; }
        /// <summary>
        /// Specifies the culture/locale identifier used to retrieve the localized text.
        /// </summary>
        public string LocaleName {
            get { return (string)GetValue(LocaleNameProperty); }
            set { SetValue(LocaleNameProperty, value); }
        }
        /// <summary>
        /// Specifies the indicator to determine specific overclock setting panel.
        /// </summary>
        public OverclockTuningPanelTypes PanelSelection {
            get { return (OverclockTuningPanelTypes)GetValue(PanelSelectionProperty); }
            set { SetValue(PanelSelectionProperty, value); }
        }
        public TuningSafeguardFeatures SafeguardFlags {
            get { return (TuningSafeguardFeatures)GetValue(SafeguardFlagsProperty); }
            private set { SetValue(SafeguardFlagsProperty, value); }
        }
        /// <summary>
        /// Specifies the flags to disable functions.
        /// </summary>
        public OverclockDisableFunctions DisableFunctionFlags {
            get { return (OverclockDisableFunctions)GetValue(DisableFunctionFlagsProperty); }
            set { SetValue(DisableFunctionFlagsProperty, value); }
        }

        public OverclockPowerAndVoltageTuningPanel()
        {
            this.InitializeComponent();

            // In the designer the Loaded and Unloaded handlers are not hooked at all.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.HasLoaded = false;
            this.Loaded += OverclockPowerAndVoltageTuningPanel_Loaded;
            this.Unloaded += OverclockPowerAndVoltageTuningPanel_Unloaded;
        }

        /// <summary>
        /// Splits a mixed list by PanelSelection and passes both halves to the two-list overload.
        /// An empty input returns at once and leaves the current rows untouched. A Power selection
        /// leaves the voltage half empty and a Voltage selection leaves the power half empty; any
        /// other selection passes two empty lists on.
        /// </summary>
        public void InitialConfig(List<TuningConfigData> newConfigs)
        {
            List<TuningConfigData> tmpVoltageConfigs = null;
            List<TuningConfigData> tmpPowerConfigs = null;

            if (newConfigs.Count == 0) { return; }

            tmpVoltageConfigs = new List<TuningConfigData>();
            tmpPowerConfigs = new List<TuningConfigData>();
            switch (PanelSelection) 
            {
                case OverclockTuningPanelTypes.Power:
                    OverclockFind.FilterPower(newConfigs, ref tmpPowerConfigs);
                    break;
                case OverclockTuningPanelTypes.PowerAndVoltage:
                    // The combined panel uses the overloads that also take PanelSelection, unlike
                    // the single-type branches.
                    OverclockFind.FilterVoltage(PanelSelection, newConfigs, ref tmpVoltageConfigs);
                    OverclockFind.FilterPower(PanelSelection, newConfigs, ref tmpPowerConfigs);
                    break;
                case OverclockTuningPanelTypes.Voltage:
                    OverclockFind.FilterVoltage(newConfigs, ref tmpVoltageConfigs);
                    break;
                default:
                    break;
            }

            this.InitialConfig(tmpVoltageConfigs, tmpPowerConfigs);
        }
        /// <summary>
        /// Filters each list again, then either builds the collections and binds the views when
        /// neither view is bound yet, or copies the values into the already bound collections
        /// through RenewConfigEx2.
        /// </summary>
        public void InitialConfig(List<TuningConfigData> sourceVoltageConfigs, List<TuningConfigData> sourcePowerConfigs)
        {
            List<TuningConfigData> tmpVoltageConfigs = null;
            List<TuningConfigData> tmpPowerConfigs = null;

            tmpVoltageConfigs = new List<TuningConfigData>();
            OverclockFind.FilterVoltage(sourceVoltageConfigs, ref tmpVoltageConfigs);

            tmpPowerConfigs = new List<TuningConfigData>();
            OverclockFind.FilterPower(sourcePowerConfigs, ref tmpPowerConfigs);

            #region To fix [EZTuneIII-22]Initial configuration to reset all config, and then recover will cause CRASH issue.
            // Created here so RenewConfig and RefreshVisibility always have collections to fill
            // and count, even when no data arrived.
            if (VoltageConfigs == null) { VoltageConfigs = new ControlConfigDataCollection(); }
            if (PowerConfigs == null) { PowerConfigs = new ControlConfigDataCollection(); }
            // First-time path only; once either view has an ItemsSource, later calls keep the same
            // collection instances so the views and their wired combo boxes are not rebuilt.
            if (this.VoltageListView.ItemsSource == null && this.PowerListView.ItemsSource == null) 
            {
                this.RenewConfig(tmpVoltageConfigs, tmpPowerConfigs); 
                // A type with zero rows is collapsed and a type with rows is shown.
                this.RefreshVisibility();

                // A view whose collection is still empty stays unbound; with both empty, the next
                // call takes this first-time path again.
                if (VoltageConfigs.Count > 0 && this.VoltageListView.ItemsSource == null)
                {
                    this.VoltageListView.ItemsSource = VoltageConfigs;
                }
                if (PowerConfigs.Count > 0 && this.PowerListView.ItemsSource == null)
                {
                    this.PowerListView.ItemsSource = PowerConfigs;
                }
                return;
            }
            #endregion

            // Later calls keep the instances and copy the new values in by index.
            this.RenewConfigEx2(tmpVoltageConfigs, tmpPowerConfigs);
        }
        /// <summary>
        /// Runs a command on the rows already held: Reset returns current choices to the active
        /// ones, Apply makes the current choices active, and Default returns them to the defaults.
        /// Other command types do nothing. bCheckIsEditable4Rest is used only by Reset.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType,
            bool bCheckIsEditable4Rest = true,
            bool bTriggerChangedEvent = true)
        {
            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    this.ResetConfig(bCheckIsEditable4Rest, bTriggerChangedEvent);
                    break;
                case CommandButtonTypes.Apply:
                    this.ApplyConfig(bTriggerChangedEvent);
                    break;
                case CommandButtonTypes.Default:
                    this.ResetDefaultConfig(bTriggerChangedEvent);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Reset and Import both reload rows from newConfigs, but only Import and ImportInternal
        /// then check for edits and raise Changed, combining VoltageChanged and PowerChanged with a
        /// bitwise OR according to which list holds an edited editable row.
        /// </summary>
        public void ChangeConfig(CommandButtonTypes newCommandButtonType, List<TuningConfigData> newConfigs)
        {
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes resultFlag4Voltage = OverclockConfigChangedTypes.Original;
            OverclockConfigChangedTypes resultFlag4Power = OverclockConfigChangedTypes.Original;

            switch (newCommandButtonType)
            {
                case CommandButtonTypes.Reset:
                    this.InitialConfig(newConfigs);
                    break;
                case CommandButtonTypes.Import:
                case CommandButtonTypes.ImportInternal:
                    this.InitialConfig(newConfigs);

                    if (this.CheckChange(VoltageConfigs)) { resultFlag4Voltage = OverclockConfigChangedTypes.VoltageChanged; }
                    if (this.CheckChange(PowerConfigs)) { resultFlag4Power = OverclockConfigChangedTypes.PowerChanged; }

                    resultFlags = resultFlag4Voltage | resultFlag4Power;

                    this.OnChanged(resultFlags, newCommandButtonType);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// True when every row in both lists sits at its DefaultIndex; null or empty lists count as
        /// default, and the power list is not checked once the voltage list fails.
        /// </summary>
        public bool IsDefaultParameters()
        {
            bool bResult = true;

            bResult = this.CheckDefault(VoltageConfigs);
            if (bResult == false)
            {
                return bResult;
            }

            bResult = this.CheckDefault(PowerConfigs);
            return bResult;
        }
        /// <summary>
        /// True when either list has an editable, changed row with a nonzero ApplicationId; voltage
        /// is checked first and a hit there returns without looking at power.
        /// </summary>
        public bool IsChanged()
        {
            bool bResult = false;

            bResult = this.CheckChange(VoltageConfigs);
            if (bResult == true)
            {
                return bResult;
            }

            bResult = this.CheckChange(PowerConfigs);
            return bResult;
        }

        /// <summary>
        /// Wraps the change type and command in event args and raises Changed from this element;
        /// RaiseEvent runs the handlers synchronously on the calling thread.
        /// </summary>
        internal void OnChanged(OverclockConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
        {
            OverclockConfigurationChangedRoutedEventArgs args = new OverclockConfigurationChangedRoutedEventArgs(ChangedEvent, newChangeType, newCommandButtonType);
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Needs both collections to exist, which InitialConfig makes sure of before calling it.
        /// </summary>
        private void RefreshVisibility()
        {
            this.VoltageListView.Visibility = VoltageConfigs.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            this.PowerListView.Visibility = PowerConfigs.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Builds the first set of rows: voltage data is converted to control rows and merged with
        /// the base data into VoltageConfigs, and the merged rows decide SafeguardFlags; power data
        /// is converted directly into PowerConfigs. Each local starts as the property's current
        /// collection before being handed to the converters by ref.
        /// </summary>
        private void RenewConfig(List<TuningConfigData> sourceVoltageConfigs, List<TuningConfigData> sourcePowerConfigs)
        {
            ControlConfigDataCollection tmpControlConfigs = null;
            ControlConfigDataCollection tmpVoltageConfigs = null;

            TuningSafeguardFeatures tmpSafeguardFlags = TuningSafeguardFeatures.None;

            TuningConfigDataConverter tmpConfigDataConverter = new TuningConfigDataConverter();

            #region Voltage
            tmpVoltageConfigs = VoltageConfigs;

            tmpControlConfigs = new ControlConfigDataCollection();
            tmpConfigDataConverter.ToControlConfigData(ref sourceVoltageConfigs, ref tmpControlConfigs);

            OverclockDataConverter.BaseToControlConfigDataEx(sourceVoltageConfigs, tmpControlConfigs, ref tmpVoltageConfigs);

            // The flags come from the voltage rows only, not from the power rows.
            OverclockDataConverter.ToSafeguardFlags(tmpVoltageConfigs, out tmpSafeguardFlags);
            if (SafeguardFlags != tmpSafeguardFlags)
            {
                SafeguardFlags = tmpSafeguardFlags;
            }
            #endregion

            #region Power
            // The voltage-named local now holds PowerConfigs; only the name is carried over from
            // the voltage step.
            tmpVoltageConfigs = PowerConfigs;
            tmpConfigDataConverter.ToControlConfigData(ref sourcePowerConfigs, ref tmpVoltageConfigs);
            #endregion
        }

        /// <summary>
        /// Used once the views are bound: each source list is converted into a scratch collection,
        /// and SyncIndex copies its values into the existing VoltageConfigs or PowerConfigs instead
        /// of replacing them, so the bound views and their wired combo boxes stay in place. Both
        /// calls pass the same three boolean arguments.
        /// </summary>
        private void RenewConfigEx2(List<TuningConfigData> sourceVoltageConfigs, List<TuningConfigData> sourcePowerConfigs)
        {
            ControlConfigDataCollection tmpOriginConfigs = null;
            ControlConfigDataCollection tmpControlConfigs = null;

            TuningConfigDataConverter tmpConfigDataConverter = new TuningConfigDataConverter();

            #region To fix [EZTuneIII-21]It cannot get the correct data after Initial Configuration.
            tmpOriginConfigs = VoltageConfigs;

            tmpControlConfigs = new ControlConfigDataCollection();
            tmpConfigDataConverter.ToControlConfigData(ref sourceVoltageConfigs, ref tmpControlConfigs);
            OverclockSyncData.SyncIndex(tmpControlConfigs, tmpOriginConfigs, true, false, false);

            tmpOriginConfigs = PowerConfigs;

            // The scratch collection is cleared and reused for the power data, which works because
            // the voltage rows were already synced in the step above.
            tmpControlConfigs.Clear();
            tmpConfigDataConverter.ToControlConfigData(ref sourcePowerConfigs, ref tmpControlConfigs);
            OverclockSyncData.SyncIndex(tmpControlConfigs, tmpOriginConfigs, true, false, false);
            #endregion
        }

        /// <summary>
        /// Copies CurrentIndex into ActiveIndex for editable rows only, so rows with IsEditable
        /// false keep their last active value. It has no null check and expects InitialConfig to
        /// have created both lists.
        /// </summary>
        private void ApplyConfig(bool bTriggerChangedEvent = false)
        {
            for (int iIndex = 0; iIndex < VoltageConfigs.Count; iIndex++)
            {
                if (VoltageConfigs[iIndex].IsEditable == true)
                {
                    VoltageConfigs[iIndex].ActiveIndex = VoltageConfigs[iIndex].CurrentIndex;
                }
            }
            for (int iIndex = 0; iIndex < PowerConfigs.Count; iIndex++)
            {
                if (PowerConfigs[iIndex].IsEditable == true)
                {
                    PowerConfigs[iIndex].ActiveIndex = PowerConfigs[iIndex].CurrentIndex;
                }
            }

            if (bTriggerChangedEvent)
            {
                // Reports Original together with the Apply command.
                this.OnChanged(OverclockConfigChangedTypes.Original, CommandButtonTypes.Apply);
            }
        }

        /// <summary>
        /// Moves CurrentIndex back to ActiveIndex. With bCheckIsEditable true only editable rows
        /// are reset, and with false every row is. Each list is skipped when null, and rows already
        /// equal are not written again.
        /// </summary>
        private void ResetConfig(bool bCheckIsEditable, bool bTriggerChangedEvent = false)
        {
            if (VoltageConfigs != null)
            {
                for (int iIndex = 0; iIndex < VoltageConfigs.Count; iIndex++)
                {
                    if ((bCheckIsEditable == false) ||
                        (VoltageConfigs[iIndex].IsEditable == true))
                    {
                        if (VoltageConfigs[iIndex].CurrentIndex != VoltageConfigs[iIndex].ActiveIndex)
                        {
                            VoltageConfigs[iIndex].CurrentIndex = VoltageConfigs[iIndex].ActiveIndex;
                        }
                    }
                }
            }
            if (PowerConfigs != null)
            {
                for (int iIndex = 0; iIndex < PowerConfigs.Count; iIndex++)
                {
                    if ((bCheckIsEditable == false) ||
                        (PowerConfigs[iIndex].IsEditable == true))
                    {
                        if (PowerConfigs[iIndex].CurrentIndex != PowerConfigs[iIndex].ActiveIndex)
                        {
                            PowerConfigs[iIndex].CurrentIndex = PowerConfigs[iIndex].ActiveIndex;
                        }
                    }
                }
            }

            if (bTriggerChangedEvent)
            {
                this.OnChanged(OverclockConfigChangedTypes.Original, CommandButtonTypes.Reset);
            }
        }

        /// <summary>
        /// Moves CurrentIndex to DefaultIndex. Because bIgnoreEditable defaults to true and
        /// ChangeConfig does not pass it, the Default command resets rows with IsEditable false as
        /// well. Both lists must exist.
        /// </summary>
        private void ResetDefaultConfig(bool bTriggerChangedEvent = false, bool bIgnoreEditable = true)
        {
            for (int iIndex = 0; iIndex < VoltageConfigs.Count; iIndex++)
            {
                if ((bIgnoreEditable == true) ||
                    (VoltageConfigs[iIndex].IsEditable == true))
                {
                    if (VoltageConfigs[iIndex].CurrentIndex != VoltageConfigs[iIndex].DefaultIndex)
                    {
                        VoltageConfigs[iIndex].CurrentIndex = VoltageConfigs[iIndex].DefaultIndex;
                    }
                }
            }
            for (int iIndex = 0; iIndex < PowerConfigs.Count; iIndex++)
            {
                if ((bIgnoreEditable == true) ||
                    (PowerConfigs[iIndex].IsEditable == true))
                {
                    if (PowerConfigs[iIndex].CurrentIndex != PowerConfigs[iIndex].DefaultIndex)
                    {
                        PowerConfigs[iIndex].CurrentIndex = PowerConfigs[iIndex].DefaultIndex;
                    }
                }
            }

            if (bTriggerChangedEvent)
            {
                // Reported as FrequencyChanged together with the Default command.
                this.OnChanged(OverclockConfigChangedTypes.FrequencyChanged, CommandButtonTypes.Default);
            }
        }

        /// <summary>
        /// A list counts as changed when any row is editable, reports IsChanged and has a nonzero
        /// ApplicationId, so rows with ApplicationId 0 never count. A null or empty list gives
        /// false, and the first match ends the scan.
        /// </summary>
        private bool CheckChange(ControlConfigDataCollection targetConfigs)
        {
            bool bResult = false;

            if (targetConfigs == null) { return bResult; }

            foreach (ControlConfigData targetConfig in targetConfigs)
            {
                if ((targetConfig.IsEditable == true) && 
                    (targetConfig.IsChanged == true) &&
                    (targetConfig.ApplicationId != 0x00))
                {
                    bResult = true;

                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Public, unlike CheckChange. Returns true for a null or empty list and otherwise compares
        /// every row, editable or not, stopping at the first whose DefaultIndex differs from
        /// CurrentIndex. Example: rows with (default, current) of (2,2) and (0,3) give false at the
        /// second row.
        /// </summary>
        public bool CheckDefault(ControlConfigDataCollection targetConfigs)
        {
            bool bResult = true;
            int iCount = 0;

            if (targetConfigs == null) { return bResult; }

            if (targetConfigs.Count == 0) { return bResult; }
            
            iCount = targetConfigs.Count;
            bResult = true;
            for (int iIndex = 0; iIndex < iCount; iIndex++)
            {
                if (targetConfigs[iIndex].DefaultIndex != targetConfigs[iIndex].CurrentIndex)
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Finds the row behind the combo box by converting its Tag to an int and looking it up in
        /// the voltage list, then finds the selected text among that row's Parameters and passes
        /// the row's ApplicationId, that parameter and the whole voltage list by ref to
        /// VoltageEditableRule.Change. A failed lookup leaves without changes, and any exception is
        /// swallowed.
        /// </summary>
        private void HandleOverVoltageComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox tmpSender = null;
            int iIndex = -1;
            int iParameterIndex = -1;
            ControlConfigDataCollection tmpVoltageConfigs = null;
            ControlConfigData tmpVoltageConfig = null;

            tmpSender = sender as ComboBox;
            if (tmpSender == null)
            {
                return;
            }

            // Ignores events that only remove a selection.
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            // Nothing to look up while the voltage list is empty.
            if (VoltageConfigs.Count == 0)
            {
                return;
            }

            tmpVoltageConfigs = VoltageConfigs;
            try
            {
                // A result of -1 means no voltage row matched the Tag value.
                iIndex = FindData.IndexOf(Convert.ToInt32(tmpSender.Tag), ref tmpVoltageConfigs);
                if (iIndex == -1)
                {
                    return;
                }

                tmpVoltageConfig = tmpVoltageConfigs[iIndex];
                // The selected item's string form must exactly equal one of the row's Parameters
                // entries.
                iParameterIndex = tmpVoltageConfig.Parameters.IndexOf(e.AddedItems[0].ToString());
                if (iParameterIndex == -1)
                {
                    return;
                }

                VoltageEditableRule.Change(tmpVoltageConfig.ApplicationId, tmpVoltageConfig.Parameters[iParameterIndex], ref tmpVoltageConfigs);
            }
            catch (Exception)
            {
            }
            finally
            {
                // This also runs for the returns inside the try and stops SelectionChanged from
                // bubbling further, but the checks before the try leave the event unhandled.
                e.Handled = true;
            }

            return;
        }

        /// <summary>
        /// Picks the header table and key for the current PanelSelection and sets Header only when
        /// the localized table has that key; a blank locale or an empty table leaves Header
        /// unchanged. The locale string itself is not passed on, because the helpers receive this
        /// control.
        /// </summary>
        private void HandleOnLocaleNameChangedChanged(string newLocaleName)
        {
            Dictionary<string, string> tmpHeaders = null;
            string sHeaderKey = string.Empty;
            string sHeader = string.Empty;

            if (string.IsNullOrEmpty(newLocaleName) || string.IsNullOrWhiteSpace(newLocaleName)) { return; }

            tmpHeaders = new Dictionary<string, string>();
            // The combined type is tested first, so a selection that includes it takes the
            // combined header key before the single-type keys are considered.
            if (this.PanelSelection.HasFlag(OverclockTuningPanelTypes.PowerAndVoltage))
            {
                CulturesHelper.GetOverclockPowerVoltageCategoryText(this, ref tmpHeaders);
                sHeaderKey = "PERFORMANCE_CATEGORY_POWER_AND_VOLTAGE";
            }
            else if (this.PanelSelection.HasFlag(OverclockTuningPanelTypes.Voltage))
            {
                CulturesHelper.GetOverclockVoltageCategoryText(this, ref tmpHeaders);
                sHeaderKey = "PERFORMANCE_CATEGORY_VOLTAGE";
            }
            else if (this.PanelSelection.HasFlag(OverclockTuningPanelTypes.Power))
            {
                CulturesHelper.GetOverclockPowerCategoryText(this, ref tmpHeaders);
                sHeaderKey = "PERFORMANCE_CATEGORY_POWER";
            }
            if (tmpHeaders.Count == 0) { return; }

            if (tmpHeaders.TryGetValue(sHeaderKey, out sHeader))
            {
                this.Header = sHeader;
            }
        }

        /// <summary>
        /// Sends the new flags to the voltage and power handlers, which each map them to a list of
        /// ApplicationIds to lock.
        /// </summary>
        private void HandleOnDisableFunctionFlagsChanged(OverclockDisableFunctions newDisableFuntionFlags)
        {
            // Voltage and power rows are each examined when their list is not null or empty.
            if (this.VoltageConfigs != null && this.VoltageConfigs.Count > 0)
            {
                this.HandleOnDisableFunctionFlagsChanged4Voltage(newDisableFuntionFlags);
            }
            if (this.PowerConfigs != null && this.PowerConfigs.Count > 0)
            {
                this.HandleOnDisableFunctionFlagsChanged4Power(newDisableFuntionFlags);
            }
        }

        /// <summary>
        /// Looks up the voltage ApplicationIds selected by the flags and sets IsEditable false on
        /// every voltage row whose id is in that list; None and an empty id list return early.
        /// Example: if the lookup yields 5 and 9, the rows with ids 5 and 9 lose IsEditable and all
        /// others keep their state.
        /// </summary>
        private void HandleOnDisableFunctionFlagsChanged4Voltage(OverclockDisableFunctions newDisableFuntionFlags)
        {
            List<int> tmpApplicationIds = null;

            if (newDisableFuntionFlags == OverclockDisableFunctions.None) { return; }
            if (this.VoltageConfigs.Count == 0) { return; }

            tmpApplicationIds = new List<int>();
            OverclockMbBlackListHelper.GetVoltageApplicationId(newDisableFuntionFlags, ref tmpApplicationIds);
            if (tmpApplicationIds.Count == 0) { return; }

            foreach (ControlConfigData voltageConfig in this.VoltageConfigs)
            {
                if (tmpApplicationIds.IndexOf(voltageConfig.ApplicationId) != -1)
                {
                    voltageConfig.IsEditable = false;
                }
            }
        }

        /// <summary>
        /// Does the same lookup and lock as the voltage handler, using the power id list and
        /// PowerConfigs; the loop variable keeps its voltage name.
        /// </summary>
        private void HandleOnDisableFunctionFlagsChanged4Power(OverclockDisableFunctions newDisableFuntionFlags)
        {
            List<int> tmpApplicationIds = null;

            if (newDisableFuntionFlags == OverclockDisableFunctions.None) { return; }
            if (this.PowerConfigs.Count == 0) { return; }

            tmpApplicationIds = new List<int>();
            OverclockMbBlackListHelper.GetPowerApplicationId(newDisableFuntionFlags, ref tmpApplicationIds);
            if (tmpApplicationIds.Count == 0) { return; }

            foreach (ControlConfigData voltageConfig in this.PowerConfigs)
            {
                if (tmpApplicationIds.IndexOf(voltageConfig.ApplicationId) != -1)
                {
                    voltageConfig.IsEditable = false;
                }
            }
        }

        /// <summary>
        /// Records the first load; later Loaded events leave the flag as it is.
        /// </summary>
        private void OverclockPowerAndVoltageTuningPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.HasLoaded == false)
            {
                this.HasLoaded = true;
            }
        }
        private void OverclockPowerAndVoltageTuningPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Hooks the first ComboBox in the row's visual tree to a selection handler chosen by the
        /// row's Type: Ratio, Bclk, FhaeDdr and PowerLimit rows go to
        /// PowerComboBox_SelectionChanged, and AuxVoltage rows go to
        /// OverVoltageComboBox_SelectionChanged. Other types get no handler, and rows without a
        /// ControlConfigData DataContext are skipped.
        /// </summary>
        private void ListViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            ListViewItem tmpSender = null;
            ControlConfigData tmpControlConfigData = null;
            ComboBox tmpComboBox = null;

            tmpSender = sender as ListViewItem;
            if (tmpSender == null)
            {
                return;
            }

            tmpControlConfigData = tmpSender.DataContext as ControlConfigData;
            if (tmpControlConfigData == null)
            {
                return;
            }

            switch (tmpControlConfigData.Type)
            {
                case TuningConfigDataType.Ratio:
                case TuningConfigDataType.Bclk:
                case TuningConfigDataType.FhaeDdr:
                case TuningConfigDataType.PowerLimit:
                    tmpComboBox = VisualControlHelper.GetVisualChild<ComboBox>(tmpSender);
                    if (tmpComboBox != null)
                    {
                        tmpComboBox.SelectionChanged += new SelectionChangedEventHandler(PowerComboBox_SelectionChanged);
                    }
                    break;
                case TuningConfigDataType.AuxVoltage:
                    tmpComboBox = VisualControlHelper.GetVisualChild<ComboBox>(tmpSender);
                    if (tmpComboBox != null)
                    {
                        tmpComboBox.SelectionChanged += new SelectionChangedEventHandler(OverVoltageComboBox_SelectionChanged);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the handler for AuxVoltage and PowerLimit rows; delegates compare equal by
        /// target and method, so the new delegate instance removes the one added in
        /// ListViewItem_Loaded.
        /// </summary>
        private void ListViewItem_Unloaded(object sender, RoutedEventArgs e)
        {
            ListViewItem tmpSender = null;
            ControlConfigData tmpControlConfigData = null;
            ComboBox tmpComboBox = null;

            tmpSender = sender as ListViewItem;
            if (tmpSender == null)
            {
                return;
            }

            tmpControlConfigData = tmpSender.DataContext as ControlConfigData;
            if (tmpControlConfigData == null)
            {
                return;
            }

            if (tmpControlConfigData.Type == TuningConfigDataType.AuxVoltage)
            {
                tmpComboBox = VisualControlHelper.GetVisualChild<ComboBox>(tmpSender);
                if (tmpComboBox != null)
                {
                    tmpComboBox.SelectionChanged -= new SelectionChangedEventHandler(OverVoltageComboBox_SelectionChanged);
                }
            }
            if (tmpControlConfigData.Type == TuningConfigDataType.PowerLimit)
            {
                tmpComboBox = VisualControlHelper.GetVisualChild<ComboBox>(tmpSender);
                if (tmpComboBox != null)
                {
                    tmpComboBox.SelectionChanged -= new SelectionChangedEventHandler(PowerComboBox_SelectionChanged);
                }
            }
        }

        /// <summary>
        /// Runs the voltage rules first and then, if the panel is enabled, queues the change check
        /// on the application dispatcher at Normal priority. Changed therefore fires after the
        /// current selection handling has finished and sees the rows as the rules left them, with
        /// VoltageChanged when an editable voltage row differs and Original otherwise.
        /// </summary>
        private void OverVoltageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OverclockConfigChangedTypes resultFlags = OverclockConfigChangedTypes.Original;

            if (sender is ComboBox == false)
            {
                return;
            }

            // The rules run even when the panel is disabled; only the event is suppressed.
            this.HandleOverVoltageComboBoxSelectionChanged(sender, e);
            if (this.IsEnabled == false)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new Action(
                () =>
                {
                    if (this.CheckChange(VoltageConfigs))
                    {
                        resultFlags = OverclockConfigChangedTypes.VoltageChanged;
                    }

                    this.OnChanged(resultFlags, CommandButtonTypes.None);
                }
                ));
        }
        /// <summary>
        /// Raises Changed synchronously with PowerChanged or Original and no command. Unlike the
        /// voltage handler it runs no rules and does not mark the event handled, and its check
        /// looks only at PowerConfigs.
        /// </summary>
        private void PowerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OverclockConfigChangedTypes resultFlag = OverclockConfigChangedTypes.Original;

            if (sender is ComboBox == false)
            {
                return;
            }

            if (this.IsEnabled == false)
            {
                return;
            }

            if (this.CheckChange(PowerConfigs))
            {
                resultFlag = OverclockConfigChangedTypes.PowerChanged;
            }

            this.OnChanged(resultFlag);
        }

        /// <summary>
        /// Static callback for LocaleName: forwards the new value to the instance handler and
        /// swallows any exception, so a failed lookup leaves the previous Header in place.
        /// </summary>
        private static void OnLocaleNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockPowerAndVoltageTuningPanel sender = null;
            string sLocaleName = string.Empty;

            sender = obj as OverclockPowerAndVoltageTuningPanel;
            if (sender == null)
            {
                return;
            }

            try
            {
                sLocaleName = (string)args.NewValue;
                sender.HandleOnLocaleNameChangedChanged(sLocaleName);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Static callback for DisableFunctionFlags: casts the new value and forwards it,
        /// discarding any exception so it never reaches the code that set the property.
        /// </summary>
        private static void OnDisableFunctionFlagsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockPowerAndVoltageTuningPanel sender = null;
            OverclockDisableFunctions newDisableFuntionFlags = OverclockDisableFunctions.None;
            
            sender = obj as OverclockPowerAndVoltageTuningPanel;
            if (sender == null)
            {
                return;
            }

            try
            {
                newDisableFuntionFlags = (OverclockDisableFunctions)args.NewValue;
                sender.HandleOnDisableFunctionFlagsChanged(newDisableFuntionFlags);
            }
            catch (Exception)
            {
            }
        }
    }
}
