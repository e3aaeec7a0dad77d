/*
 * A WPF keyboard control that shows each key as a tagged CheckBox and lets the user pick one key,
 * then apply an action to it through AssignmentModel2Ui. Clicking a key stores its tag in myKeyTag
 * and unchecks the others, so at most one tag is kept as the target. Each assignment follows the
 * same order: load the key matrix, find the matrix slot for the tag, write the new binding, save
 * the matrix, then update the key's marker, clear the selection and store the matrix code in the
 * profile XML. The static FusionController.MatrixIndex carries the chosen slot from the tag lookup
 * into the matrix write. A key's marker is a Grid in the CheckBox template whose Opacity is set to
 * 0 or 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ucNotebook.UserControls
{
    public partial class UCKeyboardToolUS65 : UserControl, ucNotebook.Global.IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the checked key, or empty when none is checked; set by CheckBox_Click, read by
        /// every assignment branch and reset to empty after each one.
        /// </summary>
        private string myKeyTag = string.Empty;
        public UCKeyboardToolUS65()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dispatches on myIndex: -100 resets all markers, 0 writes a plain binding, 1 binds a
        /// stored macro, 2 binds one of the built-in dropdown entries, 3 clears assignments; other
        /// values do nothing once a key is selected.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            // This case runs even with no key selected, because it comes before the empty-tag
            // guard; only assignIndex 46 also re-reads the matrix to show markers again.
            if (myIndex == -100)
            {
                clearAllTips();
                if (assignIndex == 46)
                {
                    parseKeyMatrix();
                }
                return;
            }
            // Without a selected key there is no slot to write, so every action except 3 returns
            // here.
            if (myKeyTag == string.Empty && myIndex != 3)
                return;

            if (myIndex == 0)
            {
                // keyTitlesTag and keyMatrixIndexValues are read as parallel arrays, so the tag's
                // position gives its slot; if no tag matches, MatrixIndex keeps whatever value it
                // held before.
                for (int i = 0; i < KeyboardDomainLogic.FusionController.keyTitlesTag.Length; i++)
                {
                    if (KeyboardDomainLogic.FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        KeyboardDomainLogic.FusionController.MatrixIndex = KeyboardDomainLogic.FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                KeyboardDomainLogic.FusionMacroService.LoadKeyMatrixValue();
                // Each device step is followed by a 60 ms pause on the calling thread, so this
                // branch blocks for about 180 ms in all.
                System.Threading.Thread.Sleep(60);

                // The binding is changed only between LoadKeyMatrixValue and SetKeyMatrixValue, so
                // the write starts from the loaded matrix and is then saved.
                KeyboardDomainLogic.FusionMacroService.BasicHotkey2Matrix(0, 0, KeyboardDomainLogic.FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);
                KeyboardDomainLogic.FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Opacity 0 hides the marker for this key, unlike branches 1 and 2, which show it.
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 1)
            {
                // assignIndex is a position in _Macros; ElementAt throws
                // ArgumentOutOfRangeException if it is past the end, and a negative value returns
                // before that.
                int index = assignIndex;
                if (index < 0)
                    return;

                String ID = KeyboardDomainLogic.FusionMacroService._Macros.ElementAt(index).Id;
                // The macro Id is one-based and the device index zero-based, so Id "5" gives
                // macroIndex 4; Convert.ToInt32 throws FormatException on a non-numeric Id.
                int macroIndex = Convert.ToInt32(ID) - 1;
                String macroMode = KeyboardDomainLogic.Helpers.LoadModeFromXml(Convert.ToInt32(ID));

                KeyboardDomainLogic.FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                for (int i = 0; i < KeyboardDomainLogic.FusionController.keyTitlesTag.Length; i++)
                {
                    if (KeyboardDomainLogic.FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        KeyboardDomainLogic.FusionController.MatrixIndex = KeyboardDomainLogic.FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                KeyboardDomainLogic.FusionMacroService.Macrokey2GroupMatrixWithMode(macroIndex, Convert.ToInt32(macroMode), KeyboardDomainLogic.FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);
                KeyboardDomainLogic.FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // After binding, the macro body is read back and compared with the copy stored in
                // XML, and it is rewritten only when the two differ.
                KeyboardDomainLogic.FusionMacroService.ReadMacroContentFromFW(macroIndex);
                string currentValue = string.Empty;
                // i runs from 0 to 191 and also reads byte i + 1, stopping at the first pair of
                // zero bytes; BitConverter.ToString on one byte yields two hex digits with no
                // dash, so bytes 0x0A, 0x1F, 0x00, 0x00 build "0A1F".
                for (int i = 0; i < 191 + 1; i++)
                {
                    if (KeyboardDomainLogic.FusionMacroService.GetByteInMacroContent(i) == 0 && KeyboardDomainLogic.FusionMacroService.GetByteInMacroContent(i + 1) == 0)
                        break;
                    currentValue += BitConverter.ToString(new byte[] { KeyboardDomainLogic.FusionMacroService.GetByteInMacroContent(i) });
                }
                String compareStr = KeyboardDomainLogic.Helpers.LoadMacroDetailsFromXml(macroIndex + 1);

                if (currentValue != compareStr)
                {
                    // macroIndex + 1 is the one-based Id again, the same number used for the XML
                    // lookup above.
                    KeyboardDomainLogic.FusionMacroService.setMacroContentToFW(macroIndex + 1);
                }
                
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 2)
            {
                for (int i = 0; i < KeyboardDomainLogic.FusionController.keyTitlesTag.Length; i++)
                {
                    if (KeyboardDomainLogic.FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        KeyboardDomainLogic.FusionController.MatrixIndex = KeyboardDomainLogic.FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }


                // 100 stays as the slot for any dropdown entry the switch does not list;
                // exterContent then stays empty and only the binding is written.
                int macroIndex = 100;
                string exterContent = string.Empty;
                // The dropdown position is zero-based while the cases are one-based, so
                // assignIndex 0 picks case 1 and slot 108.
                int dropdownIndex = assignIndex + 1;
                // The slot for each entry is set by this table and does not follow its position,
                // so entries 3 and 4 map to 111 and 110, and entries 9 to 14 have no case.
                switch (dropdownIndex)
                {
                    case 1:
                        exterContent = "000101E2012C01118111812C81E2";
                        macroIndex = 108;
                        break;
                    case 2:
                        exterContent = "000101E2012C011B811B812C81E2";
                        macroIndex = 109;
                        break;
                    case 3:
                        exterContent = "000101E0012E812E81E0";
                        macroIndex = 111;
                        break;
                    case 4:
                        exterContent = "000101E0012D812D81E0";
                        macroIndex = 110;
                        break;
                    case 5:
                        exterContent = "000101E2013D813D81E2";
                        macroIndex = 112;
                        break;
                    case 6:
                        exterContent = "000101E3012E812E81E3";
                        macroIndex = 113;
                        break;
                    case 7:
                        exterContent = "000101E30107810781E3";
                        macroIndex = 114;
                        break;
                    case 8:
                        exterContent = "000101E20129812981E2";
                        macroIndex = 116;
                        break;
                    case 15:
                        exterContent = "000101E001E101E2";
                        macroIndex = 117;
                        break;
                    case 16:
                        exterContent = "000101E001E1";
                        macroIndex = 118;
                        break;
                    case 17:
                        exterContent = "000101E101E2";
                        macroIndex = 119;
                        break;
                    case 18:
                        exterContent = "000101E001E2";
                        macroIndex = 120;
                        break;
                    case 19:
                        exterContent = "000101E0";
                        macroIndex = 121;
                        break;
                    case 20:
                        exterContent = "000101E2";
                        macroIndex = 122;
                        break;
                    case 21:
                        exterContent = "000101E1";
                        macroIndex = 123;
                        break;
                    default:
                        break;
                }

                KeyboardDomainLogic.FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // The dropdown number and the chosen slot are passed together with the key's
                // matrix position.
                KeyboardDomainLogic.FusionMacroService.BasicHotkey2Matrix(dropdownIndex, macroIndex, KeyboardDomainLogic.FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);
                KeyboardDomainLogic.FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Macro content is written only for entries that set a string in the switch; the
                // content is read through GetMacroContent4Basic before SetMacroContent4Basic
                // replaces it.
                if (exterContent != string.Empty)
                {
                    KeyboardDomainLogic.FusionController.GetMacroContent4Basic(macroIndex);
                    KeyboardDomainLogic.FusionController.SetMacroContent4Basic(macroIndex, exterContent);
                }

                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 3)
            {
                ClearAssignment();
            }
        }

        /// <summary>
        /// Makes the keys act as a single choice: a check stores the tag, an uncheck clears it, and
        /// then every other CheckBox is unchecked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cc = sender as CheckBox;
            // Every CheckBox walked here must have a non-null Tag, or ToString throws.
            string tag = cc.Tag.ToString();

            if (cc.IsChecked == true)
            {
                myKeyTag = tag;
            } else
            {
                myKeyTag = string.Empty;
            }

            // Child 1 of gridKeyboard is the root of the key layout; CheckBoxes are searched at
            // the second level below it, and where a child is not a CheckBox, at the third and
            // fourth levels.
            DependencyObject visual = VisualTreeHelper.GetChild(gridKeyboard, 1);
            int countMain = VisualTreeHelper.GetChildrenCount(visual);
            for (int iMain = 0; iMain < countMain; iMain++)
            {
                DependencyObject visualSecond = VisualTreeHelper.GetChild(visual, iMain);
                int countSecond = VisualTreeHelper.GetChildrenCount(visualSecond);
                for (int iSecond = 0; iSecond < countSecond; iSecond++)
                {
                    DependencyObject itemVisual = VisualTreeHelper.GetChild(visualSecond, iSecond);
                    if (itemVisual is CheckBox)
                    {
                        CheckBox checkBox = (CheckBox)itemVisual;
                        // The clicked box is skipped by tag, so its own new state is left as the
                        // click set it.
                        if (checkBox.Tag.ToString() != tag)
                        {
                            checkBox.IsChecked = false;
                        }
                    } else 
                    {
                        int countThird = VisualTreeHelper.GetChildrenCount(itemVisual);
                        for (int iThird = 0; iThird < countThird; iThird++)
                        {
                            DependencyObject itemVisual1 = VisualTreeHelper.GetChild(itemVisual, iThird);
                            if (itemVisual1 is CheckBox)
                            {
                                CheckBox checkBox = (CheckBox)itemVisual1;
                                if (checkBox.Tag.ToString() != tag)
                                {
                                    checkBox.IsChecked = false;
                                }
                            }
                            int countThird1 = VisualTreeHelper.GetChildrenCount(itemVisual1);
                            for (int iThird1 = 0; iThird1 < countThird1; iThird1++)
                            {
                                DependencyObject itemVisual2 = VisualTreeHelper.GetChild(itemVisual1, iThird1);
                                if (itemVisual2 is CheckBox)
                                {
                                    CheckBox checkBox = (CheckBox)itemVisual2;
                                    if (checkBox.Tag.ToString() != tag)
                                    {
                                        checkBox.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the CheckBox whose Tag equals myTag and sets the Opacity of the element named
        /// "macro" plus the tag in its template, so tag "K1" looks for "macroK1"; isShow is 0 to
        /// hide or 1 to show.
        /// </summary>
        public void ShowHideMacroTip(String myTag, int isShow)
        {
            // This walk checks the third and fourth levels below the layout root, which is deeper
            // than the first level CheckBox_Click checks.
            DependencyObject visual = VisualTreeHelper.GetChild(gridKeyboard, 1);
            int countMain = VisualTreeHelper.GetChildrenCount(visual);
            for (int iMain = 0; iMain < countMain; iMain++)
            {
                DependencyObject visualSecond = VisualTreeHelper.GetChild(visual, iMain);
                int countSecond = VisualTreeHelper.GetChildrenCount(visualSecond);
                for (int iSecond = 0; iSecond < countSecond; iSecond++)
                {
                    DependencyObject visualThird = VisualTreeHelper.GetChild(visualSecond, iSecond);
                    int countThird = VisualTreeHelper.GetChildrenCount(visualThird);
                    for (int iThird = 0; iThird < countThird; iThird++)
                    {
                        DependencyObject itemVisual = VisualTreeHelper.GetChild(visualThird, iThird);
                        if (itemVisual is CheckBox)
                        {
                            CheckBox checkBox = (CheckBox)itemVisual;
                            if (checkBox.Tag.ToString() == myTag)
                            {
                                // FindName returns null when the template has no such name, which
                                // the check below handles; an element with that name that is not a
                                // Grid makes the cast throw.
                                Grid myGrid = (Grid)checkBox.Template.FindName("macro" + myTag, checkBox);
                                if (myGrid != null)
                                {
                                    myGrid.Opacity = isShow;
                                }
                            }
                        }
                        int countItem = VisualTreeHelper.GetChildrenCount(itemVisual);
                        for (int iItem = 0; iItem < countItem; iItem++)
                        {
                            DependencyObject itemVisual1 = VisualTreeHelper.GetChild(itemVisual, iItem);
                            if (itemVisual1 is CheckBox)
                            {
                                CheckBox checkBox = (CheckBox)itemVisual1;
                                if (checkBox.Tag.ToString() == myTag)
                                {
                                    Grid myGrid = (Grid)checkBox.Template.FindName("macro" + myTag, checkBox);
                                    if (myGrid != null)
                                    {
                                        myGrid.Opacity = isShow;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks every CheckBox at the third and fourth levels below the layout root; it does
        /// not clear myKeyTag, so callers reset that themselves.
        /// </summary>
        private void ClearAllChecks()
        {
            DependencyObject visual = VisualTreeHelper.GetChild(gridKeyboard, 1);
            int countMain = VisualTreeHelper.GetChildrenCount(visual);
            for (int iMain = 0; iMain < countMain; iMain++)
            {
                DependencyObject visualSecond = VisualTreeHelper.GetChild(visual, iMain);
                int countSecond = VisualTreeHelper.GetChildrenCount(visualSecond);
                for (int iSecond = 0; iSecond < countSecond; iSecond++)
                {
                    DependencyObject visualThird = VisualTreeHelper.GetChild(visualSecond, iSecond);
                    int countThird = VisualTreeHelper.GetChildrenCount(visualThird);
                    for (int iThird = 0; iThird < countThird; iThird++)
                    {
                        DependencyObject itemVisual = VisualTreeHelper.GetChild(visualThird, iThird);
                        if (itemVisual is CheckBox)
                        {
                            CheckBox checkBox = (CheckBox)itemVisual;
                            checkBox.IsChecked = false;
                        }
                        int countItem = VisualTreeHelper.GetChildrenCount(itemVisual);
                        for (int iItem = 0; iItem < countItem; iItem++)
                        {
                            DependencyObject itemVisual1 = VisualTreeHelper.GetChild(itemVisual, iItem);
                            if (itemVisual1 is CheckBox)
                            {
                                CheckBox checkBox = (CheckBox)itemVisual1;
                                checkBox.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the current profile's key matrix code in the profile XML under the matrix id from
        /// RgbHelper; an empty id means nothing is written.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            string currentMatrixId = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();
            if (currentMatrixId == string.Empty) return;

            string keymatrixCode = KeyboardDomainLogic.FusionController.returnCurrentProfileKeyMatrix();
            KeyboardDomainLogic.FusionController.UpdateKeyMatrixProfileXml(currentMatrixId, keymatrixCode, string.Empty);
        }

        /// <summary>
        /// Reads 126 entries of four bytes from the loaded key matrix, so entry 10 spans bytes 40
        /// to 43; an entry whose first byte is 3, 4 or 0x0A gets its marker shown.
        /// </summary>
        public void parseKeyMatrix()
        {
            for (int i = 0; i <= 125; i++)
            {
                byte gregValue = KeyboardDomainLogic.FusionMacroService.GetByteInKeyMatrix(i * 4);

                if (gregValue == 3 || gregValue == 4 || gregValue == 0xa)
                {
                    byte gregValue1 = KeyboardDomainLogic.FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte gregValue2 = KeyboardDomainLogic.FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte gregValue3 = KeyboardDomainLogic.FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);
                    // Maps the slot back to tags; every tag that shares slot i gets its marker
                    // shown, not only the first match.
                    for (int j = 0; j < KeyboardDomainLogic.FusionController.keyMatrixIndexValues.Length; j++)
                    {
                        if (KeyboardDomainLogic.FusionController.keyMatrixIndexValues[j] == i)
                        {
                            string myTag = KeyboardDomainLogic.FusionController.keyTitlesTag[j];
                            ShowHideMacroTip(myTag, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the marker for every known tag, one visual tree walk per tag, then saves the
        /// profile XML.
        /// </summary>
        private void clearAllTips()
        {
            for (int i = 0; i < KeyboardDomainLogic.FusionController.keyTitlesTag.Length; i++)
            {
                string myTag = KeyboardDomainLogic.FusionController.keyTitlesTag[i];
                ShowHideMacroTip(myTag, 0);
            }
            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Clears only the on-screen markers and the stored XML snapshot; the device key matrix,
        /// the checks and myKeyTag are left unchanged.
        /// </summary>
        public void ClearAssignment()
        {
            clearAllTips();
            updateCurrentKeyMatrixXml();
        }
    }
}
