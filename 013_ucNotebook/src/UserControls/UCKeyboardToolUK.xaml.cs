/*
 * Lets the user pick one key on an on-screen keyboard and assign lighting, a macro or a basic
 * hotkey to it through FusionMacroService. CheckBox_Click stores the chosen key's tag in myKeyTag.
 * AssignmentModel2Ui then uses that tag to find the key's matrix slot, loads the key matrix,
 * changes that slot and writes it back, pausing 60 ms between steps. After each assignment it
 * updates the key's tip overlay, unchecks every key, clears myKeyTag and saves the current matrix
 * profile to XML. The keys are found by walking the visual tree under the second child of
 * gridKeyboard, down to nested CheckBoxes whose Tag identifies each key.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using KeyboardDomainLogic;
using ucNotebook;
using ucNotebook.Global;
using GBT_Comm_Fun;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Resources;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// UCKeyboardToolUK.xaml 的互動邏輯
    /// </summary>

    public partial class UCKeyboardToolUK : UserControl, IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the key the user has checked, or empty when none is selected. CheckBox_Click sets
        /// it and each assignment branch resets it to empty once the key has been written.
        /// </summary>
        string myKeyTag = string.Empty;

        public UCKeyboardToolUK()
        {
            InitializeComponent();
        }

        /// <summary>
        /// myIndex picks the kind of assignment, compared against AssignmentItems values, and
        /// assignIndex picks the item within it. The special value -100 refreshes the tips only and
        /// never touches myKeyTag.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            // This path resets all tip overlays first. It redraws them from the matrix only when
            // assignIndex reports a keyboard state reply, so any other assignIndex leaves every
            // tip hidden.
            if (myIndex == -100) //function 邏輯
            {
                clearAllTips();

                if ((assignIndex == (int)NeedModifyMatrixStepIndex.keyboardStateReply))
                {

                    parseKeyMatrix();

                }
                
                return;
            }
            else if (myKeyTag == string.Empty && myIndex != 3)
            {
                return;
            }

            if (myIndex == (int)AssignmentItems.KeyLight)//指派改变灯光      
            {
                // keyTitlesTag and keyMatrixIndexValues are parallel arrays, so the position of
                // the matching tag gives the key's matrix slot. If no tag matches, MatrixIndex
                // keeps whatever value it already held.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                // Follows the load, modify, write order: the matrix is read from the device, one
                // slot is changed in memory, then the whole matrix is sent back.
                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);
                // Writes zeros for the assignment index and the hotkey code into the key's slot.
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);
                // Opacity 0 hides this key's tip overlay after the lighting assignment, unlike the
                // macro and hotkey branches, which show it.
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();

            }
            else if (myIndex == (int)AssignmentItems.MacroMode)//指派Macro     
            {
                // assignIndex here is a position in the macro list; a negative value means no
                // macro is chosen and the call returns without writing anything.
                int manualindex = (int)assignIndex;

                if (manualindex < 0)
                    return;

                // The macro Id is a 1-based number kept as text. For example, Id "5" gives index 4
                // for the device calls, while the XML lookups use 5.
                string strMacroKeyIndex = FusionMacroService._Macros.ElementAt(manualindex).Id;
                int index = Convert.ToInt32(strMacroKeyIndex) - 1;
                // The stored mode string is converted to an int and passed with the macro to the
                // key's matrix slot.
                string localMode = Helpers.LoadModeFromXml(Convert.ToInt32(strMacroKeyIndex));

                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);

                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                // Binds the key's slot to macro index with its mode. The matrix must already be
                // loaded above, or SetKeyMatrixValue would send stale data for the other keys.
                FusionMacroService.Macrokey2GroupMatrixWithMode(index, Convert.ToInt32(localMode), FusionController.MatrixIndex);
                Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                // Reads the macro's content from the device so it can be compared with the copy
                // saved in XML.
                FusionMacroService.ReadMacroContentFromFW(index);

                string strtmp = string.Empty;

                // Builds a hex string from the content, two uppercase digits per byte with no
                // separators, stopping at the first pair of zero bytes or after 192 bytes. For
                // example, bytes 01 E2 00 00 give "01E2".
                for (int i = 0; i < 192; i++)
                {
                    if (FusionMacroService.GetByteInMacroContent(i) == 0x00 && FusionMacroService.GetByteInMacroContent(i + 1) == 0x00)
                        break;
                    strtmp += BitConverter.ToString(new byte[] { FusionMacroService.GetByteInMacroContent(i) });
                }
                string strfromXml = Helpers.LoadMacroDetailsFromXml(index + 1);

                // The content is written to the device only when the device copy differs from the
                // XML copy, which avoids a rewrite when they already match.
                if (strtmp != strfromXml)
                {
                    FusionMacroService.setMacroContentToFW(index + 1);
                }

                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();

            }
            else if (myIndex == (int)AssignmentItems.BasicHotkey)//指派basic hotkey      
            {
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                int hotkeyCode = 100;
                string hexMacrodetail = string.Empty;

                // Shifts the 0-based selection to the 1-based case labels: selection 0 becomes
                // case 1 and hotkey code 108. The shifted value is also what gets written into the
                // matrix.
                assignIndex += 1;

                // Only the listed cases set content. Any other value, such as 9 through 14, keeps
                // hotkeyCode 100 and an empty content string, so the matrix slot is still written
                // but the content step below is skipped.
                switch (assignIndex)
                {
                    case 1: //Volume Up                   
                        hexMacrodetail = "000101E2012C01118111812C81E2";
                        hotkeyCode = 108;
                        break;
                    case 2: //Volume Down
                        hexMacrodetail = "000101E2012C011B811B812C81E2";
                        hotkeyCode = 109;
                        break;
                    case 3: //Pre                   
                        hexMacrodetail = "000101E0012E812E81E0";
                        hotkeyCode = 111;
                        break;
                    case 4: //Pause                   
                        hexMacrodetail = "000101E0012D812D81E0";
                        hotkeyCode = 110;
                        break;
                    case 5: //Stop                   
                        hexMacrodetail = "000101E2013D813D81E2";
                        hotkeyCode = 112;
                        break;
                    case 6: //Next                   
                        hexMacrodetail = "000101E3012E812E81E3";
                        hotkeyCode = 113;
                        break;
                    case 7: //Mute                  
                        hexMacrodetail = "000101E30107810781E3";
                        hotkeyCode = 114;
                        break;
                    case 8: //Media Select                   
                        hexMacrodetail = "000101E20129812981E2";
                        hotkeyCode = 116;
                        break;
                    case 15: //Calculator    
                        hexMacrodetail = "000101E001E101E2";
                        hotkeyCode = 117;
                        break;
                    case 16: //Search                   
                        hexMacrodetail = "000101E001E1";
                        hotkeyCode = 118;
                        break;
                    case 17: //Web Browser                   
                        hexMacrodetail = "000101E101E2";
                        hotkeyCode = 119;
                        break;
                    case 18: //Email                   
                        hexMacrodetail = "000101E001E2";
                        hotkeyCode = 120;
                        break;
                    case 19: //Lock                   
                        hexMacrodetail = "000101E0";
                        hotkeyCode = 121;
                        break;
                    case 20: //start menu                   
                        hexMacrodetail = "000101E2";
                        hotkeyCode = 122;
                        break;
                    case 21: //Task-View
                        hexMacrodetail = "000101E1";
                        hotkeyCode = 123;
                        break;
                }

                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);

                // Writes the shifted selection, the hotkey code and the slot, in the same load,
                // modify, write order as the other branches.
                FusionMacroService.BasicHotkey2Matrix(assignIndex, hotkeyCode, FusionController.MatrixIndex);
                Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                // Content is sent only for selections that matched a case above.
                // GetMacroContent4Basic runs first, and SetMacroContent4Basic then stores the hex
                // string under the same hotkey code.
                if (hexMacrodetail != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(hotkeyCode);
                    FusionController.SetMacroContent4Basic(hotkeyCode, hexMacrodetail);
                }

                ShowHideMacroTip(myKeyTag, 1);

                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == (int)AssignmentItems.ClearAssignment)//Clear 指派        
            {
                // This branch only resets tip overlays and saves the profile; it does not change
                // the device key matrix.
                ClearAssignment();
            }
        }

        /// <summary>
        /// Keeps at most one key checked: it records the clicked key's tag, or clears it when the
        /// box was unchecked, then unchecks every other CheckBox it finds.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cc = sender as CheckBox;

            string strTag = cc.Tag.ToString();
            myKeyTag = strTag;

            if (cc.IsChecked == true)
            {
                myKeyTag = strTag;
            }
            else
            {
                myKeyTag = string.Empty;
            }

            VisualTreeHelper.GetChildrenCount(gridKeyboard);

            // Child index 1 of gridKeyboard is taken as the container of keyboard rows. Each row
            // is searched up to three levels deep, because keys can sit directly in a row or
            // inside nested panels.
            DependencyObject dep = VisualTreeHelper.GetChild(gridKeyboard, 1);

            int rowCount = VisualTreeHelper.GetChildrenCount(dep);

            for (int childIndex = 0; childIndex < rowCount; childIndex++)
            {
                DependencyObject dep1 = VisualTreeHelper.GetChild(dep, childIndex);
                int dep1Count = VisualTreeHelper.GetChildrenCount(dep1);

                for (int i2 = 0; i2 < dep1Count; i2++)
                {
                    DependencyObject dep2 = VisualTreeHelper.GetChild(dep1, i2);
                    if (dep2 is CheckBox)
                    {
                        CheckBox c = (CheckBox)dep2;
                        // Keys are matched by Tag text, so the clicked box itself keeps its state.
                        // Any other box sharing the same tag is also left alone.
                        if (c.Tag.ToString() != strTag)
                        {
                            c.IsChecked = false;
                        }
                    }
                    else
                    {
                        int dep2Count = VisualTreeHelper.GetChildrenCount(dep2);

                        for (int i3 = 0; i3 < dep2Count; i3++)
                        {
                            DependencyObject dep3 = VisualTreeHelper.GetChild(dep2, i3);

                            if (dep3 is CheckBox)
                            {
                                CheckBox c = (CheckBox)dep3;
                                if (c.Tag.ToString() != strTag)
                                {
                                    c.IsChecked = false;
                                }
                            }

                            int dep3Count = VisualTreeHelper.GetChildrenCount(dep3);

                            for (int dep4Index = 0; dep4Index < dep3Count; dep4Index++)
                            {
                                DependencyObject dep4 = VisualTreeHelper.GetChild(dep3, dep4Index);

                                if (dep4 is CheckBox)
                                {
                                    CheckBox c = (CheckBox)dep4;
                                    if (c.Tag.ToString() != strTag)
                                    {
                                        c.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the opacity of the Grid named "macro" plus the tag inside the matching key's
        /// template; isShow of 1 shows the overlay and 0 hides it. Only CheckBoxes two and three
        /// levels below a row are searched, and a template without that Grid is skipped.
        /// </summary>
        public void ShowHideMacroTip(string myTag, int isShow)
        {

            VisualTreeHelper.GetChildrenCount(gridKeyboard);

            DependencyObject dep = VisualTreeHelper.GetChild(gridKeyboard, 1);

            int rowCount = VisualTreeHelper.GetChildrenCount(dep);

            for (int childIndex = 0; childIndex < rowCount; childIndex++)
            {
                DependencyObject dep1 = VisualTreeHelper.GetChild(dep, childIndex);
                int dep1Count = VisualTreeHelper.GetChildrenCount(dep1);

                for (int i2 = 0; i2 < dep1Count; i2++)
                {
                    DependencyObject dep2 = VisualTreeHelper.GetChild(dep1, i2);
                    int dep2Count = VisualTreeHelper.GetChildrenCount(dep2);

                    for (int i3 = 0; i3 < dep2Count; i3++)
                    {
                        DependencyObject dep3 = VisualTreeHelper.GetChild(dep2, i3);

                        if (dep3 is CheckBox)
                        {
                            CheckBox c = (CheckBox)dep3;
                            if (c.Tag.ToString() == myTag)
                            {
                                // FindName on the template needs the template to be applied
                                // already; before that it returns null and the key is left
                                // unchanged.
                                Grid im1 = (Grid)c.Template.FindName("macro" + myTag, c);
                                if (im1 != null)
                                {
                                    im1.Opacity = isShow;
                                }
                            }
                        }

                        int dep3Count = VisualTreeHelper.GetChildrenCount(dep3);

                        for (int dep4Index = 0; dep4Index < dep3Count; dep4Index++)
                        {
                            DependencyObject dep4 = VisualTreeHelper.GetChild(dep3, dep4Index);

                            if (dep4 is CheckBox)
                            {
                                CheckBox c = (CheckBox)dep4;
                                if (c.Tag.ToString() == myTag)
                                {
                                    Grid im1 = (Grid)c.Template.FindName("macro" + myTag, c);
                                    if (im1 != null)
                                    {
                                        im1.Opacity = isShow;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks every CheckBox at the same two depths that ShowHideMacroTip searches, so the
        /// on-screen selection matches the cleared myKeyTag.
        /// </summary>
        private void ClearAllChecks()
        {
            VisualTreeHelper.GetChildrenCount(gridKeyboard);

            DependencyObject dep = VisualTreeHelper.GetChild(gridKeyboard, 1);

            int rowCount = VisualTreeHelper.GetChildrenCount(dep);

            for (int childIndex = 0; childIndex < rowCount; childIndex++)
            {
                DependencyObject dep1 = VisualTreeHelper.GetChild(dep, childIndex);
                int dep1Count = VisualTreeHelper.GetChildrenCount(dep1);

                for (int i2 = 0; i2 < dep1Count; i2++)
                {
                    DependencyObject dep2 = VisualTreeHelper.GetChild(dep1, i2);
                    int dep2Count = VisualTreeHelper.GetChildrenCount(dep2);

                    for (int i3 = 0; i3 < dep2Count; i3++)
                    {
                        DependencyObject dep3 = VisualTreeHelper.GetChild(dep2, i3);

                        if (dep3 is CheckBox)
                        {
                            CheckBox c = (CheckBox)dep3;
                            c.IsChecked = false;
                        }

                        int dep3Count = VisualTreeHelper.GetChildrenCount(dep3);

                        for (int dep4Index = 0; dep4Index < dep3Count; dep4Index++)
                        {
                            DependencyObject dep4 = VisualTreeHelper.GetChild(dep3, dep4Index);

                            if (dep4 is CheckBox)
                            {
                                CheckBox c = (CheckBox)dep4;
                                c.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the profile only when the registry holds a current matrix id. With an empty id
        /// nothing is written, so assignments still reach the device but not the XML.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            string keyMatrixID = RgbHelper.readCurrentMatrixIdOfRegistry();

            if (keyMatrixID == string.Empty)
            {
                return;
            }

            string keyMatrixProfile = FusionController.returnCurrentProfileKeyMatrix();

            // Stores the current profile's key matrix under that id, passing an empty string as
            // the third argument.
            FusionController.UpdateKeyMatrixProfileXml(keyMatrixID, keyMatrixProfile, String.Empty);
        }

        /// <summary>
        /// Scans 126 matrix entries, numbered 0 through 125, of 4 bytes each, where the first byte
        /// gives the entry's type. For example, entry 10 is read from bytes 40 through 43.
        /// </summary>
        public void parseKeyMatrix()
        {
            for (int keyMatrixIndex = 0; keyMatrixIndex <= 125; keyMatrixIndex++)
            {
                byte keyMatrixType = FusionMacroService.GetByteInKeyMatrix((keyMatrixIndex * 4));

                // Only entries whose type is 0x03, 0x04 or 0x0A get a tip. Tips are never hidden
                // here, so callers clear them first, as the -100 path does.
                if (keyMatrixType == 0x03 || keyMatrixType == 0x04 || keyMatrixType == 0x0A)
                {
                    byte keyMatrixValue1 = FusionMacroService.GetByteInKeyMatrix((keyMatrixIndex * 4) + 1);
                    byte keyMatrixValue2 = FusionMacroService.GetByteInKeyMatrix((keyMatrixIndex * 4) + 2);
                    byte keyMatrixValue3 = FusionMacroService.GetByteInKeyMatrix((keyMatrixIndex * 4) + 3);

                    // Maps the matrix slot back to key tags through the parallel arrays, showing a
                    // tip for every tag whose slot matches.
                    for (int i = 0; i < FusionController.keyMatrixIndexValues.Length; i++)
                    {
                        if (FusionController.keyMatrixIndexValues[i] == keyMatrixIndex)
                        {
                            string key_Tag = FusionController.keyTitlesTag[i];

                            ShowHideMacroTip(key_Tag, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clear Assignment function
        /// </summary>
        private void clearAllTips()
        {
            // Hides the tip for every known key tag, then saves the profile.
            for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
            {
                string key_Tag = FusionController.keyTitlesTag[i];
                ShowHideMacroTip(key_Tag, 0);
            }

            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Resets the tips and saves the profile again after clearAllTips has already saved it
        /// once.
        /// </summary>
        public void ClearAssignment()
        {
            clearAllTips();

            updateCurrentKeyMatrixXml();
        }
    }
}
