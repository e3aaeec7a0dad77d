/*
 * Shows and edits the RGB lighting of one or more monitors through a MONT_RGB_Cap capability
 * object, with lstMoniInfo as the per-monitor store of every zone's mode, colour, brightness and
 * speed. Initial sends an "init" command and fills lstMoniInfo from the JSON reply. UI handlers
 * then change the entry at mIndex, redraw it and call SetLedEffect, which rebuilds lstLedParam,
 * sends "set_adv" and saves the values into the profile selected in ucProfCombobox. Type 0
 * monitors have two zones, Seltevia (zone_0) and wing (zone_1), picked through select_area; other
 * types use zone_0 alone. The host drives the control through its interface methods for device
 * detection, culture, device sync and window messages for suspend, resume and close.
 */
using GBT_Comm_Fun;
using Norrano.IC.Profile;
using MB.TORDARA;
using Pattern_But_Usercontrol;
using RgbCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GBT_rgbMonitor_UC
{
	/// <summary>
	/// ucRGB_Monitor.xaml 的互動邏輯
	/// </summary>
	public partial class ucRGB_Monitor : UserControl, IGBT_Usercontrol_Interface
	{
		/// <summary>
		/// Used as bit flags. Both is Seltevia | Wing, so `(area &amp; X) == X` is true for Both as
		/// well.
		/// </summary>
		private enum LightArea
		{
			Seltevia	= 0x01,
			Wing	= 0x02,
			Both	= 0x03,
		}
		/// <summary>
		/// Index into lstMoniInfo of the monitor being shown. Every zone read and write goes
		/// through it, and the suspend and close loops in Message_handler walk it over all monitors
		/// and then put it back.
		/// </summary>
		public int mIndex
		{
			get;
			set;
		}
		/// <summary>
		/// Area the pattern, colour and slider handlers write to. Seltevia writes zone_0, Wing
		/// writes zone_1, and Both writes both zones.
		/// </summary>
		private LightArea select_area = LightArea.Seltevia;
		/// <summary>
		/// Last zone modes recorded by UpdateUI and the pattern handler. They decide whether an
		/// XMASL mode is active on the other zone and whether Loaded or a profile load opens with
		/// Both or Wing selected.
		/// </summary>
		int seltevia_zone_patt = 0;
		int wing_zone_patt = 0;
		/// <summary>
		/// Win32 power-broadcast message and its resume and suspend event codes, matched in
		/// Message_handler.
		/// </summary>
		private const int WM_POWERBROADCAST = 0x0218;
		private const int PBT_APMRESUMEAUTOMATIC = 0x0012;
		private const int PBT_APMSUSPEND = 0x04;


		#region UC Event Interface
		public event GBT_Capability_Event_delegate UI_Event;
		/// <summary>
		/// The accessors store nothing, so handlers added to this event are dropped and never
		/// called.
		/// </summary>
		public event GBT_Capability_Event_delegate device_Plug_Event
		{
			add
			{
			}

			remove
			{
			}
		}
		/// <summary>
		/// The getter returns a new list built from lstDCD by ToList, so adding or removing items
		/// in the result leaves lstDCD unchanged. The setter replaces lstDCD with the given list
		/// itself.
		/// </summary>
		public List<Device_Capability_Desp> lstEventArgs
		{
			get
			{
				return lstDCD.ToList();
			}

			set
			{
				lstDCD = value;
			}
		}
		/// <summary>
		/// Reacts only to the LED strip page. The host's Device_ID is used directly as the
		/// lstMoniInfo index, which matches because GetMoniInfos numbers devices 0, 1, 2 in list
		/// order.
		/// </summary>
		public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
		{
			if(DevInfo.FunctionPage == Capability_Keys.Page_LEDSTRIP)
			{
				this.mIndex = DevInfo.Device_ID;
				txblk_ModName.Text = GetMonitorName(mIndex, lstMoniInfo);
				// iType 0 monitors get the two-zone layout (OldUI); every other type gets the
				// single-bar layout (NewUI).
				if (lstMoniInfo[mIndex].iType == 0)
				{
					OldUI.Visibility = Visibility.Visible;
					NewUI.Visibility = Visibility.Collapsed;
				}
				else
				{
					OldUI.Visibility = Visibility.Collapsed;
					NewUI.Visibility = Visibility.Visible;
				}
				// Both is passed so the Seltevia block and then the wing block of LoadRgbSetting
				// run for a two-zone monitor, refreshing both drawings.
				LoadRgbSetting(LightArea.Both);
			}

		}
		/// <summary>
		/// Rebuilds lstSycnDevs from the host list, keeping only monitor-RGB devices whose
		/// Support_Flag has the RGB_LED bit set. SyncRGB later sends colours to exactly these IDs.
		/// </summary>
		public void SyncDevice(List<Device_Sync_Info> lsDevInfo)
		{
			if (lstSycnDevs.Count > 0) lstSycnDevs.Clear();
			foreach (Device_Sync_Info sync in lsDevInfo)
			{
				if (sync.Device_Category_ID == Category_ID_Enum.GBT_CATEGORY_MONITOR_RGB)
				{
					if ((sync.Support_Flag & Support_Flag_Enum.RGB_LED) > 0)
						lstSycnDevs.Add(sync.Device_ID);
				}
			}
			// With no devices to sync, this control applies its own stored settings.
			// bLedEffectLoaded makes the next UserControl_Loaded skip sending them a second time.
			if (lstSycnDevs.Count == 0)
			{
				SetLedEffect();
				bLedEffectLoaded = true;
			}
		}
		/// <summary>
		/// Forwards a sync colour to every device in lstSycnDevs as one JSON command. It does
		/// nothing when the list is empty, and any exception from the send is logged, not thrown.
		/// </summary>
		public void SyncRGB(uint uiColor)
		{
			RgbCommon.RGB_Command cmd = new RgbCommon.RGB_Command();
			GBT_Comm_Fun.Device_Capability_Desp GbtDev_in;

			string strDevices = "";
			if (lstSycnDevs.Count == 0) return;
			// The top byte of uiColor selects the command. For example, 0x00FF8000 gives method 0
			// and 0x01FF8000 gives method 1.
			byte bMethod = (byte)((uiColor >> 24) & 0xff);  // 高八位是mehtod 

			// Builds the device list with a trailing dash after each ID. For example, IDs 0 and 2
			// give "0-2-".
			foreach (int did in lstSycnDevs)
			{
				strDevices += did.ToString();
				strDevices += "-";
			}

			// Method 0 sends the full value in hex followed by the device list. For example,
			// 0xFF8000 with devices 0 and 2 gives "FF8000,0-2-".
			if (bMethod == 0)
			{
				cmd.szCmd = "sync_dev";
				cmd.szParam = uiColor.ToString("X") + "," + strDevices; ;

				LogFile.wrLog("[ex998]: SyncRGB " + uiColor.ToString("X") + "," + strDevices);
			}
			else
			{
				// Any nonzero method sends the fixed value 19 in place of the colour, followed by
				// the same device list.
				cmd.szCmd = "sync_dev_ext";
				cmd.szParam = 19.ToString() + "," + strDevices;
				LogFile.wrLog("[ex999]: " + uiColor.ToString("X") + "," + strDevices);
			}

			try
			{
				string szIn = Json_Fun.Get_Json_String(cmd, typeof(RgbCommon.RGB_Command));
				rgbMon.Get_SetCapability(szIn, out GbtDev_in);
			}
			catch (Exception ex)
			{
				LogFile.wrLog("[ex589]: " + ex.Message);
			}

			// During the resume window the value is kept in keepiColor, so the resume handler in
			// Message_handler can send it again once the device answers.
			if (bResumeByStandy)
			{
				keepiColor = uiColor;
				LogFile.wrLog("[msg_590]: Keep uiColor value when system is power back from standby.\n");
			}
		}
		/// <summary>
		/// Claims a plugged device when its lower-cased path contains the fixed VID/PID substring,
		/// and returns false otherwise. On a match it re-reads the monitors and returns true even
		/// if none were found; devInfo is then left at its defaults and the area images are dimmed.
		/// </summary>
		public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath)
		{
			LogFile.wrLog("[msg_945]: CheckUSBDeviceOwner() is called.");
			devInfo = new Device_Capability_Desp();
			devpath = devpath.ToLower();
			LogFile.wrLog("[msg_946]: devpath = " + devpath);

			if (devpath.IndexOf("vid_048d&pid_8295") == -1) return false;

			// Initial must run before GetMoniInfos, because GetMoniInfos builds descriptors from
			// the lstMoniInfo that Initial fills.
			Initial();
			GetMoniInfos();
			if (lstMoniInfo.Count == 0) 
			{
				EnableAreaImageBtn(false);
			}
			else
			{
				devInfo.Device_Category_ID = (int)Category_ID_Enum.GBT_CATEGORY_MONITOR_RGB;							//Device_Category_ID
				// The descriptor names only the first monitor in lstMoniInfo.
				devInfo.Device_Desp_Name = lstMoniInfo[0].szDeviceName;			//Device_Desp_Name
				devInfo.Device_ID = devInfo.Device_ID;
				devInfo.Support_Flag = (int)Support_Flag_Enum.RGB_LED;				//Support_Flag
				devInfo.Ext_Desp = new Dictionary<string, string>();
				EnableAreaImageBtn();

			}
			return true;
		}
		/// <summary>
		/// Maps the host culture onto the locales that have resource files. For example, de-CH and
		/// de-AT both become de-DE, and zh-HK becomes zh-TW.
		/// </summary>
		public void UICulture(string CurrentUICulture)
		{
			Pattern_Obj.Set_Lang(CurrentUICulture);
			switch (CurrentUICulture)
			{
				case "de-AT":
				case "de-BE":
				case "de-DE":
				case "de-IT":
				case "de-LI":
				case "de-LU":
				case "de-CH":
					this.ucProfCombobox.LocaleName = this.sCultureName = "de-DE";
					break;
				case "es-ES":
					this.ucProfCombobox.LocaleName = this.sCultureName = "es-ES";
					break;
				case "ja-JP":
					this.ucProfCombobox.LocaleName = this.sCultureName = "ja-JP";
					break;
				case "ko-KR":
					this.ucProfCombobox.LocaleName = this.sCultureName = "ko-KR";
					break;
				case "ru-RU":
					this.ucProfCombobox.LocaleName = this.sCultureName = "ru-RU";
					break;
				case "fr-FR":
					this.ucProfCombobox.LocaleName = this.sCultureName = "fr-FR";
					break;

				case "zh-HK":
				case "zh-MO":
				case "zh-SG":
				case "zh-TW":
				case "zh-CHT":
					this.ucProfCombobox.LocaleName = this.sCultureName = "zh-TW";
					break;
				case "zh-CN":
					this.ucProfCombobox.LocaleName = this.sCultureName = "zh-CN";
					break;
				// Unlisted cultures fall back to en-US and leave ucProfCombobox.LocaleName
				// unchanged, unlike every other branch.
				default:
					this.sCultureName = "en-US";
					break;
			}

			// Runs after sCultureName is set, because the resource file path is built from that
			// name.
			this.ApplyMultiLanguageResource();
		}
		/// <summary>
		/// Receives window messages forwarded by the host. It handles resume, suspend and the
		/// system close command (0xF060, logged as SC_CLOSE); other messages are ignored.
		/// </summary>
		public void Message_handler(int message, IntPtr wParam, IntPtr lParam)
		{
			if (message == WM_POWERBROADCAST)
			{
				int retryCount;
				int wParamInt = wParam.ToInt32();
				switch (wParamInt)
				{
					// On resume, bResumeByStandy is set at once, so that SyncRGB calls arriving
					// before the device is ready are stored in keepiColor.
					case PBT_APMRESUMEAUTOMATIC:
						retryCount = 0;
						bResumeByStandy = true;
						LogFile.wrLog("[msg_910]: Resume from Suspend\n");
						// The async lambda runs on the UI thread, and Task.Delay gives control
						// back between attempts, so the UI stays responsive while the device comes
						// back.
						Dispatcher.BeginInvoke(new Action(async () =>
						{
							// Initial rebuilds the capability object and rereads lstMoniInfo each
							// second until IsSupport reports true or 100 attempts have passed,
							// which is about 100 seconds.
							do
							{
								Initial();
								await System.Threading.Tasks.Task.Delay(1000);
								retryCount++;
							} while (!bSupport && retryCount < 100);
							// Without sync partners, the reloaded settings are sent again.
							// Otherwise the last colour received during resume is replayed, and 0
							// means none was received.
							if (lstSycnDevs.Count == 0)
							{
								LogFile.wrLog("[msg_911]: Call SetLedEffect()\n");
								SetLedEffect();
							}
							else
							{

								bResumeByStandy = false;
								if (keepiColor != 0)
								{
									SyncRGB(keepiColor);
									keepiColor = 0;
									LogFile.wrLog("[msg_912]: Restore keepiColor to syncRGB()\n");
								}
							}
						}));
						break;
					// Turns every monitor's lighting off before sleep. GetCurrLedParam copies
					// values into new LEDParam objects, so the changes below never reach
					// lstMoniInfo and the stored settings survive for resume.
					case PBT_APMSUSPEND:
						LogFile.wrLog("[msg_900]: Enter Suspend\n");
						// mIndex is saved and restored because GetCurrLedParam and the rest of the
						// control read the current monitor from it.
						var cur_mIndex = this.mIndex;
						for (int k = 0; k < this.lstMoniInfo.Count; k++)
						{
							this.mIndex = k;
							this.GetCurrLedParam();
							foreach (var lp in this.lstLedParam)
							{
								lp.ledMode = (int)PatternType.PT_OFF;
								lp.ledColor0 = -1; /* set white to fix black color when restore */
							}
							// The overload sends "set_adv_notrecord" and skips UpdateProfile, so
							// the off state is not written into the selected profile.
							this.SetLedEffect(this.lstLedParam);
						}
						this.mIndex = cur_mIndex;
						break;
				}
			}

			// On close, lstSycnDevs is cleared, and any zone mode above PT_WING_FLICKER2 and below
			// 25 is sent as PT_RAINBOW1 for each monitor. As with suspend, only the copies in
			// lstLedParam change.
			if (message == 0xF060)
			{
				LogFile.wrLog("[msg_912]: Recivied SC_CLOSE on Message_handler()\n");

				if (lstSycnDevs.Count > 0)
					lstSycnDevs.Clear();
				var cur_mIndex = this.mIndex;
				for (int k = 0; k < this.lstMoniInfo.Count; k++)
				{
					this.mIndex = k;
					this.GetCurrLedParam();
					foreach (var lp in this.lstLedParam)
					{
						if ((int)PatternType.PT_WING_FLICKER2 < lp.ledMode && lp.ledMode < 25)
							lp.ledMode = (int)PatternType.PT_RAINBOW1;
					}
					this.SetLedEffect(this.lstLedParam);
				}
				this.mIndex = cur_mIndex;
			}

		}
		public Page Get_Setting_Page()
		{
			return null;
		}
		/// <summary>
		/// Maps a device name to a display model string. Unknown names and a null list give the
		/// default; the list is indexed without a range check.
		/// </summary>
		private string GetMonitorName(int index, List<MontInfo>lstInfo)
		{
			string szModuleName = "SELTEVIA Monitor";
			if (lstInfo == null)
				return szModuleName;
			
			MontInfo minfo = lstInfo[index];
			switch (minfo.szDeviceName)
			{
				case "gbt1234":
				case "gbt2700":
				case "gbt2701":
					szModuleName = "AD27QD";
					break;
				case "gbt2702":
				case "gbt2703":
					szModuleName = "CV27F";
					break;
				case "gbt2704":
				case "gbt2705":
					szModuleName = "CV27Q";
					break;
				case "gbt2706":
				case "gbt270d":
					szModuleName = "FI27Q";
					break;
				case "gbt2707":
					szModuleName = "FI27Q-P";
					break;
				case "gbt270e":
					szModuleName = "FI27Q-X";
					break;
				case "gbt2400":
					szModuleName = "KD25F";
					break;
				case "gbt2401":
					szModuleName = "FI25F";
					break;
				case "gbt3201":
					szModuleName = "FI32Q";
					break;
				case "gbt3202":
					szModuleName = "FI32U";
					break;
				case "gbt3207":
					szModuleName = "FI32Q X";
					break;
				case "gbt2723":
					szModuleName = "FO27Q3";
					break;
				case "gbt3214":
					szModuleName = "FO32U2";
					break;
				case "gbt3215":
					szModuleName = "FO32U2P";
					break;
				case "gbt2729":
					szModuleName = "FO27Q2";
					break;
				case "gbt320b":
					szModuleName = "FO32U";
					break;
			}
			return szModuleName;
		}
		/// <summary>
		/// Returns the profile entry selected in ucProfCombobox, or null when SelectedIndex is
		/// negative (nothing selected). UpdateProfile saves nothing in that case.
		/// </summary>
		private ICFileInfoIndex ProfileGroupSelection
		{
			get
			{
				int selIndex = this.ucProfCombobox.SelectedIndex;
				if (selIndex < 0)
					return null;

				return this.ucProfCombobox.Configurations[selIndex];
			}
		}
		#endregion

		#region UI Event
		/// <summary>
		/// Opens with Both selected when the wing zone is in one of the three XMASL modes,
		/// otherwise with Wing. SelectArea also loads the matching pattern list and control values.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			PatternType p = (PatternType)wing_zone_patt;

			switch (p)
			{
				case PatternType.PT_XMASL_ON:
				case PatternType.PT_XMASL_FLASH:
				case PatternType.PT_XMASL_CYCLE:
					SelectArea(LightArea.Both);
					break;
				default:
					SelectArea(LightArea.Wing);
					break;
			}
			// A load that follows the constructor or SyncDevice, which already set this flag,
			// consumes the flag and skips the send. A later load sends the current settings again.
			if (bLedEffectLoaded)
			{
				bLedEffectLoaded = false;	//Skip SetLedEffects if APP reconstruct ucRGB_Monitor.
				return;
			}
			SetLedEffect();
		}
		#endregion
		
		#region Functions
		/// <summary>
		/// Reads the monitors, draws them, and ensures at least one stored profile exists. If none
		/// exists, one is created from the current LED values; otherwise the selected profile's
		/// values are loaded into Configuration only, not sent to the device.
		/// </summary>
		public ucRGB_Monitor()
		{
			List<ICFileInfoIndex> pUserConfiguration = new List<ICFileInfoIndex>();
			List<ProfileFormat> pCurrentConfigs = null;

			InitializeComponent();

			LogFile.wrLog("[msg_000]: ucRGB_Monitor() is called.");
			Assembly assemform = Assembly.GetExecutingAssembly();
			CurrentPath = assemform.Location;
			// Keeps only the folder part of the assembly path, so the log file is created next to
			// the DLL.
			int pos = CurrentPath.LastIndexOf('\\');
			CurrentPath = CurrentPath.Substring(0, pos);


			LogFile.m_logfile = CurrentPath + "\\GBT_rgbMonitor_UC_Log.txt";
			mIndex = 0;
            Initial();
			GetMoniInfos();
			if (lstMoniInfo.Count > 0)
			{
				UpdateUI();
				// GenerateProfile below builds its profile from lstLedParam, so lstLedParam must
				// be filled first.
				GetCurrLedParam();

				//Generate profile item
				RetrieveProfileIndexTable(ref pUserConfiguration);
				if (pUserConfiguration.Count == 0)
				{
					GenerateProfile(out pCurrentConfigs);
					this.Configuration = pCurrentConfigs.ToList();
					// The table is read again so the newly created profile appears in the list
					// passed to RefreshProfileInfos.
					RetrieveProfileIndexTable(ref pUserConfiguration);
				}
				else
				{
					int selIndex = ICFileInfoIndex.IndexOfSelection(pUserConfiguration);
					if (selIndex >= 0)
					{
						ICFileInfoIndex item = pUserConfiguration[selIndex];
						RetrieveProfileConfig(item, out pCurrentConfigs);
						this.Configuration = pCurrentConfigs.ToList();
					}
				}
				this.RefreshProfileInfos(pUserConfiguration);

				// The first Loaded event then skips SetLedEffect, because nothing has changed
				// since the values were read from the device.
				bLedEffectLoaded = true;	//Skip SetLedEffects if APP reconstruct ucRGB_Monitor.
			}
			else
			{
				EnableAreaImageBtn(false);
			}
		}
		/// <summary>
		/// Replaces rgbMon with a new capability object on each call, so resume retries and device
		/// checks start fresh. It asks whether the device is supported and, only then, sends "init"
		/// and parses the "moninfos" JSON entry into lstMoniInfo.
		/// </summary>
		private void Initial()
		{
			// The list is cleared first, so if the reply has no "moninfos" key the control ends
			// with no monitors and the callers dim the area images.
			if(lstMoniInfo.Count > 0)
				lstMoniInfo.Clear();
			//First Query Cap
			Device_Capability_Desp capDesp = new Device_Capability_Desp();
			rgbMon = new MONT_RGB_Capability.MONT_RGB_Cap();
			// The handler is attached to the new object each time, since the previous object is
			// replaced.
			rgbMon.Capability_Event += lst => lst.ForEach(GbtMB_Capability_Event_Handler);
			bSupport = rgbMon.IsSupport();
			_ = rgbMon.Support_Flag;
			 

			// The command is serialized to JSON before the support check, but it is sent only when
			// bSupport is true.
			RgbCommon.RGB_Command initCmd = new RgbCommon.RGB_Command();
			initCmd.szCmd = "init";
			initCmd.szParam = "0";

			try
			{
				string szIn = Json_Fun.Get_Json_String(initCmd, typeof(RgbCommon.RGB_Command));
				if (this.bSupport)
				{
					LogFile.wrLog("[msg_81]: Initial(), bSupport = true");
					string szValue = "";
					rgbMon.Get_SetCapability(szIn, out capDesp);
					if (capDesp.Ext_Desp.TryGetValue("moninfos", out szValue))
						lstMoniInfo = (List<MontInfo>)(Json_Fun.From_Json_String(szValue, typeof(List<MontInfo>)));
					// Shows the name for the current mIndex. Errors from the send, the parse or
					// this lookup are all caught and logged below.
					txblk_ModName.Text = GetMonitorName(mIndex, lstMoniInfo);
				}
				else 
				{
					LogFile.wrLog("[msg_82]: Initial(), bSupport = false");
				
				}
			}
			catch (Exception ex)
			{
				LogFile.wrLog("[ex522]: " + ex.Message);
			}
			
		}
		/// <summary>
		/// Builds one descriptor per monitor for the host. Device_ID equals the position in
		/// lstMoniInfo; for example, the third monitor gets ID 2.
		/// </summary>
		private void GetMoniInfos()
		{
			int devID = 0;
			LogFile.wrLog("[msg_751]: GetMoniInfos() is called. lstMoniInfo.Count = " + lstMoniInfo.Count.ToString());
			if (lstDCD.Count > 0)
				lstDCD.Clear();
			foreach (MontInfo minfo in lstMoniInfo)
			{
				GBT_Comm_Fun.Device_Capability_Desp dcd = new GBT_Comm_Fun.Device_Capability_Desp();
				dcd.Device_Category_ID = (int)GBT_Comm_Fun.Category_ID_Enum.GBT_CATEGORY_MONITOR_RGB;
				dcd.Device_Desp_Name = minfo.szDeviceName;
				LogFile.wrLog("[msg_752]: Device_Desp_Name = " + minfo.szDeviceName);
				dcd.Device_ID = devID++;
				dcd.Support_Flag = (int)GBT_Comm_Fun.Support_Flag_Enum.RGB_LED;

				dcd.Ext_Desp = new Dictionary<string, string>();
				lstDCD.Add(dcd);
			}
		}
		/// <summary>
		/// Merges StringResource.&lt;culture&gt;.xaml into the control's resources, or does nothing
		/// for en-US. Each call adds one more dictionary, and in WPF the last merged dictionary
		/// wins on matching keys.
		/// </summary>
		private void ApplyMultiLanguageResource()
		{
			string uriStr = string.Empty;
			if (this.sCultureName == "en-US")
			{

				return;
			}
			try
			{
				ResourceDictionary dict = new ResourceDictionary();//创建Resource字典
				{
					uriStr = "/GBT_rgbMonitor_UC;component/Languages/StringResource." + this.sCultureName + ".xaml";
					dict.Source = new Uri(uriStr, UriKind.RelativeOrAbsolute); //根据语言设置资源文件的路径
				}
				this.Resources.MergedDictionaries.Add(dict);
			}
			catch (Exception oramlExp)
			{
				LogFile.wrLog("[ex482]: ApplyMultiLanguageResource(), " + oramlExp.Message);
			}
		}
		/// <summary>
		/// Copies the current monitor's zones into lstLedParam, which SetLedEffect serializes.
		/// zone_0 is always added; a second entry for zone_1 is added for every type except 1.
		/// </summary>
		private void GetCurrLedParam()
		{
			if (lstMoniInfo.Count == 0) return;
			if (lstLedParam.Count > 0)
				lstLedParam.Clear();

			// A new LEDParam is made and filled field by field, so later changes to lstLedParam do
			// not reach lstMoniInfo.
			LEDParam Gbt_rgbInfo = new LEDParam();
			Gbt_rgbInfo.devIdx = lstMoniInfo[mIndex].zone_0.devIdx;
			Gbt_rgbInfo.ledMode = lstMoniInfo[mIndex].zone_0.ledMode;
			Gbt_rgbInfo.ledColor0 = lstMoniInfo[mIndex].zone_0.ledColor0;
			Gbt_rgbInfo.briLv = lstMoniInfo[mIndex].zone_0.briLv;
			Gbt_rgbInfo.spLv = lstMoniInfo[mIndex].zone_0.spLv;

			lstLedParam.Add(Gbt_rgbInfo);
			if (lstMoniInfo[mIndex].iType != 1)
			{
				Gbt_rgbInfo = new LEDParam();
				// The second entry's devIdx comes from iMIdx, not zone_1.devIdx.
				Gbt_rgbInfo.devIdx = lstMoniInfo[mIndex].iMIdx;
				Gbt_rgbInfo.ledMode = lstMoniInfo[mIndex].zone_1.ledMode;
				Gbt_rgbInfo.ledColor0 = lstMoniInfo[mIndex].zone_1.ledColor0;
				Gbt_rgbInfo.briLv = lstMoniInfo[mIndex].zone_1.briLv;
				Gbt_rgbInfo.spLv = lstMoniInfo[mIndex].zone_1.spLv;
				lstLedParam.Add(Gbt_rgbInfo);
			}
		}
		/// <summary>
		/// Copies loaded profile values into the current monitor's zones; devIdx is never taken
		/// from the profile. For a two-zone monitor, a profile with fewer than 2 entries is
		/// ignored.
		/// </summary>
		private void ProfToMoniInfo(List<ProfileFormat> lstProf)
		{
			if (lstMoniInfo.Count == 0) return;
			if (lstMoniInfo[mIndex].iType == 0)
			{
				if (lstProf.Count < 2)
					return;
				lstMoniInfo[mIndex].zone_0.ledMode = lstProf[0].ledMode;
				lstMoniInfo[mIndex].zone_0.ledColor0 = lstProf[0].ledColor0;
				lstMoniInfo[mIndex].zone_0.briLv = lstProf[0].briLv;
				lstMoniInfo[mIndex].zone_0.spLv = lstProf[0].spLv;
				lstMoniInfo[mIndex].zone_1.ledMode = lstProf[1].ledMode;
				lstMoniInfo[mIndex].zone_1.ledColor0 = lstProf[1].ledColor0;
				lstMoniInfo[mIndex].zone_1.briLv = lstProf[1].briLv;
				lstMoniInfo[mIndex].zone_1.spLv = lstProf[1].spLv;

			}
			else
			{
				// Other types read only the first profile entry, and any extra entries are not
				// used.
				lstMoniInfo[mIndex].zone_0.ledMode = lstProf[0].ledMode;
				lstMoniInfo[mIndex].zone_0.ledColor0 = lstProf[0].ledColor0;
				lstMoniInfo[mIndex].zone_0.briLv = lstProf[0].briLv;
				lstMoniInfo[mIndex].zone_0.spLv = lstProf[0].spLv;

			}

		}
		/// <summary>
		/// Enables all four editing controls or dims them all to half opacity.
		/// </summary>
		private void EnableControl(bool bEnable = true)
		{
			if (bEnable)
			{
				Pattern_Obj.IsEnabled = true;
				Pattern_Obj.Opacity = 1;
				ColorPickerObj.IsEnabled = true;
				ColorPickerObj.Opacity = 1;
				S_Args.IsEnabled = true;
				S_Args.Opacity = 1;
				B_Args.IsEnabled = true;
				B_Args.Opacity = 1;
				return;
			}
				
			Pattern_Obj.IsEnabled = false;
			Pattern_Obj.Opacity = 0.5;
			ColorPickerObj.IsEnabled = false;
			ColorPickerObj.Opacity = 0.5;
			S_Args.IsEnabled = false;
			S_Args.Opacity = 0.5;
			B_Args.IsEnabled = false;
			B_Args.Opacity = 0.5;
		}
		/// <summary>
		/// Bit 0 enables speed, bit 1 brightness and bit 2 colour, and the pattern buttons are
		/// always enabled. For example, 6 (binary 110) enables brightness and colour, 5 speed and
		/// colour, 7 all three, 3 speed and brightness, and 0 none.
		/// </summary>
		private void EnableControl(int En_bit /*0-Sp, 1-Bri, 2-color*/)
		{
			Pattern_Obj.IsEnabled = true;
			Pattern_Obj.Opacity = 1;
			S_Args.IsEnabled = ((En_bit & 0x1)==1) ? true : false;
			S_Args.Opacity = S_Args.IsEnabled ? 1 : 0.5;
			B_Args.IsEnabled = ((En_bit & 0x2)==2) ? true : false;
			B_Args.Opacity = B_Args.IsEnabled ? 1 : 0.5;
			ColorPickerObj.IsEnabled = ((En_bit & 0x4)==4) ? true : false;
			ColorPickerObj.Opacity = ColorPickerObj.IsEnabled ? 1 : 0.5;
		}
		/// <summary>
		/// Only the opacity changes. Clicks are still gated by bSupport in the mouse handlers, not
		/// by this dimming.
		/// </summary>
		private void EnableAreaImageBtn(bool bEnabled = true)
		{
			if (bEnabled)
			{
				img_left_wing.Opacity = 1;
				img_right_wing.Opacity = 1;
				img_seltevia.Opacity = 1;
				
				return;
			}
			img_left_wing.Opacity = 0.5;
			img_right_wing.Opacity = 0.5;
			img_seltevia.Opacity = 0.5;

		}
		/// <summary>
		/// Paints the two-zone drawing's Seltevia rectangle, with the rainbow gradient from the
		/// resources or a solid brush converted from uColor.
		/// </summary>
		private void SetSelteviaAreaColor(uint uColor, bool bSetRainbowColor = false)
		{
			if (bSetRainbowColor)
			{
				rect_seltevia.Fill = (LinearGradientBrush)FindResource("rainbow_brush");
				return;
			}

			SolidColorBrush color_brush = new SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color(uColor));
			rect_seltevia.Fill = color_brush;
		}
		/// <summary>
		/// Left and right wing rectangles always get the same brush.
		/// </summary>
		private void SetWingAreaColor(uint uColor, bool bSetRainbowColor = false)
		{
			if (bSetRainbowColor)
			{
				rect_left_wing.Fill = rect_right_wing.Fill = (LinearGradientBrush)FindResource("rainbow_brush");
				return;
			}

			SolidColorBrush color_brush = new SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color(uColor));
			rect_left_wing.Fill = rect_right_wing.Fill = color_brush;
		}
		/// <summary>
		/// Same as the zone painters, but for the single bar used by NewUI.
		/// </summary>
		private void SetAreaColor(uint uColor, bool bSetRainbowColor = false)
		{
			if (bSetRainbowColor)
			{
				UIrect_seltevia.Fill = (LinearGradientBrush)FindResource("rainbow_brush");
				return;
			}
			SolidColorBrush color_brush = new SolidColorBrush(Color_Setting_Usercontrol.Color_Fun.Int_To_Color(uColor));
			UIrect_seltevia.Fill = color_brush;
		}
		/// <summary>
		/// Picks the button image by mode; any mode not listed falls to STATIC. The wing call
		/// updates both wing images together.
		/// </summary>
		private void ChangeImg(LightArea ar, PatternType p)
		{
			// Only Seltevia and Wing are handled. For Both, no image changes.
			if (ar == LightArea.Seltevia)
			{
				switch (p)
				{
					case PatternType.PT_OFF:
						img_seltevia.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_OFF.png"));
						break;
					case PatternType.PT_PULSE:
						img_seltevia.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_PULSE.png"));
						break;
					case PatternType.PT_FLASH:
						img_seltevia.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_FLASH.png"));
						break;
					case PatternType.PT_LIGHTNING:      //DUAL FLASH
						img_seltevia.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_DuoFlash.png"));
						break;
					case PatternType.PT_RAINBOW1:
						img_seltevia.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_CYCLE.png"));
						break;
					case PatternType.PT_ON:
					case PatternType.PT_BREATH:
					case PatternType.PT_SPECTRUM:
					case PatternType.PT_EXT_OFF:
					case PatternType.PT_XMASL_ON:
					case PatternType.PT_XMASL_OFF:
					default:
						img_seltevia.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_STATIC.png"));
						break;
				}
			}
			else if (ar == LightArea.Wing)
			{
				switch (p)
				{
					case PatternType.PT_OFF:
						img_left_wing.Source = img_right_wing.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_OFF.png"));
						break;
					case PatternType.PT_PULSE:
						img_left_wing.Source = img_right_wing.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_PULSE.png"));
						break;
					case PatternType.PT_FLASH:
						img_left_wing.Source = img_right_wing.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_FLASH.png"));
						break;
					case PatternType.PT_LIGHTNING:      //DUAL FLASH
						img_left_wing.Source = img_right_wing.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_DuoFlash.png"));
						break;
					case PatternType.PT_RAINBOW1:
						img_left_wing.Source = img_right_wing.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_CYCLE.png"));
						break;
					case PatternType.PT_ON:
					case PatternType.PT_BREATH:
					case PatternType.PT_SPECTRUM:
					case PatternType.PT_EXT_OFF:
					case PatternType.PT_XMASL_ON:
					case PatternType.PT_XMASL_OFF:
					default:
						img_left_wing.Source = img_right_wing.Source = new BitmapImage(new Uri("pack://application:,,,/GBT_rgbMonitor_UC;component/Images/click/button_STATIC.png"));
						break;
				 }
			}
		}
		/// <summary>
		/// Builds the pattern button list: eight shared patterns, seven wing-only Digital patterns
		/// when the area is Wing, and OFF last. That gives 9 buttons for Seltevia or Both and 16
		/// for Wing.
		/// </summary>
		private void LoadPatternBtn(LightArea _area = LightArea.Seltevia)
		{
			if (lstPattBtn.Count != 0)
				lstPattBtn.Clear();
			// Non-two-zone monitors always get the wing list, so they offer all 16 patterns
			// whatever area is passed.
			if (lstMoniInfo.Count > mIndex && lstMoniInfo[mIndex].iType == 1)
				_area = LightArea.Wing;

			Pattern_Info pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_ON;			//Pattern Type
			pt.PatternName = "STATIC";
			lstPattBtn.Add(pt);

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_PULSE;			//Pattern Type
			pt.PatternName = "PULSE";
			lstPattBtn.Add(pt);

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_FLASH;			//Pattern Type
			pt.PatternName = "FLASH";
			lstPattBtn.Add(pt);

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_LIGHTNING;		//Pattern Type
			pt.PatternName = "DFLASH";
			lstPattBtn.Add(pt);

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_RAINBOW1;		//Pattern Type
			pt.PatternName = "CYCLE";
			lstPattBtn.Add(pt);

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_XMASL_ON;		//Pattern Type
			pt.PatternName = "MODE1";
			lstPattBtn.Add(pt);

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_XMASL_FLASH;	//Pattern Type
			pt.PatternName = "MODE2";
			lstPattBtn.Add(pt);

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_XMASL_CYCLE;	//Pattern Type
			pt.PatternName = "MODE3";
			lstPattBtn.Add(pt);

			// The test is equality, so Both (0x03) gets the shorter list without the wing-only
			// patterns.
			if (_area == LightArea.Wing)
			{
				pt = new Pattern_Info();
				pt.PatternType = (int)PatternType.PT_WING_BLINK;	//Pattern Type
				pt.PatternName = "DigitalA";
				lstPattBtn.Add(pt);

				pt = new Pattern_Info();
				pt.PatternType = (int)PatternType.PT_WING_FLICKER;	//Pattern Type
				pt.PatternName = "DigitalB";
				lstPattBtn.Add(pt);

				pt = new Pattern_Info();
				pt.PatternType = (int)PatternType.PT_WING_FLASH;	//Pattern Type
				pt.PatternName = "DigitalC";
				lstPattBtn.Add(pt);

				pt = new Pattern_Info();
				pt.PatternType = (int)PatternType.PT_WING_CYCLE;	//Pattern Type
				pt.PatternName = "DigitalD";
				lstPattBtn.Add(pt);

				pt = new Pattern_Info();
				pt.PatternType = (int)PatternType.PT_WING_FLICKER2;		//Pattern Type
				pt.PatternName = "DigitalE";
				lstPattBtn.Add(pt);

				pt = new Pattern_Info();
				pt.PatternType = (int)PatternType.PT_WING_CYCLE2;	//Pattern Type
				pt.PatternName = "DigitalF";
				lstPattBtn.Add(pt);

				pt = new Pattern_Info();
				pt.PatternType = (int)PatternType.PT_WING_CYCLING;	//Pattern Type
				pt.PatternName = "DigitalG";
				lstPattBtn.Add(pt);
			}

			pt = new Pattern_Info();
			pt.PatternType = (int)PatternType.PT_OFF;			//Pattern Type
			pt.PatternName = "OFF";
			lstPattBtn.Add(pt);

			// Assigning the whole collection lets the button control rebuild from the new list.
			Pattern_Obj.Pattern_List_Property = lstPattBtn;
		}
		private void UpdateUI()
		{
			if (lstMoniInfo.Count == 0) return;
			// Type 1 monitors draw one bar. Other types update the Seltevia and wing parts
			// separately and record each zone's mode for the area logic.
			if(lstMoniInfo[mIndex].iType == 1)
			{
				// The PT_XMASL_ON case shows the fixed value 0xff4000 instead of the stored
				// colour, and any mode not listed is drawn as rainbow.
				switch ((PatternType)lstMoniInfo[mIndex].zone_0.ledMode)
				{
					case PatternType.PT_OFF:
						SetAreaColor(0, false);
						break;
					case PatternType.PT_ON:
					case PatternType.PT_PULSE:
					case PatternType.PT_FLASH:
					case PatternType.PT_LIGHTNING:
						SetAreaColor((uint)lstMoniInfo[mIndex].zone_0.ledColor0, false);
						break;
					case PatternType.PT_RAINBOW1:
						SetAreaColor(0, true);
						break;
					case PatternType.PT_XMASL_ON:
						SetAreaColor(0xff4000, false);
						break;
					case PatternType.PT_WING_BLINK:
					case PatternType.PT_WING_FLICKER:
					case PatternType.PT_WING_FLASH:
					case PatternType.PT_WING_FLICKER2:
						SetAreaColor((uint)lstMoniInfo[mIndex].zone_0.ledColor0, false);
						break;
					default:
						SetAreaColor(0, true);
						break;
				}
				return;
			}
			// These fields are recorded here so the area logic elsewhere can tell which mode each
			// zone is in.
			seltevia_zone_patt = lstMoniInfo[mIndex].zone_0.ledMode;	//Seltevia lighting
			switch ((PatternType)lstMoniInfo[mIndex].zone_0.ledMode)
			{
				case PatternType.PT_OFF:
					ChangeImg(LightArea.Seltevia, (PatternType)seltevia_zone_patt);
					SetSelteviaAreaColor(0, false);
					break;
				case PatternType.PT_ON:
				case PatternType.PT_PULSE:
				case PatternType.PT_FLASH:
				case PatternType.PT_LIGHTNING:
					ChangeImg(LightArea.Seltevia, (PatternType)seltevia_zone_patt);
					SetSelteviaAreaColor((uint)lstMoniInfo[mIndex].zone_0.ledColor0, false);
					break;
				case PatternType.PT_RAINBOW1:
					ChangeImg(LightArea.Seltevia, PatternType.PT_RAINBOW1);
					SetSelteviaAreaColor(0, true);
					break;
				case PatternType.PT_XMASL_ON:
					// XMASL_ON uses the STATIC image and the fixed 0xff4000 colour, whatever
					// colour is stored.
					ChangeImg(LightArea.Seltevia, PatternType.PT_ON);
					SetSelteviaAreaColor(0xff4000, false);
					break;
				default:
					ChangeImg(LightArea.Seltevia, PatternType.PT_ON);
					SetSelteviaAreaColor(0, true);
					break;
			}
			// Unlike the Seltevia switch, the wing switch also handles the Digital wing patterns,
			// drawn with the stored colour and the STATIC image.
			wing_zone_patt = lstMoniInfo[mIndex].zone_1.ledMode;    //Wing lighting
			switch ((PatternType)lstMoniInfo[mIndex].zone_1.ledMode)
			{
				case PatternType.PT_OFF:
					ChangeImg(LightArea.Wing, (PatternType)wing_zone_patt);
					SetWingAreaColor(0, false);
					break;
				case PatternType.PT_ON:
				case PatternType.PT_PULSE:
				case PatternType.PT_FLASH:
				case PatternType.PT_LIGHTNING:
					ChangeImg(LightArea.Wing, (PatternType)wing_zone_patt);
					SetWingAreaColor((uint)lstMoniInfo[mIndex].zone_1.ledColor0, false);
					break;
				case PatternType.PT_RAINBOW1:
					ChangeImg(LightArea.Wing, PatternType.PT_RAINBOW1);
					SetWingAreaColor(0, true);
					break;
				case PatternType.PT_XMASL_ON:
					ChangeImg(LightArea.Wing, PatternType.PT_ON);
					SetWingAreaColor(0xff4000, false);
					break;
				case PatternType.PT_WING_BLINK:
				case PatternType.PT_WING_FLICKER:
				case PatternType.PT_WING_FLASH:
				case PatternType.PT_WING_FLICKER2:
					ChangeImg(LightArea.Wing, PatternType.PT_ON);
					SetWingAreaColor((uint)lstMoniInfo[mIndex].zone_1.ledColor0, false);
					break;
				default:
					ChangeImg(LightArea.Wing, PatternType.PT_ON);
					SetWingAreaColor(0, true);
					break;
			}
		}
		/// <summary>
		/// Sets select_area, highlights the chosen part at full opacity and dims the other to 0.5,
		/// then reloads the pattern list and control values.
		/// </summary>
		private void SelectArea(LightArea _area)
		{
			select_area = _area;
			// Both is tested first because it also passes the Seltevia bit test below.
			if (_area == LightArea.Both)
			{
				img_seltevia.Opacity = 1;
				rect_seltevia.Opacity = 1;
				img_left_wing.Opacity = img_right_wing.Opacity = 1;
				rect_left_wing.Opacity = rect_right_wing.Opacity = 1;
			}
			else if((_area & LightArea.Seltevia)==LightArea.Seltevia)
			{
				img_seltevia.Opacity = 1;
				rect_seltevia.Opacity = 1;
				img_left_wing.Opacity = img_right_wing.Opacity = 0.5;
				rect_left_wing.Opacity = rect_right_wing.Opacity = 0.5;
			}
			else if ((_area & LightArea.Wing) == LightArea.Wing)
			{
				img_left_wing.Opacity = img_right_wing.Opacity = 1;
				rect_left_wing.Opacity = rect_right_wing.Opacity = 1;
				img_seltevia.Opacity = 0.5;
				rect_seltevia.Opacity = 0.5;
			}
			LoadPatternBtn(select_area);
			LoadRgbSetting(select_area);
		}
		/// <summary>
		/// Puts the stored mode, colour and levels of the chosen zone or zones into the buttons,
		/// picker and sliders. It also enables the controls for that mode and repaints the zones.
		/// The area is ignored for single-zone monitors, which always use zone_0.
		/// </summary>
		private void LoadRgbSetting(LightArea _area)
		{
			if (lstMoniInfo.Count == 0) return;
			if (lstMoniInfo[mIndex].iType == 0)
			{
				if ((_area & LightArea.Seltevia) == LightArea.Seltevia)
				{
					// For Both, the wing block runs after this one, so the selected button ends up
					// showing the wing mode.
					Pattern_Obj.Set_But_Selected(lstMoniInfo[mIndex].zone_0.ledMode);	//Set Selected Btn
					PatternType pt = (PatternType)lstMoniInfo[mIndex].zone_0.ledMode;
					uint uiColor = (uint)lstMoniInfo[mIndex].zone_0.ledColor0;          
					int iSp = lstMoniInfo[mIndex].zone_0.spLv;                          
					int iBri = lstMoniInfo[mIndex].zone_0.briLv;                        
					switch (pt)
					{
						case PatternType.PT_OFF:
							// OFF and the XMASL modes disable every editor, so only the pattern
							// buttons respond.
							EnableControl(0);
							SetSelteviaAreaColor(0, false);
							break;
						case PatternType.PT_ON:
							// PT_ON passes 6 (brightness and colour), PULSE 5 (speed and colour),
							// FLASH and LIGHTNING 7 (all), and RAINBOW1 3 (speed and brightness).
							EnableControl(6);                                           
							ColorPickerObj.SetColor(uiColor);                           
							B_Args.Value = iBri;                                        
							SetSelteviaAreaColor(uiColor, false);                          
							break;
						case PatternType.PT_PULSE:
							EnableControl(5);                                           
							ColorPickerObj.SetColor(uiColor);                           
							S_Args.Value = iSp;                                         
							SetSelteviaAreaColor(uiColor, false);                          
							break;
						case PatternType.PT_FLASH:
						case PatternType.PT_LIGHTNING:
							EnableControl(7);                                           
							ColorPickerObj.SetColor(uiColor);                           
							B_Args.Value = iBri;                                        
							S_Args.Value = iSp;                                         
							SetSelteviaAreaColor(uiColor, false);                          
							break;
						case PatternType.PT_RAINBOW1:
							EnableControl(3);                                           
							B_Args.Value = iBri;                                        
							S_Args.Value = iSp;                                         
							SetSelteviaAreaColor(0, true);                                 
							break;
						case PatternType.PT_XMASL_ON:
							EnableControl(0);                                           
							SetSelteviaAreaColor(0xff4000, false);                         
							break;
						case PatternType.PT_XMASL_FLASH:
						case PatternType.PT_XMASL_CYCLE:
							EnableControl(0);
							SetSelteviaAreaColor(0, true);
							break;
						// Modes not listed, such as the wing-only patterns on this zone, leave the
						// controls and drawing unchanged.
						default:
							break;
					}
				}
				// For Both, this block runs after the Seltevia block, so the shared picker and
				// sliders end up showing the wing values.
				if ((_area & LightArea.Wing) == LightArea.Wing)
				{
					Pattern_Obj.Set_But_Selected(lstMoniInfo[mIndex].zone_1.ledMode);	//Set Selected Btn
					PatternType pt = (PatternType)lstMoniInfo[mIndex].zone_1.ledMode;
					uint uiColor = (uint)lstMoniInfo[mIndex].zone_1.ledColor0;          
					int iSp = lstMoniInfo[mIndex].zone_1.spLv;                          
					int iBri = lstMoniInfo[mIndex].zone_1.briLv;                        

					switch (pt)
					{
						case PatternType.PT_OFF:
							EnableControl(0);                                           
							SetWingAreaColor(0, false);                                 
							break;
						case PatternType.PT_ON:
							EnableControl(6);                                           
							ColorPickerObj.SetColor(uiColor);                           
							B_Args.Value = iBri;                                        
							SetWingAreaColor(uiColor, false);                           
							break;
						case PatternType.PT_PULSE:
							EnableControl(5);                                           
							ColorPickerObj.SetColor(uiColor);                           
							S_Args.Value = iSp;                                         
							SetWingAreaColor(uiColor, false);                           
							break;
						case PatternType.PT_FLASH:
						case PatternType.PT_LIGHTNING:
						case PatternType.PT_WING_BLINK:
						case PatternType.PT_WING_FLICKER:
						case PatternType.PT_WING_FLASH:
						case PatternType.PT_WING_FLICKER2:
							EnableControl(7);                                           
							ColorPickerObj.SetColor(uiColor);                           
							B_Args.Value = iBri;                                        
							S_Args.Value = iSp;                                         
							SetWingAreaColor(uiColor, false);                           
							break;
						case PatternType.PT_RAINBOW1:
						case PatternType.PT_WING_CYCLE:
						case PatternType.PT_WING_CYCLE2:
						case PatternType.PT_WING_CYCLING:
							EnableControl(3);                                           
							B_Args.Value = iBri;                                        
							S_Args.Value = iSp;                                         
							SetWingAreaColor(0, true);                                  
							break;
						case PatternType.PT_XMASL_ON:
							EnableControl(0);                                           
							SetWingAreaColor(0xff4000, false);                          
							break;
						case PatternType.PT_XMASL_FLASH:
						case PatternType.PT_XMASL_CYCLE:
							EnableControl(0);                                           
							SetWingAreaColor(0, true);                                  
							break;
						default:
							break;
					}
				}
				return;
			}
			else
			{
				// Single-zone monitors draw every XMASL mode as rainbow, including XMASL_ON,
				// unlike the two-zone drawing.
				Pattern_Obj.Set_But_Selected(lstMoniInfo[mIndex].zone_0.ledMode);	//Set Selected Btn
				PatternType pt = (PatternType)lstMoniInfo[mIndex].zone_0.ledMode;
				uint uiColor = (uint)lstMoniInfo[mIndex].zone_0.ledColor0;
				int iSp = lstMoniInfo[mIndex].zone_0.spLv;
				int iBri = lstMoniInfo[mIndex].zone_0.briLv;
				switch (pt)
				{
					case PatternType.PT_OFF:
						EnableControl(0);
						SetAreaColor(0, false);
						break;
					case PatternType.PT_ON:
						EnableControl(6);
						ColorPickerObj.SetColor(uiColor);
						B_Args.Value = iBri;
						SetAreaColor(uiColor, false);
						break;
					case PatternType.PT_PULSE:
						EnableControl(5);
						ColorPickerObj.SetColor(uiColor);
						S_Args.Value = iSp;
						SetAreaColor(uiColor, false);
						break;
					case PatternType.PT_FLASH:
					case PatternType.PT_LIGHTNING:
					case PatternType.PT_WING_BLINK:
					case PatternType.PT_WING_FLICKER:
					case PatternType.PT_WING_FLASH:
					case PatternType.PT_WING_FLICKER2:
						EnableControl(7);
						ColorPickerObj.SetColor(uiColor);
						B_Args.Value = iBri;
						S_Args.Value = iSp;
						SetAreaColor(uiColor, false);
						break;
					case PatternType.PT_RAINBOW1:
					case PatternType.PT_WING_CYCLE:
					case PatternType.PT_WING_CYCLE2:
					case PatternType.PT_WING_CYCLING:
						EnableControl(3);
						B_Args.Value = iBri;
						S_Args.Value = iSp;
						SetAreaColor(0, true);
						break;
					case PatternType.PT_XMASL_ON:
					case PatternType.PT_XMASL_FLASH:
					case PatternType.PT_XMASL_CYCLE:
						EnableControl(0);
						SetAreaColor(0, true);
						break;
					default:
						break;
				}
			}

		}
		/// <summary>
		/// Sends the current monitor's zone values and saves them into the selected profile. The
		/// LED list is serialized to JSON as szParam, then the whole command is serialized again
		/// and sent.
		/// </summary>
		private void SetLedEffect()
		{
			RgbCommon.RGB_Command rgbCmd = new RgbCommon.RGB_Command();

			// lstLedParam is rebuilt from lstMoniInfo first, so the send reflects the latest
			// edits.
			GetCurrLedParam();

			try
			{
				rgbCmd.szCmd = "set_adv";
				rgbCmd.szParam = Json_Fun.Get_Json_String(lstLedParam, typeof(List<LEDParam>));


				GBT_Comm_Fun.Device_Capability_Desp GbtDev_in;
				string szIn = Json_Fun.Get_Json_String(rgbCmd, typeof(RgbCommon.RGB_Command));
				rgbMon.Get_SetCapability(szIn, out GbtDev_in);

				// This runs only after the send returns without an exception. If the send throws,
				// the profile is not updated.
				UpdateProfile();
			}
			catch (Exception ex)
			{
				LogFile.wrLog("[ex582]: " + ex.Message);
			}
		}
		/// <summary>
		/// Sends the given list as "set_adv_notrecord" and does not call UpdateProfile, so the
		/// stored profile stays unchanged.
		/// </summary>
		private void SetLedEffect(List<LEDParam> leds)
		{
			RgbCommon.RGB_Command rgbCmd = new RgbCommon.RGB_Command();

			try
			{
				rgbCmd.szCmd = "set_adv_notrecord";
				rgbCmd.szParam = Json_Fun.Get_Json_String(leds, typeof(List<LEDParam>));


				GBT_Comm_Fun.Device_Capability_Desp GbtDev_in;
				string szIn = Json_Fun.Get_Json_String(rgbCmd, typeof(RgbCommon.RGB_Command));
				rgbMon.Get_SetCapability(szIn, out GbtDev_in);

			}
			catch (Exception ex)
			{
				LogFile.wrLog("[ex582]: " + ex.Message);
			}
		}
		
		#endregion
		#region Events
		/// <summary>
		/// Applies a clicked pattern to the zone or zones that select_area names, keeps the two
		/// zones consistent about XMASL modes, and then sends the result. The range tests count
		/// every PatternType value from PT_XMASL_ON to PT_XMASL_CYCLE as an XMASL mode.
		/// </summary>
		private void UserControl1_OnPatternChange(object sender, PatternEvent e)
		{
			bool bChkWBlack = false;
			if (lstMoniInfo.Count == 0) return;
			if (lstMoniInfo[mIndex].iType == 0)
			{
				if (select_area == LightArea.Seltevia)
				{

					// An XMASL pattern picked on Seltevia is copied to the wing zone too, and the
					// area becomes Both, because these modes cover both zones.
					if (e.Pattern_Type >= (int)PatternType.PT_XMASL_ON && e.Pattern_Type <= (int)PatternType.PT_XMASL_CYCLE)
					{
						lstMoniInfo[mIndex].zone_1.ledMode = wing_zone_patt = e.Pattern_Type;
						// PT_XMASL_ON also forces the fixed colour 0xff4000 on both zones.
						// bChkWBlack carries this to the Seltevia zone below.
						if (e.Pattern_Type == (int)PatternType.PT_XMASL_ON)
						{
							bChkWBlack = true;
							lstMoniInfo[mIndex].zone_1.ledColor0 = 0xff4000;
						}
						ChangeImg(LightArea.Wing, (PatternType)e.Pattern_Type);
						LoadRgbSetting(LightArea.Wing);
						img_left_wing.Opacity = img_right_wing.Opacity = 1;
						rect_left_wing.Opacity = rect_right_wing.Opacity = 1;
						select_area = LightArea.Both;
					}
					else if (wing_zone_patt >= (int)PatternType.PT_XMASL_ON && wing_zone_patt <= (int)PatternType.PT_XMASL_CYCLE)
					{
						// Leaving XMASL on Seltevia while the wing is still in XMASL moves the
						// wing to RAINBOW1. For example, with the wing in MODE2, picking PULSE on
						// Seltevia gives PULSE and CYCLE.
						lstMoniInfo[mIndex].zone_1.ledMode = wing_zone_patt = (int)PatternType.PT_RAINBOW1;
						ChangeImg(LightArea.Wing, PatternType.PT_RAINBOW1);
						LoadRgbSetting(LightArea.Wing);
					}
					lstMoniInfo[mIndex].zone_0.ledMode = seltevia_zone_patt = e.Pattern_Type;
					if (bChkWBlack)
					{
						lstMoniInfo[mIndex].zone_0.ledColor0 = 0xff4000;
					}
					ChangeImg(LightArea.Seltevia, (PatternType)e.Pattern_Type);
					// select_area may be Both here after the XMASL branch, and then both zones are
					// redrawn.
					LoadRgbSetting(select_area);
				}
				else if (select_area == LightArea.Wing)
				{

					if (e.Pattern_Type >= (int)PatternType.PT_XMASL_ON && e.Pattern_Type <= (int)PatternType.PT_XMASL_CYCLE)
					{
						// Switching to Seltevia's list hides the wing-only patterns while both
						// zones share an XMASL mode.
						LoadPatternBtn(LightArea.Seltevia);
						// The wing branch mirrors the Seltevia branch with the zones swapped.
						lstMoniInfo[mIndex].zone_0.ledMode = seltevia_zone_patt = e.Pattern_Type;
						if (e.Pattern_Type == (int)PatternType.PT_XMASL_ON)
						{
							bChkWBlack = true;
							lstMoniInfo[mIndex].zone_0.ledColor0 = 0xff4000;
						}
						ChangeImg(LightArea.Seltevia, (PatternType)e.Pattern_Type);
						LoadRgbSetting(LightArea.Seltevia);
						img_seltevia.Opacity = 1;
						rect_seltevia.Opacity = 1;
						select_area = LightArea.Both;
					}
					else if (seltevia_zone_patt >= (int)PatternType.PT_XMASL_ON && seltevia_zone_patt <= (int)PatternType.PT_XMASL_CYCLE)
					{
						lstMoniInfo[mIndex].zone_0.ledMode = seltevia_zone_patt = (int)PatternType.PT_RAINBOW1;
						ChangeImg(LightArea.Seltevia, PatternType.PT_RAINBOW1);
						LoadRgbSetting(LightArea.Seltevia);
					}
					lstMoniInfo[mIndex].zone_1.ledMode = wing_zone_patt = e.Pattern_Type;
					if (bChkWBlack)
					{
						lstMoniInfo[mIndex].zone_1.ledColor0 = 0xff4000;
					}
					ChangeImg(LightArea.Wing, (PatternType)e.Pattern_Type);
					LoadRgbSetting(select_area);
				}
				else
				{
					// With Both selected, both zones get the same pattern. XMASL_ON forces the
					// fixed colour on both, and otherwise the wing copies the Seltevia colour.
					lstMoniInfo[mIndex].zone_0.ledMode = seltevia_zone_patt = e.Pattern_Type;
					if (e.Pattern_Type == (int)PatternType.PT_XMASL_ON)
					{
						bChkWBlack = true;
					}
					ChangeImg(LightArea.Seltevia, (PatternType)e.Pattern_Type);
					ChangeImg(LightArea.Wing, (PatternType)e.Pattern_Type);
					lstMoniInfo[mIndex].zone_1.ledMode = wing_zone_patt = e.Pattern_Type;
					if (bChkWBlack)
					{
						lstMoniInfo[mIndex].zone_1.ledColor0 = lstMoniInfo[mIndex].zone_0.ledColor0 = 0xff4000;
					}
					else
					{
						// With Both selected, the wing zone copies the Seltevia zone's colour,
						// brightness and speed, so the two zones stay identical.
						lstMoniInfo[mIndex].zone_1.ledColor0 = lstMoniInfo[mIndex].zone_0.ledColor0;
					}
					lstMoniInfo[mIndex].zone_1.briLv = lstMoniInfo[mIndex].zone_0.briLv;
					lstMoniInfo[mIndex].zone_1.spLv = lstMoniInfo[mIndex].zone_0.spLv;
					// Two separate calls run the Seltevia block, then the wing block, so the
					// shared controls end up showing wing values.
					LoadRgbSetting(LightArea.Seltevia);
					LoadRgbSetting(LightArea.Wing);
				}
			}
			else
			{
				// Single-zone monitors only store the mode in zone_0 and reload its controls,
				// since no area logic applies.
				lstMoniInfo[mIndex].zone_0.ledMode =  e.Pattern_Type;
				LoadRgbSetting(LightArea.Seltevia);
			}
			// Every branch ends by sending, which also saves the selected profile.
			SetLedEffect();
		}
		/// <summary>
		/// Stores the picked colour in the zone or zones that select_area names, or in zone_0 for
		/// type 1, repaints them and sends. Colour values are stored as int through a plain cast.
		/// </summary>
		private void ucColorPicker_OnColorChange(object sender, Color_Setting_Usercontrol.ColorEvent e)
		{
			if (lstMoniInfo.Count == 0) return;
			if (lstMoniInfo[mIndex].iType == 1)
			{
				lstMoniInfo[mIndex].zone_0.ledColor0 = (int)e.Color_Value;
				SetAreaColor(e.Color_Value, false);
			}
			else
			{
				if (select_area == LightArea.Seltevia || select_area == LightArea.Both)
				{
					lstMoniInfo[mIndex].zone_0.ledColor0 = (int)e.Color_Value;
					SetSelteviaAreaColor(e.Color_Value, false);
				}
				if (select_area == LightArea.Wing || select_area == LightArea.Both)
				{
					lstMoniInfo[mIndex].zone_1.ledColor0 = (int)e.Color_Value;
					SetWingAreaColor(e.Color_Value, false);
				}
			}
			SetLedEffect();
		}
		/// <summary>
		/// Only the sliders named B_Args and S_Args are handled. The new value goes into the zones
		/// that select_area names, and type 1 monitors always write zone_0, whatever select_area
		/// is.
		/// </summary>
		private void Bri_Sp_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			Pattern_Args_Usercontrol.Pattern_Args pa = sender as Pattern_Args_Usercontrol.Pattern_Args;
			if (pa == null) return;
			if (lstMoniInfo.Count == 0) return;
			switch (pa.Name)
			{
				case "B_Args":

					if (select_area == LightArea.Seltevia || select_area == LightArea.Both)
					{
						// Brightness is stored as twice the slider value minus one. For example, 1
						// becomes 1 and 5 becomes 9; speed is stored unchanged.
						lstMoniInfo[mIndex].zone_0.briLv = ((int)e.NewValue) * 2 - 1;
					}
					if (select_area == LightArea.Wing || select_area == LightArea.Both)
					{
						lstMoniInfo[mIndex].zone_1.briLv = ((int)e.NewValue)*2-1;
					}
					if (lstMoniInfo[mIndex].iType == 1)
						lstMoniInfo[mIndex].zone_0.briLv = ((int)e.NewValue) * 2 - 1;
					break;
				case "S_Args":
					if (select_area == LightArea.Seltevia || select_area == LightArea.Both)
					{
						lstMoniInfo[mIndex].zone_0.spLv = (int)e.NewValue;
					}
					if (select_area == LightArea.Wing || select_area == LightArea.Both)
					{
						lstMoniInfo[mIndex].zone_1.spLv = (int)e.NewValue;
					}
					if (lstMoniInfo[mIndex].iType == 1)
						lstMoniInfo[mIndex].zone_0.spLv = (int)e.NewValue;
					break;
			}
			SetLedEffect();
		}
		private void img_MouseEnter(object sender, MouseEventArgs e)
		{
			if (this.bSupport == false) return;
			this.Cursor = Cursors.Hand;
		}
		private void img_MouseLeave(object sender, MouseEventArgs e)
		{
			this.Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// Records which image the press started on, so the release handler reacts only to a full
		/// click on one image.
		/// </summary>
		private void img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Image img = sender as Image;
			if (img == null) return;
			if (this.bSupport == false) return;
			imgBtn_down = img.Name;
		}
		private void img_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Image img = sender as Image;
			if (img == null) return;
			if (this.bSupport == false) return;
			if (img.Name != imgBtn_down) return;
			
			// Both wing images select Wing, since any image not named img_seltevia falls to the
			// else branch.
			if (img.Name == "img_seltevia")
				SelectArea(LightArea.Seltevia);
			else
				SelectArea(LightArea.Wing);
		}
		#endregion
		/// <summary>
		/// Attached in Initial to every capability event. It reads the descriptor fields and
		/// discards them.
		/// </summary>
		private void GbtMB_Capability_Event_Handler(GBT_Comm_Fun.Device_Capability_Desp Eventargs)
		{
			_ = Eventargs.Support_Flag;
			_ = Eventargs.Device_ID;
			_ = Eventargs.Device_Category_ID;
			_ = Eventargs.Device_Desp_Name;
		}
		// Configuration DP
		#region Variables
		public static readonly DependencyProperty ConfigurationProperty =
			DependencyProperty.Register("Configuration",
										typeof(List<ProfileFormat>),
										typeof(ucRGB_Monitor),
										new PropertyMetadata(new List<ProfileFormat>(), OnConfigurationPropertyChanged));

		/// <summary>
		/// Holds the last profile values loaded or saved. The export handler writes exactly this
		/// list to XML.
		/// </summary>
		private List<ProfileFormat> Configuration
		{
			get
			{
				return (List<ProfileFormat>)GetValue(ConfigurationProperty);
			}
			set
			{
				SetValue(ConfigurationProperty, value);
			}
		}

		private string CurrentPath = "";
		private string imgBtn_down = "img_seltevia";
		private string sCultureName = "en-US";

		/// <summary>
		/// Set by Initial from IsSupport. The image mouse handlers ignore input while it is false,
		/// and the resume loop repeats until it is true.
		/// </summary>
		private bool bSupport = false;          //Check if capability is supported.
		/// <summary>
		/// Set just before ucProfCombobox.SelectedIndex is assigned in code, so the
		/// SelectionChanged event that follows skips reloading a profile.
		/// </summary>
		private bool bTriggerBySetSelectedIndex = false;
		private bool bLedEffectLoaded = false;  //Check if loading SetLedEffect.
		/// <summary>
		/// True from resume until the sync-device branch of the resume lambda clears it. During
		/// that time SyncRGB stores incoming colours in keepiColor.
		/// </summary>
		private bool bResumeByStandy = false;

		/// <summary>
		/// Last sync colour received during resume, replayed once and then reset to 0; 0 means none
		/// is pending.
		/// </summary>
		private uint keepiColor = 0;

		private MONT_RGB_Capability.MONT_RGB_Cap rgbMon;
		/// <summary>
		/// Button data handed to Pattern_Obj, rebuilt by LoadPatternBtn.
		/// </summary>
		private ObservableCollection<Pattern_But_Usercontrol.Pattern_Info> lstPattBtn = new ObservableCollection<Pattern_But_Usercontrol.Pattern_Info>();
		private List<MontInfo> lstMoniInfo = new List<MontInfo>();
		private List<GBT_Comm_Fun.Device_Capability_Desp> lstDCD = new List<GBT_Comm_Fun.Device_Capability_Desp>();
		private List<int> lstSycnDevs = new List<int>();
		private List<LEDParam> lstLedParam = new List<LEDParam>();
		private List<LEDParam> lstLedParamStandbyUsed = new List<LEDParam>();
		/// <summary>
		/// Profile store opened for the App_GBT_MonitorRGBLED application type. Every profile read,
		/// write, copy and remove goes through it.
		/// </summary>
		private ICFunctionPreference<ProfileFormat> m_profileManager = new ICFunctionPreference<ProfileFormat>(ICAPPTypes.App_GBT_MonitorRGBLED);

		#endregion
		#region Events Handler(OnConfigurationPropertyChanged)
		/// <summary>
		/// Callback for the Configuration property. It only casts the new value and logs if the
		/// cast throws.
		/// </summary>
		private static void OnConfigurationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ucRGB_Monitor control = obj as ucRGB_Monitor;
			if (control == null)
				return;

			try
			{
				List<ProfileFormat> profileFormatItems = (List<ProfileFormat>)args.NewValue;

			}
			catch (Exception ex)
			{
				LogFile.wrLog("[ex5566]: OnConfigurationPropertyChanged(), " + ex.Message);
			}
		}
		#endregion
		#region Profile

		/// <summary>
		/// Fills the caller's list with the stored profile index entries after clearing it. A null
		/// list or null manager returns without reading.
		/// </summary>
		private void RetrieveProfileIndexTable(ref List<ICFileInfoIndex> pUserConfiguration)
		{
			if (pUserConfiguration == null)
				return;

			if (pUserConfiguration.Count > 0)
				pUserConfiguration.Clear();

			if (m_profileManager == null)
				return;

			m_profileManager.Read(ref pUserConfiguration);
		}
		/// <summary>
		/// Loads one profile's values. The out list is always a new list, and it stays empty with
		/// false returned when the item or manager is null.
		/// </summary>
		private bool RetrieveProfileConfig(ICFileInfoIndex sourceItem, out List<ProfileFormat> pCurrentConfig)
		{
			bool bResult = false;
			pCurrentConfig = new List<ProfileFormat>();

			if (sourceItem == null)
				return bResult;

			if (m_profileManager == null)
				return bResult;

			bResult = m_profileManager.ReadProfile(sourceItem, ref pCurrentConfig);

			return bResult;
		}
		/// <summary>
		/// Writes the values under the given index entry through m_profileManager.Add, and returns
		/// false without writing when newConfig is null.
		/// </summary>
		private bool UpdateProfileIndexTable(ICFileInfoIndex newFileInfoIndex, List<ProfileFormat> newConfig)
		{
			bool bResult = false;

			if (newConfig == null)
				return bResult;

			if (m_profileManager == null)
				return bResult;

			bResult = m_profileManager.Add(newFileInfoIndex, newConfig);

			return bResult;
		}
		/// <summary>
		/// Converts lstLedParam into profile entries, with ledColor1 and ledColor2 set to 0, and
		/// stores them in Configuration and the selected profile. With no selection it returns
		/// before storing anything.
		/// </summary>
		private void UpdateProfile()
		{
			List<ProfileFormat> pCurrentConfig = new List<ProfileFormat>();
			ICFileInfoIndex selectedProfile;
			
			foreach(LEDParam lp in lstLedParam)
			{
				ProfileFormat profile = new ProfileFormat();
				profile.ledMode = lp.ledMode;
				profile.ledColor0 = lp.ledColor0;
				profile.ledColor1 = profile.ledColor2 = 0;
				profile.spLv = lp.spLv;
				profile.briLv = lp.briLv;
				pCurrentConfig.Add(profile);
			}

			selectedProfile = this.ProfileGroupSelection;
			if (selectedProfile == null)
				return;

			this.Configuration = pCurrentConfig.ToList();
			this.UpdateProfileIndexTable(selectedProfile, pCurrentConfig);
		}
		/// <summary>
		/// Creates the first profile from lstLedParam, with KeyIndex 0, the description "Profile 1"
		/// and marked selected, and returns whether saving succeeded.
		/// </summary>
		private bool GenerateProfile(out List<ProfileFormat> pCurrentConfigs)
		{
			ICFileInfoIndex pTargetFileInfoIndex = null;
			pCurrentConfigs = new List<ProfileFormat>();

			for (int i = 0; i < this.lstLedParam.Count; i++)
			{
				ProfileFormat pFormat = new ProfileFormat
				{
					ledMode = this.lstLedParam[i].ledMode,
					ledColor0 = this.lstLedParam[i].ledColor0,
					spLv = this.lstLedParam[i].spLv,
					briLv = this.lstLedParam[i].briLv,
				};

				pCurrentConfigs.Add(pFormat);
			}

			pTargetFileInfoIndex = new ICFileInfoIndex();
			pTargetFileInfoIndex.KeyIndex = (int)0;
			pTargetFileInfoIndex.APPIndex = ICAPPTypes.App_GBT_MonitorRGBLED;
			pTargetFileInfoIndex.Description = string.Format("Profile {0}", pTargetFileInfoIndex.KeyIndex + 1);
			pTargetFileInfoIndex.IsSelected = true;

			return this.UpdateProfileIndexTable(pTargetFileInfoIndex, pCurrentConfigs);
		}
		/// <summary>
		/// Merges the stored index entries into the combobox list. An entry matched by primary key
		/// is updated in place, and an unmatched entry is inserted as a clone before the last
		/// combobox item. For example, with 3 items a new one goes to index 2.
		/// </summary>
		private void RefreshProfileInfos(List<ICFileInfoIndex> newUserConfiguration)
		{
			int sourceIndex = 0;
			int selectedIndex = 0;
			int emptyindex = 0;

			if (newUserConfiguration.Count == 0)
				return;

			if (this.ucProfCombobox.Configurations.Count > 0)
			{
				foreach (ICFileInfoIndex item in newUserConfiguration)
				{
					sourceIndex = ICFileInfoIndex.IndexOfPrimaryKey(this.ucProfCombobox.Configurations, item);
					if (sourceIndex >= 0)
					{
						this.ucProfCombobox.Configurations[sourceIndex].KeyIndex = item.KeyIndex;
						this.ucProfCombobox.Configurations[sourceIndex].APPIndex = item.APPIndex;
						this.ucProfCombobox.Configurations[sourceIndex].Description = item.Description;
						this.ucProfCombobox.Configurations[sourceIndex].CreatedTime = item.CreatedTime;
						this.ucProfCombobox.Configurations[sourceIndex].IsSelected = item.IsSelected;
						continue;
					}

					emptyindex = this.ucProfCombobox.Configurations.Count - 1;
					this.ucProfCombobox.Configurations.Insert(emptyindex, (ICFileInfoIndex)item.Clone());
				}
			}
			else
			{
				// An empty combobox list takes clones of every entry in order.
				foreach (ICFileInfoIndex item in newUserConfiguration)
				{
					this.ucProfCombobox.Configurations.Add((ICFileInfoIndex)item.Clone());
				}
			}

			// Falls back to the first entry when none is marked selected.
			selectedIndex = ICFileInfoIndex.IndexOfSelection(newUserConfiguration);
			if (selectedIndex < 0)
				selectedIndex = 0;

			// The flag is set before SelectedIndex changes, so the resulting SelectionChanged
			// returns early instead of reloading and resending a profile.
			this.bTriggerBySetSelectedIndex = true;
			this.ucProfCombobox.SelectedIndex = selectedIndex;
			if (this.ucProfCombobox.IsEnabledAddButton == false)
			{
				// The add button is only ever switched on here, never switched off.
				this.ucProfCombobox.IsEnabledAddButton = (this.ucProfCombobox.Configurations.Count > 0);
			}
		}
		private bool UpdateDescription4ProfileIndexTable(ICFileInfoIndex targetItem)
		{
			return m_profileManager.UpdateGroup(targetItem);
		}
		/// <summary>
		/// Copies a profile group through the manager and returns false without copying when either
		/// item or the manager is null.
		/// </summary>
		private bool CopyProfileIndexTable(ICFileInfoIndex sourceItem, ICFileInfoIndex destinationItem)
		{
			bool bResult = false;

			if (sourceItem == null || destinationItem == null)
				return bResult;

			if (m_profileManager == null)
				return bResult;

			bResult = m_profileManager.CopyGroup(sourceItem, destinationItem);

			return bResult;
		}
		/// <summary>
		/// Deletes each listed group, then marks currentItem selected and saves it, so a selection
		/// remains after the removal.
		/// </summary>
		private bool RemoveProfileIndexTable(ICFileInfoIndex currentItem, IList<ICFileInfoIndex> removeItems)
		{
			bool bResult = false;

			if (currentItem == null || removeItems == null || removeItems.Count == 0)
				return bResult;

			if (m_profileManager == null)
				return bResult;

			foreach (ICFileInfoIndex item in removeItems)
			{
				m_profileManager.RemoveGroup(item);
			}

			currentItem.IsSelected = true;
			bResult = m_profileManager.UpdateGroup(currentItem);

			return bResult;
		}
		/// <summary>
		/// Writes the current Configuration list to the chosen file as XML and logs any exception.
		/// </summary>
		private void ucProfCombobox_ExportBtnClick(object sender, ProfileExportButtonClickRoutedEventArgs e)
		{
			try
			{
				ICXmlGenerater.SerializeObjectToXML(this.Configuration, e.NewFilePath);
			}
			catch(Exception ex)
			{
				LogFile.wrLog("[ex687]: ucProfCombobox_ExportBtnClick(), " + ex.Message);
			}
		}
		/// <summary>
		/// Loads profile values from an XML file into the current monitor. The refresh is queued on
		/// the dispatcher, where the values are sent, saved into the selected profile, redrawn, and
		/// the area is chosen.
		/// </summary>
		private void ucProfCombobox_ImportBtnClick(object sender, ProfileImportButtonClickRoutedEventArgs e)
		{
			List<ProfileFormat> pCurrentConfigs = new List<ProfileFormat>();

			try
			{
				pCurrentConfigs = ICXmlGenerater.SerializeObjectFromXML<List<ProfileFormat>>(e.NewFilePath);
				ProfToMoniInfo(pCurrentConfigs);
				Dispatcher.BeginInvoke(new Action(() =>
				{
					//Refresh image and settings.
					SetLedEffect();
					UpdateUI();
					// Two-zone monitors pick Both or Wing from the wing mode, as in
					// UserControl_Loaded. Other monitors keep select_area and only reload the
					// buttons and controls.
					if (lstMoniInfo[mIndex].iType == 0)
					{
						PatternType p = (PatternType)wing_zone_patt;
						switch (p)
						{
							case PatternType.PT_XMASL_ON:
							case PatternType.PT_XMASL_FLASH:
							case PatternType.PT_XMASL_CYCLE:
								SelectArea(LightArea.Both);
								break;
							default:
								SelectArea(LightArea.Wing);
								break;
						}
					}
					else
					{
						LoadPatternBtn(select_area);
						LoadRgbSetting(select_area);
					}
				}));
			}
			catch (Exception ex)
			{
				LogFile.wrLog("[ex447]: ucProfCombobox_ImportBtnClick(), " + ex.Message);
			}
		}
		/// <summary>
		/// Saves an edited profile's description through UpdateGroup and marks the event handled.
		/// </summary>
		private void ucProfCombobox_EditBtnClick(object sender, ProfileEditButtonClickRoutedEventArgs e)
		{
			if (e.NewItem == null)
				return;

			this.UpdateDescription4ProfileIndexTable(e.NewItem);

			e.Handled = true;
		}
		/// <summary>
		/// Copies the source profile into the new destination entry created by the combobox.
		/// </summary>
		private void ucProfCombobox_AddBtnClick(object sender, ProfileAddButtonClickRoutedEventArgs e)
		{
			if (e.SourceItem == null || e.DestinationItem == null)
				return;

			this.CopyProfileIndexTable(e.SourceItem, e.DestinationItem);

			e.Handled = true;
		}
		/// <summary>
		/// Ignored when there is no current item or nothing to remove.
		/// </summary>
		private void ucProfCombobox_RemoveBtnClick(object sender, ProfileRemoveButtonClickRoutedEventArgs e)
		{
			if (e.CurrentItem == null)
				return;

			if (e.RemovedItems.Count == 0)
				return;

			RemoveProfileIndexTable(e.CurrentItem, e.RemovedItems);

			e.Handled = true;
		}
		/// <summary>
		/// Loads the newly chosen profile, copies it into lstMoniInfo, and queues the send, redraw
		/// and area choice on the dispatcher. A change made in code, marked by
		/// bTriggerBySetSelectedIndex, is skipped.
		/// </summary>
		private void ucProfCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ICFileInfoIndex item = null;
			List<ICFileInfoIndex> pUserConfiguration = new List<ICFileInfoIndex>();
			List<ProfileFormat> pCurrentConfigs = null;

			if (e.AddedItems.Count == 0)
				return;

			if (this.bTriggerBySetSelectedIndex)
			{
				this.bTriggerBySetSelectedIndex = false;
				return;
			}

			item = e.AddedItems[0] as ICFileInfoIndex;
			if (item == null)
				return;

			// A failed read or a profile with no values leaves the current settings unchanged.
			if (!this.RetrieveProfileConfig(item, out pCurrentConfigs))
				return;

			if (pCurrentConfigs.Count == 0)
				return;

			ProfToMoniInfo(pCurrentConfigs);
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this.SetLedEffect();
				UpdateUI();
				PatternType p = (PatternType)wing_zone_patt;
				switch (p)
				{
					case PatternType.PT_XMASL_ON:
					case PatternType.PT_XMASL_FLASH:
					case PatternType.PT_XMASL_CYCLE:
						SelectArea(LightArea.Both);
						break;
					default:
						SelectArea(LightArea.Wing);
						break;
				}
			}));
			// This runs right away, before the queued refresh, and writes the chosen item back
			// through UpdateGroup.
			this.UpdateDescription4ProfileIndexTable(item);

			e.Handled = true;
		}
		#endregion

	}
}
