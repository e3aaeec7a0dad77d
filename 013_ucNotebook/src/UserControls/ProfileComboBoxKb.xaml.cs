/*
 * Keyboard profile selector set up the same way as ProfileComboBox. It initializes the keyboard
 * through FusionController only when neither keyboard object exists. It then binds
 * ProfileKbPeripheralsViewModel for device id 7A5A, or ProfileKbViewModel for any other detected
 * keyboard. With no keyboard detected, neither view model is created and DataContext stays unset.
 */
using GalaSoft.MvvmLight.Messaging;
using KeyboardDomainLogic;
using ucNotebook.Global;
using ucNotebook.Service;
using ucNotebook.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using Microsoft.Win32.TaskScheduler;
using GalaSoft.MvvmLight.Threading;
using ucNotebook.Model;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// ProfileComboBoxKb.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileComboBoxKb : System.Windows.Controls.UserControl
    {
        public ucNotebook.ViewModels.ProfileKbViewModel myProfileViewModel { get; set; }
        public ucNotebook.ViewModels.ProfileKbPeripheralsViewModel myProfileViewModelPeri { get; set; }

       public ProfileComboBoxKb()
        {
            InitializeComponent();
            if (FusionController.myIteKeyBoard == null && FusionController.myIoneKeyBoard == null)
            {
                FusionController.InitKeyboard(); 
            }
            // Presence is checked even right after a fresh init, so a failed init leaves the
            // control unbound.
            if (FusionController.ExistIteOrIoneKeyboard())
            {
                if (FusionController.GetDeviceId().ToUpper() == "7A5A")
                {
                    myProfileViewModelPeri = new ucNotebook.ViewModels.ProfileKbPeripheralsViewModel();
                    this.DataContext = myProfileViewModelPeri;

                }
                else 
                {
                    myProfileViewModel = new ucNotebook.ViewModels.ProfileKbViewModel();
                    this.DataContext = myProfileViewModel;
                }
            }
        }
    }

}
