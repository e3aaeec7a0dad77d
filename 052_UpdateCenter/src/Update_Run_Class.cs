using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using HTTP_LIB;

namespace Update_Center
{
    /// <summary>
    /// Runs the updates selected on the update page. The host hears of each step through UI_Event, an
    /// entry with Device_Category_ID -1 and the step as its Ext_Desp key. A host run without -u (no
    /// "Fu" in SyncUI) has its plug-ins loaded: PAGE_NAV hands the update over to "GCC.exe -u", which
    /// loads none of them. In the -u run each selected item's Link is downloaded to LIB\Download and
    /// the file is run to its end: SETUPDATE and MSG_SHOW before the first download, MSG_OFF after the
    /// last installer, then LIBUPDATE when a package was installed (the host loads its libraries
    /// again), and NO_UPDATE when nothing was selected or installed.
    /// </summary>
    public class Update_Run_Class
    {
        public event GBT_Capability_Event_delegate UI_Event;

        public void Run_Update(List<UpdateItemInfo> Update_List, bool Update_Run)
        {
            List<UpdateItemInfo> Selected_List = Update_List.FindAll(X => X.isSelected);
            bool Lib_Done = false;
            if (Selected_List.Count != 0 && !Update_Run)
            {
                Send_Event("PAGE_NAV");
                return;
            }
            if (Selected_List.Count != 0)
            {
                Send_Event("SETUPDATE");
                Send_Event("MSG_SHOW");
                foreach (UpdateItemInfo Item in Selected_List)
                {
                    Lib_Done |= Install(Item);
                }
                Send_Event("MSG_OFF");
            }
            Send_Event(Lib_Done ? "LIBUPDATE" : "NO_UPDATE");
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

        private void Send_Event(string Key)
        {
            Device_Capability_Desp Event_Cap = new Device_Capability_Desp { Device_Category_ID = -1 };
            Event_Cap.Ext_Desp.Add(Key, Key);
            UI_Event?.Invoke(new List<Device_Capability_Desp> { Event_Cap });
        }
    }
}
