/*
 * Keyboard variant of the profile edit group. The constructor creates a
 * ProfileEditGroupKbViewModel and sets it as DataContext, and this code-behind defines no click
 * handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using KeyboardDomainLogic;
using ucNotebook.ViewModels;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using ucNotebook.Global;
using System.Xml.XPath;
using ucNotebook.Service;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// ProfileEditGroupKb.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileEditGroupKb : System.Windows.Controls.UserControl
    {
        public ucNotebook.ViewModels.ProfileEditGroupKbViewModel myEditViewModel { get; set; }

        public ProfileEditGroupKb()
        {
            InitializeComponent();
            myEditViewModel = new ucNotebook.ViewModels.ProfileEditGroupKbViewModel();

            this.DataContext = myEditViewModel;

        }
    }


}
