/*
 * Defines setting items, each tagged with a FunctionId, that can be serialized through data
 * contracts, deep-copied with Clone, and turned into a command string. ToCommand fills the item's
 * CommandFormat with its current state: a 1/0 flag, a numeric value, or one or two selected
 * indexes. Each subclass overrides both Clone and ToCommand and lists every field itself.
 * ToCommand returns null when the format is empty, a selection is unset, or formatting throws.
 */
namespace PelmeZo.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Null is the default Id set by BaseSettingItem's constructor; the data contract serializer
    /// writes enum members by their numeric value, so reordering or inserting members changes what
    /// stored data means.
    /// </summary>
    public enum FunctionId
    {
        Null,
        AiVideoMode,
        AiOledCare,
        AiPowerGear2nd,
        AiDcDisplaySaving,
        AiAwaySaving,
        AiFan,
        AiEyeFocus,
        AiBlurredBG,
        AiNoiseCancel,
        AiRadioAssist,
        AiBoost2nd,
        Wifi,
        NetSmartControl,
        Bluetooth,
        FileDrop,
        AiPrivacyProtect,
        AiPrivacyPeepProof,
        OsdSwitch,
        StorageIndicator,
        ChargeMode,
        NightLight,
        PanelBrightness,
        NbFanControl,
        NbPowerStatus,
        SsdTool,
        BatteryIndicator,
        PowerIndicator,
        BootSound,
        AiAudio,
        NbPowerMode,
        NbSysPerformance,
        NbRgbFusion,
        NbMacro,
        IsReadyToRoll,
        NbKbPwrSave,
    }

    /// <summary>
    /// The KnownType list lets the serializer write and read each derived item through a
    /// BaseSettingItem-typed reference; a new subclass must be added here to round-trip that way.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ToggleSettingItem))]
    [KnownType(typeof(SliderSettingItem))]
    [KnownType(typeof(ComboBoxSettingItem))]
    [KnownType(typeof(PowerComboBoxSettingItem))]
    public class BaseSettingItem : ICloneable
    {
        public BaseSettingItem()
        {
            this.Id = FunctionId.Null;
            this.IsEnabled = false;
            // An empty format makes every subclass's ToCommand return null.
            this.CommandFormat = string.Empty;
        }

        [DataMember]
        public FunctionId Id { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public string CommandFormat { get; set; }

        /// <summary>
        /// Each subclass overrides this so the copy keeps the exact runtime type; a property added
        /// to a subclass must also be copied in that subclass's override.
        /// </summary>
        public virtual object Clone()
        {
            return new BaseSettingItem()
            {
                Id = this.Id,
                IsEnabled = this.IsEnabled,
                CommandFormat = this.CommandFormat,
            };
        }

        /// <summary>
        /// Null means the item produces no command.
        /// </summary>
        public virtual string? ToCommand()
        {
            return null;
        }
    }

    [DataContract]
    public class ToggleSettingItem : BaseSettingItem
    {
        public ToggleSettingItem() : base()
        {
            this.IsChecked = false;
        }

        [DataMember]
        public bool IsChecked { get; set; }

        public override object Clone()
        {
            return new ToggleSettingItem()
            {
                Id = this.Id,
                IsEnabled = this.IsEnabled,
                CommandFormat = this.CommandFormat,
                IsChecked = this.IsChecked,
            };
        }

        public override string? ToCommand()
        {
            string? command = null;

            // Returns null before formatting when no format is configured.
            if (string.IsNullOrEmpty(this.CommandFormat))
            {
                return command;
            }

            try
            {
                // The flag fills placeholder {0}, e.g. format "set {0}" with IsChecked true gives
                // "set 1".
                command = string.Format(this.CommandFormat, this.IsChecked ? "1" : "0");
            }
            catch (Exception)
            {
                // it will happen if the command format is invalid.
                command = null;
            }

            return command;
        }
    }

    [DataContract]
    public class SliderSettingItem : BaseSettingItem
    {
        public SliderSettingItem() : base()
        {
            // Only Value is used by ToCommand; the range and step defaults are carried and cloned
            // but not applied to Value here.
            this.MinValue = 0;
            this.MaxValue = 100;
            this.Value = 0;
            this.StepValue = 1;
        }

        [DataMember]
        public double MinValue { get; set; }

        [DataMember]
        public double MaxValue { get; set; }

        [DataMember]
        public double Value { get; set; }

        [DataMember]
        public double StepValue { get; set; }

        public override object Clone()
        {
            return new SliderSettingItem()
            {
                Id = this.Id,
                IsEnabled = this.IsEnabled,
                CommandFormat = this.CommandFormat,
                MinValue = this.MinValue,
                MaxValue = this.MaxValue,
                Value = this.Value,
                StepValue = this.StepValue,
            };
        }

        public override string? ToCommand()
        {
            string? command = null;

            if (string.IsNullOrEmpty(this.CommandFormat))
            {
                return command;
            }

            try
            {
                // The double is formatted with the current culture, e.g. 42.5 may become "42.5" or
                // "42,5" depending on it.
                command = string.Format(this.CommandFormat, this.Value);
            }
            catch (Exception)
            {
                // it will happen if the command format is invalid.
                command = null;
            }

            return command;
        }
    }

    [DataContract]
    public class ComboBoxSettingItem : BaseSettingItem
    {
        public ComboBoxSettingItem() : base()
        {
            // An empty list with index -1 is the "nothing selected" state that makes ToCommand
            // return null.
            this.Options = new List<string>();
            this.SelectedIndex = -1;
        }

        [DataMember]
        public List<string> Options { get; set; }

        [DataMember]
        public int SelectedIndex { get; set; }

        public override object Clone()
        {
            return new ComboBoxSettingItem()
            {
                Id = this.Id,
                IsEnabled = this.IsEnabled,
                CommandFormat = this.CommandFormat,
                Options = new List<string>(this.Options),
                SelectedIndex = this.SelectedIndex,
            };
        }

        public override string? ToCommand()
        {
            string? command = null;

            if (string.IsNullOrEmpty(this.CommandFormat))
            {
                return command;
            }

            // -1 marks no selection, so no command is produced.
            if (this.SelectedIndex == -1)
            {
                return command;
            }

            try
            {
                // The numeric index is inserted, not the option text, e.g. "mode {0}" with index 2
                // gives "mode 2".
                command = string.Format(this.CommandFormat, this.SelectedIndex);
            }
            catch (Exception)
            {
                // it will happen if the command format is invalid.
                command = null;
            }

            return command;
        }
    }

    [DataContract]
    public class PowerComboBoxSettingItem : ComboBoxSettingItem
    {
        public PowerComboBoxSettingItem() : base()
        {
            // Starts unselected like SelectedIndex, so ToCommand needs both set before it returns
            // a command.
            this.DCSelectedIndex = -1;
        }

        [DataMember]
        public int DCSelectedIndex { get; set; }

        public override object Clone()
        {
            // Copies every field explicitly, since ComboBoxSettingItem.Clone would return the base
            // type and drop DCSelectedIndex.
            return new PowerComboBoxSettingItem()
            {
                Id = this.Id,
                IsEnabled = this.IsEnabled,
                CommandFormat = this.CommandFormat,
                Options = new List<string>(this.Options),
                SelectedIndex = this.SelectedIndex,
                DCSelectedIndex = this.DCSelectedIndex,
            };
        }

        public override string? ToCommand()
        {
            string? command = null;

            if (string.IsNullOrEmpty(this.CommandFormat))
            {
                return command;
            }

            if (this.SelectedIndex == -1)
            {
                return command;
            }

            // Both indexes must be chosen; either one at -1 yields null.
            if (this.DCSelectedIndex == -1)
            {
                return command;
            }

            try
            {
                // SelectedIndex fills {0} and DCSelectedIndex fills {1}, e.g. "pw {0} {1}" with 1
                // and 3 gives "pw 1 3"; a format with only {0} silently ignores the second index.
                command = string.Format(this.CommandFormat, this.SelectedIndex, this.DCSelectedIndex);
            }
            catch (Exception)
            {
                // it will happen if the command format is invalid.
                command = null;
            }

            return command;
        }
    }
}
