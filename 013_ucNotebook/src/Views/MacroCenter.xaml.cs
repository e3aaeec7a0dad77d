/*
 * Code-behind for a user control that switches its resource dictionaries to match a UI culture:
 * one merged dictionary supplies the styles and a second supplies the language strings. The
 * record, stop, clear-all and apply button handlers do nothing.
 */
using ucNotebook.Global;
using CoreFrame;
using GBT_Comm_Fun;
using System;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using KeyboardDomainLogic;
using System.Windows.Interop;
using HWND = System.IntPtr;

using KeyboardNotifyAndMessage;
using System.Windows.Threading;
using Color_Setting_Usercontrol;
using ucNotebook.ViewModels;
using ucNotebook.Service;
using ucNotebook.Models;

namespace ucNotebook.Views
{
    /// <summary>
    /// MacroCenter.xaml 的互動邏輯
    /// </summary>
    public partial class MacroCenter : UserControl
    {
        public void UICulture(string CurrentUICulture)
        {
            // Clearing first means a repeated call replaces the style and language dictionaries
            // instead of stacking more of them.
            this.Resources.MergedDictionaries.Clear();

            ResourceDictionary tempRd1 = new ResourceDictionary();
            // en-US uses the unsuffixed style file; any other culture, e.g. zh-TW, maps to
            // UIStyle_zh-TW.xaml.
            if (CurrentUICulture == "en-US")
            {
                tempRd1.Source = new Uri("/ucNotebook;component/Styles/UIStyle.xaml", UriKind.Relative);
            }
            else
            {
                try
                {
                    tempRd1.Source = new Uri("/ucNotebook;component/Styles/UIStyle_" + CurrentUICulture + ".xaml", UriKind.Relative);
                }
                catch
                {
                    // If the culture-specific style file cannot be loaded, the culture is reset
                    // here so the language dictionary below also falls back to en-US.
                    CurrentUICulture = "en-US";
                    tempRd1.Source = new Uri("/ucNotebook;component/Styles/UIStyle.xaml", UriKind.Relative);
                }
            }
            this.Resources.MergedDictionaries.Add(tempRd1);

            ResourceDictionary tempRd2 = new ResourceDictionary();
            tempRd2.Source = new Uri("/ucNotebook;component/Langs/" + CurrentUICulture + ".xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(tempRd2);
        }
        public MacroCenter()
        {
            InitializeComponent();
        }

        private void recordClicked(object sender, RoutedEventArgs e)
        {
        }
        private void recordStopClicked(object sender, RoutedEventArgs e)
        {
        }
        private void clearAllClicked(object sender, RoutedEventArgs e)
        {
        }
        private void applyClicked(object sender, RoutedEventArgs e)
        {
        }

    }
}
