/*
 * Lists the physical drives and asks Windows to rescan them. DiskDriveFinder tries each number
 * below DiskDriveManagement.MAX_DRIVES, opens \\.\PhysicalDriveN through NativeMethods, reads its
 * storage device descriptor and keeps only the model; DiskPartCommandLine runs diskpart with a
 * one-line script.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Norrano.ComputerSystemHardware.Storage.Win32.FileSystem
{
    public class DiskDriveInfo
    {
        public string Model { get; set; }
    }

    /// <summary>
    /// Lists the physical drives by the model their device descriptor names.
    /// </summary>
    public class DiskDriveFinder
    {
        public static DiskDriveFinder Instance { get; } = new DiskDriveFinder();

        /// <summary>
        /// The drives of this machine; the list is cleared first.
        /// </summary>
        public void Find(ref List<DiskDriveInfo> drives)
        {
            StorageBusTypes bus;
            string model, revision, serial;

            drives.Clear();
            for (int number = 0; number < DiskDriveManagement.MAX_DRIVES; number++)
            {
                // A number with no drive gives IntPtr.Zero and is skipped, so gaps in the
                // numbering do not end the search.
                IntPtr handle = NativeMethods.Open(@"\\.\PhysicalDrive" + number, false);
                if (handle == IntPtr.Zero) continue;
                try
                {
                    // A drive whose descriptor query fails is left out; bus, revision and serial
                    // are read but dropped.
                    if (NativeMethods.QueryDeviceDescriptor(handle, out bus, out model, out revision, out serial)) drives.Add(new DiskDriveInfo() { Model = model });
                }
                finally
                {
                    // Runs even when the query throws, so no handle is left open.
                    NativeMethods.Close(handle);
                }
            }
        }
    }

    public static class DiskPartCommandLine
    {
        /// <summary>
        /// Has diskpart rescan the drives, so Windows reads their changed layout.
        /// </summary>
        public static void RescanDisk()
        {
            string script = Path.Combine(Path.GetTempPath(), "diskpart_rescan.txt");
            File.WriteAllText(script, "rescan" + Environment.NewLine);
            ProcessStartInfo startInfo = new ProcessStartInfo("diskpart.exe", "/s \"" + script + "\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            using (Process diskpart = Process.Start(startInfo))
            {
                // Waiting keeps the script until diskpart has read it, since the file is deleted
                // right after the exit.
                diskpart.WaitForExit();
            }
            File.Delete(script);
        }
    }
}
