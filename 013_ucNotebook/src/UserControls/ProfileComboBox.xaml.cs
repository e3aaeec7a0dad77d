/*
 * Hosts the profile selector and picks its view model from the detected keyboard. Device id 7A5A
 * gets ProfilePeripheralsViewModel, any other detected keyboard gets ProfileViewModel, and with no
 * keyboard the DataContext is left unset. Keyboard init goes through the shared FusionController
 * and is attempted only when neither keyboard object exists yet. The current profile id is read
 * from the registry through RgbHelper, and getEditProfileName maps it to a name by searching
 * listOfStudents. ComboBoxItemTemplateSelector gives the combo box's selection box a different
 * template from its dropdown items.
 */
using System;
using System.Linq;
using System.Collections.Generic;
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
using Microsoft.Win32.TaskScheduler;
using ucNotebook.Model;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// ProfileComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileComboBox : System.Windows.Controls.UserControl
    {
        public delegate void UserControlClickHandler(object sender, EventArgs e);
        public event UserControlClickHandler InnerButtonClick;

        /// <summary>
        /// The constructor creates at most one of these two view models per control; the other
        /// stays null.
        /// </summary>
        public ucNotebook.ViewModels.ProfileViewModel myProfileViewModel { get; set; }
        public ucNotebook.ViewModels.ProfilePeripheralsViewModel myProfileViewModelPeri { get; set; }

        List <ProfileData> listOfStudents = new List<ProfileData>();
       public ProfileComboBox()
        {
            InitializeComponent();
            if (FusionController.myIteKeyBoard == null && FusionController.myIoneKeyBoard == null)
            {
                // The init result is not checked here; ExistIteOrIoneKeyboard below decides
                // whether a keyboard counts as present.
                FusionController.InitKeyboard(); 
            }
            if (FusionController.ExistIteOrIoneKeyboard())
            {
                // Compared after ToUpper, so letter case in the device id does not matter.
                if (FusionController.GetDeviceId().ToUpper() == "7A5A")
                {
                    myProfileViewModelPeri = new ucNotebook.ViewModels.ProfilePeripheralsViewModel();
                    this.DataContext = myProfileViewModelPeri;
                }
                else 
                {
                    myProfileViewModel = new ucNotebook.ViewModels.ProfileViewModel();
                    this.DataContext = myProfileViewModel;
                }
            }

        }

 
        public string getEditProfileName() 
        {
            // Returns an empty string when the registry id is empty or no entry in listOfStudents
            // has a matching ProfileId. When ids repeat, the first match wins.
            string profileName = string.Empty;
            string id = KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
            if (id != string.Empty) 
            {
                if (listOfStudents != null)
                {
                    foreach (ProfileData pData in listOfStudents)
                    {
                        if (pData.ProfileId == id)
                        {
                            profileName = pData.Name;
                            break;
                        }
                    }
                }
            }
            return profileName;
        }

        public string getEditProfileId() 
        {
            // Same registry read that getEditProfileName uses, without the name lookup.
            return KeyboardDomainLogic.RgbHelper.readCurrentProfileOfRegistry();
        }

        //Call from main window to set localize by current selection
        public void updateProfileName(string id, string name)
        {
        }
 

       private void ComboBox_SelectionChanged(object sender, EventArgs e)
        {
        }

        public void addProfileData(string title) 
        {
        }

        private void deleteClicked(object sender, RoutedEventArgs e)
        {
        }


        public void setEditMode()
        {
            // Clears cb1's items by removing its ItemsSource.
            cb1.ItemsSource = null;
        }

        public void resetEditMode()
        {
        }

        /// <summary>
        /// An int dependency property with default 0, so it can be the target of bindings and
        /// styles.
        /// </summary>
        public int PackageFamilyName
        {
            get { return (int)GetValue(PackageFamilyNameProperty); }
            set { SetValue(PackageFamilyNameProperty, value); }
        }

        public static readonly DependencyProperty PackageFamilyNameProperty = DependencyProperty.Register(
            name: "PackageFamilyName",
            propertyType: typeof(int),
            ownerType: typeof(ProfileComboBox),
            typeMetadata: new PropertyMetadata(defaultValue: 0)
        );


    }



    public class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectedItemTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// In a WPF ComboBox, the content shown in the closed box has the ComboBox itself as its
        /// TemplatedParent, while dropdown entries sit in ComboBoxItem containers; this test tells
        /// the two apart. A container that is not a FrameworkElement, or has no ComboBox as
        /// templated parent, gets ItemTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            bool isSelectedItem = false;
            var myContainer = container as FrameworkElement;
            if (myContainer != null)
            {
                var tp = myContainer.TemplatedParent;
                if (tp != null && tp is ComboBox)
                {
                    isSelectedItem = true;
                }
            }
            if (isSelectedItem)
                return SelectedItemTemplate;

            

            return ItemTemplate;
        }

    }



}
