namespace ucNotebook.Helper
{
    /// <summary>
    /// The notebook pages write into the host's log (GCC_Main_COMM_Fun.Log_Fun), which takes a
    /// line only while the host's log file exists.
    /// </summary>
    public static class Loggin
    {
        public static void Save_to_Log(string source, string message)
        {
            GCC_Main_COMM_Fun.Log_Fun.Save_to_Log(source, message);
        }
    }
}
