/*
 * Lets the user pick one key on an on-screen keyboard and bind it to a hotkey, a recorded macro or
 * a basic function, then writes that binding into the key matrix held by FusionMacroService and
 * marks the key with a macro tip. CheckBox_Click stores the chosen key's checkbox tag in myKeyTag.
 * AssignmentModel2Ui turns that tag into a matrix index through the parallel arrays
 * FusionController.keyTitlesTag and keyMatrixIndexValues, then loads, changes and sets the matrix.
 * Each assignment ends by toggling the key's tip, unchecking every key, clearing the selection and
 * saving the matrix into the profile XML named in the registry. Startup (-100) and clear (3)
 * instead hide all tips, and startup then rebuilds them from the matrix.
 */
using System;
using System.Linq;
using System.Windows;
using KeyboardDomainLogic;
using ucNotebook.Global;
using System.Windows.Controls;
using System.Windows.Media;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// UCKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class UCKeyboard : UserControl, IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the key checkbox currently selected; empty means no key is picked. CheckBox_Click
        /// sets it, and every assignment branch resets it to empty when done.
        /// </summary>
        private string myKeyTag = string.Empty;

        public UCKeyboard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 顯示key的render
        /// </summary>
        /// <param name="myIndex"> 1: Record Macro 0: Hotkey 2: Basic function 3: 清除設定 -100: 初始化 </param>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            // initial
            if (myIndex == -100)
            {
                // Hides every tip first, then parseKeyMatrix shows tips again only for keys whose
                // matrix entry has type byte 3, 4 or 10, so only keys the current matrix marks
                // keep a tip.
                clearAllTips();
                parseKeyMatrix();
                return;
            }

            //未選中按鍵就按確定鍵，不處理
            if ((myKeyTag == string.Empty) && (myIndex != 3))
            {
                // Clearing (3) is let through without a selection because it acts on all keys, not
                // on one.
                return;
            }

            //index == 0, hotkey or index ==1 , macro.
            if (myIndex == 0)//hotkey page
            {
                // Linear search of the parallel arrays: the tag's position in keyTitlesTag gives
                // the matrix index at the same position in keyMatrixIndexValues. If no tag
                // matches, FusionController.MatrixIndex keeps the value it last held.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                // Reads the matrix, rewrites the chosen entry, then writes the matrix back. Each
                // step is followed by a 60 ms Thread.Sleep on the calling thread, so the UI is
                // blocked for about 180 ms.
                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // The hotkey branch passes 0 and 0 as the first two arguments, where the
                // basic-function branch passes the function number and its slot.
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Opacity 0 hides this key's tip. ClearAllChecks then unchecks every key, and the
                // selection is reset, so a later confirm without a new pick returns early.
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();

                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }

            if (myIndex == 1)
            {
                int index = assignIndex;
                // A negative assignIndex means no macro is chosen, so nothing is written. An index
                // past the end of _Macros makes ElementAt throw ArgumentOutOfRangeException.
                if (index < 0)
                {
                    return;
                }

                string x = FusionMacroService._Macros.ElementAt(index).Id;
                // Macro ids are 1-based text, while the matrix and firmware calls take a 0-based
                // slot. For example, Id "3" gives y = 2: the mode is read for 3,
                // ReadMacroContentFromFW gets 2 and the XML details are read for 3. A non-numeric
                // id makes Convert.ToInt32 throw FormatException.
                int y = Convert.ToInt32(x);
                y = y - 1;
                string mode = Helpers.LoadModeFromXml(Convert.ToInt32(x));

                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Same tag-to-matrix-index lookup as the hotkey branch, with the same fallback to
                // the previous MatrixIndex.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                FusionMacroService.Macrokey2GroupMatrixWithMode(y, Convert.ToInt32(mode), FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                //upload ready macro from FW
                FusionMacroService.ReadMacroContentFromFW(y);

                //compose macro content string for comparsion.
                string doMacrocontent = string.Empty;
                // Builds a hex string from at most 192 bytes and stops at the first pair of zero
                // bytes. Example: bytes 00 01 05 00 00 give "00" (00 is followed by 01, so the
                // loop goes on), then "01", then "05". At i1 = 3 both bytes are zero, so the
                // result is "000105".
                for (int i1 = 0; i1 < 192; i1++)
                {
                    if ((FusionMacroService.GetByteInMacroContent(i1) == 0) && (FusionMacroService.GetByteInMacroContent(i1 + 1) == 0))
                    {
                        break;
                    }
                    byte[] xis7 = new byte[1];
                    xis7[0] = FusionMacroService.GetByteInMacroContent(i1);
                    // BitConverter.ToString on a one-byte array yields two uppercase hex digits
                    // with no dash. The result is therefore a plain hex run, compared
                    // case-sensitively with the XML text.
                    doMacrocontent = doMacrocontent + BitConverter.ToString(xis7);
                }
                    
                string macroXmldetails = KeyboardDomainLogic.Helpers.LoadMacroDetailsFromXml(y + 1);
                // setMacroContentToFW is called with the 1-based id only when the content read
                // back differs from the XML details, so matching content causes no write.
                if (doMacrocontent != macroXmldetails)
                {
                    FusionMacroService.setMacroContentToFW(y + 1);
                }

                // Opacity 1 shows the tip on the newly bound key, and the selection is then reset
                // as in the hotkey branch.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();

                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }

            if (myIndex == 2)
            {
                // Same lookup of the selected tag's matrix index as the other branches.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                // Defaults used when the switch has no matching case (9 to 14, or above 21): the
                // matrix gets slot 100 and no macro content is written.
                int passMath2Matrix = 100;
                string macroString = string.Empty;

                // The switch key is 1-based. assignIndex 0 selects case 1, which gives slot 108
                // and its content string. assignIndex 14 selects case 15, with slot 117.
                switch (assignIndex + 1)
                {
                    case 1:
                        macroString = "000101E2012C01118111812C81E2";
                        passMath2Matrix = 108;
                        break;
                    case 2:
                        macroString = "000101E2012C011B811B812C81E2";
                        passMath2Matrix = 109;
                        break;
                    case 3:
                        macroString = "000101E0012E812E81E0";
                        passMath2Matrix = 111;
                        break;
                    case 4:
                        macroString = "000101E0012D812D81E0";
                        passMath2Matrix = 110;
                        break;
                    case 5:
                        macroString = "000101E2013D813D81E2";
                        passMath2Matrix = 112;
                        break;
                    case 6:
                        macroString = "000101E3012E812E81E3";
                        passMath2Matrix = 113;
                        break;
                    case 7:
                        macroString = "000101E30107810781E3";
                        passMath2Matrix = 114;
                        break;
                    case 8:
                        macroString = "000101E20129812981E2";
                        passMath2Matrix = 116;
                        break;
                    case 15:
                        macroString = "000101E001E101E2";
                        passMath2Matrix = 117;
                        break;
                    case 16:
                        macroString = "000101E001E1";
                        passMath2Matrix = 118;
                        break;
                    case 17:
                        macroString = "000101E101E2";
                        passMath2Matrix = 119;
                        break;
                    case 18:
                        macroString = "000101E001E2";
                        passMath2Matrix = 120;
                        break;
                    case 19:
                        macroString = "000101E0";
                        passMath2Matrix = 121;
                        break;
                    case 20:
                        macroString = "000101E2";
                        passMath2Matrix = 122;
                        break;
                    case 21:
                        macroString = "000101E1";
                        passMath2Matrix = 123;
                        break;
                }

                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Passes the 1-based function number and the slot chosen by the switch, together
                // with the resolved matrix index.
                FusionMacroService.BasicHotkey2Matrix(assignIndex + 1, passMath2Matrix, FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Content is written only for listed functions. GetMacroContent4Basic runs on the
                // same slot before SetMacroContent4Basic writes the hex string to it.
                if (macroString != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(passMath2Matrix);
                    FusionController.SetMacroContent4Basic(passMath2Matrix, macroString);
                }

                // Basic functions show the tip like macros do, then all checks and the selection
                // are cleared.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();

                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }

            if (myIndex == 3)
            {
                // Clearing leaves myKeyTag and the check states untouched; it only hides every tip
                // and saves the matrix.
                ClearAssignment();
            }
        }

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox cc = sender as CheckBox;
            // Tag.ToString() throws NullReferenceException if a key checkbox has no Tag, so every
            // key checkbox must carry one.
            string check = cc.Tag.ToString();
            myKeyTag = check;
            // Checking a box stores its tag as the selection. Unchecking the same box clears the
            // selection, so confirming afterwards returns early.
            if (cc.IsChecked == true)
            {
                myKeyTag = check;
            }
            else
            {
                myKeyTag = string.Empty;
            }

            VisualTreeHelper.GetChildrenCount(gridKeyboard);
            // Keys sit under the second visual child (index 1) of gridKeyboard. GetChild throws if
            // the grid has fewer than two visual children.
            DependencyObject AA = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {
                // Walks a fixed depth and looks for checkboxes two, three and four levels below
                // that panel. Each checkbox with a different tag is unchecked, which gives single
                // selection across the keyboard. A checkbox nested deeper is not reached.
                int childrenCount1 = VisualTreeHelper.GetChildrenCount(AA);
                for (int i = 0; i < childrenCount1; i++)
                {
                    DependencyObject BB = VisualTreeHelper.GetChild(AA, i);
                    int childrenCount2 = VisualTreeHelper.GetChildrenCount(BB);
                    for (int j = 0; j < childrenCount2; j++)
                    {
                        DependencyObject CC = VisualTreeHelper.GetChild(BB, j);
                        if (CC is CheckBox)
                        {
                            CheckBox cb = (CheckBox)CC;
                            if (cb.Tag.ToString() != check)
                            {
                                cb.IsChecked = false;
                            }
                        }
                        else
                        {
                            int childrenCount3 = VisualTreeHelper.GetChildrenCount(CC);
                            for (int k = 0; k < childrenCount3; k++)
                            {
                                DependencyObject DD = VisualTreeHelper.GetChild(CC, k);
                                if (DD is CheckBox)
                                {
                                    CheckBox cb = (CheckBox)DD;
                                    if (cb.Tag.ToString() != check)
                                    {
                                        cb.IsChecked = false;
                                    }
                                }

                                int childrenCount = VisualTreeHelper.GetChildrenCount(DD);
                                for (int x = 0; x < childrenCount; x++)
                                {
                                    DependencyObject A = VisualTreeHelper.GetChild(DD, x);
                                    if (A is CheckBox)
                                    {
                                        CheckBox cb = (CheckBox)A;
                                        if (cb.Tag.ToString() != check)
                                        {
                                            cb.IsChecked = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 顯示/隱藏macro標籤
        /// </summary>
        /// <param name="myTag"></param>
        /// <param name="isShow"></param>
        public void ShowHideMacroTip(string myTag, int isShow)
        {
            // isShow is used directly as the tip's opacity, so 0 hides it and 1 shows it.
            int hotkeyAmount, macroAmount;

            VisualTreeHelper.GetChildrenCount(gridKeyboard);//main grid control
            DependencyObject morphed = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {
                int childrenCount1;

                //遍歷控件（checbox）
                childrenCount1 = VisualTreeHelper.GetChildrenCount(morphed);
                for (int i = 0; i < childrenCount1; i++)
                {
                    DependencyObject BB = VisualTreeHelper.GetChild(morphed, i);
                    int childrenCount2 = VisualTreeHelper.GetChildrenCount(BB);
                    for (int j = 0; j < childrenCount2; j++)
                    {
                        DependencyObject CC = VisualTreeHelper.GetChild(BB, j);
                        // Checkboxes are searched three and four levels below the panel, as in
                        // ClearAllChecks. If several boxes share the tag, each one is updated.
                        hotkeyAmount = VisualTreeHelper.GetChildrenCount(CC);
                        for (int jj = 0; jj < hotkeyAmount; jj++)
                        {
                            DependencyObject morphedHotkey = VisualTreeHelper.GetChild(CC, jj);
                            if (morphedHotkey is CheckBox)
                            {
                                CheckBox hotkeyCheckBox = (CheckBox)morphedHotkey;
                                if (hotkeyCheckBox.Tag.ToString() == myTag)
                                {
                                    // The tip is the element named "macro" plus the tag inside the
                                    // checkbox template, so tag "K1" looks for "macroK1". FindName
                                    // returns null when the template has no such element, and the
                                    // key is then skipped. A named element that is not a Grid
                                    // makes the cast throw InvalidCastException.
                                    Grid macroGrid = (Grid)hotkeyCheckBox.Template.FindName("macro" + myTag, hotkeyCheckBox);
                                    if (macroGrid != null)
                                    {
                                        macroGrid.Opacity = isShow;
                                    }
                                }
                            }

                            macroAmount = VisualTreeHelper.GetChildrenCount(morphedHotkey);
                            for (int x = 0; x < macroAmount; x++)
                            {
                                DependencyObject macroCheckBox = VisualTreeHelper.GetChild(morphedHotkey, x);
                                if (macroCheckBox is CheckBox)
                                {
                                    CheckBox macro = (CheckBox)macroCheckBox;
                                    if (macro.Tag.ToString() == myTag)
                                    {
                                        Grid macroGrid = (Grid)macro.Template.FindName("macro" + myTag, macro);
                                        if (macroGrid != null)
                                        {
                                            macroGrid.Opacity = isShow;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 清除所有點選
        /// </summary>
        private void ClearAllChecks()
        {
            VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject AA = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {
                // Unlike CheckBox_Click, this does not test the panel's grandchildren, only the
                // two levels below them. Setting IsChecked in code raises no Click, so
                // CheckBox_Click does not run and callers reset myKeyTag themselves.
                int childrenCount1 = VisualTreeHelper.GetChildrenCount(AA);
                for (int i = 0; i < childrenCount1; i++)
                {
                    DependencyObject BB = VisualTreeHelper.GetChild(AA, i);
                    int childrenCount2 = VisualTreeHelper.GetChildrenCount(BB);
                    for (int j = 0; j < childrenCount2; j++)
                    {
                        DependencyObject CC = VisualTreeHelper.GetChild(BB, j);
                        int childrenCount3 = VisualTreeHelper.GetChildrenCount(CC);
                        for (int k = 0; k < childrenCount3; k++)
                        {
                            DependencyObject DD = VisualTreeHelper.GetChild(CC, k);

                            if (DD is CheckBox)
                            {
                                CheckBox cb = (CheckBox)DD;
                                cb.IsChecked = false;
                            }

                            int childrenCount = VisualTreeHelper.GetChildrenCount(DD);
                            for (int x = 0; x < childrenCount; x++)
                            {
                                DependencyObject A = VisualTreeHelper.GetChild(DD, x);
                                if (A is CheckBox)
                                {
                                    CheckBox cb = (CheckBox)A;
                                    cb.IsChecked = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void updateCurrentKeyMatrixXml()
        {
            // An empty id read from the registry means there is no profile to write into, so
            // nothing is saved.
            string matrixId = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (matrixId == string.Empty)
            {
                return;
            }
            // The current matrix configuration is written under that id, with an empty string as
            // the third argument.
            string currentConfig = FusionController.returnCurrentProfileKeyMatrix();
            FusionController.UpdateKeyMatrixProfileXml(matrixId, currentConfig, string.Empty);
        }

        public void parseKeyMatrix()
        {
            // Scans 126 entries of four bytes each (byte offsets 0 to 503) and shows a tip when an
            // entry's first byte is 3, 4 or 10. Example: i = 5 reads offset 20; if that byte is 4,
            // each tag whose keyMatrixIndexValues entry is 5 gets its tip shown.
            for (int i = 0; i <= 125; ++i)
            {
                byte matrix0 = FusionMacroService.GetByteInKeyMatrix(i * 4);
                if (matrix0 == 3 || matrix0 == 4 || matrix0 == 10)
                {
                    byte matrix1 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte matrix2 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte matrix3 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);

                    for (int j = 0; j < FusionController.keyMatrixIndexValues.Length; j++)
                    {
                        if (FusionController.keyMatrixIndexValues[j] == i)
                        {
                            // This local myKeyTag hides the field of the same name, so the current
                            // selection is left unchanged.
                            string myKeyTag = FusionController.keyTitlesTag[j];
                            ShowHideMacroTip(myKeyTag, 1);
                        }
                    }
                }
            }
        }

        private void clearAllTips()
        {
            // Hides the tip on every known tag, then saves the matrix. The local myKeyTag again
            // leaves the field untouched.
            for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
            {
                string myKeyTag = FusionController.keyTitlesTag[i];
                ShowHideMacroTip(myKeyTag, 0);
            }
            updateCurrentKeyMatrixXml();
        }

        public void ClearAssignment()
        {
            // Hides every tip and saves the matrix; the selection and the check states stay as
            // they are.
            clearAllTips();
            updateCurrentKeyMatrixXml();
        }
    }
}
