/*
 * Scans, draws and selects the LEDs of the four ARGB2.0 headers, and handles the profile box and
 * the calibration dialog. A scan button deletes its header's info and setting JSON files and runs
 * ScanARGB20 on a background task. It then waits for the info file and, on the UI thread,
 * ShowARGB20Leds reads it into gen2Info_PhN and ShowLeds draws one clickable ellipse per LED on
 * that header's canvas. Ellipse clicks go to a handler for each canvas, and all four handlers
 * share lstSelectedEllUCs. Choosing or importing a profile copies its stored LED parameters and
 * per-header effect settings back into fields and setting files, then refreshes the UI through the
 * dispatcher.
 */
namespace BraleLio
{
using GBT_Comm_Fun;
using BraleLio.myUserCtrl;
using Norrano.IC.Profile;
using MB.TORDARA;
using MB_RGB_Capability;
using RgbCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CachedRes = BraleLio.Properties.Resources;
using schemaCfg = RgbCommon.schemaCfgJson;

/// <summary>
///     ucRGB_Motherboard.xaml 的互動邏輯
/// </summary>
public partial class ucRGB_Motherboard : UserControl, IGBT_Usercontrol_Interface
{
	/// <summary>
	/// Restores the normal scan icon on release, then acts only if bScanBtnDown is set; the flag is
	/// cleared at the end whichever button was hit. Each header has its own bScanning_ARGB20_PHn
	/// flag, so a second click during a running scan of that header is ignored.
	/// </summary>
	private void imgBtn_Scan_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
	{
		var curImg = sender as Image;
		if(curImg == null)
		{
			return;
		}

		curImg.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/enter/icon_scan.png"));
		if(bScanBtnDown == false)
		{
			return;
		}

		switch(curImg.Name)
		{
		case "imgBtn_Scan1":
			if(bScanning_ARGB20_PH0)
			{
				return;
			}
			bScanning_ARGB20_PH0 = true;
			// Old info and setting files are removed first, so a file found later can only come
			// from this scan.
			if(File.Exists(jsFiles.ArgbG2Header0Info))
			{
				File.Delete(jsFiles.ArgbG2Header0Info);
			}
			if(File.Exists(jsFiles.ArgbG2Header0Setting))
			{
				File.Delete(jsFiles.ArgbG2Header0Setting);
			}
			btnApply.IsEnabled = false;
			txblk_NoGen2_1.Visibility = Visibility.Hidden;
			// Keeps the first four children of the canvas and drops the LED drawing of the
			// previous scan; the canvas must hold at least four children.
			canv_argb20_ph0.Children.RemoveRange(4, (canv_argb20_ph0.Children.Count-4));
			ShowSprocketControl1();

			Task.Factory.StartNew(() =>
			{
				Device_Capability_Desp dcd;
				bool bScanned = ScanARGB20();
				// The scan writes the info file of every header in its last phase; a failed scan
				// writes none and is not waited for.
				while(bScanned && !File.Exists(jsFiles.ArgbG2Header0Info))
				{
					SpinWait.SpinUntil(() => false, 100);
					LogFile.wrLog("[msg_4831]: Waiting for jsFiles.ArgbG2Header0Info file.");
				}
				// ShowARGB20Leds creates and changes UI elements, so it must run on the dispatcher
				// thread, not on this task.
				this.Dispatcher.Invoke(() =>
				{
					ShowARGB20Leds(0);
					ShowSprocketControl1(false);
				});

				// The scan flag stays set for another 500 ms after drawing, so clicks during that
				// time are still ignored.
				SpinWait.SpinUntil(() => false, 500);
				bScanning_ARGB20_PH0 = false;
			});

			break;
		case "imgBtn_Scan2":
			if(bScanning_ARGB20_PH1)
			{
				return;
			}
			bScanning_ARGB20_PH1 = true;
			if(File.Exists(jsFiles.ArgbG2Header1Info))
			{
				File.Delete(jsFiles.ArgbG2Header1Info);
			}
			if(File.Exists(jsFiles.ArgbG2Header1Setting))
			{
				File.Delete(jsFiles.ArgbG2Header1Setting);
			}
			btnApply.IsEnabled = false;
			txblk_NoGen2_2.Visibility = Visibility.Hidden;
			canv_argb20_ph1.Children.RemoveRange(4, (canv_argb20_ph1.Children.Count-4));
			ShowSprocketControl1();

			Task.Factory.StartNew(() =>
			{
				Device_Capability_Desp dcd;
				bool bScanned = ScanARGB20();
				while(bScanned && !File.Exists(jsFiles.ArgbG2Header1Info))
				{
					SpinWait.SpinUntil(() => false, 100);
					LogFile.wrLog("[msg_4832]: Waiting for jsFiles.ArgbG2Header1Info file.");
				}
				this.Dispatcher.Invoke(() =>
				{
					ShowARGB20Leds(1);
					ShowSprocketControl1(false);
				});
				SpinWait.SpinUntil(() => false, 500);
				bScanning_ARGB20_PH1 = false;
			});
			break;
		case "imgBtn_Scan3":
			if(bScanning_ARGB20_PH2)
			{
				return;
			}
			bScanning_ARGB20_PH2 = true;
			if(File.Exists(jsFiles.ArgbG2Header2Info))
			{
				File.Delete(jsFiles.ArgbG2Header2Info);
			}
			if(File.Exists(jsFiles.ArgbG2Header2Setting))
			{
				File.Delete(jsFiles.ArgbG2Header2Setting);
			}
			btnApply.IsEnabled = false;
			txblk_NoGen2_3.Visibility = Visibility.Hidden;
			canv_argb20_ph2.Children.RemoveRange(4, (canv_argb20_ph2.Children.Count-4));
			ShowSprocketControl1();

			Task.Factory.StartNew(() =>
			{
				Device_Capability_Desp dcd;
				bool bScanned = ScanARGB20();
				while(bScanned && !File.Exists(jsFiles.ArgbG2Header2Info))
				{
					SpinWait.SpinUntil(() => false, 100);
					LogFile.wrLog("[msg_4841]: Waiting for jsFiles.ArgbG2Header2Info file.");
				}
				this.Dispatcher.Invoke(() =>
				{
					ShowARGB20Leds(2);
					ShowSprocketControl1(false);
				});
				SpinWait.SpinUntil(() => false, 500);
				bScanning_ARGB20_PH2 = false;
			});
			break;
		case "imgBtn_Scan4":
			if(bScanning_ARGB20_PH3)
			{
				return;
			}
			bScanning_ARGB20_PH3 = true;
			if(File.Exists(jsFiles.ArgbG2Header3Info))
			{
				File.Delete(jsFiles.ArgbG2Header3Info);
			}
			if(File.Exists(jsFiles.ArgbG2Header3Setting))
			{
				File.Delete(jsFiles.ArgbG2Header3Setting);
			}
			btnApply.IsEnabled = false;
			txblk_NoGen2_4.Visibility = Visibility.Hidden;
			canv_argb20_ph3.Children.RemoveRange(4, (canv_argb20_ph3.Children.Count-4));
			ShowSprocketControl1();

			Task.Factory.StartNew(() =>
			{
				Device_Capability_Desp dcd;
				bool bScanned = ScanARGB20();
				while(bScanned && !File.Exists(jsFiles.ArgbG2Header3Info))
				{
					SpinWait.SpinUntil(() => false, 100);
					LogFile.wrLog("[msg_4841]: Waiting for jsFiles.ArgbG2Header2Info file.");
				}
				this.Dispatcher.Invoke(() =>
				{
					ShowARGB20Leds(3);
					ShowSprocketControl1(false);
				});
				SpinWait.SpinUntil(() => false, 500);
				bScanning_ARGB20_PH3 = false;
			});

			break;
		default:
			break;
		}

		bScanBtnDown = false;
	}

