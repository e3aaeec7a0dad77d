using System.Collections.Generic;
using System.IO;
using System.Net;

namespace GCC_Main_COMM_Fun
{
    /// <summary>One line of the download map: a plug-in class and the LIB package that holds it.</summary>
    public class Download_Lib_Map_Class
    {
        public string Class_name = "";
        public string LIB = "";
    }

    /// <summary>
    /// The download server (setting "DL_Server", ends with "/") and its map of plug-in classes to
    /// LIB packages, &lt;server&gt;GCC/Lib_Map.txt, one "Class_name=LIB" a line.
    /// </summary>
    public static class Download_Lib_Class
    {
        public static string Get_DL_Server_Addr()
        {
            return Tool_Fun.Get_From_Key("DL_Server", "http://127.0.0.1/");
        }

        /// <summary>Downloads the map to Lib\Download and reads it; with Local_Flag reads the copy there.</summary>
        public static List<Download_Lib_Map_Class> Get_Map_File(bool Local_Flag)
        {
            string Download_Dir = Path.Combine(Tool_Fun.Get_Current_Run_Path(), "Lib", "Download");
            string File_Path = Path.Combine(Download_Dir, "Lib_Map.txt");
            if (!Local_Flag)
            {
                Directory.CreateDirectory(Download_Dir);
                using (WebClient Client = new WebClient())
                    Client.DownloadFile(Get_DL_Server_Addr() + "GCC/Lib_Map.txt", File_Path);
            }
            List<Download_Lib_Map_Class> Map_List = new List<Download_Lib_Map_Class>();
            foreach (string Line in File.ReadAllLines(File_Path))
            {
                int Index = Line.IndexOf('=');
                if (Index > 0)
                    Map_List.Add(new Download_Lib_Map_Class { Class_name = Line.Substring(0, Index).Trim(), LIB = Line.Substring(Index + 1).Trim() });
            }
            return Map_List;
        }
    }
}
