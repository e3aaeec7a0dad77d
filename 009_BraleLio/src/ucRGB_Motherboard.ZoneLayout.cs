/*
 * Builds the motherboard LED zone view and keeps its editing controls in step with the chosen
 * pattern. CheckDefaultFlag reads two flags from an XML settings file. When bSetDefaulRGB is set
 * and WaveMode is 0, ImplementLayout overwrites each LED parameter with defaults picked by board
 * identity and model name. It then turns each layout entry into a positioned button, with an
 * optional tag bubble, on uc_main_canvas and records an AreaInfo for each button. ZoneSelected
 * walks lstArea, marks the button whose zone matches and passes link indexes to ProcLinkage. The
 * EnableControl overloads map a pattern or a bit mask onto which of Pattern_Obj, ColorPickerObj,
 * S_Args and B_Args are enabled or shown.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;
using BraleLio.myUserCtrl;
using GBT_Comm_Fun;
using Color_Setting_Usercontrol;
using Pattern_Args_Usercontrol;

namespace BraleLio
{
	public partial class ucRGB_Motherboard : UserControl, IGBT_Usercontrol_Interface
	{
		/// <summary>
		/// Runs in two passes, and the first may rewrite lstLedParam, so the second builds buttons
		/// from the updated modes and colours. It appends to uc_main_canvas and lstArea without
		/// clearing either, and area_idx starts again at 0 on every call.
		/// </summary>
		private void ImplementLayout()
		{
			// area_idx gives each created button its zone number in creation order: 0, 1, 2 and so
			// on. Entries that get no button use no number, so zone numbers and lstLLayout indexes
			// can differ.
			int area_idx = 0;
			// childIndex starts at the canvas's current child count and must be incremented after every
			// Children.Add, bubbles included, so that each AreaInfo records the exact Children
			// index of its button; ZoneSelected looks buttons up by that index.
			int childIndex = this.uc_main_canvas.Children.Count;
			ucBtnType1 ucbtntype = null;
			ucBtnType2 ucbtntype2 = null;
			ucBtnType3 ucbtntype3 = null;
			ucBtnType4 ucbtntype4 = null;
			ucBtnType5 ucbtntype5 = null;
			// The first board group below indexes lstLLayout with this same i, so for those boards
			// lstLLayout needs at least as many entries as lstLedParam.
			for (int i = 0; i < this.lstLedParam.Count; i++)
			{
				RgbCommon.LEDParam ledparam = this.lstLedParam[i];
				if (this.bSetDefaulRGB && this.WaveMode == 0)
				{
					// Every entry is reset to mode 0, briLv 9 and spLv 0 before its colour is
					// chosen. A later case may still replace the mode and spLv.
					ledparam.ledMode = 0;
					ledparam.briLv = 9;
					ledparam.spLv = 0;
					// zones_color is assigned together with ledColor0, so after the loop it holds
					// the colour set for the last entry that reached an assignment.
					switch (this.MB_Id)
					{
					case RgbCommon.MBIdentify.MAIN_AORUS_X570:
					case RgbCommon.MBIdentify.MAIN_AORUS_X570STD:
					case RgbCommon.MBIdentify.MAIN_AORUS_X570_3:
					case RgbCommon.MBIdentify.MAIN_AORUS_TRX40_PRO:
					case RgbCommon.MBIdentify.DIM_AORUS_TRX40:
					case RgbCommon.MBIdentify.MAIN_VISION_TRX40:
					case RgbCommon.MBIdentify.MAIN_MASTER_TRX40:
					case RgbCommon.MBIdentify.MAIN_AORUS_TRX40_PRO_WIFI:
					case RgbCommon.MBIdentify.MAIN_XTREME_TRX40:
					case RgbCommon.MBIdentify.MAIN_PRO_TRX40:
					case RgbCommon.MBIdentify.MAIN_DESIGNARE_TRX40:
					case RgbCommon.MBIdentify.MAIN_UD_X570:
					case RgbCommon.MBIdentify.RGB_X570_AORUS_XTREME_2:
					case RgbCommon.MBIdentify.RGB_TRX40_AORUS_PRO_WIFI:
					case RgbCommon.MBIdentify.RGB_TRX40_AORUS_MASTER:
					case RgbCommon.MBIdentify.RGB_TRX40_AORUS_XTREME:
						// This group chooses by the entry's lType. "1" takes a colour from the
						// model name. "3" and "6" take a colour only when match_case(0) is true,
						// and otherwise switch to mode 9 with spLv 6. "4" switches to mode 34 with
						// spLv 6. Any other lType keeps mode 0 and its loaded ledColor0.
						switch (this.lstLLayout[i].szlType)
						{
						case "1":
							// The tests run in order, so a name containing both "AORUS" and "AERO
							// D" gets the first colour. match_case(0) is consulted only when none
							// of the name tests match.
							if (this.ModelName.Contains("GAMING") || this.ModelName.Contains("AORUS"))
							{
								this.zones_color = (ledparam.ledColor0 = 16734720);
							}
							else if (this.ModelName.Contains("AERO D"))
							{
								this.zones_color = (ledparam.ledColor0 = 255);
							}
							else if (this.ModelName.Contains("AERO G"))
							{
								this.zones_color = (ledparam.ledColor0 = 16448250);
							}
							else if (this.match_case(0))
							{
								this.zones_color = (ledparam.ledColor0 = 16711680);
							}
							else
							{
								this.zones_color = (ledparam.ledColor0 = 16711424);
							}
							break;
						case "3":
						case "6":
							if (this.match_case(0))
							{
								this.zones_color = (ledparam.ledColor0 = 16711680);
							}
							else
							{
								ledparam.ledMode = 9;
								ledparam.spLv = 6;
							}
							break;
						case "4":
							ledparam.ledMode = 34;
							ledparam.spLv = 6;
							break;
						}
						break;
					case RgbCommon.MBIdentify.MAIN_B560_VISION:
						if (this.ModelName.Contains("GAMING") || this.ModelName.Contains("AORUS"))
						{
							this.zones_color = (ledparam.ledColor0 = 16734720);
						}
						else if (this.ModelName.Contains("AERO D"))
						{
							this.zones_color = (ledparam.ledColor0 = 255);
						}
						else if (this.ModelName.Contains("AERO G"))
						{
							this.zones_color = (ledparam.ledColor0 = 16448250);
						}
						else
						{
							this.zones_color = (ledparam.ledColor0 = 16711424);
						}
						break;
					case RgbCommon.MBIdentify.MAIN_B560_MASTER:
						if (this.ModelName.Contains("GAMING") || this.ModelName.Contains("AORUS"))
						{
							this.zones_color = (ledparam.ledColor0 = 16734720);
						}
						else
						{
							this.zones_color = (ledparam.ledColor0 = 16711424);
						}
						break;
					case RgbCommon.MBIdentify.MAIN_TRX40:
						// "AORUS ULTRA G2" is tested before the general "AORUS" test because such
						// a name would also pass that broader test.
						if (this.ModelName.Contains("AORUS ULTRA G2"))
						{
							this.zones_color = (ledparam.ledColor0 = 16725248);
						}
						else if (this.ModelName.Contains("GAMING") || this.ModelName.Contains("AORUS"))
						{
							this.zones_color = (ledparam.ledColor0 = 16734720);
						}
						else if (this.ModelName.Contains("VISION D"))
						{
							this.zones_color = (ledparam.ledColor0 = 255);
						}
						else if (this.ModelName.Contains("VISION G"))
						{
							this.zones_color = (ledparam.ledColor0 = 16448250);
						}
						else
						{
							this.zones_color = (ledparam.ledColor0 = 16711424);
						}
						break;
					case RgbCommon.MBIdentify.MAIN_B560_Z:
						// Exact names are tested before the Contains tests. "B560M GAMING HD"
						// contains "GAMING", so it would get the other colour if the Contains test
						// came first.
						if (this.ModelName == "B560M POWER")
						{
							this.zones_color = (ledparam.ledColor0 = 255);
						}
						else if (this.ModelName == "B560M H" || this.ModelName == "B560M GAMING HD")
						{
							this.zones_color = (ledparam.ledColor0 = 16711680);
						}
						else if (this.ModelName.Contains("GAMING") || this.ModelName.Contains("AORUS"))
						{
							this.zones_color = (ledparam.ledColor0 = 16734720);
						}
						else
						{
							this.zones_color = (ledparam.ledColor0 = 16711424);
						}
						break;
					case RgbCommon.MBIdentify.MAIN_Z590:
						this.zones_color = (ledparam.ledColor0 = 15790320);
						break;
					case RgbCommon.MBIdentify.MAIN_X570:
						if (this.ModelName.Contains("AORUS"))
						{
							this.zones_color = (ledparam.ledColor0 = 16734720);
						}
						else
						{
							this.zones_color = (ledparam.ledColor0 = 16711680);
						}
						break;
					case RgbCommon.MBIdentify.MAIN_B550_VISION:
						// This uses equality, so a longer name that starts with "B550 VISION D"
						// falls through to the later tests. "AORUS" is tested before "GAMING", so
						// a name with both words gets the colour from the "AORUS" branch.
						if (this.ModelName == "B550 VISION D")
						{
							this.zones_color = (ledparam.ledColor0 = 16448250);
						}
						else if (this.ModelName.Contains("AORUS"))
						{
							this.zones_color = (ledparam.ledColor0 = 16734720);
						}
						else if (this.ModelName.Contains("GAMING"))
						{
							this.zones_color = (ledparam.ledColor0 = 16711680);
						}
						else
						{
							this.zones_color = (ledparam.ledColor0 = 16711424);
						}
						break;
					// Boards not listed above all get this one colour.
					default:
						this.zones_color = (ledparam.ledColor0 = 16711424);
						break;
					}
					// Stores the updated entry back at index i, so the second pass and later
					// readers of lstLedParam see the defaults.
					this.lstLedParam[i] = ledparam;
				}
			}
			// Second pass, with one iteration per layout entry. Positions, sizes and margins are
			// strings read with int.Parse. A non-numeric value throws FormatException and stops
			// the layout part way, and the children already added stay on the canvas.
			for (int j = 0; j < this.lstLLayout.Count; j++)
			{
				int iLinkIdx = -1;
				LightLayoutInfo lightLayoutInfo = this.lstLLayout[j];
				RgbCommon.LEDParam param;
				// A non-empty szLinkTo is an index into lstLedParam. The button then shows that
				// entry's mode and colour instead of its own, and the index goes into its
				// AreaInfo. For example, szLinkTo "2" on entry 5 draws entry 5 with
				// lstLedParam[2]. An unlinked entry j needs lstLedParam to have an element at j.
				if (lightLayoutInfo.szLinkTo != "")
				{
					iLinkIdx = int.Parse(lightLayoutInfo.szLinkTo);
					param = this.lstLedParam[iLinkIdx];
				}
				else
				{
					param = this.lstLedParam[j];
				}
				// ledMode is cast directly to PatternType, so mode values set in the default pass,
				// such as 9 and 34, decide the pattern each button shows.
				RgbCommon.PatternType patternType = (RgbCommon.PatternType)param.ledMode;
				int marginSide;
				int left;
				int top;
				ucBubble1 ucBubble;
				ucBubble2 ucBubble2;
				ucBubble1 ucBubble4;
				// An szType outside "1" to "5" matches no case, so it adds no button and no
				// AreaInfo and leaves area_idx and childIndex unchanged.
				switch (lightLayoutInfo.szType)
				{
				case "1":
					// A tag with bubble type "top" uses ucBubble1, and any other non-empty tag
					// uses ucBubble2. An empty tag adds no bubble and does not move childIndex.
					if (lightLayoutInfo.szTag != "" && lightLayoutInfo.szBubType == "top")
					{
						int marginTop = int.Parse(lightLayoutInfo.szMargin_Top);
						marginSide = int.Parse(lightLayoutInfo.szMargin_Side);
						ucBubble = new ucBubble1();
						ucBubble.SetBubbleData(lightLayoutInfo.szTag, new Thickness(marginSide, marginTop, marginSide, 0.0));
						ucBubble.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
						ucBubble.VerticalAlignment = System.Windows.VerticalAlignment.Top;
						// The bubble takes its own canvas position from szBubLeft and szBubTop,
						// independent of the button's szLeft and szTop. Its margin uses
						// szMargin_Side for both left and right, szMargin_Top on top and 0 at the
						// bottom.
						left = int.Parse(lightLayoutInfo.szBubLeft);
						top = int.Parse(lightLayoutInfo.szBubTop);
						Canvas.SetLeft(ucBubble, left);
						Canvas.SetTop(ucBubble, top);
						this.uc_main_canvas.Children.Add(ucBubble);
						childIndex++;
					}
					else if (lightLayoutInfo.szTag != "")
					{
						int marginTop = int.Parse(lightLayoutInfo.szMargin_Top);
						marginSide = int.Parse(lightLayoutInfo.szMargin_Side);
						ucBubble2 = new ucBubble2();
						ucBubble2.SetBubbleData(lightLayoutInfo.szTag, new Thickness(marginSide, marginTop, marginSide, 0.0));
						ucBubble2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
						ucBubble2.VerticalAlignment = System.Windows.VerticalAlignment.Top;
						left = int.Parse(lightLayoutInfo.szBubLeft);
						top = int.Parse(lightLayoutInfo.szBubTop);
						Canvas.SetLeft(ucBubble2, left);
						Canvas.SetTop(ucBubble2, top);
						this.uc_main_canvas.Children.Add(ucBubble2);
						childIndex++;
					}
					// Type 1 buttons have a fixed width of 60 and take their height from szSize.
					// Types 2 and 3 reverse this with height 60, type 4 uses height 80 and type 5
					// width 80.
					ucbtntype = new ucBtnType1();
					// Clicks on every button type are reported through ucBtn_Clicked.
					ucbtntype.NotifySelectedEvent += this.ucBtn_Clicked;
					ucbtntype.mZone = area_idx++;
					System.Windows.Media.Brush brush;
					// Zones of lType "0" or "7" are drawn with a fixed colour rather than their
					// own ledColor0; the type 5 button below applies this only to "7".
					if (lightLayoutInfo.szlType == "0" || lightLayoutInfo.szlType == "7")
					{
						brush = this.GetBrush(1, patternType, 10526880);
					}
					else
					{
						brush = this.GetBrush(1, patternType, param.ledColor0);
					}
					ucbtntype.SetStatus(patternType, brush);
					ucbtntype.Width = 60.0;
					ucbtntype.Height = int.Parse(lightLayoutInfo.szSize);
					ucbtntype.RgbType = lightLayoutInfo.szlType;
					ucbtntype.PinNum = lightLayoutInfo.szPinNum;
					ucbtntype.bIsSelected = false;
					left = int.Parse(lightLayoutInfo.szLeft);
					top = int.Parse(lightLayoutInfo.szTop);
					// The button receives the same coordinates through SetPosition as through the
					// Canvas attached properties set next.
					ucbtntype.SetPosition(left, top);
					Canvas.SetLeft(ucbtntype, left);
					Canvas.SetTop(ucbtntype, top);
					this.uc_main_canvas.Children.Add(ucbtntype);
					if (iLinkIdx != -1)
					{
						// The post-increment passes the index the button was just added at, then
						// moves childIndex on for the next child. For example, with 4 existing children
						// and a bubble added first, the bubble sits at 4 and the button at 5.
						this.lstArea.Add(new AreaInfo(ucbtntype.mZone, childIndex++, 1, iLinkIdx));
					}
					else
					{
						this.lstArea.Add(new AreaInfo(ucbtntype.mZone, childIndex++, 1));
					}
					break;
				case "2":
					ucbtntype2 = new ucBtnType2();
					ucbtntype2.NotifySelectedEvent += this.ucBtn_Clicked;
					ucbtntype2.mZone = area_idx++;
					ucbtntype2.SetStatus(patternType, this.GetBrush(2, patternType, param.ledColor0));
					ucbtntype2.Width = int.Parse(lightLayoutInfo.szSize);
					ucbtntype2.Height = 60.0;
					ucbtntype2.RgbType = lightLayoutInfo.szlType;
					ucbtntype2.PinNum = lightLayoutInfo.szPinNum;
					ucbtntype2.bIsSelected = false;
					left = int.Parse(lightLayoutInfo.szLeft);
					top = int.Parse(lightLayoutInfo.szTop);
					ucbtntype2.SetPosition(left, top);
					Canvas.SetLeft(ucbtntype2, left);
					Canvas.SetTop(ucbtntype2, top);
					this.uc_main_canvas.Children.Add(ucbtntype2);
					if (iLinkIdx != -1)
					{
						this.lstArea.Add(new AreaInfo(ucbtntype2.mZone, childIndex++, 2, iLinkIdx));
					}
					else
					{
						this.lstArea.Add(new AreaInfo(ucbtntype2.mZone, childIndex++, 2));
					}
					break;
				case "3":
					ucbtntype3 = new ucBtnType3();
					ucbtntype3.NotifySelectedEvent += this.ucBtn_Clicked;
					ucbtntype3.mZone = area_idx++;
					ucbtntype3.SetStatus(patternType, this.GetBrush(3, patternType, param.ledColor0));
					ucbtntype3.Width = int.Parse(lightLayoutInfo.szSize);
					ucbtntype3.Height = 60.0;
					ucbtntype3.RgbType = lightLayoutInfo.szlType;
					ucbtntype3.PinNum = lightLayoutInfo.szPinNum;
					ucbtntype3.bIsSelected = false;
					left = int.Parse(lightLayoutInfo.szLeft);
					top = int.Parse(lightLayoutInfo.szTop);
					ucbtntype3.SetPosition(left, top);
					Canvas.SetLeft(ucbtntype3, left);
					Canvas.SetTop(ucbtntype3, top);
					this.uc_main_canvas.Children.Add(ucbtntype3);
					if (iLinkIdx != -1)
					{
						this.lstArea.Add(new AreaInfo(ucbtntype3.mZone, childIndex++, 3, iLinkIdx));
					}
					else
					{
						this.lstArea.Add(new AreaInfo(ucbtntype3.mZone, childIndex++, 3));
					}
					break;
				case "4":
					ucbtntype4 = new ucBtnType4();
					ucbtntype4.NotifySelectedEvent += this.ucBtn_Clicked;
					ucbtntype4.mZone = area_idx++;
					// Type 4 passes 2 as the first GetBrush argument, the same as type 2, not 4.
					ucbtntype4.SetStatus(patternType, this.GetBrush(2, patternType, param.ledColor0));
					ucbtntype4.Width = int.Parse(lightLayoutInfo.szSize);
					ucbtntype4.Height = 80.0;
					ucbtntype4.RgbType = lightLayoutInfo.szlType;
					ucbtntype4.PinNum = lightLayoutInfo.szPinNum;
					ucbtntype4.bIsSelected = false;
					left = int.Parse(lightLayoutInfo.szLeft);
					top = int.Parse(lightLayoutInfo.szTop);
					ucbtntype4.SetPosition(left, top);
					Canvas.SetLeft(ucbtntype4, left);
					Canvas.SetTop(ucbtntype4, top);
					this.uc_main_canvas.Children.Add(ucbtntype4);
					if (iLinkIdx != -1)
					{
						this.lstArea.Add(new AreaInfo(ucbtntype4.mZone, childIndex++, 4, iLinkIdx));
					}
					else
					{
						this.lstArea.Add(new AreaInfo(ucbtntype4.mZone, childIndex++, 4));
					}
					break;
				case "5":
					// Type 5 adds a bubble by the same rules as type 1, and that bubble also
					// advances childIndex before the button is added.
					if (lightLayoutInfo.szTag != "" && lightLayoutInfo.szBubType == "top")
					{
						int marginTop = int.Parse(lightLayoutInfo.szMargin_Top);
						marginSide = int.Parse(lightLayoutInfo.szMargin_Side);
						ucBubble4 = new ucBubble1();
						ucBubble4.SetBubbleData(lightLayoutInfo.szTag, new Thickness(marginSide, marginTop, marginSide, 0.0));
						ucBubble4.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
						ucBubble4.VerticalAlignment = System.Windows.VerticalAlignment.Top;
						left = int.Parse(lightLayoutInfo.szBubLeft);
						top = int.Parse(lightLayoutInfo.szBubTop);
						Canvas.SetLeft(ucBubble4, left);
						Canvas.SetTop(ucBubble4, top);
						this.uc_main_canvas.Children.Add(ucBubble4);
						childIndex++;
					}
					else if (lightLayoutInfo.szTag != "")
					{
						int marginTop = int.Parse(lightLayoutInfo.szMargin_Top);
						marginSide = int.Parse(lightLayoutInfo.szMargin_Side);
						ucBubble2 = new ucBubble2();
						ucBubble2.SetBubbleData(lightLayoutInfo.szTag, new Thickness(marginSide, marginTop, marginSide, 0.0));
						ucBubble2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
						ucBubble2.VerticalAlignment = System.Windows.VerticalAlignment.Top;
						left = int.Parse(lightLayoutInfo.szBubLeft);
						top = int.Parse(lightLayoutInfo.szBubTop);
						Canvas.SetLeft(ucBubble2, left);
						Canvas.SetTop(ucBubble2, top);
						this.uc_main_canvas.Children.Add(ucBubble2);
						childIndex++;
					}
					ucbtntype5 = new ucBtnType5();
					ucbtntype5.NotifySelectedEvent += this.ucBtn_Clicked;
					ucbtntype5.mZone = area_idx++;
					System.Windows.Media.Brush brush2;
					if (lightLayoutInfo.szlType == "7")
					{
						brush2 = this.GetBrush(5, patternType, 10526880);
					}
					else
					{
						brush2 = this.GetBrush(5, patternType, param.ledColor0);
					}
					ucbtntype5.SetStatus(patternType, brush2);
					ucbtntype5.Width = 80.0;
					ucbtntype5.Height = int.Parse(lightLayoutInfo.szSize);
					ucbtntype5.PinNum = lightLayoutInfo.szPinNum;
					ucbtntype5.RgbType = lightLayoutInfo.szlType;
					ucbtntype5.bIsSelected = false;
					left = int.Parse(lightLayoutInfo.szLeft);
					top = int.Parse(lightLayoutInfo.szTop);
					ucbtntype5.SetPosition(left, top);
					Canvas.SetLeft(ucbtntype5, left);
					Canvas.SetTop(ucbtntype5, top);
					this.uc_main_canvas.Children.Add(ucbtntype5);
					if (iLinkIdx != -1)
					{
						this.lstArea.Add(new AreaInfo(ucbtntype5.mZone, childIndex++, 5, iLinkIdx));
					}
					else
					{
						this.lstArea.Add(new AreaInfo(ucbtntype5.mZone, childIndex++, 5));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Sets bSetDefaulRGB and bEnableGen2WarningWnd from usdata2Xml. ImplementLayout applies
		/// default colours only when bSetDefaulRGB is true.
		/// </summary>
		private void CheckDefaultFlag()
		{
			string xml_default_flag = "";
			XmlReaderSettings settings = new XmlReaderSettings();
			// A missing file only logs a warning and leaves both flags at their current values.
			if (!File.Exists(this.usdata2Xml))
			{
				LogFile.wrLog("[warr_6251]: CheckDefaultFlag(), usdata2.xml is not found. Path = " + this.usdata2Xml, false);
			}
			else
			{
				settings.IgnoreComments = true;
				// The using block disposes the reader, which closes the file once the document is
				// loaded and both attributes are read.
				using (XmlReader reader = XmlReader.Create(this.usdata2Xml, settings))
				{
					XmlDocument document = new XmlDocument();
					document.Load(reader);
					// Both html/mb_config and html/gen2_warning_wnd must exist: SelectSingleNode
					// returns null for a missing path, and GetAttribute on null throws
					// NullReferenceException. A missing attribute reads as an empty string, which
					// leaves that flag false.
					XmlElement element = (XmlElement)document.SelectSingleNode("html/mb_config");
					xml_default_flag = element.GetAttribute("default");
					// Only the exact string "1" turns a flag on. Values such as "true" or " 1"
					// leave it false.
					this.bSetDefaulRGB = (xml_default_flag == "1");
					element = (XmlElement)document.SelectSingleNode("html/gen2_warning_wnd");
					xml_default_flag = element.GetAttribute("enable");
					this.bEnableGen2WarningWnd = (xml_default_flag == "1");
				}
			}
		}

		/// <summary>
		/// Reads szZones one character at a time as a hexadecimal digit and appends each value to
		/// lstWZone. For example, "1A3" appends 1, 10 and 3. An empty string adds nothing. The list
		/// is not cleared first, so repeated calls accumulate values.
		/// </summary>
		private void GetWZones(string szZones)
		{
			for (int i = 0; i < szZones.Length; i++)
			{
				string zone = szZones.Substring(i, 1);
				int zoneNum = 0;
				switch (zone)
				{
				case "A":
					zoneNum = 10;
					break;
				case "B":
					zoneNum = 11;
					break;
				case "C":
					zoneNum = 12;
					break;
				case "D":
					zoneNum = 13;
					break;
				case "E":
					zoneNum = 14;
					break;
				case "F":
					zoneNum = 15;
					break;
				// Only uppercase A to F are mapped here. Any other character goes to int.Parse, so
				// a lowercase "a" or a space throws FormatException after the earlier digits have
				// already been appended.
				default:
					zoneNum = int.Parse(zone);
					break;
				}
				this.lstWZone.Add(zoneNum);
			}
		}

		/// <summary>
		/// Turns the whole editing panel on or off together. Enabled controls get full opacity and
		/// disabled ones 0.5. S_Args and B_Args are collapsed, not just hidden, so they take no
		/// layout space.
		/// </summary>
		private void EnableControl(bool bEnable = true)
		{
			if (bEnable)
			{
				this.Pattern_Obj.IsEnabled = true;
				this.Pattern_Obj.Opacity = 1.0;
				this.ColorPickerObj.IsEnabled = true;
				this.ColorPickerObj.Opacity = 1.0;
				this.S_Args.Visibility = System.Windows.Visibility.Visible;
				this.B_Args.Visibility = System.Windows.Visibility.Visible;
				return;
			}
			this.Pattern_Obj.IsEnabled = false;
			this.Pattern_Obj.Opacity = 0.5;
			this.ColorPickerObj.IsEnabled = false;
			this.ColorPickerObj.Opacity = 0.5;
			this.S_Args.Visibility = System.Windows.Visibility.Collapsed;
			this.B_Args.Visibility = System.Windows.Visibility.Collapsed;
		}

		/// <summary>
		/// En_bit is a mask: 1 shows S_Args, 2 shows B_Args and 4 enables ColorPickerObj, which is
		/// dimmed to 0.5 when off. For example, 6 shows B_Args and enables the picker but collapses
		/// S_Args. Pattern_Obj is always left enabled, even with a mask of 0. A literal such as
		/// EnableControl(0) binds here, not to the PatternType overload, because int is the exact
		/// match.
		/// </summary>
		private void EnableControl(int En_bit)
		{
			if (!this.Pattern_Obj.IsEnabled)
			{
				this.Pattern_Obj.IsEnabled = true;
				this.Pattern_Obj.Opacity = 1.0;
			}
			this.S_Args.Visibility = (((En_bit & 1) == 1) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
			this.B_Args.Visibility = (((En_bit & 2) == 2) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
			this.ColorPickerObj.IsEnabled = ((En_bit & 4) == 4);
			this.ColorPickerObj.Opacity = (this.ColorPickerObj.IsEnabled ? 1.0 : 0.5);
		}

		/// <summary>
		/// Brings the panel in line with a stored ARGB20_Setting. It selects the mode in
		/// Pattern_Obj, applies the same mask as the PatternType overload for the modes handled,
		/// then loads colour and levels. Modes not listed only update the selected pattern button
		/// and leave the other controls as they were.
		/// </summary>
		private void EnableControl(bool same_color, ARGB20_Setting aRGB20_Setting)
		{
			this.Pattern_Obj.Set_But_Selected(aRGB20_Setting.Mode);
			RgbCommon.PatternType mode = (RgbCommon.PatternType)aRGB20_Setting.Mode;
			switch (mode)
			{
			case RgbCommon.PatternType.PAT_OFF:
				this.EnableControl(0);
				return;
			case RgbCommon.PatternType.PAT_STATIC:
				this.EnableControl(6);
				// When same_color is false, the picker shows white instead of the setting's Color.
				// The later cases follow the same rule.
				if (same_color)
				{
					this.ColorPickerObj.SetColor((uint)aRGB20_Setting.Color);
				}
				else
				{
					this.ColorPickerObj.SetColor(Colors.White);
				}
				this.B_Args.Value = aRGB20_Setting.BriLv;
				return;
			case RgbCommon.PatternType.PAT_BREATHING:
				this.EnableControl(5);
				if (same_color)
				{
					this.ColorPickerObj.SetColor((uint)aRGB20_Setting.Color);
				}
				else
				{
					this.ColorPickerObj.SetColor(Colors.White);
				}
				this.S_Args.Value = aRGB20_Setting.SpLv;
				// Mask 5 has collapsed B_Args, and its value is set to 4 whatever the setting's
				// BriLv is.
				this.B_Args.Value = 4;
				return;
			case RgbCommon.PatternType.PAT_COLOR_CYCLE:
			case RgbCommon.PatternType.PAT_F_STATIC:
			case RgbCommon.PatternType.PAT_F_BREATHING:
			case RgbCommon.PatternType.PAT_WAVE_LEFT:
			case RgbCommon.PatternType.PAT_WAVE_RIGHT:
			case RgbCommon.PatternType.PAT_AGILE:
				this.EnableControl(7);
				if (same_color)
				{
					this.ColorPickerObj.SetColor((uint)aRGB20_Setting.Color);
				}
				else
				{
					this.ColorPickerObj.SetColor(Colors.White);
				}
				this.S_Args.Value = aRGB20_Setting.SpLv;
				this.B_Args.Value = aRGB20_Setting.BriLv;
				break;
			case RgbCommon.PatternType.PAT_RGBW:
			case RgbCommon.PatternType.PAT_CONCERT:
			case RgbCommon.PatternType.PAT_THROTTLING:
			case RgbCommon.PatternType.PAT_CLOCKING:
			case RgbCommon.PatternType.PAT_COLOR_PULSE:
			case RgbCommon.PatternType.PAT_LOOP:
				// Mask 3 disables the picker, so this group sets no colour and loads only SpLv and
				// BriLv.
				this.EnableControl(3);
				this.S_Args.Value = aRGB20_Setting.SpLv;
				this.B_Args.Value = aRGB20_Setting.BriLv;
				break;
			}
		}

		/// <summary>
		/// Picks a mask for the overload above. PAT_OFF, PAT_ENERGY_SAV and the music patterns get
		/// 0, PAT_STATIC 6, PAT_BREATHING 5, the PAT_COLOR_CYCLE group 7 and the PAT_RGBW group 3.
		/// Patterns not listed leave every control unchanged. Unlike the ARGB20_Setting overload,
		/// this one loads no values.
		/// </summary>
		private void EnableControl(RgbCommon.PatternType _pt)
		{
			switch (_pt)
			{
			case RgbCommon.PatternType.PAT_OFF:
			case RgbCommon.PatternType.PAT_ENERGY_SAV:
			case RgbCommon.PatternType.PAT_PEANUT_MUSIC_COLOR:
			case RgbCommon.PatternType.PAT_GAMING_MUSIC_COLOR:
			case RgbCommon.PatternType.PAT_MUSIC_V2_0:
			case RgbCommon.PatternType.PAT_MUSIC_V1_0:
				this.EnableControl(0);
				return;
			case RgbCommon.PatternType.PAT_STATIC:
				this.EnableControl(6);
				return;
			case RgbCommon.PatternType.PAT_BREATHING:
				this.EnableControl(5);
				return;
			case RgbCommon.PatternType.PAT_COLOR_CYCLE:
			case RgbCommon.PatternType.PAT_F_STATIC:
			case RgbCommon.PatternType.PAT_F_BREATHING:
			case RgbCommon.PatternType.PAT_WAVE_LEFT:
			case RgbCommon.PatternType.PAT_WAVE_RIGHT:
			case RgbCommon.PatternType.PAT_AGILE:
				this.EnableControl(7);
				return;
			case RgbCommon.PatternType.PAT_RGBW:
			case RgbCommon.PatternType.PAT_CONCERT:
			case RgbCommon.PatternType.PAT_THROTTLING:
			case RgbCommon.PatternType.PAT_CLOCKING:
			case RgbCommon.PatternType.PAT_COLOR_PULSE:
			case RgbCommon.PatternType.PAT_LOOP:
				this.EnableControl(3);
				return;
			}
		}

		/// <summary>
		/// Sets zone_selected, and sets zone_sel_count to 1. It then fetches each AreaInfo's button
		/// from uc_main_canvas by iColl_idx and marks it selected only if its mZone equals selZone,
		/// clearing all others. A selZone that matches no button clears every button.
		/// </summary>
		private void ZoneSelected(int selZone)
		{
			int linkidx = -1;
			this.zone_selected = selZone;
			this.zone_sel_count = 1;
			for (int i = 0; i < this.lstArea.Count; i++)
			{
				AreaInfo areaInfo = this.lstArea[i];
				switch (areaInfo.iBtnType)
				{
				case 1:
				{
					// The as-cast gives null if the child at iColl_idx is not of the recorded
					// type, for example after children are inserted or removed after layout. That
					// area is then skipped and keeps its previous iSelected.
					ucBtnType1 ucBtnType = this.uc_main_canvas.Children[areaInfo.iColl_idx] as ucBtnType1;
					if (ucBtnType != null)
					{
						ucBtnType.bIsSelected = (ucBtnType.mZone == selZone);
						this.uc_main_canvas.Children[areaInfo.iColl_idx] = ucBtnType;
						areaInfo.iSelected = (ucBtnType.bIsSelected ? 1 : 0);
						if (areaInfo.iSelected == 1)
						{
							linkidx = areaInfo.iParaIdx;
						}
					}
					break;
				}
				case 2:
				{
					ucBtnType2 ucBtnType2 = this.uc_main_canvas.Children[areaInfo.iColl_idx] as ucBtnType2;
					if (ucBtnType2 != null)
					{
						ucBtnType2.bIsSelected = (ucBtnType2.mZone == selZone);
						this.uc_main_canvas.Children[areaInfo.iColl_idx] = ucBtnType2;
						areaInfo.iSelected = (ucBtnType2.bIsSelected ? 1 : 0);
						if (areaInfo.iSelected == 1)
						{
							linkidx = areaInfo.iParaIdx;
						}
					}
					break;
				}
				case 3:
				{
					ucBtnType3 ucBtnType3 = this.uc_main_canvas.Children[areaInfo.iColl_idx] as ucBtnType3;
					if (ucBtnType3 != null)
					{
						ucBtnType3.bIsSelected = (ucBtnType3.mZone == selZone);
						this.uc_main_canvas.Children[areaInfo.iColl_idx] = ucBtnType3;
						areaInfo.iSelected = (ucBtnType3.bIsSelected ? 1 : 0);
						if (areaInfo.iSelected == 1)
						{
							linkidx = areaInfo.iParaIdx;
						}
					}
					break;
				}
				case 4:
				{
					ucBtnType4 ucBtnType4 = this.uc_main_canvas.Children[areaInfo.iColl_idx] as ucBtnType4;
					if (ucBtnType4 != null)
					{
						ucBtnType4.bIsSelected = (ucBtnType4.mZone == selZone);
						this.uc_main_canvas.Children[areaInfo.iColl_idx] = ucBtnType4;
						areaInfo.iSelected = (ucBtnType4.bIsSelected ? 1 : 0);
						if (areaInfo.iSelected == 1)
						{
							linkidx = areaInfo.iParaIdx;
						}
					}
					break;
				}
				case 5:
				{
					ucBtnType5 ucBtnType5 = this.uc_main_canvas.Children[areaInfo.iColl_idx] as ucBtnType5;
					if (ucBtnType5 != null)
					{
						ucBtnType5.bIsSelected = (ucBtnType5.mZone == selZone);
						this.uc_main_canvas.Children[areaInfo.iColl_idx] = ucBtnType5;
						areaInfo.iSelected = (ucBtnType5.bIsSelected ? 1 : 0);
						if (areaInfo.iSelected == 1)
						{
							linkidx = areaInfo.iParaIdx;
						}
					}
					break;
				}
				}
				// Writes the updated iSelected back, so lstArea reflects the new selection.
				this.lstArea[i] = areaInfo;
				// Once linkidx holds a value other than -1, ProcLinkage is called with the
				// selected zone and that index. The check sits inside the loop, so it runs on the
				// iteration that found the selection and on each later one.
				if (linkidx != -1)
				{
					this.ProcLinkage(this.zone_selected, linkidx);
				}
			}
		}
	}
}
