/*
 * Walks the user through a three-step RGB header calibration in a modal dialog. The constructor
 * fills cmbx_SelectStrip from the static StripCfg bit mask. Choosing a strip sends corr_step1 with
 * that strip's index to the capability object and enables the red, green and blue buttons. Each
 * colour click reports color_see with the colour's number and disables that button. It then either
 * moves to the next step (corr_step2, then corr_step3) or, after the third pick, closes with
 * DialogResult true. The close image asks for confirmation through WarningWnd and closes with
 * DialogResult false; the static fields are read only in the constructor, so set them before
 * creating the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Norrano.IC.Profile;
using RgbCommon;
using GBT_Comm_Fun;
using System.Linq;

namespace BraleLio
{
    /// <summary>
    /// CalibrationWnd_v2.xaml 的互動邏輯
    /// </summary>
    /// 
    public partial class CalibrationWnd_v2 : Window
    {
        /// <summary>
        /// Bit mask of connected headers, tested against the LED_C* and D_LED* constants below; it
        /// is read only in the constructor, so changing it does not affect a window that is already
        /// open.
        /// </summary>
        public static int StripCfg = 0;
        /// <summary>
        /// Only bit 0x1 is tested, and only when bGen2ARGBSupp is true: it switches the D1 entry's
        /// label to ARGB_V2_(1/3) instead of ARGB_V2_1.
        /// </summary>
        public static int iPHParallel = 0;
        /// <summary>
        /// When true, the D1 and D2 entries get ARGB_V2 labels and the D_LED naming rule is not
        /// used.
        /// </summary>
        public static bool bGen2ARGBSupp = false;

        /// <summary>
        /// Copied into txblk_ModelName once, in the constructor.
        /// </summary>
        public static string szModelName = "";
        public static string szStr1 = "STEP 1";
        /// <summary>
        /// Caption put in txblk_Step when the first colour pick moves corr_step to 2; szStr3
        /// follows after the second pick.
        /// </summary>
        public static string szStr2 = "STEP 2";
        public static string szStr3 = "STEP 3";
        public static string szStr4 = "PLEASE SELECT AREA TO CALIBRATION";
        public static string szStr5 = "THE RGB HEADER LED STRIP SHOULD LIGHT UP.\nENSURE THAT YOU ARE USING AN RGB LED STRIP AND THAT IT IS PROPERLY CONNECTED.\nPLEASE SELECT COLOR YOU SEE!";
        public static string szStr6 = "RGB CALIBRATION";

        /// <summary>
        /// Single-bit flags for StripCfg; the C3, D3 and D4 bits lie above D_LED1 and D_LED2, so
        /// bit order differs from the order in which entries are added to the list.
        /// </summary>
        private const int LED_C1 = 0x1;
        private const int LED_C2 = 0x2;
        private const int D_LED1 = 0x4;
        private const int D_LED2 = 0x8;
        private const int LED_C3 = 0x10;
        private const int D_LED3 = 0x20;
        private const int D_LED4 = 0x40;

        /// <summary>
        /// Current calibration step, 1 to 3; set back to 1 when a strip is chosen and advanced by
        /// each of the first two colour picks in Btn_Click.
        /// </summary>
        private int corr_step = 1;
        /// <summary>
        /// Colour-button enable mask read by EnableColorButton: 0x1 red, 0x2 green, 0x4 blue.
        /// </summary>
        private int enBtnBit;
        /// <summary>
        /// Set when the left button goes down on the close image, so a release only opens the close
        /// prompt if the press started on that image.
        /// </summary>
        private bool bCloseBtnDown = false;
        /// <summary>
        /// Culture name such as en-US; it selects the language resource file and is passed on to
        /// WarningWnd.
        /// </summary>
        private string m_sCultrue = "";

        /// <summary>
        /// Capability object that receives every calibration command as a JSON string built from an
        /// RGB_Command.
        /// </summary>
        private MB_RGB_Capability.MB_RGB_Cap rgbMBObj = null;

        public CalibrationWnd_v2(MB_RGB_Capability.MB_RGB_Cap rgb_cap_obj, string sCultrue)
        {
            InitializeComponent();

            rgbMBObj = rgb_cap_obj;
            m_sCultrue = sCultrue;

            txblk_ModelName.Text = szModelName;
            // Runs after InitializeComponent so the window's merged dictionaries already exist
            // when the default one is swapped out.
            ApplyMultiLanguageResource();

            var itemStyle = FindResource("ChangingColorComboBoxItemStyle") as Style;

            // True unless both C1 and C2 bits are set; when true every C entry is labelled plain
            // LED_C, otherwise they are numbered. Example: StripCfg 0x0D (C1, D1, D2) gives LED_C,
            // then D_LED1 and D_LED2, because both D bits are set and Gen2 labels are off.
            bool bUseCLedStrStyle1 = !((StripCfg & (LED_C1 | LED_C2)) == (LED_C1 | LED_C2));
            bool bUseDLedStrStyle1 = !((StripCfg & (D_LED1 | D_LED2)) == (D_LED1 | D_LED2));

            // Entries are added in the fixed order C1, C2, C3, D1, D2, D3, D4; each Tag is what
            // the selection handler translates into a device index.
            if ((StripCfg & LED_C1) != 0)
            {
                var comboBoxItem = new ComboBoxItem();
                var style = FindResource("ChangingColorComboBoxItemStyle");
                comboBoxItem.Content = bUseCLedStrStyle1 ? "LED_C" : "LED_C1";
                comboBoxItem.Tag = "C1";
                comboBoxItem.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(comboBoxItem);
            }
            if ((StripCfg & LED_C2) != 0)
            {
                var comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = bUseCLedStrStyle1 ? "LED_C" : "LED_C2";
                comboBoxItem.Tag = "C2";
                comboBoxItem.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(comboBoxItem);
            }
            if ((StripCfg & LED_C3) != 0)
            {
                var comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = bUseCLedStrStyle1 ? "LED_C" : "LED_C3";
                comboBoxItem.Tag = "C3";
                comboBoxItem.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(comboBoxItem);
            }

            if ((StripCfg & D_LED1) != 0)
            {
                var comboBoxItem = new ComboBoxItem();

                // With Gen2 support the label ignores bUseDLedStrStyle1 and depends only on bit
                // 0x1 of iPHParallel.
                if (bGen2ARGBSupp)
                {
                    if ((iPHParallel & 0x1) != 0)
                        comboBoxItem.Content = "ARGB_V2_(1/3)";
                    else
                        comboBoxItem.Content = "ARGB_V2_1";
                }
                else
                    comboBoxItem.Content = bUseDLedStrStyle1 ? "D_LED" : "D_LED1";

                comboBoxItem.Tag = "D1";
                comboBoxItem.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(comboBoxItem);
            }
            if ((StripCfg & D_LED2) != 0)
            {
                var comboBoxItem = new ComboBoxItem();

                if (bGen2ARGBSupp)
                    comboBoxItem.Content = "ARGB_V2_2";
                else
                    comboBoxItem.Content = bUseDLedStrStyle1 ? "D_LED" : "D_LED2";

                comboBoxItem.Tag = "D2";
                comboBoxItem.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(comboBoxItem);
            }
            // D3 and D4 always get ARGB_V2 labels, whatever bGen2ARGBSupp holds.
            if ((StripCfg & D_LED3) != 0)
            {
                var comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = "ARGB_V2_3";
                comboBoxItem.Tag = "D3";
                comboBoxItem.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(comboBoxItem);
            }
            if ((StripCfg & D_LED4) != 0)
            {
                var comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = "ARGB_V2_4";
                comboBoxItem.Tag = "D4";
                comboBoxItem.Style = itemStyle;
                cmbx_SelectStrip.Items.Add(comboBoxItem);
            }
        }

        /// <summary>
        /// Maps corr_step to the caption for txblk_Step: 2 gives szStr2, 3 gives szStr3, and any
        /// other value, including 1, gives an empty string.
        /// </summary>
        private string GetStepStr()
        {
            switch (corr_step)
            {
                case 2:
                    return szStr2;

                case 3:
                    return szStr3;

            }

            return "";
        }

        /// <summary>
        /// Replaces the default string dictionary with the culture-specific one. en-US returns at
        /// once and keeps the default. Otherwise it loads StringResource.&lt;culture&gt;.xaml,
        /// removes the merged dictionary whose source is the default file, and adds the loaded one.
        /// If loading throws, the error is logged before anything is removed, so the default
        /// strings stay.
        /// </summary>
        private void ApplyMultiLanguageResource()
        {
            if (m_sCultrue == "en-US") return; // return - means "use default.xaml" already apply

            try
            {
                var currentResouce = Application.LoadComponent(new Uri("/BraleLio;component/Languages/StringResource." + m_sCultrue + ".xaml", UriKind.Relative)) as ResourceDictionary;
                var toDelete = Resources.MergedDictionaries.Where(item => item.Source.OriginalString.Equals("Languages/StringResource.xaml", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (toDelete != null) Resources.MergedDictionaries.Remove(toDelete);// if use [default.xaml] by en-US
                Resources.MergedDictionaries.Add(currentResouce);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex480]: ApplyMultiLanguageResource(), " + ex.Message, false);
            }
        }
        /// <summary>
        /// Applies enBtnBit to the three colour buttons: a set bit enables the button at full
        /// opacity, a clear bit disables it at 0.5. Btn_Click dims a used button to 0.3 directly,
        /// without going through this method.
        /// </summary>
        private void EnableColorButton()
        {
            if ((enBtnBit & 0x1) == 0x1)
            {
                btnRed.IsEnabled = true;
                btnRed.Opacity = 1.0;
            }
            else
            {
                btnRed.IsEnabled = false;
                btnRed.Opacity = 0.5;
            }

            if ((enBtnBit & 0x2) == 0x2)
            {
                btnGreen.IsEnabled = true;
                btnGreen.Opacity = 1.0;
            }
            else
            {
                btnGreen.IsEnabled = false;
                btnGreen.Opacity = 0.5;
            }

            if ((enBtnBit & 0x4) == 0x4)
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
        /// Handles a strip choice on the ComboBox passed as sender. It translates the item's Tag to
        /// a device index: C1 1, C2 2, D1 3, D2 4, C3 5, D3 6, D4 7. It then enables all colour
        /// buttons and sends corr_step1 with that index. An unknown tag returns before anything
        /// changes. corr_step is set back to 1 only if sending does not throw; an exception is
        /// shown in a message box.
        /// </summary>
        private void cmbx_SetLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            RgbCommon.RGB_Command rgb_Command = new RgbCommon.RGB_Command();
            string sIndex = "";
            GBT_Comm_Fun.Device_Capability_Desp dcd = new GBT_Comm_Fun.Device_Capability_Desp();

            if (comboBox == null)
                return;

            string Zone = ((comboBox.SelectedItem as ComboBoxItem).Tag).ToString();

            switch (Zone)
            {
                case "C1":
                    {
                        sIndex = "1";

                        break;
                    }
                case "C2":
                    {
                        sIndex = "2";

                        break;
                    }
                case "C3":
                    {
                        sIndex = "5";

                        break;
                    }
                case "D1":
                    {
                        sIndex = "3";

                        break;
                    }
                case "D2":
                    {
                        sIndex = "4";

                        break;
                    }
                case "D3":
                    {
                        sIndex = "6";

                        break;
                    }
                case "D4":
                    {
                        sIndex = "7";

                        break;
                    }
                default:
                    {
                        return;
                    }
            }
            // Choosing a strip, even the same one again, makes all three colours available for a
            // new run.
            enBtnBit = 0x1 | 0x2 | 0x4;
            EnableColorButton();

            rgb_Command.szCmd = "corr_step1";
            rgb_Command.szParam = sIndex;

            try
            {
                string sCmd = GBT_Comm_Fun.Json_Fun.Get_Json_String(rgb_Command, typeof(RgbCommon.RGB_Command));
                rgbMBObj.Get_SetCapability(sCmd, out dcd);
                corr_step = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show("[ex583]: " + ex.Message);
            }
        }

        /// <summary>
        /// Handles the red, green and blue buttons, told apart by Name. Each sends color_see with
        /// 1, 2 or 3, then disables the pressed button, so each colour can be reported once per
        /// run. Below step 3 it advances corr_step, updates txblk_Step and sends corr_step2 or
        /// corr_step3 with an empty parameter. At step 3 it sets DialogResult true instead.
        /// Example: red, green, blue from step 1 send corr_step2, then corr_step3, then close the
        /// dialog.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            RgbCommon.RGB_Command rgb_Command = new RgbCommon.RGB_Command();
            GBT_Comm_Fun.Device_Capability_Desp dcd = new GBT_Comm_Fun.Device_Capability_Desp();

            string sJson = "";

            switch (btn.Name)
            {
                case "btnRed":
                    {
                        rgb_Command.szCmd = "color_see";
                        rgb_Command.szParam = "1";
                        sJson = GBT_Comm_Fun.Json_Fun.Get_Json_String(rgb_Command, typeof(RgbCommon.RGB_Command));
                        rgbMBObj.Get_SetCapability(sJson, out dcd);

                        btnRed.IsEnabled = false;
                        btnRed.Opacity = 0.3;

                        // corr_step is 1 or 2 for the first two picks of a run; the third pick
                        // arrives with it at 3.
                        if (corr_step < 3)
                        {
                            corr_step++;
                            txblk_Step.Text = GetStepStr();

                            if (corr_step == 2)
                            {
                                rgb_Command.szCmd = "corr_step2";
                                rgb_Command.szParam = "";
                            }
                            else
                            {
                                rgb_Command.szCmd = "corr_step3";
                                rgb_Command.szParam = "";
                            }
                            sJson = GBT_Comm_Fun.Json_Fun.Get_Json_String(rgb_Command, typeof(RgbCommon.RGB_Command));
                            rgbMBObj.Get_SetCapability(sJson, out dcd);
                        }
                        else
                        {
                            // Setting DialogResult on a window shown with ShowDialog closes it,
                            // and ShowDialog returns true to the caller.
                            this.DialogResult = true;
                        }

                        break;
                    }
                case "btnGreen":
                    {
                        rgb_Command.szCmd = "color_see";
                        rgb_Command.szParam = "2";
                        sJson = GBT_Comm_Fun.Json_Fun.Get_Json_String(rgb_Command, typeof(RgbCommon.RGB_Command));
                        rgbMBObj.Get_SetCapability(sJson, out dcd);

                        btnGreen.IsEnabled = false;
                        btnGreen.Opacity = 0.3;

                        if (corr_step < 3)
                        {
                            corr_step++;
                            txblk_Step.Text = GetStepStr();

                            if (corr_step == 2)
                            {
                                rgb_Command.szCmd = "corr_step2";
                                rgb_Command.szParam = "";
                            }
                            else
                            {
                                rgb_Command.szCmd = "corr_step3";
                                rgb_Command.szParam = "";
                            }
                            sJson = GBT_Comm_Fun.Json_Fun.Get_Json_String(rgb_Command, typeof(RgbCommon.RGB_Command));
                            rgbMBObj.Get_SetCapability(sJson, out dcd);
                        }
                        else
                        {
                            this.DialogResult = true;
                        }

                        break;
                    }
                case "btnBlue":
                    {
                        rgb_Command.szCmd = "color_see";
                        rgb_Command.szParam = "3";
                        sJson = GBT_Comm_Fun.Json_Fun.Get_Json_String(rgb_Command, typeof(RgbCommon.RGB_Command));
                        rgbMBObj.Get_SetCapability(sJson, out dcd);

                        btnBlue.IsEnabled = false;
                        btnBlue.Opacity = 0.3;

                        if (corr_step < 3)
                        {
                            corr_step++;
                            txblk_Step.Text = GetStepStr();

                            if (corr_step == 2)
                            {
                                rgb_Command.szCmd = "corr_step2";
                                rgb_Command.szParam = "";
                            }
                            else
                            {
                                rgb_Command.szCmd = "corr_step3";
                                rgb_Command.szParam = "";
                            }
                            sJson = GBT_Comm_Fun.Json_Fun.Get_Json_String(rgb_Command, typeof(RgbCommon.RGB_Command));
                            rgbMBObj.Get_SetCapability(sJson, out dcd);
                        }
                        else
                        {
                            this.DialogResult = true;
                        }

                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// The close image swaps between normal, hover and pressed bitmaps so that it behaves like
        /// a button.
        /// </summary>
        private void img_btnClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
            img_btnClose.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/enter/btnClose.png", UriKind.RelativeOrAbsolute));
        }

        private void img_btnClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            img_btnClose.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/normal/btnClose.png", UriKind.RelativeOrAbsolute));
        }

        private void img_btnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bCloseBtnDown = true;
            img_btnClose.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/click/btnClose.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Restores the hover image first. Only if the press began on this image does it ask for
        /// confirmation in a WarningWnd owned by this window. A true result closes this dialog with
        /// DialogResult false; any other result leaves it open.
        /// </summary>
        private void img_btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            img_btnClose.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/enter/btnClose.png", UriKind.RelativeOrAbsolute));

            if (bCloseBtnDown)
            {
                bCloseBtnDown = false;
                WarningWnd warningWnd = new WarningWnd(m_sCultrue);
                warningWnd.Owner = Window.GetWindow(this);
                var result = warningWnd.ShowDialog();
                if (result == true)
                {
                    this.DialogResult = false;
                }
            }
        }
    }
}
