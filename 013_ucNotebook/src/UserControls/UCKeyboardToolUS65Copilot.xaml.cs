/*
 * A WPF keyboard control lets the user select one key by its checkbox and then writes a hotkey,
 * macro or media assignment for that key into a key matrix through FusionMacroService and
 * FusionController. CheckBox_Click stores the one selected key tag in myKeyTag and unchecks every
 * other key. AssignmentModel2Ui maps that tag to a matrix index through the parallel arrays
 * keyTitlesTag and keyMatrixIndexValues, runs a load, change and write sequence with 60 ms pauses,
 * and then updates the key's tip marker. After each assignment the selection is cleared and the
 * current profile's key matrix is saved by updateCurrentKeyMatrixXml, while parseKeyMatrix and
 * clearAllTips rebuild the markers from the matrix.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using KeyboardDomainLogic;

using ucNotebook.Global;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// UCKeyboardToolUS65_Copilot.xaml 的交互逻辑
    /// </summary>
    public partial class UCKeyboardToolUS65Copilot : UserControl, IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the checked key checkbox, or empty when no key is selected. Every completed
        /// assignment resets it to empty, so each selection is used for one assignment only.
        /// </summary>
        private string myKeyTag = string.Empty;


        #region public interface

        public UCKeyboardToolUS65Copilot()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Applies an assignment chosen elsewhere to the selected key. myIndex picks the kind (0
        /// hotkey, 1 macro, 2 media, 3 clear) and assignIndex carries the macro list position or
        /// media choice. The value -100 is a refresh request rather than an assignment.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            //0 hotkey,1 macro,2 media,3 cancel
            if (myIndex == -100)
            {
                clearAllTips();
                // Only assignIndex 46 redraws the tips from the key matrix; any other value leaves
                // every tip hidden after clearAllTips.
                if (assignIndex == 46)
                {
                    parseKeyMatrix();
                }
                return;
            }
            // Keys tagged "11" or "126" take no assignment: the selection is dropped and nothing
            // is written to the matrix.
            if (this.myKeyTag == "11" || this.myKeyTag == "126")
            {
                ClearAllChecks();
                this.myKeyTag = string.Empty;
                return;
            }
            // Without a selected key only the clear kind (3) goes on, since it needs no matrix
            // index.
            if (myKeyTag == string.Empty && myIndex != 3)
            {
                return;
            }
            if (myIndex == 0)//hotkey
            {
                // Finds the matrix index of the selected tag by position in the parallel arrays.
                // If the tag is not listed, MatrixIndex keeps the value left by an earlier call.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                // The matrix is read, changed for one entry and written back, with a 60 ms pause
                // on the calling thread between steps. The hotkey branch passes 0 for both values
                // that the media branch fills with its selection and content index.
                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Hides this key's tip (opacity 0), then drops the selection and saves the matrix
                // to the profile.
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                this.myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();

            }
            else if (myIndex == 1)//macro
            {
                int macroIndex = assignIndex;
                // A negative index means no macro is chosen; returning here keeps myKeyTag, so the
                // selected key is still available for a later call.
                if (macroIndex < 0)
                {
                    return;
                }
                // The macro Id is a 1-based numeric string and the firmware slot is one lower,
                // e.g. Id "3" gives onMacroId 2. The mode is read from XML by the Id.
                // Convert.ToInt32 throws on a non-numeric Id, and ElementAt throws when macroIndex
                // is past the end of _Macros.
                string masterKeyId = FusionMacroService._Macros.ElementAt(macroIndex).Id;
                int onMacroId = Convert.ToInt32(masterKeyId) - 1;
                string onMacroMode = Helpers.LoadModeFromXml(Convert.ToInt32(masterKeyId));
                // In this branch the matrix is loaded before the index lookup, unlike the hotkey
                // and media branches.
                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                FusionMacroService.Macrokey2GroupMatrixWithMode(onMacroId, Convert.ToInt32(onMacroMode), FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Reads the macro back from firmware and turns it into a hex string one byte at a
                // time. Each byte adds two uppercase hex digits, e.g. 0x1A adds "1A". The loop
                // stops at the first zero byte that is followed by another zero byte, or after 192
                // bytes.
                FusionMacroService.ReadMacroContentFromFW(onMacroId);
                string macroDetails = string.Empty;
                for (int i = 0; i < 192; i++)
                {
                    if (FusionMacroService.GetByteInMacroContent(i) == 0x0 && FusionMacroService.GetByteInMacroContent(i + 1) == 0x0)
                    {
                        break;
                    }
                    macroDetails += BitConverter.ToString(new byte[] {
                                                    FusionMacroService.GetByteInMacroContent(i)
                                                    });
                }
                string checkMacroContent = Helpers.LoadMacroDetailsFromXml(onMacroId + 1);

                // The macro is written to firmware again only when its firmware content differs
                // from the copy kept in XML, looked up by the 1-based Id.
                if (macroDetails != checkMacroContent)
                {
                    FusionMacroService.setMacroContentToFW(onMacroId + 1);
                }

                // Shows the tip marker (opacity 1) on the key that now holds the macro.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                this.myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 2)//media
            {
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                // mediaIndex starts at 0x64 and mediaContent starts empty; these values stay in
                // place for any selection that no case matches. mediaSelect is assignIndex plus
                // one, so list item 0 selects case 1, which gives index 0x6C.
                int mediaIndex = 0x64;
                string mediaContent = string.Empty;
                int mediaSelect = assignIndex + 1;
                // The cases cover selections 1 to 8 and 15 to 21 only; selections 9 to 14 and any
                // other value keep the defaults.
                switch (mediaSelect)
                {
                    case 0x1:
                        mediaContent = "000101E2012C01118111812C81E2";
                        mediaIndex = 0x6C;
                        break;
                    case 0x2:
                        mediaContent = "000101E2012C011B811B812C81E2";
                        mediaIndex = 0x6D;
                        break;
                    case 0x3:
                        mediaContent = "000101E0012E812E81E0";
                        mediaIndex = 111;
                        break;
                    case 0x4:
                        mediaContent = "000101E0012D812D81E0";
                        mediaIndex = 110;
                        break;
                    case 0x5:
                        mediaContent = "000101E2013D813D81E2";
                        mediaIndex = 0x70;
                        break;
                    case 0x6:
                        mediaContent = "000101E3012E812E81E3";
                        mediaIndex = 0x71;
                        break;
                    case 0x7:
                        mediaContent = "000101E30107810781E3";
                        mediaIndex = 0x72;
                        break;
                    case 0x8:
                        mediaContent = "000101E20129812981E2";
                        mediaIndex = 0x74;
                        break;
                    case 0xF:
                        mediaContent = "000101E001E101E2";
                        mediaIndex = 0x75;
                        break;
                    case 0x10:
                        mediaContent = "000101E001E1";
                        mediaIndex = 0x76;
                        break;
                    case 0x11:
                        mediaContent = "000101E101E2";
                        mediaIndex = 0x77;
                        break;
                    case 0x12:
                        mediaContent = "000101E001E2";
                        mediaIndex = 120;
                        break;
                    case 0x13:
                        mediaContent = "000101E0";
                        mediaIndex = 0x79;
                        break;
                    case 20:
                        mediaContent = "000101E2";
                        mediaIndex = 0x7A;
                        break;
                    case 0x15:
                        mediaContent = "000101E1";
                        mediaIndex = 0x7B;
                        break;
                }

                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // The selection and its content index are written into the matrix entry for the
                // selected key.
                FusionMacroService.BasicHotkey2Matrix(mediaSelect, mediaIndex, FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Content is written only for selections that a case matched. For that index the
                // Get call comes before the Set call.
                if (mediaContent != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(mediaIndex);
                    FusionController.SetMacroContent4Basic(mediaIndex, mediaContent);
                }
                // Media assignments show the tip marker the same way macros do.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                this.myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 3)//clear
            {
                ClearAssignment();
            }
        }
        /// <summary>
        /// Keeps at most one key checked. Clicking a checked box selects its tag, and clicking it
        /// again to uncheck it empties myKeyTag. Every other checkbox found in the walk is then
        /// unchecked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cc = sender as CheckBox;
            var myTag = cc.Tag.ToString();
            myKeyTag = myTag;
            if (cc.IsChecked == true)
            {
                this.myKeyTag = myTag;
            }
            else
            {
                this.myKeyTag = string.Empty;
            }

            int childsCount = VisualTreeHelper.GetChildrenCount(this.gridKeyboard);
            // The keys are found under the second visual child of gridKeyboard. Reordering its
            // children in XAML would make this walk miss them.
            DependencyObject childCont = VisualTreeHelper.GetChild(this.gridKeyboard, 1);

            int canvasCount = VisualTreeHelper.GetChildrenCount(childCont);
            for (int i = 0; i < canvasCount; i++)
            {
                DependencyObject canvas = VisualTreeHelper.GetChild(childCont, i);
                int cvsCount = VisualTreeHelper.GetChildrenCount(canvas);
                for (int j = 0; j < cvsCount; j++)
                {
                    DependencyObject cvsChild = VisualTreeHelper.GetChild(canvas, j);
                    // A child of a canvas is either a key checkbox itself or a container that is
                    // searched two more levels down for checkboxes.
                    if (cvsChild is CheckBox)
                    {
                        CheckBox ckb = (CheckBox)cvsChild;
                        // Tags are compared as strings, so any checkbox that has the same tag as
                        // the clicked one keeps its state.
                        if (ckb.Tag.ToString() != myTag)
                        {
                            ckb.IsChecked = false;
                        }
                    }
                    else
                    {
                        int gridCount = VisualTreeHelper.GetChildrenCount(cvsChild);
                        for (int k = 0; k < gridCount; k++)
                        {
                            DependencyObject gridChild = VisualTreeHelper.GetChild(cvsChild, k);
                            if (gridChild is CheckBox)
                            {
                                CheckBox ckb = (CheckBox)gridChild;
                                if (ckb.Tag.ToString() != myTag)
                                {
                                    ckb.IsChecked = false;
                                }
                            }

                            int gridInGridCount = VisualTreeHelper.GetChildrenCount(gridChild);
                            for (int l = 0; l < gridInGridCount; l++)
                            {
                                DependencyObject gridInGirdChild = VisualTreeHelper.GetChild(gridChild, l);
                                if (gridInGirdChild is CheckBox)
                                {
                                    CheckBox ckb = (CheckBox)gridInGirdChild;
                                    if (ckb.Tag.ToString() != myTag)
                                    {
                                        ckb.IsChecked = false;
                                    }
                                }
                            }

                        }
                    }

                }
            }
        }
        /// <summary>
        /// Sets the opacity of the element named "macro" plus the tag inside the template of each
        /// matching checkbox. isShow 1 shows the marker and 0 hides it. Checkboxes are searched two
        /// and three levels below each canvas. A template with no such element is skipped by the
        /// null check.
        /// </summary>
        public void ShowHideMacroTip(string myTag, int isShow)
        {
            int childsCount = VisualTreeHelper.GetChildrenCount(this.gridKeyboard);
            DependencyObject childCont = VisualTreeHelper.GetChild(this.gridKeyboard, 1);

            int canvasCount = VisualTreeHelper.GetChildrenCount(childCont);
            for (int i = 0; i < canvasCount; i++)
            {
                DependencyObject canvas = VisualTreeHelper.GetChild(childCont, i);
                int cvsCount = VisualTreeHelper.GetChildrenCount(canvas);
                for (int j = 0; j < cvsCount; j++)
                {
                    DependencyObject cvsChild = VisualTreeHelper.GetChild(canvas, j);
                    int gridCount = VisualTreeHelper.GetChildrenCount(cvsChild);
                    for (int k = 0; k < gridCount; k++)
                    {
                        DependencyObject gridChild = VisualTreeHelper.GetChild(cvsChild, k);
                        if (gridChild is CheckBox)
                        {
                            CheckBox ckb = (CheckBox)gridChild;
                            if (ckb.Tag.ToString() == myTag)
                            {
                                // FindName looks inside this checkbox's own template, so each key
                                // needs a marker named "macro" followed by its own tag.
                                Grid grd = (Grid)ckb.Template.FindName("macro" + myTag, ckb);
                                if (grd != null)
                                {
                                    grd.Opacity = isShow;
                                }
                            }
                        }

                        int gridInGridCount = VisualTreeHelper.GetChildrenCount(gridChild);
                        for (int l = 0; l < gridInGridCount; l++)
                        {
                            DependencyObject gridInGirdChild = VisualTreeHelper.GetChild(gridChild, l);
                            if (gridInGirdChild is CheckBox)
                            {
                                CheckBox ckb = (CheckBox)gridInGirdChild;
                                if (ckb.Tag.ToString() == myTag)
                                {
                                    Grid grd = (Grid)ckb.Template.FindName("macro" + myTag, ckb);
                                    if (grd != null)
                                    {
                                        grd.Opacity = isShow;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Unchecks every checkbox at the same depths that ShowHideMacroTip searches. myKeyTag is
        /// left unchanged, so callers reset it themselves.
        /// </summary>
        private void ClearAllChecks()
        {
            int childsCount = VisualTreeHelper.GetChildrenCount(this.gridKeyboard);
            DependencyObject childCont = VisualTreeHelper.GetChild(this.gridKeyboard, 1);

            int canvasCount = VisualTreeHelper.GetChildrenCount(childCont);
            for (int i = 0; i < canvasCount; i++)
            {
                DependencyObject canvas = VisualTreeHelper.GetChild(childCont, i);
                int cvsCount = VisualTreeHelper.GetChildrenCount(canvas);
                for (int j = 0; j < cvsCount; j++)
                {
                    DependencyObject cvsChild = VisualTreeHelper.GetChild(canvas, j);
                    int gridCount = VisualTreeHelper.GetChildrenCount(cvsChild);
                    for (int k = 0; k < gridCount; k++)
                    {
                        DependencyObject gridChild = VisualTreeHelper.GetChild(cvsChild, k);
                        if (gridChild is CheckBox)
                        {
                            CheckBox ckb = (CheckBox)gridChild;
                            ckb.IsChecked = false;
                        }
                        int gridInGridCount = VisualTreeHelper.GetChildrenCount(gridChild);
                        for (int l = 0; l < gridInGridCount; l++)
                        {
                            DependencyObject gridInGirdChild = VisualTreeHelper.GetChild(gridChild, l);
                            if (gridInGirdChild is CheckBox)
                            {
                                CheckBox ckb = (CheckBox)gridInGirdChild;
                                ckb.IsChecked = false;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Saves the current profile's key matrix to XML under the matrix id read from the
        /// registry. If no id is stored, nothing is saved.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            string currentMatrixId = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (currentMatrixId == string.Empty)
            {
                return;
            }
            string currentProfileKeyMatrix = FusionController.returnCurrentProfileKeyMatrix();
            FusionController.UpdateKeyMatrixProfileXml(currentMatrixId, currentProfileKeyMatrix, string.Empty);
        }

        /// <summary>
        /// The key matrix holds 4 bytes per entry: a control byte, then macro id, group id and mode
        /// bytes. Entries 0 to 125 are scanned, which covers bytes 0 to 503. For example, entry 5
        /// reads bytes 20 to 23.
        /// </summary>
        public void parseKeyMatrix()
        {
            for (int i = 0; i <= 125; i++)
            {
                byte _controlIndex = FusionMacroService.GetByteInKeyMatrix(i * 4);
                // Only control bytes 3, 4 and 10 get a tip. Each tag mapped to this entry index is
                // marked, even when several tags share it.
                if (_controlIndex == 3 || _controlIndex == 4 || _controlIndex == 10)
                {
                    byte _byteMacroId = FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte _byteGroupId = FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte _byteMacroMode = FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);

                    for (int j = 0; j < FusionController.keyMatrixIndexValues.Length; j++)
                    {
                        if (FusionController.keyMatrixIndexValues[j] == i)
                        {
                            string tagString = FusionController.keyTitlesTag[j];
                            ShowHideMacroTip(tagString, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the tip for every listed key tag and then saves the matrix to the profile. It does
        /// not change the key matrix itself.
        /// </summary>
        private void clearAllTips()
        {
            for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
            {
                string tagString = FusionController.keyTitlesTag[i];
                ShowHideMacroTip(tagString, 0);
            }
            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Clearing removes the markers and saves the profile, but it does not write to the matrix.
        /// AssignmentModel2Ui calls it for kind 3 even when no key is selected.
        /// </summary>
        public void ClearAssignment()
        {
            clearAllTips();
            updateCurrentKeyMatrixXml();

        }
    }
}