	/// <summary>
	/// Reads the whole file and turns it into an instance of the given type; file errors are not
	/// caught here and reach the caller.
	/// </summary>
	private object jsonfile_to_object(string json_file, Type class_type)
	{
		return Json_Fun.From_Json_String(File.ReadAllText(json_file), class_type);
	}

	/// <summary>
	/// Serializes the object and, if the path names one of the four header setting files, also
	/// caches the JSON text in the matching aRGB20Infos.szStripNEffCfg. The cache is updated even
	/// when the text is empty. The file is overwritten only for non-blank text; blank text writes
	/// nothing and returns false.
	/// </summary>
	private bool object_to_jsonfile(object target_obj, Type class_type, string file_path)
	{
		bool bRes = true;
		String jsonStr = Json_Fun.Get_Json_String(target_obj, class_type);
		if(file_path.Contains(@"ArgbG2Header0Setting.json"))
		{
			aRGB20Infos.szStrip0EffCfg = jsonStr;
		}
		else if(file_path.Contains(@"ArgbG2Header1Setting.json"))
		{
			aRGB20Infos.szStrip1EffCfg = jsonStr;
		}
		else if(file_path.Contains(@"ArgbG2Header2Setting.json"))
		{
			aRGB20Infos.szStrip2EffCfg = jsonStr;
		}
		else if(file_path.Contains(@"ArgbG2Header3Setting.json"))
		{
			aRGB20Infos.szStrip3EffCfg = jsonStr;
		}
		
		if(String.IsNullOrWhiteSpace(jsonStr) == false)
		{
			using(StreamWriter sw = new StreamWriter(file_path, false))
			{
				sw.Write(jsonStr);
			}
		}
		else
		{
			bRes = false;
		}
		return bRes;
	}

