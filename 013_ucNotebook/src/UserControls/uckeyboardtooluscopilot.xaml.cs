/*
 * Drives a keyboard panel in which the user ticks one key checkbox and then applies a hotkey,
 * macro, function-key or clearing assignment to that key. CheckBox_Click stores the ticked key's
 * tag in myKeyTag and unticks every other key. AssignmentModel2Ui turns that tag into a key-matrix
 * index through the parallel arrays FusionController.keyTitlesTag and keyMatrixIndexValues, then
 * loads the matrix, edits one entry and writes it back, pausing 60 ms between calls. After each
 * assignment it shows or hides the key's "macro" marker in the checkbox template through
 * ShowHideMacroTip, clears all checkboxes and empties myKeyTag, so each new assignment needs a new
 * click. parseKeyMatrix and clearAllTips rebuild the markers, and updateCurrentKeyMatrixXml saves
 * the current profile's matrix to XML when the registry names one.
 */
using KeyboardDomainLogic;
using CoreFrame;
using Microsoft.Win32;
using System;
using System.Media;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using ucNotebook.Global;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for UCKeyboardToolUSCopilot.xaml
    /// </summary>
    public partial class UCKeyboardToolUSCopilot : UserControl, IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the key chosen by the last CheckBox_Click; empty means no key is selected, and
        /// then only mode 3 of AssignmentModel2Ui does anything.
        /// </summary>
        string myKeyTag = string.Empty;
        public UCKeyboardToolUSCopilot()
        {
            InitializeComponent();
        }

        /// <summary>
        /// myIndex picks the action: -100 and -200 are special codes handled first, 0 binds a basic
        /// hotkey, 1 a macro, 2 a function key and 3 clears the markers; assignIndex is the
        /// position chosen within that mode's list.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            if (myIndex == -100)        //-100 as  click key select checkbox
            {
                //parse key matrix table
                clearAllTips();
                // Only assignIndex 46 rebuilds the markers from the key matrix; any other value
                // with -100 just hides them all, and clearAllTips also saves the XML.
                if (assignIndex == 46)
                {
                    parseKeyMatrix();
                }
                return;
            }
            if (myIndex == -200)        //-200 as select devian profile, need to update WASD key from FU510 to lunch
            {
                // Hides the marker of every known key, but neither changes the key matrix nor
                // saves the XML.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    string tmpTag = FusionController.keyTitlesTag[i];
                    //change Visibility
                    ShowHideMacroTip(tmpTag, 0);
                }
                return;
            }

            // A selected tag of "11" or "126" is never assigned: the selection is dropped and the
            // checkboxes cleared before any mode is looked at.
            if ((myKeyTag == "11") || (myKeyTag == "126"))
            {
                ClearAllChecks();
                myKeyTag = string.Empty;
                return;
            }
            // Modes 0 to 2 need a selected key to find the matrix index, so without one only mode
            // 3 goes on.
            if (myKeyTag == string.Empty)
            {
                if (myIndex != 3)
                    return;
            }

            // The hotkey branch hides the marker (opacity 0), while the macro and function-key
            // branches show it (opacity 1).
            if (myIndex == 0)    //Hotkey
            {
                // Linear search of the tag in keyTitlesTag; the same position in
                // keyMatrixIndexValues holds the matrix index. If the tag is not found,
                // MatrixIndex keeps the value from an earlier call.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }


                // Load, edit and store must run in this order: BasicHotkey2Matrix changes the copy
                // that LoadKeyMatrixValue fetched, and SetKeyMatrixValue sends that edited copy
                // back; each step is followed by a 60 ms pause.
                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);
                // The hotkey case passes 0 for both the function index and the macro slot, unlike
                // the function-key branch below.
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                //change Visibility
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                myKeyTag = string.Empty;

            }
            else if (myIndex == 1)  //Macro
            {
                // assignIndex is the position in FusionMacroService._Macros; a negative value
                // means no macro is chosen and nothing is written.
                int myIndex2 = assignIndex;
                if (myIndex2 < 0)
                    return;
                
                string macroId = FusionMacroService._Macros.ElementAt(myIndex2).Id;

                // Ids are strings holding numbers; the firmware calls take id - 1 and the XML
                // helpers take the id itself. For example Id "3" gives macroIdValue 2, while
                // LoadModeFromXml and LoadMacroDetailsFromXml get 3.
                int macroIdValue = Convert.ToInt32(macroId) - 1;
                string macroMode = Helpers.LoadModeFromXml(Convert.ToInt32(macroId));

                // Here the matrix is loaded before the key lookup, which does not matter because
                // the lookup only reads the tag arrays; both happen before
                // Macrokey2GroupMatrixWithMode edits the loaded matrix.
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
                FusionMacroService.Macrokey2GroupMatrixWithMode(macroIdValue, Convert.ToInt32(macroMode), FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);


                // After binding, the macro body held in firmware is read back and compared with
                // the XML copy, so it is rewritten only when the two differ.
                FusionMacroService.ReadMacroContentFromFW(macroIdValue);
                string macroContentFW = string.Empty;
                // Builds a hex string from at most 192 bytes, stopping at the first pair of zero
                // bytes. BitConverter.ToString on a one-byte array gives two uppercase hex digits
                // with no dash, so bytes 1A, 05, 00, 00 give "1A05".
                for (int j = 0; j < 192; j++)
                {
                    if (FusionMacroService.GetByteInMacroContent(j) == 0x00 && FusionMacroService.GetByteInMacroContent(j + 1) == 0x00)
                        break;
                    macroContentFW += System.BitConverter.ToString(new[] { FusionMacroService.GetByteInMacroContent(j) });
                }

                var currentMacroContent = Helpers.LoadMacroDetailsFromXml(macroIdValue + 1);

                // The string comparison is exact and case-sensitive, so the XML text must use the
                // same uppercase, dash-free form to count as equal.
                if (macroContentFW != currentMacroContent)
                {
                    FusionMacroService.setMacroContentToFW(macroIdValue + 1);
                }

                //change Visibility
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;
            }

            else if (myIndex == 2)    //function keys
            {
                // Same tag-to-index lookup as in the hotkey branch; an unknown tag leaves the
                // earlier MatrixIndex in place.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                // Values of assignIndex + 1 with no case below keep slot 100 and an empty content
                // string, so the matrix entry is still written but no slot content is stored.
                int myMacroIndex = 100;
                string myLable = string.Empty;

                // Each listed case pairs a fixed content string with a macro slot number; the
                // pairs are used as given and are not derived from anything in this code.
                switch (assignIndex + 1)    //xml start index is 1
                {
                    case 1:
                        myLable = @"000101E2012C01118111812C81E2";
                        myMacroIndex = 108;
                        break;
                    case 2:
                        myLable = @"000101E2012C011B811B812C81E2";
                        myMacroIndex = 109;
                        break;
                    case 3:
                        myLable = @"000101E0012E812E81E0";
                        myMacroIndex = 111;
                        break;
                    case 4:
                        myLable = @"000101E0012D812D81E0";
                        myMacroIndex = 110;
                        break;
                    case 5:
                        myLable = @"000101E2013D813D81E2";
                        myMacroIndex = 112;
                        break;
                    case 6:
                        myLable = @"000101E3012E812E81E3";
                        myMacroIndex = 113;
                        break;
                    case 7:
                        myLable = @"000101E30107810781E3";
                        myMacroIndex = 114;
                        break;
                    case 8:
                        myLable = @"000101E20129812981E2";
                        myMacroIndex = 116;
                        break;
                    case 15:
                        myLable = @"000101E001E101E2";
                        myMacroIndex = 117;
                        break;
                    case 16:
                        myLable = @"000101E001E1";
                        myMacroIndex = 118;
                        break;
                    case 17:
                        myLable = @"000101E101E2";
                        myMacroIndex = 119;
                        break;
                    case 18:
                        myLable = @"000101E001E2";
                        myMacroIndex = 120;
                        break;
                    case 19:
                        myLable = @"000101E0";
                        myMacroIndex = 121;
                        break;
                    case 20:
                        myLable = @"000101E2";
                        myMacroIndex = 122;
                        break;
                    case 21:
                        myLable = @"000101E1";
                        myMacroIndex = 123;
                        break;
                    default:
                        break;
                }

                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);
                // The 1-based function number and its slot both go into the matrix entry; for
                // example assignIndex 0 gives BasicHotkey2Matrix(1, 108, MatrixIndex).
                FusionMacroService.BasicHotkey2Matrix(assignIndex + 1, myMacroIndex, FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                // Slot content is written only for the cases listed above; the current content of
                // the slot is fetched first and then overwritten with myLable.
                if (myLable != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(myMacroIndex);
                    FusionController.SetMacroContent4Basic(myMacroIndex, myLable);
                }

                //change Visibility
                ShowHideMacroTip(myKeyTag, 1);
                // Resetting the checks and the tag means a repeated call without a new click stops
                // at the empty-tag test above.
                ClearAllChecks();
                myKeyTag = string.Empty;
            }

            else if (myIndex == 3)  
            {

                // Mode 3 uses neither assignIndex nor myKeyTag, and it leaves myKeyTag as it was.
                ClearAssignment();
            }
        }


 

        /// <summary>
        /// Makes the key checkboxes act like a single choice: the clicked box's tag becomes
        /// myKeyTag, or unticking it empties the selection, and every box with a different tag is
        /// unticked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cc = sender as CheckBox;
            // The tag string links a checkbox to its entry in FusionController.keyTitlesTag and to
            // the "macro"+tag element in its template.
            string mytag = cc.Tag.ToString();
            myKeyTag = mytag;
            if(cc.IsChecked == true)
            {
                myKeyTag = mytag;
            }
            else
            {
                myKeyTag = string.Empty;
            }

            int cnt0 = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            // The walk starts at the second visual child (index 1) of gridKeyboard and looks at
            // its grandchildren; for those that are not checkboxes it searches two more levels, so
            // deeper checkboxes are not reached.
            DependencyObject cv1 = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {
                int cnt1 = VisualTreeHelper.GetChildrenCount(cv1);
                for (int j = 0; j < cnt1; j++)
                {
                    DependencyObject cv2 = VisualTreeHelper.GetChild(cv1, j);
                    int cnt2 = VisualTreeHelper.GetChildrenCount(cv2);
                    for (int k = 0; k < cnt2; k++)
                    {
                        DependencyObject cv3 = VisualTreeHelper.GetChild(cv2, k);

                        if (cv3 is CheckBox)
                        {
                            CheckBox ccc = (CheckBox)cv3;
                            // Boxes are compared by tag, so the clicked box keeps its own state,
                            // and so does any other box that carries the same tag.
                            if (ccc.Tag.ToString() != mytag)
                                ccc.IsChecked = false;
                        }
                        else //3 level
                        {
                            int cnt6 = VisualTreeHelper.GetChildrenCount(cv3);
                            for (int p = 0; p < cnt6; p++)
                            {
                                DependencyObject cv7 = VisualTreeHelper.GetChild(cv3, p);
                                if (cv7 is CheckBox)
                                {
                                    CheckBox uuu = (CheckBox)cv7;
                                    if (uuu.Tag.ToString() != mytag)
                                        uuu.IsChecked = false;
                                }

                                int cnt7 = VisualTreeHelper.GetChildrenCount(cv7);
                                for (int q = 0; q < cnt7; q++)
                                {
                                    DependencyObject cv8 = VisualTreeHelper.GetChild(cv7, q);
                                    if (cv8 is CheckBox)
                                    {
                                        CheckBox vvv = (CheckBox)cv8;
                                        if (vvv.Tag.ToString() != mytag)
                                            vvv.IsChecked = false;
                                    }

                                }
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Sets the opacity of the template element named "macro" plus the tag, in each checkbox
        /// whose Tag equals myTag; isShow 1 shows it and 0 hides it. Opacity keeps the element in
        /// the layout while it is hidden. The tree is walked the same way as in CheckBox_Click.
        /// </summary>
        public void ShowHideMacroTip(string myTag, int isShow)
        {
            int cnt0 = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject cv1 = VisualTreeHelper.GetChild(gridKeyboard, 1);

            int cnt1 = VisualTreeHelper.GetChildrenCount(cv1);
            for (int j = 0; j < cnt1; j++)
            {
                DependencyObject cv2 = VisualTreeHelper.GetChild(cv1, j);
                int cnt2 = VisualTreeHelper.GetChildrenCount(cv2);
                for (int k = 0; k < cnt2; k++)
                {
                    DependencyObject cv3 = VisualTreeHelper.GetChild(cv2, k);

                    int cnt3 = VisualTreeHelper.GetChildrenCount(cv3);
                    // A grandchild with exactly one visual child is tested as a checkbox itself,
                    // and if it is not one, its children and their children are searched instead.
                    if (cnt3 == 1)
                    {
                        if (cv3 is CheckBox)     //CheckBox
                        {
                            if (cv3 is CheckBox)
                            {
                                CheckBox uuu = (CheckBox)cv3;
                                if (uuu.Tag.ToString() == myTag)
                                {
                                    // FindName looks inside the checkbox's control template; if
                                    // the template has no element with that name, the result is
                                    // null and nothing changes.
                                    Grid gd = (Grid)uuu.Template.FindName("macro" + myTag, uuu);
                                    if (gd != null)
                                        gd.Opacity = isShow;
                                }

                            }
                        }
                        else  //3 level
                        {
                            for (int p = 0; p < cnt3; p++)
                            {
                                DependencyObject cv7 = VisualTreeHelper.GetChild(cv3, p);
                                if (cv7 is CheckBox)
                                {
                                    CheckBox uuu = (CheckBox)cv7;
                                    if (uuu.Tag.ToString() == myTag)
                                    {
                                        Grid gd = (Grid)uuu.Template.FindName("macro" + myTag, uuu);
                                        if (gd != null)
                                            gd.Opacity = isShow;
                                    }
                                }

                                int cnt7 = VisualTreeHelper.GetChildrenCount(cv7);
                                for (int q = 0; q < cnt7; q++)
                                {
                                    DependencyObject cv8 = VisualTreeHelper.GetChild(cv7, q);
                                    if (cv8 is CheckBox)
                                    {
                                        CheckBox uuu = (CheckBox)cv8;
                                        if (uuu.Tag.ToString() == myTag)
                                        {
                                            Grid gd = (Grid)uuu.Template.FindName("macro" + myTag, uuu);
                                            if (gd != null)
                                                gd.Opacity = isShow;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A grandchild with zero or several children is not tested itself; only
                        // its children and their children are checked for the tag.
                        for (int p = 0; p < cnt3; p++)
                        {
                            DependencyObject cv7 = VisualTreeHelper.GetChild(cv3, p);
                            if (cv7 is CheckBox)
                            {
                                CheckBox uuu = (CheckBox)cv7;
                                if (uuu.Tag.ToString() == myTag)
                                {
                                    Grid gd = (Grid)uuu.Template.FindName("macro" + myTag, uuu);
                                    if (gd != null)
                                        gd.Opacity = isShow;
                                }
                            }

                            int cnt7 = VisualTreeHelper.GetChildrenCount(cv7);
                            for (int q = 0; q < cnt7; q++)
                            {
                                DependencyObject cv8 = VisualTreeHelper.GetChild(cv7, q);
                                if (cv8 is CheckBox)
                                {
                                    CheckBox uuu = (CheckBox)cv8;
                                    if (uuu.Tag.ToString() == myTag)
                                    {
                                        Grid gd = (Grid)uuu.Template.FindName("macro" + myTag, uuu);
                                        if (gd != null)
                                            gd.Opacity = isShow;
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }



        /// <summary>
        /// Unticks every checkbox reached by the same tree walk as ShowHideMacroTip. It does not
        /// touch myKeyTag, so each caller resets that itself.
        /// </summary>
        private void ClearAllChecks()
        {
            int cnt0 = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject cv1 = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {
                int cnt1 = VisualTreeHelper.GetChildrenCount(cv1);
                for (int j = 0; j < cnt1; j++)
                {
                    DependencyObject cv2 = VisualTreeHelper.GetChild(cv1, j);
                    int cnt2 = VisualTreeHelper.GetChildrenCount(cv2);
                    for (int k = 0; k < cnt2; k++)
                    {
                        DependencyObject cv3 = VisualTreeHelper.GetChild(cv2, k);

                        int cnt3 = VisualTreeHelper.GetChildrenCount(cv3);
                        if (cnt3 == 1)
                        {
                            if (cv3 is CheckBox)     //CheckBox
                            {
                                if (cv3 is CheckBox)
                                {
                                    ((CheckBox)cv3).IsChecked = false;
                                }
                            }
                            else  //3 level
                            {
                                for (int p = 0; p < cnt3; p++)
                                {
                                    DependencyObject cv7 = VisualTreeHelper.GetChild(cv3, p);
                                    if (cv7 is CheckBox)
                                        ((CheckBox)cv7).IsChecked = false;

                                    int cnt7 = VisualTreeHelper.GetChildrenCount(cv7);
                                    for (int q = 0; q < cnt7; q++)
                                    {
                                        DependencyObject cv8 = VisualTreeHelper.GetChild(cv7, q);
                                        if (cv8 is CheckBox)
                                            ((CheckBox)cv8).IsChecked = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int p = 0; p < cnt3; p++)
                            {
                                DependencyObject cv7 = VisualTreeHelper.GetChild(cv3, p);
                                if (cv7 is CheckBox)
                                    ((CheckBox)cv7).IsChecked = false;

                                int cnt7 = VisualTreeHelper.GetChildrenCount(cv7);
                                for (int q = 0; q < cnt7; q++)
                                {
                                    DependencyObject cv8 = VisualTreeHelper.GetChild(cv7, q);
                                    if (cv8 is CheckBox)
                                        ((CheckBox)cv8).IsChecked = false;
                                }
                            }
                        }

                    }
                }
            }
        }



        /// <summary>
        /// Saves the current profile's key matrix to XML under the id read from the registry; when
        /// no id is stored there, nothing is saved.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            string _intelId = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (_intelId == string.Empty)
                return;

            string myUsMatrixContentStr = FusionController.returnCurrentProfileKeyMatrix();
            // The matrix string comes from FusionController.returnCurrentProfileKeyMatrix and goes
            // in under that id, with an empty string for the third argument.
            FusionController.UpdateKeyMatrixProfileXml(_intelId, myUsMatrixContentStr, string.Empty);
        }


        /// <summary>
        /// Reads the key matrix fetched last by LoadKeyMatrixValue; it does not load it itself.
        /// Entries are 4 bytes each, and entry i starts at offset i * 4, so entry 5 covers bytes 20
        /// to 23. Its first byte is the assignment type, and types 3, 4 and 10 show the marker of
        /// every key whose matrix index equals i.
        /// </summary>
        public void parseKeyMatrix()
        {
            for (int i = 0; i <= 125; i++)    //126 items
            {
                byte assignType = FusionMacroService.GetByteInKeyMatrix(i * 4);
                if(assignType ==3 || assignType == 4 || assignType ==10)
                {
                    byte data1 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte data2 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte data3 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);
                    for (int j = 0; j < FusionController.keyMatrixIndexValues.Length; j++)
                    {
                        if (FusionController.keyMatrixIndexValues[j] == i )
                        {
                            string tmpTag = FusionController.keyTitlesTag[j];
                            //change Visibility
                            ShowHideMacroTip(tmpTag, 1);
                        }

                    }
                }



            }
        }

        /// <summary>
        /// Hides the marker of every key in keyTitlesTag, then saves the current matrix to XML
        /// through updateCurrentKeyMatrixXml.
        /// </summary>
        private void clearAllTips()
        {
            for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
            {
                string tmpTag = FusionController.keyTitlesTag[i];
                //change Visibility
                ShowHideMacroTip(tmpTag, 0);
            }
            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Used by mode 3 of AssignmentModel2Ui: all markers are hidden and, when the registry
        /// names a current profile, its matrix is saved to XML.
        /// </summary>
        public void ClearAssignment()
        {
            clearAllTips();

            //if current profile, write to current Keyboard Setting
            updateCurrentKeyMatrixXml();
        }


        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
