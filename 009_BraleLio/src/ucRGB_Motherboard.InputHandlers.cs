/*
 * Handles user input for a motherboard RGB lighting panel. A header or zone button click chooses
 * one of three panels: scenes, a second-generation (gen2) ARGB header canvas, or the standard
 * pattern view. The color picker and the brightness and speed sliders then write into whichever
 * panel `actPanel` marks as active. For motherboard zones they write into `lstLedParam` entries
 * found through `lstArea`; for a gen2 header they write into the `ucEllipse` controls on that
 * header's canvas, addressed by the child indices in `lstSelectedEllUCs`. Gen2 loading runs in a
 * fixed order: the canvas is first built or its selection cleared, then saved JSON settings are
 * applied to the ellipses by serial number.
 */
using GBT_Comm_Fun;
using BraleLio.myUserCtrl;
using Pattern_Args_Usercontrol;
using Pattern_But_Usercontrol;
using RgbCommon;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading.Tasks;
using Color_Setting_Usercontrol;

namespace BraleLio
{
	/// <summary>
	/// Interaction logic for ucRGB_Motherboard.xaml
	/// </summary>
	public partial class ucRGB_Motherboard : UserControl, IGBT_Usercontrol_Interface
	{
		/// <summary>
		/// Maps header index 0–3 to its settings file and deserializes it as an ARGB20EffCfg. It
		/// stores the result in the matching aRGB20EffCfg_PH field, then applies every LED group's
		/// mode, speed, brightness and color to the ellipses on that header's canvas. Returns false
		/// for an index outside 0–3, a missing file, a null parse result or an empty group list.
		/// Otherwise it returns true, even when no ellipse matched.
		/// </summary>
		private bool LoadGen2LedUISetting(int iPHeader)
		{
           var _FileName = "";



            switch (iPHeader)
			{
				case 0:
					_FileName = jsFiles.ArgbG2Header0Setting;
					break;
				case 1:
					_FileName = jsFiles.ArgbG2Header1Setting;
					break;
				case 2:
					_FileName = jsFiles.ArgbG2Header2Setting;
					break;
				case 3:
					_FileName = jsFiles.ArgbG2Header3Setting;
					break;
				default:
					return false;
			}

			if (!File.Exists(_FileName))
			{
				return false;
			}

			var _EffCfg = new ARGB20EffCfg();
			// A null deserialization result casts to null, which the next check turns into a false
			// return.
			_EffCfg = (ARGB20EffCfg)Json_Fun.From_Json_String(File.ReadAllText(_FileName), typeof(ARGB20EffCfg));
			if (null == _EffCfg)
			{
				return false;
			}

			// The config field is assigned before the group-list check, so it holds the file's
			// contents even when the method then returns false.
			switch (iPHeader)
			{
				case 0:
					aRGB20EffCfg_PH0 = _EffCfg;
					break;
				case 1:
					aRGB20EffCfg_PH1 = _EffCfg;
					break;
				case 2:
					aRGB20EffCfg_PH2 = _EffCfg;
					break;				
				case 3:
					aRGB20EffCfg_PH3 = _EffCfg;
					break;
			}

			// From here on, _EffCfg is known to have at least one LED group.
			if (null == _EffCfg.ledGroupInfos || _EffCfg.ledGroupInfos.Count < 1) {
				LogFile.wrLog("[warr475]: LoadGen2LedUISetting(), _EffCfg.ledGroupInfos is null");
				return false;				
		    }

			foreach (var _LedCfg in _EffCfg.ledGroupInfos)
			{
				foreach (var _SettionInfo in _LedCfg.lstSectionInfo)
				{
					// _SN is the serial number expected next within this section. It starts at
					// start_sn and advances only when an ellipse with that serial is found.
					var _SN = _SettionInfo.start_sn;
					int iColor = 0;
					// _Count counts ellipses already updated in this section. Example: start_sn 5
					// and length 3 update serials 5 (count 0→1), 6 (count 1→2) and 7 (count 2
					// reaches length−1, so break). A length of 0 or 1 still updates the first
					// match before breaking.
					int _Count = 0;
					switch (iPHeader)
					{
						case 0:
							// Children before index 3 are never examined. The scan only moves
							// forward, so ellipses must appear in ascending serial order. A serial
							// whose ellipse sits at a lower child index than its predecessor's is
							// skipped.
							for (int i = 3; i < canv_argb20_ph0.Children.Count; i++)
							{
								myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph0.Children[i] as myUserCtrl.ucEllipse;
								if (_Ellipse != null && _Ellipse.iSn == _SN)
								{
									_Ellipse.iMode = _LedCfg.iLedMode;
									_Ellipse.iSpeedLv = _LedCfg.iSpLv;
									_Ellipse.iBrightnessLv = _LedCfg.iBriLv;

									// GetExpColor supplies a per-LED exception color for this
									// serial when lstExpColor has one. Otherwise the group's
									// single iLedColor is used.
									var bRes = GetExpColor(_Ellipse.iSn, _LedCfg.lstExpColor, ref iColor);
									_Ellipse.iColor = (bRes) ? iColor : _LedCfg.iLedColor;

									canv_argb20_ph0.Children[i] = _Ellipse;

									// Moving to the next serial before the length check keeps _SN
									// in step with _Count.
									_SN++;
									if (_Count >= (_SettionInfo.length - 1))
									{
										break;
									}

									_Count++;
								}
							}
							break;
						case 1:
							for (int i = 3; i < canv_argb20_ph1.Children.Count; i++)
							{
								myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph1.Children[i] as myUserCtrl.ucEllipse;
								if (_Ellipse != null && _Ellipse.iSn == _SN)
								{
									_Ellipse.iMode = _LedCfg.iLedMode;
									_Ellipse.iSpeedLv = _LedCfg.iSpLv;
									_Ellipse.iBrightnessLv = _LedCfg.iBriLv;

									var bRes = GetExpColor(_Ellipse.iSn, _LedCfg.lstExpColor, ref iColor);
									_Ellipse.iColor = (bRes) ? iColor : _LedCfg.iLedColor;
									 
									canv_argb20_ph1.Children[i] = _Ellipse;

									_SN++;
									if (_Count >= (_SettionInfo.length - 1))
									{
										break;
									}

									_Count++;
								}
							}
							break;
						case 2:
							for (int i = 3; i < canv_argb20_ph2.Children.Count; i++)
							{
								myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph2.Children[i] as myUserCtrl.ucEllipse;
								if (_Ellipse != null && _Ellipse.iSn == _SN)
								{
									_Ellipse.iMode = _LedCfg.iLedMode;
									_Ellipse.iSpeedLv = _LedCfg.iSpLv;
									_Ellipse.iBrightnessLv = _LedCfg.iBriLv;

									var bRes = GetExpColor(_Ellipse.iSn, _LedCfg.lstExpColor, ref iColor);
									_Ellipse.iColor = (bRes) ? iColor : _LedCfg.iLedColor;
									 
									canv_argb20_ph2.Children[i] = _Ellipse;

									_SN++;
									if (_Count >= (_SettionInfo.length - 1))
									{
										break;
									}

									_Count++;
								}
							}
							break;
						case 3:
							for (int i = 3; i < canv_argb20_ph3.Children.Count; i++) {
								myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph3.Children[i] as myUserCtrl.ucEllipse;
								if (_Ellipse != null && _Ellipse.iSn == _SN) {
									_Ellipse.iMode = _LedCfg.iLedMode;
									_Ellipse.iSpeedLv = _LedCfg.iSpLv;
									_Ellipse.iBrightnessLv = _LedCfg.iBriLv;

									var bRes = GetExpColor(_Ellipse.iSn, _LedCfg.lstExpColor, ref iColor);
									_Ellipse.iColor = (bRes) ? iColor : _LedCfg.iLedColor;

									canv_argb20_ph3.Children[i] = _Ellipse;

									_SN++;
									if (_Count >= (_SettionInfo.length - 1)) {
										break;
									}

									_Count++;
								}
							}
							break;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Resolves the header index from the canvas name and refuses to load headers that are
		/// unsupported or unmatched. It then either builds the LEDs or clears the previous
		/// selection, and finally applies the saved settings on top. A canvas with an unrecognized
		/// name returns without changing anything.
		/// </summary>
		private void LoadGen2UI(ref Canvas _canvas)
		{
			var iPHeader = -1;
			switch (_canvas.Name)
			{
				case "canv_argb20_ph0":
					iPHeader = 0;
					// Header n is usable only when bit n of SupportFlag is set and HeaderNIsMatch
					// is non-zero. Example: SupportFlag 0x05 allows headers 0 and 2 and rejects 1
					// and 3.
					if ((gen2StripCfg.SupportFlag & 0x01) == 0 || gen2StripCfg.Header0IsMatch == 0)
					{
						LogFile.wrLog($"[warr_501] : gen2StripCfg.SupportFlag == {gen2StripCfg.SupportFlag}, gen2StripCfg.Header0IsMatch == {gen2StripCfg.Header0IsMatch}");
						return;
					}
					break;
				case "canv_argb20_ph1":
					iPHeader = 1;
					// Shift binds tighter than & in C#, so this tests SupportFlag & 0x02, bit 1.
					if ((gen2StripCfg.SupportFlag & 0x1 << 1) == 0 || gen2StripCfg.Header1IsMatch == 0)
					{
						LogFile.wrLog($"[warr_502] : gen2StripCfg.SupportFlag == {gen2StripCfg.SupportFlag}, gen2StripCfg.Header1IsMatch == {gen2StripCfg.Header1IsMatch}");
						return;
					}
					break;
				case "canv_argb20_ph2":
					iPHeader = 2;
					if ((gen2StripCfg.SupportFlag & 0x1 << 2) == 0 || gen2StripCfg.Header2IsMatch == 0)
					{
						LogFile.wrLog($"[warr_503] : gen2StripCfg.SupportFlag == {gen2StripCfg.SupportFlag}, gen2StripCfg.Header2IsMatch == {gen2StripCfg.Header2IsMatch}");
						return;
					}
					break;
				case "canv_argb20_ph3":
					iPHeader = 3;
					if ((gen2StripCfg.SupportFlag & 0x1 << 3) == 0 || gen2StripCfg.Header3IsMatch == 0)
					{
						LogFile.wrLog($"[warr_504] : gen2StripCfg.SupportFlag == {gen2StripCfg.SupportFlag}, gen2StripCfg.Header3IsMatch == {gen2StripCfg.Header3IsMatch}");
						return;
					}
					break;
				default:
					return;
			}

			// Four or fewer children means no LEDs have been built yet, so ShowARGB20Leds creates
			// them for this header.
			if (_canvas.Children.Count <= 4)
			{
				ShowARGB20Leds(iPHeader);
			}
			else
			{
				// The canvas is already populated. Selection flags are cleared from child 4 onward
				// so a reopened header starts with nothing selected, and Apply is enabled.
				for (int i = 4; i < _canvas.Children.Count; i++)
				{
					myUserCtrl.ucEllipse _Ellipse = _canvas.Children[i] as myUserCtrl.ucEllipse;
					if (_Ellipse != null)
					{
						if (_Ellipse.bIsSelected)
						{
							_Ellipse.bIsSelected = false;
						}
					}
				}

				btnApply.IsEnabled = true;
			}

			// Runs in both branches, so saved modes and colors overwrite whatever the canvas
			// showed. Its false result is not checked.
			LoadGen2LedUISetting(iPHeader);
		}

		/// <summary>
		/// Entry point for header and zone buttons. It records which digital header is selected,
		/// optionally shows the gen2 warning dialog, and routes to a panel by the button's current
		/// mode.
		/// </summary>
		private void ucBtn_Clicked(object sender, ucBtnSelectedEventArgs args)
		{
			var raBtnType = args.BtnType;
			var iRgbType = args.RgbType;
			var iMode = args.CurMode;
			var iPinNum = args.PinNum;
			var iZone = args.Zone;

			if (iRgbType == (int)RgbType.Digital_Pheader)
			{
				// digiPHeader_Selected holds the pin number for a digital header and −1 for any
				// other RGB type.
				digiPHeader_Selected = iPinNum;

				// The dialog appears only when gen2 is supported, the in-memory flag is still set,
				// and the XML attribute reads "1".
				if (bARGB20Supported && bEnableGen2WarningWnd)
				{
					var sEnable = GetXmlAttrVal("html/gen2_warning_wnd", "enable");
					if (sEnable == "1")
					{
						var _Gen2WarningWnd = new Gen2WarningWnd(sCultureName) { Owner = Window.GetWindow(this) };
						var _BoolRes = _Gen2WarningWnd.ShowDialog();
						// Only an explicit true result turns the warning off. The flag is cleared
						// in memory and the attribute is persisted as "0", so later clicks in this
						// session and future runs skip it. A false or null result leaves both
						// untouched.
						if (_BoolRes == true)
						{
							bEnableGen2WarningWnd = false;
							SetXmlAttrVal("html/gen2_warning_wnd", "enable", "0");
						}
					}
				}
			}
			else 
			{
				digiPHeader_Selected = -1;
			}

			switch (iMode)
			{
				case (int)PatternType.SCENES:
					ZoneSelected(iZone);
					LoadScenes();
					SwitchPanel(ActivePanel.Scenes);
					LoadPatternBtnForSceneMode();
					ScnUcSelected(0);
					break;
				case (int)PatternType.ARGB20_FUNCTIONS:
					ZoneSelected(iZone);
					
					// The panel is switched before LoadGen2UI runs, so the header canvas is
					// already the active panel when it is built and filled. A pin outside 0–3
					// returns here, skipping the pattern buttons and EnableControl.
					switch (iPinNum)
					{
						case 0:
							SwitchPanel(ActivePanel.ARGB20_PH0);
							LoadGen2UI(ref this.canv_argb20_ph0);
							break;
						case 1:
							SwitchPanel(ActivePanel.ARGB20_PH1);
							LoadGen2UI(ref this.canv_argb20_ph1);
							break;
						case 2:
							SwitchPanel(ActivePanel.ARGB20_PH2);
							LoadGen2UI(ref this.canv_argb20_ph2);
							break;
						case 3:
							SwitchPanel(ActivePanel.ARGB20_PH3);
							LoadGen2UI(ref this.canv_argb20_ph3);
							break;
						default:return;
					}

					LoadPatternBtnForARGB20Func();

				    // EnableControl(false) runs after the gen2 pattern buttons are loaded.
				    EnableControl(false);
					break;
				default:
					// Every mode other than scenes and gen2 functions uses the standard zone view:
					// select the zone, load pattern buttons for this type and pin, then load its
					// stored RGB setting.
					ZoneSelected(iZone);
					LoadPatternBtn(iRgbType, iPinNum);
					LoadRgbSetting(iRgbType);
					break;
			}
		}

		private void ucScen_Clicked(object sender, ucSceneSelectedEventArgs args)
		{
			var _scIdx = args.ScenIdx;

			ScnUcSelected(_scIdx);
		}

		/// <summary>
		/// Defers pattern handling. A thread-pool task posts PatterntChangHandler to the dispatcher
		/// with BeginInvoke, so the handler runs later on the UI thread, after this event handler
		/// has returned.
		/// </summary>
		private void UserControl1_OnPatternChange(object sender, Pattern_But_Usercontrol.PatternEvent e)
		{
			deleg_PatterntChange _PatternChanghandler = new deleg_PatterntChange(PatterntChangHandler);

			LogFile.wrLog($"[msg_715]: UserControl1_OnPatternChange(), e.Pattern_Type = {((PatternType)e.Pattern_Type).ToString()}");

			Task.Factory.StartNew(() =>
			{
				Dispatcher.BeginInvoke(_PatternChanghandler, e.Pattern_Type);
			});
		}

		/// <summary>
		/// Applies a picked color to the active panel. Zones update their LED parameters and are
		/// sent with SetLedEffect, while scenes delegate to SetScnUcColor. Gen2 headers recolor the
		/// selected ellipses and store the color in argbSetting.Color.
		/// </summary>
		private void ucColorPicker_OnColorChange(object sender, Color_Setting_Usercontrol.ColorEvent e)
		{
			if (actPanel == ActivePanel.MBZones)
			{
				zones_color = (int)e.Color_Value;

				int iIdx;
				// With several zones selected, every area whose iSelected is 1 gets the color. Its
				// parameter index is iParaIdx, or iZone when iParaIdx is −1.
				if (zone_sel_count > 1) {
					foreach (var _Area in lstArea) {
						if (_Area.iSelected == 1) {
							iIdx = (_Area.iParaIdx != -1) ? _Area.iParaIdx : _Area.iZone;
							lstLedParam[iIdx].ledColor0 = zones_color;
						}
					}
				}
				else {
					// With one selection, the fallback index is zone_selected itself rather than
					// the area's iZone.
					iIdx = (lstArea[zone_selected].iParaIdx != -1) ? lstArea[zone_selected].iParaIdx : zone_selected;
					lstLedParam[iIdx].ledColor0 = zones_color;
				}

				// The zone drawing is refilled and the effect sent only after all parameters are
				// updated, so one change produces a single SetLedEffect call.
				FillZoneColor(e.Color_Value);

				SetLedEffect();
			}
			else if (actPanel == ActivePanel.Scenes)
			{
				SetScnUcColor((int)e.Color_Value);
			}
			else if (actPanel == ActivePanel.ARGB20_PH0)
			{
				// lstSelectedEllUCs stores canvas child indices, not serial numbers. A child that
				// is not a ucEllipse is skipped.
				for (int i = 0; i < lstSelectedEllUCs.Count; i++)
				{
					int iIdx = lstSelectedEllUCs[i];
					myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph0.Children[iIdx] as myUserCtrl.ucEllipse;
					if (_Ellipse != null)
					{
						_Ellipse.iColor = (int)e.Color_Value;
						canv_argb20_ph0.Children[iIdx] = _Ellipse;
					}
				}
				// The color is recorded in argbSetting.Color even when no ellipse is selected.
				argbSetting.Color = (int)e.Color_Value;
			}
			else if (actPanel == ActivePanel.ARGB20_PH1)
			{
				for (int i = 0; i < lstSelectedEllUCs.Count; i++)
				{
					int iIdx = lstSelectedEllUCs[i];
					myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph1.Children[iIdx] as myUserCtrl.ucEllipse;
					if (_Ellipse != null)
					{
						_Ellipse.iColor = (int)e.Color_Value;
						canv_argb20_ph1.Children[iIdx] = _Ellipse;
					}
				}
				argbSetting.Color = (int)e.Color_Value;
			}
			else if (actPanel == ActivePanel.ARGB20_PH2)
			{
				for (int i = 0; i < lstSelectedEllUCs.Count; i++)
				{
					int iIdx = lstSelectedEllUCs[i];
					myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph2.Children[iIdx] as myUserCtrl.ucEllipse;
					if (_Ellipse != null)
					{
						_Ellipse.iColor = (int)e.Color_Value;
						canv_argb20_ph2.Children[iIdx] = _Ellipse;
					}
				}
				argbSetting.Color = (int)e.Color_Value;
			}
			else if (actPanel == ActivePanel.ARGB20_PH3)
			{
				for (int i = 0; i < lstSelectedEllUCs.Count; i++)
				{
					int iIdx = lstSelectedEllUCs[i];
					myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph3.Children[iIdx] as myUserCtrl.ucEllipse;
					if (_Ellipse != null)
					{
						_Ellipse.iColor = (int)e.Color_Value;
						canv_argb20_ph3.Children[iIdx] = _Ellipse;
					}
				}
				argbSetting.Color = (int)e.Color_Value;
			}
		}

		/// <summary>
		/// Handles the brightness (B_Args) and speed (S_Args) sliders. The sender must be a
		/// Pattern_Args, or the event is ignored.
		/// </summary>
		private void Bri_Sp_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			var _Args = sender as Pattern_Args;

			if (_Args == null)
				return;

			int _idx;
			int _iSelected_ellUC;
			int _LedMode = 0;

			// Zone and scene values are stored at twice the slider value; slider 5 becomes level
			// 10. Gen2 ellipses further down take the raw slider value.
			if (actPanel == ActivePanel.MBZones) {
				int _iSelCount = 0;
				switch (_Args.Name) {
					case "B_Args":
						if (zone_sel_count > 1) {
							foreach (var _Area in lstArea) {
								if (_Area.iSelected == 1) {
									_idx = (_Area.iParaIdx != -1) ? _Area.iParaIdx : _Area.iZone;
									lstLedParam[_idx].briLv = (int)e.NewValue * 2;
									_iSelCount++;
								}

								// Once as many selected areas as zone_sel_count have been handled,
								// the scan stops early.
								if (_iSelCount == zone_sel_count)
									break;
							}

							// zones_briLv keeps the raw, undoubled value, and is only updated when
							// more than one zone is selected.
							zones_briLv = (int)e.NewValue;
						}
						else {
							_idx = (lstArea[zone_selected].iParaIdx != -1) ? lstArea[zone_selected].iParaIdx : zone_selected;
							lstLedParam[_idx].briLv = (int)e.NewValue * 2;
						}

						break;

					case "S_Args":
						if (zone_sel_count > 1) {
							foreach (var _Area in lstArea) {
								if (_Area.iSelected == 1) {
									_idx = (_Area.iParaIdx != -1) ? _Area.iParaIdx : _Area.iZone;
									lstLedParam[_idx].spLv = (int)e.NewValue * 2;
									_iSelCount++;
								}

								if (_iSelCount == zone_sel_count)
									break;
							}

							zones_spLv = (int)e.NewValue;
						}
						else {
							_idx = (lstArea[zone_selected].iParaIdx != -1) ? lstArea[zone_selected].iParaIdx : zone_selected;
							lstLedParam[_idx].spLv = (int)e.NewValue * 2;
						}

						break;

					// A slider with any other name returns before SetLedEffect, so nothing is
					// sent.
					default:
						return;
				}

				SetLedEffect();
			}
			else if (actPanel == ActivePanel.Scenes)
			{
				// Scene levels are doubled the same way as zone levels. An unknown slider name is
				// ignored.
				switch (_Args.Name)
				{
					case "B_Args":
						SetScnUcBriLv((int)e.NewValue * 2);
						break;
					case "S_Args":
						SetScnUcSpLv((int)e.NewValue * 2);
						break;
				}
			}
			else if (actPanel == ActivePanel.ARGB20_PH0)
			{
				// Each gen2 header branch runs two passes. The first sets the level on the
				// selected ellipses and keeps the mode of the last non-null one in _LedMode. The
				// second gives that level to every ellipse on the canvas in that mode, whether
				// selected or not. With nothing selected, _LedMode keeps its initial 0, so the
				// second pass updates every ellipse in mode 0.
				switch (_Args.Name)
				{
					case "B_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph0.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iBrightnessLv = (int)e.NewValue;
								canv_argb20_ph0.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						// The second pass scans from child 0, so the selected ellipses are written
						// again with the same value.
						for (int i = 0; i < canv_argb20_ph0.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph0.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iBrightnessLv = (int)e.NewValue;
									canv_argb20_ph0.Children[i] = _Ellipse;
								}
							}
						}
						break;
					// The speed path mirrors the brightness path, writing iSpeedLv instead of
					// iBrightnessLv.
					case "S_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph0.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iSpeedLv = (int)e.NewValue;
								canv_argb20_ph0.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						for (int i = 0; i < canv_argb20_ph0.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph0.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iSpeedLv = (int)e.NewValue;
									canv_argb20_ph0.Children[i] = _Ellipse;
								}
							}
						}
						break;
				}
			}
			else if (actPanel == ActivePanel.ARGB20_PH1)
			{
				switch (_Args.Name)
				{
					case "B_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph1.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iBrightnessLv = (int)e.NewValue;
								canv_argb20_ph1.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						for (int i = 0; i < canv_argb20_ph1.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph1.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iBrightnessLv = (int)e.NewValue;
									canv_argb20_ph1.Children[i] = _Ellipse;
								}
							}
						}
						break;
					case "S_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph1.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iSpeedLv = (int)e.NewValue;
								canv_argb20_ph1.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						for (int i = 0; i < canv_argb20_ph1.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph1.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iSpeedLv = (int)e.NewValue;
									canv_argb20_ph1.Children[i] = _Ellipse;
								}
							}
						}
						break;
				}
			}
			else if (actPanel == ActivePanel.ARGB20_PH2)
			{
				switch (_Args.Name)
				{
					case "B_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph2.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iBrightnessLv = (int)e.NewValue;
								canv_argb20_ph2.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						for (int i = 0; i < canv_argb20_ph2.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph2.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iBrightnessLv = (int)e.NewValue;
									canv_argb20_ph2.Children[i] = _Ellipse;
								}
							}
						}
						break;
					case "S_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph2.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iSpeedLv = (int)e.NewValue;
								canv_argb20_ph2.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						for (int i = 0; i < canv_argb20_ph2.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph2.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iSpeedLv = (int)e.NewValue;
									canv_argb20_ph2.Children[i] = _Ellipse;
								}
							}
						}
						break;
				}
			}
			else if (actPanel == ActivePanel.ARGB20_PH3)
			{
				switch (_Args.Name)
				{
					case "B_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph3.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iBrightnessLv = (int)e.NewValue;
								canv_argb20_ph3.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						for (int i = 0; i < canv_argb20_ph3.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph3.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iBrightnessLv = (int)e.NewValue;
									canv_argb20_ph3.Children[i] = _Ellipse;
								}
							}
						}
						break;
					case "S_Args":
						for (int i = 0; i < lstSelectedEllUCs.Count; i++)
						{
							_iSelected_ellUC = lstSelectedEllUCs[i];
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph3.Children[_iSelected_ellUC] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								_LedMode = _Ellipse.iMode;
								_Ellipse.iSpeedLv = (int)e.NewValue;
								canv_argb20_ph3.Children[_iSelected_ellUC] = _Ellipse;
							}
						}

						for (int i = 0; i < canv_argb20_ph3.Children.Count; i++)
						{
							myUserCtrl.ucEllipse _Ellipse = canv_argb20_ph3.Children[i] as myUserCtrl.ucEllipse;
							if (_Ellipse != null)
							{
								if (_Ellipse.iMode == _LedMode)
								{
									_Ellipse.iSpeedLv = (int)e.NewValue;
									canv_argb20_ph3.Children[i] = _Ellipse;
								}
							}
						}
						break;
				}
			}
		}

		private void imgBtn_Calib_MouseEnter(object sender, MouseEventArgs e)
		{

		}

		private void imgBtn_Calib_MouseLeave(object sender, MouseEventArgs e)
		{

		}

		private void imgBtn_Calib_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{

		}

		private void imgBtn_Calib_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{

		}

		/// <summary>
		/// Hover state: a hand cursor and the highlighted scan icon from the enter image folder.
		/// </summary>
		private void imgBtn_Scan_MouseEnter(object sender, MouseEventArgs e) {
			var _Image = sender as Image;
			if (_Image == null)
				return;

			this.Cursor = Cursors.Hand;
			_Image.Source = new BitmapImage(new Uri("pack://application:,,,/BraleLio;component/Images/enter/icon_scan.png"));
		}

		/// <summary>
		/// Leaving restores the arrow cursor and the normal icon, undoing the enter handler.
		/// </summary>
		private void imgBtn_Scan_MouseLeave(object sender, MouseEventArgs e) {
			var _Image = sender as Image;
			if (_Image == null)
				return;

			this.Cursor = Cursors.Arrow;
			_Image.Source = new BitmapImage(new Uri("pack://application:,,,/BraleLio;component/Images/normal/icon_scan.png"));
		}

		/// <summary>
		/// Pressing only sets bScanBtnDown and swaps in the click icon. No scan is started in this
		/// handler.
		/// </summary>
		private void imgBtn_Scan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			var _Image = sender as Image;
			if (_Image == null)
				return;

			bScanBtnDown = true;

			_Image.Source = new BitmapImage(new Uri("pack://application:,,,/BraleLio;component/Images/click/icon_scan.png"));
		}
	}
}
