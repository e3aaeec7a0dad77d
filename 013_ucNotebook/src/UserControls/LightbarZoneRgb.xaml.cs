/*
 * Picks the view model that drives the lightbar RGB zone UI from the detected keyboard hardware
 * and binds it as the control's DataContext. The constructor first makes sure a keyboard object
 * exists through the shared FusionController state. Then, only for an ITE chipset with the DIKB
 * keyboard type and a present lightbar, it chooses a device-specific view model by device id. Any
 * other detected keyboard falls back to the generic LightbarZoneRgbViewModel. When no keyboard is
 * found, no view model is created and DataContext is left unset.
 */
using GalaSoft.MvvmLight.Command;
using KeyboardDomainLogic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ucNotebook.ViewModels;
using ucNotebook.Service;
using ucNotebook.Global;
using SharpDX;
using System.Windows.Media.Effects;
using GalaSoft.MvvmLight;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// LightbarZoneRgb.xaml 的互動邏輯
    /// </summary>
    public partial class LightbarZoneRgb : System.Windows.Controls.UserControl
    {
        
        public ViewModels.LightbarZoneRgbViewModel myViewModel { get; set; }
        /// <summary>
        /// Set once in the constructor; it gates both view model creation and the DataContext
        /// assignment below.
        /// </summary>
        private bool isExistKeyboard = false;
        /// <summary>
        /// Holds whichever view model the constructor chose, and stays null when no keyboard is
        /// detected.
        /// </summary>
        public IRgbViewModel myDiViewModel;

        public LightbarZoneRgb()
        {
            InitializeComponent();
            
            // -------------------------------------
            // Keyboard Init
            // -------------------------------------
            if (FusionController.myIteKeyBoard == null && FusionController.myIoneKeyBoard == null)
            {
                // Init is tried only when neither keyboard object exists yet. Otherwise later
                // controls reuse the existing one, and it counts as present only if it answers.
                if (FusionController.InitKeyboard())
                {
                    isExistKeyboard = true;
                }
            }
            else
            {
                isExistKeyboard = FusionController.ExistIteOrIoneKeyboard();
            }

            if (isExistKeyboard == true) 
            {
                if (FusionController.myChipSet == FusionController.ChipSet.ITE) 
                {
                    
                    if (FusionController.myYE == FusionController.YEKeyboard.DIKB)
                    {
                        //DI1
                        if (FusionController.ExistLightBar() == true)
                        {

                            string deviceId = FusionController.GetDeviceId();

                            // Device ids are compared after ToUpper, so "7a5a" and "7A5A" take the
                            // same branch. An id matching none of the listed values leaves
                            // myDiViewModel null, so it gets the generic fallback below.
                            if (deviceId.ToUpper() == "7A5A")
                            {
                                //KeyboardNB with Light bar
                                
                                myDiViewModel = new LedZoneRgbKbNbLightbarViewModel();
                                // Shifts lb1 37 units to the right (left 37, right -37), for this
                                // device's layout only.
                                lb1.Margin = new Thickness(37, 0, -37, 0);
                            }
                            else if (deviceId.ToUpper() == "8003" || deviceId.ToUpper() == "8004" || deviceId.ToUpper() == "8008" || deviceId.ToUpper() == "8009") 
                            {
                                //VG V2
                                myDiViewModel = new LightbarZoneRgb_Vg_ViewModel();
                            }
                            else if (deviceId.ToUpper() == "8005")
                            {
                                //VG 16x
                                myDiViewModel = new LightbarZoneRgb_16X_Vg_ViewModel();
                            }


                        }

                    }

                }

                // Covers every path that did not set a device-specific model: another chipset,
                // another keyboard type, no lightbar, or an unlisted device id.
                if (myDiViewModel == null)
                {
                    myDiViewModel = new LightbarZoneRgbViewModel();
                }

            }
            

            if (isExistKeyboard == true)
            {
                this.DataContext = myDiViewModel;
            }

        }
        
    }
}
