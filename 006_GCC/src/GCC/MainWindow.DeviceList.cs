/*
 * Turns device events from the loaded libraries into the main window's device list and navigation.
 * Process_Event_Fun handles each event under EventLock and does one of three things: it collects
 * update replies, it passes update-center events (category -1) to Process_Update_Center_Event, or
 * it rebuilds the list through Create_Device_List and picks a menu. Get_Lib_Path chooses which
 * library classes to load for the detected hardware. Create_Device_List then gathers the
 * capabilities each library reports, merges the onboard and external mainboard RGB entries, and
 * sorts them. Show_Device_But draws one capability's devices from that list into mDevice_List,
 * which the RGB helpers later index by row number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ExtLIB_Loader_Lib;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using Microsoft.Win32;

namespace GCC
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Args must be a List&lt;Device_Capability_Desp&gt;; any other type makes the cast throw,
		/// and the exception is only logged. Only the first entry picks the branch, and the rest of
		/// the list is read only by the handlers it is passed to.
		/// </summary>
		private void Process_Event_Fun(object Args)
		{
			// EventLock keeps two events from interleaving their changes to the update list and to
			// Do_Update_Flag.
			lock (EventLock)
			{
				try
				{
					List<Device_Capability_Desp> ltEventargs = (List<Device_Capability_Desp>)Args;
					if (ltEventargs.Count() != 0)
					{
						Device_Capability_Desp Temp_Cap = ltEventargs.First();
						// An "Update_List_UpToDate" key marks a library's reply during an update
						// round rather than a device change.
						if (Temp_Cap.Ext_Desp != null && Temp_Cap.Ext_Desp.ContainsKey("Update_List_UpToDate"))
						{
							if (Temp_Cap != null && Temp_Cap.Device_Category_ID == -1)
							{
								Adapter.Invoke(delegate
								{
									Process_Update_Center_Event(ltEventargs);
								}, null);
							}
							else if (Temp_Cap.Ext_Desp != null)
							{
								// Replies are counted here. Once Update_User_Control_Count of them
								// have arrived, the round ends by clearing Do_Update_Flag.
								User_Control_Update_List.Add(Temp_Cap);
								Log_Fun.Save_to_Log("Get Update Event", Temp_Cap.Device_Desp_Name);
							}
							if (Update_User_Control_Count <= User_Control_Update_List.Count)
							{
								Do_Update_Flag = false;
							}
						}
						else if (Temp_Cap != null && Temp_Cap.Device_Category_ID == -1)
						{
							Adapter.Invoke(delegate
							{
								Process_Update_Center_Event(ltEventargs);
							}, null);
						}
						else
						{
							Adapter.Invoke(delegate
							{
								// A "change" entry whose value is null is dropped without any
								// navigation.
								if (Temp_Cap.Ext_Desp != null && Temp_Cap.Ext_Desp.ContainsKey("change"))
								{
									if (Temp_Cap.Ext_Desp["change"] == null)
									{
										return;
									}
									// Support_Flag picks the page. For example, 16 opens the RGB
									// page and 65536 the AI_NEXUS page, while 64 opens menu 3
									// instead of the device buttons. Any other value is cast
									// straight to Capability_Keys.
									switch (Temp_Cap.Support_Flag)
									{
									default:
										Page_Nav.Current_Cap = (Capability_Keys)Temp_Cap.Support_Flag;
										Show_Device_But(Page_Nav.Current_Cap);
										Device_Click_Fun(Temp_Cap);
										break;
									case 16:
										Page_Nav.Current_Cap = Capability_Keys.RGB;
										Show_Device_But(Page_Nav.Current_Cap);
										Device_Click_Fun(Temp_Cap);
										break;
									case 64:
										Page_Nav.Current_Cap = Capability_Keys.UPDATE_CENTER;
										Menu_Select(3);
										break;
									case 65536:
										Page_Nav.Current_Cap = Capability_Keys.AI_NEXUS;
										Show_Device_But(Page_Nav.Current_Cap);
										Device_Click_Fun(Temp_Cap);
										break;
									case 2:
										Page_Nav.Current_Cap = Capability_Keys.DASHBOARD;
										Show_Device_But(Page_Nav.Current_Cap);
										Device_Click_Fun(Temp_Cap);
										break;
									}
								}
								else if (Temp_Cap.Ext_Desp != null && Temp_Cap.Ext_Desp.ContainsKey("DLEvent"))
								{
									Process_Dynamic_Light_Event(ltEventargs);
								}
								else if (!Update_Page_Flag)
								{
									Create_Device_List();
									if (Device_List.Count() != 0)
									{
										Set_Menu(1);
										SetUI_To_Current_Device();
									}
									else
									{
										// Menu 7 is the view shown when no library reported any
										// device.
										Menu_Select(7);
									}
								}
							}, null);
						}
					}
					else
					{
						// An empty event list forces a full rebuild and then shows menu 0 instead
						// of the current device.
						Adapter.Invoke(delegate
						{
							Create_Device_List();
							if (Device_List.Count() != 0)
							{
								Set_Menu(1);
								Menu_Select(0);
							}
							else
							{
								Menu_Select(7);
							}
						}, null);
					}
				}
				catch (Exception ex)
				{
					Log_Fun.Save_to_Log("Process_Event_Fun", ex.Message);
				}
			}
		}

		/// <summary>
		/// Does all of its work inside Adapter.Invoke under EventLock. It branches on
		/// Device_Category_ID first and uses the "change" key only in the default case. While
		/// Do_Update_Flag is set, every entry is treated as an update reply.
		/// </summary>
		public void Event_Fun_OLD(List<Device_Capability_Desp> ltEventargs)
		{
			try
			{
				Adapter.Invoke(delegate
				{
					lock (EventLock)
					{
						try
						{
							if (!Do_Update_Flag)
							{
								if (ltEventargs.Count() != 0)
								{
									Device_Capability_Desp First_Cap = ltEventargs.First();
									Log_Fun.Save_to_Log("Get Event", "Event_Fun:" + First_Cap.Device_Category_ID);
									if (First_Cap != null)
									{
										switch (First_Cap.Device_Category_ID)
										{
										case -1:
											Process_Update_Center_Event(ltEventargs);
											break;
										case 11:
											Set_Menu(1);
											Directory.GetCurrentDirectory();
											Create_Device_List();
											SetUI_To_Current_Device();
											break;
										case 2:
										case 21:
											Set_Menu(1);
											Create_Device_List();
											SetUI_To_Current_Device();
											break;
										case 6:
											Set_Menu(1);
											Create_Device_List();
											if (Device_List.Count() != 0)
											{
												Set_Menu(1);
												Menu_Select(0);
											}
											else
											{
												Menu_Select(7);
											}
											break;
										default:
											{
												if (First_Cap.Ext_Desp.ContainsKey("change"))
												{
													if (First_Cap.Ext_Desp["change"] == null)
													{
														break;
													}
													switch (First_Cap.Support_Flag)
													{
													case 16:
														Page_Nav.Current_Cap = Capability_Keys.RGB;
														Show_Device_But(Page_Nav.Current_Cap);
														Device_Click_Fun(First_Cap);
														break;
													case 64:
														Page_Nav.Current_Cap = Capability_Keys.UPDATE_CENTER;
														Menu_Select(3);
														break;
													case 2:
														Page_Nav.Current_Cap = Capability_Keys.DASHBOARD;
														Show_Device_But(Page_Nav.Current_Cap);
														Device_Click_Fun(First_Cap);
														break;
													default:
														Page_Nav.Current_Cap = (Capability_Keys)First_Cap.Support_Flag;
														Show_Device_But(Page_Nav.Current_Cap);
														Device_Click_Fun(First_Cap);
														break;
													}
												}
												else
												{
													Set_Menu(1);
													Create_Device_List();
													SetUI_To_Current_Device();
												}
												break;
											}
										}
									}
								}
								else
								{
									Create_Device_List();
									if (Device_List.Count() != 0)
									{
										Set_Menu(1);
										Menu_Select(0);
									}
									else
									{
										Menu_Select(7);
									}
								}
							}
							else
							{
								if (ltEventargs.Count() == 0)
								{
									// An empty reply still adds a blank entry, so it counts toward
									// Update_User_Control_Count.
									User_Control_Update_List.Add(new Device_Capability_Desp());
								}
								foreach (Device_Capability_Desp item in ltEventargs)
								{
									if (item != null)
									{
										if (item.Device_Category_ID == -1)
										{
											Process_Update_Center_Event(ltEventargs);
										}
										else if (item.Ext_Desp != null)
										{
											User_Control_Update_List.Add(item);
											Log_Fun.Save_to_Log("Get Update Event", item.Device_Desp_Name);
										}
									}
								}
								if (Update_User_Control_Count <= User_Control_Update_List.Count)
								{
									Do_Update_Flag = false;
								}
							}
						}
						catch (Exception inner_ex)
						{
							Log_Fun.Save_to_Log("Event_Fun", inner_ex.Message);
						}
					}
				}, null);
			}
			catch (Exception ex)
			{
				Log_Fun.Save_to_Log("Event_Fun", ex.Message);
			}
		}

		/// <summary>
		/// Rebuilds Download_Lib_List and the loader's library lists from Search_Obj.Devices_List.
		/// Each device is checked first against Class_Map_List and then against the fallback
		/// lookup.
		/// </summary>
		public void Get_Lib_Path()
		{
			try
			{
				bool Map_Matched = false;
				string Ext_Lib_Class_name = "";
				Log_Fun.Save_to_Log("[MSG 002]", "Check_Internet_Connection");
				Download_Lib_List.Clear();
				// These two class names are always at the front of the download list, whatever
				// hardware is found.
				Download_Lib_List.Add("GCC.MainWindow");
				Download_Lib_List.Add("BelteFen.RGB_Sync_UI");
				// The lists are emptied first so that a second call does not load the same
				// libraries twice.
				if (Lib_Obj.Lib_List.Count != 0)
				{
					Lib_Obj.Lib_List.Clear();
				}
				if (Lib_Obj.Lib_Dll_List.Count != 0)
				{
					Lib_Obj.Lib_Dll_List.Clear();
				}
				Log_Fun.Save_to_Log("[MSG 002]", "Start Get_Lib_Path");
				foreach (System_Device_Class Temp_Device in Search_Obj.Devices_List)
				{
					Map_Matched = false;
					foreach (Lib_Map_Class Temp_Map_info in Lib_Obj.Class_Map_List)
					{
						// This is a substring match. A map HW_ID matches any HARDWAREID that
						// contains it, and every matching map entry is loaded, not just the first
						// one.
						if (Temp_Device.HARDWAREID.IndexOf(Temp_Map_info.HW_ID) != -1)
						{
							Lib_Obj.Get_Lib_Path(Temp_Map_info.Class_name);
							// FindIndex keeps each class name in the download list only once, even
							// when several devices map to it.
							if (Download_Lib_List.FindIndex((string X) => X == Temp_Map_info.Class_name) == -1)
							{
								Download_Lib_List.Add(Temp_Map_info.Class_name);
							}
							Log_Fun.Save_to_Log("[MSG 003-2]", "HW_ID:" + Temp_Device.HARDWAREID + " Class_name:" + Temp_Map_info.Class_name);
							Map_Matched = true;
						}
					}
					// A device matched by the map skips the fallback lookup below.
					if (Map_Matched)
					{
						continue;
					}
					try
					{
						// The fallback runs only when Pathc_Mouse accepts the device's CLASS and
						// HARDWAREID.
						if (!Lib_Obj.Pathc_Mouse(Temp_Device.CLASS, Temp_Device.HARDWAREID))
						{
							continue;
						}
						Ext_Lib_Class_name = Lib_Obj.Get_Classname_From_GV_Load(Temp_Device.HARDWAREID, true);
						// An empty class name from the fallback means no library was found, and
						// nothing is loaded.
						if (Ext_Lib_Class_name.Length != 0)
						{
							Lib_Obj.Get_Lib_Path(Ext_Lib_Class_name);
							if (Download_Lib_List.FindIndex((string X) => X == Ext_Lib_Class_name) == -1)
							{
								Download_Lib_List.Add(Ext_Lib_Class_name);
							}
							Log_Fun.Save_to_Log("[MSG 003-2]", "HW_ID:" + Temp_Device.HARDWAREID + " Class_name:" + Ext_Lib_Class_name);
						}
						continue;
					}
					catch (Exception inner_ex)
					{
						Log_Fun.Save_to_Log("IXTELIO SW", inner_ex.Message);
						continue;
					}
				}
				Log_Fun.Save_to_Log("[MSG 003-3]", "Searh Lib Path Finish");
			}
			catch (Exception ex)
			{
				Log_Fun.Save_to_Log("IXTELIO SW", ex.Message);
			}
		}

		/// <summary>
		/// Acts on the first entry's Ext_Desp only, and the first matching key wins in this order:
		/// LIBUPDATE, SETUPDATE, MSG_SHOW, MSG_OFF, PAGE_NAV, NO_UPDATE. Do_Update_Flag is cleared
		/// whichever key is present.
		/// </summary>
		private void Process_Update_Center_Event(List<Device_Capability_Desp> ltEventargs)
		{
			Log_Fun.Save_to_Log("Process_Update_Center_Event", "Do_Update_Flag = " + Do_Update_Flag);
			Device_Capability_Desp First_Cap = ltEventargs.First();
			Do_Update_Flag = false;
			if (First_Cap.Ext_Desp.ContainsKey("LIBUPDATE"))
			{
				fu_Flag = false;
				Run_Update_Flag = false;
				Update_Page_Flag = false;
				// The update list is reloaded only while Update_Key is "Update_List". The key is
				// then changed to "Update_List_UpToDate", so a later LIBUPDATE goes to menu 0
				// instead of loading again.
				if (Update_Key.CompareTo("Update_List") == 0)
				{
					UI_Bind_Obj.Show_Update_info = Visibility.Collapsed;
					Boot_Update_Flag = true;
					Force_Update_Flag = true;
					fu_Flag = false;
					Update_Key = "Update_List_UpToDate";
					Log_Fun.Save_to_Log("Process_Update_Center_Event", "Load_Lib");
					Adapter.Invoke(delegate
					{
						Show_Wait_Window(IS_Start: true);
					}, null);
					// Start_Load_Lib runs after the wait window has been requested through
					// Adapter.Invoke.
					Start_Load_Lib();
				}
				else
				{
					Menu_Select(0);
				}
			}
			else if (First_Cap.Ext_Desp.ContainsKey("SETUPDATE"))
			{
				Run_Update_Flag = true;
				Adapter.Invoke(delegate
				{
					// After SETUPDATE, the fourth menu button is hidden for the rest of the
					// update.
					Fun_Menu_But_4.Visibility = Visibility.Collapsed;
				}, null);
			}
			else if (First_Cap.Ext_Desp.ContainsKey("MSG_SHOW"))
			{
				Adapter.Invoke(delegate
				{
					Show_Wait_Window(IS_Start: false);
				}, null);
			}
			else if (First_Cap.Ext_Desp.ContainsKey("MSG_OFF"))
			{
				Adapter.Invoke(delegate
				{
					Close_Wait_Window();
				}, null);
			}
			else if (First_Cap.Ext_Desp.ContainsKey("PAGE_NAV"))
			{
				Page_Nav.Current_Page_Nav = Nav_Class.Page_Nav_enum.Update_Page_2;
				// PAGE_NAV sets the update page and then starts a new copy of the program with
				// "-u".
				Run_GCC_Update();
			}
			else if (First_Cap.Ext_Desp.ContainsKey("NO_UPDATE"))
			{
				Menu_Select(0);
			}
		}

		private void Run_GCC_Update()
		{
			try
			{
				// The path is built from the application base directory, so the copy started is
				// the one next to the running program. It is launched without waiting, and any
				// error is ignored.
				string Exe_file_name = AppDomain.CurrentDomain.BaseDirectory + "GCC.exe";
				Run_Program(Exe_file_name, "-u", Wait: false);
			}
			catch (Exception)
			{
			}
		}

		private void Run_GCC_Hidden()
		{
			try
			{
				string Exe_file_name = AppDomain.CurrentDomain.BaseDirectory + "GCC.exe";
				// Same as Run_GCC_Update, but passes "-h".
				Run_Program(Exe_file_name, "-h", Wait: false);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// With UseShellExecute set to false, Exe_file_name has to be an executable and not a
		/// document. When Wait is true, the calling thread blocks until the child process exits.
		/// Errors are ignored.
		/// </summary>
		private void Run_Program(string Exe_file_name, string Args = "", bool Wait = true)
		{
			try
			{
				System.Diagnostics.Process process = new System.Diagnostics.Process();
				process.StartInfo.FileName = Exe_file_name;
				process.StartInfo.Arguments = Args;
				process.StartInfo.UseShellExecute = false;
				process.Start();
				if (Wait)
				{
					process.WaitForExit();
				}
			}
			catch (Exception ex)
			{
				_ = ex.Message;
			}
		}

		/// <summary>
		/// Device_List is cleared and rebuilt from what every loaded library currently reports.
		/// Libraries with no UI controller or no event list add nothing.
		/// </summary>
		private void Create_Device_List()
		{
			try
			{
				int i = 0;
				Device_List.Clear();
				List<Device_Info_Class> Dup_List = Get_Sync_info();
				for (i = 0; i < Lib_Obj.Lib_List.Count; i++)
				{
					UserControl_Obj_Class Temp_Lib = Lib_Obj.Lib_List[i];
					if (Temp_Lib.UI_Controler == null || Temp_Lib.UI_Controler.lstEventArgs == null)
					{
						continue;
					}
					if (Temp_Lib.UI_Controler.lstEventArgs.Count > 0)
					{
						foreach (Device_Capability_Desp Event_Cap in Temp_Lib.UI_Controler.lstEventArgs)
						{
							// Each capability is stored with the library's position i, which ties
							// the entry back to Lib_Obj.Lib_List[i].
							Device_Info_Class.Add_Device(ref Device_List, Event_Cap, i, Dup_List);
						}
						Log_Fun.Save_to_Log("Create_Device_List ADD Device: ", Temp_Lib.Class_Name);
					}
					else
					{
						Log_Fun.Save_to_Log("Create_Device_List NO Device: ", Temp_Lib.Class_Name);
					}
				}
				// The mainboard merge and the sync flags run only when there is at least one
				// device.
				if (Device_List.Count > 0)
				{
					Patch_MB_RGB(ref Device_List);
					Patch_Isync(ref Device_List);
					Ini_RGB_Sync();
				}
				// Devices are sorted by category ID. List.Sort is not stable, so the order of
				// devices within one category can change between rebuilds.
				Device_List.Sort((Device_Info_Class x, Device_Info_Class y) => x.Device_Cap.Device_Category_ID.CompareTo(y.Device_Cap.Device_Category_ID));
				All_Cap_List = Device_Info_Class.Get_All_Cap(ref Device_List);
				Show_Fun_But(All_Cap_List, -1);
			}
			catch (Exception ex)
			{
				Log_Fun.Save_to_Log("Create_Device_List", ex.Message);
			}
		}

		/// <summary>
		/// Sets isSync from AmbientLightingEnabled: "1" gives true, "0" or any other number gives
		/// false, and text that is not a number leaves isSync as it was.
		/// </summary>
		private void Patch_Isync(ref List<Device_Info_Class> Device_List)
		{
			foreach (Device_Info_Class Temp_Device in Device_List)
			{
				if (Temp_Device.Device_Cap.Ext_Desp != null && Temp_Device.Device_Cap.Ext_Desp.ContainsKey("AmbientLightingEnabled"))
				{
					if (int.TryParse(Temp_Device.Device_Cap.Ext_Desp["AmbientLightingEnabled"], out var result))
					{
						if (result == 1)
						{
							Temp_Device.isSync = true;
						}
						else
						{
							Temp_Device.isSync = false;
						}
					}
				}
			}
		}

		private void Patch_MB_RGB(ref List<Device_Info_Class> Device_List)
		{
			try
			{
				// (flag | 16) == 16 holds only when Support_Flag has no bit other than 16, that
				// is, when it is 0 or 16. The merge needs at least two such category-0 entries.
				List<Device_Info_Class> MB_List = Device_List.FindAll((Device_Info_Class x) => x.Device_Cap.Device_Category_ID == 0 && (x.Device_Cap.Support_Flag | 16) == 16);
				if (MB_List.Count <= 1)
				{
					return;
				}
				// Device_ID below 1000 is taken as the onboard entry, and 1000 or above as the
				// external one. Only the first entry of each kind is used.
				Device_Info_Class Onboard_Device = MB_List.Find((Device_Info_Class x) => x.Device_Cap.Device_ID < 1000);
				Device_Info_Class Ext_Device = MB_List.Find((Device_Info_Class x) => x.Device_Cap.Device_ID >= 1000);
				if (Onboard_Device != null && Ext_Device != null)
				{
					foreach (Device_Cap_info_Class Temp_Cap in Onboard_Device.Caps_List)
					{
						// Capabilities other than RGB move to the external entry. The onboard RGB
						// capability is instead recorded in the external entry's Ext_Desp, as its
						// UI_Control_Index under "MB_RGB" and its Device_ID under "MB_RGB_ID".
						if (Temp_Cap.Cap_Desp.Support_Flag != 16)
						{
							Ext_Device.Caps_List.Add(Temp_Cap);
							continue;
						}
						if (Ext_Device.Device_Cap.Ext_Desp == null)
						{
							Ext_Device.Device_Cap.Ext_Desp = new Dictionary<string, string>();
						}
						Ext_Device.Device_Cap.Ext_Desp["MB_RGB"] = Temp_Cap.UI_Control_Index.ToString();
						Ext_Device.Device_Cap.Ext_Desp["MB_RGB_ID"] = Temp_Cap.Cap_Desp.Device_ID.ToString();
					}
					// The onboard entry is removed, so the merged device appears once, under the
					// external entry.
					Device_List.Remove(Onboard_Device);
				}
			}
			catch (Exception ex)
			{
				Log_Fun.Save_to_Log("Patch_MB_RGB", ex.Message);
			}
		}

		/// <summary>
		/// Returns true only when the selected row carries both keys written by Patch_MB_RGB. A bad
		/// index or a null Ext_Desp throws, which is logged, and the method returns false.
		/// </summary>
		private bool Check_MB_isSupportDL(int Sel_Index)
		{
			bool result = false;
			try
			{
				if (mDevice_List[Sel_Index].Device_Cap.Ext_Desp.TryGetValue("MB_RGB", out var _) && mDevice_List[Sel_Index].Device_Cap.Ext_Desp.TryGetValue("MB_RGB_ID", out var _))
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				Log_Fun.Save_to_Log("Check_MB_isSupportDL", ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Reads the two keys from Patch_MB_RGB. If both parse as integers, the onboard library is
		/// opened on its RGB page: the MB_RGB value is used as the index into Lib_Obj.Lib_List, and
		/// MB_RGB_ID as the device ID. If either fails to parse, nothing happens.
		/// </summary>
		private void Path_RGB_Page(int Sel_Index)
		{
			int Lib_Index = 0;
			int MB_RGB_ID = 0;
			mDevice_List[Sel_Index].Device_Cap.Ext_Desp.TryGetValue("MB_RGB", out var Lib_Index_Text);
			mDevice_List[Sel_Index].Device_Cap.Ext_Desp.TryGetValue("MB_RGB_ID", out var MB_RGB_ID_Text);
			if (int.TryParse(Lib_Index_Text, out Lib_Index) && int.TryParse(MB_RGB_ID_Text, out MB_RGB_ID))
			{
				UI_Ini_Device_Args_Class Init_Args = new UI_Ini_Device_Args_Class();
				Init_Args.FunctionPage = Capability_Keys.RGB;
				Init_Args.Device_ID = MB_RGB_ID;
				Init_Args.Ext_Desp = new Dictionary<string, string>();
				Lib_Obj.Lib_List[Lib_Index].ucSyncUI_Fun.Invoke(Init_Args);
				Display_Frame.Navigate(Lib_Obj.Lib_List[Lib_Index].UI_Controler);
			}
		}

		/// <summary>
		/// Reads AmbientLightingEnabled from the fixed key in the 64-bit current-user view,
		/// creating the key if it does not exist. It writes Status_value as a DWORD only when the
		/// stored value differs; a missing value reads as -1.
		/// </summary>
		private void Set_Dynamic_Light_Status(int Status_value)
		{
			try
			{
				RegistryKey currentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
				RegistryKey registryKey = currentUser.CreateSubKey("Software\\Microsoft\\Lighting\\Devices\\HID#VID_048D&PID_5711&MI_01#7&24e611dd&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}");
				if (registryKey != null && (int)registryKey.GetValue("AmbientLightingEnabled", -1) != Status_value)
				{
					registryKey.SetValue("AmbientLightingEnabled", Status_value, RegistryValueKind.DWord);
				}
				registryKey.Close();
				currentUser.Close();
			}
			catch (Exception ex)
			{
				Log_Fun.Save_to_Log("Set_Dynamic_Light_Status", ex.Message);
			}
		}

		/// <summary>
		/// The loop runs once. It adds one category-0 device with Support_Flag 131072 that borrows
		/// the UI_Control_Index of the first device's first capability. If the list is empty,
		/// First() throws and the exception is swallowed.
		/// </summary>
		private void ADD_DEBUG_Device_Fun(ref List<Device_Info_Class> Device_List)
		{
			try
			{
				for (int i = 0; i < 1; i++)
				{
					Device_Info_Class Debug_Device = new Device_Info_Class();
					Debug_Device.Device_Cap.Device_Category_ID = 0;
					Debug_Device.Device_Cap.Device_ID = 0;
					Debug_Device.Device_Cap.Device_Desp_Name = "DEBUG Device";
					Debug_Device.Device_Cap.Support_Flag = 131072;
					Device_Cap_info_Class Debug_Cap = new Device_Cap_info_Class();
					Debug_Cap.Cap_Desp = Debug_Device.Device_Cap;
					Debug_Cap.UI_Control_Index = Device_List.First().Caps_List.First().UI_Control_Index;
					Debug_Device.Caps_List.Add(Debug_Cap);
					Device_List.Add(Debug_Device);
				}
			}
			catch (Exception)
			{
			}
		}

		private void Show_Device_But(Capability_Keys Cap)
		{
			S_Device_Grid.Children.Clear();
			S_Device_Grid.RowDefinitions.Clear();
			// mDevice_List holds only the devices that offer Cap, and row i of the grid matches
			// mDevice_List[i].
			mDevice_List = Device_Info_Class.Get_Device_List_From_Cap(Cap, ref Device_List);
			if (Cap == Capability_Keys.RGB)
			{
				// The sync-all button is shown only on the RGB page when there is more than one
				// device.
				if (mDevice_List.Count == 1)
				{
					Sync_But.Visibility = Visibility.Collapsed;
				}
				else
				{
					Set_Sync_All_But();
				}
			}
			else
			{
				Sync_But.Visibility = Visibility.Collapsed;
			}
			for (int i = 0; i < mDevice_List.Count; i++)
			{
				try
				{
					int result = 1;
					RowDefinition Row = new RowDefinition();
					// Each device gets its own grid row 204 units tall. Every extra element below
					// is placed in that same row.
					Row.Height = new GridLength(204.0);
					S_Device_Grid.RowDefinitions.Add(Row);
					S_Device_Grid.Children.Add(Create_Device_Button(mDevice_List[i].Device_Cap, i));
					// Sync icons, borders and toggles are added only on the RGB page with two or
					// more devices.
					if (Cap != Capability_Keys.RGB || mDevice_List.Count == 1)
					{
						continue;
					}
					// The icon appears only for external devices (ID 1000 or above) whose
					// AmbientLightingEnabled parses. A value of 0 also turns off that row's sync.
					if (mDevice_List[i].Device_Cap.Device_ID >= 1000 && mDevice_List[i].Device_Cap.Ext_Desp != null && mDevice_List[i].Device_Cap.Ext_Desp.TryGetValue("AmbientLightingEnabled", out var value) && int.TryParse(value, out result))
					{
						if (result == 0)
						{
							mDevice_List[i].isSync = false;
						}
						Image DL_Icon = new Image();
						DL_Icon.Source = DL_Sample.Source;
						DL_Icon.Width = 64.0;
						DL_Icon.Height = 64.0;
						DL_Icon.VerticalAlignment = VerticalAlignment.Top;
						DL_Icon.HorizontalAlignment = HorizontalAlignment.Left;
						DL_Icon.Stretch = Stretch.Uniform;
						Grid.SetRow(DL_Icon, i);
						S_Device_Grid.Children.Add(DL_Icon);
					}
					S_Device_Grid.Children.Add(Create_Sync_Border(i));
					int Lib_Index = Device_Info_Class.Find_Lib_Index(Capability_Keys.RGB, mDevice_List[i].Device_Cap, Device_List);
					// A Lib_Index of -1 means no library serves RGB for this device, so it gets no
					// SYNC toggle.
					if (Lib_Index != -1)
					{
						ToggleButton Sync_Button = Create_Device_Sync_Button(Lib_Index, i);
						TextBlock Sync_Text = new TextBlock();
						Sync_Text.FontSize = 20.0;
						Sync_Text.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
						Sync_Text.Text = "SYNC";
						Sync_Text.Margin = new Thickness(30.0, 145.0, 100.0, 0.0);
						Grid.SetRow(Sync_Text, i);
						S_Device_Grid.Children.Add(Sync_Text);
						S_Device_Grid.Children.Add(Sync_Button);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Builds the highlight frame for row Index, shown only when that device's isSync is set.
		/// It is registered as "Device_Sync_border_" plus the index so it can be found by name
		/// later, and null is returned if anything fails.
		/// </summary>
		private Border Create_Sync_Border(int Index)
		{
			Border Sync_Border = new Border();
			try
			{
				Sync_Border.BorderThickness = new Thickness(3.0);
				Sync_Border.Width = 134.0;
				Sync_Border.Height = 134.0;
				Sync_Border.CornerRadius = new CornerRadius(12.0);
				Sync_Border.BorderBrush = FindResource("BG_Color") as Brush;
				Sync_Border.VerticalAlignment = VerticalAlignment.Top;
				if (mDevice_List[Index].isSync)
				{
					Sync_Border.Visibility = Visibility.Visible;
				}
				else
				{
					Sync_Border.Visibility = Visibility.Collapsed;
				}
				Grid.SetRow(Sync_Border, Index);
				string Border_Name = "Device_Sync_border_" + Index;
				// RegisterName throws if the name is already registered, so the name left by the
				// previous drawing is released first.
				if (FindName(Border_Name) != null)
				{
					UnregisterName(Border_Name);
				}
				RegisterName(Border_Name, Sync_Border);
			}
			catch (Exception)
			{
				Sync_Border = null;
			}
			return Sync_Border;
		}
	}
}
