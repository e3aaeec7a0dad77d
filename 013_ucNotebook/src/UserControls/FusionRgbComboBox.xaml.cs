/*
 * Shows a combo box of six custom lighting slots, first with fixed English names, then renamed
 * whenever the event aggregator broadcasts the customize-update tag. Each constructed control
 * subscribes to the aggregator's static event, so every instance rebuilds its own list on that
 * message. The selected index survives a rebuild. PackageFamilyName is an integer dependency
 * property defaulting to 0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ucNotebook.ViewModels;
using ucNotebook.Service;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// CustomizeComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class CustomizeComboBox : UserControl
    {
        List<Data> listOfStudents = new List<Data>();

        public CustomizeComboBox()
        {
            this.InitializeComponent();

            listOfStudents.Add(new Data() { Name = "Custom" });
            listOfStudents.Add(new Data() { Name = "Custom 1" });
            listOfStudents.Add(new Data() { Name = "Custom 2" });
            listOfStudents.Add(new Data() { Name = "Custom 3" });
            listOfStudents.Add(new Data() { Name = "Custom 4" });
            listOfStudents.Add(new Data() { Name = "Custom 5" });


            cb1.ItemsSource = listOfStudents;


            FusionEventAggregator.OnMessageTransmitted += this.OnMessageReceived;



        }

        void OnMessageReceived(string message, string data, string data2)
        {

            // Convert.ToInt32 throws on a message that is not a number and returns 0 for null;
            // senders pass the tag as its integer in text, as ZoneGroupViewModel does with
            // ZONE_RGB_CONFIG.
            if (Convert.ToInt32(message) == (int)ucNotebook.Service.FusionService.ENUM_TAG.CUSTOMIZE_UPDATE_SET)
            {

                // The index is saved first because detaching ItemsSource clears the selection;
                // restoring it is valid because the list again holds six items.
                int currentIndex = cb1.SelectedIndex;

                // ItemsSource is detached before the list changes because a plain List raises no
                // change notifications, and reassigning the same reference would not refresh the
                // shown items.
                cb1.ItemsSource = null;
                listOfStudents.Clear();

                // Names come from the rgbTitles entry for the Customize zone: a title T gives T, T
                // 1, T 2, T 3, T 4 and T 5.
                listOfStudents.Add(new Data() { Name = ucNotebook.Service.FusionService.rgbTitles[(int)ucNotebook.Global.ZoneRgb.Customize] });
                listOfStudents.Add(new Data() { Name = ucNotebook.Service.FusionService.rgbTitles[(int)ucNotebook.Global.ZoneRgb.Customize] + " 1" });
                listOfStudents.Add(new Data() { Name = ucNotebook.Service.FusionService.rgbTitles[(int)ucNotebook.Global.ZoneRgb.Customize] + " 2" });
                listOfStudents.Add(new Data() { Name = ucNotebook.Service.FusionService.rgbTitles[(int)ucNotebook.Global.ZoneRgb.Customize] + " 3" });
                listOfStudents.Add(new Data() { Name = ucNotebook.Service.FusionService.rgbTitles[(int)ucNotebook.Global.ZoneRgb.Customize] + " 4" });
                listOfStudents.Add(new Data() { Name = ucNotebook.Service.FusionService.rgbTitles[(int)ucNotebook.Global.ZoneRgb.Customize] + " 5" });

                cb1.ItemsSource = listOfStudents;

                cb1.SelectedIndex = currentIndex;

            }

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

      
        }

        /// <summary>
        /// Registered as an int with default 0 so XAML can set or bind it; the CLR wrapper below
        /// only forwards to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty PackageFamilyNameProperty =
            DependencyProperty.Register("PackageFamilyName", typeof(int), typeof(CustomizeComboBox), new PropertyMetadata(0));
        public int PackageFamilyName
        {
            get { return (int)GetValue(PackageFamilyNameProperty); }
            set { SetValue(PackageFamilyNameProperty, value); }
        }

    }
}
