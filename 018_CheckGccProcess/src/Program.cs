/*
 * Reads the command-line switches in order. For each one, it either ends every running process
 * named GCC or starts GCC.exe from a fixed folder under the 64-bit Program Files directory.
 * Switches can repeat and run in the order given, so "-Kill -Work" stops existing instances before
 * starting a new one.
 */
using System;
using System.Linq;
using System.Diagnostics; 
using System.IO;

namespace CheckGccProcess
{
    class Program
    {
        const string szProcessName = "GCC";
        const string szProcessFileName = "GCC.exe";

        static void Main(string[] args)
        {
            Console.WriteLine("Hello");

            string szArgs = string.Empty;

            // With no arguments the program exits right after the greeting.
            if (args.Length == 0)
            {
                return;
            }

            for (int i = 0; i < args.Length; i++)
            {
                szArgs = args[i];
                // The match is case-sensitive, so "-kill" matches neither switch, and unknown
                // switches are skipped without error.
                if (szArgs.CompareTo("-Kill") == 0)
                {
                    KillGCCMainProcess(szProcessName);
                }
                else if (szArgs.CompareTo("-Work") == 0)
                {
                    ExecutionGccManinProcess(szProcessFileName);
                }
            }
        }

        static void KillGCCMainProcess(string processname)
        {
            // Process names are matched without the .exe extension, so this uses the bare name
            // while the start path uses the file name.
            foreach (var process in Process.GetProcessesByName(processname))
            {
                process.Kill();
            }
        }

        static void ExecutionGccManinProcess(string processname)
        {

            string szArgs = string.Empty;
            string szFileName = string.Empty;

            // If %ProgramW6432% is undefined, the text stays unexpanded and the start below fails.
            szFileName = Path.Combine(Environment.ExpandEnvironmentVariables(@"%ProgramW6432%"), @"Examplevendor\Control Center");
            szFileName = Path.Combine(szFileName, processname);

            try
            {
                Process.Start(new ProcessStartInfo()
                {
                    FileName = szFileName,
                    Arguments = szArgs,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });
            }
           catch
            {
                // Any start failure ends the whole program at once, so switches after it are never
                // handled.
                Environment.Exit(Environment.ExitCode);
            }
           
        }

        private static bool IsProcessOpen(string name)
        {
            foreach (Process clsProcess in Process.GetProcesses())
            {
                // This is a substring test, so "GCC" also matches a process such as "GCCHelper".
                if (clsProcess.ProcessName.Contains(name))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
