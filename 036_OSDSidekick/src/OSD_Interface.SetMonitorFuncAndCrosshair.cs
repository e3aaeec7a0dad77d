/*
 * Sends monitor settings over the DdcNative interface to the monitor selected by
 * Monitor_act_Index, and prepares crosshair bitmaps for upload to it. SetMonitorFunc maps a
 * feature id and a value onto one or more DdcNative calls. It also updates shared fields such as
 * the dashboard timer, gaming timer mode and crosshair index, then records the value in the
 * matching monitor_ddc entry and stores the monitor back into MonitorDev. The crosshair index is
 * written to and read from an XML file next to the executing assembly. A 72x72 image of one-byte
 * pixels goes through Byte72x72_Bitary, BinaryTo24 and bmp_ary2bytes_RT, which cut it into 24
 * tiles of 216 bits and send each tile as 27 bytes, pausing between tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Threading;
using System.Xml;

namespace OSDSidekick
{
	
	public partial class OSD_Interface
	{
		/// <summary>
		/// Applies one setting to the active monitor. id picks the feature and cmd_value carries
		/// its value, mostly as its low byte. A value that a case does not test, such as 2 for an
		/// on/off item, sends nothing but is still recorded in monitor_ddc after the switch.
		/// </summary>
		public void SetMonitorFunc(int id, int cmd_value)
        {
			// Id 35 is handed to a BackgroundWorker running setfunc, and the method returns at
			// once without touching MonitorDev or monitor_ddc.
			if (id == 35) //Gaming Timer
			{
				BackgroundWorker backgroundWorker_HDR = new BackgroundWorker()
				{
					WorkerSupportsCancellation = true,
					WorkerReportsProgress = true
				};

				// RunWorkerAsync is called without an argument, so this shared field is the only
				// way the value reaches the worker.
				extra_cmd = cmd_value;
				backgroundWorker_HDR.DoWork += this.setfunc;
				backgroundWorker_HDR.RunWorkerAsync();
                return;
			}
		
			All_Monitor all_Monitor = MonitorDev[Monitor_act_Index];

			DdcNative.Monitor_Handle m_handle = HandleConvert(all_Monitor);

			// value keeps only the low byte, so 300 becomes 44. dvalue keeps the full number,
			// which the dashboard readings in cases 26 to 33 send.
			byte value = (byte)cmd_value;
			double dvalue = cmd_value;
			// value1 and value2 split the low 16 bits: 0x0512 (1298) gives value1 = 5 and value2 =
			// 18, which case 38 stores as the timer's minutes and seconds.
			byte value1 = (byte)((cmd_value >> 8) & 0xff);
			byte value2 = (byte)((cmd_value) & 0xff);

			switch (id)
			{
				case 132:				//旋轉
					DdcNative.SetRotate(m_handle, value);
					break;
				case 160:				// Brightness
					DdcNative.SetBrightness(m_handle, value);
					break;

				case 161:				// Contrast
					DdcNative.SetContrast(m_handle, value);
					break;

				case 162:				// Sharpness
					DdcNative.SetSharpness(m_handle, value);
					break;
				case 2:					// Black equalizer
					DdcNative.SetBlackEQ(m_handle, value);
					break;

				case 3:					// Color temperature
					DdcNative.SetColorTemperature(m_handle, value);
					break;
                case 4:
                    DdcNative.SetR(m_handle, value);
					break;
                case 5:
                    DdcNative.SetG(m_handle, value);
					break;
                case 6:
                    DdcNative.SetB(m_handle, value);
					break;
                case 7:					// Gamma
					DdcNative.SetGamma(m_handle, value);
					break;

				case 8:					// Color vibrance
					DdcNative.SetColorVibrance(m_handle, value);
					break;

				case 9:					// Overdrive
					DdcNative.SetOverDrive(m_handle, value);
					break;

				case 10:
					if (value == 0)		//AIM(Display aim sync)
                    {
						DdcNative.SetAIMOFF(m_handle);
					}

					if (value == 1)		
					{
						DdcNative.SetAIMON(m_handle);
					}
					break;

				case 11:				// Low blue light
					DdcNative.SetLowBlueLight(m_handle, value);
					break;

				case 12:				// FreeSync
					if (value == 0)
					{
						DdcNative.SetFreeSyncOFF(m_handle, all_Monitor.DDC_Type);
					}

					if (value == 1)
					{
						DdcNative.SetFreeSyncON(m_handle, all_Monitor.DDC_Type);
					}
					// Set whenever id 12 is applied on handle index 5, for either on or off. The
					// same index and id trigger the delayed handle correction after the switch.
					if(m_handle.index == 5)
                    {
						freesync_hdmi = 1;
					}
					break;
                case 13:           // SUPER RESOLUTION
                    DdcNative.SetSuperResolution(m_handle, value);
                    break;
				case 14:				// PBP / PIP


					// Reads the entry at list position 15 of monitor_ddc, not the one whose ItemID
					// is 15, as the current PBP/PIP mode, so each command below is sent only when
					// the mode actually changes.
					int t_PBPPIP = all_Monitor.monitor_ddc[15].current;
					if (value == 2)
					{
						// On these two models, turning PBP or PIP on clears KVM_Enable_Flag and
						// turning it off sets it again, so case 105 ignores KVM switching while
						// PBP/PIP is active.
						if (all_Monitor.Soc_model == "FV43U" || all_Monitor.Soc_model == "FO48U")
						{
							all_Monitor.KVM_Enable_Flag = 0;
						}
						if (t_PBPPIP != 2)
							DdcNative.SetPIP_PBP2PBP(m_handle);
					}
					if (value == 1)
					{
						if (all_Monitor.Soc_model == "FV43U" || all_Monitor.Soc_model == "FO48U")
						{
							all_Monitor.KVM_Enable_Flag = 0;
						}
						if (t_PBPPIP != 1)
							DdcNative.SetPIP_PBP2PIP(m_handle);
					}
					if (value == 0) //OFF
					{
						if (all_Monitor.Soc_model == "FV43U" || all_Monitor.Soc_model == "FO48U")
						{
							all_Monitor.KVM_Enable_Flag = 1;
						}
						if (t_PBPPIP != 0)
							DdcNative.SetPIP_PBPOFF(m_handle);
					}
					break;
				case 15:				// PBP source select
					DdcNative.SetPBPSouce(m_handle, value);
					break;
				case 16:
					// Sends 1 whatever value is passed.
					DdcNative.SetPBPDisplaySW(m_handle, 1);
					break;
				case 17:
					if (value == 1)
					{
						DdcNative.SetPBPAudioSW_M(m_handle);

					}
					if (value == 0)
					{
						DdcNative.SetPBPAudioSW_S(m_handle);
					}
					break;
				case 19:
					if (value == 1)
					{
						DdcNative.SetPBPAudioSWMain(m_handle);

					}
					if (value == 0)
					{
						DdcNative.SetPBPAudioSWSub(m_handle);
					}
					break;
				case 20:				// PIP size
					DdcNative.SetPIPSize(m_handle, value);
					break;
                case 21:				// PIP location
					DdcNative.SetPIPLocation(m_handle, value);
					break;
 
				case 24:				// Dashboard ON/OFF
					
					if (value == 1)		//Dashboard ON
					{
						// Mouse_Support follows dpi_support_func. When it reports no support, the
						// mouse DPI title is switched off in either branch before the dashboard
						// starts.
						if (DdcNative.dpi_support_func())
						{
							Mouse_Support = 1;
						}
						else
						{
							Mouse_Support = 0;
							if (mouse_dpi_title == 0)
							{
								DdcNative.SetMouseDPITitleOFF(m_handle);
							}
							else
							{
								DdcNative.SetMouseDPITitleOFF(m_handle);
							}
						}      
						DdcNative.SetDASHON(m_handle);
						DashboardRunning = 1;
						// Any running timer is stopped before a new one is created, so only one
						// DispatcherTimer calls Show_siv each second.
						if (timer1 != null)
						{
							timer1.Stop();
						}
						this.timer1 = new System.Windows.Threading.DispatcherTimer();
						this.timer1.Tick += this.Show_siv;
						timer1.Interval = TimeSpan.FromSeconds(1.0);
						this.timer1.Start();						
					}

					if (value == 0)		//Dashboard OFF
					{
						DdcNative.SetDASHOFF(m_handle);
						DashboardRunning = 0;
						Mouse_Support = 0;				
						// Exceptions from aborting Dash_thread or stopping the timer are
						// swallowed. DASHOFF is sent a second time inside the block, after the
						// first call outside it.
						try
						{
							if (Dash_thread != null)
							{
								Dash_thread.Abort();
							}
							DdcNative.SetDASHOFF(m_handle);
							if (timer1 != null)
							{
								timer1.Stop();
							}
						}
						catch
						{ }
					}
					
					break;
				case 25:				//Dasboard location

					if (value == 1)
					{
						DdcNative.SetDASHLocationDOWN(m_handle);
					}

					if (value == 0)
					{
						DdcNative.SetDASHLocationUP(m_handle);
					}

					break;
            
				case 26:        // Dashboard
					// dvalue passes the full cmd_value, so readings above 255 reach the monitor.
					// The monitor_ddc entry, however, stores only the low byte.
					DdcNative.SetCPU_Temp(m_handle, dvalue);
					break;
				case 27:       // Dashboard
					DdcNative.SetCPU_Freq(m_handle, dvalue);
					break;
				case 28:        // Dashboard
					DdcNative.SetCPU_Fan(m_handle, dvalue);
					break;
				case 29:        // Dashboard
					DdcNative.SetCPU_Usage(m_handle, dvalue);
					break;

				case 30:        // Dashboard
					DdcNative.SetGPU_Temp(m_handle, dvalue);
					break;
				case 31:       // Dashboard
					DdcNative.SetGPU_Freq(m_handle, dvalue);
					break;
				case 32:     // Dashboard
					DdcNative.SetGPU_Fan(m_handle, dvalue);
					break;
				case 33:       // Dashboard
					DdcNative.SetGPU_Usage(m_handle, dvalue);
					break;

				case 34:		// Refresh rate
					if (value == 1)
					{
						DdcNative.SetRefreshON(m_handle, all_Monitor.DDC_Type);
					}
					if (value == 0)
					{
						DdcNative.SetRefreshOFF(m_handle, all_Monitor.DDC_Type);
					}
					break;

				case 35:                 // Gameing timer
					// Remembers the timer mode (0 off, 1 up, 2 down), which case 38 checks before
					// pushing a new start value.
					game_timer_up_down = (int)value;
					if (value == 0)
					{
						DdcNative.SetGamingTimerOFF(m_handle);
					}
					else if (value == 1)         //Gaming Timer UP
					{
						// Models other than those listed are paused before the timer is reset and
						// continued after it starts, as the inline note requires. The 200 ms
						// sleeps space out the successive commands.
						if (all_Monitor.Soc_model != "GS27Q X" && all_Monitor.Soc_model != "GS27Q" && all_Monitor.Soc_model != "GS27QA" && all_Monitor.Soc_model != "GS27FA" && all_Monitor.Soc_model != "GS27QXA"
							&& all_Monitor.Soc_model != "G34WQCP" && all_Monitor.Soc_model != "GS27U" && all_Monitor.Soc_model != "GS27QXA")
						{
							DdcNative.SetGamingTimerPause(m_handle);       // the monitor only works in the pause status!!
						}
						
						System.Threading.Thread.Sleep(200);
						DdcNative.SetGamingTimer(m_handle, 0, 0);        //Up from 00:00
						System.Threading.Thread.Sleep(200);

						DdcNative.SetGamingTimerUP(m_handle);     //Gaming timer start

						System.Threading.Thread.Sleep(200);
						if (all_Monitor.Soc_model != "GS27Q X" && all_Monitor.Soc_model != "GS27Q" && all_Monitor.Soc_model != "GS27QA" && all_Monitor.Soc_model != "GS27FA" && all_Monitor.Soc_model != "GS27QXA"
							&& all_Monitor.Soc_model != "G34WQCP" && all_Monitor.Soc_model != "GS27U" && all_Monitor.Soc_model != "GS27QXA")
						{
							DdcNative.SetGamingTimerContinue(m_handle);
						}
						
					}
					else if (value == 2)
					{
						if (all_Monitor.Soc_model != "GS27Q X" && all_Monitor.Soc_model != "GS27Q" && all_Monitor.Soc_model != "GS27QA" && all_Monitor.Soc_model != "GS27FA" && all_Monitor.Soc_model != "GS27QXA"
							&& all_Monitor.Soc_model != "G34WQCP" && all_Monitor.Soc_model != "GS27U" && all_Monitor.Soc_model != "GS27QXA")
						{
							 DdcNative.SetGamingTimerPause(m_handle);       // the monitor only works in the pause status!!

						}
						System.Threading.Thread.Sleep(200);
						// If no start value has been set through case 38, the countdown defaults
						// to 5 minutes 0 seconds.
						if (game_H_value == 0 && game_L_value == 0)
						{
							game_H_value = 5;
							game_L_value = 0;
						}
						DdcNative.SetGamingTimer(m_handle, game_H_value, game_L_value);      //Down from 05:00

						System.Threading.Thread.Sleep(200);

						DdcNative.SetGamingTimerDOWN(m_handle);     //Gaming timer start
						System.Threading.Thread.Sleep(200);
						if (all_Monitor.Soc_model != "GS27Q X" && all_Monitor.Soc_model != "GS27Q" && all_Monitor.Soc_model != "GS27QA" && all_Monitor.Soc_model != "GS27FA" 
							&& all_Monitor.Soc_model != "GS27QXA"
							&& all_Monitor.Soc_model != "G34WQCP" && all_Monitor.Soc_model != "GS27U" && all_Monitor.Soc_model != "GS27QXA")
						{
							DdcNative.SetGamingTimerContinue(m_handle);
						}
					}
					break;
				case 38:			//Gaming timer Up/Down value(mm:ss)
					game_H_value = value1;
					game_L_value = value2;
					// The new value is sent at once only while a countdown is running. Otherwise
					// it is kept in game_H_value and game_L_value for the next countdown start in
					// case 35.
					if (game_timer_up_down == 2)
					{
						DdcNative.SetGamingTimer(m_handle, value1, value2);
					}

					break;
				case 39:			//Gaming timer ON
					if (value == 1)
					{
						DdcNative.SetGamingTimerContinue(m_handle);
					}
					if (value == 0)
					{
						DdcNative.SetGamingTimerPause(m_handle);
					}
					break;
				case 40:		//Counter ON/OFF
					if (value == 0)
					{
						DdcNative.SetCounterOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetCounterON(m_handle);
					}
					break;
				case 42:					//Input Counter value
					DdcNative.SetCounter_value(m_handle, value);
					break;
				case 43:                   // Logo location
					if (value == 5)
					{
						DdcNative.SetSelteviaLocationRightBottom(m_handle);
					}
					if (value == 4)
					{
						DdcNative.SetSelteviaLocationRightCenter(m_handle);
					}
					if (value == 3)
					{
						DdcNative.SetSelteviaLocationRightTop(m_handle);
					}
					if (value == 2)
					{
						DdcNative.SetSelteviaLocationLeftBottom(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetSelteviaLocationLeftCenter(m_handle);
					}
					if (value == 0)
					{
						DdcNative.SetSelteviaLocationLeftTop(m_handle);
					}
					break;
				case 44:    //PICTURE MODE
                    // The full cmd_value indexes the PictureMode_ID table, and that entry's value
                    // is sent rather than the index itself. The 3-second sleep holds the caller
                    // after the mode change. monitor_ddc later records the index's low byte.
                    byte p_mode_value = (byte)all_Monitor.PictureMode_ID[cmd_value].value;
					Picture_Command(p_mode_value, m_handle);
					Thread.Sleep(3000);
					break;
				case 45:    //InputSource
					if (value == 2)
					{
						DdcNative.SetInput_DP(m_handle);
					}
					if (value == 0)
					{
						DdcNative.SetInput_HDMI1(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetInput_HDMI2(m_handle);
					}
					if (value == 3)
					{
						DdcNative.SetInput_TYPEC(m_handle);
					}
					break;
				case 46:			// Audio Input
					DdcNative.SetAudioInput(m_handle, value);
					break;
				case 47:			// OSD Transparency
					DdcNative.SetTrans(m_handle, value);
					break;
				case 48:      // OSD Display time
					DdcNative.SetOSDDisplayTime(m_handle, value);
					break;
				case 49:               // LED Indicator
					DdcNative.SetLEDIndicator(m_handle, value);
					break;
				case 50:               // Quick Switch Up
					// value indexes the quick_sw table, and that entry's command_value is what is
					// sent. Cases 51 to 53 do the same.
					DdcNative.SetQuickSWUp(m_handle, (byte)all_Monitor.quick_sw[(int)value].command_value);
					break;
				case 51:               // Quick Switch Down
					DdcNative.SetQuickSWDown(m_handle, (byte)all_Monitor.quick_sw[(int)value].command_value);
					break;
				case 52:               // Quick Switch Right
					DdcNative.SetQuickSWRight(m_handle, (byte)all_Monitor.quick_sw[(int)value].command_value);
					break;
				case 53:               // Quick Switch Left
					DdcNative.SetQuickSWLeft(m_handle, (byte)all_Monitor.quick_sw[(int)value].command_value);
					break;
				case 55:                               // Crosshair
					// Values 1 to 4 also record current_crosshair_index. Value 0 turns the
					// crosshair off but leaves the last index in place.
					if (value == 1)
					{
						DdcNative.SetCrosshair1ON(m_handle, all_Monitor.DDC_Type);
						current_crosshair_index = 1;
					}
					if (value == 2)
					{
						DdcNative.SetCrosshair2ON(m_handle, all_Monitor.DDC_Type);
						current_crosshair_index = 2;
					}
					if (value == 3)
					{
						DdcNative.SetCrosshair3ON(m_handle, all_Monitor.DDC_Type);
						current_crosshair_index = 3;
					}
					if (value == 4)
					{
						DdcNative.SetCrosshair4ON(m_handle, all_Monitor.DDC_Type);
						current_crosshair_index = 4;
					}
					if (value == 0)
					{
						DdcNative.SetCrosshairOFF(m_handle, all_Monitor.DDC_Type);
					}
					break;

				case 64:      // Mouse DPI title ON/OFF
					if (value == 0)
					{
						DdcNative.SetMouseDPITitleOFF(m_handle);
						mouse_dpi_title = 0;
					}
					if (value == 1)
					{
						DdcNative.SetMouseDPITitleON(m_handle);
						mouse_dpi_title = 1;
						
					}
					break;
				case 65:      // CPU Temp ON/OFF
					if (value == 0)
					{
						DdcNative.SetCPUTempTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetCPUTempTitleON(m_handle);
					}
					break;
				case 66:      // CPU Freq ON/OFF
					if (value == 0)
					{
						DdcNative.SetCPUFreqTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetCPUFreqTitleON(m_handle);
					}
					break;
				case 67:      // CPU Fan ON/OFF
					if (value == 0)
					{
						DdcNative.SetCPUFanTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetCPUFanTitleON(m_handle);
					}
					break;
				case 68:      // CPU Usage ON/OFF
					if (value == 0)
					{
						DdcNative.SetCPUUsageTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetCPUUsageTitleON(m_handle);
					}
					break;

				case 69:      // Temp ON/OFF
					if (value == 0)
					{
						DdcNative.SetGPUTempTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetGPUTempTitleON(m_handle);
					}
					break;
				case 70:      // Freq ON/OFF
					if (value == 0)
					{
						DdcNative.SetGPUFreqTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetGPUFreqTitleON(m_handle);
					}
					break;
				case 71:      // Fan ON/OFF
					if (value == 0)
					{
						DdcNative.SetGPUFanTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetGPUFanTitleON(m_handle);
					}
					break;
				case 72:      // Usage ON/OFF
					if (value == 0)
					{
						DdcNative.SetGPUUsageTitleOFF(m_handle);
					}
					if (value == 1)
					{
						DdcNative.SetGPUUsageTitleON(m_handle);
					}
					break;
				case 74:      // Mouse DPI
					// Sends 0 whatever value is passed.
					DdcNative.SetMouse_DPI(m_handle, 0);
					break;
				case 76:      // Picture reset
					DdcNative.Picture_Reset(m_handle);
					break;
				case 100:                                // Crosshair number
					DdcNative.SetNumber(m_handle, value);
					
					break;
                    
				case 101:      // Picture single reset
					DdcNative.SetPictureSingleReset(m_handle, value);
					break;
				case 105:         // KVM on/off
					// Switching is done only when the monitor supports KVM and KVM_Enable_Flag is
					// set; case 14 clears that flag on some models.
					if (all_Monitor.KVM_Support_Flag != 0 && all_Monitor.KVM_Enable_Flag != 0)
                    {
						if (value == 0)
						{
							DdcNative.SetKVM_B(m_handle);
						}

						if (value == 1)
						{
							DdcNative.SetKVM_C(m_handle);
						}
					}					
					break;
				case 107:		// KVM B input
					// Values 0 to 3 map to named inputs. Any other value is sent as a raw input
					// number. Case 108 does the same for the C side.
					if (value == 0)
					{
						DdcNative.SetKVMB_Input_HDMI1(m_handle);
					}

					else if (value == 1)
					{
						DdcNative.SetKVMB_Input_HDMI2(m_handle);
					}

					else if (value == 2)
					{
						DdcNative.SetKVMB_Input_DP(m_handle);
					}

					else if (value == 3)
					{
						DdcNative.SetKVMB_Input_TYPEC(m_handle);
					}
                    else
					{
						DdcNative.SetKVMB_Input(m_handle, value);
					}
					break;		
				case 108:		// KVM C input
					if (value == 0)
					{
						DdcNative.SetKVMC_Input_HDMI1(m_handle);
					}

					else if (value == 1)
					{
						DdcNative.SetKVMC_Input_HDMI2(m_handle);
					}

					else if (value == 2)
					{
						DdcNative.SetKVMC_Input_DP(m_handle);
					}

					else if (value == 3)
					{
						DdcNative.SetKVMC_Input_TYPEC(m_handle);
					}
					else
					{
						DdcNative.SetKVMC_Input(m_handle, value);
					}
					break;
				
				case 110:  //Local Dimming
					DdcNative.SetLocalDimming(m_handle, value);
					break;
				case 111:  // OC engine
					DdcNative.SetOverClock(m_handle, value);
					break;
				case 112:  // LightSense
					DdcNative.SetLightEnhance(m_handle, value);
					break;
				case 113:  // ColorSense
					DdcNative.SetColorEnhance(m_handle, value);
					break;
				case 114:  // DarkSense
					DdcNative.SetDarkEnhance(m_handle, value);
					break;
				case 115:  // R-Saturation
					DdcNative.SetRSaturation(m_handle, value);
					break;
				case 116:  // R-Hue
					DdcNative.SetRHue(m_handle, value);
					break;
				case 117:  // G-Saturation
					DdcNative.SetGSaturation(m_handle, value);
					break;
				case 118:  // G-Hue
					DdcNative.SetGHue(m_handle, value);
					break;
				case 119:  // B-Saturation
					DdcNative.SetBSaturation(m_handle, value);
					break;
				case 120:  // B-Hue
					DdcNative.SetBHue(m_handle, value);
					break;
				case 121:  // C-Saturation
					DdcNative.SetCSaturation(m_handle, value);
					break;
				case 122:  // C-Hue
					DdcNative.SetCHue(m_handle, value);
					break;
				case 123:  // M-Saturation
					DdcNative.SetMSaturation(m_handle, value);
					break;
				case 124:  // M-Hue
					DdcNative.SetMHue(m_handle, value);
					break;
				case 125:  // Y-Saturation
					DdcNative.SetYSaturation(m_handle, value);
					break;
				case 126:  // Y-Hue
					DdcNative.SetYHue(m_handle, value);
					break;
                case 133:  // Active NC ON/OFF
                    // Toggles using the stored ANC_ON_OFF state and ignores value. The flipped
                    // state is written into MonitorDev right away.
                    if (all_Monitor.ANC_ON_OFF == 0)
                    {
                        ANC_Set_ON(all_Monitor);
                        all_Monitor.ANC_ON_OFF = 1;
						MonitorDev[Monitor_act_Index] = all_Monitor;
						
                    }
                    else
                    {
                        ANC_Set_OFF(all_Monitor);
                        all_Monitor.ANC_ON_OFF = 0;
						MonitorDev[Monitor_act_Index] = all_Monitor;
						
                    }
                    break;

                case 134:  // Active NC Level
                    ANC_Set_NC_Level(all_Monitor, value);
                    break;

                case 135:  // Active NC mic position
                    ANC_Set_MIC_POS(all_Monitor, value);
                    break;

			}

			// Only the first entry whose ItemID equals id is updated, and it receives the low
			// byte. For example, a CPU reading of 300 sent by case 26 is recorded as 44.
			if (all_Monitor.monitor_ddc != null)
			{
				for (int i = 0; i < all_Monitor.monitor_ddc.Count; i++)
				{
					if (all_Monitor.monitor_ddc[i].ItemID == id)
					{
						DdcCiFeature ddcFeature = all_Monitor.monitor_ddc[i];
						ddcFeature.current = value;
						all_Monitor.monitor_ddc[i] = ddcFeature;
                        break;
					}
				}
			}			
			// Stores the monitor, with its updated monitor_ddc and any flags changed above, back
			// at the active index.
			MonitorDev[Monitor_act_Index] = all_Monitor;

			// After a FreeSync change on handle index 5, the code waits 2 seconds before
			// Correct_WinMon_Handle is called.
			if (m_handle.index == 5 && id == 12)
			{
				Thread.Sleep(2000);
				Correct_WinMon_Handle();
			}
        }

		/// <summary>
		/// Logs the node's type, name and attributes to the console, then returns the integer text
		/// of its direct child named Index. If there are several such children, the last one wins.
		/// If there is none, the result is 0.
		/// </summary>
		private int DisplayCrosshair_Index(XmlNode node)
		{
			string index = "0";
			if (node.NodeType == XmlNodeType.Text)
			{
				Console.WriteLine("Type = [" + node.NodeType.ToString() + "] Value = " + node.Value);
			}
			else
			{
				Console.WriteLine("Type = [" + node.NodeType.ToString() + "] Name = " + node.Name);
			}
			if (node.Attributes != null)
			{
				foreach (XmlAttribute attr in node.Attributes)
				{
					Console.WriteLine("Attribute Name = " + attr.Name + "; Attribute Value = " + attr.Value);
				}
			}

			foreach (XmlNode CrossIndexnode in node.ChildNodes)
			{
				if (CrossIndexnode.Name == "Index")
				{
					index = CrossIndexnode.InnerText;
					
				}
			}
			// Convert.ToInt32 throws FormatException if the Index text is not a number.
			return Convert.ToInt32(index);
		}

		/// <summary>
		/// Reads the index saved by SaveCrosshairIndex from the folder of the executing assembly.
		/// Errors from Load, such as a missing file, are not caught here and reach the caller.
		/// </summary>
		public int GetCrosshairIndexXML()
		{
			string appStartPath = Assembly.GetExecutingAssembly().Location; //Retrieves the location from which the currently executing assembly (i.e.this application instance) was loaded
			// Keeps the path up to and including the last backslash. If there is no backslash, pos
			// is -1 and the folder becomes empty, so the file name is resolved against the working
			// directory.
			int pos = appStartPath.LastIndexOf('\\');
			appStartPath = appStartPath.Substring(0, pos + 1);
			var doc = new XmlDocument();

			// The name's case differs from the one used by SaveCrosshairIndex. The two names still
			// refer to the same file only where file names are case-insensitive, as on Windows.
			doc.Load(Path.Combine(appStartPath, "CrosshairIndex.XML"));
			XmlNode root = doc.DocumentElement;

			return DisplayCrosshair_Index(root);
		}
     
		/// <summary>
		/// Rewrites the file so it holds only
		/// &lt;body&gt;&lt;Index&gt;n&lt;/Index&gt;&lt;/body&gt;. For example, index 3 gives
		/// &lt;body&gt;&lt;Index&gt;3&lt;/Index&gt;&lt;/body&gt;, which GetCrosshairIndexXML reads
		/// back as 3. Any failure is swallowed, leaving the file as far as it got.
		/// </summary>
		public void SaveCrosshairIndex(int Crosshair_Index)
        {
			try
			{
				XmlNode root;
				XmlElement father;
				XmlText text;
				string appStartPath = Assembly.GetExecutingAssembly().Location; //Retrieves the location from which the currently executing assembly (i.e.this application instance) was loaded
				int pos = appStartPath.LastIndexOf('\\');
				appStartPath = appStartPath.Substring(0, pos + 1);

				// Creating the writer overwrites any existing file with an empty body root, which
				// the XmlDocument then loads and extends.
				using (XmlWriter writer = XmlWriter.Create(appStartPath + "CrosshairIndex.xml"))
				{
					writer.WriteStartElement("body");
					writer.WriteEndElement();
					writer.Flush();
				}

				var doc = new XmlDocument();
				doc.Load(Path.Combine(appStartPath, "CrosshairIndex.xml"));
				root = doc.DocumentElement;

				father = doc.CreateElement(string.Empty, "Index", string.Empty);
				text = doc.CreateTextNode(Crosshair_Index.ToString());
				father.AppendChild(text);
				root.AppendChild(father);

				doc.Save(appStartPath + "CrosshairIndex.xml");
			}
			catch
			{ }

		}


		/// <summary>
		/// Turns one byte per pixel into one bit per pixel, testing only bit 0 of each byte, in
		/// input order. The 5184 bits are 72 × 72. Bits past the input's end stay false, and an
		/// input longer than 5184 bytes throws on the indexer.
		/// </summary>
		public BitArray Byte72x72_Bitary(byte[] Byte_arry)
        {
			BitArray bools_7272 = new BitArray(5184);
			int id = 0;
			int n = Buffer.ByteLength(Byte_arry);

			for (int i = 0; i < n; i++)
			{
				if ((Byte_arry[i] & 0b0000_0001) == 1)
				{
					bools_7272[id] = true;
				}
				else
				{
					bools_7272[id] = false;
				}
				id++;
			}
			return bools_7272;
		}

		/// <summary>
		/// Cuts the 72x72 bitmap into 24 tiles of 12 columns by 18 rows (216 bits each). Tile
		/// number = band × 6 + column block, and bit = column + row × 12. For example, pixel row
		/// 20, column 30 (index 1470) lands in band 1, block 2, row 2, column 6, which is tile 8,
		/// bit 30.
		/// </summary>
		public List<BitArray> BinaryTo24(BitArray bools_7272)
		{
			List<BitArray> bool_24 = new List<BitArray>();

			int group = 0;
			int group_temp = 0;
			int id_16 = 0;
			int id_72 = 0;

			int count_24 = 0;
			for (; count_24 < 24; count_24++)
			{
				BitArray bool_216 = new BitArray(216);
				bool_24.Add(bool_216);
			}

			count_24 = 0;
			for (; count_24 < bools_7272.Count; count_24++)
			{
				// Inside a 12-pixel run the current tile and row are kept. Index 0 goes here too,
				// so the first run starts in tile 0 without a tile change.
				if (count_24 % 12 != 0 || count_24 == 0)
				{
					if (bools_7272[count_24])
					{
						bool_24[group][id_16 + id_72 * 12] = true;
					}
					else
					{
						bool_24[group][id_16 + id_72 * 12] = false;
					}
					id_16++;
				}
				else
				{
					id_16 = 0;
					// At each 12-pixel boundary the next tile to the right is taken. After the
					// sixth tile (group 5, 11, 17 or 23), a 72-pixel row has ended, so the row
					// advances and the code returns to the band's first tile. After 18 rows, the
					// next band of six tiles begins.
					if ((group + 1) % 6 == 0)
					{
						id_72++;
						if (id_72 == 18)
						{
							group_temp++;
							id_72 = 0;
						}
						group = group_temp * 6;
					}
					else
					{
						group++;
					}
					if (bools_7272[count_24])
					{
						bool_24[group][id_16 + id_72 * 12] = true;
					}
					else
					{
						bool_24[group][id_16 + id_72 * 12] = false;
					}
					id_16++;
				}
			}
			return bool_24;
		}

		/// <summary>
		/// Sends each of the 24 tiles as one 27-byte buffer through preview_crosshair, passing the
		/// tile number as its row number. Each tile's 216 bits become 54 nibbles, which are packed
		/// into bytes with a reordering.
		/// </summary>
		private void bmp_ary2bytes_RT(DdcNative.Monitor_Handle m_handle, List<BitArray> bmp_ary, byte style_number, int color_index)
		{
			byte[][] bmp_ary_bytes = new byte[24][];
			List<byte> bmp_temp = new List<byte>();

			for (int count = 0; count < 24; count++)
			{
				bmp_ary_bytes[count] = new byte[27];             //This number is by 216 dot with 24 line  (27bytes)
			}

			Thread.Sleep(300);
			int totalLength;
			int row_idx = 0;
			for (; row_idx < 24; row_idx++)
			{
				bmp_temp.Clear();

				totalLength = bmp_ary[row_idx].Count;
				int bit_idx = 0;
				// Each pass reads four bits and advances bit_idx by four in total. The first bit
				// is worth 8 and the last 1, so the bits true, false, true, true give the nibble
				// 11. This assumes Count is a multiple of 4, which 216 is.
				for (; bit_idx < totalLength; bit_idx++)
				{
					byte c = 0;
					if (bmp_ary[row_idx][bit_idx])
					{
						c = 8;
					}//bit3
					bit_idx++;
					if (bmp_ary[row_idx][bit_idx])
					{
						c += 4;
					}//bit2
					bit_idx++;
					if (bmp_ary[row_idx][bit_idx])
					{
						c += 2;
					}//bit1
					bit_idx++;
					if (bmp_ary[row_idx][bit_idx])
					{
						c += 1;
					}//bit0
					bmp_temp.Add(c);
				}
				int byte_idx = 0;
				int count = 0;
				// Each pass turns six nibbles into three bytes in reverse pair order: nibbles 1,
				// 2, 3, 4, 5, 6 become bytes 0x56, 0x34, 0x12. Nine passes fill the 27 bytes.
				while (count < 54)   //27*8=216
				{
					bmp_ary_bytes[row_idx][byte_idx] = bmp_temp[count + 4];
					bmp_ary_bytes[row_idx][byte_idx] <<= 4;
					bmp_ary_bytes[row_idx][byte_idx] += bmp_temp[count + 5];
					byte_idx++;

					bmp_ary_bytes[row_idx][byte_idx] = bmp_temp[count + 2];
					bmp_ary_bytes[row_idx][byte_idx] <<= 4;
					bmp_ary_bytes[row_idx][byte_idx] += bmp_temp[count + 3];
					byte_idx++;

					bmp_ary_bytes[row_idx][byte_idx] = bmp_temp[count];
					bmp_ary_bytes[row_idx][byte_idx] <<= 4;
					bmp_ary_bytes[row_idx][byte_idx] += bmp_temp[count + 1];

					count += 6;
					byte_idx++;
				}

				// The unmanaged buffer holds exactly one 27-byte row and is passed to
				// preview_crosshair for the row numbered row_idx.
				IntPtr ptr = Marshal.AllocHGlobal(27);
				Marshal.Copy(bmp_ary_bytes[row_idx], 0, ptr, bmp_ary_bytes[row_idx].Length);

				// The same 350 is passed to the native call and slept after it, so each tile waits
				// before the next one is sent; the whole upload takes about 24 × 350 ms plus the
				// initial 300 ms.
				DdcNative.preview_crosshair(m_handle, style_number, (byte)row_idx, ptr, color_index, 350);
				Thread.Sleep(350);
			}
		}

        /// <summary>
        /// Reorders a bit array in 4-bit groups and returns 216 bits. Within every six groups A, B,
        /// C, D, E, F, the output order is D, A, B, C, E, F. The input length must be a multiple of
        /// 24 and at most 216, otherwise an indexer throws.
        /// </summary>
        public BitArray PackBoolsInByteArray1(BitArray bools)
        {
            List<BitArray> packLists4bits = new List<BitArray>();
            List<BitArray> sort4bitLists = new List<BitArray>();

            List<BitArray> sort6bitLists = new List<BitArray>();

            BitArray x = new BitArray(216);

            int m = 0;
            int i, n = 0;
            #region 將 x 個 bools 一組，打包成 y 個 BitArray
            // Reads 12 bits per group without a bounds check, so a length that is not a multiple
            // of 12 fails on the last group.
            for (i = 0; i < bools.Count;)
            {
                BitArray newArr = new BitArray(12);
                for (m = 0; m < 12;)
                {
                    newArr[m] = bools[i];
                    m++;
                    i++;
                }
                packLists4bits.Add(newArr);
            }
            #endregion
            for (i = 0; i < packLists4bits.Count; i++)
            {
                BitArray dotNumber = packLists4bits[i];
                for (n = 0; n < 12;)
                {
                    BitArray sort4dots = new BitArray(4);
                    for (m = 0; m < 4; m++)
                    {
                        sort4dots[m] = dotNumber[n];
                        n++;
                    }
                    sort4bitLists.Add(sort4dots);
                }
            }

            //  存入每6個BitArray
            for (i = 0; i < sort4bitLists.Count; i++)
            {
                BitArray arr1, arr2, arr3, arr4, arr5, arr6;

                arr1 = sort4bitLists[i];
                i++;
                arr2 = sort4bitLists[i];
                i++;
                arr3 = sort4bitLists[i];
                i++;
                arr4 = sort4bitLists[i];
                i++;
                arr5 = sort4bitLists[i];
                i++;
                arr6 = sort4bitLists[i];

                // Moves the fourth nibble to the front of each six-nibble block and keeps the
                // other five in their order.
                sort6bitLists.Add(arr4);
                sort6bitLists.Add(arr1);
                sort6bitLists.Add(arr2);
                sort6bitLists.Add(arr3);
                sort6bitLists.Add(arr5);
                sort6bitLists.Add(arr6);


            }

            n = 0;
            for (i = 0; i < sort6bitLists.Count; i++)
            {
                for (m = 0; m < 4; m++)
                {
                    x[n] = sort6bitLists[i][m];
                    n++;
                }

            }

            return x;
        }

        /// <summary>
        /// Reorders a bit array in 4-bit groups and returns 216 bits. First each three groups are
        /// reversed, then adjacent pairs are swapped, so A, B, C, D, E, F become C, B, A, F, E, D
        /// and then B, C, F, A, D, E. The same length limits as PackBoolsInByteArray1 apply.
        /// </summary>
        public BitArray PackBoolsInByteArray2(BitArray bools)
        {
            List<BitArray> packLists4bits = new List<BitArray>();
            List<BitArray> sort4bitLists = new List<BitArray>();

            List<BitArray> sort6bitLists = new List<BitArray>();  //save 6 BitArray
            List<BitArray> sort12bitLists = new List<BitArray>();  //save 12 BitArray
            BitArray x = new BitArray(216);

            int m = 0;
            int i, n = 0;
            #region 將 x 個 bools 一組，打包成 y 個 BitArray

            for (i = 0; i < bools.Count;)
            {
                BitArray newArr = new BitArray(12);
                for (m = 0; m < 12;)
                {
                    newArr[m] = bools[i];
                    m++;
                    i++;
                }
                packLists4bits.Add(newArr);
            }
            #endregion
            for (i = 0; i < packLists4bits.Count; i++)
            {
                BitArray dotNumber = packLists4bits[i];
                for (n = 0; n < 12;)
                {
                    BitArray sort4dots = new BitArray(4);
                    for (m = 0; m < 4; m++)
                    {
                        sort4dots[m] = dotNumber[n];
                        n++;
                    }
                    sort4bitLists.Add(sort4dots);
                }
            }

            for (i = 0; i < sort4bitLists.Count; i++)
            {
                BitArray arr1, arr2, arr3;

                arr1 = sort4bitLists[i];
                i++;
                arr2 = sort4bitLists[i];
                i++;
                arr3 = sort4bitLists[i];
                sort6bitLists.Add(arr3);
                sort6bitLists.Add(arr2);
                sort6bitLists.Add(arr1);
            }
            // This pairing runs across the three-group boundaries made by the previous loop, so it
            // needs an even number of groups.
            for (i = 0; i < sort6bitLists.Count; i++) 
            {
                BitArray arr01 = sort6bitLists[i];
                i++;
                BitArray arr02 = sort6bitLists[i];
                sort12bitLists.Add(arr02);
                sort12bitLists.Add(arr01);
            }
            
            n = 0;
            for (i = 0; i < sort12bitLists.Count; i++)
            {
                for (m = 0; m < 4; m++)
                {
                    x[n] = sort12bitLists[i][m];
                    n++;
                }

            }

            return x;
        }

        /// <summary>
        /// Packs the bools most significant bit first: true followed by seven false gives 0x80.
        /// </summary>
        private byte encodebool(bool[] arr)
		{
			byte result = 0;
			foreach (bool b in arr)
			{
				result <<= 1;
				if (b)
					result |= 1;
			}
			return result;
		}

		/// <summary>
		/// Packs bits into bytes, eight per byte, with the first bit of each eight as the high bit.
		/// For example, 16 bits fill two bytes, and 1,0,0,0,0,0,0,1 gives 0x81. required_len rounds
		/// up, so 9 bits need 2 bytes.
		/// </summary>
		public byte[] PackBoolsInByteArray(BitArray bools)
		{
			int lenBools = bools.Count;
			int required_len = lenBools >> 3;
			if ((lenBools & 7) != 0) required_len++;

			byte[] ret = new byte[required_len];

			int idxArr = 0;
			int idxBits = 0;
			bool[] arr = new bool[8];
			int i = 0;
			for (; i < bools.Count; i++)
			{
				// Each time a new group of eight begins, the previous eight bits are encoded, so
				// bits 0 to 7 are written when i reaches 8.
				if ((i % 8 == 0) && (i != 0))
				{
					ret[idxBits] = encodebool(arr);
					idxArr = 0;
					idxBits++;
				}
				arr[idxArr] = bools[i];
				idxArr++;
			}

			// The loop ends with i equal to Count, so the final group is encoded here.
			if (i == bools.Count)
			{
				ret[idxBits] = encodebool(arr);
			}

			return ret;
		}
	}                 

}
