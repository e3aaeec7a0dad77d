/*
 * Discovers lighting devices with a device watcher built from the LampArray selector, keeps one
 * entry per accepted device, and pushes one color to all of them. Get_Device_List starts the
 * watcher. Its Added handler filters device IDs and passes a capability record to
 * Add_To_Device_List. That method numbers the device, opens its LampArray and raises
 * Device_Change_Event with a one-item list. Set_To_All_Device and Get_All_Device_Cap_Json both
 * read the same Device_List, and Set_To_All_Device does nothing while Is_Device_Change is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using GBT_Comm_Fun;
using Windows.Devices.Enumeration;
using Windows.Devices.Lights;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Dynamic_Lighting_Fun_Lib
{
    /// <summary>
    /// Pairs a device's capability record with the LampArray opened from its ID; lampArray stays
    /// null until FromIdAsync completes, or for good if that call returns null.
    /// </summary>
    public class Dynamic_Lighting_Device_Info
    {

        public Device_Capability_Desp device_Capability;
        public LampArray lampArray;

    }
    public class Dynamic_Lighting_Device_Class
    {
        public GBT_Capability_Event_delegate Device_Change_Event;
        private DeviceWatcher DL_Device_Watcher;
        /// <summary>
        /// Emptied at the start of Get_Device_List and filled only by Add_To_Device_List; read by
        /// Set_To_All_Device and Get_All_Device_Cap_Json.
        /// </summary>
        private List<Dynamic_Lighting_Device_Info> Device_List = new List<Dynamic_Lighting_Device_Info>();
        private bool Is_Device_Change;
        private object Lock_Obj = new object();

        /// <summary>
        /// Returns true as soon as the watcher has started. Devices arrive afterward through the
        /// Added handler as enumeration proceeds, so the list is usually still empty when this
        /// returns. Any exception while creating or starting the watcher yields false.
        /// </summary>
        public bool Get_Device_List()
        {
            bool result = false;
            try
            {
                Device_List.Clear();
                string sID = LampArray.GetDeviceSelector();
                DL_Device_Watcher = DeviceInformation.CreateWatcher(sID);
                if (DL_Device_Watcher != null)
                {
                    DL_Device_Watcher.Added += DL_Device_Watcher_Added;
                    DL_Device_Watcher.Removed += DL_Device_Watcher_Removed;
                    DL_Device_Watcher.Updated += DL_Device_Watcher_Updated;              
                    DL_Device_Watcher.Start();
                    result = true;
                }

            }
            catch (Exception ex)
            {
              
                result = false;
            }

            return result;
        }

        public async void Add_To_Device_List(Device_Capability_Desp Temp_Device)
        {
            List<Device_Capability_Desp> UI_Event_List = new List<Device_Capability_Desp>();
            UI_Event_List.Add(Temp_Device);
            // A device whose Device_Desp_Name is already listed is ignored. So when two devices
            // report the same name, only the first is kept, and no event is raised for the second.
            int item_Index = Device_List.FindIndex(delegate (Dynamic_Lighting_Device_Info X) { return X.device_Capability.Device_Desp_Name.CompareTo(Temp_Device.Device_Desp_Name) == 0; });
            if (item_Index == -1)
            {
                Dynamic_Lighting_Device_Info newInfo = new Dynamic_Lighting_Device_Info();
                if (Temp_Device.Ext_Desp["Device_ID"] != null)
                {
                    // IDs follow the list size: the first device gets 1000, the second (Count 1)
                    // gets 1001, the third 1002.
                    Temp_Device.Device_ID = Device_List.Count == 0 ? 1000 : Device_List.Count + 1000;
                    Temp_Device.Device_Category_ID = 0;
                    newInfo.device_Capability = Temp_Device;
                    // The entry is listed before the await, so its lampArray is null until
                    // FromIdAsync completes.
                    Device_List.Add(newInfo);
                    newInfo.lampArray = await LampArray.FromIdAsync(Temp_Device.Ext_Desp["Device_ID"]);
                    if (newInfo.lampArray != null)
                        newInfo.lampArray.AvailabilityChanged += LampArray_AvailabilityChanged;
                    if (Device_Change_Event != null)
                        Device_Change_Event(UI_Event_List);
                }

            }


        }

        private void LampArray_AvailabilityChanged(LampArray sender, object args)
        {
            // While this flag is true, Set_To_All_Device skips every color write; here it is set
            // and cleared within one synchronous call.
            Is_Device_Change = true;
            bool IsAvailable = sender.IsAvailable;
            Is_Device_Change = false;
        }

        /// <summary>
        /// Each component is cast to byte, which in an unchecked context keeps the low eight bits,
        /// so 300 becomes 44 and -1 becomes 255. Alpha is fixed at 0xFF, and only devices reporting
        /// IsAvailable are colored.
        /// </summary>
        public void Set_To_All_Device(int R, int G, int B)
        {
            try
            {
                if (!Is_Device_Change)
                {

                    foreach (Dynamic_Lighting_Device_Info temp_Device in Device_List)
                    {
                        // A device that has gone away leaves a null lampArray; the exception is
                        // swallowed by the empty catch below.
                        if (temp_Device.lampArray.IsAvailable)
                            temp_Device.lampArray.SetColor(Windows.UI.Color.FromArgb(0xFF, (byte)R, (byte)G, (byte)B));
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Collects the capability record of each listed device in list order and serializes them
        /// as one list; any failure returns an empty string.
        /// </summary>
        public string Get_All_Device_Cap_Json()
        {
            string Result = "";
            try
            {
                List<Device_Capability_Desp> All_Cap_Lst = new List<Device_Capability_Desp>();
                foreach (Dynamic_Lighting_Device_Info temp_Device in Device_List)
                {
                    All_Cap_Lst.Add(temp_Device.device_Capability);
                }

                Result = Json_Fun.Get_Json_String(All_Cap_Lst, typeof(List<Device_Capability_Desp>));
            }
            catch (Exception)
            {

                Result = "";
            }

            return Result;
        }

        private async void DL_Device_Watcher_Updated(DeviceWatcher sender, DeviceInformationUpdate args)
        {
            Device_Capability_Desp temp_Device = new Device_Capability_Desp();
            temp_Device.Device_Desp_Name = args.Id;
            temp_Device.Support_Flag = (int)EnumSupport_Flag.DEVICE_CAP_DLT;
            temp_Device.Ext_Desp = new Dictionary<string, string>();
            temp_Device.Ext_Desp.Add("Device_ID", args.Id);
        }

        private void DL_Device_Watcher_Removed(DeviceWatcher sender, DeviceInformationUpdate args)
        {

        }

        private async void DL_Device_Watcher_Added(DeviceWatcher sender, DeviceInformation args)
        {
            // Only the synchronous part of Add_To_Device_List runs inside this lock, up to its
            // first await. That part covers the duplicate check and the list insertion, so a later
            // Added event's check sees the new entry.
            lock (Lock_Obj)
            {
                Device_Capability_Desp temp_Device = new Device_Capability_Desp();
                temp_Device.Device_Desp_Name = args.Name;
                temp_Device.Support_Flag = (int)EnumSupport_Flag.DEVICE_CAP_DLT;
                temp_Device.Ext_Desp = new Dictionary<string, string>();
                temp_Device.Ext_Desp.Add("Device_ID", args.Id);
                // Only IDs that contain one of these substrings are passed on; every other
                // LampArray device the watcher reports is dropped.
                if (args.Id.IndexOf(@"VID_048D&PID_5711") != -1 || args.Id.IndexOf(@"VID_048D&PID_5701") != -1 || args.Id.IndexOf(@"VID_048D&PID_5702") != -1 || (args.Id.IndexOf(@"VHF") != -1))
                {
                    Add_To_Device_List(temp_Device);

                }
            }

        }
    }
}
