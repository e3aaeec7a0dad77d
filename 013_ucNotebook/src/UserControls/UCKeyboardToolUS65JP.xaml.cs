/*
 * Lets the user pick one key on the keyboard layout and bind it to nothing, a stored macro or one
 * of a fixed set of built-in sequences. Each checkbox carries a key tag, and clicking one makes it
 * the only checked key and stores its tag. When AssignmentModel2Ui runs, the tag is looked up in
 * the parallel arrays FusionController.keyTitlesTag and keyMatrixIndexValues to get a matrix
 * index. The key matrix is then loaded, changed at that index and written back, with 60 ms pauses
 * between steps. Afterwards the key's tip overlay is shown or hidden, checks and tag are reset,
 * and the current profile's matrix is saved to XML.
 */
using KeyboardDomainLogic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// UCKeyboardToolUS65JP.xaml 的互動邏輯
    /// </summary>
    public partial class UCKeyboardToolUS65JP : UserControl, ucNotebook.Global.IKeyboard_Assignment
    {

        /// <summary>
        /// Tag of the currently checked key; empty means no key is selected. CheckBox_Click sets
        /// it, and every assignment branch resets it to empty once it has written the matrix.
        /// </summary>
        string myKeyTag = string.Empty;

        public UCKeyboardToolUS65JP()
        {
            InitializeComponent();

           
        }


        /// <summary>
        /// Dispatches on myIndex: -100 clears, 0, 1 and 2 write an assignment for the selected key,
        /// and 3 calls ClearAssignment. assignIndex is an item position whose meaning depends on
        /// the branch.
        /// </summary>
        public void AssignmentModel2Ui(int myIndex,int assignIndex)
        {
            // Checked before the empty-tag guard, so clearing works even when no key is selected.
            if (myIndex == -100) // clear 
            {
                clearAllTips();
                // Only assignIndex 46 rebuilds the tips, using whatever key matrix bytes
                // FusionMacroService currently holds, because parseKeyMatrix does not load them
                // itself.
                if(assignIndex == 46)
                    parseKeyMatrix();
                return;
            }

            // Without a selected key, only myIndex 3 gets past here; any other value returns
            // without touching the matrix.
            if (myKeyTag == string.Empty && myIndex != 3)
                return;

            if (myIndex == 0) // btn
            {

                // Linear search of the tag array, with the index array read at the same position.
                // FusionController.MatrixIndex is shared static state, so when no tag matches it
                // keeps whatever value it had before.
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }

                // The matrix is changed in three steps, load, modify and write back, each followed
                // by a 60 ms sleep on the calling thread.
                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Both the item number and the macro id are passed as 0 for the entry at
                // MatrixIndex, and the tip is then hidden with opacity 0.
                FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);

                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                ShowHideMacroTip(myKeyTag, 0);
                ClearAllChecks();
                myKeyTag = string.Empty;


                // Persists the changed matrix only if the registry names a current matrix id (see
                // updateCurrentKeyMatrixXml).
                updateCurrentKeyMatrixXml();
                return;







            }
            if (myIndex == 1) // macro
            {
                // assignIndex is a position in FusionMacroService._Macros, and a negative value
                // means no macro is chosen. ElementAt throws if the position is past the end of
                // the collection.
                int selectedIndex = assignIndex;
                if (selectedIndex < 0)
                    return;
                string selectId = FusionMacroService._Macros.ElementAt(selectedIndex).Id;

                // Macro Ids are stored as numeric strings and made zero-based here. For example,
                // Id "5" gives selectMacroId 4, while the XML lookups and setMacroContentToFW get
                // 5 back through selectMacroId + 1. A non-numeric Id makes Convert.ToInt32 throw.
                int selectMacroId = Convert.ToInt32(selectId)-1;

                string mode = Helpers.LoadModeFromXml(Convert.ToInt32(selectId));


                // In this branch the matrix is loaded before the tag lookup, which works because
                // the lookup only touches FusionController's arrays.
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
                FusionMacroService.Macrokey2GroupMatrixWithMode(selectMacroId, Convert.ToInt32(mode), FusionController.MatrixIndex);

                System.Threading.Thread.Sleep(60);

                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Fills the service's macro-content buffer from the device, so the comparison
                // below works on the device's current content.
                FusionMacroService.ReadMacroContentFromFW(selectMacroId);

                string macroDetails = string.Empty;
                // Turns up to 192 buffer bytes into a hex string, stopping at the first pair of
                // zero bytes. BitConverter.ToString gives two uppercase digits per single byte
                // with no dash. For example, bytes 00 01 01 E2 00 00 give "000101E2": a single
                // zero byte is kept, and only two zeros in a row stop the loop.
                for (int i = 0; i < 192; i++)
                {
                    if (FusionMacroService.GetByteInMacroContent(i) == 0x00 && FusionMacroService.GetByteInMacroContent(i + 1) == 0x00)
                        break;
                    macroDetails += BitConverter.ToString(new byte[] { FusionMacroService.GetByteInMacroContent(i) });
                }

                string macroDetailsCurrentXml = Helpers.LoadMacroDetailsFromXml(selectMacroId + 1);

                // The macro is written back to the device only when its content there differs from
                // the XML copy, so matching content causes no write.
                if (macroDetails != macroDetailsCurrentXml)
                {
                    FusionMacroService.setMacroContentToFW(selectMacroId + 1);

                }


                // Opacity 1 shows the tip overlay for a key bound to a macro.
                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;


                updateCurrentKeyMatrixXml();
                return;
            }
            if (myIndex == 2) // basic
            {

                #region get matrix content
                for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
                {
                    if (FusionController.keyTitlesTag[i] == myKeyTag)
                    {
                        FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
                        break;
                    }
                }
                #endregion

                #region get macro id

                // 100 is the id used when assignIndex + 1 matches no case, for example 9 through
                // 14. macroContent then stays empty, so only the matrix entry is written.
                int selectMacroId = 100;
                string macroContent = string.Empty;
                // The cases count from 1, so assignIndex 0 selects case 1 and id 108. The ids are
                // not in case order: case 3 maps to 111 and case 4 maps to 110.
                switch (assignIndex + 1)
                {

                    case 1:
                        macroContent = "000101E2012C01118111812C81E2";
                        selectMacroId = 108;
                        break;
                    case 2:
                        macroContent = "000101E2012C011B811B812C81E2";
                        selectMacroId = 109;
                        break;
                    case 3:
                        macroContent = "000101E0012E812E81E0";
                        selectMacroId = 111;
                        break;
                    case 4:
                        macroContent = "000101E0012D812D81E0";
                        selectMacroId = 110;
                        break;
                    case 5:
                        macroContent = "000101E2013D813D81E2";
                        selectMacroId = 112;
                        break;
                    case 6:
                        macroContent = "000101E3012E812E81E3";
                        selectMacroId = 113;
                        break;
                    case 7:
                        macroContent = "000101E30107810781E3";
                        selectMacroId = 114;
                        break;
                    case 8:
                        macroContent = "000101E20129812981E2";
                        selectMacroId = 116;
                        break;

                    case 15:
                        macroContent = "000101E001E101E2";
                        selectMacroId = 117;
                        break;

                    case 16:
                        macroContent = "000101E001E1";
                        selectMacroId = 118;
                        break;
                    case 17:
                        macroContent = "000101E101E2";
                        selectMacroId = 119;
                        break;
                    case 18:
                        macroContent = "000101E001E2";
                        selectMacroId = 120;
                        break;
                    case 19:
                        macroContent = "000101E0";
                        selectMacroId = 121;
                        break;
                    case 20:
                        macroContent = "000101E2";
                        selectMacroId = 122;
                        break;
                    case 21:
                        macroContent = "000101E1";
                        selectMacroId = 123;
                        break;



                }
                #endregion





                #region set matrix
                FusionMacroService.LoadKeyMatrixValue();
                System.Threading.Thread.Sleep(60);

                // Receives the 1-based item number and the chosen macro id for the entry at
                // MatrixIndex.
                FusionMacroService.BasicHotkey2Matrix(assignIndex + 1, selectMacroId, FusionController.MatrixIndex);

                System.Threading.Thread.Sleep(60);



                FusionMacroService.SetKeyMatrixValue();
                System.Threading.Thread.Sleep(60);
                #endregion
                #region set macro content

                // The fixed content is written only after the matrix has been set. The current
                // content for that id is read first and then replaced with the string from the
                // switch.
                if (macroContent != string.Empty)
                {
                    FusionController.GetMacroContent4Basic(selectMacroId);
                    FusionController.SetMacroContent4Basic(selectMacroId, macroContent);
                }

                #endregion

                ShowHideMacroTip(myKeyTag, 1);
                ClearAllChecks();
                myKeyTag = string.Empty;

                updateCurrentKeyMatrixXml();

                return;
            }
            // Reached even with no key selected, because of the guard above.
            if (myIndex == 3)
            {
                ClearAssignment();
            }
        }


        /// <summary>
        /// Makes the key checkboxes behave as a single selection. A checked click stores the tag,
        /// an unchecked click clears it, and every checkbox whose tag differs is then unchecked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cc = sender as CheckBox;
            // Every clicked checkbox must have a non-null Tag, or ToString throws.
            string nametag = cc.Tag.ToString();

            myKeyTag = nametag;

            Console.WriteLine("---- my tag ----" + myKeyTag);

            if (cc.IsChecked == true)
            {
                myKeyTag = nametag;

            }
            else
            {
                myKeyTag = string.Empty;
            }

            int count = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            // The keys are assumed to live under the third visual child of gridKeyboard, nested up
            // to four levels below it. Child index 2 must exist, or GetChild throws.
            DependencyObject container = VisualTreeHelper.GetChild(gridKeyboard, 2);

            int nContainerCount = VisualTreeHelper.GetChildrenCount(container);
            Console.WriteLine("--- child count ---" + nContainerCount.ToString() );
            for (int i = 0; i < nContainerCount; i++)
            {
                DependencyObject item = VisualTreeHelper.GetChild(container, i);
                int nItemCount = VisualTreeHelper.GetChildrenCount(item);
                for (int j = 0; j < nItemCount; j++)
                {
                    DependencyObject item2 = VisualTreeHelper.GetChild(item, j);
                    // A checkbox at the second level is handled directly. Anything else is
                    // searched two levels deeper, and the third-level children are searched
                    // whether or not they are checkboxes themselves.
                    if (item2 is CheckBox)
                    {
                        CheckBox key = (CheckBox)item2;
                        if (key.Tag.ToString() != nametag)
                        {
                            key.IsChecked = false;
                        }
                    }
                    else
                    {
                        int nItemCount2 = VisualTreeHelper.GetChildrenCount(item2);
                        for (int k = 0; k < nItemCount2; k++)
                        {
                            DependencyObject item3 = VisualTreeHelper.GetChild(item2, k);
                            if (item3 is CheckBox)
                            {
                                CheckBox key = (CheckBox)item3;
                                if (key.Tag.ToString() != nametag)
                                {
                                    key.IsChecked = false;
                                }
                            }

                            int nItemCount3 = VisualTreeHelper.GetChildrenCount(item3);
                            for (int l = 0; l < nItemCount3; l++)
                            {
                                DependencyObject item4 = VisualTreeHelper.GetChild(item3, l);
                                if (item4 is CheckBox)
                                {
                                    CheckBox key = (CheckBox)item4;
                                    if (key.Tag.ToString() != nametag)
                                    {
                                        key.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// isShow is used directly as the overlay's opacity, so 0 hides it and 1 shows it fully.
        /// Only checkboxes at the third and fourth levels under the container are searched.
        /// </summary>
        public void ShowHideMacroTip(string myTag, int isShow)
        {

            int count = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject container = VisualTreeHelper.GetChild(gridKeyboard, 2);

            int nContainerCount = VisualTreeHelper.GetChildrenCount(container);

            for (int i = 0; i < nContainerCount; i++)
            {
                DependencyObject item = VisualTreeHelper.GetChild(container, i);
                int nItemCount = VisualTreeHelper.GetChildrenCount(item);
                for (int j = 0; j < nItemCount; j++)
                {
                    DependencyObject item2 = VisualTreeHelper.GetChild(item, j);

                    int nItemCount2 = VisualTreeHelper.GetChildrenCount(item2);
                    for (int k = 0; k < nItemCount2; k++)
                    {
                        DependencyObject item3 = VisualTreeHelper.GetChild(item2, k);
                        if (item3 is CheckBox)
                        {
                            CheckBox key = (CheckBox)item3;
                            if (key.Tag.ToString() == myTag)
                            {
                                // The overlay is an element named "macro" plus the tag inside the
                                // checkbox's control template. It is found only once the template
                                // is applied, and a missing element returns null and is skipped.
                                // The cast throws if the named element is not a Grid.
                                Grid gd = (Grid)key.Template.FindName("macro" + myTag, key);

                                if (gd != null)
                                {
                                    gd.Opacity = (double)isShow;
                                }
                            }
                        }

                        int nItemCount3 = VisualTreeHelper.GetChildrenCount(item3);
                        for (int l = 0; l < nItemCount3; l++)
                        {
                            DependencyObject item4 = VisualTreeHelper.GetChild(item3, l);
                            if (item4 is CheckBox)
                            {
                                CheckBox key = (CheckBox)item4;
                                if (key.Tag.ToString() == myTag)
                                {
                                    Grid gd = (Grid)key.Template.FindName("macro" + myTag, key);

                                    if (gd != null)
                                    {
                                        gd.Opacity = (double)isShow;
                                    }

                                }
                            }


                        }

                    }
                }
            }
        }



        /// <summary>
        /// Unchecks checkboxes at the same third and fourth levels that ShowHideMacroTip searches,
        /// leaving the checked state of every other element unchanged.
        /// </summary>
        private void ClearAllChecks()
        {

            int count = VisualTreeHelper.GetChildrenCount(gridKeyboard);
            DependencyObject container = VisualTreeHelper.GetChild(gridKeyboard, 2);

            int nContainerCount = VisualTreeHelper.GetChildrenCount(container);

            for (int i = 0; i < nContainerCount; i++)
            {
                DependencyObject item = VisualTreeHelper.GetChild(container, i);
                int nItemCount = VisualTreeHelper.GetChildrenCount(item);
                for (int j = 0; j < nItemCount; j++)
                {
                    DependencyObject item2 = VisualTreeHelper.GetChild(item, j);

                    int nItemCount2 = VisualTreeHelper.GetChildrenCount(item2);
                    for (int k = 0; k < nItemCount2; k++)
                    {
                        DependencyObject item3 = VisualTreeHelper.GetChild(item2, k);
                        if (item3 is CheckBox)
                        {
                            CheckBox key = (CheckBox)item3;
                            key.IsChecked = false;
                        }

                        int nItemCount3 = VisualTreeHelper.GetChildrenCount(item3);
                        for (int l = 0; l < nItemCount3; l++)
                        {
                            DependencyObject item4 = VisualTreeHelper.GetChild(item3, l);
                            if (item4 is CheckBox)
                            {
                                CheckBox key = (CheckBox)item4;

                                key.IsChecked = false;
                            }


                        }
                    }
                }
            }
        }



        /// <summary>
        /// Saves the profile's current key matrix to XML under the matrix id read from the
        /// registry. If the registry has no id, nothing is saved.
        /// </summary>
        private void updateCurrentKeyMatrixXml()
        {

            string currentIndex = RgbHelper.readCurrentMatrixIdOfRegistry();

            if (currentIndex == string.Empty)
                return;

            string matrixContent = FusionController.returnCurrentProfileKeyMatrix();
            FusionController.UpdateKeyMatrixProfileXml(currentIndex, matrixContent, string.Empty);

        }

        /// <summary>
        /// Reads the matrix buffer as 126 entries of four bytes each; for example, entry 5 spans
        /// bytes 20 to 23. If an entry's first byte is 3, 4 or 10, the tip is shown on every key
        /// whose matrix index equals the entry number. Tips are never hidden here, which is why the
        /// clear path hides them all first.
        /// </summary>
        public void parseKeyMatrix()


        {
            #region Parse KeyMatrix

            for (int i = 0; i <= 125; ++i)
            {
                byte index = FusionMacroService.GetByteInKeyMatrix(i * 4);
                if (index == 3 || index == 4 || index == 10)
                {
                    byte data1 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 1);
                    byte data2 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 2);
                    byte data3 = FusionMacroService.GetByteInKeyMatrix(i * 4 + 3);
                    for (int j = 0; j < FusionController.keyMatrixIndexValues.Length; ++j)
                    {
                        // No break follows, so every tag that shares this matrix index gets its
                        // tip shown.
                        if (FusionController.keyMatrixIndexValues[j] == i)
                        {
                            string keyTag = FusionController.keyTitlesTag[j];

                            ShowHideMacroTip(keyTag, 1);
                        }
                    }
                }


            }

            #endregion
        }

        /// <summary>
        /// Hides the tip of every known key tag, one visual-tree search per tag, and then saves the
        /// current matrix to XML.
        /// </summary>
        private void clearAllTips()
        {
            for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
            {
                string keyTag = FusionController.keyTitlesTag[i];

                ShowHideMacroTip(keyTag, 0);
            }

            updateCurrentKeyMatrixXml();

        }

        /// <summary>
        /// Changes neither the matrix nor the device. It hides every tip and saves the profile XML,
        /// which clearAllTips has already done once before the call here.
        /// </summary>
        public void ClearAssignment() { 
            clearAllTips();
            updateCurrentKeyMatrixXml();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
