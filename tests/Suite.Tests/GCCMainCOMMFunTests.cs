/*
 * Checks the host helpers in GCC_Main_COMM_Fun. Log_Fun writes only after its file exists, and
 * Tool_Fun keeps settings under HKCU\SOFTWARE\GCC. Lang looks words up in its files with an
 * English fallback, a named-pipe server blocks until a client connects, and processes are found
 * and ended by name. Names built from new GUIDs keep registry values, pipes and processes apart
 * from other runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using GCC_Main_COMM_Fun;
using Microsoft.Win32;
using Xunit;

namespace Suite.Tests
{
    public class GCCMainCOMMFunTests
    {
        [Fact]
        public void Log_is_written_only_once_the_log_file_was_created()
        {
            File.Delete(Log_Fun.Log_File_Path);
            // With no file present, the entry is dropped and the file is not created.
            Log_Fun.Save_to_Log("Before", "dropped");
            Assert.False(File.Exists(Log_Fun.Log_File_Path));

            Log_Fun.Create_Log_File();
            Log_Fun.Save_to_Log("Window_Loaded", "Start GCC");
            // A second call keeps the text already written.
            Log_Fun.Create_Log_File();
            // Each entry is written as [caller] message.
            Assert.Contains("[Window_Loaded] Start GCC", File.ReadAllText(Log_Fun.Log_File_Path));
            File.Delete(Log_Fun.Log_File_Path);
        }

        [Fact]
        public void Settings_round_trip_through_HKCU_SOFTWARE_GCC()
        {
            string name = "Test_" + Guid.NewGuid().ToString("N");
            // A missing value returns the default passed in.
            Assert.Equal(0, Tool_Fun.Get_From_Key(name + "_page", 0));
            Tool_Fun.Save_To_Key(name + "_page", 1);
            Tool_Fun.Save_To_Key(name + "_sync", "[{\"isSync\":true}]");

            Assert.Equal(1, Tool_Fun.Get_From_Key(name + "_page", 0));
            Assert.Equal("[{\"isSync\":true}]", Tool_Fun.Get_From_Key(name + "_sync", ""));
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GCC", true))
            {
                // A raw registry read gives back the int 1, not text.
                Assert.Equal(1, rk.GetValue(name + "_page"));
                rk.DeleteValue(name + "_page");
                rk.DeleteValue(name + "_sync");
            }
        }

        [Fact]
        public void Lang_reads_the_english_file_and_gives_null_for_a_missing_key()
        {
            Lang lang = new Lang();
            // An unknown culture falls back to the English file.
            lang.Set_Lang_File_Resource("xx-XX", "GCC");
            Assert.Equal("Close GCC", lang.Get_Lang("Close GCC"));
            // A key missing from the file gives null, not the key itself.
            Assert.Null(lang.Get_Lang("No such key"));
            // The second argument picks which set of files is read.
            lang.Set_Lang_File_Resource("en-US", "WELMELIO");
            Assert.Equal("Skip", lang.Get_Lang("Skip"));
        }

        [Fact]
        public void Pipe_server_returns_only_when_a_client_connects()
        {
            string name = "Load_server_" + Guid.NewGuid().ToString("N");
            // The thread runs in the background, so a server left waiting cannot keep the test
            // process alive.
            Thread server = new Thread(() => new Pipe_Fun_Class().Create_PipeServer(name)) { IsBackground = true };
            server.Start();
            // After half a second the server thread is still waiting.
            Assert.False(server.Join(500));

            using (NamedPipeClientStream client = new NamedPipeClientStream(".", name, PipeDirection.InOut))
                client.Connect(5000);
            Assert.True(server.Join(5000));
        }

        [Fact]
        public void Check_Program_and_Kill_Process_find_and_end_a_process_by_name()
        {
            string name = "gcct" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string exe = Path.Combine(Path.GetTempPath(), name);
            // The copied binary gets a unique name, so the process can be found by that name
            // alone.
            File.Copy("/bin/sleep", exe);
            Process other = Process.Start(new ProcessStartInfo(exe, "60") { UseShellExecute = false });
            try
            {
                Assert.True(Tool_Fun.Check_Program(name));
                Tool_Fun.Kill_Process(name, false);
                Assert.True(other.WaitForExit(5000));
                Assert.False(Tool_Fun.Check_Program(name));
            }
            finally
            {
                // Ends the process in case an assertion failed before Kill_Process ran.
                if (!other.HasExited) other.Kill();
                File.Delete(exe);
            }
        }
    }
}
