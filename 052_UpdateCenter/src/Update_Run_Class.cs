using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using HTTP_LIB;

namespace Update_Center
{
    /// <summary>
    /// Runs the updates selected on the update page. Each selected item's Link is downloaded to
    /// LIB\Download and the file is run to its end. The host hears of each step through UI_Event, an
    /// entry with Device_Category_ID -1 and the step as its Ext_Desp key: SETUPDATE and MSG_SHOW
    /// before the first download, MSG_OFF after the last installer, then PAGE_NAV when the host's
    /// own package was installed (the host starts itself again), LIBUPDATE when only LIB packages
    /// were (the host loads its libraries again), and NO_UPDATE when nothing was selected or installed.
    /// </summary>
    public class Update_Run_Class
    {
        // The host's own LIB package, whose files are <LIB>_<version>.exe as for every package.
        private const string Host_LIB = "NORRANO Control Center";

        public event GBT_Capability_Event_delegate UI_Event;

        public void Run_Update(List<UpdateItemInfo> Update_List)
        {
            List<UpdateItemInfo> Selected_List = Update_List.FindAll(X => X.isSelected);
            bool Lib_Done = false, Host_Done = false;
            if (Selected_List.Count != 0)
            {
                Send_Event("SETUPDATE");
                Send_Event("MSG_SHOW");
                // The host's own package goes last, as its installer may end the host.
                foreach (UpdateItemInfo Item in Selected_List.OrderBy(Is_Host))
                {
                    if (Install(Item))
                    {
                        Host_Done |= Is_Host(Item);
                        Lib_Done |= !Is_Host(Item);
                    }
                }
                Send_Event("MSG_OFF");
            }
            Send_Event(Host_Done ? "PAGE_NAV" : Lib_Done ? "LIBUPDATE" : "NO_UPDATE");
        }

        private bool Install(UpdateItemInfo Item)
        {
            try
            {
                // The folder of the web check's (024) downloads, which the host makes before it.
                string File_Path = AppDomain.CurrentDomain.BaseDirectory + "LIB\\Download\\" + Get_File_Name(Item.Link);
                long File_Len = HTTP_DL_LIB.Get_File_By_HTTP_Request_2(Item.Link, File_Path);
                long Size;
                // ItemDescription.FileSize holds the package's size in bytes where the web check
                // (024) made the item; a download of another length is not run.
                if (File_Len == 0 || (long.TryParse(Item.ItemDescription?.FileSize, out Size) && Size != File_Len))
                {
                    Log_Fun.Save_to_Log("Run_Update", "Download failed: " + Item.Link);
                    return false;
                }
                Process Installer = Process.Start(new ProcessStartInfo(File_Path) { UseShellExecute = false });
                Installer.WaitForExit();
                return true;
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Run_Update", ex.Message);
                return false;
            }
        }

        private static string Get_File_Name(string Link)
        {
            Uri Link_Uri;
            return Uri.TryCreate(Link, UriKind.Absolute, out Link_Uri) ? Path.GetFileName(Link_Uri.LocalPath) : "";
        }

        private static bool Is_Host(UpdateItemInfo Item)
        {
            return Get_File_Name(Item.Link).StartsWith(Host_LIB + "_");
        }

        private void Send_Event(string Key)
        {
            Device_Capability_Desp Event_Cap = new Device_Capability_Desp { Device_Category_ID = -1 };
            Event_Cap.Ext_Desp.Add(Key, Key);
            UI_Event?.Invoke(new List<Device_Capability_Desp> { Event_Cap });
        }
    }
}
