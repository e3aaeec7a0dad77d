using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using Microsoft.Win32;

namespace ExtLIB_Loader_Lib
{
    /// <summary>One line of the class map: a hardware-ID part and the plug-in class for devices that hold it.</summary>
    public class Lib_Map_Class
    {
        public string HW_ID { get; set; } = "";
        public string Class_name { get; set; } = "";
    }

    /// <summary>
    /// Finds and loads the host's plug-ins. The class map is Class_Map.txt beside the program:
    /// "HW_ID=Class_name" lines under [Class_Map], and under [GV_Load] those of the peripherals
    /// (mice, keyboards, HID devices) looked up when no [Class_Map] line fits. A plug-in class
    /// lives in Lib\&lt;LIB package&gt;\&lt;assembly&gt;.dll, the assembly being named after the
    /// longest part of the class's namespace that has a file there. An installed LIB package keeps
    /// its version as "&lt;LIB&gt; Version" under HKLM\SOFTWARE\Norrano\Control Center.
    /// </summary>
    public class GCC_Lib_Loader_Class
    {
        private const string Class_Map_File = "Class_Map.txt";
        private const string LIB_Reg_Path = "SOFTWARE\\Norrano\\Control Center";
        private const string Host_LIB = "NORRANO Control Center";

        public List<UserControl_Obj_Class> Lib_List = new List<UserControl_Obj_Class>();
        public List<Assembly> Lib_Dll_List = new List<Assembly>();
        public List<Lib_Map_Class> Class_Map_List = new List<Lib_Map_Class>();
        private List<Lib_Map_Class> GV_Load_List = new List<Lib_Map_Class>();

        /// <summary>Loads the plug-in assembly (LIB_Path is under the program's folder) and creates Class_Name in it.</summary>
        public static IGBT_Usercontrol_Interface Load_Lib(string Class_Name, string LIB_Path, ref List<Assembly> Dll_List)
        {
            Assembly Lib_Assembly = Get_Assembly(Tool_Fun.Get_Current_Run_Path() + "\\" + LIB_Path);
            if (!Dll_List.Contains(Lib_Assembly))
            {
                Dll_List.Add(Lib_Assembly);
            }
            return Get_Instance(Lib_Assembly, Class_Name);
        }

        public static Assembly Get_Assembly(string Path)
        {
            return Assembly.LoadFrom(Path);
        }

        /// <summary>A new instance of Class_Name (full name); null when the class is not a plug-in.</summary>
        public static IGBT_Usercontrol_Interface Get_Instance(Assembly Lib_Assembly, string Class_Name)
        {
            return Lib_Assembly.CreateInstance(Class_Name) as IGBT_Usercontrol_Interface;
        }

        /// <summary>The number of installed LIB packages besides the host's own.</summary>
        public static int Check_installed_Outher_Lib()
        {
            int Count = 0;
            using (RegistryKey Base_Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey LIB_Key = Base_Key.OpenSubKey(LIB_Reg_Path))
            {
                if (LIB_Key != null)
                {
                    foreach (string Name in LIB_Key.GetValueNames())
                    {
                        if (Name.EndsWith(" Version") && Name != Host_LIB + " Version")
                        {
                            Count++;
                        }
                    }
                }
            }
            return Count;
        }

        /// <summary>The installed version "a.b.c.d" of a LIB package; "N/A" when it is not installed.</summary>
        public static string Get_Ext_WIN32_LIB_Current_Version(string LIB_Name)
        {
            try
            {
                using (RegistryKey Base_Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey LIB_Key = Base_Key.OpenSubKey(LIB_Reg_Path))
                {
                    string Version = LIB_Key?.GetValue(LIB_Name + " Version") as string;
                    return string.IsNullOrEmpty(Version) ? "N/A" : Version;
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Get_Ext_WIN32_LIB_Current_Version", ex.Message);
                return "N/A";
            }
        }

        /// <summary>The path, under the program's folder, of the assembly that holds Class_Name; "" when it is not there.</summary>
        public static string Get_Ext_WIN32_Lib_From_Key(string Class_Name)
        {
            string Lib_Dir = Path.Combine(Tool_Fun.Get_Current_Run_Path(), "Lib");
            string Name = Class_Name;
            for (int Dot = Name.LastIndexOf('.'); Dot > 0 && Directory.Exists(Lib_Dir); Dot = Name.LastIndexOf('.'))
            {
                Name = Name.Substring(0, Dot);
                string[] Found = Directory.GetFiles(Lib_Dir, Name + ".dll", SearchOption.AllDirectories);
                if (Found.Length != 0)
                {
                    return "Lib" + Found[0].Substring(Lib_Dir.Length).Replace('/', '\\');
                }
            }
            return "";
        }

        /// <summary>Reads the class map; gives the number of its [Class_Map] lines (0 when the file is missing).</summary>
        public int Get_Class_Map_From_File()
        {
            Class_Map_List = Read_Map_Section("Class_Map");
            GV_Load_List = Read_Map_Section("GV_Load");
            return Class_Map_List.Count;
        }

        private static List<Lib_Map_Class> Read_Map_Section(string Section)
        {
            List<Lib_Map_Class> Map_List = new List<Lib_Map_Class>();
            try
            {
                bool In_Section = false;
                foreach (string Text in File.ReadAllLines(Tool_Fun.Get_Current_Run_Path() + "\\" + Class_Map_File))
                {
                    string Line = Text.Trim();
                    int Index = Line.IndexOf('=');
                    if (Line.StartsWith("["))
                    {
                        In_Section = string.Compare(Line.Trim('[', ']'), Section, true) == 0;
                    }
                    else if (In_Section && Index > 0 && !Line.StartsWith(";"))
                    {
                        Map_List.Add(new Lib_Map_Class { HW_ID = Line.Substring(0, Index).Trim(), Class_name = Line.Substring(Index + 1).Trim() });
                    }
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Get_Class_Map_From_File", ex.Message);
            }
            return Map_List;
        }

        /// <summary>
        /// True when the plug-in of Class_Name is there; it is then in Lib_List (added once, with
        /// its LIB_Path). False means it has to be downloaded.
        /// </summary>
        public bool Get_Lib_Path(string Class_Name)
        {
            string LIB_Path = Get_Ext_WIN32_Lib_From_Key(Class_Name);
            if (LIB_Path.Length == 0)
            {
                return false;
            }
            if (Lib_List.FindIndex(X => X.Class_Name == Class_Name) == -1)
            {
                Lib_List.Add(new UserControl_Obj_Class { Class_Name = Class_Name, LIB_Path = LIB_Path });
            }
            return true;
        }

        /// <summary>True for the peripherals (setup class Mouse, Keyboard or HIDClass) whose plug-in the [GV_Load] lines give.</summary>
        public bool Pathc_Mouse(string CLASS, string HWID)
        {
            return CLASS == "Mouse" || CLASS == "Keyboard" || CLASS == "HIDClass";
        }

        /// <summary>The plug-in class of a peripheral from the [GV_Load] lines ("" when none fits); Load_Flag reads them again first.</summary>
        public string Get_Classname_From_GV_Load(string HWID, bool Load_Flag)
        {
            if (Load_Flag)
            {
                GV_Load_List = Read_Map_Section("GV_Load");
            }
            Lib_Map_Class Map_Info = GV_Load_List.Find(X => HWID.IndexOf(X.HW_ID) != -1);
            return Map_Info == null ? "" : Map_Info.Class_name;
        }
    }
}
