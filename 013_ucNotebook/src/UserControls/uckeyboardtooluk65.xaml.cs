/*
 * Assigns functions to the keys of an on-screen keyboard and writes them to the device's key
 * matrix. The key can be cleared, bound to a user macro, or bound to a built-in basic function.
 * CheckBox_Click stores the selected key's tag in myKeyTag. AssignmentModel2Ui maps that tag to a
 * matrix slot and runs a load–modify–write sequence through FusionMacroService, with 60 ms pauses
 * between calls. After each assignment it updates the per-key tip overlay, unchecks every key,
 * clears the selection and saves the current matrix to the profile XML.
 */
using KeyboardDomainLogic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ucNotebook.Global;
using ucNotebook.Service;

namespace ucNotebook.UserControls
{
	/// <summary>
	/// UCKeyboardToolUK65.xaml 的交互逻辑
	/// </summary>
	public partial class UCKeyboardToolUK65 : UserControl, IKeyboard_Assignment
	{
		/// <summary>
		/// Tag of the selected key checkbox; empty means no key is selected. Set by CheckBox_Click
		/// and reset to empty after every completed assignment.
		/// </summary>
		string myKeyTag = string.Empty;

		public UCKeyboardToolUK65()
		{
			InitializeComponent();
		}

		// 转换Model轉換Setting UI
		public void AssignmentModel2Ui(int myIndex, int assignIndex)
		{
			// 負值先判斷
			// 讀取配置檔
			if (myIndex == -100)
			{
				clearAllTips();

				// With -100, tips are always cleared, and only assignIndex 46 also redraws them
				// from the matrix bytes. parseKeyMatrix makes no LoadKeyMatrixValue call of its
				// own.
				if (assignIndex == 46)
				{
					parseKeyMatrix();
				}
				return;
			}

			// 如果有沒選到任何的按鍵，又是中鍵或左鍵進來的，就不做事。
			if (myKeyTag == string.Empty && myIndex != 3)
			{
				// Only the clear request (myIndex 3) is handled without a selected key.
				return;
			}

			if (myIndex == 0)
			{   // 沒作用
				// keyTitlesTag and keyMatrixIndexValues are parallel arrays, so the position of
				// the matching tag gives the key's matrix slot.
				for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
				{
					if (FusionController.keyTitlesTag[i] == myKeyTag)
					{
						FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
						break;
					}
				}
				// Load, change one slot, then write back: the whole matrix is read so only this
				// key's entry changes. Here the function and key arguments are both 0.
				FusionMacroService.LoadKeyMatrixValue();
				// Each device call is followed by a 60 ms pause on the calling thread.
				System.Threading.Thread.Sleep(60);
				FusionMacroService.BasicHotkey2Matrix(0, 0, FusionController.MatrixIndex);
				System.Threading.Thread.Sleep(60);
				FusionMacroService.SetKeyMatrixValue();
				System.Threading.Thread.Sleep(60);

				ShowHideMacroTip(myKeyTag, 0);
				ClearAllChecks();    // 推出去(重設)

				// Clearing the selection makes the next call return early unless a key is clicked
				// again.
				myKeyTag = string.Empty;
				updateCurrentKeyMatrixXml();
				return;
			}

			if (myIndex == 1)
			{   // 宏設定
				// A negative assignIndex means no macro is chosen, so nothing is written.
				if (assignIndex < 0)
				{
					return;
				}
				// assignIndex is a position in _Macros, and the macro's Id is a 1-based number
				// string. Id "3" gives selectMacrokey 2, used for the matrix and the firmware
				// read, while the XML lookups and setMacroContentToFW take 3.
				string tempId = FusionMacroService._Macros.ElementAt(assignIndex).Id;
				int selectMacrokey = Convert.ToInt32(tempId) - 1;
				string selectMode = KeyboardDomainLogic.Helpers.LoadModeFromXml(Convert.ToInt32(tempId));
				FusionMacroService.LoadKeyMatrixValue();
				System.Threading.Thread.Sleep(60);

				Service.Helpers.printLog("0.txt", myKeyTag);

				for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
				{
					if (FusionController.keyTitlesTag[i] == myKeyTag)
					{
						FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
						break;
					}
				}
				FusionMacroService.Macrokey2GroupMatrixWithMode(selectMacrokey, Convert.ToInt32(selectMode), FusionController.MatrixIndex);
				System.Threading.Thread.Sleep(60);

				FusionMacroService.SetKeyMatrixValue();
				System.Threading.Thread.Sleep(60);

				// Builds an uppercase hex string from the firmware macro bytes, stopping at the
				// first pair of zero bytes or after 192 bytes. Bytes 01 E2 00 00 give "01E2",
				// since BitConverter.ToString on a single byte adds no dash.
				FusionMacroService.ReadMacroContentFromFW(selectMacrokey);
				string valueFromFw = string.Empty;
				for (int i = 0; i < 192; i++)
				{
					if (FusionMacroService.GetByteInMacroContent(i) == 0 && FusionMacroService.GetByteInMacroContent(i + 1) == 0)
					{
						break;
					}
					valueFromFw += BitConverter.ToString(new byte[] { FusionMacroService.GetByteInMacroContent(i) });
				}
				string valueFromXml = KeyboardDomainLogic.Helpers.LoadMacroDetailsFromXml((selectMacrokey) + 1);
				// The macro body is rewritten to the firmware only when it differs from the stored
				// XML copy.
				if (valueFromFw != valueFromXml)
				{
					FusionMacroService.setMacroContentToFW(selectMacrokey + 1);
				}

				ShowHideMacroTip(myKeyTag, 1);
				ClearAllChecks();    // 推出去(重設)

				myKeyTag = string.Empty;
				updateCurrentKeyMatrixXml();
				return;
			}

			if (myIndex == 2)
			{   // 基本功能
				// 取得資料
				for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
				{
					if (FusionController.keyTitlesTag[i] == myKeyTag)
					{
						FusionController.MatrixIndex = FusionController.keyMatrixIndexValues[i];
						break;
					}
				}

				// Defaults stay in place for item numbers not listed below (9–14, or above 21).
				// The matrix then gets key 100 and no macro content is sent.
				int tempMacrokey = 100;
				string strMacroData = string.Empty;
				// assignIndex is 0-based; the cases use the 1-based item number. For example,
				// assignIndex 4 reaches case 5 and key 112.
				switch (assignIndex + 1)
				{
					case 1:  // VL
						strMacroData = "000101E2012C01118111812C81E2";
						tempMacrokey = 108;
						break;
					case 2:  // VL
						strMacroData = "000101E2012C011B811B812C81E2";
						tempMacrokey = 109;
						break;
					case 3:  // VL
						strMacroData = "000101E0012E812E81E0";
						tempMacrokey = 111;
						break;
					case 4:  // VL
						strMacroData = "000101E0012D812D81E0";
						tempMacrokey = 110;
						break;
					case 5:  // 靜音
						strMacroData = "000101E2013D813D81E2";
						tempMacrokey = 112;
						break;
					case 6:  // 播放與暫停鍵
						strMacroData = "000101E3012E812E81E3";
						tempMacrokey = 113;
						break;
					case 7:  // 收音機
						strMacroData = "000101E30107810781E3";
						tempMacrokey = 114;
						break;
					case 8:  // 停止
						strMacroData = "000101E20129812981E2";
						tempMacrokey = 116;
						break;

					case 15:  // 小算盤
						strMacroData = "000101E001E101E2";
						tempMacrokey = 117;
						break;
					case 16:  // E-mai
						strMacroData = "000101E001E1";
						tempMacrokey = 118;
						break;
					case 17:  // bow開啟IE
						strMacroData = "000101E101E2";
						tempMacrokey = 119;
						break;
					case 18:  // win + R
						strMacroData = "000101E001E2";
						tempMacrokey = 120;
						break;
					case 19:  // FN鍵鎖住
						strMacroData = "000101E0";
						tempMacrokey = 121;
						break;
					case 20:  // FN鍵解除
						strMacroData = "000101E2";
						tempMacrokey = 122;
						break;

					case 21:  // 不指定
						strMacroData = "000101E1";
						tempMacrokey = 123;
						break;
				}

				// 先進行Matrix的設定
				FusionMacroService.LoadKeyMatrixValue();
				System.Threading.Thread.Sleep(60);
				// The first argument is the same 1-based item number the switch used.
				FusionMacroService.BasicHotkey2Matrix((assignIndex + 1), tempMacrokey, FusionController.MatrixIndex);
				System.Threading.Thread.Sleep(60);
				FusionMacroService.SetKeyMatrixValue();
				System.Threading.Thread.Sleep(60);

				// 再塞Macro
				if (strMacroData != string.Empty)
				{
					FusionController.GetMacroContent4Basic(tempMacrokey);
					FusionController.SetMacroContent4Basic(tempMacrokey, strMacroData);
				}

				ShowHideMacroTip(myKeyTag, 1);
				ClearAllChecks();    // 推出去(重設)

				myKeyTag = string.Empty;
				updateCurrentKeyMatrixXml();
				return;
			}

			if (myIndex == 3)
			{   // 清Delete Key功能
				// Only tips are cleared and the XML is saved. The key matrix and myKeyTag are left
				// as they are.
				ClearAssignment();

				return;
			}
		}

