/*
 * Shows a row of toggle buttons built from an observable list of patterns and reports clicks.
 * Setting the list property subscribes to its changes, so every change rebuilds all buttons, and
 * selected_Type remembers the chosen pattern across rebuilds so the right button stays checked. A
 * click checks its own button through Set_But_Selected and then raises OnRGBPatternChange. A
 * direct call to Set_But_Selected changes the checks without raising the event. Each button keeps
 * its pattern number in Tag, which both the click handler and Set_But_Selected read back.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Pattern_But_Usercontrol
{
    /// <summary>
    /// A row of toggle buttons, one for each Pattern_Info of Pattern_List_Property. A click
    /// selects the button and raises OnRGBPatternChange; Set_But_Selected only shows.
    /// </summary>
    public partial class Pattern_ButUserControl : UserControl
    {
        public event PatternChangeHandler OnRGBPatternChange;

        private ObservableCollection<Pattern_Info> pattern_List;
        /// <summary>
        /// Starts at -1, so new buttons start unchecked unless a pattern's number is -1.
        /// </summary>
        private int selected_Type = -1;

        public Pattern_ButUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The buttons follow the list as it is cleared and refilled.
        /// </summary>
        public ObservableCollection<Pattern_Info> Pattern_List_Property
        {
            get { return pattern_List; }
            set
            {
                // Unhooks the old list first, so its later changes no longer rebuild this
                // control's buttons.
                if (pattern_List != null)
                    pattern_List.CollectionChanged -= Pattern_List_Changed;
                pattern_List = value;
                if (pattern_List != null)
                    pattern_List.CollectionChanged += Pattern_List_Changed;
                Create_Buttons();
            }
        }

        public void Set_But_Selected(int pattern_Type)
        {
            selected_Type = pattern_Type;
            foreach (ToggleButton but in But_Panel.Children)
                but.IsChecked = (int)but.Tag == pattern_Type;
        }

        /// <summary>
        /// Culture name such as "zh-CN" for the buttons' text.
        /// </summary>
        public void Set_Lang(string culture)
        {
            Language = XmlLanguage.GetLanguage(culture);
        }

        private void Pattern_List_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            Create_Buttons();
        }

        private void Create_Buttons()
        {
            But_Panel.Children.Clear();
            if (pattern_List == null)
                return;
            foreach (Pattern_Info info in pattern_List)
            {
                ToggleButton but = new ToggleButton
                {
                    Content = info.PatternName,
                    Tag = info.PatternType,
                    MinWidth = 90,
                    Height = 30,
                    Margin = new Thickness(4),
                    IsChecked = info.PatternType == selected_Type
                };
                but.Click += But_Click;
                But_Panel.Children.Add(but);
            }
        }

        private void But_Click(object sender, RoutedEventArgs e)
        {
            int pattern_Type = (int)((ToggleButton)sender).Tag;
            // Re-checks the clicked button even when the click toggled it off, and unchecks every
            // button with another number.
            Set_But_Selected(pattern_Type);
            OnRGBPatternChange?.Invoke(this, new PatternEvent(pattern_Type));
        }
    }
}
