/*
 * Backs the edit, import and export buttons for profiles by recording the chosen ProfileMode and
 * related values in FusionService and then broadcasting a dialog message. None of these commands
 * reads or writes a profile file itself. Import and export only store the chosen path in
 * FusionService.profileName for whatever handles the ChooseRGBMode or ProfileExport broadcast.
 * Edit looks up the current profile's title for a ProfileRename broadcast.
 */
using KeyboardDomainLogic;
using Microsoft.Win32;
using System.ComponentModel;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class ProfileEditGroupViewModel : INotifyPropertyChanged
    {
        public RelayCommand EditCommand { get; private set; }
        public RelayCommand ImportCommand { get; private set; }
        public RelayCommand ExportCommand { get; private set; }
        public ProfileEditGroupViewModel()
        {
            EditCommand = new RelayCommand(SetEdit);
            ImportCommand = new RelayCommand(SetImport);
            ExportCommand = new RelayCommand(SetExport);
        }

        private void SetEdit()
        {
            FusionService.myProfileMode = ProfileMode.Edit;
            string currentProfileId = RgbHelper.readCurrentProfileOfRegistry();
            // Both collections must be non-empty. The first entry in _Profiles whose Id equals the
            // registry's current profile id supplies the title; with no match no broadcast is
            // sent, although the mode is already Edit.
            if (FusionController.listOfProfiles.Count > 0 && FusionController._Profiles.Count > 0)
            {
                foreach (HotkeyMacroDateTime macro in FusionController._Profiles)
                {
                    if(macro.Id == currentProfileId)
                    {
                        FusionService.editProfileName = macro.Title;
                        FusionEventAggregator.BroadCast(((int)DialogType.ProfileRename).ToString(), null, null);
                        break;
                    }
                }
            }
        }
        private void SetImport()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Limits the dialog to .xml files; the selected path is stored here, not opened.
            openFileDialog.Filter = "xml files (*.xml)|*.xml";
            if (openFileDialog.ShowDialog() == true)
            {
                FusionService.profileName = openFileDialog.FileName;
                FusionService.myProfileMode = ProfileMode.Import;
                FusionEventAggregator.BroadCast(((int)DialogType.ChooseRGBMode).ToString(), null, null);
            }

        }
        private void SetExport()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // A cancelled dialog leaves profileName and the mode as they were.
            if (saveFileDialog.ShowDialog() == true)
            {
                FusionService.profileName = saveFileDialog.FileName;
                FusionService.myProfileMode = ProfileMode.Export;
                FusionEventAggregator.BroadCast(((int)DialogType.ProfileExport).ToString(), null, null);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
