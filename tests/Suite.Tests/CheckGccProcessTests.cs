/*
 * Runs CheckGccProcess.exe under mono with ProgramW6432 set to a fresh temporary folder, and
 * checks its two modes. -Kill must end a running process named GCC, and -Work must start GCC.exe
 * from that folder's Examplevendor\Control Center path. MONO_IOMAP=all lets mono resolve the
 * helper's Windows-style paths without regard to case or backslashes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Suite.Tests
{
    public class CheckGccProcessTests
    {
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CheckGccProcess.exe");

        static Process RunHelper(string args, string programFolder)
        {
            var info = new ProcessStartInfo("mono", "\"" + Exe + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["ProgramW6432"] = programFolder;
            var helper = Process.Start(info);
            // Reading the redirected output to its end before WaitForExit keeps the helper from
            // blocking on a full output pipe.
            helper.StandardOutput.ReadToEnd();
            helper.WaitForExit();
            return helper;
        }

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "CheckGcc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Kill_ends_every_process_named_GCC()
        {
            string dir = NewFolder();
            string gcc = Path.Combine(dir, "GCC");
            // A copy of sleep named GCC gives a process of that name that runs for 60 s unless it
            // is killed.
            File.Copy("/bin/sleep", gcc);
            var host = Process.Start(new ProcessStartInfo(gcc, "60") { UseShellExecute = false });

            RunHelper("-Kill", dir);

            Assert.True(host.WaitForExit(5000));
        }

        [Fact]
        public void Work_starts_the_host_from_the_program_folder()
        {
            string dir = NewFolder();
            string appDir = Path.Combine(dir, "Examplevendor", "Control Center");
            Directory.CreateDirectory(appDir);
            string marker = Path.Combine(dir, "started");
            // GCC.exe is a shell script that only creates the marker file, so the marker appears
            // only if the helper ran it.
            File.WriteAllText(Path.Combine(appDir, "GCC.exe"), "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x \"" + Path.Combine(appDir, "GCC.exe") + "\"").WaitForExit();

            RunHelper("-Work", dir);

            // Polls for up to 50 × 100 ms = 5 s, because the started script runs on its own after
            // the helper exits.
            for (int i = 0; i < 50 && !File.Exists(marker); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }
    }
}