	/// <summary>
	/// Loads a header's info file into gen2Info_PhN and copies its totalLeds into that header's
	/// effect config. A missing or unconvertible file is only logged, so the previous gen2Info and
	/// the disabled Apply button set by the scan stay as they were. Apply is enabled only when the
	/// header just shown has at least one LED.
	/// </summary>
	private void ShowARGB20Leds(int pinHeader)
	{
		switch(pinHeader)
		{
		case 0:
			if(File.Exists(jsFiles.ArgbG2Header0Info))
			{
				var stripInfo = jsonfile_to_object(jsFiles.ArgbG2Header0Info, typeof(Gen2StripInfo));
				if(stripInfo != null)
				{
					gen2Info_Ph0 = (Gen2StripInfo)stripInfo;
					aRGB20EffCfg_PH0.totalLEDs = gen2Info_Ph0.totalLeds;
					txblk_NoGen2_1.Visibility = aRGB20EffCfg_PH0.totalLEDs < 1 ? Visibility.Visible : Visibility.Hidden;
					btnApply.IsEnabled = aRGB20EffCfg_PH0.totalLEDs < 1 ? false : true;
					ShowLeds(gen2Info_Ph0, ref canv_argb20_ph0);
				}
				else
				{
					LogFile.wrLog("[err_430]: Convert jsFiles.ArgbG2Header0Info to object fail.");
				}
			}
			else
			{
				LogFile.wrLog("[err_821]: ArgbG2Header0Info.json not found");
			}
			break;
		case 1:
			if(File.Exists(jsFiles.ArgbG2Header1Info))
			{
				var stripInfo = jsonfile_to_object(jsFiles.ArgbG2Header1Info, typeof(Gen2StripInfo));
				if(stripInfo != null)
				{
					gen2Info_Ph1 = (Gen2StripInfo)stripInfo;
					aRGB20EffCfg_PH1.totalLEDs = gen2Info_Ph1.totalLeds;
					txblk_NoGen2_2.Visibility = (aRGB20EffCfg_PH1.totalLEDs == 0) ? Visibility.Visible : Visibility.Hidden;
					btnApply.IsEnabled = aRGB20EffCfg_PH1.totalLEDs < 1 ? false : true;
					ShowLeds(gen2Info_Ph1, ref canv_argb20_ph1);
				}
				else
				{
					LogFile.wrLog("[err_431]: Convert jsFiles.ArgbG2Header1Info to object fail.");
				}
			}
			else
			{
				LogFile.wrLog("[err_822]: ArgbG2Header1Info.json not found");
			}
			break;
		case 2:
			if(File.Exists(jsFiles.ArgbG2Header2Info))
			{
				var stripInfo = jsonfile_to_object(jsFiles.ArgbG2Header2Info, typeof(Gen2StripInfo));
				if(stripInfo != null)
				{
					gen2Info_Ph2 = (Gen2StripInfo)stripInfo;
					aRGB20EffCfg_PH2.totalLEDs = gen2Info_Ph2.totalLeds;
					txblk_NoGen2_3.Visibility = (aRGB20EffCfg_PH2.totalLEDs == 0) ? Visibility.Visible : Visibility.Hidden;
					btnApply.IsEnabled = aRGB20EffCfg_PH2.totalLEDs < 1 ? false : true;
					ShowLeds(gen2Info_Ph2, ref canv_argb20_ph2);
				}
				else
				{
					LogFile.wrLog("[err_432]: Convert jsFiles.ArgbG2Header2Info to object fail.");
				}
			}
			else
			{
				LogFile.wrLog("[err_823]: ArgbG2Header2Info.json not found");
			}
			break;
		case 3:
			if(File.Exists(jsFiles.ArgbG2Header3Info))
			{
				var stripInfo = jsonfile_to_object(jsFiles.ArgbG2Header3Info, typeof(Gen2StripInfo));
				if(stripInfo != null)
				{
					gen2Info_Ph3 = (Gen2StripInfo)stripInfo;
					aRGB20EffCfg_PH3.totalLEDs = gen2Info_Ph3.totalLeds;
					txblk_NoGen2_4.Visibility = (aRGB20EffCfg_PH3.totalLEDs == 0) ? Visibility.Visible : Visibility.Hidden;
					btnApply.IsEnabled = aRGB20EffCfg_PH3.totalLEDs < 1 ? false : true;
					ShowLeds(gen2Info_Ph3, ref canv_argb20_ph3);
				}
				else
				{
					LogFile.wrLog("[err_433]: Convert jsFiles.ArgbG2Header3Info to object fail.");
				}
			}
			else
			{
				LogFile.wrLog("[err_824]: ArgbG2Header3Info.json not found");
			}

			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Hidden rather than Collapsed, so the spinner keeps its layout space while invisible.
	/// </summary>
	private void ShowSprocketControl1(bool bShow = true)
	{
		sprocketControl1.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
	}

	/// <summary>
	/// Draws a title and an arrow for each strip, then its LEDs in rows of up to 20. Nothing is
	/// drawn for zero LEDs or more than 8 strips, and drawing stops once 256 LEDs are on the
	/// canvas. Each ellipse gets a serial number from 0 counted across all strips; the click
	/// handlers match on it.
	/// </summary>
	private void ShowLeds(Gen2StripInfo stripInfo, ref Canvas _canv)
	{
		int i, j, k;
		int left = 46;
		int top = 170;

		int init_left = 106;
		int init_top = 170;

		int title_x = 46;
		int title_y = 140;

		int iCount = 1;
		int iTxtBlkCnt = 1;
		int iRowCnt = 0;
		int iEllSn = 0;
		int iLedCount = 0;

		if (stripInfo.totalLeds == 0 || stripInfo.numStrip > 8)
		{
			LogFile.wrLog("[warr235]: ShowLeds(), totalLeds == 0 or stripInfo.numStrip > 8.");
			return;
		}

		for (i = 0; i < stripInfo.numStrip; i++)
		{
			if(iLedCount >= 256)
			{
				return;
			}

			var curUC = new ucTitle1();
			int nLedOfStrip = 0;
			// Clips only the count shown in the title to the room left under 256; the LED loop
			// below still uses the full count and stops through the 256 check.
			if((iLedCount + stripInfo.LedsOfStrip[i]) > 256)
			{
				nLedOfStrip = 256 - iLedCount;
			}
			else
			{
				nLedOfStrip = stripInfo.LedsOfStrip[i];
			}
			curUC.SetText(iTxtBlkCnt.ToString(), nLedOfStrip.ToString());
			Canvas.SetLeft(curUC, title_x);
			Canvas.SetTop(curUC, title_y);
			_canv.Children.Add(curUC);

			TextBlock _txtBlk = new TextBlock();
			Image arrowImg = new Image();
			arrowImg.Source = new BitmapImage(new Uri(@"pack://application:,,,/BraleLio;component/Images/arrow.png"));
			arrowImg.Stretch = Stretch.Uniform;
			Canvas.SetLeft(arrowImg, left);
			Canvas.SetTop(arrowImg, (top - 2));
			_canv.Children.Add(arrowImg);

			k = 0;
			// Each pass of this while loop fills one row; the break at k equal to the strip's
			// count ends a partial last row early.
			while(k < stripInfo.LedsOfStrip[i])
			{
				for (j = 0; j < 20; j++)
				{
					if(k == stripInfo.LedsOfStrip[i])
						break;
					
					var curEll = new ucEllipse();
					curEll.iSn = iEllSn++;
					curEll.xPos = init_left;
					curEll.yPos = init_top;
					// The canvas name picks the click handler; a canvas with any other name gets
					// ellipses that raise no handled event.
					switch (_canv.Name)
					{
						case "canv_argb20_ph0":
							curEll.NotifySelectedEvent += ucEllipse_Clicked1;
							break;
						case "canv_argb20_ph1":
							curEll.NotifySelectedEvent += ucEllipse_Clicked2;
							break;
						case "canv_argb20_ph2":
							curEll.NotifySelectedEvent += ucEllipse_Clicked3;
							break;
						case "canv_argb20_ph3":
							curEll.NotifySelectedEvent += ucEllipse_Clicked4;
							break;
						default:
							break;
					}
					
					Canvas.SetLeft(curEll, init_left);
					Canvas.SetTop(curEll, init_top);

					if (iLedCount >= 256)
					{
						return;
					}
					_canv.Children.Add(curEll);
					iLedCount++;

					// LEDs are grouped in fives: 39 px apart inside a group and 59 px between
					// groups. The x positions of a row are 106, 145, 184, 223, 262, then 321, 360
					// and so on.
					if (iCount < 5)
					{
						init_left += 39;
						iCount++;
					}
					else
					{
						init_left += 59;
						iCount = 1;
					}

					if (k < stripInfo.LedsOfStrip[i])
						k++;
				}

				iRowCnt++;
				init_left = 106;
				init_top = init_top + 38;
			}

			// Next strip's title sits 16 px below the last row and its LEDs 30 px below that. With
			// 25 LEDs from top 170, the rows are at 170 and 208, so init_top becomes 246, the next
			// title goes at 262 and its LEDs at 292.
			iCount = 1;
			title_y = init_top + 16;
			init_top = title_y + 30;
			left = 46;
			top = init_top;
			iTxtBlkCnt++;
		}
	}


	/// <summary>
	/// Only ucEllipse children take part; titles, arrows and the fixed first children fail the cast
	/// and are skipped. With Ctrl held, the clicked LED is added to the selection and its child
	/// index appended to lstSelectedEllUCs, and a repeated Ctrl-click appends the same index again.
	/// Without Ctrl, only the clicked LED stays selected, the list holds just its index, and its
	/// RGB setting is loaded. lstSelectedEllUCs is shared by all four headers.
	/// </summary>
	void ucEllipse_Clicked1(object sender, ucEllipSelectedEventArgs args)
	{
		for(int i = 0; i < canv_argb20_ph0.Children.Count; i++)
		{
			ucEllipse curUC = canv_argb20_ph0.Children[i] as ucEllipse;
			if(curUC != null)
			{
				bool bCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
				if(bCtrl)
				{
					if(args.argSn == curUC.iSn)
					{
						curUC.bIsSelected = true;
						lstSelectedEllUCs.Add(i);
						canv_argb20_ph0.Children[i] = curUC;

						LoadPatternBtnForARGB20Func();
						EnableControl(0);
					}
				}
				else
				{
					curUC.bIsSelected = (args.argSn == curUC.iSn) ? true : false;
					if(curUC.bIsSelected)
					{
						if(lstSelectedEllUCs.Count > 0)
						{
							lstSelectedEllUCs.Clear();
						}
						lstSelectedEllUCs.Add(i);
						LoadRgbSetting(args);
					}
					canv_argb20_ph0.Children[i] = curUC;
				}
			}
		}
	}

	/// <summary>
	/// Same selection rules as ucEllipse_Clicked1, applied to the header 1 canvas.
	/// </summary>
	void ucEllipse_Clicked2(object sender, ucEllipSelectedEventArgs args)
	{
		for(int i = 0; i < canv_argb20_ph1.Children.Count; i++)
		{
			ucEllipse curUC = canv_argb20_ph1.Children[i] as ucEllipse;
			if(curUC != null)
			{
				bool bCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
				if(bCtrl)
				{
					if(args.argSn == curUC.iSn)
					{
						curUC.bIsSelected = true;
						lstSelectedEllUCs.Add(i);
						canv_argb20_ph1.Children[i] = curUC;

						LoadPatternBtnForARGB20Func();
						EnableControl(0);
					}
				}
				else
				{
					curUC.bIsSelected = (args.argSn == curUC.iSn) ? true : false;
					if(curUC.bIsSelected)
					{
						if(lstSelectedEllUCs.Count > 0)
						{
							lstSelectedEllUCs.Clear();
						}
						lstSelectedEllUCs.Add(i);
						LoadRgbSetting(args);
					}
					canv_argb20_ph1.Children[i] = curUC;
				}
			}
		}
	}

	/// <summary>
	/// Same selection rules as ucEllipse_Clicked1, applied to the header 2 canvas.
	/// </summary>
	void ucEllipse_Clicked3(object sender, ucEllipSelectedEventArgs args)
	{
		for(int i = 0; i < canv_argb20_ph2.Children.Count; i++)
		{
			ucEllipse curUC = canv_argb20_ph2.Children[i] as ucEllipse;
			if(curUC != null)
			{
				bool bCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
				if(bCtrl)
				{
					if(args.argSn == curUC.iSn)
					{
						curUC.bIsSelected = true;
						lstSelectedEllUCs.Add(i);
						canv_argb20_ph2.Children[i] = curUC;

						LoadPatternBtnForARGB20Func();
						EnableControl(0);
					}
				}
				else
				{
					curUC.bIsSelected = (args.argSn == curUC.iSn) ? true : false;
					if(curUC.bIsSelected)
					{
						if(lstSelectedEllUCs.Count > 0)
						{
							lstSelectedEllUCs.Clear();
						}
						lstSelectedEllUCs.Add(i);
						LoadRgbSetting(args);
					}
					canv_argb20_ph2.Children[i] = curUC;
				}
			}
		}
	}

	/// <summary>
	/// Same selection rules as ucEllipse_Clicked1, applied to the header 3 canvas.
	/// </summary>
	void ucEllipse_Clicked4(object sender, ucEllipSelectedEventArgs args)
	{
		for(int i = 0; i < canv_argb20_ph3.Children.Count; i++)
		{
			ucEllipse curUC = canv_argb20_ph3.Children[i] as ucEllipse;
			if(curUC != null)
			{
				bool bCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
				if(bCtrl)
				{
					if(args.argSn == curUC.iSn)
					{
						curUC.bIsSelected = true;
						lstSelectedEllUCs.Add(i);
						canv_argb20_ph3.Children[i] = curUC;

						LoadPatternBtnForARGB20Func();
						EnableControl(0);
					}
				}
				else
				{
					curUC.bIsSelected = (args.argSn == curUC.iSn) ? true : false;
					if(curUC.bIsSelected)
					{
						if(lstSelectedEllUCs.Count > 0)
						{
							lstSelectedEllUCs.Clear();
						}
						lstSelectedEllUCs.Add(i);
						LoadRgbSetting(args);
					}
					canv_argb20_ph3.Children[i] = curUC;
				}
			}
		}
	}

	/// <summary>
	/// Called for a change of the dependency property; a new value that is not a profile list is
	/// caught and logged.
	/// </summary>
	static void OnConfigurationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
	{
		ucRGB_Motherboard control = obj as ucRGB_Motherboard;
		if(control == null)
		{
			return;
		}
		try
		{
			List<ProfileFormat> newValue = (List<ProfileFormat>)args.NewValue;
		}
		catch(Exception ex)
		{
			LogFile.wrLog("[ex5566]: OnConfigurationPropertyChanged(), " + ex.Message);
		}
	}

	/// <summary>
	/// Writes the current Configuration as XML to the path chosen in the profile box; failures are
	/// only logged.
	/// </summary>
	private void ucProfCombobox_ExportBtnClick(object sender, ProfileExportButtonClickRoutedEventArgs e)
	{
		try
		{
			Norrano.IC.Profile.ICXmlGenerater.SerializeObjectToXML<List<ProfileFormat>>(Configuration, e.NewFilePath);
		}
		catch(Exception ex)
		{
			LogFile.wrLog("[ex687]: ucProfCombobox_ExportBtnClick(), " + ex.Message);
		}
	}

	/// <summary>
	/// The try covers reading the XML and ProfToLstParam only. The queued refresh runs later on the
	/// dispatcher and is not covered by this catch. The refresh parses the light type of the first
	/// layout entry as an integer.
	/// </summary>
	private void ucProfCombobox_ImportBtnClick(object sender, ProfileImportButtonClickRoutedEventArgs e)
	{
		List<ProfileFormat> tmp_config = new List<ProfileFormat>();
		try
		{
			tmp_config = Norrano.IC.Profile.ICXmlGenerater.SerializeObjectFromXML<List<ProfileFormat>>(e.NewFilePath);
			ProfToLstParam(tmp_config);
			this.Dispatcher.BeginInvoke((Action)(() =>
			{
				SetLedEffect();
				UpdateUI();
				ZoneSelected(0);
				int lightType = Int32.Parse(lstLLayout[0].szlType);
				LoadPatternBtn(lightType);
				LoadRgbSetting(lightType);
			}));
		}
		catch (Exception ex)
		{
			LogFile.wrLog("[ex447]: ucProfCombobox_ImportBtnClick(), " + ex.Message);
		}
	}

	/// <summary>
	/// Marks the event handled only when an item was given and its description was updated.
	/// </summary>
	private void ucProfCombobox_EditBtnClick(object sender, ProfileEditButtonClickRoutedEventArgs e)
	{
		if(e.NewItem == null)
		{
			return;
		}

		UpdateDescription4ProfileIndexTable(e.NewItem);

		e.Handled = true;
	}

	/// <summary>
	/// Needs both a source and a destination item; otherwise the event is left unhandled.
	/// </summary>
	private void ucProfCombobox_AddBtnClick(object sender, ProfileAddButtonClickRoutedEventArgs e)
	{
		if(e.SourceItem == null || e.DestinationItem == null)
		{
			return;
		}

		CopyProfileIndexTable(e.SourceItem, e.DestinationItem);

		e.Handled = true;
	}

	/// <summary>
	/// Needs a current item and at least one removed item before the index table is changed.
	/// </summary>
	private void ucProfCombobox_RemoveBtnClick(object sender, ProfileRemoveButtonClickRoutedEventArgs e)
	{

		if (e.CurrentItem == null)
		{
			return;
		}

		if (e.RemovedItems.Count == 0)
		{
			return;
		}

		RemoveProfileIndexTable(e.CurrentItem, e.RemovedItems);

		e.Handled = true;
	}

	private void ucProfCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		ICFileInfoIndex newItem = null;
		List<ICFileInfoIndex> itemList = new List<ICFileInfoIndex>();
		List<ProfileFormat> config = null;

		if (e.AddedItems.Count == 0)
		{
			return;
		}

		// A one-shot guard: when the flag is set, it is cleared and this one change is ignored
		// instead of loading the profile.
		if(bTriggerBySetSelectedIndex)
		{
			bTriggerBySetSelectedIndex = false;
			return;
		}

		newItem = e.AddedItems[0] as ICFileInfoIndex;
		if (newItem == null)
		{
			return;
		}

		if (RetrieveProfileConfig(newItem, out config) == false)
		{
			return;
		}

		if (config.Count == 0)
		{
			return;
		}

		// Profile entries are matched to lstLedParam by position, so a profile with a different
		// count is not loaded at all.
		if (config.Count != lstLedParam.Count)
		{
			LogFile.wrLog("[err_984]: ucProfCombobox_SelectionChanged(), profile count not match lstLedParam count, skip load profile data.");
			return;
		}

		for (int i = 0; i < lstLedParam.Count; i++)
		{
			// WaveMode is overwritten on every pass, so the last entry wins; with three entries it
			// ends as config[2].waveMode.
			WaveMode = config[i].waveMode;
			lstLedParam[i].ledMode = config[i].ledMode;
			lstLedParam[i].ledColor0 = config[i].ledColor0;
			lstLedParam[i].spLv = config[i].spLv;
			lstLedParam[i].briLv = config[i].briLv;

			//Four devices for ARGB2.0 PH, headers 0 to 3.
			if ((i==0) && 
				String.IsNullOrEmpty(config[i].DPh0_Cfg) == false &&
				config[i].DPh0_Cfg == aRGB20Infos.szStrip0Cfg &&
				String.IsNullOrEmpty(config[i].DPh0_Setting) == false && 
				config[i].DPh0_Setting != "null" )
			{
				aRGB20EffCfg_PH0 = (ARGB20EffCfg)Json_Fun.From_Json_String(config[i].DPh0_Setting, typeof(ARGB20EffCfg));
				object_to_jsonfile(aRGB20EffCfg_PH0, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header0Setting);
			}
			if ((i==0) &&
				String.IsNullOrEmpty(config[i].DPh1_Cfg) == false &&
				config[i].DPh1_Cfg == aRGB20Infos.szStrip1Cfg &&
				String.IsNullOrEmpty(config[i].DPh1_Setting) == false && 
				config[i].DPh1_Setting != "null")
			{
				aRGB20EffCfg_PH1 = (ARGB20EffCfg)Json_Fun.From_Json_String(config[i].DPh1_Setting, typeof(ARGB20EffCfg));
				object_to_jsonfile(aRGB20EffCfg_PH1, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header1Setting);
			}
			if ((i==0) &&
				String.IsNullOrEmpty(config[i].DPh2_Cfg) == false &&
				config[i].DPh2_Cfg == aRGB20Infos.szStrip2Cfg &&
				String.IsNullOrEmpty(config[i].DPh2_Setting) == false && 
				config[i].DPh2_Setting != "null")
			{
				aRGB20EffCfg_PH2 = (ARGB20EffCfg)Json_Fun.From_Json_String(config[i].DPh2_Setting, typeof(ARGB20EffCfg));
				object_to_jsonfile(aRGB20EffCfg_PH2, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header2Setting);
			}
			if ((i==0) &&
				String.IsNullOrEmpty(config[i].DPh3_Cfg) == false &&
				config[i].DPh3_Cfg == aRGB20Infos.szStrip3Cfg &&
				String.IsNullOrEmpty(config[i].DPh3_Setting) == false && 
				config[i].DPh3_Setting != "null")
			{
				aRGB20EffCfg_PH3 = (ARGB20EffCfg)Json_Fun.From_Json_String(config[i].DPh3_Setting, typeof(ARGB20EffCfg));
				object_to_jsonfile(aRGB20EffCfg_PH3, typeof(ARGB20EffCfg), jsFiles.ArgbG2Header3Setting);
			}
		}

		// LoadLedEffect and the UI refresh run after this handler returns.
		// UpdateDescription4ProfileIndexTable below therefore runs before them.
		this.Dispatcher.BeginInvoke((Action)(() =>
		{
			LogFile.wrLog("[msg_433]: LoadLedEffect() is called.");
			LoadLedEffect();
			UpdateUI();
			ZoneSelected(0);
			int lightType = Int32.Parse(lstLLayout[0].szlType);
			LoadPatternBtn(lightType);
			LoadRgbSetting(lightType);
		}));

		UpdateDescription4ProfileIndexTable(newItem);

		e.Handled = true;
	}

	/// <summary>
	/// The strip layout, parallel flag, ARGB2.0 support and upper-case model name are set on the
	/// dialog class before it is created. ShowDialog blocks until the dialog closes, and
	/// SetLedEffect then runs. Setting Owner keeps the dialog above the host window.
	/// </summary>
	private void btnCalib_Click(object sender, RoutedEventArgs e)
	{
		CalibrationWnd_v2.StripCfg = strip_cfg;
		CalibrationWnd_v2.iPHParallel = iPhParaFlag;
		CalibrationWnd_v2.bGen2ARGBSupp = bARGB20Supported;
		CalibrationWnd_v2.szModelName = ModelName.ToUpper();
		CalibrationWnd_v2 cwdlg = new CalibrationWnd_v2(rgbMB, sCultureName);
		cwdlg.Owner = Window.GetWindow(this);
		cwdlg.ShowDialog();

		SetLedEffect();
	}
}
}