		// 將按下的按鍵變為檢查狀態
		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			// Every key checkbox needs a non-null Tag, as ToString is called on it here and in the
			// tree walks below.
			CheckBox ck = (sender as CheckBox);
			string myTag = ck.Tag.ToString();
			myKeyTag = myTag;

			// Save keyTag (可以重複按下消tag)
			if (ck.IsChecked == true)
			{
				myKeyTag = myTag;
			}
			else
			{
				myKeyTag = string.Empty;
			}

			int totalRow = VisualTreeHelper.GetChildrenCount(gridKeyboard);
			// Key checkboxes are searched under the second visual child of gridKeyboard, down to
			// four levels. Every other key is unchecked so at most one stays selected.
			DependencyObject dep = VisualTreeHelper.GetChild(gridKeyboard, 1);

			int count = VisualTreeHelper.GetChildrenCount(dep);
			for (int i = 0; i < count; i++)
			{
				DependencyObject dep1 = VisualTreeHelper.GetChild(dep, i);
				int count1 = VisualTreeHelper.GetChildrenCount(dep1);
				for (int j = 0; j < count1; j++)
				{
					DependencyObject dep2 = VisualTreeHelper.GetChild(dep1, j);
					if (dep2 is CheckBox)
					{
						var checkbox = dep2 as CheckBox;
						if (checkbox.Tag.ToString() != myTag)
						{
							checkbox.IsChecked = false;
						}
					}
					else
					{
						int count2 = VisualTreeHelper.GetChildrenCount(dep2);
						for (int k = 0; k < count2; k++)
						{
							DependencyObject dep3 = VisualTreeHelper.GetChild(dep2, k);
							if (dep3 is CheckBox)
							{
								var checkbox = dep3 as CheckBox;
								if (checkbox.Tag.ToString() != myTag)
								{
									checkbox.IsChecked = false;
								}
							}

							int count3 = VisualTreeHelper.GetChildrenCount(dep3);
							for (int l = 0; l < count3; l++)
							{
								DependencyObject dep4 = VisualTreeHelper.GetChild(dep3, l);
								if (dep4 is CheckBox)
								{
									var checkbox = dep4 as CheckBox;
									if (checkbox.Tag.ToString() != myTag)
									{
										checkbox.IsChecked = false;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// isShow is used directly as the tip opacity: 1 shows the tip, 0 hides it. This walk only
		/// examines checkboxes at the third and fourth level below that child.
		/// </summary>
		public void ShowHideMacroTip(string myTag, int isShow)
		{
			int totalRow = VisualTreeHelper.GetChildrenCount(gridKeyboard);
			DependencyObject dep = VisualTreeHelper.GetChild(gridKeyboard, 1);

			int count = VisualTreeHelper.GetChildrenCount(dep);
			Service.Helpers.printLog("0.txt", "myTag: " + myTag);
			for (int i = 0; i < count; i++)
			{
				DependencyObject dep1 = VisualTreeHelper.GetChild(dep, i);
				int count1 = VisualTreeHelper.GetChildrenCount(dep1);
				for (int j = 0; j < count1; j++)
				{
					DependencyObject dep2 = VisualTreeHelper.GetChild(dep1, j);
					int count2 = VisualTreeHelper.GetChildrenCount(dep2);
					for (int k = 0; k < count2; k++)
					{
						DependencyObject dep3 = VisualTreeHelper.GetChild(dep2, k);
						if (dep3 is CheckBox)
						{
							var checkbox = dep3 as CheckBox;
							if (checkbox.Tag.ToString() == myTag)
							{
								// The tip is the template element named "macro" plus the tag.
								// FindName returns null when the template has no such element or
								// is not applied, so the null check skips that key.
								Grid macroTip = (Grid)checkbox.Template.FindName("macro" + myTag, checkbox);
								if (macroTip != null)
								{
									macroTip.Opacity = isShow;
								}
							}
						}

						int count3 = VisualTreeHelper.GetChildrenCount(dep3);
						for (int l = 0; l < count3; l++)
						{
							DependencyObject dep4 = VisualTreeHelper.GetChild(dep3, l);
							if (dep4 is CheckBox)
							{
								var checkbox = dep4 as CheckBox;
								if (checkbox.Tag.ToString() == myTag)
								{
									Grid macroTip = (Grid)checkbox.Template.FindName("macro" + myTag, checkbox);
									if (macroTip != null)
									{
										macroTip.Opacity = isShow;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Unchecks every checkbox at the same depths ShowHideMacroTip searches, whatever its tag.
		/// </summary>
		private void ClearAllChecks()
		{
			int totalRow = VisualTreeHelper.GetChildrenCount(gridKeyboard);
			DependencyObject dep = VisualTreeHelper.GetChild(gridKeyboard, 1);

			int count = VisualTreeHelper.GetChildrenCount(dep);
			for (int i = 0; i < count; i++)
			{
				DependencyObject dep1 = VisualTreeHelper.GetChild(dep, i);
				int count1 = VisualTreeHelper.GetChildrenCount(dep1);
				for (int j = 0; j < count1; j++)
				{
					DependencyObject dep2 = VisualTreeHelper.GetChild(dep1, j);
					int count2 = VisualTreeHelper.GetChildrenCount(dep2);
					for (int k = 0; k < count2; k++)
					{
						DependencyObject dep3 = VisualTreeHelper.GetChild(dep2, k);
						if (dep3 is CheckBox)
						{
							var checkbox = dep3 as CheckBox;
							checkbox.IsChecked = false;
						}

						int count3 = VisualTreeHelper.GetChildrenCount(dep3);
						for (int l = 0; l < count3; l++)
						{
							DependencyObject dep4 = VisualTreeHelper.GetChild(dep3, l);
							if (dep4 is CheckBox)
							{
								var checkbox = dep4 as CheckBox;
								checkbox.IsChecked = false;
							}
						}
					}
				}
			}
		}

		private void updateCurrentKeyMatrixXml()
		{
			string readMatrixId = KeyboardDomainLogic.RgbHelper.readCurrentMatrixIdOfRegistry();

			// Without a matrix id in the registry there is no profile to update, so nothing is
			// saved.
			if (readMatrixId == string.Empty)
			{
				return;
			}

			string keyMatrixContent = FusionController.returnCurrentProfileKeyMatrix();
			FusionController.UpdateKeyMatrixProfileXml(readMatrixId, keyMatrixContent, string.Empty);
		}

		/// <summary>
		/// 取得FW中的配置
		/// </summary>
		public void parseKeyMatrix()
		{
			// The matrix is read as 126 four-byte entries; byte 0 of each entry selects the
			// category. Entry 10, for example, is bytes 40–43.
			for (int i = 0; i <= 125; i++)
			{
				//Byte1為區分類別
				byte des = FusionMacroService.GetByteInKeyMatrix((i * 4));
				// Only entries in these three categories get a tip. The other three bytes are read
				// but not used further.
				if (des == 0x03 || des == 0x04 || des == 0x0A)
				{
					byte normalCode = FusionMacroService.GetByteInKeyMatrix((i * 4 + 1));
					byte FnCode = FusionMacroService.GetByteInKeyMatrix((i * 4 + 2));
					byte AcCode = FusionMacroService.GetByteInKeyMatrix((i * 4 + 3));

					// Reverse lookup from slot to tag. Every tag mapped to slot i gets its tip
					// shown.
					for (int j = 0; j < FusionController.keyMatrixIndexValues.Length; j++)
					{
						if (FusionController.keyMatrixIndexValues[j] == i)
						{
							string myTag = FusionController.keyTitlesTag[j];
							ShowHideMacroTip(myTag, 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// 清除所有提示
		/// </summary>
		private void clearAllTips()
		{
			// Hides the tip of every known key tag, then saves the current matrix to the profile
			// XML.
			for (int i = 0; i < FusionController.keyTitlesTag.Length; i++)
			{
				string myTag = FusionController.keyTitlesTag[i];
				ShowHideMacroTip(myTag, 0);
			}
			updateCurrentKeyMatrixXml();
		}

		public void ClearAssignment()
		{
			// clearAllTips already saves the matrix, so this second call writes the same content
			// again.
			clearAllTips();
			updateCurrentKeyMatrixXml();
		}
	}
}
