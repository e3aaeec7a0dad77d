/*
 * Lets the user pick a key on an on-screen keyboard and assign it a macro or a fixed shortcut,
 * then writes that change into the device's key matrix through FusionMacroService. CheckBox_Click
 * stores the clicked key's tag in myKeyTag and unchecks every other key. AssignmentModel2Ui later
 * uses that tag to find the key's matrix slot by matching keyTitlesTag against
 * keyMatrixIndexValues. It then loads the matrix, edits one slot and writes it back. Afterwards it
 * updates the key's macro marker, clears the selection and saves the matrix to the profile XML
 * named in the registry. Every visual-tree walk assumes the keys sit under the third child of
 * gridKeyboard, one to three levels below each row.
 */
using System;
using System.Linq;
using System.Threading;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;
using ucNotebook.Global;

using KeyboardDomainLogic;



namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for UCKeyboardToolJP.xaml
    /// </summary>
    public partial class UCKeyboardToolJP : UserControl, IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the selected key, or empty when none is selected. CheckBox_Click sets it, and
        /// each assignment branch resets it to empty, so every new assignment needs a fresh click.
        /// </summary>
        string myKeyTag = string.Empty;

        public UCKeyboardToolJP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// myIndex chooses the kind of assignment and assignIndex is its parameter. Each branch
        /// that edits the matrix runs LoadKeyMatrixValue, then changes one slot at MatrixIndex,
        /// then calls SetKeyMatrixValue. A 60 ms Thread.Sleep between these steps blocks the
        /// calling thread.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {

            // This value is checked before the selection test, so it works when no key is
            // selected. It always hides all tips, and clearAllTips also saves the XML. Only
            // assignIndex 46 then redraws the tips from the matrix bytes.
            if (myIndex == -100)
            {
                clearAllTips();
                if (assignIndex == 46)
                {
                    parseKeyMatrix();
                }

                return;
            }


            // Every branch except 3 needs a selected key. With myKeyTag empty the call does
            // nothing.
            if (myKeyTag == string.Empty && myIndex != 3)
            {
                return;
            }

            if (myIndex == 0)
            {
                /*
                 * Btn Macro
                 */

                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    // Entry i of keyTitlesTag pairs with entry i of keyMatrixIndexValues, and the
                    // first match wins. If no tag matches, MatrixIndex keeps whatever value it had
                    // from an earlier call.
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);
                // Uses the same call as the copy/paste branch, but passes zeros instead of a case
                // number and assign value.
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);
                // Opacity 0 hides this key's macro marker.
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();

                return;
            }
            else if (myIndex == 1)
            {
                /*
                 * Macro
                 */

                int myMacroId = assignIndex;
                // A negative index returns before any device traffic, and myKeyTag stays set.
                if (myMacroId < 0) return;

                // assignIndex is a position in _Macros, not a macro Id. The Id string is parsed
                // and decremented: for example, Id "5" gives macroIdnex 4, while the XML lookups
                // below use 5.
                string BtnMacroID = FusionMacroService._Macros.ElementAt(myMacroId).Id;
                int macroIdnex = Convert.ToInt32(BtnMacroID) - 1;
                // repMode is kept as a string and converted with Convert.ToInt32 at the call
                // below, so it must hold digits.
                string repMode = Helpers.LoadModeFromXml(Convert.ToInt32(BtnMacroID));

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
                FusionMacroService.Macrokey2GroupMatrixWithMode(
                    macroIdnex, Convert.ToInt32(repMode), FusionController.MatrixIndex);

                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);


                //驱动相同的不要重新写入macro
                FusionMacroService.ReadMacroContentFromFW(macroIdnex);
                // Builds a hex string of the firmware copy of the macro. BitConverter.ToString on
                // a single byte gives two uppercase hex digits with no separator. Reading stops at
                // the first pair of zero bytes or after 192 bytes. For example, bytes 01 E2 00 00
                // give "01E2".
                string localMacroStr = string.Empty;
                for (int i = 0; i < 192; i++)
                {
                    if (FusionMacroService.GetByteInMacroContent(i) == 0x00 && FusionMacroService.GetByteInMacroContent(i + 1) == 0x00)
                    {
                        break;
                    }
                    localMacroStr += BitConverter.ToString(new byte[] { FusionMacroService.GetByteInMacroContent(i) });
                }

                // The equality test only works if the XML stores the macro in this same uppercase,
                // unseparated hex form.
                string macroStrFromXmlOrWeb = Helpers.LoadMacroDetailsFromXml(macroIdnex + 1);

                if (localMacroStr != macroStrFromXmlOrWeb)
                {
                    // This takes the one-based id, while ReadMacroContentFromFW above takes the
                    // zero-based index.
                    FusionMacroService.setMacroContentToFW(macroIdnex + 1);
                }


                // Opacity 1 shows this key's macro marker.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();

                return;
            }
            else if (myIndex == 2)
            {
                /*
                 * JP Basic Copy/Paste
                 */

                //find the key matrix index
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }


                // Defaults used when no case matches. For example, assignIndex 2 gives case 3, so
                // the slot gets 111 and the matching macro string. Case values 9 to 14, or any
                // value above 21, keep 100 and an empty string, so no macro content is written for
                // them.
                int assignValue = 100;
                string macroStr = string.Empty;
                switch (assignIndex + 1)
                {
                    case 1:
                        macroStr = "000101E2012C01118111812C81E2";
                        assignValue = 108;
                        break;
                    case 2:
                        macroStr = "000101E2012C011B811B812C81E2";
                        assignValue = 109;
                        break;
                    case 3:
                        macroStr = "000101E0012E812E81E0";
                        assignValue = 111;
                        break;
                    case 4:
                        macroStr = "000101E0012D812D81E0";
                        assignValue = 110;
                        break;
                    case 5:
                        macroStr = "000101E2013D813D81E2";
                        assignValue = 112;
                        break;
                    case 6:
                        macroStr = "000101E3012E812E81E3";
                        assignValue = 113;
                        break;
                    case 7:
                        macroStr = "000101E30107810781E3";
                        assignValue = 114;
                        break;
                    case 8:
                        macroStr = "000101E20129812981E2";
                        assignValue = 116;
                        break;

                    case 15:
                        macroStr = "000101E001E101E2";
                        assignValue = 117;
                        break;
                    case 16:
                        macroStr = "000101E001E1";
                        assignValue = 118;
                        break;
                    case 17:
                        macroStr = "000101E101E2";
                        assignValue = 119;
                        break;
                    case 18:
                        macroStr = "000101E001E2";
                        assignValue = 120;
                        break;

                    case 19:
                        macroStr = "000101E0";
                        assignValue = 121;
                        break;
                    case 20:
                        macroStr = "000101E2";
                        assignValue = 122;
                        break;
                    case 21:
                        macroStr = "000101E1";
                        assignValue = 123;
                        break;
                    default:
                        break;
                }


                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);
                // Passes the case number (assignIndex + 1) together with the chosen assign value.
                FusionMacroService.BasicHotkey2Matrix(assignIndex + 1, assignValue, FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                // Only matched cases write content. The existing content for assignValue is read
                // first, then overwritten with the fixed string under the same value.
                if (macroStr != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(assignValue);
                    FusionController.SetMacroContent4Basic(assignValue, macroStr);
                }

                // The marker is shown for every value here, including the unmatched cases.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 3)
            {
                /*
                 * Clear All Assign
                 */

                ClearAssignment();

            }
        }

        /// <summary>
        /// Makes the key checkboxes behave as a single selection. The clicked key's tag becomes
        /// myKeyTag, the same tag that AssignmentModel2Ui matches against keyTitlesTag.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox myCheckBox = sender as CheckBox;

            string myTag = myCheckBox.Tag.ToString();
            myKeyTag = myTag;

            // Unchecking a key clears the selection, so the next AssignmentModel2Ui call returns
            // early unless myIndex is 3.
            if (myCheckBox.IsChecked == true)
            {
                myKeyTag = myTag;
            }
            else
            {
                myKeyTag = string.Empty;
            }

            //遍历所有的key
            VisualTreeHelper.GetChildrenCount(gridKeyboard);
            // The keys live under child index 2 of gridKeyboard. Each of its children is a row,
            // and a row child is either a key itself or a container with keys up to two levels
            // deeper. Reordering gridKeyboard's children in XAML breaks this walk and the two
            // walks below.
            DependencyObject o = VisualTreeHelper.GetChild(gridKeyboard, 2);
            int myParentChilds = VisualTreeHelper.GetChildrenCount(o);
            //遍历row
            for (int i = 0; i < myParentChilds; i++)
            {
                DependencyObject oo = VisualTreeHelper.GetChild(o, i);
                int myChilds = VisualTreeHelper.GetChildrenCount(oo);
                for (int j = 0; j < myChilds; j++)
                {
                    DependencyObject ooo = VisualTreeHelper.GetChild(oo, j);
                    //key
                    if (ooo is CheckBox)
                    {
                        CheckBox childCheckBox = (CheckBox)ooo;

                        // Only keys with other tags are unchecked and the clicked one keeps its
                        // state, so at most one key stays checked.
                        if (childCheckBox.Tag.ToString() != myTag)
                        {
                            childCheckBox.IsChecked = false;
                        }
                    }
                    else
                    {

                        int myChilds2 = VisualTreeHelper.GetChildrenCount(ooo);
                        for (int ii = 0; ii < myChilds2; ii++)
                        {
                            DependencyObject o2 = VisualTreeHelper.GetChild(ooo, ii);
                            if (o2 is CheckBox)
                            {
                                CheckBox childCheckBox = (CheckBox)o2;

                                if (childCheckBox.Tag.ToString() != myTag)
                                {
                                    childCheckBox.IsChecked = false;
                                }
                            }

                            int myChilds3 = VisualTreeHelper.GetChildrenCount(o2);
                            for (int iii = 0; iii < myChilds3; iii++)
                            {
                                DependencyObject o3 = VisualTreeHelper.GetChild(o2, iii);
                                if (o3 is CheckBox)
                                {
                                    CheckBox childCheckBox = (CheckBox)o3;

                                    if (childCheckBox.Tag.ToString() != myTag)
                                    {
                                        childCheckBox.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// isShow is used directly as Opacity, so 0 hides the marker and 1 shows it. The marker is
        /// the Grid named "macro" + tag inside the CheckBox template; a missing Grid is skipped.
        /// Unlike CheckBox_Click, this walk does not test a row child as a key itself, only its
        /// children and grandchildren.
        /// </summary>
        public void ShowHideMacroTip(string myTag, int isShow)
        {
            //遍历所有的key
            VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject o = VisualTreeHelper.GetChild(gridKeyboard, 2);
            int myParentChilds = VisualTreeHelper.GetChildrenCount(o);
            for (int i = 0; i < myParentChilds; i++)
            {
                DependencyObject oo = VisualTreeHelper.GetChild(o, i);
                int myChilds = VisualTreeHelper.GetChildrenCount(oo);
                for (int j = 0; j < myChilds; j++)
                {
                    DependencyObject ooo = VisualTreeHelper.GetChild(oo, j);

                    int myChilds2 = VisualTreeHelper.GetChildrenCount(ooo);
                    for (int ii = 0; ii < myChilds2; ii++)
                    {
                        DependencyObject o2 = VisualTreeHelper.GetChild(ooo, ii);

                        if (o2 is CheckBox)
                        {
                            if ((o2 as FrameworkElement).Tag.ToString() == myTag)
                            {
                                Grid g = ((o2 as CheckBox).Template.FindName("macro" + myTag, (o2 as CheckBox)) as Grid);
                                if (g != null)
                                {
                                    g.Opacity = isShow;
                                }
                            }
                        }

                        int myChilds3 = VisualTreeHelper.GetChildrenCount(o2);
                        for (int iii = 0; iii < myChilds3; iii++)
                        {
                            DependencyObject o3 = VisualTreeHelper.GetChild(o2, iii);

                            if (o3 is CheckBox)
                            {
                                if ((o3 as FrameworkElement).Tag.ToString() == myTag)
                                {
                                    Grid g = ((o3 as CheckBox).Template.FindName("macro" + myTag, (o3 as CheckBox)) as Grid);
                                    if (g != null)
                                    {
                                        g.Opacity = isShow;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ClearAllChecks()
        {
            //遍历所有的key
            VisualTreeHelper.GetChildrenCount(gridKeyboard);
            // Same depths as ShowHideMacroTip, so a key placed directly in a row is not unchecked
            // here.
            DependencyObject o = VisualTreeHelper.GetChild(gridKeyboard, 2);
            int myParentChilds = VisualTreeHelper.GetChildrenCount(o);
            //遍历row
            for (int i = 0; i < myParentChilds; i++)
            {
                DependencyObject oo = VisualTreeHelper.GetChild(o, i);
                int myChilds = VisualTreeHelper.GetChildrenCount(oo);
                for (int j = 0; j < myChilds; j++)
                {
                    DependencyObject ooo = VisualTreeHelper.GetChild(oo, j);

                    int myChilds2 = VisualTreeHelper.GetChildrenCount(ooo);
                    for (int ii = 0; ii < myChilds2; ii++)
                    {
                        DependencyObject o2 = VisualTreeHelper.GetChild(ooo, ii);
                        //key
                        if (o2 is CheckBox)
                        {
                            CheckBox childCheckBox = (CheckBox)o2;
                            childCheckBox.IsChecked = false;
                        }

                        int myChilds3 = VisualTreeHelper.GetChildrenCount(o2);
                        for (int iii = 0; iii < myChilds3; iii++)
                        {
                            DependencyObject o3 = VisualTreeHelper.GetChild(o2, iii);
                            if (o3 is CheckBox)
                            {
                                CheckBox childCheckBox = (CheckBox)o3;
                                childCheckBox.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }



        /*
         * 更新当前键盘布局到xml文件
         */
        private void updateCurrentKeyMatrixXml()
        {

            // An empty registry value means there is no profile to save to, so the layout is not
            // written.
            string xmlProfileId = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (xmlProfileId == string.Empty) return;

            string currentKeyMatrix = FusionController.returnCurrentProfileKeyMatrix();



            // Stores the whole current matrix string in the profile XML, with an empty third
            // argument.
            FusionController.UpdateKeyMatrixProfileXml(xmlProfileId, currentKeyMatrix, string.Empty);


        }



        /*
         * 解析keymatrix显示宏
         */

        public void parseKeyMatrix()
        {

            // Walks slots 0 to 0x7d inclusive, which is 126 slots of 4 bytes each; the first byte
            // of each slot is tested. For example, slot 5 reads bytes 20 to 23. Only slots whose
            // first byte is 3, 4 or 0x0a get a marker.
            for (int i = 0; i <= 0x7d; i++)
            {
                byte myVal = FusionMacroService.GetByteInKeyMatrix(i * 4);

                if (myVal == 3 || myVal == 4 || myVal == 0x0a)
                {
                    byte v1 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte v2 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte v3 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);

                    // Every tag mapped to slot i gets a marker, not just the first.
                    for (int jj = 0; jj < FusionController.keyMatrixIndexValues.Length; jj++)
                    {
                        if (FusionController.keyMatrixIndexValues[jj] == i)
                        {
                            string myTag = FusionController.keyTitlesTag[jj];
                            ShowHideMacroTip(myTag, 1);
                        }
                    }

                }

            }
        }

        private void clearAllTips()
        {
            // Hides the marker for every known tag, then saves the matrix to the profile XML.
            for (int jj = 0; jj < FusionController.keyTitlesTag.Length; jj++)
            {
                string myTag = FusionController.keyTitlesTag[jj];
                ShowHideMacroTip(myTag, 0);
            }


            updateCurrentKeyMatrixXml();
        }


        /// <summary>
        /// Changes only the markers and the saved profile XML; no matrix bytes are written to the
        /// device here.
        /// </summary>
        public void ClearAssignment()
        {
            clearAllTips();
            updateCurrentKeyMatrixXml();
        }



        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }


    }
}
