/*
 * Backs the edit, import and export buttons for keyboard profile matrices. Each command records
 * the matching ProfileMode in FusionService. Edit and import also broadcast a dialog message
 * through FusionEventAggregator, while export writes the chosen file directly and sends nothing.
 * Import reloads the matrices from the returned matrix id before announcing the result.
 */
using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using Microsoft.Win32;
using System.ComponentModel;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class ProfileEditGroupKbViewModel : INotifyPropertyChanged
    {
        public RelayCommand EditCommand { get; private set; }
        public RelayCommand ImportCommand { get; private set; }
        public RelayCommand ExportCommand { get; private set; }
        public ProfileEditGroupKbViewModel()
        {
            EditCommand = new RelayCommand(SetEdit);
            ImportCommand = new RelayCommand(SetImport);
            ExportCommand = new RelayCommand(SetExport);
        }

        private void SetEdit()
        {
            // The mode is set even when the checks below stop the broadcast, so it becomes Edit
            // without any edit dialog when there are no matrices or the registry holds no current
            // matrix id.
            FusionService.myProfileMode = ProfileMode.Edit;
            if(FusionController._ProfilesMatrix.Count > 0 )
            {
                if(RgbHelper.readCurrentMatrixIdOfRegistry() != string.Empty)
                {
                    FusionEventAggregator.BroadCast(((int)DialogType.Kb_EditPlan).ToString(), null, null);
                }
            }
        }
        private void SetImport()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                // This call sits outside the try block, so an exception while importing the file
                // is not caught here.
                string retMatrixId = Helpers.ImportProfileMatrix(openFileDialog.FileName);
                // If UpdateMatrixAll or SetKeyMatrixValue throws, the remaining steps are skipped
                // and the exception is dropped, leaving the mode unchanged and sending no
                // Kb_ImportProfile broadcast.
                try
                {
                    FusionController.UpdateMatrixAll(retMatrixId);
                    FusionController.SetKeyMatrixValue();
                    FusionService.myProfileMode = ProfileMode.Import;
                    FusionEventAggregator.BroadCast(((int)DialogType.Kb_ImportProfile).ToString(), null, null);
                }
                catch
                {

                }
            }

        }
        private void SetExport()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // As with import, a cancelled dialog leaves the mode unchanged and writes nothing.
            if (saveFileDialog.ShowDialog() == true)
            {
                string retData = FusionController.returnCurrentProfileKeyMatrix();
                Helpers.ExportProfileMatrixXml((saveFileDialog.FileName), retData);
                FusionService.myProfileMode = ProfileMode.Export;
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
