/*
 * Decides at construction whether a keyboard is present and which light bar view model drives the
 * list box. The keyboard controller in KeyboardDomainLogic.FusionController is either initialised
 * or queried. The peripheral view model is chosen for one specific Nuvoton 2023 device that has a
 * light bar, and the general list box view model is used otherwise.
 */
using System;
using System.Windows.Controls;
using GBT_Comm_Fun;
using ucNotebook.Service;
using ucNotebook.ViewModels;
using ucNotebook.Global;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for LightbarListBox.xaml
    /// </summary>
    public partial class LightbarListBox : UserControl
    {

        public LightbarListBoxViewModel myViewModel { get; set; }
        /// <summary>
        /// This field stays null when no keyboard is found, so code reading it must allow for null.
        /// </summary>
        public IRgbViewModel myDiViewModel=null;
        bool isExistKeyboard = false;
        public LightbarListBox()
        {
            InitializeComponent();
           
            // The keyboard is initialised only when neither keyboard object exists yet; otherwise
            // one must answer. If none is found, no DataContext is set here.
            if (KeyboardDomainLogic.FusionController.myIteKeyBoard == null && KeyboardDomainLogic.FusionController.myIoneKeyBoard == null)
            {
                if (KeyboardDomainLogic.FusionController.InitKeyboard())
                {
                    isExistKeyboard = true;
                }
            }
            else
            {
                isExistKeyboard = KeyboardDomainLogic.FusionController.ExistIteOrIoneKeyboard();
            }
            if (isExistKeyboard)
            {
                
                // All four checks must pass. The device id is upper-cased first, so "7a5a" matches
                // as well. On a match, the margin shifts the list 30 units right, with the
                // negative right margin keeping its width.
                if (KeyboardDomainLogic.FusionController.myChipSet == KeyboardDomainLogic.FusionController.ChipSet.Nuvoton
                 && KeyboardDomainLogic.FusionController.myYE == KeyboardDomainLogic.FusionController.YEKeyboard.KsIteYE2023
                 && KeyboardDomainLogic.FusionController.ExistLightBar()
                 && KeyboardDomainLogic.FusionController.GetDeviceId().ToUpper() == "7A5A")
                {
                    myDiViewModel = new LightbarViewModel_Peripherals();
                    lb1.Margin = new System.Windows.Thickness(30, 0, -30, 0);
                }
                // The general view model is the fallback for every keyboard that failed any of the
                // checks above.
                if(myDiViewModel==null)
                {
                    myDiViewModel = new LightbarListBoxViewModel();
                }
            }
            if (isExistKeyboard)
            {
                this.DataContext = myDiViewModel;
            }
        }
    }
    

}
