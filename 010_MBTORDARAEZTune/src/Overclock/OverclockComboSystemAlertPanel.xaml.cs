/*
 * Hosts three child alert-range panels (fan, temperature, voltage) and a Default/Reset/Apply
 * button bar, and keeps the panel's configuration lists and the children in step. Assigning a new
 * non-empty list to a Configurations property initialises the matching child. ChangeConfig sends
 * Reset, Default or Apply to the children that PanelFlags enables, and Apply first copies each
 * child's edits back into those lists. The children's Changed events are merged into one set of
 * change flags that drives which buttons are enabled. On first load the panel stays disabled until
 * a timer sees it visible with voltage data present.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using MB.TORDARA.EZTune.Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MB.TORDARA.EZTune.Overclock
{
	/// <summary>
	/// Interaction logic for OverclockComboSystemAlertPanel.xaml
	/// </summary>
	public partial class OverclockComboSystemAlertPanel : UserControl
	{
		#region Routed Events

		/// <summary>
		/// Bubbling routed events let an ancestor element handle configuration changes and button
		/// clicks without holding a reference to this panel; each CLR event wrapper below only
		/// forwards to AddHandler or RemoveHandler.
		/// </summary>
		public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent("Changed", RoutingStrategy.Bubble, typeof(OverclockConfigurationChangedRoutedEventHandler), typeof(OverclockComboSystemAlertPanel));
		public static readonly RoutedEvent ApplyButtonClickEvent = EventManager.RegisterRoutedEvent("ApplyButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OverclockComboSystemAlertPanel));
		public static readonly RoutedEvent DefaultButtonClickEvent = EventManager.RegisterRoutedEvent("DefaultButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OverclockComboSystemAlertPanel));
		public static readonly RoutedEvent ResetButtonClickEvent = EventManager.RegisterRoutedEvent("ResetButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OverclockComboSystemAlertPanel));

		/// <summary>
		/// Raised through OnChanged, whose arguments carry both the change flags and the button
		/// type that caused the change.
		/// </summary>
		public event OverclockConfigurationChangedRoutedEventHandler Changed
		{
			add
			{
				AddHandler(ChangedEvent, value);
			}

			remove
			{
				RemoveHandler(ChangedEvent, value);
			}
		}

		/// <summary>
		/// The panel does not apply anything when this event is raised; values are applied only
		/// when some caller passes an apply command to ChangeConfig.
		/// </summary>
		public event RoutedEventHandler ApplyButtonClick
		{
			add
			{
				AddHandler(ApplyButtonClickEvent, value);
			}

			remove
			{
				RemoveHandler(ApplyButtonClickEvent, value);
			}
		}

		/// <summary>
		/// The Default button's own click handler calls ChangeConfig directly instead of raising
		/// this event.
		/// </summary>
		public event RoutedEventHandler DefaultButtonClick
		{
			add
			{
				AddHandler(DefaultButtonClickEvent, value);
			}

			remove
			{
				RemoveHandler(DefaultButtonClickEvent, value);
			}
		}

		/// <summary>
		/// The Reset button's own click handler calls ChangeConfig directly instead of raising this
		/// event.
		/// </summary>
		public event RoutedEventHandler ResetButtonClick
		{
			add
			{
				AddHandler(ResetButtonClickEvent, value);
			}

			remove
			{
				RemoveHandler(ResetButtonClickEvent, value);
			}
		}

		#endregion

		#region Dependency Properties

		/// <summary>
		/// The change callback passes a new non-empty list to the voltage child's InitialConfig.
		/// Apply writes voltage values back into this same list object, and its Count decides
		/// whether ResetTimer_Tick re-enables the panel.
		/// </summary>
		public static readonly DependencyProperty VoltageConfigurationsProperty =
			DependencyProperty.Register("VoltageConfigurations",
				typeof(List<SystemAlertDataConfig>), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata(null, OnVoltageConfigurationsPropertyChanged));

		/// <summary>
		/// No change callback is registered, so assigning a default list never touches the child
		/// panels.
		/// </summary>
		public static readonly DependencyProperty VoltageDefaultConfigurationsProperty =
			DependencyProperty.Register("VoltageDefaultConfigurations",
				typeof(List<SystemAlertDataConfig>), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata(null));

		/// <summary>
		/// Works like the voltage list: a new non-empty list initialises the temperature child, and
		/// Apply writes the child's values back into it.
		/// </summary>
		public static readonly DependencyProperty TemperatureConfigurationsProperty =
			DependencyProperty.Register("TemperatureConfigurations",
				typeof(List<SystemAlertDataConfig>), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata(null, OnTemperatureConfigurationsPropertyChanged));

		public static readonly DependencyProperty TemperatureDefaultConfigurationsProperty =
			DependencyProperty.Register("TemperatureDefaultConfigurations",
				typeof(List<SystemAlertDataConfig>), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata(null));

		/// <summary>
		/// Works like the voltage list: a new non-empty list initialises the fan child, and Apply
		/// writes the child's values back into it.
		/// </summary>
		public static readonly DependencyProperty FanConfigurationsProperty =
			DependencyProperty.Register("FanConfigurations",
				typeof(List<SystemAlertDataConfig>), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata(null, OnFanConfigurationsPropertyChanged));

		public static readonly DependencyProperty FanDefaultConfigurationsProperty =
			DependencyProperty.Register("FanDefaultConfigurations",
				typeof(List<SystemAlertDataConfig>), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata(null));

		/// <summary>
		/// Only replacing the list with a different object runs the change callback; adding to or
		/// editing the existing list leaves the child panel as it is.
		/// </summary>
		public List<SystemAlertDataConfig> VoltageConfigurations
		{
			get
			{
				return (List<SystemAlertDataConfig>)GetValue(VoltageConfigurationsProperty);
			}

			set
			{
				SetValue(VoltageConfigurationsProperty, value);
			}
		}

		public List<SystemAlertDataConfig> VoltageDefaultConfigurations
		{
			get
			{
				return (List<SystemAlertDataConfig>)GetValue(VoltageDefaultConfigurationsProperty);
			}

			set
			{
				SetValue(VoltageDefaultConfigurationsProperty, value);
			}
		}

		public List<SystemAlertDataConfig> TemperatureConfigurations
		{
			get
			{
				return (List<SystemAlertDataConfig>)GetValue(TemperatureConfigurationsProperty);
			}

			set
			{
				SetValue(TemperatureConfigurationsProperty, value);
			}
		}

		public List<SystemAlertDataConfig> TemperatureDefaultConfigurations
		{
			get
			{
				return (List<SystemAlertDataConfig>)GetValue(TemperatureDefaultConfigurationsProperty);
			}

			set
			{
				SetValue(TemperatureDefaultConfigurationsProperty, value);
			}
		}

		public List<SystemAlertDataConfig> FanConfigurations
		{
			get
			{
				return (List<SystemAlertDataConfig>)GetValue(FanConfigurationsProperty);
			}

			set
			{
				SetValue(FanConfigurationsProperty, value);
			}
		}

		public List<SystemAlertDataConfig> FanDefaultConfigurations
		{
			get
			{
				return (List<SystemAlertDataConfig>)GetValue(FanDefaultConfigurationsProperty);
			}

			set
			{
				SetValue(FanDefaultConfigurationsProperty, value);
			}
		}

        /// <summary>
        /// Set to true on the first Loaded event, so the disable-and-wait timer starts only once
        /// per instance even if the control is unloaded and loaded again.
        /// </summary>
        public bool HasLoaded { get; set; }

		#endregion

		/// <summary>
		/// WPF runs the change callback only when the value actually changes, so button captions
		/// are localised only once LocaleName is set to something other than its current value;
		/// leaving it at "en-US" keeps the buttons' existing captions.
		/// </summary>
		public static readonly DependencyProperty LocaleNameProperty =
			DependencyProperty.Register("LocaleName",
				typeof(string), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata("en-US", OnLocaleNamePropertyChanged));

		/// <summary>
		/// Most operations include a child only when PanelFlags contains that child's
		/// PanelSelection flag, and the default enables all three alert kinds.
		/// RefreshHardwareMonitor and the child Changed handlers do not consult it.
		/// </summary>
		public static readonly DependencyProperty PanelFlagsProperty =
			DependencyProperty.Register("PanelFlags",
				typeof(OverclockTuningPanelTypes), typeof(OverclockComboSystemAlertPanel),
				new PropertyMetadata(OverclockTuningPanelTypes.VoltageAlert |
									OverclockTuningPanelTypes.TemperatureAlert |
									OverclockTuningPanelTypes.FanAlert));

		public string LocaleName
		{
			get
			{
				return (string)GetValue(LocaleNameProperty);
			}

			set
			{
				SetValue(LocaleNameProperty, value);
			}
		}

		public OverclockTuningPanelTypes PanelFlags
		{
			get
			{
				return (OverclockTuningPanelTypes)GetValue(PanelFlagsProperty);
			}

			set
			{
				SetValue(PanelFlagsProperty, value);
			}
		}

		public OverclockComboSystemAlertPanel()
		{
			// Must run first so the child panels and buttons exist before EnableButton reads them;
			// in design mode everything after it is skipped.
			this.InitializeComponent();
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			this.HasLoaded = false;
			// Assigning fresh empty lists runs the change callbacks, but the handlers return at
			// once on an empty list, so no child is initialised here. The voltage and temperature
			// default lists stay null.
			this.VoltageConfigurations = new List<SystemAlertDataConfig>();
			this.TemperatureConfigurations = new List<SystemAlertDataConfig>();
			this.FanConfigurations = new List<SystemAlertDataConfig>();
			this.FanDefaultConfigurations = new List<SystemAlertDataConfig>();
			// Starting state with nothing changed: Reset and Apply are disabled, and Default is
			// enabled only if some enabled child is away from its defaults.
			EnableButton(OverclockConfigChangedTypes.Original, CommandButtonTypes.None);

			this.Loaded += OverclockComboSystemAlertPanel_Loaded;
			this.Unloaded += OverclockComboSystemAlertPanel_Unloaded;

		}
		/// <summary>
		/// Forwards the same readings to all three children whatever PanelFlags says; a null or
		/// empty list is ignored, so the children keep their last readings.
		/// </summary>
		public void RefreshHardwareMonitor(List<HardwareMonitoredData> newHardwareMonitoredDatas)
		{
			if (newHardwareMonitoredDatas == null ||
				newHardwareMonitoredDatas.Count == 0)
			{
				return;
			}
			this.UcSAFanRangePanel.RefreshHardwareMonitor(newHardwareMonitoredDatas);
			this.UcSATemperatureRangePanel.RefreshHardwareMonitor(newHardwareMonitoredDatas);
			this.UcSAVoltageRangePanel.RefreshHardwareMonitor(newHardwareMonitoredDatas);
		}
		/// <summary>
		/// Only the apply branch resets the buttons here: after an apply nothing counts as changed,
		/// so EnableButton(Original, None) disables Reset and Apply. The Reset and Default branches
		/// leave button state to the child Changed handlers. The combined Reset | Default value,
		/// and any other value, does nothing.
		/// </summary>
		public void ChangeConfig(CommandButtonTypes newCommandButtonType)
		{
			OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;
			CommandButtonTypes newParentCommandButtonType = CommandButtonTypes.None;

			switch (newCommandButtonType)
			{
				case CommandButtonTypes.Reset:
					ResetConfig();
					break;
				case CommandButtonTypes.Apply:
				// Both apply commands go through ApplyConfig, which decides whether the children
				// are also told to apply.
				case CommandButtonTypes.Apply4SyncCurrentValue:
					ApplyConfig(newCommandButtonType);
					this.EnableButton(newChangeType, newParentCommandButtonType);
					break;
				case CommandButtonTypes.Default:
					ResetDefaultConfig();
					break;
				case CommandButtonTypes.Reset | CommandButtonTypes.Default:
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Checks fan, then temperature, then voltage, and returns false at the first enabled child
		/// that is not at its defaults; if no child is enabled, it returns true. Example: fan at
		/// defaults and temperature not gives false without querying voltage.
		/// </summary>
		public bool IsDefaultParameters()
		{
			bool bRet = true;

			if (this.PanelFlags.HasFlag(this.UcSAFanRangePanel.PanelSelection))
			{
				bRet = this.UcSAFanRangePanel.IsDefaultParameters();
				if (!bRet)
				{
					return bRet;
				}
			}
			if (this.PanelFlags.HasFlag(this.UcSATemperatureRangePanel.PanelSelection))
			{
				bRet = this.UcSATemperatureRangePanel.IsDefaultParameters();
				if (!bRet)
				{
					return bRet;
				}
			}
			if (this.PanelFlags.HasFlag(this.UcSAVoltageRangePanel.PanelSelection))
			{
				bRet = this.UcSAVoltageRangePanel.IsDefaultParameters();
				return bRet;
			}

			return bRet;
		}
		/// <summary>
		/// Unlike IsDefaultParameters, this queries every enabled child and ORs each changed
		/// child's flag into pCurrentChangedType. Example: fan and voltage changed yields
		/// SAFanChanged | SAVoltageChanged and returns true.
		/// </summary>
		public bool IsChanged(out OverclockConfigChangedTypes pCurrentChangedType)
		{
			bool bRet = false;

			pCurrentChangedType = OverclockConfigChangedTypes.Original;

			if (this.PanelFlags.HasFlag(this.UcSAFanRangePanel.PanelSelection))
			{
				bRet = this.UcSAFanRangePanel.IsChanged();
				if (bRet)
				{
					pCurrentChangedType |= OverclockConfigChangedTypes.SAFanChanged;
				}
			}

			if (this.PanelFlags.HasFlag(this.UcSATemperatureRangePanel.PanelSelection))
			{
				bRet = this.UcSATemperatureRangePanel.IsChanged();
				if (bRet)
				{
					pCurrentChangedType |= OverclockConfigChangedTypes.SATemperatureChanged;
				}
			}

			if (this.PanelFlags.HasFlag(this.UcSAVoltageRangePanel.PanelSelection))
			{
				bRet = this.UcSAVoltageRangePanel.IsChanged();
				if (bRet)
				{
					pCurrentChangedType |= OverclockConfigChangedTypes.SAVoltageChanged;
				}
			}
			// The per-child results above are overwritten, so the return value comes only from the
			// combined flags.
			bRet = pCurrentChangedType != OverclockConfigChangedTypes.Original;
			return bRet;
		}
		/// <summary>
		/// Bubbles ChangedEvent from this panel with the given flags; the button type defaults to
		/// None when omitted.
		/// </summary>
		internal void OnChanged(OverclockConfigChangedTypes newChangeType,
								CommandButtonTypes newCommandButtonType = CommandButtonTypes.None)
		{
			OverclockConfigurationChangedRoutedEventArgs args = new OverclockConfigurationChangedRoutedEventArgs(OverclockComboSystemAlertPanel.ChangedEvent, newChangeType, newCommandButtonType);
			this.RaiseEvent(args);

		}
		/// <summary>
		/// Raises a fresh ApplyButtonClickEvent with this panel as the source; the incoming sender
		/// and args are not passed on.
		/// </summary>
		internal void OnApplyButtonClick(object sender, RoutedEventArgs e)
		{
			RoutedEventArgs args = new RoutedEventArgs(OverclockComboSystemAlertPanel.ApplyButtonClickEvent);
			this.RaiseEvent(args);
		}
		internal void OnDefaultButtonClick(object sender, RoutedEventArgs e)
		{
			RoutedEventArgs args = new RoutedEventArgs(OverclockComboSystemAlertPanel.DefaultButtonClickEvent);
			this.RaiseEvent(args);
		}
		internal void OnResetButtonClick(object sender, RoutedEventArgs e)
		{
			RoutedEventArgs args = new RoutedEventArgs(OverclockComboSystemAlertPanel.ResetButtonClickEvent);
			this.RaiseEvent(args);
		}
		/// <summary>
		/// Works in two phases. First, each enabled child's Configs are copied into the matching
		/// list by SyncConfig, with the overload chosen by the compile-time type of that child's
		/// Configs. Second, only for plain Apply, each enabled child receives ChangeConfig(Apply).
		/// With Apply4SyncCurrentValue the lists are updated but the children are not told to
		/// apply. Any other command returns immediately.
		/// </summary>
		private void ApplyConfig(CommandButtonTypes newCommandButtonType)
		{
			CommandButtonTypes childAction = CommandButtonTypes.Apply;
			bool bSyncActiveValue = false;

			if (newCommandButtonType != CommandButtonTypes.Apply4SyncCurrentValue &&
				newCommandButtonType != CommandButtonTypes.Apply)
			{
				return;
			}

			bSyncActiveValue = (newCommandButtonType == CommandButtonTypes.Apply) ? true : false;

			if (this.PanelFlags.HasFlag(this.UcSAFanRangePanel.PanelSelection))
			{
				SyncConfig(this.UcSAFanRangePanel.PanelSelection, this.UcSAFanRangePanel.Configs, bSyncActiveValue);
			}

			if (this.PanelFlags.HasFlag(this.UcSATemperatureRangePanel.PanelSelection))
			{
				SyncConfig(this.UcSATemperatureRangePanel.PanelSelection, this.UcSATemperatureRangePanel.Configs, bSyncActiveValue);
			}

			if (this.PanelFlags.HasFlag(this.UcSAVoltageRangePanel.PanelSelection))
			{
				SyncConfig(this.UcSAVoltageRangePanel.PanelSelection, this.UcSAVoltageRangePanel.Configs, bSyncActiveValue);
			}

			if (bSyncActiveValue)
			{
				if (this.PanelFlags.HasFlag(this.UcSAFanRangePanel.PanelSelection))
				{
					this.UcSAFanRangePanel.ChangeConfig(childAction, true, true);
				}

				if (this.PanelFlags.HasFlag(this.UcSATemperatureRangePanel.PanelSelection))
				{
					this.UcSATemperatureRangePanel.ChangeConfig(childAction, true, true);
				}

				if (this.PanelFlags.HasFlag(this.UcSAVoltageRangePanel.PanelSelection))
				{
					this.UcSAVoltageRangePanel.ChangeConfig(childAction, true, true);
				}
			}
		}

		/// <summary>
		/// Sends Reset to each enabled child in fan, temperature, voltage order; each child decides
		/// what Reset restores.
		/// </summary>
		private void ResetConfig()
		{
			CommandButtonTypes childAction = CommandButtonTypes.Reset;
			if (this.PanelFlags.HasFlag(this.UcSAFanRangePanel.PanelSelection))
			{
				this.UcSAFanRangePanel.ChangeConfig(childAction, true, true);
			}

			if (this.PanelFlags.HasFlag(this.UcSATemperatureRangePanel.PanelSelection))
			{
				this.UcSATemperatureRangePanel.ChangeConfig(childAction, true, true);
			}

			if (this.PanelFlags.HasFlag(this.UcSAVoltageRangePanel.PanelSelection))
			{
				this.UcSAVoltageRangePanel.ChangeConfig(childAction, true, true);
			}
		}
		/// <summary>
		/// Sends Default to each enabled child in fan, temperature, voltage order; each child
		/// decides what its defaults are.
		/// </summary>
		private void ResetDefaultConfig()
		{
			CommandButtonTypes childAction = CommandButtonTypes.Default;
			if (this.PanelFlags.HasFlag(this.UcSAFanRangePanel.PanelSelection))
			{
				this.UcSAFanRangePanel.ChangeConfig(childAction, true, true);
			}

			if (this.PanelFlags.HasFlag(this.UcSATemperatureRangePanel.PanelSelection))
			{
				this.UcSATemperatureRangePanel.ChangeConfig(childAction, true, true);
			}

			if (this.PanelFlags.HasFlag(this.UcSAVoltageRangePanel.PanelSelection))
			{
				this.UcSAVoltageRangePanel.ChangeConfig(childAction, true, true);
			}
		}
		private void SyncConfigPanel(CommandButtonTypes newCommandButtonType, List<SystemAlertDataConfig> newConfigs)
		{
		}
		/// <summary>
		/// The target list is picked by the first flag that matches, checked in fan, temperature,
		/// voltage order, so a value carrying several flags goes to the fan list. A null or empty
		/// source, no matching flag, or a null target list leaves every list unchanged.
		/// </summary>
		private void SyncConfig(OverclockTuningPanelTypes targetPanelType, SystemAlertControlDataConfigCollection sourceConfigDatas, bool bSyncActiveValue)
		{
			SystemAlertControlDataConfigCollection newSourceDatas = null;
			List<SystemAlertDataConfig> newTargetDatas = null;

			if (sourceConfigDatas == null || sourceConfigDatas.Count == 0)
			{
				return;
			}

			newSourceDatas = sourceConfigDatas;

			if (targetPanelType.HasFlag(OverclockTuningPanelTypes.FanAlert))
			{
				newTargetDatas = this.FanConfigurations;
			}
			else if (targetPanelType.HasFlag(OverclockTuningPanelTypes.TemperatureAlert))
			{
				newTargetDatas = this.TemperatureConfigurations;
			}
			else if (targetPanelType.HasFlag(OverclockTuningPanelTypes.VoltageAlert))
			{
				newTargetDatas = this.VoltageConfigurations;
			}

			if (newTargetDatas == null)
			{
				return;
			}

			// The target is the list object held by the dependency property, so in-place changes
			// to it raise no property-changed callback and do not re-initialise the child.
			SystemAlertConverter.ToDataConfig(ref newSourceDatas, ref newTargetDatas);
		}
		/// <summary>
		/// This overload has a target only when the voltage flag is set; a source of this
		/// collection type with any other flag is dropped.
		/// </summary>
		private void SyncConfig(OverclockTuningPanelTypes targetPanelType, SystemAlertRangeSelectionControlDataConfigCollection sourceConfigDatas, bool bSyncActiveValue)
		{
			SystemAlertRangeSelectionControlDataConfigCollection newSourceDatas = null;
			List<SystemAlertDataConfig> newTargetDatas = null;

			if (sourceConfigDatas == null || sourceConfigDatas.Count == 0)
			{
				return;
			}

			newSourceDatas = sourceConfigDatas;

			if (targetPanelType.HasFlag(OverclockTuningPanelTypes.VoltageAlert))
			{
				newTargetDatas = this.VoltageConfigurations;
			}

			if (newTargetDatas == null)
			{
				return;
			}

			SystemAlertConverter.ToDataConfig(ref newSourceDatas, ref newTargetDatas);
		}
		private void SyncConfig(SystemAlertControlDataConfig sourceConfigData, bool bSyncActiveValue)
		{
		}
		private void SyncConfig(List<SystemAlertDataConfig> sourceConfigDatas)
		{
		}
		/// <summary>
		/// Reset and Apply are enabled exactly when the flags differ from Original. Default is
		/// disabled right after a Default command; otherwise it is enabled when some enabled child
		/// is not at its defaults. Example: SAFanChanged with None enables Reset and Apply, and
		/// enables Default if IsDefaultParameters returns false.
		/// </summary>
		private void EnableButton(OverclockConfigChangedTypes newFanConfigChangedType, CommandButtonTypes newCommandButtonType)
		{
			bool bRet = false;

			this.ResetButton.IsEnabled = (newFanConfigChangedType != OverclockConfigChangedTypes.Original) ? true : false;

			if (newCommandButtonType != CommandButtonTypes.None &&
				newCommandButtonType == CommandButtonTypes.Default)
			{
				this.DefaultButton.IsEnabled = false;
			}
			else
			{
				this.DefaultButton.IsEnabled = !this.IsDefaultParameters();
			}

			bRet = (newFanConfigChangedType != OverclockConfigChangedTypes.Original) ? true : false;
			this.ApplyButton.IsEnabled = bRet;
		}
		/// <summary>
		/// A null or empty list returns false without touching the child. An exception from
		/// InitialConfig is swallowed and also gives false, leaving the child in whatever state it
		/// reached.
		/// </summary>
		private bool HandleOnVoltageConfigurationsPropertyChanged(List<SystemAlertDataConfig> newTuningConfigDatas)
		{
			bool bRet = false;

			if (newTuningConfigDatas == null || newTuningConfigDatas.Count == 0)
			{
				return bRet;
			}

			try
			{
				this.UcSAVoltageRangePanel.InitialConfig(newTuningConfigDatas);
				bRet = true;
			}
			catch (Exception)
			{
				bRet = false;
			}
			return bRet;
		}
		/// <summary>
		/// Same rules as the voltage handler, applied to the temperature child.
		/// </summary>
		private bool HandleOnTemperatureConfigurationsPropertyChanged(List<SystemAlertDataConfig> newTuningConfigDatas)
		{
			bool bRet = false;

			if (newTuningConfigDatas == null || newTuningConfigDatas.Count == 0)
			{
				return bRet;
			}

			try
			{
				this.UcSATemperatureRangePanel.InitialConfig(newTuningConfigDatas);
				bRet = true;
			}
			catch (Exception)
			{
				bRet = false;
			}
			return bRet;
		}
		/// <summary>
		/// Same rules as the voltage handler, applied to the fan child.
		/// </summary>
		private bool HandleOnFanConfigurationsPropertyChanged(List<SystemAlertDataConfig> newTuningConfigDatas)
		{
			bool bRet = false;

			if (newTuningConfigDatas == null || newTuningConfigDatas.Count == 0)
			{
				return bRet;
			}

			try
			{
				this.UcSAFanRangePanel.InitialConfig(newTuningConfigDatas);
				bRet = true;
			}
			catch (Exception)
			{
				bRet = false;
			}
			return bRet;
		}
		/// <summary>
		/// Captions come from CulturesHelper for this control. A key missing from the dictionary
		/// leaves that button's caption unchanged, and any exception makes the method return false.
		/// </summary>
		private bool HandleOnLocaleNamePropertyChanged(string newLocaleName)
		{
			bool bRet = false;
			Dictionary<string, string> textInfos = null;
			string textName = string.Empty;
			string text = string.Empty;

			try
			{
				textInfos = new Dictionary<string, string>();

				CulturesHelper.GetCommandButtonText(this, ref textInfos);

				textName = "COMMON_DEFAULT";
				if (textInfos.TryGetValue(textName, out text))
				{
					this.DefaultButton.Content = text;
				}

				textName = "COMMON_RESET";
				if (textInfos.TryGetValue("COMMON_RESET", out text))
				{
					this.ResetButton.Content = text;
				}

				textName = "COMMON_APPLY";
				if (textInfos.TryGetValue("COMMON_APPLY", out text))
				{
					this.ApplyButton.Content = text;
				}

				bRet = true;
			}
			catch (Exception)
			{
				bRet = false;
			}
			return bRet;
		}

		/// <summary>
		/// Runs its body only on the first Loaded event: the panel is disabled and a one-second
		/// timer starts polling. The timer has no field; its only reference is the sender passed to
		/// ResetTimer_Tick.
		/// </summary>
		private void OverclockComboSystemAlertPanel_Loaded(object sender, RoutedEventArgs e)
		{
			if (!this.HasLoaded)
			{
				this.HasLoaded = true;
				if (this.IsEnabled)
				{
					this.IsEnabled = false;
				}

				DispatcherTimer dispatcherTimer = new DispatcherTimer();
				dispatcherTimer.Tick += this.ResetTimer_Tick;
				dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
				dispatcherTimer.Start();

			}
		}
		/// <summary>
		/// While the panel is hidden, the timer keeps ticking. The first tick that finds it visible
		/// stops the timer for good. The panel is re-enabled only if VoltageConfigurations is
		/// non-empty at that moment; otherwise it stays disabled.
		/// </summary>
		private void ResetTimer_Tick(object sender, EventArgs e)
		{
			DispatcherTimer dispatcherTimer = null;
			dispatcherTimer = sender as DispatcherTimer;

			if (dispatcherTimer == null)
			{
				return;
			}

			if (this.IsVisible)
			{
				dispatcherTimer.Stop();
				if (this.VoltageConfigurations.Count > 0 && !this.IsEnabled)
				{
					this.IsEnabled = true;
				}
			}
		}
		private void OverclockComboSystemAlertPanel_Unloaded(object sender, RoutedEventArgs e)
		{
		}
		private void OverclockComboSystemAlertPanel_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}
		/// <summary>
		/// Only raises ApplyButtonClick; it calls no ChangeConfig.
		/// </summary>
		private void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			this.OnApplyButtonClick(sender, e);
		}
		/// <summary>
		/// Acts locally: sends Default to the enabled children without raising DefaultButtonClick.
		/// </summary>
		private void DefaultButton_Click(object sender, RoutedEventArgs e)
		{
			this.ChangeConfig(CommandButtonTypes.Default);
		}
		/// <summary>
		/// Acts locally: sends Reset to the enabled children without raising ResetButtonClick.
		/// </summary>
		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			this.ChangeConfig(CommandButtonTypes.Reset);
		}
		/// <summary>
		/// Maps the fan child's IsChanged result onto its single flag, or Original otherwise;
		/// PanelFlags is not consulted.
		/// </summary>
		private OverclockConfigChangedTypes CheckOutChanged4SAFanRangePanel()
		{
			OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

			if (this.UcSAFanRangePanel.IsChanged())
			{
				newChangeType = OverclockConfigChangedTypes.SAFanChanged;
			}

			return newChangeType;
		}
		private OverclockConfigChangedTypes CheckOutChanged4SATemperatureRangePanel()
		{
			OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

			if (this.UcSATemperatureRangePanel.IsChanged())
			{
				newChangeType = OverclockConfigChangedTypes.SATemperatureChanged;
			}

			return newChangeType;
		}
		/// <summary>
		/// Takes the fan state from the event's ChangeType, queries the other two children, and ORs
		/// the results, so the buttons reflect all three. Example: event Original while voltage is
		/// changed gives SAVoltageChanged, so Reset and Apply stay enabled. A sender that is not an
		/// SAGenericRangePanel is ignored.
		/// </summary>
		private void UcSAFanRangePanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
		{
			OverclockConfigChangedTypes newConfigChangeTypes = OverclockConfigChangedTypes.Original;
			OverclockConfigChangedTypes newConfigChangeTypesTemperatureRangePanel = OverclockConfigChangedTypes.Original;
			newConfigChangeTypesTemperatureRangePanel = OverclockConfigChangedTypes.Original;
			OverclockConfigChangedTypes newConfigChangeTypesVoltageRangePanel = OverclockConfigChangedTypes.Original;

			if (!(sender is SAGenericRangePanel))
			{
				return;
			}

			OverclockConfigChangedTypes newConfigChangeTypesFanRangePanel = e.ChangeType;
			newConfigChangeTypesVoltageRangePanel = this.CheckOutChanged4SAVoltageRangePanel();
			newConfigChangeTypesTemperatureRangePanel = this.CheckOutChanged4SATemperatureRangePanel();

			newConfigChangeTypes = newConfigChangeTypesFanRangePanel |
								newConfigChangeTypesVoltageRangePanel |
								newConfigChangeTypesTemperatureRangePanel;

			this.EnableButton(newConfigChangeTypes, e.ButtonType);
		}
		/// <summary>
		/// Same merge as the fan handler, but the temperature state comes from the event. Senders
		/// that are not an SAGenericRangePanel are ignored.
		/// </summary>
		private void UcSATemperatureRangePanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
		{
			OverclockConfigChangedTypes newConfigChangeTypes = OverclockConfigChangedTypes.Original;
			OverclockConfigChangedTypes newConfigChangeTypesVoltageRangePanel = OverclockConfigChangedTypes.Original;
			newConfigChangeTypesVoltageRangePanel = OverclockConfigChangedTypes.Original;
			OverclockConfigChangedTypes newConfigChangeTypesTemperatureRangePanel = OverclockConfigChangedTypes.Original;

			if (!(sender is SAGenericRangePanel))
			{
				return;
			}

			OverclockConfigChangedTypes newConfigChangeTypesFanRangePanel = this.CheckOutChanged4SAFanRangePanel();
			newConfigChangeTypesVoltageRangePanel = this.CheckOutChanged4SAVoltageRangePanel();
			newConfigChangeTypesTemperatureRangePanel = e.ChangeType;

			newConfigChangeTypes = newConfigChangeTypesFanRangePanel |
								newConfigChangeTypesVoltageRangePanel |
								newConfigChangeTypesTemperatureRangePanel;

			this.EnableButton(newConfigChangeTypes, e.ButtonType);
		}
		/// <summary>
		/// Maps the voltage child's IsChanged result onto SAVoltageChanged, or Original otherwise.
		/// </summary>
		private OverclockConfigChangedTypes CheckOutChanged4SAVoltageRangePanel()
		{
			OverclockConfigChangedTypes newChangeType = OverclockConfigChangedTypes.Original;

			if (this.UcSAVoltageRangePanel.IsChanged())
			{
				newChangeType = OverclockConfigChangedTypes.SAVoltageChanged;
			}

			return newChangeType;
		}
		/// <summary>
		/// Same merge, with the voltage state taken from the event; here the sender must be an
		/// SASegmentRangePanel.
		/// </summary>
		private void UcSAVoltageRangePanel_Changed(object sender, OverclockConfigurationChangedRoutedEventArgs e)
		{
			OverclockConfigChangedTypes newConfigChangeTypes = OverclockConfigChangedTypes.Original;
			OverclockConfigChangedTypes newConfigChangeTypesVoltageRangePanel = OverclockConfigChangedTypes.Original;
			newConfigChangeTypesVoltageRangePanel = OverclockConfigChangedTypes.Original;
			OverclockConfigChangedTypes newConfigChangeTypesTemperatureRangePanel = OverclockConfigChangedTypes.Original;

			if (!(sender is SASegmentRangePanel))
			{
				return;
			}

			OverclockConfigChangedTypes newConfigChangeTypesFanRangePanel = this.CheckOutChanged4SAFanRangePanel();
			newConfigChangeTypesVoltageRangePanel = e.ChangeType;
			newConfigChangeTypesTemperatureRangePanel = this.CheckOutChanged4SATemperatureRangePanel();

			newConfigChangeTypes = newConfigChangeTypesFanRangePanel |
								newConfigChangeTypesVoltageRangePanel |
								newConfigChangeTypesTemperatureRangePanel;

			this.EnableButton(newConfigChangeTypes, e.ButtonType);
		}

		/// <summary>
		/// WPF calls this on the instance whose property changed. Cast and handler exceptions are
		/// swallowed so they never escape the property setter.
		/// </summary>
		private static void OnVoltageConfigurationsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			OverclockComboSystemAlertPanel tuningPanel = null;
			List<SystemAlertDataConfig> newTuningConfigDatas = null;

			tuningPanel = obj as OverclockComboSystemAlertPanel;
			if (tuningPanel == null)
			{
				return;
			}

			try
			{
				newTuningConfigDatas = (List<SystemAlertDataConfig>)args.NewValue;
				tuningPanel.HandleOnVoltageConfigurationsPropertyChanged(newTuningConfigDatas);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Same pattern as the voltage callback, forwarding to the temperature handler.
		/// </summary>
		private static void OnTemperatureConfigurationsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			OverclockComboSystemAlertPanel tuningPanel = null;
			List<SystemAlertDataConfig> newTuningConfigDatas = null;

			tuningPanel = obj as OverclockComboSystemAlertPanel;
			if (tuningPanel == null)
			{
				return;
			}

			try
			{
				newTuningConfigDatas = (List<SystemAlertDataConfig>)args.NewValue;
				tuningPanel.HandleOnTemperatureConfigurationsPropertyChanged(newTuningConfigDatas);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Same pattern as the voltage callback, forwarding to the fan handler.
		/// </summary>
		private static void OnFanConfigurationsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			OverclockComboSystemAlertPanel tuningPanel = null;
			List<SystemAlertDataConfig> newTuningConfigDatas = null;

			tuningPanel = obj as OverclockComboSystemAlertPanel;
			if (tuningPanel == null)
			{
				return;
			}

			try
			{
				newTuningConfigDatas = (List<SystemAlertDataConfig>)args.NewValue;
				tuningPanel.HandleOnFanConfigurationsPropertyChanged(newTuningConfigDatas);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Same pattern as the voltage callback: it casts the new value and forwards it to the
		/// caption handler, swallowing any exception.
		/// </summary>
		private static void OnLocaleNamePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			OverclockComboSystemAlertPanel tuningPanel = null;
			string newlocaleName = null;

			tuningPanel = obj as OverclockComboSystemAlertPanel;
			if (tuningPanel == null)
			{
				return;
			}

			try
			{
				newlocaleName = (string)args.NewValue;
				tuningPanel.HandleOnLocaleNamePropertyChanged(newlocaleName);
			}
			catch (Exception)
			{
			}
		}
	}
}
