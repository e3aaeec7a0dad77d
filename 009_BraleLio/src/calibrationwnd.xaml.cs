/*
 * Drives a three-step calibration of RGB LED strip headers by sending commands to the MB_RGB_Cap
 * object. The constructor loads localized text and then adds one area entry for each header bit
 * set in the static StripCfg, so callers must set StripCfg and szModelName before creating the
 * window. Choosing an area sends corr_step1 for that header and enables the red, green and blue
 * buttons. Each colour click reports the colour with color_see, dims that button and sends the
 * next step command; the click made at step 3 sets DialogResult to true instead. Every command is
 * an RGB_Command serialized to JSON and passed to Get_SetCapability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Pattern_But_Usercontrol;
 

using MB_RGB_Capability;
using GBT_Comm_Fun;
using RgbCommon;

using Norrano.IC.Profile;

namespace BraleLio
{
    /// <summary>
    /// Interaction logic for calibrationwnd.xaml
    /// </summary>
    public partial class CalibrationWnd : Window
    {
        /// <summary>
        /// Current calibration step, from 1 to 3; set to 1 when an area is chosen and raised by
        /// each colour click until it reaches 3.
        /// </summary>
        int corr_step = 1;
        /// <summary>
        /// Bit masks tested against StripCfg; each set bit adds one header to the area list, e.g.
        /// StripCfg = 5 (1 | 4) lists LED_C1 and LED_D1.
        /// </summary>
        const int LED_C1 = 1;
        const int LED_C2 = 2;
        const int LED_D1 = 4;
        const int LED_D2 = 8;

        /// <summary>
        /// Mask read by EnableColorButton: bit 0x01 is red, 0x02 green, 0x04 blue.
        /// </summary>
        int enBtnBit;

        /// <summary>
        /// Read only in the constructor, so it must hold the header mask before the window is
        /// built; 0 leaves the area list empty.
        /// </summary>
        public static int StripCfg = 0;
        /// <summary>
        /// Shown as the window heading and, like StripCfg, read only at construction.
        /// </summary>
        public static string szModelName = "";
        /// <summary>
        /// English defaults that the constructor overwrites with the strings of the active
        /// language.
        /// </summary>
        public static string szStr1 = "STEP 1";
        public static string szStr2 = "STEP 2";
        public static string szStr3 = "STEP 3";
        public static string szStr4 = "PLEASE SELECT AREA TO CALIBRATION";
        public static string szStr5 = "THE RGB HEADER LED STRIP SHOULD LIGHT UP.\nENSURE THAT YOU ARE USING AN RGB LED STRIP AND THAT IT IS PROPERLY CONNECTED.\nPLEASE SELECT COLOR YOU SEE!";

        /// <summary>
        /// Receives every command this window sends.
        /// </summary>
        MB_RGB_Capability.MB_RGB_Cap rgbMBObj;

        string m_sCultrue = "";

        public CalibrationWnd(MB_RGB_Capability.MB_RGB_Cap rgb_cap_obj, string sCultrue)
        {
            InitializeComponent();

            rgbMBObj = rgb_cap_obj;

            m_sCultrue = sCultrue;
            // Must run before the FindResource calls below so that they resolve against the
            // culture dictionary swapped in here.
            ApplyMultiLanguageResource();

            szStr1 = FindResource("Step1_Text") as string;
            szStr2 = FindResource("Step2_Text") as string;
            szStr3 = FindResource("Step3_Text") as string;
            szStr4 = FindResource("S_Area_Text") as string;
            szStr5 = FindResource("Info_Text") as string;
            // The resource text holds line breaks as a literal backslash followed by n; this turns
            // them into real newlines for the TextBlock.
            szStr5 = szStr5.Replace("\\n", "\n");

            txblk_ModelName.Text = szModelName;
            txblk_Step.Text = szStr1;
            txblk_Text1.Text = szStr4;
            txblk_Text2.Text = szStr5;           

            Style itemStyle;
            itemStyle = FindResource("ChangingColorComboBoxItemStyle") as Style;

            // Content is the header name shown to the user; Tag is the short code that the
            // selection handler maps to the parameter of corr_step1.
            if((StripCfg & LED_C1) == LED_C1)
            {
                ComboBoxItem item = new ComboBoxItem();
                
                object content;
                content = FindResource("ChangingColorComboBoxItemStyle");
                item.Content = "LED_C1";
                item.Tag = "C1";
                item.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(item);
            }

            if ((StripCfg & LED_C2) == LED_C2)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "LED_C2";
                item.Tag = "C2";
                item.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(item);
            }

            if ((StripCfg & LED_D1) == LED_D1)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "LED_D1";
                item.Tag = "D1";
                item.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(item);
            }

            if ((StripCfg & LED_D2) == LED_D2)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "LED_D2";
                item.Tag = "D2";
                item.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(item);
            }
        }
        /// <summary>
        /// Called only after corr_step has been raised, so only 2 and 3 occur in practice; step 1
        /// falls to the default and yields an empty string.
        /// </summary>
        private string GetStepStr()
        {
            switch (corr_step)
            {
                case 2:
                    return szStr2;
                case 3:
                    return szStr3;
                default:
                    return "";
            }
        }

        /// <summary>
        /// For en-US the default dictionary is kept as it is; any other culture replaces it with
        /// that culture's string dictionary.
        /// </summary>
        private void ApplyMultiLanguageResource()
        {
            if (m_sCultrue == "en-US")
            {
                return;
            }
            
            try
            {
                var languageDictionary = new ResourceDictionary();
                // Loads Languages/StringResource.<culture>.xaml from this assembly; if that fails,
                // the exception is only logged and the default strings stay in place.
                languageDictionary = (ResourceDictionary)Application.LoadComponent(new Uri(@"/BraleLio;component/Languages/StringResource." + m_sCultrue + ".xaml", UriKind.Relative));
                // Finds the default dictionary by its source path so it can be dropped, leaving
                // the culture dictionary to answer the lookups.
                ResourceDictionary oldDict = (from d in Resources.MergedDictionaries
                                              where d.Source.OriginalString.Equals(@"Languages/StringResource.xaml",StringComparison.CurrentCultureIgnoreCase)
                                              select d).FirstOrDefault();
                if (oldDict != null)
                {
                    Resources.MergedDictionaries.Remove(oldDict);
                }

                Resources.MergedDictionaries.Add(languageDictionary);
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex483]: ApplyMultiLanguageResource(), " + e.Message, false);
            }
        }

        /// <summary>
        /// Sets each colour button from its bit: enabled at full opacity when set, disabled at half
        /// opacity when clear; e.g. 0x05 enables red and blue and dims green.
        /// </summary>
        private void EnableColorButton()
        {
            if ((enBtnBit & 0x01) == 0x01)
            {
                btnRed.IsEnabled = true;
                btnRed.Opacity = 1.0;
            }
            else
            {
                btnRed.IsEnabled = false;
                btnRed.Opacity = 0.5;
            }

            if ((enBtnBit & 0x02) == 0x02)
            {
                btnGreen.IsEnabled = true;
                btnGreen.Opacity = 1.0;
            }
            else
            {
                btnGreen.IsEnabled = false;
                btnGreen.Opacity = 0.5;
            }

            if ((enBtnBit & 0x04) == 0x04)
            {
                btnBlue.IsEnabled = true;
                btnBlue.Opacity = 1.0;
            }
            else
            {
                btnBlue.IsEnabled = false;
                btnBlue.Opacity = 0.5;
            }
        }
        /// <summary>
        /// Handles a choice in the area list: maps the Tag C1, C2, D1 or D2 to the parameter 1 to 4
        /// and starts step 1 for that header; any other tag returns before buttons or commands
        /// change.
        /// </summary>
        private void cmbx_SetLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox SetLanguage_Combobox = sender as ComboBox;
            RGB_Command rgb_command_obj = new RGB_Command();
            string rgb_command_string = "";
            Device_Capability_Desp out_Cap = new Device_Capability_Desp();

            if (SetLanguage_Combobox == null)
                return;
            string tag = (SetLanguage_Combobox.SelectedItem as ComboBoxItem).Tag.ToString();
            switch (tag)
            {
                case "C1":
                    rgb_command_string = "1";
                    break;
                case "C2":
                    rgb_command_string = "2";
                    break;
                case "D1":
                    rgb_command_string = "3";
                    break;
                case "D2":
                    rgb_command_string = "4";
                    break;
                default:
                    return;
            }
            // Re-enables all three colours, so choosing an area again restarts the sequence even
            // in the middle of a run.
            enBtnBit = 0x07;
            EnableColorButton();
             
            rgb_command_obj.szCmd = "corr_step1";
            rgb_command_obj.szParam = rgb_command_string;

            try
            {
                string send_data = Json_Fun.Get_Json_String(rgb_command_obj, typeof(RGB_Command));
                rgbMBObj.Get_SetCapability(send_data, out out_Cap);

                // The step is reset only after the send succeeds; on an exception the message is
                // shown, corr_step keeps its old value and the buttons remain enabled.
                corr_step = 1;
            }                
            catch(Exception ex)
            {
                MessageBox.Show("[ex583]: " + ex.Message);
            }
        }

        /// <summary>
        /// Dispatches on the button's Name, so the XAML names must match these cases; a name that
        /// matches none does nothing.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            RGB_Command rgb_command_obj = new RGB_Command();
            Device_Capability_Desp out_Cap = new Device_Capability_Desp();
            string rgb_command_string="";

            switch (btn.Name)
            {
                case "btnRed":
                    rgb_command_obj.szCmd = "color_see";
                    rgb_command_obj.szParam = "1";
                     
                    rgb_command_string = Json_Fun.Get_Json_String(rgb_command_obj, typeof(RGB_Command));
                    // These sends sit outside any try block, so an exception from serialization or
                    // Get_SetCapability propagates out of this handler.
                    rgbMBObj.Get_SetCapability(rgb_command_string, out out_Cap);
                     
                    btnRed.IsEnabled = false;
                    // Opacity 0.3, lower than the 0.5 EnableColorButton uses, marks a colour
                    // already picked; it stays disabled until an area is chosen again, so one run
                    // takes three different colours.
                    btnRed.Opacity = 0.3;

                    // Trace after choosing an area: the first click raises the step to 2 and sends
                    // corr_step2, the second raises it to 3 and sends corr_step3, and the third
                    // finds step 3 and ends the dialog.
                    if (corr_step < 3)
                    {
                        corr_step++;

                        // The heading is updated before the step command is sent, so it already
                        // shows the new step even if the send fails.
                        txblk_Step.Text = GetStepStr();

                        if(corr_step == 2)
                        {
                            rgb_command_obj.szCmd = "corr_step2";
                            rgb_command_obj.szParam = "";
                        }
                        else
                        {
                            rgb_command_obj.szCmd = "corr_step3";
                            rgb_command_obj.szParam = "";
                        }

                        rgb_command_string = Json_Fun.Get_Json_String(rgb_command_obj, typeof(RGB_Command));
                        rgbMBObj.Get_SetCapability(rgb_command_string, out out_Cap);
                    }
                    else
                    {
                        // Setting DialogResult closes the window and makes ShowDialog return true;
                        // WPF throws if the window was not opened with ShowDialog.
                        this.DialogResult = true;
                    }
                    break;
                // Same sequence as the red case, reporting colour parameter 2.
                case "btnGreen":
                    rgb_command_obj.szCmd = "color_see";
                    rgb_command_obj.szParam = "2";
                     
                    rgb_command_string = Json_Fun.Get_Json_String(rgb_command_obj, typeof(RGB_Command));
                    rgbMBObj.Get_SetCapability(rgb_command_string, out out_Cap);
                     
                    btnGreen.IsEnabled = false;
                    btnGreen.Opacity = 0.3;

                    if (corr_step < 3)
                    {
                        corr_step++;

                        txblk_Step.Text = GetStepStr();

                        if (corr_step == 2)
                        {
                            rgb_command_obj.szCmd = "corr_step2";
                            rgb_command_obj.szParam = "";
                        }
                        else
                        {
                            rgb_command_obj.szCmd = "corr_step3";
                            rgb_command_obj.szParam = "";
                        }

                        rgb_command_string = Json_Fun.Get_Json_String(rgb_command_obj, typeof(RGB_Command));
                        rgbMBObj.Get_SetCapability(rgb_command_string, out out_Cap);
                    }
                    else
                    {
                        this.DialogResult = true;
                    }
                    break;
                // Same sequence as the red case, reporting colour parameter 3.
                case "btnBlue":
                    rgb_command_obj.szCmd = "color_see";
                    rgb_command_obj.szParam = "3";
                     
                    rgb_command_string = Json_Fun.Get_Json_String(rgb_command_obj, typeof(RGB_Command));
                    rgbMBObj.Get_SetCapability(rgb_command_string, out out_Cap);
                     
                    btnBlue.IsEnabled = false;
                    btnBlue.Opacity = 0.3;

                    if (corr_step < 3)
                    {
                        corr_step++;

                        txblk_Step.Text = GetStepStr();

                        if (corr_step == 2)
                        {
                            rgb_command_obj.szCmd = "corr_step2";
                            rgb_command_obj.szParam = "";
                        }
                        else
                        {
                            rgb_command_obj.szCmd = "corr_step3";
                            rgb_command_obj.szParam = "";
                        }

                        rgb_command_string = Json_Fun.Get_Json_String(rgb_command_obj, typeof(RGB_Command));
                        rgbMBObj.Get_SetCapability(rgb_command_string, out out_Cap);
                    }
                    else
                    {
                        this.DialogResult = true;
                    }
                    break;                
            }
        }                 
    }
     
}
