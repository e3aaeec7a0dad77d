/*
 * Tracks one selected key of an on-screen keyboard and, through AssignmentModel2Ui, writes an
 * assignment for that key into the device key matrix with FusionMacroService and FusionController:
 * a reset to zeros, a stored macro, or one of a fixed set of basic functions. Clicking a key check
 * box stores its tag in myKeyTag and unchecks the other key check boxes, so one key is selected at
 * a time. After each assignment the key's tip element inside its check box template is shown or
 * hidden, all checks are cleared and the selection is reset. parseKeyMatrix reads the loaded
 * matrix buffer to show tips on assigned keys, while clearAllTips hides every tip and saves the
 * current matrix into the profile XML when the registry holds a matrix id. Every visual tree walk
 * starts at the second child of gridKeyboard and looks at most three levels below its children.
 */
using KeyboardDomainLogic;
using ucNotebook.Global;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ucNotebook.UserControls
{
    public partial class UCKeyboardToolUS : UserControl,IKeyboard_Assignment
    {
        /// <summary>
        /// Tag of the selected key check box; empty means no key is selected, and then
        /// AssignmentModel2Ui ignores modes 0, 1 and 2.
        /// </summary>
        private string myKeyTag = string.Empty;
       
        public UCKeyboardToolUS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dispatches on myIndex: -100 and -200 act on all tips whatever the selection, 0, 1 and 2
        /// write an assignment for the selected key, and 3 hides tips and saves. assignIndex is
        /// read only for -100, 1 and 2; any other myIndex does nothing.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex, int assignIndex)
        {
            if (myIndex == -100)
            {
                // Hides every tip and saves the matrix XML first; only when assignIndex is 46 are
                // tips then rebuilt from the loaded matrix buffer.
                clearAllTips();
                if (assignIndex == 46)
                {
                    parseKeyMatrix();
                }
                return;
            }
            if (myIndex == -200)
            {
                // Hides every tip like -100, but without writing the profile XML and without
                // reading the matrix.
                for (int n = 0; n < FusionController.keyTitlesTag.Length; n++)
                {
                    string keyTag = FusionController.keyTitlesTag[n];                    
                    ShowHideMacroTip(keyTag, 0);
                }
                return;
            }
            // Mode 3 is let through without a selection, so clearing works even when no key is
            // checked.
            if (myKeyTag == string.Empty && myIndex != 3)
            {
                return;
            }
            
            if (myIndex == 0)
            {
                // Maps the selected tag to its matrix position through the parallel arrays
                // keyTitlesTag and keyMatrixIndexValues; if no tag matches, MatrixIndex keeps
                // whatever value it held before.
                for (int n = 0; n < FusionController.keyTitlesTag.Length; n++)
                {
                    if (FusionController.keyTitlesTag[n] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[n];
                        break;
                    }
                }
                // Load, change, set is a read-modify-write of the whole key matrix: loading first
                // keeps the other keys' entries, and nothing reaches the device until
                // SetKeyMatrixValue. The 60 ms sleeps block the calling thread, so this branch
                // takes at least 180 ms.
                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Writes zero for both the function number and the function index into the slot at
                // MatrixIndex.
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Hides the tip of the key just reset, unchecks every key and drops the selection,
                // so the next assignment needs a new click.
                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                myKeyTag = string.Empty;
                return;

            }

            if (myIndex == 1)
            {
                // Here assignIndex is a position in FusionMacroService._Macros; a negative value
                // returns before any device call, while a value past the end throws from
                // ElementAt.
                int profileIndex = assignIndex;                
                if (profileIndex < 0)
                {
                    return;
                }
                string id = FusionMacroService._Macros.ElementAt(profileIndex).Id;
                // Macro ids are 1-based numeric strings, so id "3" gives macroKeyIndex 2; the mode
                // is read from XML by the same id and converted to int in the matrix call, so both
                // conversions throw on non-numeric text.
                int macroKeyIndex = Convert.ToInt32(id) - 1;
                string mode = Helpers.LoadModeFromXml(Convert.ToInt32(id));

                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                for (int n = 0; n < FusionController.keyTitlesTag.Length; n++)
                {
                    if (FusionController.keyTitlesTag[n] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[n];
                        break;
                    }
                }

                // The matrix is loaded before the key lookup here, but the write still uses the
                // MatrixIndex found for the selected tag.
                FusionMacroService.Macrokey2GroupMatrixWithMode(macroKeyIndex, Convert.ToInt32(mode), FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Reads the macro content back and builds its hex text one byte at a time;
                // BitConverter.ToString of a one-byte array gives two digits with no dash, so
                // bytes 0x1A then 0x05 give "1A05". Reading stops at the first pair of zero bytes
                // or after 192 bytes.
                FusionMacroService.ReadMacroContentFromFW(macroKeyIndex);
                string currentMacroSet = string.Empty;
                for (int n = 0; n < 192; n++)
                {
                    if (FusionMacroService.GetByteInMacroContent(n) == 0 && FusionMacroService.GetByteInMacroContent(n + 1) == 0)
                    {
                        break;
                    }
                    currentMacroSet += BitConverter.ToString(new byte[] { FusionMacroService.GetByteInMacroContent(n) });
                }                
                string xmlLoad = Helpers.LoadMacroDetailsFromXml(macroKeyIndex + 1);
                
                // The macro content is sent to the device only when the text read back differs
                // from the text saved in XML under the same 1-based id (macroKeyIndex + 1).
                if (currentMacroSet != xmlLoad)
                {
                    FusionMacroService.setMacroContentToFW(macroKeyIndex + 1);
                }

                // Shows the tip on the key that now holds the macro, then clears checks and
                // selection as in the other branches.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;
                return;
            }
            if (myIndex == 2)
            {             
                for (int n = 0; n < FusionController.keyTitlesTag.Length; n++)
                {
                    if (FusionController.keyTitlesTag[n] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[n];
                        break;
                    }
                }
                // functionIndex 100 and an empty setMacroValue stay for any function number
                // without a case, such as 9 to 14 or anything outside 1 to 21; then only the
                // matrix entry is written and no content is sent.
                int functionIndex = 100;
                string setMacroValue = string.Empty;

                // Shifts assignIndex to a 1-based function number, so assignIndex 0 selects case 1
                // and assignIndex 14 selects case 15.
                int assignBasicfunctionIndex = assignIndex + 1;
                switch (assignBasicfunctionIndex)
                {
                    case 1:
                        {                     
                            setMacroValue = "000101E2012C01118111812C81E2";
                            functionIndex = 108;
                            break;
                        }
                    case 2:
                        {
                            setMacroValue = "000101E2012C011B811B812C81E2";
                            functionIndex = 109;
                            break;
                        }
                    case 3:
                        {                     
                            setMacroValue = "000101E0012E812E81E0";
                            functionIndex = 111;
                            break;
                        }
                    case 4:
                        {
                            setMacroValue = "000101E0012D812D81E0";
                            functionIndex = 110;
                            break;
                        }
                    case 5:
                        {                           
                            setMacroValue = "000101E2013D813D81E2";
                            functionIndex = 112;
                            break;
                        }
                    case 6:
                        {
                            setMacroValue = "000101E3012E812E81E3";
                            functionIndex = 113;
                            break;
                        }
                    case 7:
                        {
                            setMacroValue = "000101E30107810781E3";
                            functionIndex = 114;
                            break;
                        }
                    case 8:
                        {
                            setMacroValue = "000101E20129812981E2";
                            functionIndex = 116;
                            break;
                        }
                    case 15:
                        {
                            setMacroValue = "000101E001E101E2";
                            functionIndex = 117;
                            break;
                        }
                    case 16:
                        {
                            setMacroValue = "000101E001E1";
                            functionIndex = 118;
                            break;
                        }
                    case 17:
                        {
                            setMacroValue = "000101E101E2";
                            functionIndex = 119;
                            break;
                        }
                    case 18:
                        {
                            setMacroValue = "000101E001E2";
                            functionIndex = 120;
                            break;
                        }
                    case 19:
                        {
                            setMacroValue = "000101E0";
                            functionIndex = 121;
                            break;
                        }
                    case 20:
                        {
                            setMacroValue = "000101E2";
                            functionIndex = 122;
                            break;
                        }
                    case 21:
                        {
                            setMacroValue = "000101E1";
                            functionIndex = 123;
                            break;
                        }
                }

                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Both the 1-based function number and the function index chosen by the switch go
                // into the selected key's matrix slot.
                FusionMacroService.BasicHotkey2Matrix(assignBasicfunctionIndex, functionIndex, FusionController.MatrixIndex);
                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                // Content is read and then written for the function index only when the switch
                // supplied a value, so unmatched numbers touch the matrix alone.
                if (setMacroValue != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(functionIndex);
                   
                    FusionController.SetMacroContent4Basic(functionIndex, setMacroValue);
                }
                // Shows the tip on the key even when no content was sent for its function number.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;
                return;
            }
            if (myIndex == 3)
            {
                // Hides all tips and saves the matrix XML; the selection in myKeyTag is left as it
                // is.
                ClearAssignment();
            }
        }   

        /// <summary>
        /// Every key check box needs a Tag, since ToString is called on it directly for the clicked
        /// box and for each box found in the walk.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox c = sender as CheckBox;
            string keyTag = c.Tag.ToString();
            myKeyTag = keyTag;

            // A click that checks sets the selection and a click that unchecks clears it, so
            // clicking the selected key again deselects it.
            if (c.IsChecked == true)
            {
                myKeyTag = keyTag;
            }
            else
            {
                myKeyTag = string.Empty;
            }
            int count = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            // Key check boxes are searched under the second child of gridKeyboard and up to three
            // levels below its children; boxes deeper than that are not reached. Boxes with
            // another tag are unchecked, while the clicked box keeps its state.
            var border = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {           
                int gridCount = VisualTreeHelper.GetChildrenCount(border);
                for (int i = 0; i < gridCount; i++)
                {
                    var gridChild = VisualTreeHelper.GetChild(border, i);

                    int gridchildCount = VisualTreeHelper.GetChildrenCount(gridChild);
                    for (int k = 0; k < gridchildCount; k++)
                    {
                        var gridchildChild = VisualTreeHelper.GetChild(gridChild, k);
                        if (gridchildChild is CheckBox)
                        {
                            CheckBox checkboxChild = (CheckBox)gridchildChild;
                            if (checkboxChild.Tag.ToString() != keyTag)
                            {
                                checkboxChild.IsChecked = false;
                            }
                            // A check box found at this level is not searched inside.
                            continue;
                        }
                        int gridchildgridCount = VisualTreeHelper.GetChildrenCount(gridchildChild);

                        for (int j = 0; j < gridchildgridCount; j++)
                        {
                            var gridchildgridChild = VisualTreeHelper.GetChild(gridchildChild, j);
                            // At the deeper levels a check box that was found is still searched
                            // inside its own visual children.
                            if (gridchildgridChild is CheckBox)
                            {
                                CheckBox checkboxChild = (CheckBox)gridchildgridChild;
                                if (checkboxChild.Tag.ToString() != keyTag)
                                {
                                    checkboxChild.IsChecked = false;
                                }
                            }

                            int gridchildgridchildCounrt = VisualTreeHelper.GetChildrenCount(gridchildgridChild);
                            for (int l = 0; l < gridchildgridchildCounrt; l++)
                            {
                                var gridchildgridchildChild = VisualTreeHelper.GetChild(gridchildgridChild, l);
                                if (gridchildgridchildChild is CheckBox)
                                {
                                    CheckBox checkboxChild = (CheckBox)gridchildgridchildChild;
                                    if (checkboxChild.Tag.ToString() != keyTag)
                                    {
                                        checkboxChild.IsChecked = false;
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
        /// check box whose Tag equals myTag; isShow 1 shows it and 0 hides it. A missing element is
        /// skipped, but a found element that is not a Grid makes the cast throw.
        /// </summary>
        public void ShowHideMacroTip(string myTag, int isShow)
        {
            int count = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            var border = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {
                int gridCount = VisualTreeHelper.GetChildrenCount(border);
                for (int i = 0; i < gridCount; i++)
                {
                    var gridChild = VisualTreeHelper.GetChild(border, i);

                    int gridchildCount = VisualTreeHelper.GetChildrenCount(gridChild);

                    for (int k = 0; k < gridchildCount; k++)
                    {
                        var gridchildChild = VisualTreeHelper.GetChild(gridChild, k);

                        int gridchildgridCount = VisualTreeHelper.GetChildrenCount(gridchildChild);

                        // A check box with exactly one visual child is matched at this level and
                        // not searched inside; every other child, check box or not, is only
                        // searched through its own children and grandchildren.
                        if (gridchildgridCount == 1)
                        {
                            if (gridchildChild is CheckBox)
                            {
                                if (gridchildChild is CheckBox)
                                {
                                    CheckBox checkboxChild = (CheckBox)gridchildChild;
                                    if (checkboxChild.Tag.ToString() == myTag)
                                    {
                                        // FindName looks in the check box's applied template, so
                                        // it finds nothing if that template has not been applied
                                        // yet.
                                        System.Windows.Controls.Grid result = (System.Windows.Controls.Grid)checkboxChild.Template.FindName("macro" + myTag, checkboxChild);
                                        if (result != null)
                                        {
                                            result.Opacity = isShow;
                                        }

                                    }

                                }
                                continue;
                            }
                        }

                        {
                            for (int j = 0; j < gridchildgridCount; j++)
                            {
                                var gridchildgridChild = VisualTreeHelper.GetChild(gridchildChild, j);
                                if (gridchildgridChild is CheckBox)
                                {
                                    CheckBox checkboxChild = (CheckBox)gridchildgridChild;
                                    if (checkboxChild.Tag.ToString() == myTag)
                                    {
                                        System.Windows.Controls.Grid result = (System.Windows.Controls.Grid)checkboxChild.Template.FindName("macro" + myTag, checkboxChild);                                       
                                        if (result != null)
                                        {
                                            result.Opacity = isShow;
                                        }
                                    }
                                }

                                int gridchildgridchildCounrt = VisualTreeHelper.GetChildrenCount(gridchildgridChild);
                                for (int l = 0; l < gridchildgridchildCounrt; l++)
                                {
                                    var gridchildgridchildChild = VisualTreeHelper.GetChild(gridchildgridChild, l);
                                    if (gridchildgridchildChild is CheckBox)
                                    {
                                        CheckBox checkboxChild = (CheckBox)gridchildgridchildChild;
                                        if (checkboxChild.Tag.ToString() == myTag)
                                        {
                                            System.Windows.Controls.Grid result = (System.Windows.Controls.Grid)checkboxChild.Template.FindName("macro" + myTag, checkboxChild);
                                            if (result != null)
                                            {
                                                result.Opacity = isShow;
                                            }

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
        /// Unchecks every key check box reached by the same walk as ShowHideMacroTip. Setting
        /// IsChecked in code does not raise Click, so myKeyTag is unchanged and callers reset it
        /// themselves.
        /// </summary>
        private void ClearAllChecks()
        {
            int count = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            var border = VisualTreeHelper.GetChild(gridKeyboard, 1);
            {
                int gridCount = VisualTreeHelper.GetChildrenCount(border);
                for (int i = 0; i < gridCount; i++)
                {
                    var gridChild = VisualTreeHelper.GetChild(border, i);

                    int gridchildCount = VisualTreeHelper.GetChildrenCount(gridChild);

                    for (int k = 0; k < gridchildCount; k++)
                    {
                        var gridchildChild = VisualTreeHelper.GetChild(gridChild, k);

                        int gridchildgridCount = VisualTreeHelper.GetChildrenCount(gridchildChild);

                        // Same split as ShowHideMacroTip: a check box with one visual child is
                        // handled here and not searched inside, and every other child is searched
                        // two levels deeper.
                        if (gridchildgridCount == 1)
                        {
                            if (gridchildChild is CheckBox)
                            {
                                if (gridchildChild is CheckBox)
                                {
                                    CheckBox checkboxChild = (CheckBox)gridchildChild;
                                    checkboxChild.IsChecked = false;
                                }
                                continue;
                            }
                        }

                        {
                            for (int j = 0; j < gridchildgridCount; j++)
                            {
                                var gridchildgridChild = VisualTreeHelper.GetChild(gridchildChild, j);
                                if (gridchildgridChild is CheckBox)
                                {
                                    CheckBox checkboxChild = (CheckBox)gridchildgridChild;
                                    checkboxChild.IsChecked = false;

                                }

                                int gridchildgridchildCounrt = VisualTreeHelper.GetChildrenCount(gridchildgridChild);
                                for (int l = 0; l < gridchildgridchildCounrt; l++)
                                {
                                    var gridchildgridchildChild = VisualTreeHelper.GetChild(gridchildgridChild, l);
                                    if (gridchildgridchildChild is CheckBox)
                                    {
                                        CheckBox checkboxChild = (CheckBox)gridchildgridchildChild;
                                        checkboxChild.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current key matrix into the profile XML under the matrix id read from the
        /// registry; an empty id skips the save and leaves the XML as it was.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {
            string profileKeyMatrixID = RgbHelper.readCurrentMatrixIdOfRegistry();
            if (profileKeyMatrixID == string.Empty)
            {
                return;
            }

            // The matrix text comes from FusionController, so this saves whatever matrix it holds
            // at the time of the call.
            string keyMatrix = FusionController.returnCurrentProfileKeyMatrix();
            FusionController.UpdateKeyMatrixProfileXml(profileKeyMatrixID, keyMatrix, string.Empty);
        }

        /// <summary>
        /// Walks entries 0 to 125 inclusive, 126 entries of four bytes each, so entry n starts at
        /// byte n * 4; entry 5, for example, starts at byte 20.
        /// </summary>
        public void parseKeyMatrix()
        {
            for (int n = 0; n <= 125; n++)
            {
                byte bytem = FusionMacroService.GetByteInKeyMatrix(n * 4);

                // Only the first byte of each entry decides whether a tip is shown.
                if (bytem == 0x03 || bytem == 0x04 || bytem == 0x0A) // macro or basic
                {
                    byte bytem1 = FusionMacroService.GetByteInKeyMatrix(n * 4 + 1);
                    byte bytem2 = FusionMacroService.GetByteInKeyMatrix(n * 4 + 2);
                    byte bytem3 = FusionMacroService.GetByteInKeyMatrix(n * 4 + 3);
                    // Shows the tip for every key tag mapped to entry n, so a position listed
                    // twice in keyMatrixIndexValues shows tips on both keys. Tips of other entries
                    // are not hidden here, which is why mode -100 hides all tips before calling
                    // this.
                    for (int k = 0; k < FusionController.keyMatrixIndexValues.Length; k++)
                    {
                        if (FusionController.keyMatrixIndexValues[k] == n)
                        {                                                        
                            string keyTag = FusionController.keyTitlesTag[k];                            
                            ShowHideMacroTip(keyTag, 1);                                                        
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// Hides the tip on every key listed in keyTitlesTag and then saves the matrix XML, which
        /// ends every call of mode -100 and mode 3.
        /// </summary>
        private void clearAllTips()
        {
            for (int n = 0; n < FusionController.keyTitlesTag.Length; n++)
            {
                string keyTag = FusionController.keyTitlesTag[n];                
                ShowHideMacroTip(keyTag, 0);
            }

            updateCurrentKeyMatrixXml();
        }

        /// <summary>
        /// Public entry with the same effect as mode 3; clearAllTips already saves the XML, so the
        /// save that follows writes the same matrix again.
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
