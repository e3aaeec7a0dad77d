/*
 * Finds every reachable monitor and keeps one record per monitor in MonitorDev, then reads and
 * adjusts each monitor's settings through DdcNative calls. GetMonitorAllInfo closes the previous
 * USB handles and clears the list. It then adds HDMI monitors matched by Windows model name,
 * followed by Realtek HID, VIA-vendor USB and Genesys devices, and uses Set_soc_num to read each
 * device's model and product ID. Records are copied out of MonitorDev, changed, and stored back at
 * the same index. Monitor_FillDDCBase, run under syncLock, and PictureModeChange use the active or
 * chosen record. Selected decides whether the next fill is a full refill.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.Windows.Threading;
using System.Collections;

namespace OSDSidekick
{
    public partial class OSD_Interface
    {
        /// <summary>
        /// Uploads a crosshair bitmap to the active monitor and then switches that crosshair slot
        /// on. The byte array becomes a BitArray, and BinaryTo24 splits it into a list of which the
        /// first 24 entries are used. The crosshair is turned off, the chunks are sent through one
        /// of two paths chosen by via_or_realtek, and the switch at the end turns on the matching
        /// slot.
        /// </summary>
        public void DrawCrosshair(byte[] Byte_arry, int color_index, int current_crosshair_index)
        {
            // Callers number slots 2 to 4, and the device is sent 0 to 2. Example: 4 becomes 2,
            // the bitmap goes to slot 2, and the switch below calls SetCrosshair4ON. After the
            // shift, any value outside 0..2 uploads the bitmap but turns no crosshair on.
            current_crosshair_index -= 2;
            BitArray Bit_Arry = Byte72x72_Bitary(Byte_arry);
            List<BitArray> bmpAry = BinaryTo24(Bit_Arry);
            // Monitor_act_Index selects the monitor, and its DDC_Type is passed to every on/off
            // call.
            All_Monitor a_Monitor = MonitorDev[Monitor_act_Index];
            DdcNative.Monitor_Handle m_Handle = HandleConvert(a_Monitor);
            // Crosshair display is switched off before the upload starts and switched on again
            // only after every chunk has been sent.
            DdcNative.SetCrosshairOFF(m_Handle, a_Monitor.DDC_Type);
            // For via_or_realtek 1 and 6, bmp_ary2bytes_RT receives the whole list of chunks in
            // one call. Every other family sends the chunks one at a time in the loop below.
            if (a_Monitor.via_or_realtek == 1)
            {
                bmp_ary2bytes_RT(m_Handle,bmpAry,(byte)current_crosshair_index,color_index);
            }
            else if (a_Monitor.via_or_realtek == 6)
            {
                bmp_ary2bytes_RT(m_Handle, bmpAry, (byte)current_crosshair_index, color_index);
            }
            else
            {
                // Each of the 24 chunks is first repacked: family 3 uses PackBoolsInByteArray1 and
                // the rest use PackBoolsInByteArray2. PackBoolsInByteArray then turns the chunk
                // into bytes, and it is sent with its chunk number i.
                for (int i = 0; i < 24; i++)
                {
                    if (a_Monitor.via_or_realtek == 3)
                    {
                        bmpAry[i] = PackBoolsInByteArray1(bmpAry[i]);
                    }
                    else
                    {
                        bmpAry[i] = PackBoolsInByteArray2(bmpAry[i]);
                    }
                    byte[] nByte = PackBoolsInByteArray(bmpAry[i]);
                    // A 27-byte unmanaged buffer is allocated for each chunk, and nByte is copied
                    // into it starting at offset 0.
                    IntPtr ptrData = Marshal.AllocHGlobal(27);
                    Marshal.Copy(nByte, 0, ptrData, nByte.Length);
                    DdcNative.preview_crosshair(m_Handle, (byte)current_crosshair_index, (byte)i, ptrData, color_index, 500);
                    // The 350 ms pause after each chunk adds 24 × 350 ms = 8.4 s to an upload, on
                    // top of the time each preview_crosshair call takes.
                    System.Threading.Thread.Sleep(350);
                }
            }
            switch (current_crosshair_index)
            {
                case 0:
                    DdcNative.SetCrosshair2ON(m_Handle, a_Monitor.DDC_Type);
                    current_crosshair_index = 2;
                    break;
                case 1:
                    DdcNative.SetCrosshair3ON(m_Handle, a_Monitor.DDC_Type);
                    current_crosshair_index = 3;
                    break;
                case 2:
                    DdcNative.SetCrosshair4ON(m_Handle, a_Monitor.DDC_Type);
                    current_crosshair_index = 4;
                    break;
            }
        }

        /// <summary>
        /// Returns the crosshair value as the active monitor reports it for its DDC_Type, with no
        /// mapping back to the 2..4 numbering that DrawCrosshair uses.
        /// </summary>
        public ushort GetCurrentCrosshair()
        {
            All_Monitor a_Monitor = MonitorDev[Monitor_act_Index];
            return DdcNative.GetCrosshair(HandleConvert(a_Monitor),a_Monitor.DDC_Type);
        }

        /// <summary>
        /// Re-reads the active monitor's settings after a picture mode change. It copies each value
        /// into the monitor_ddc entry whose DDCBase title matches, may refill the six-axis values,
        /// and then stores the record back.
        /// </summary>
        public void PictureModeChange()
        {
            All_Monitor a_Monitor = MonitorDev[Monitor_act_Index];
            
            DdcNative.UI_Value nUIV = new DdcNative.UI_Value();
            DdcNative.Monitor_Handle m_Handle = HandleConvert(a_Monitor);
            // While timer1 is running, DashboardRunning is 0 for the duration of the reads and is
            // set back to 1 afterwards. Both branches wait 200 ms before and after the reads.
            if (timer1 != null && timer1.IsEnabled)
            {
                DashboardRunning = 0;
                System.Threading.Thread.Sleep(200);
                nUIV = DdcNative.AssignValues5051(m_Handle, a_Monitor.DDC_Type);
                a_Monitor.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
                System.Threading.Thread.Sleep(200);
                DashboardRunning = 1;
            }
            else
            {
                System.Threading.Thread.Sleep(200);
                nUIV = DdcNative.AssignValues5051(m_Handle, a_Monitor.DDC_Type);
                a_Monitor.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
                System.Threading.Thread.Sleep(200);
            }
            // Local dimming is read by its own call and written into nUIV, so the title loop can
            // copy it like the other values.
            nUIV.CurrentLocalDimming = DdcNative.GetLocalDimming(m_Handle, a_Monitor.DDC_Type);
            // DDCBase gives the template entry for each index, and monitor_ddc is written at the
            // same index, so the two arrays must line up. Only entries whose title exactly matches
            // one of the strings below are replaced. Every other monitor_ddc entry keeps its
            // previous value.
            for (int i = 0; i < DDCBase.Length; i++)
            {
                DdcCiFeature sDDCCIS = DDCBase[i];
                if (sDDCCIS.title == "Local Dimming")
                {
                    sDDCCIS.current = nUIV.CurrentLocalDimming;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Overdrive")
                {
                    sDDCCIS.current = nUIV.CurrentOverDriver;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Brightness")
                {
                    sDDCCIS.current = nUIV.CurrentBrightness;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Contrast")
                {
                    sDDCCIS.current = nUIV.CurrentContrast;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Sharpness")
                {
                    sDDCCIS.current = nUIV.CurrentSharpness;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Low Blue Light")
                {
                    sDDCCIS.current = nUIV.CurrentLowBlueLight;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "SuperResolution")
                {
                    sDDCCIS.current = nUIV.CurrentSuperResolution;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Black Equalize")
                {
                    sDDCCIS.current = nUIV.CurrentBlackEQ;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Color Vibrance")
                {
                    sDDCCIS.current = nUIV.CurrentColorVibrance;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Aimstabilizer")
                {
                    sDDCCIS.current = nUIV.CurrentAimstabilizer;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Color Temperature")
                {
                    sDDCCIS.current = nUIV.CurrentColorTemperature;
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
                if (sDDCCIS.title == "Gamma")
                {
                    sDDCCIS.current = nUIV.CurrentGamma;
                    // For these three Soc_model strings the stored gamma is the read value plus
                    // one. Example: a read of 2 is stored as 3.
                    if(a_Monitor.Soc_model == "G27F 2_1" || a_Monitor.Soc_model == "M27Q P" || a_Monitor.Soc_model == "G24F 2_1")
                    {
                        sDDCCIS.current += 1;
                    }
                    a_Monitor.monitor_ddc[i] = sDDCCIS;
                }
            }
            // Fill6Axi runs only when monitor_ddc[55].current equals the value tied to
            // PictureModeType. Type 0 needs 5, types 2 and 8 need 8, type 7 needs 6, and any other
            // type needs 7. monitor_ddc must therefore have at least 56 entries.
            switch (a_Monitor.PictureModeType)
            {
                case 0:
                    if (a_Monitor.monitor_ddc[55].current == 5)
                    {
                        Fill6Axi(ref a_Monitor);
                    }
                    break;
                case 2:
                    if (a_Monitor.monitor_ddc[55].current == 8)
                    {
                        Fill6Axi(ref a_Monitor);
                    }
                    break;
                case 7:
                    if (a_Monitor.monitor_ddc[55].current == 6)
                    {
                        Fill6Axi(ref a_Monitor);
                    }
                    break;
                case 8:
                    if (a_Monitor.monitor_ddc[55].current == 8)
                    {
                        Fill6Axi(ref a_Monitor);
                    }
                    break;
                default:
                    if (a_Monitor.monitor_ddc[55].current == 7)
                    {
                        Fill6Axi(ref a_Monitor);
                    }
                    break;
            }
            // All changes above were made to the local copy a_Monitor. They take effect only once
            // it is stored back here.
            MonitorDev[Monitor_act_Index] = a_Monitor;
        }
        /// <summary>
        /// Re-enumerates Windows monitors and gives every HDMI record (HDIM_USB 0) whose win_name
        /// equals a returned ModelName the new handle, in both MS_Handle and an index-5 m_handle.
        /// If two Windows monitors share a model name, the one later in Monitor_Array is the one
        /// left on every matching record. When the list is empty, nothing changes.
        /// </summary>
        public void Correct_WinMon_Handle()
        {
            List<HDMI_LIB.WindowsMonitor.A_WinMonitor> Monitor_Array = HDMI_LIB.WindowsMonitor.GetMonitor_Array();
            if (Monitor_Array.Count != 0)
            {
                for (int j = 0; j < Monitor_Array.Count; j++)
                {
                    for(int i = 0; i < MonitorDev.Count; i++)
                    {
                        if(MonitorDev[i].HDIM_USB == 0 && Monitor_Array[j].ModelName == MonitorDev[i].win_name)
                        {
                            All_Monitor mux_mon = MonitorDev[i];
                            mux_mon.MS_Handle = Monitor_Array[j].hdl;
                            mux_mon.m_handle = new OSD_Interface.Monitor_Handle
                            {
                                index = 5,
                                VIA = IntPtr.Zero,
                                MTK = IntPtr.Zero,
                                Realtek = -1,
                                Genesys = -1,
                                MS = Monitor_Array[j].hdl,
                            };
                            MonitorDev[i] = mux_mon;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing Selected makes the next Monitor_FillDDCBase call for this index do a full
        /// refill, whatever action value it is given.
        /// </summary>
        public void Change_Select(int index)
        {
            All_Monitor A_MonitorDev = MonitorDev[index];
            A_MonitorDev.Selected = 0;
            MonitorDev[index] = A_MonitorDev;
        }


        /// <summary>
        /// Refreshes one record under syncLock. A record with Selected 0 gets picture mode
        /// correction and FillDDCBase, and is then marked Selected 1. An already selected record is
        /// refreshed only when action is 2, and any other action leaves it untouched.
        /// </summary>
        public void Monitor_FillDDCBase(int index, int action)
        {
            lock (syncLock)
            {
                All_Monitor A_MonitorDev = MonitorDev[index];
                if (A_MonitorDev.Selected == 0)
                {
                    PictureModeCorrect(ref A_MonitorDev);
                    FillDDCBase(ref A_MonitorDev);
                    A_MonitorDev.Selected = 1;
                    MonitorDev[index] = A_MonitorDev;
                }
                else if (action == 2)
                {
                    // USB records (HDIM_USB 1) are refilled on action 2 without the picture mode
                    // correction that HDMI records get.
                    if (A_MonitorDev.HDIM_USB == 1)
                    {
                        FillDDCBase(ref A_MonitorDev);
                        MonitorDev[index] = A_MonitorDev;
                    }
                    else
                    {
                        if (freesync_hdmi != 0)
                        {
                            // Correct_WinMon_Handle stores new copies into MonitorDev, so the
                            // record is read again here. The older A_MonitorDev copy still holds
                            // the previous Windows handle.
                            Correct_WinMon_Handle();
                            All_Monitor A_MonitorDev2 = MonitorDev[index];
                            PictureModeCorrect(ref A_MonitorDev2);
                            FillDDCBase(ref A_MonitorDev2);
                            MonitorDev[index] = A_MonitorDev2;
                        }
                        else
                        {
                            PictureModeCorrect(ref A_MonitorDev);
                            FillDDCBase(ref A_MonitorDev);
                            MonitorDev[index] = A_MonitorDev;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets PictureMode_ID through FillPicture, then reads the monitor's current picture mode.
        /// A reading above the limit for the model group sends SetMonitorFunc(44, 0) and records
        /// mode 0. The limit is 8 for FO42U and 9 for PictureModeType 2 or 8, or else for
        /// PRISATRO_GBT_flag 0 or 1. Any other flag value is recorded unchanged. Example: FO42U
        /// reading 9 gives 0.
        /// </summary>
        public void PictureModeCorrect(ref All_Monitor A_MonitorDev)
        {
            // The two 200 ms waits add 400 ms to each call. GetMonitorAllInfo calls this once at
            // discovery and again through Monitor_FillDDCBase, so each monitor costs at least 800
            // ms there.
            System.Threading.Thread.Sleep(200);
            A_MonitorDev.PictureMode_ID = FillPicture(ref A_MonitorDev);
            DdcNative.Monitor_Handle m_Handle = HandleConvert(A_MonitorDev);
            System.Threading.Thread.Sleep(200);
            int temperature_picturemode = DdcNative.GetPictureMode(m_Handle);
            if(A_MonitorDev.Soc_model == "FO42U")
            {
                if(temperature_picturemode > 8)
                {
                    // SetMonitorFunc is given neither A_MonitorDev nor m_Handle, so the monitor it
                    // addresses is not chosen by this method.
                    SetMonitorFunc(44, 0);
                    temperature_picturemode = 0;
                }
            }
            else if (A_MonitorDev.PictureModeType == 2)
            {
                if(temperature_picturemode > 9)
                {
                    SetMonitorFunc(44, 0);
                    temperature_picturemode = 0;
                }
            }
            else if (A_MonitorDev.PictureModeType == 8)
            {
                if (temperature_picturemode > 9)
                {
                    SetMonitorFunc(44, 0);
                    temperature_picturemode = 0;
                }
            }
            else if (A_MonitorDev.PRISATRO_GBT_flag == 0)
            {
                if (temperature_picturemode > 9)
                {
                    SetMonitorFunc(44, 0);
                    temperature_picturemode = 0;
                }
            }
            else if (A_MonitorDev.PRISATRO_GBT_flag == 1)
            {
                if (temperature_picturemode > 9)
                {
                    SetMonitorFunc(44, 0);
                    temperature_picturemode = 0;
                }
            }
            A_MonitorDev.current_picture_mode = temperature_picturemode;
        }

        /// <summary>
        /// Counts the records with HDIM_USB 0, which the discovery code uses for monitors found
        /// through Windows rather than USB.
        /// </summary>
        public int Get_Hdmi_Count()
        {
            int hdmi_count = 0;
            for(int i = 0;i < MonitorDev.Count;i++)
            {
                if(MonitorDev[i].HDIM_USB == 0)
                {
                    hdmi_count++;
                }
            }
            return hdmi_count;
        }

        /// <summary>
        /// Rebuilds MonitorDev from scratch and returns the number of monitors found. The steps run
        /// in order: release old handles, add HDMI matches, add Realtek HID, VIA-vendor USB and
        /// Genesys devices, then post-process USB records and HDMI records. Last, every record goes
        /// through Monitor_FillDDCBase. Exceptions inside each USB stage are discarded, so one
        /// failing stage does not stop the later ones.
        /// </summary>
        public int GetMonitorAllInfo()
        {
            int i = 0;
            for(; i < MonitorDev.Count; i++)
            {
                All_Monitor A_MonitorDev = MonitorDev[i];
                
                // Handles from the previous enumeration are released before the list is cleared.
                // Types 0 and 3 close their own via_dev_handle. Each type-1 record calls the
                // Realtek release and close, which take no handle. Type 2 passes the outer test
                // but matches no case, and types 5 and 6 are skipped.
                if (A_MonitorDev.via_or_realtek == 0 || A_MonitorDev.via_or_realtek == 1 || A_MonitorDev.via_or_realtek == 2 || A_MonitorDev.via_or_realtek ==3)
                {
                    switch (A_MonitorDev.via_or_realtek)
                    {
                        case 0:
                        case 3:
                            VIA_HUB.VIA_Close(A_MonitorDev.via_dev_handle);
                            break;
                        case 1:
                            RTK_HUB.RTK_HND_Release();
                            RTK_HUB.RTK_HID_Close();
                            break;
                    }
                }
            }
            // From here on, every index refers to the new enumeration.
            MonitorDev.Clear();
            // Each Windows monitor is compared with the hdmi_productid_model entries that have
            // hdmi_flag 1. The first entry whose product_id equals the model name creates a record
            // with via_or_realtek 5 and HDIM_USB 0. The break ensures each Windows monitor is
            // added at most once.
            List<HDMI_LIB.WindowsMonitor.A_WinMonitor> Monitor_Array = HDMI_LIB.WindowsMonitor.GetMonitor_Array();
            if (Monitor_Array.Count != 0)
            {
                for (int j = 0; j < Monitor_Array.Count; j++)
                {
                    for (i = 0; i < hdmi_productid_model.Length; i++)
                    {
                        if(hdmi_productid_model[i].hdmi_flag == 1)
                        {
                            if (Monitor_Array[j].ModelName == hdmi_productid_model[i].product_id)
                            {
                                All_Monitor Mon_Info = default(All_Monitor);
                                Mon_Info.realtek_handle = -1;
                                Mon_Info.via_or_realtek = 5;
                                Mon_Info.Soc_model = hdmi_productid_model[i].model;
                                Mon_Info.via_dev_handle = IntPtr.Zero;
                                Mon_Info.A3_dev_handle = IntPtr.Zero;
                                Mon_Info.genesys_handle = -1;
                                Mon_Info.MS_Handle = Monitor_Array[j].hdl;
                                Mon_Info.win_name = Monitor_Array[j].ModelName;
                                Mon_Info.Soc_ProductID = Monitor_Array[j].ModelName;
                                Mon_Info.not_sure_flag = 0;
                                Mon_Info.HDIM_USB = 0;

                                Mon_Info.m_handle = new Monitor_Handle
                                {
                                    index = 5,
                                    VIA = IntPtr.Zero,
                                    MTK = IntPtr.Zero,
                                    Realtek = -1,
                                    Genesys = -1,
                                    MS = Monitor_Array[j].hdl,
                                };
                                // The value passed is the table index i, not a device position.
                                // Because via_or_realtek is 5, Set_soc_num reaches its final
                                // branch and only reads the picture mode.
                                Mon_Info = Set_soc_num(Mon_Info, (byte)i);
                                Mon_Info.PictureModeType = PictureModeType(Mon_Info.Soc_model);
                                PictureModeCorrect(ref Mon_Info);
                                MonitorDev.Add(Mon_Info);
                                break;
                            }
                        }
                    }
                }
            }

            // Copies every vk_key and ctrl_key entry into VK_ALL and CTRL_ALL.
            int vk_length = vk_key.Length;
            i = 0;
            for (; i < vk_length; i++)
            {
                VK_ALL.Add(vk_key[i]);
            }
            int ctrl_length = ctrl_key.Length;
            i = 0;
            for(; i < ctrl_length; i++)
            {
                CTRL_ALL.Add(ctrl_key[i]);
            }
            int rtk_count = 0;
            try
            {
                // Realtek HID devices are looked for only when DLL_init returns true. Any
                // previously held Realtek handle is released before the count is taken.
                if (DdcNative.DLL_init())
                {
                    RTK_HUB.RTK_HND_Release();
                    // Counts the Realtek HID devices with the given vendor and product IDs. Each
                    // device is then addressed by its position 0..rtk_count-1.
                    rtk_count = DdcNative.RTK_Get_MultiHID(3034, 4352);
                    if (rtk_count != 0)
                    {
                        i = 0;
                        for (; i < rtk_count; i++)
                        {
                            All_Monitor glist_MDev2 = default(All_Monitor);
                            glist_MDev2.realtek_handle = i;
                            glist_MDev2.via_or_realtek = 1;
                            glist_MDev2.Soc_model = "";
                            // Set_soc_num opens the HID device at position i and reads its model.
                            // A record is added only when a non-empty model came back, so
                            // positions that report nothing leave no entry in MonitorDev.
                            glist_MDev2 = Set_soc_num(glist_MDev2, (byte)i);
                            if (glist_MDev2.Soc_model != "" && glist_MDev2.Soc_model != null)
                            {
                                glist_MDev2.via_dev_handle = IntPtr.Zero;
                                glist_MDev2.A3_dev_handle = IntPtr.Zero;
                                glist_MDev2.genesys_handle = -1;
                                glist_MDev2.not_sure_flag = 0;
                                glist_MDev2.HDIM_USB = 1;
                                glist_MDev2.PictureModeType = PictureModeType(glist_MDev2.Soc_model);
                                PictureModeCorrect(ref glist_MDev2);
                                MonitorDev.Add(glist_MDev2);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }
            int vendor_Count = 0;
            try
            {
                // The result of this call is kept in vendor_Count. A failure here is ignored, and
                // the device lists below are still requested.
                vendor_Count = DdcNative.VIA_find_Device();
            }
            catch(Exception ex)
            {
            }
            try
            {
                // via_dev and mtk_dev are emptied and then replaced. The same vendor ID, 8457, is
                // queried with three product IDs. 34947 gives type 0 with via_dev_handle, 34950
                // gives type 3 with A3_dev_handle, and 34948 gives type 6 with A3_dev_handle.
                // Afterwards mtk_dev holds only the 34948 list.
                via_dev.Clear();
                mtk_dev.Clear();
                via_dev = DdcNative.GET_VIA_USB_Device(8457, 34947);
                 i = 0;
                for (; i < via_dev.Count; i++)
                {
                    All_Monitor glist_MDev3 = default(All_Monitor);
                    glist_MDev3.via_or_realtek = 0;
                    glist_MDev3.via_dev_handle = via_dev[i];
                    glist_MDev3.Soc_model = "";
                    // Positions restart at 0 for each device list, so records of different
                    // families can end up with the same Soc_num.
                    glist_MDev3 = Set_soc_num(glist_MDev3, (byte)i);
                    if (glist_MDev3.Soc_model != "" && glist_MDev3.Soc_model != null)
                    {
                        glist_MDev3.realtek_handle = -1;
                        glist_MDev3.A3_dev_handle = IntPtr.Zero;
                        glist_MDev3.genesys_handle = -1;
                        glist_MDev3.not_sure_flag = 0;
                        glist_MDev3.HDIM_USB = 1;
                        glist_MDev3.PictureModeType = PictureModeType(glist_MDev3.Soc_model);
                        PictureModeCorrect(ref glist_MDev3);
                        MonitorDev.Add(glist_MDev3);
                    }
                }
                // Reusing mtk_dev means the 34950 list is dropped once the 34948 query replaces
                // it. Its handles live on only in the records added from it.
                mtk_dev = DdcNative.GET_VIA_USB_Device(8457, 34950);
                i = 0;
                for (; i < mtk_dev.Count; i++)
                {
                    All_Monitor glist_MDev3 = default(All_Monitor);
                    glist_MDev3.A3_dev_handle = mtk_dev[i];
                    glist_MDev3.via_or_realtek = 3;
                    glist_MDev3.Soc_model = "";
                    glist_MDev3 = Set_soc_num(glist_MDev3, (byte)i);
                    if (glist_MDev3.Soc_model != "" && glist_MDev3.Soc_model != null)
                    {
                        glist_MDev3.realtek_handle = -1;
                        glist_MDev3.via_dev_handle = IntPtr.Zero;
                        glist_MDev3.genesys_handle = -1;
                        glist_MDev3.not_sure_flag = 0;
                        glist_MDev3.HDIM_USB = 1;
                        glist_MDev3.PictureModeType = PictureModeType(glist_MDev3.Soc_model);
                        PictureModeCorrect(ref glist_MDev3);
                        MonitorDev.Add(glist_MDev3);
                    }
                }
                mtk_dev = DdcNative.GET_VIA_USB_Device(8457, 34948);
                i = 0;
                for (; i < mtk_dev.Count; i++)
                {
                    All_Monitor glist_MDev3 = default(All_Monitor);
                    glist_MDev3.A3_dev_handle = mtk_dev[i];
                    glist_MDev3.via_or_realtek = 6;
                    glist_MDev3.Soc_model = "";
                    glist_MDev3 = Set_soc_num(glist_MDev3, (byte)i);
                    if (glist_MDev3.Soc_model != "" && glist_MDev3.Soc_model != null)
                    {
                        glist_MDev3.realtek_handle = -1;
                        glist_MDev3.via_dev_handle = IntPtr.Zero;
                        glist_MDev3.genesys_handle = -1;
                        glist_MDev3.not_sure_flag = 0;
                        glist_MDev3.HDIM_USB = 1;
                        glist_MDev3.PictureModeType = PictureModeType(glist_MDev3.Soc_model);
                        PictureModeCorrect(ref glist_MDev3);
                        MonitorDev.Add(glist_MDev3);
                    }
                }
            }
            catch(Exception ex)
            {
            }
            int Gen_count = 0;
            try
            {
                // Gen_init returns how many Genesys devices there are. Each one's position is used
                // as its genesys_handle and as the number given to Set_soc_num.
                Gen_count = Gen_HUB.Gen_init();
                if (Gen_count > 0)
                {
                    i = 0;
                    for (; i < Gen_count; i++)
                    {
                        All_Monitor glist_MDev = default(All_Monitor);
                        glist_MDev.genesys_handle = i;
                        glist_MDev.via_or_realtek = 2;
                        glist_MDev.Soc_model = "";
                        glist_MDev = Set_soc_num(glist_MDev, (byte)i);
                        if (glist_MDev.Soc_model != "" && glist_MDev.Soc_model != null)
                        {
                            glist_MDev.via_dev_handle = IntPtr.Zero;
                            glist_MDev.A3_dev_handle = IntPtr.Zero;
                            glist_MDev.realtek_handle = -1;
                            glist_MDev.not_sure_flag = 0;
                            glist_MDev.HDIM_USB = 1;
                            glist_MDev.PictureModeType = PictureModeType(glist_MDev.Soc_model);
                            PictureModeCorrect(ref glist_MDev);
                            MonitorDev.Add(glist_MDev);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Post-processes USB records. It fills the model-derived fields, then settles
            // DDC_Type. A table value of 2 is checked against GetDDCVer: the record keeps 2 only
            // if the device also reports 2, and otherwise gets 0. Example: table 2, device 1,
            // stored 0. Any other table value is stored as it is.
            i = 0;
            for (; i < MonitorDev.Count; i++)
            {
                if(MonitorDev[i].HDIM_USB == 1)
                {
                    All_Monitor Mon_DDC = MonitorDev[i];
                    Mon_DDC.Scaler_number = 0;
                    Mon_DDC.PRISATRO_GBT_flag = ModelMapPrisatroG(Mon_DDC.Soc_model);
                    Mon_DDC.ModelMapID = ModelMapID(Mon_DDC.Soc_model);
                    ModelMapFlash(Mon_DDC.Soc_model, ref Mon_DDC);
                    Mon_DDC.KVM_Support_Flag = KVMSupport(Mon_DDC.Soc_model);
                    Mon_DDC.KVM_Enable_Flag = KVMSupport(Mon_DDC.Soc_model);
                    Mon_DDC.Quick_SW_Type = QuickSWType(Mon_DDC.Soc_model);
                    Mon_DDC.quick_sw = FillQuickSW(ref Mon_DDC);
                    Mon_DDC.PictureModeType = PictureModeType(Mon_DDC.Soc_model);
                    int DDC_TYPE = DDC_Type(Mon_DDC.Soc_model);
                    if(DDC_TYPE == 2)
                    {
                        DDC_TYPE = DdcNative.GetDDCVer(HandleConvert(Mon_DDC));
                        if(DDC_TYPE != 2)
                        {
                            Mon_DDC.DDC_Type = 0;
                        }
                        else
                        {
                            Mon_DDC.DDC_Type = 2;
                        }
                    }
                    else
                    {
                        Mon_DDC.DDC_Type = DDC_TYPE;
                    }
                    Mon_DDC.Selected = 0;
                    if(Mon_DDC.via_or_realtek == -1)
                    {
                        // After a removal the next record shifts into slot i. Decrementing i makes
                        // the loop visit that slot again instead of skipping a record.
                        MonitorDev.Remove(MonitorDev[i]);
                        i--;
                    }
                    else
                    {
                        // The changed copy is written back only when Soc_model is non-empty. For
                        // any other record, every value computed above for it is lost.
                        if (Mon_DDC.Soc_model != "")
                        {
                            if (Mon_DDC.PRISATRO_GBT_flag == 0)
                            {
                                // These four ModelMapIDs leave the ANC fields as the record
                                // already had them.
                                if (Mon_DDC.ModelMapID == "GBT4300" || Mon_DDC.ModelMapID == "GBT4800" || Mon_DDC.ModelMapID == "GBT4200" || Mon_DDC.ModelMapID == "GBT4900")
                                {
                                }
                                else if (Mon_DDC.ModelMapID == "GBT3201" || Mon_DDC.ModelMapID == "GBT3202" || Mon_DDC.ModelMapID == "GBT3207")
                                {
                                    // IGO-type noise cancelling is set only when IGO_Check
                                    // succeeds. The on/off state, microphone position and level
                                    // are then read from the monitor straight away.
                                    if (DdcNative.IGO_Check())
                                    {
                                        Mon_DDC.ANC_Support_Flag = ANC.IGO;
                                        Mon_DDC.ANC_ON_OFF = ANC_Check_ON(Mon_DDC);
                                        Mon_DDC.ANC_MIC_Position = ANC_Get_MIC_POS(Mon_DDC);
                                        Mon_DDC.ANC_NC_LEVEL = ANC_Get_NC_Level(Mon_DDC);
                                    }
                                }
                                else if (Mon_DDC.ModelMapID == "GBT2700" || Mon_DDC.ModelMapID == "GBT2701" || Mon_DDC.ModelMapID == "GBT2702" || Mon_DDC.ModelMapID == "GBT2703" || Mon_DDC.ModelMapID == "GBT2704" || Mon_DDC.ModelMapID == "GBT2705" || Mon_DDC.ModelMapID == "GBT2706" || Mon_DDC.ModelMapID == "GBT2707" || Mon_DDC.ModelMapID == "GBT2400" || Mon_DDC.ModelMapID == "GBT2401")
                                {
                                    // The Cmedia branch is entered only when dllexp_LibInitial
                                    // returns 0, and it reads the same three ANC values.
                                    if (DdcNative.dllexp_LibInitial() == 0)
                                    {
                                        Mon_DDC.ANC_Support_Flag = ANC.Cmedia;
                                        Mon_DDC.ANC_ON_OFF = ANC_Check_ON(Mon_DDC);
                                        Mon_DDC.ANC_MIC_Position = ANC_Get_MIC_POS(Mon_DDC);
                                        Mon_DDC.ANC_NC_LEVEL = ANC_Get_NC_Level(Mon_DDC);
                                    }
                                }
                            }
                            else
                            {
                                // Monitors with a nonzero PRISATRO_GBT_flag never offer noise
                                // cancelling.
                                Mon_DDC.ANC_Support_Flag = ANC.None;
                            }
                            MonitorDev[i] = Mon_DDC;
                        }
                    }
                }
            }
            // Post-processes HDMI records. Each one has PRISATRO_GBT_flag forced to 1, win_name as
            // ModelMapID, KVM enable set to 0 and no noise cancelling. Quick-switch and DDC types
            // come from the product ID tables rather than the model.
            i = 0;
            for (; i < MonitorDev.Count; i++)
            {
                All_Monitor Mon_DDC = MonitorDev[i];
                if (Mon_DDC.HDIM_USB == 0)
                {
                    Mon_DDC.PRISATRO_GBT_flag = 1;
                    Mon_DDC.ModelMapID = Mon_DDC.win_name;
                    Mon_DDC.KVM_Support_Flag = KVMSupport(Mon_DDC.Soc_model);
                    Mon_DDC.KVM_Enable_Flag = 0;
                    Mon_DDC.ANC_Support_Flag = ANC.None;
                    Mon_DDC.Quick_SW_Type = QuickSWType_HDMI(Mon_DDC.Soc_ProductID);
                    Mon_DDC.quick_sw = FillQuickSW(ref Mon_DDC);
                    Mon_DDC.PictureModeType = PictureModeType(Mon_DDC.Soc_model);
                    int DDC_TYPE = DDC_Type_HDMI(Mon_DDC.Soc_ProductID);
                    // GBT2724 is given DDC_Type 2 without asking the device. Other product IDs
                    // follow the same table-then-GetDDCVer rule as the USB records.
                    if(Mon_DDC.Soc_ProductID == "GBT2724")
                    {
                        Mon_DDC.DDC_Type = 2;
                    }
                    else if(DDC_TYPE == 2)
                    {
                        DDC_TYPE = DdcNative.GetDDCVer(HandleConvert(Mon_DDC));
                        if(DDC_TYPE != 2)
                        {
                            Mon_DDC.DDC_Type = 0;
                        }
                        else
                        {
                            Mon_DDC.DDC_Type = 2;
                        }
                    }
                    else
                    {
                        Mon_DDC.DDC_Type = DDC_TYPE;
                    }
                    Mon_DDC.Selected = 0;
                    MonitorDev[i] = Mon_DDC;
                }
            }
            // Every record written back above has Selected 0, so each call here takes
            // Monitor_FillDDCBase's full-refill path, whatever action value is passed.
            i = 0;
            for (; i < MonitorDev.Count; i++)
            {
                Monitor_FillDDCBase(i, 0);
            }
            // Both branches return MonitorDev.Count, which is 0 when nothing was found.
            if(MonitorDev.Count == 0)
            {
                return 0;
            }
            else
            {
                return MonitorDev.Count;
            }
        }

        /// <summary>
        /// Identifies a device from the family set in via_or_realtek and the handle field that
        /// family uses. It fills Soc_model, Soc_ProductID, the current picture mode, Soc_num and
        /// m_handle, then gives the device its number through SetNumber. The caller must store the
        /// returned copy, because the argument is not changed in place.
        /// </summary>
        public All_Monitor Set_soc_num(All_Monitor A_MonitorDev, byte value)
        {
            byte[] byArray = new byte[50];
            if (A_MonitorDev.via_or_realtek == 0)
            {
                if(A_MonitorDev.via_dev_handle != IntPtr.Zero)
                {
                    DdcNative.Monitor_Handle m_Handle = default(DdcNative.Monitor_Handle);
                    m_Handle.index = 0;
                    m_Handle.VIA = A_MonitorDev.via_dev_handle;
                    try
                    {
                        DdcNative.GetSocModel_VIA(m_Handle, byArray);
                        byte[] byteArray = new byte[50];
                        int j = 0;
                        // Copies bytes while they fall in the range 32..127 and stops at the first
                        // other byte. Example: 'G','2','7',0 gives "G27". j is both the length and
                        // the position of the terminating zero in byteArray.
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_model = Encoding.ASCII.GetString(byteArray, 0, j);
                        Array.Clear(byArray, 0, byArray.Length);
                        DdcNative.GetSocProductID_VIA(m_Handle, byArray);
                        Array.Clear(byteArray, 0, byteArray.Length);
                        j = 0;
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_ProductID = Encoding.ASCII.GetString(byteArray, 0, j);
                        A_MonitorDev.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
                    }
                    catch (Exception ex)
                    {
                    }
                    A_MonitorDev.Soc_num = value;
                    // The VIA, Realtek and Genesys branches build m_handle without MTK. Only
                    // families 3 and 6 copy MTK as well.
                    A_MonitorDev.m_handle = new Monitor_Handle
                    {
                        index = m_Handle.index,
                        VIA = m_Handle.VIA,
                        Realtek = m_Handle.Realtek,
                        Genesys = m_Handle.Genesys,
                    };
                    DdcNative.SetNumber(m_Handle, value);
                }
            }
            else if (A_MonitorDev.via_or_realtek == 1)
            {
                if (A_MonitorDev.realtek_handle != -1)
                {
                    DdcNative.Monitor_Handle m_Handle = default(DdcNative.Monitor_Handle);
                    m_Handle.index = 1;
                    m_Handle.Realtek = A_MonitorDev.realtek_handle;
                    // The Realtek path opens the HID device at this position before reading. This
                    // branch has no try, so read failures reach GetMonitorAllInfo's handler.
                    DdcNative.RTK_Open_mutiHID(A_MonitorDev.realtek_handle);
                    DdcNative.GetSocModel_Realtek(m_Handle, byArray);
                    byte[] byteArray = new byte[50];
                    int j = 0;
                    while (byArray[j] >= 32 && byArray[j] <= 127)
                    {
                        byteArray[j] = byArray[j];
                        ++j;
                    }
                    byteArray[j] = 0;
                    // An empty model (first byte outside 32..127) sets HDIM_USB to 99 and fills
                    // nothing else. The caller then skips the record because Soc_model is still
                    // "".
                    if (byteArray[0] != 0)
                    {
                        A_MonitorDev.Soc_model = Encoding.ASCII.GetString(byteArray, 0, j);
                        Array.Clear(byArray, 0, byArray.Length);
                        DdcNative.GetSocProductID_Realtek(m_Handle, byArray);
                        Array.Clear(byteArray, 0, byteArray.Length);
                        j = 0;
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_ProductID = Encoding.ASCII.GetString(byteArray, 0, j);
                        A_MonitorDev.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
                        // The class-level Soc_Model is left holding the last Realtek model that
                        // was read successfully.
                        Soc_Model = A_MonitorDev.Soc_model;
                        m_Handle.index = 1;
                        m_Handle.Realtek = A_MonitorDev.realtek_handle;
                        A_MonitorDev.Soc_num = value;
                        A_MonitorDev.m_handle = new Monitor_Handle
                        {
                            index = m_Handle.index,
                            VIA = m_Handle.VIA,
                            Realtek = m_Handle.Realtek,
                            Genesys = m_Handle.Genesys,
                        };
                        DdcNative.SetNumber(m_Handle, value);
                    }
                    else
                    {
                        A_MonitorDev.HDIM_USB = 99;
                    }
                }
            }
            else if (A_MonitorDev.via_or_realtek == 2)
            {
                if (A_MonitorDev.genesys_handle != -1)
                {
                    DdcNative.Monitor_Handle m_Handle = default(DdcNative.Monitor_Handle);
                    m_Handle.index = 2;
                    m_Handle.Genesys = A_MonitorDev.genesys_handle;

                    DdcNative.GetSocModel_Gen(m_Handle, byArray);
                    byte[] byteArray = new byte[50];
                    int j = 0;
                    while (byArray[j] >= 32 && byArray[j] <= 127)
                    {
                        byteArray[j] = byArray[j];
                        ++j;
                    }
                    byteArray[j] = 0;
                    // The string is decoded from byArray rather than byteArray. Their first j
                    // bytes are identical, so the result is the same.
                    A_MonitorDev.Soc_model = Encoding.ASCII.GetString(byArray, 0, j);
                    // Only the product ID read is protected here. A failing model read in this
                    // branch propagates to the caller.
                    try
                    {
                        Array.Clear(byArray, 0, byArray.Length);
                        DdcNative.GetSocProductID_Gen(m_Handle, byArray);
                        Array.Clear(byteArray, 0, byteArray.Length);
                        j = 0;
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_ProductID = Encoding.ASCII.GetString(byArray, 0, j);
                    }
                    catch (Exception ex)
                    {
                    }
                    A_MonitorDev.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
                    A_MonitorDev.Soc_num = value;
                    A_MonitorDev.m_handle = new Monitor_Handle
                    {
                        index = m_Handle.index,
                        VIA = m_Handle.VIA,
                        Realtek = m_Handle.Realtek,
                        Genesys = m_Handle.Genesys,
                    };
                    DdcNative.SetNumber(m_Handle, value);
                }
            }
            else if (A_MonitorDev.via_or_realtek == 3)
            {
                if(A_MonitorDev.A3_dev_handle != IntPtr.Zero)
                {
                    DdcNative.Monitor_Handle m_Handle = default(DdcNative.Monitor_Handle);
                    m_Handle.index = 3;
                    m_Handle.MTK = A_MonitorDev.A3_dev_handle;
                    try
                    {
                        DdcNative.GetSocModel_MTK(m_Handle, byArray);
                        byte[] byteArray = new byte[50];
                        int j = 0;
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_model = Encoding.ASCII.GetString(byteArray, 0, j);
                        Array.Clear(byArray, 0, byArray.Length);
                        DdcNative.GetSocProductID_MTK(m_Handle, byArray);
                        Array.Clear(byteArray, 0, byteArray.Length);
                        j = 0;
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_ProductID = Encoding.ASCII.GetString(byteArray, 0, j);
                        A_MonitorDev.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
                    }
                    catch (Exception ex)
                    {
                    }
                    A_MonitorDev.Soc_num = value;
                    A_MonitorDev.m_handle = new Monitor_Handle
                    {
                        index = m_Handle.index,
                        VIA = m_Handle.VIA,
                        Realtek = m_Handle.Realtek,
                        Genesys = m_Handle.Genesys,
                        MTK = m_Handle.MTK,
                    };
                    DdcNative.SetNumber(m_Handle, value);
                    
                }
            }
            else if (A_MonitorDev.via_or_realtek == 6)
            {
                if(A_MonitorDev.A3_dev_handle != IntPtr.Zero)
                {
                    DdcNative.Monitor_Handle m_Handle = default(DdcNative.Monitor_Handle);
                    m_Handle.index = 6;
                    m_Handle.MTK = A_MonitorDev.A3_dev_handle;
                    try
                    {
                        // Family 6 reads the model with the RTK call but the product ID with the
                        // MTK call, and both go through the A3 handle stored in MTK.
                        DdcNative.GetSocModel_RTK(m_Handle, byArray);
                        byte[] byteArray = new byte[50];
                        int j = 0;
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_model = Encoding.ASCII.GetString(byteArray, 0, j);
                        Array.Clear(byArray, 0, byArray.Length);
                        DdcNative.GetSocProductID_MTK(m_Handle, byArray);
                        Array.Clear(byteArray, 0, byteArray.Length);
                        j = 0;
                        while (byArray[j] >= 32 && byArray[j] <= 127)
                        {
                            byteArray[j] = byArray[j];
                            ++j;
                        }
                        byteArray[j] = 0;
                        A_MonitorDev.Soc_ProductID = Encoding.ASCII.GetString(byteArray, 0, j);
                        A_MonitorDev.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
                    }
                    catch (Exception ex)
                    {
                    }
                    A_MonitorDev.Soc_num = value;
                    A_MonitorDev.m_handle = new Monitor_Handle
                    {
                        index = m_Handle.index,
                        VIA = m_Handle.VIA,
                        Realtek = m_Handle.Realtek,
                        Genesys = m_Handle.Genesys,
                        MTK = m_Handle.MTK,
                    };
                    DdcNative.SetNumber(m_Handle, value);
                }
            }
            else
            {
                // Every other family, including the HDMI type 5, only reads the picture mode. It
                // uses an index-5 handle whose remaining fields keep their default values.
                DdcNative.Monitor_Handle m_Handle = default(DdcNative.Monitor_Handle);
                m_Handle.index = 5;
                A_MonitorDev.current_picture_mode = DdcNative.GetPictureMode(m_Handle);
            }
            // When the device returned neither a model nor a product ID, Win_ID_Map_model, if
            // non-empty, is used as Soc_model.
            if(A_MonitorDev.Soc_model == "" && A_MonitorDev.Soc_ProductID == "" && A_MonitorDev.Win_ID_Map_model != "")
            {
                A_MonitorDev.Soc_model = A_MonitorDev.Win_ID_Map_model;
            }
            return A_MonitorDev;
        }
    }
}
