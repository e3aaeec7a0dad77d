/*
 * A WPF keyboard-map control that remembers which key checkbox the user selected and, when
 * AssignmentModel2Ui is called, writes a reset, macro or built-in assignment for that key through
 * FusionMacroService and FusionController. CheckBox_Click stores the clicked box's Tag in myKeyTag
 * and unchecks the other boxes. AssignmentModel2Ui uses that tag, then resets it to empty after
 * each completed assignment. Each key's tip is a Grid named "macro" plus the tag inside its
 * checkbox template, shown or hidden through its Opacity. After assignments and tip clears,
 * updateCurrentKeyMatrixXml copies the current profile key matrix into the profile XML when the
 * registry holds a matrix id.
 */
using KeyboardDomainLogic;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Security.AccessControl;
using ucNotebook.Global;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for UCKeyboardToolUKCopilot.xaml
    /// </summary>
    public partial class UCKeyboardToolUKCopilot : UserControl, IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the checked key checkbox, or empty when none is selected; set by CheckBox_Click
        /// and cleared by AssignmentModel2Ui after it acts on a key.
        /// </summary>
        private string myKeyTag = string.Empty;

        public UCKeyboardToolUKCopilot()
        {
            InitializeComponent();
        }
        /// <summary>
        /// myIndex picks the action: -100 refreshes tips, 0 resets the key, 1 assigns the macro at
        /// position assignIndex of _Macros, 2 assigns the built-in entry numbered assignIndex plus
        /// one, and 3 clears all tips. Any other myIndex passes the guards and then does nothing.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            // This path ignores the selected key; every tip is hidden, and only assignIndex 46
            // rebuilds the tips from the key matrix.
            if (myIndex == -100)
            {
                clearAllTips();
                if (assignIndex == 46)
                {
                    parseKeyMatrix();
                }
                return;
            }
            else if (myKeyTag == "11" || myKeyTag == "126")
            {
                ClearAllChecks();
                myKeyTag = string.Empty;
                return;
            }
            else if (myKeyTag == string.Empty && myIndex != 3)
            {
                return;
            }
            if (myIndex == 0)
            {
                // keyTitlesTag and keyMatrixIndexValues are parallel arrays: the first position
                // whose tag matches gives MatrixIndex. If no tag matches, MatrixIndex keeps
                // whatever value it had before.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                // The load, change and set calls each pause 60 ms, which blocks the calling thread
                // for about 180 ms in all.
                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);
                // Opacity 0 hides this key's tip after the reset.
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 1)
            {
                // assignIndex is a position in _Macros, not a macro Id; a negative value returns
                // before any call, and a position past the end makes ElementAt throw
                // ArgumentOutOfRangeException.
                int macroId = assignIndex;
                if (macroId < 0)
                    return;
                string macroIdStr = FusionMacroService._Macros.ElementAt<HotkeyMacroDateTime>(macroId).Id;
                // The Id string is parsed as a number; macro_id is one less, so Id "5" gives
                // macro_id 4, while LoadModeFromXml, LoadMacroDetailsFromXml and
                // setMacroContentToFW receive the unreduced value. A non-numeric Id makes
                // Convert.ToInt32 throw FormatException.
                int macro_id = Convert.ToInt32(macroIdStr) - 1;
                string macroMode = Helpers.LoadModeFromXml(Convert.ToInt32(macroIdStr));
                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);

                // The lookup reads only FusionController's arrays, so running it after
                // LoadKeyMatrixValue gives the same MatrixIndex as in the reset branch.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                FusionMacroService.Macrokey2GroupMatrixWithMode(macro_id, Convert.ToInt32(macroMode), FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                // Builds a hex string of the read content: BitConverter.ToString turns each byte
                // into two uppercase digits, joined with no separator. The loop stops before the
                // first pair of consecutive zero bytes or after 192 bytes. For example, bytes 01
                // 2C 00 00 give "012C", while a lone 00 followed by a nonzero byte is kept.
                FusionMacroService.ReadMacroContentFromFW(macro_id);
                string macroContent = string.Empty;
                for (int i = 0; i < 192; i++)
                {
                    if (FusionMacroService.GetByteInMacroContent(i) == 0 && FusionMacroService.GetByteInMacroContent(i + 1) == 0)
                        break;
                    macroContent += BitConverter.ToString(new byte[] { FusionMacroService.GetByteInMacroContent(i) });
                }

                // The content is written back only when the string from GetByteInMacroContent
                // differs from the one LoadMacroDetailsFromXml returns for the same Id.
                string macroContent1 = Helpers.LoadMacroDetailsFromXml(macro_id + 1);
                if (macroContent != macroContent1)
                    FusionMacroService.setMacroContentToFW(macro_id + 1);

                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 2)
            {
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                // The defaults remain for any assignIndex plus one that has no case, such as 9 to
                // 14: BasicHotkey2Matrix still receives macroID 100, but the check below skips the
                // content write.
                int macroID = 100;
                string matrixStr = string.Empty;
                // Each case pairs a fixed hex content string with the macroID it is stored under.
                switch (assignIndex+1)
                {
                    case 1:
                        matrixStr = "000101E2012C01118111812C81E2";
                        macroID = 108;
                        break;
                    case 2:
                        matrixStr = "000101E2012C011B811B812C81E2";
                        macroID = 109;
                        break;
                    case 3:
                        matrixStr = "000101E0012E812E81E0";
                        macroID = 111;
                        break;
                    case 4:
                        matrixStr = "000101E0012D812D81E0";
                        macroID = 110;
                        break;
                    case 5:
                        matrixStr = "000101E2013D813D81E2";
                        macroID = 112;
                        break;
                    case 6:
                        matrixStr = "000101E3012E812E81E3";
                        macroID = 113;
                        break;
                    case 7:
                        matrixStr = "000101E30107810781E3";
                        macroID = 114;
                        break;
                    case 8:
                        matrixStr = "000101E20129812981E2";
                        macroID = 116;
                        break;
                    case 15:
                        matrixStr = "000101E001E101E2";
                        macroID = 117;
                        break;
                    case 16:
                        matrixStr = "000101E001E1";
                        macroID = 118;
                        break;
                    case 17:
                        matrixStr = "000101E101E2";
                        macroID = 119;
                        break;
                    case 18:
                        matrixStr = "000101E001E2";
                        macroID = 120;
                        break;
                    case 19:
                        matrixStr = "000101E0";
                        macroID = 121;
                        break;
                    case 20:
                        matrixStr = "000101E2";
                        macroID = 122;
                        break;
                    case 21:
                        matrixStr = "000101E1";
                        macroID = 123;
                        break;
                }
                FusionMacroService.LoadKeyMatrixValue();
                Thread.Sleep(60);

                // Unlike the reset branch, the first argument is the entry number, so assignIndex
                // 0 passes 1 along with macroID 108.
                FusionMacroService.BasicHotkey2Matrix(assignIndex + 1, macroID, FusionController.MatrixIndex);
                Thread.Sleep(60);
                FusionMacroService.SetKeyMatrixValue();
                Thread.Sleep(60);

                // Content is written only for entries with a case; GetMacroContent4Basic is called
                // for the same macroID before SetMacroContent4Basic.
                if(matrixStr != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(macroID);
                    FusionController.SetMacroContent4Basic(macroID, matrixStr);
                }
                // The tip is shown even when the entry had no case and no content was written.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;
                updateCurrentKeyMatrixXml();
            }
            else if (myIndex == 3)
            {
                // Only tips are cleared and the XML synced; myKeyTag and the checkbox states are
                // left as they were.
                ClearAssignment();
                return;
            }
        }

        /// <summary>
        /// Keeps at most one key selected: a checked box's Tag becomes myKeyTag, and an unchecked
        /// one clears it. The walk then unchecks each CheckBox two, three or four levels below the
        /// second visual child of gridKeyboard whose Tag differs. A CheckBox found two levels down
        /// is not searched further.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cc = sender as CheckBox;
            string cc_tag = cc.Tag.ToString();
            if(cc.IsChecked == true)
            {
                myKeyTag = cc_tag;
            }
            else
            {
                myKeyTag = string.Empty;
            }

            int childCounter = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            // Index 1 requires gridKeyboard to have at least two visual children, or GetChild
            // throws ArgumentOutOfRangeException.
            DependencyObject GridParent = VisualTreeHelper.GetChild(gridKeyboard, 1);

            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(GridParent);
                for (int i = 0; i < childrenCount; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(GridParent, i);
                    int childrenCount0 = VisualTreeHelper.GetChildrenCount(child);
                    for (int j = 0; j < childrenCount0; j++)
                    {
                        DependencyObject child1 = VisualTreeHelper.GetChild(child, j);
                        if (child1 is CheckBox)
                        {
                            CheckBox cb = (CheckBox)child1;
                            if (cb.Tag.ToString() != cc_tag)
                            {
                                cb.IsChecked = false;
                            }
                        }
                        else
                        {
                            int childrenCount1 = VisualTreeHelper.GetChildrenCount(child1);
                            for (int k = 0; k < childrenCount1; k++)
                            {
                                DependencyObject child2 = VisualTreeHelper.GetChild(child1, k);
                                if (child2 is CheckBox)
                                {
                                    CheckBox cb = (CheckBox)child2;
                                    if (cb.Tag.ToString() != cc_tag)
                                    {
                                        cb.IsChecked = false;
                                    }
                                }

                                int childrenCount2 = VisualTreeHelper.GetChildrenCount(child2);
                                for (int l = 0; l < childrenCount2; l++)
                                {
                                    DependencyObject child3 = VisualTreeHelper.GetChild(child2, l);
                                    if (child3 is CheckBox)
                                    {
                                        CheckBox cb = (CheckBox)child3;
                                        if (cb.Tag.ToString() != cc_tag)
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
            return;

        }

        /// <summary>
        /// isShow is used directly as Opacity, so 0 hides a tip and 1 shows it. Only CheckBoxes
        /// three or four levels below gridKeyboard's second child are examined, and each box whose
        /// Tag equals myTag is updated.
        /// </summary>
        public void ShowHideMacroTip(string myTag, int isShow)
        {
            int childCounter = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject GridParent = VisualTreeHelper.GetChild(gridKeyboard, 1);

            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(GridParent);
                for (int i = 0; i < childrenCount; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(GridParent, i);
                    int childrenCount0 = VisualTreeHelper.GetChildrenCount(child);
                    for (int j = 0; j < childrenCount0; j++)
                    {
                        DependencyObject child1 = VisualTreeHelper.GetChild(child, j);
                        int childrenCount1 = VisualTreeHelper.GetChildrenCount(child1);
                        for (int k = 0; k < childrenCount1; k++)
                        {
                            DependencyObject child2 = VisualTreeHelper.GetChild(child1, k);
                            if (child2 is CheckBox)
                            {
                                CheckBox cb = (CheckBox)child2;
                                if (cb.Tag.ToString() == myTag)
                                {
                                    // FindName searches the checkbox's control template and gives
                                    // null when the template has no element of that name, which is
                                    // skipped. A named element that is not a Grid makes the cast
                                    // throw.
                                    Grid gridmacro = (Grid)cb.Template.FindName("macro" + myTag, cb);
                                    if (gridmacro != null)
                                    {
                                        gridmacro.Opacity = isShow;
                                    }
                                }
                            }

                            int childrenCount2 = VisualTreeHelper.GetChildrenCount(child2);
                            for (int l = 0; l < childrenCount2; l++)
                            {
                                DependencyObject child3 = VisualTreeHelper.GetChild(child2, l);
                                if (child3 is CheckBox)
                                {
                                    CheckBox cb = (CheckBox)child3;
                                    if (cb.Tag.ToString() == myTag)
                                    {
                                        Grid gridmacro = (Grid)cb.Template.FindName("macro" + myTag, cb);
                                        if (gridmacro != null)
                                        {
                                            gridmacro.Opacity = isShow;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Unchecks every CheckBox three or four levels below the second child; myKeyTag is left
        /// for the caller to reset. Setting IsChecked from code does not raise Click, so
        /// CheckBox_Click does not run again.
        /// </summary>
        private void ClearAllChecks()
        {
            int childCounter = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject child = VisualTreeHelper.GetChild(gridKeyboard, 1);
            int childrenCount = VisualTreeHelper.GetChildrenCount(child);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child0 = VisualTreeHelper.GetChild(child, i);
                int childrenCount0 = VisualTreeHelper.GetChildrenCount(child0);
                for (int j = 0; j < childrenCount0; j++)
                {
                    DependencyObject child1 = VisualTreeHelper.GetChild(child0, j);
                    int childrenCount1 = VisualTreeHelper.GetChildrenCount(child1);
                    for (int k = 0; k < childrenCount1; k++)
                    {
                        DependencyObject child2 = VisualTreeHelper.GetChild(child1, k);
                        if (child2 is CheckBox)
                        {
                            CheckBox cb = (CheckBox)child2;
                            cb.IsChecked = false;
                        }

                        int childrenCount2 = VisualTreeHelper.GetChildrenCount(child2);
                        for (int l = 0; l < childrenCount2; l++)
                        {
                            DependencyObject child3 = VisualTreeHelper.GetChild(child2, l);
                            if (child3 is CheckBox)
                            {
                                CheckBox cb = (CheckBox)child3;
                                cb.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }

        private void updateCurrentKeyMatrixXml()
        {
            // An empty registry id means there is no current matrix to record, so the profile XML
            // is not touched.
            string CurrentMatrixIdOfRegistry = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (CurrentMatrixIdOfRegistry== string.Empty)
                return;
            string CurrentMatrix = FusionController.returnCurrentProfileKeyMatrix();
            // The current profile matrix is written under the registry id with an empty third
            // argument.
            FusionController.UpdateKeyMatrixProfileXml(CurrentMatrixIdOfRegistry, CurrentMatrix, string.Empty);
        }
        /// <summary>
        /// Reads 126 four-byte entries, so entry i occupies bytes i*4 to i*4+3; entry 5, for
        /// example, reads bytes 20 to 23. The first byte is a type, and types 3, 4 and 10 show the
        /// tip of every tag whose matrix index equals i. Tips are only shown here, never hidden, so
        /// the -100 path calls clearAllTips first.
        /// </summary>
        public void parseKeyMatrix()
        {
            for (int i = 0; i <= 125; i++)
            {
                byte bType = FusionMacroService.GetByteInKeyMatrix(i * 4);
                if (bType == 3 || bType == 4 || bType == 10)
                {
                    byte bMacroIndex = FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte bMacroId = FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte bMacroFlag = FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);
                    for (int j = 0; j < FusionController.keyMatrixIndexValues.Length; j++)
                    {
                        if (FusionController.keyMatrixIndexValues[j] == i)
                        {
                            string mytag = FusionController.keyTitlesTag[j];
                            ShowHideMacroTip(mytag, 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hides the tip of every tag in keyTitlesTag, then syncs the profile XML.
        /// </summary>
        private void clearAllTips()
        {
            for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
            {
                string mytag = FusionController.keyTitlesTag[i];
                ShowHideMacroTip(mytag, 0);
            }
            updateCurrentKeyMatrixXml();
        }
        /// <summary>
        /// Used by myIndex 3; hides every tip without changing the key matrix or the current
        /// selection.
        /// </summary>
        public void ClearAssignment()
        {
            clearAllTips();
            updateCurrentKeyMatrixXml();
        }

    }
}
