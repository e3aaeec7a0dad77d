/*
 * Lets the user pick one key on an on-screen keyboard and give it a default action, a recorded
 * macro or a built-in shortcut, then shows the result as tips on the key pictures. Clicking a
 * key's CheckBox stores its Tag in myKeyTag and unchecks the rest. AssignmentModel2Ui then maps
 * that tag to a matrix index through FusionController's parallel keyTitlesTag and
 * keyMatrixIndexValues arrays, loads the key matrix, changes one entry, writes it back and records
 * it through updateCurrentKeyMatrixXml. Tips are Grids named "macro" plus the tag inside each
 * CheckBox template, shown with Opacity 1 and hidden with 0. parseKeyMatrix and clearAllTips
 * rebuild or wipe those tips when a whole keyboard is reloaded.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using KeyboardDomainLogic;
using ucNotebook.Global;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for UCKeyboardToolUK65Copilot.xaml
    /// </summary>
    public partial class UCKeyboardToolUK65Copilot : UserControl, IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the one key CheckBox currently selected, or empty when none is; set by
        /// CheckBox_Click and emptied after each finished assignment, so the next call needs a new
        /// selection.
        /// </summary>
        private string myKeyTag = string.Empty;

        public UCKeyboardToolUK65Copilot()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies the button picked in the assignment panel to the selected key: myIndex chooses
        /// the action (-100 reload, 0 default, 1 macro, 2 basic shortcut, 3 clear) and assignIndex
        /// carries the list position or the reload code. The default, macro and basic paths end by
        /// clearing the checks, emptying myKeyTag and rewriting the key matrix XML.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            // -100 = reload keyboard
            if (myIndex == -100)
            {
                clearAllTips();
                // Tips are hidden first in this branch; only code 46 then re-reads the loaded
                // matrix, so keys that still carry an assignment get their tip back.
                if (assignIndex == 46) // for profile in memory; it needs parse keymatrix
                {
                    parseKeyMatrix(); // need parse for key, that would show hint and macro tip
                }
                return;
            }

            // None, let clear all(11, 126 UpDown)
            if (myKeyTag == "11" || myKeyTag == "126")
            {
                // When either of these two tags is selected, nothing is assigned: whatever button
                // was pressed, all checks are dropped and the selection is forgotten.
                ClearAllChecks();
                myKeyTag = string.Empty;
                return;
            }


            // Without a selected key only Clear Assignment (3) goes on, since it works on all tips
            // rather than on one key.
            if ((myKeyTag == string.Empty) && (myIndex != 3))
            {
                return;
            }

            // Reset Default
            if (myIndex == 0) // button index is 0
            {
                // Finds the first tag equal to myKeyTag and takes the matrix index at the same
                // position of the parallel array; when no tag matches, MatrixIndex keeps the value
                // it held before.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag) // get the index of matrix id
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                FusionMacroService.LoadKeyMatrixValue();
                // Each device step is followed by a 60 ms blocking pause on the calling thread
                // before the next one starts.
                Thread.Sleep(60);
                // Writes hotkey 0 with mapping 0 into the chosen matrix entry, then
                // SetKeyMatrixValue sends the changed matrix back; tip opacity 0 hides the key's
                // mark.
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);// 0 index is Default setting
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);
                ShowHideMacroTip(myKeyTag, 0);

                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();
                return;
            }

            // Macro
            if (myIndex == 1) // button index is 1
            {
                int Macroindex = assignIndex;
                // A negative index means no macro row is selected, so nothing is sent.
                if (Macroindex < 0)
                {
                    return;
                }

                string sString = FusionMacroService._Macros.ElementAt(Macroindex).Id;
                // The macro Id is a 1-based number string: Id "5" gives slot 4 for the matrix and
                // firmware reads here, while the XML lookup and the upload below use 5 again.
                int userSelectMacro_ID = Convert.ToInt32(sString) - 1;

                // The mode stored for this macro in XML is converted to an integer, so it must
                // hold a numeric string.
                string modeIndex = Helpers.LoadModeFromXml(Convert.ToInt32(sString));

                // 2022.6.23 after change matirx ,send Matrix ID and get matrix ID
                FusionMacroService.LoadKeyMatrixValue(); // must send Matxobj ID first, cause get current MatrixObj
                Thread.Sleep(60);

                // get current matrix obj                
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag) // get the index of matrix id
                    {
                        // Same tag-to-matrix lookup as in Reset Default, done here after
                        // LoadKeyMatrixValue.
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                FusionMacroService.Macrokey2GroupMatrixWithMode(userSelectMacro_ID, Convert.ToInt32(modeIndex), FusionController.MatrixIndex);

                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                // After binding, the slot's stored content is read back so it can be compared with
                // the XML copy.
                FusionMacroService.ReadMacroContentFromFW(userSelectMacro_ID); // read that macro content from the device

                // get current key macro
                String currKeyMacroStr = string.Empty;
                // Builds an upper-case hex string of the content, two characters per byte,
                // stopping before the first pair of zero bytes or after 192 bytes; bytes 01 2C 00
                // 00 give "012C". When this text differs from the XML text, setMacroContentToFW is
                // called for the 1-based macro id.
                for (int i = 0; i < 192; i++)
                {
                    if ((FusionMacroService.GetByteInMacroContent(i) == 0) && (FusionMacroService.GetByteInMacroContent(i + 1) == 0)) break;
                    currKeyMacroStr += BitConverter.ToString(new byte[] { FusionMacroService.GetByteInMacroContent(i) });
                }
                String xmlKeyMacroStr = Helpers.LoadMacroDetailsFromXml(userSelectMacro_ID + 1);
                if (currKeyMacroStr != xmlKeyMacroStr)
                {
                    FusionMacroService.setMacroContentToFW(userSelectMacro_ID + 1);
                }


                ShowHideMacroTip(myKeyTag, 1);

                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();
                return;
            }

            // Basic Key
            if (myIndex == 2) // button index is 2
            {
                // get current matrix obj                
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag) // get the index of matrix id
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                // 100 and an empty content stay for list positions without a case (case numbers 9
                // to 14 or above 21), so the hotkey is still written with mapping 100 but no macro
                // content is set.
                int myMappingKey = 100;
                string macroContent = string.Empty;

                // List positions are 0-based and the cases 1-based: assignIndex 0 becomes case 1
                // (Copy) with mapping key 108, and assignIndex 14 becomes case 15 with 117.
                int index = assignIndex + 1;
                switch (index)
                {
                    case 1: // Copy
                        macroContent = "000101E2012C01118111812C81E2";
                        myMappingKey = 108;
                        break;
                    case 2: // Paste
                        macroContent = "000101E2012C011B811B812C81E2";
                        myMappingKey = 109;
                        break;
                    case 3: // minimize
                        macroContent = "000101E0012E812E81E0";
                        myMappingKey = 111;
                        break;
                    case 4: // maximize
                        macroContent = "000101E0012D812D81E0";
                        myMappingKey = 110;
                        break;
                    case 5: // close
                        macroContent = "000101E2013D813D81E2";
                        myMappingKey = 112;
                        break;
                    case 6: // refresh
                        macroContent = "000101E3012E812E81E3";
                        myMappingKey = 113;
                        break;
                    case 7: // calculator                        
                        macroContent = "000101E30107810781E3";
                        myMappingKey = 114;
                        break;
                    case 8: // bookMark
                        macroContent = "000101E20129812981E2";
                        myMappingKey = 116;
                        break;
                    case 15: // Openaction center
                        macroContent = "000101E001E101E2";
                        myMappingKey = 117;
                        break;
                    case 16: // Increase Vol
                        macroContent = "000101E001E1";
                        myMappingKey = 118;
                        break;
                    case 17: // Decrease volumn
                        macroContent = "000101E101E2";
                        myMappingKey = 119;
                        break;
                    case 18: // increase brightness
                        macroContent = "000101E001E2";
                        myMappingKey = 120;
                        break;
                    case 19: // decrease brightness
                        macroContent = "000101E0";
                        myMappingKey = 121;
                        break;
                    case 20: // mute
                        macroContent = "000101E2";
                        myMappingKey = 122;
                        break;
                    case 21: // stop
                        macroContent = "000101E1";
                        myMappingKey = 123;
                        break;
                }


                // 2022.6.23 after change matirx ,send Matrix ID and get matrix ID
                FusionMacroService.LoadKeyMatrixValue(); // must send Matxobj ID first, cause get current MatrixObj
                Thread.Sleep(60);

                // The 1-based case number and its mapping key are written into the key's matrix
                // entry.
                FusionMacroService.BasicHotkey2Matrix(index, myMappingKey, FusionController.MatrixIndex);

                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                if (macroContent != string.Empty)
                {
                    // Only cases with a content string reach this; GetMacroContent4Basic is called
                    // for the mapping key before SetMacroContent4Basic stores the fixed string for
                    // it.
                    FusionController.GetMacroContent4Basic(myMappingKey);
                    FusionController.SetMacroContent4Basic(myMappingKey, macroContent);
                }

                // Basic shortcuts show the same tip as recorded macros.
                ShowHideMacroTip(myKeyTag, 1);

                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();
                return;
            }

            // Clear Assignment
            if (myIndex == 3) // button index is 3
            {
                // Needs no selected key and leaves myKeyTag and the checks as they are.
                ClearAssignment();
            }
        }

        // check one key will clear the hint checkbox
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Keeps at most one key checked: the clicked box's Tag becomes myKeyTag when the box
            // ends up checked and is cleared when it was unchecked, then every other box found is
            // unchecked.
            CheckBox cc = sender as CheckBox;
            string myTag = cc.Tag.ToString();

            myKeyTag = myTag;

            if (cc.IsChecked == true)
            {
                myKeyTag = myTag;
            }
            else
            {
                myKeyTag = string.Empty;
            }

            // Walks the visual tree below child 1 of gridKeyboard: boxes are looked for two levels
            // down, and where that element is not a CheckBox, one and two levels further down; a
            // box at any other depth is not reached. Each box found must carry a Tag, since
            // Tag.ToString() is called on it.
            DependencyObject obj = VisualTreeHelper.GetChild(gridKeyboard, 1);
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < count; i++)
            {
                DependencyObject c = VisualTreeHelper.GetChild(obj, i);
                int count2 = VisualTreeHelper.GetChildrenCount(c);
                for (var j = 0; j < count2; j++)
                {
                    DependencyObject v = VisualTreeHelper.GetChild(c, j);
                    if (v is CheckBox)
                    {
                        CheckBox cb = (CheckBox)v;
                        // Comparing by tag rather than by reference leaves the clicked box, and
                        // any box sharing its tag, untouched.
                        if (cb.Tag.ToString() != myTag)
                        {
                            cb.IsChecked = false;
                        }
                    }
                    else
                    {
                        int count3 = VisualTreeHelper.GetChildrenCount(v);
                        for (var k = 0; k < count3; k++)
                        {
                            DependencyObject c3 = VisualTreeHelper.GetChild(v, k);
                            if (c3 is CheckBox)
                            {
                                CheckBox c3b = (CheckBox)c3;
                                if (c3b.Tag.ToString() != myTag)
                                {
                                    c3b.IsChecked = false;
                                }
                            }

                            int count43 = VisualTreeHelper.GetChildrenCount(c3);
                            for (var l = 0; l < count43; l++)
                            {
                                DependencyObject c43 = VisualTreeHelper.GetChild(c3, l);
                                if (c43 is CheckBox)
                                {
                                    CheckBox c4 = (CheckBox)c43;
                                    if (c4.Tag.ToString() != myTag)
                                    {
                                        c4.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #region checkbox tip
        // show the tip when user select actionCenter,Mute,Increase, Decrease
        public void ShowHideMacroTip(String myTag, int isShow)
        {
            // Searches boxes three and four levels below child 1 of gridKeyboard, not the
            // two-level depth CheckBox_Click also checks. For each box whose Tag equals myTag it
            // looks up the template part named "macro" plus the tag and sets its Opacity to
            // isShow, so callers pass 0 to hide and 1 to show.
            DependencyObject obj = VisualTreeHelper.GetChild(gridKeyboard, 1);
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < count; i++)
            {
                DependencyObject c = VisualTreeHelper.GetChild(obj, i);
                int count2 = VisualTreeHelper.GetChildrenCount(c);
                for (var j = 0; j < count2; j++)
                {
                    DependencyObject v = VisualTreeHelper.GetChild(c, j);
                    int count3 = VisualTreeHelper.GetChildrenCount(v);
                    for (var k = 0; k < count3; k++)
                    {
                        DependencyObject c3 = VisualTreeHelper.GetChild(v, k);
                        if (c3 is CheckBox)
                        {
                            CheckBox cb = (CheckBox)c3;
                            if (cb.Tag.ToString() == myTag)
                            {
                                // FindName gives null when the template has no such part, which is
                                // skipped; a part that exists but is not a Grid makes the cast
                                // throw.
                                Grid findGrid = (Grid)cb.Template.FindName("macro" + myTag, cb);
                                if (findGrid != null)
                                {
                                    findGrid.Opacity = isShow;
                                }
                            }
                        }

                        int count4 = VisualTreeHelper.GetChildrenCount(c3);
                        for (var l = 0; l < count4; l++)
                        {
                            DependencyObject c4 = VisualTreeHelper.GetChild(c3, l);
                            if (c4 is CheckBox)
                            {
                                CheckBox cb = (CheckBox)c4;
                                if (cb.Tag.ToString() == myTag)
                                {
                                    Grid findGrid = (Grid)cb.Template.FindName("macro" + myTag, cb);
                                    if (findGrid != null)
                                    {
                                        findGrid.Opacity = isShow;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // clear all checkbox for macro tips
        private void ClearAllChecks()
        {
            // Unchecks every box at the same two depths ShowHideMacroTip searches, without reading
            // tags; boxes two levels down are not touched here.
            DependencyObject obj = VisualTreeHelper.GetChild(gridKeyboard, 1);
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < count; i++)
            {
                DependencyObject c = VisualTreeHelper.GetChild(obj, i);
                int count2 = VisualTreeHelper.GetChildrenCount(c);
                for (var j = 0; j < count2; j++)
                {
                    DependencyObject v = VisualTreeHelper.GetChild(c, j);
                    int count3 = VisualTreeHelper.GetChildrenCount(v);
                    for (var k = 0; k < count3; k++)
                    {
                        DependencyObject c3 = VisualTreeHelper.GetChild(v, k);
                        if (c3 is CheckBox)
                        {
                            CheckBox cb = (CheckBox)c3;
                            cb.IsChecked = false;
                        }

                        int count4 = VisualTreeHelper.GetChildrenCount(c3);
                        for (var l = 0; l < count4; l++)
                        {
                            DependencyObject c4 = VisualTreeHelper.GetChild(c3, l);
                            if (c4 is CheckBox)
                            {
                                CheckBox cb = (CheckBox)c4;
                                cb.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Update keymatrix.xml to record what keys are applied with macros;
        /// Call this function when need update keymatrix.xml.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            // Without a current matrix id in the registry there is no profile to update, so the
            // XML is left unchanged.
            String profileId = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (profileId == string.Empty)
            {
                return;
            }

            // get current keymatrix and remove invalid value and write
            String myKeys = FusionController.returnCurrentProfileKeyMatrix();

            // The whole current key matrix string is stored under that profile id, with an empty
            // third argument.
            FusionController.UpdateKeyMatrixProfileXml(profileId, myKeys, string.Empty);
        }

        // only when created this window or select profile in memory, need to do this parse; parse keymatirx and show hints
        public void parseKeyMatrix()
        {
            // The key matrix is read as 126 entries of four bytes, entry i starting at byte i*4:
            // entry 2 spans bytes 8 to 11. Only entries whose first byte is 0x03, 0x04 or 0x0a get
            // a tip. The bytes come from FusionMacroService, so the matrix must be loaded before
            // this call.
            for (int i = 0; i <= 125; i++)
            {
                byte ba1 = FusionMacroService.GetByteInKeyMatrix(i * 4);
                if (ba1 == 0x03 || ba1 == 0x04 || ba1 == 0x0a)
                {
                    byte ba2 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte ba3 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte ba4 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);

                    for (int j = 0; j < FusionController.keyMatrixIndexValues.Length; j++)
                    {
                        // Every tag position mapped to matrix index i is shown, so two tags
                        // sharing one index both get the tip.
                        if (FusionController.keyMatrixIndexValues[j] == (int)i)
                        {
                            string myTag = FusionController.keyTitlesTag[j];
                            ShowHideMacroTip(myTag, 1);
                        }
                    }
                }
            }
        }

        // load the current matrix and clear the macro tips :: when user click Restore , then need clear macro tip
        private void clearAllTips()
        {
            // get all keys tips into invisible
            for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
            {
                // Hides the tip of every known tag, one full tree search per tag, then saves the
                // current matrix to the profile XML.
                string myTag = FusionController.keyTitlesTag[i];
                ShowHideMacroTip(myTag, 0);
            }

            updateCurrentKeyMatrixXml();
        }

        // clear all macro tips of the keys and update keymatrix.xml
        public void ClearAssignment()
        {
            // Hides all tips and rewrites the profile XML from the current matrix; the matrix
            // itself is not changed here.
            clearAllTips();
            updateCurrentKeyMatrixXml();
        }
    }
}
