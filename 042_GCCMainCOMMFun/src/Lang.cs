using System;
using System.Collections.Generic;
using System.IO;

namespace GCC_Main_COMM_Fun
{
    /// <summary>
    /// Language texts by key. The texts of one program stand in Lang\&lt;app&gt;.&lt;lang&gt;.txt
    /// beside the program, one "key=text" a line; en-US is used when the language has no file.
    /// </summary>
    public class Lang
    {
        private readonly Dictionary<string, string> Lang_Dict = new Dictionary<string, string>();

        public Lang()
        {
        }

        public void Set_Lang_File_Resource(string Lang_Str, string App_Name)
        {
            Lang_Dict.Clear();
            string Lang_Dir = Path.Combine(Tool_Fun.Get_Current_Run_Path(), "Lang");
            string File_Path = Path.Combine(Lang_Dir, App_Name + "." + Lang_Str + ".txt");
            if (!File.Exists(File_Path))
                File_Path = Path.Combine(Lang_Dir, App_Name + ".en-US.txt");
            try
            {
                foreach (string Line in File.ReadAllLines(File_Path))
                {
                    int Index = Line.IndexOf('=');
                    if (Index > 0)
                        Lang_Dict[Line.Substring(0, Index)] = Line.Substring(Index + 1);
                }
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("Set_Lang_File_Resource", ex.Message);
            }
        }

        /// <summary>The text of the key, null when the key is absent.</summary>
        public string Get_Lang(string Key)
        {
            string Value;
            return Lang_Dict.TryGetValue(Key, out Value) ? Value : null;
        }
    }
}
