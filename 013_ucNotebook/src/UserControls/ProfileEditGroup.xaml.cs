/*
 * Provides the edit, export and import actions for profiles. Each handler records the requested
 * operation in FusionService's shared static state: myProfileMode, plus profileName holding the
 * chosen file path for export and import. It then raises InnerButtonClick so a subscriber can act
 * on that request. The state is written before the event fires, so the subscriber reads the
 * current mode and path.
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
    /// ProfileEditGroup.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileEditGroup : System.Windows.Controls.UserControl
    {
        public delegate void UserControlClickHandler(object sender, RoutedEventArgs e);
        public event UserControlClickHandler InnerButtonClick;

        public ucNotebook.ViewModels.ProfileEditGroupViewModel myEditViewModel { get; set; }

        public ProfileEditGroup()
        {
            InitializeComponent();
            myEditViewModel = new ucNotebook.ViewModels.ProfileEditGroupViewModel();

            this.DataContext = myEditViewModel;

        }

        

        private void editClicked(object sender, RoutedEventArgs e)
        {
            
            // Mode is set to Edit even when no profiles exist; the event fires only when
            // listOfProfiles has at least one entry.
            FusionService.myProfileMode = ProfileMode.Edit;
            if (FusionController.listOfProfiles.Count > 0) 
            {
                InnerButtonClick(sender,e);
            }
            
        }

        private void exportClicked(object sender, RoutedEventArgs e)
        {

            SaveFileDialog sfd = new SaveFileDialog();
            // Cancelling the dialog leaves mode and path untouched and raises no event.
            if (sfd.ShowDialog() == true)
            {
                FusionService.profileName = sfd.FileName;
                FusionService.myProfileMode = ProfileMode.Export;

                InnerButtonClick(sender, e);
            }
        }

        private void importClicked(object sender, RoutedEventArgs e)
        {
            
            {
                Microsoft.Win32.OpenFileDialog openFileDialogMap = new Microsoft.Win32.OpenFileDialog();

                // The dialog offers only .xml files.
                openFileDialogMap.Filter = "xml files (*.xml)|*.xml";

                if (openFileDialogMap.ShowDialog() == true)
                {
                    FusionService.profileName = openFileDialogMap.FileName;
                    FusionService.myProfileMode = ProfileMode.Import;

                    InnerButtonClick(sender, e);

                }
            }
        }


    }


    /// <summary>
    /// Plain holder with three public string fields and no behavior.
    /// </summary>
    public class Person
    {
        public string FirstName;
        public string MI;
        public string LastName;
    }


}
