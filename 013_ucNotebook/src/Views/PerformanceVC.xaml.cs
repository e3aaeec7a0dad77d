/*
 * Builds a laptop performance panel that shows disk health, battery state, CPU and GPU load,
 * temperatures, fan speeds and memory load. The constructor starts a background worker that scans
 * up to three physical disks through WMI and native device queries and writes each result to the
 * UI through the control's dispatcher. A one-shot three-second timer then starts an endless
 * background loop that calls Helpers.getMemoryUsage, plus a repeating three-second UI timer that
 * parses the shared GPULOADDATA.CPULOAD string and reads fan speeds and memory load into text
 * boxes. Click handlers only switch image opacities, and powerplan and BatteryLevel let other code
 * push values through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ucNotebook.Helper;
using ucNotebook.Service;

namespace ucNotebook.Views
{
    public partial class PerformanceVC : UserControl
    {
        /// <summary>
        /// Repeating refresh timer that drives CpuApiTimer_Tick every three seconds; its Tick
        /// handler is attached inside initHardwareMonitorLib, so that method must run only once per
        /// control or the handler would fire twice per tick.
        /// </summary>
        DispatcherTimer _cpuApiTimer = new DispatcherTimer();
        /// <summary>
        /// Start-up delay timer; OnTick stops it on its first tick, so it fires exactly once.
        /// </summary>
        DispatcherTimer _timer = new DispatcherTimer();
        string GpuInfo = String.Empty;
        /// <summary>
        /// Static, so one field is shared by every PerformanceVC and each new instance replaces it;
        /// the static DoWork handler reaches its control only through e.Argument.
        /// </summary>
        static BackgroundWorker backgroundWorker;
        /// <summary>
        /// Runs cpuApiThreadMain; it is never joined or stopped, and ends only with the process.
        /// </summary>
        Thread cpuApiThread;

        public PerformanceVC()
        {

            InitializeComponent();
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = false;
            backgroundWorker.WorkerSupportsCancellation = false;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            // Passes this as the worker argument because DoWork is static; the scan runs on a pool
            // thread, which is why every control write in it goes through Dispatcher.Invoke.
            backgroundWorker.RunWorkerAsync(this);
            _timer.Tick += new EventHandler(OnTick);
            // Delays the start of hardware monitoring by three seconds after construction.
            _timer.Interval = TimeSpan.FromSeconds(3);
            _timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Stopping before the call makes the timer one-shot, which keeps
            // initHardwareMonitorLib and its Tick subscription to a single run.
            _timer.Stop();
            initHardwareMonitorLib();
        }

        private void initHardwareMonitorLib()
        {
            cpuApiThread = new Thread(cpuApiThreadMain);
            cpuApiThread.Name = "MyNewThread3";
            // Highest priority lets the memory loop keep its three-second pace when the machine is
            // busy.
            cpuApiThread.Priority = ThreadPriority.Highest;
            // As a background thread, it ends with the process instead of keeping it running.
            cpuApiThread.IsBackground = true;
            cpuApiThread.Start();
            // Clearing the shared string means the refresh ticks leave the load and temperature
            // boxes untouched until a value containing '|' is stored there.
            GPULOADDATA.CPULOAD = String.Empty;

            _cpuApiTimer.Interval = TimeSpan.FromSeconds(3);
            _cpuApiTimer.Tick += new EventHandler(CpuApiTimer_Tick);
            _cpuApiTimer.Start();
            // Read once on the UI thread; the CPU name is not refreshed by the timer.
            txtCpuName.Text = GccWmiTool.getCpuInfo();
        }
        /// <summary>
        /// Endless loop with no exit condition: every three seconds it calls
        /// Helpers.getMemoryUsage, prints any exception to the console and carries on, so one
        /// failed read never stops the loop.
        /// </summary>
        private void cpuApiThreadMain()
        {
            while (true)
            {
                try
                {
                    Helpers.getMemoryUsage();
                }
                catch (Exception aa)
                {
                    Console.WriteLine(aa.ToString());
                }
                Thread.Sleep(3000);
            }
        }
        /// <summary>
        /// Runs on the UI thread because it is a DispatcherTimer handler, so it can write the
        /// controls directly without Invoke.
        /// </summary>
        private void CpuApiTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Expects fields in the order CPU load, GPU load, CPU temperature, GPU
                // temperature; for "35|12|58|47" the four boxes get "35", "12", "58" and "47".
                // Without a '|' all four boxes keep their old text.
                if (GPULOADDATA.CPULOAD.Contains("|"))
                {
                    string[] loaddata = GPULOADDATA.CPULOAD.Split('|');
                    // An empty load field keeps the previous text, so "|12|58|47" updates the GPU
                    // load and both temperatures but leaves the CPU load as it was.
                    if (loaddata[0] != String.Empty)
                    {
                        txtCpuLoad.Text = loaddata[0];
                    }
                    if (loaddata[1] != String.Empty)
                    {
                        txtGpuLoad.Text = loaddata[1];
                    }
                    // The temperatures are written even when empty, and at least four fields are
                    // required; a shorter string throws here and the catch skips the fan and
                    // memory updates for this tick.
                    txtCpuTemp.Text = loaddata[2];
                    txtGpuTemp.Text = loaddata[3];
                }
                // Fans are addressed by index 1 and 2, one text box each.
                txtFan1.Text = GccWmiTool.GetFanSpeed(1);
                txtFan2.Text = GccWmiTool.GetFanSpeed(2);
                // Called again on the UI thread right before GPULOADDATA.MEMORYLOAD is read,
                // independent of the background loop.
                Helpers.getMemoryUsage();
                txtMemLoad.Text = GPULOADDATA.MEMORYLOAD;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }               
        }
   
        /// <summary>
        /// The two GPU options share the c2 and c3 images: each handler shows its own pair and
        /// hides the other option's c image, so only one of the two appears selected.
        /// </summary>
        private void gpuTurboClicked(object sender, RoutedEventArgs e)
        {
            imgGpuOCn2.Opacity = 1;
            imgGpuOCc2.Opacity = 1;
            imgGpuOCc3.Opacity = 0;
        }

        private void gpuMaxClicked(object sender, RoutedEventArgs e)
        {
            imgGpuOCn3.Opacity = 1;
            imgGpuOCc3.Opacity = 1;
            imgGpuOCc2.Opacity = 0;
        }

        /// <summary>
        /// The five CPU modes form one group over the c, c1, c4, c5 and c6 images: each handler
        /// shows its own n and c images and sets the other four c images to 0. No handler lowers an
        /// n image again.
        /// </summary>
        private void cpuTurboClicked(object sender, RoutedEventArgs e)
        {
            imgGpuOCn.Opacity = 1;
            imgGpuOCc.Opacity = 1;
            imgGpuOCc1.Opacity = 0;
            imgGpuOCc4.Opacity = 0;
            imgGpuOCc5.Opacity = 0;
            imgGpuOCc6.Opacity = 0;
        }

        private void cpuSportPClicked(object sender, RoutedEventArgs e)
        {
            imgGpuOCn1.Opacity = 1;
            imgGpuOCc1.Opacity = 1;
            imgGpuOCc.Opacity = 0;
            imgGpuOCc4.Opacity = 0;
            imgGpuOCc5.Opacity = 0;
            imgGpuOCc6.Opacity = 0;
        }

        private void cpuSportClicked(object sender, RoutedEventArgs e)
        {
            imgGpuOCn4.Opacity = 1;
            imgGpuOCc4.Opacity = 1;
            imgGpuOCc.Opacity = 0;
            imgGpuOCc1.Opacity = 0;
            imgGpuOCc5.Opacity = 0;
            imgGpuOCc6.Opacity = 0;
        }

        private void cpuNormalClicked(object sender, RoutedEventArgs e)
        {
            imgGpuOCn5.Opacity = 1;
            imgGpuOCc5.Opacity = 1;
            imgGpuOCc.Opacity = 0;
            imgGpuOCc1.Opacity = 0;
            imgGpuOCc4.Opacity = 0;
            imgGpuOCc6.Opacity = 0;
        }

        private void cpuEcoClicked(object sender, RoutedEventArgs e)
        {
            imgGpuOCn6.Opacity = 1;
            imgGpuOCc6.Opacity = 1;
            imgGpuOCc.Opacity = 0;
            imgGpuOCc4.Opacity = 0;
            imgGpuOCc5.Opacity = 0;
            imgGpuOCc1.Opacity = 0;
        }

        /// <summary>
        /// Fills up to three DISKINFO slots from the Win32_DiskDrive list, shows each accepted
        /// disk's life, status and drive letter in the same three text boxes, maps drive letters
        /// after the loop, then sets the battery text. It runs on the worker thread and touches
        /// controls only inside synchronous Dispatcher.Invoke calls.
        /// </summary>
        private static void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            PerformanceVC pfVC = (PerformanceVC)e.Argument;
            // Filled by GetDriverLetterList; only indexes 0 to 2 are read below, selected by the
            // disk number.
            string[] driverLetterList = new string[26];
            DISKINFO_ARRAY disks = new DISKINFO_ARRAY();
            int increment = Marshal.SizeOf(disks);
            // This unmanaged block is used only for the zeroing round trip below and is freed at
            // the end of the method.
            IntPtr ptrdisks = Marshal.AllocHGlobal(increment);

            VolumeDeviceIoControl.GetDriverLetterList(ref driverLetterList);
            Byte[] disks_struct = new Byte[Marshal.SizeOf(disks)];

            // A default DISKINFO_ARRAY has a null DiskInfo; marshalling it back from zeroed memory
            // makes the ByValArray attributes create a three-element DiskInfo with zeroed fields,
            // so indexes 0 to 2 can be written.
            Array.Clear(disks_struct, 0, Marshal.SizeOf(disks));
            Marshal.Copy(disks_struct, 0, ptrdisks, disks_struct.Length);
            disks = (DISKINFO_ARRAY)Marshal.PtrToStructure(ptrdisks, typeof(DISKINFO_ARRAY));

            // WMI query over the local cimv2 namespace; each returned ManagementObject is one
            // physical drive.
            ManagementScope scope = new ManagementScope(@"\root\cimv2");
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Diskdrive");
            EnumerationOptions myop = new EnumerationOptions();
            myop.UseAmendedQualifiers = true;
            myop.DirectRead = true;
            myop.EnsureLocatable = true;
            myop.EnumerateDeep = true;
            myop.PrototypeOnly = false;
            myop.ReturnImmediately = false;
            myop.Rewindable = true;
            // With an unlimited timeout and ReturnImmediately off, Get below waits until the
            // enumeration completes however long WMI takes.
            myop.Timeout = TimeSpan.MaxValue;

            ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(scope, query, myop);
            ManagementObjectCollection moc = objSearcher.Get();
            int disknum = 0;
            int shownDisk = -1;
            foreach (ManagementObject diskinfo in moc)
            {
                // Checked at the top of the next iteration, so once slots 0, 1 and 2 are used the
                // loop ends before a fourth disk would index past the three-entry array.
                if (disknum > 2)
                {
                    break;
                }
                string mode = Convert.ToString(diskinfo["Model"]);
                string pnp = Convert.ToString(diskinfo["PNPDeviceID"]);
                string diskDeviceid = Convert.ToString(diskinfo["DeviceID"]);
                string diskStatus = Convert.ToString(diskinfo["Status"]);
                string diskinterfacetype = Convert.ToString(diskinfo["InterfaceType"]);
                string diskMediatype = Convert.ToString(diskinfo["MediaType"]);
                // The division is done on integers before the float conversion, so the size is
                // whole gigabytes: 512110190592 bytes becomes 512 and prints as "512.0 GB" with
                // the f1 format below. A missing Size converts to 0.
                float size = Convert.ToUInt64(diskinfo["Size"]) / 1000 / 1000 / 1000;
                // A drive with no model string takes a slot, marked "Bad" with life 0.
                if (mode == String.Empty)
                {
                    disks.DiskInfo[disknum].Status = "Bad".ToCharArray();
                    // Removing four characters from a DeviceID such as \\.\PHYSICALDRIVE0 leaves
                    // "PHYSICALDRIVE0".
                    disks.DiskInfo[disknum].Model = diskDeviceid.Remove(0, 4).ToCharArray();
                    disks.DiskInfo[disknum].PowerOnCount = 0;
                    disks.DiskInfo[disknum].PowerOnHours = 0;
                    disks.DiskInfo[disknum].Life = 0;
                    // Only the last character is kept, so the number is one digit: PHYSICALDRIVE0
                    // gives '0'.
                    disks.DiskInfo[disknum].DiskNumber = diskDeviceid.Last<char>();
                    if (disknum == 0)
                    {
                        // Invoke blocks until the UI thread has run the lambda, so it reads
                        // disknum before the increment below. DriverLetter is not filled until
                        // after the loop, so the drive letter box gets its real value only in the
                        // step after the letter mapping.
                        pfVC.Dispatcher.Invoke(new Action(() =>
                        {
                            int life = disks.DiskInfo[disknum].Life;
                            pfVC.txtSSDLife.Text = life.ToString();
                            string status = new string(disks.DiskInfo[disknum].Status);
                            pfVC.txtSSDHealthy.Text = status;
                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;

                        }));
                    }
                    else if (disknum == 1)
                    {
                        pfVC.Dispatcher.Invoke(new Action(() =>
                        {
                            int life = disks.DiskInfo[disknum].Life;
                            pfVC.txtSSDLife.Text = life.ToString();
                            string status = new string(disks.DiskInfo[disknum].Status);
                            pfVC.txtSSDHealthy.Text = status;
                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                        }));
                    }
                    else
                    {
                        pfVC.Dispatcher.Invoke(new Action(() =>
                        {
                            int life = disks.DiskInfo[disknum].Life;
                            pfVC.txtSSDLife.Text = life.ToString();
                            string status = new string(disks.DiskInfo[disknum].Status);
                            pfVC.txtSSDHealthy.Text = status;
                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                        }));
                    }
                    // Remembers the last disk written to the boxes so the drive letter can be
                    // shown for that same disk once letters are known.
                    shownDisk = disknum;
                    disknum++;
                }
                else if (mode.ToLower().Contains("optane") || mode.ToLower().Contains("raid"))
                {
                    // Optane and RAID volumes, matched case-insensitively in the model name, skip
                    // the SMART queries and are shown as status "OK" with life 100.
                    disks.DiskInfo[disknum].Status = "OK".ToCharArray();
                    // Model "INTEL OPTANE " with 512 GB becomes "INTEL OPTANE 512.0 GB" after
                    // Trim.
                    disks.DiskInfo[disknum].Model = (mode.Trim() + ' ' + $"{size:f1}" + " GB").ToCharArray();
                    disks.DiskInfo[disknum].PowerOnCount = 0;
                    disks.DiskInfo[disknum].PowerOnHours = 0;
                    disks.DiskInfo[disknum].Life = 100;
                    disks.DiskInfo[disknum].DiskNumber = diskDeviceid.Last<char>();
                    if (disknum == 0)
                    {
                        pfVC.Dispatcher.Invoke(new Action(() =>
                        {
                            int life = disks.DiskInfo[disknum].Life;
                            pfVC.txtSSDLife.Text = life.ToString();
                            string status = new string(disks.DiskInfo[disknum].Status);
                            pfVC.txtSSDHealthy.Text = status;
                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;

                        }));
                    }
                    else if (disknum == 1)
                    {
                        pfVC.Dispatcher.Invoke(new Action(() =>
                        {
                            int life = disks.DiskInfo[disknum].Life;
                            pfVC.txtSSDLife.Text = life.ToString();
                            string status = new string(disks.DiskInfo[disknum].Status);
                            pfVC.txtSSDHealthy.Text = status;
                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                        }));
                    }
                    else
                    {
                        pfVC.Dispatcher.Invoke(new Action(() =>
                        {
                            int life = disks.DiskInfo[disknum].Life;
                            pfVC.txtSSDLife.Text = life.ToString();
                            string status = new string(disks.DiskInfo[disknum].Status);
                            pfVC.txtSSDHealthy.Text = status;
                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                        }));
                    }
                    shownDisk = disknum;
                    disknum++;
                }
                else if (diskinterfacetype.Contains("USB"))
                {
                    // USB drives take no slot: disknum stays the same and diskcount is not updated
                    // for this drive.
                    continue;
                }
                else if (diskMediatype.Equals("Fixed hard disk media"))
                {
                    // Other media types with a model name that is not Optane or RAID fall through
                    // every branch and take no slot, though diskcount is still rewritten below.
                    disks.DiskInfo[disknum].DiskNumber = diskDeviceid.Last<char>();
                    disks.DiskInfo[disknum].Status = diskStatus.ToCharArray();
                    // NVMe is recognised from the PNP device id rather than the interface type,
                    // and such a drive is marked as an SSD without any further check.
                    if (pnp.ToUpper().Contains("NVME"))
                    {
                        disks.DiskInfo[disknum].InterFace = "NVMe".ToCharArray();
                        disks.DiskInfo[disknum].bIsSsd = true;
                        ulong poweronhours = 0, poweroncount = 0;
                        string pmodel = string.Empty;
                        ulong tbw = 0;
                        byte life = 0;

                        // Neither call's result is checked; whatever they leave in the ref locals
                        // is stored, so if they write nothing the entry gets an empty model name
                        // followed by the size, and zero life and counters.
                        VolumeDeviceIoControl.DoIdentifyDeviceNVMeStorageQuery(diskDeviceid, ref pmodel);
                        VolumeDeviceIoControl.GetSmartAttributeNVMeStorageQuery(diskDeviceid, ref life, ref poweronhours, ref poweroncount, ref tbw);

                        disks.DiskInfo[disknum].Model = (pmodel.Trim() + ' ' + $"{size:f1}" + " GB").ToCharArray();
                        disks.DiskInfo[disknum].PowerOnCount = poweroncount;
                        disks.DiskInfo[disknum].PowerOnHours = poweronhours;
                        // Life is a byte here, so it is stored without conversion.
                        disks.DiskInfo[disknum].Life = life;
                        
                        if (disknum == 0)
                        {
                            pfVC.Dispatcher.Invoke(new Action(() =>
                            {
                                int lifes = disks.DiskInfo[disknum].Life;
                                pfVC.txtSSDLife.Text = lifes.ToString();
                                string status = new string(disks.DiskInfo[disknum].Status);
                                pfVC.txtSSDHealthy.Text = status;
                                pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;

                            }));
                        }
                        else if (disknum == 1)
                        {
                            pfVC.Dispatcher.Invoke(new Action(() =>
                            {
                                int lifes = disks.DiskInfo[disknum].Life;
                                pfVC.txtSSDLife.Text = lifes.ToString();
                                string status = new string(disks.DiskInfo[disknum].Status);
                                pfVC.txtSSDHealthy.Text = status;
                                pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                            }));
                        }
                        else
                        {
                            pfVC.Dispatcher.Invoke(new Action(() =>
                            {
                                int lifes = disks.DiskInfo[disknum].Life;
                                pfVC.txtSSDLife.Text = lifes.ToString();
                                string status = new string(disks.DiskInfo[disknum].Status);
                                pfVC.txtSSDHealthy.Text = status;
                                pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                            }));
                        }
                        // An NVMe drive is always shown; the slot counter advances at the end of
                        // the fixed-media branch.
                        shownDisk = disknum;
                    }
                    else
                    {
                        disks.DiskInfo[disknum].DiskNumber = diskDeviceid.Last<char>();
                        disks.DiskInfo[disknum].InterFace = "ATA".ToCharArray();
                        ulong poweronhours = 0, poweroncount = 0;
                        UInt32 life = 0;
                        string pmodel = string.Empty;
                        // If identification fails, the slot keeps the WMI status, an empty model
                        // and zero counters, yet is still counted and never shown.
                        if (VolumeDeviceIoControl.DoIdentifyDevicePd(diskDeviceid, ref pmodel))
                        {
                            // A zero size leaves the model without a size suffix instead of
                            // printing "0.0 GB".
                            if (size != 0)
                            {
                                disks.DiskInfo[disknum].Model = (pmodel + ' ' + $"{size:f1}" + " GB").ToCharArray();
                            }
                            else
                            {
                                disks.DiskInfo[disknum].Model = (pmodel).ToCharArray();
                            }
                            if (VolumeDeviceIoControl.GetSmartAttributePd(diskDeviceid, pmodel, ref poweronhours, ref poweroncount, ref life))
                            {
                                // All three values zero means no usable SMART data, so the disk is
                                // marked "UnKnow" and is not shown in the text boxes.
                                if (life == 0 && poweronhours == 0 && poweroncount == 0)
                                {
                                    disks.DiskInfo[disknum].Status = "UnKnow".ToCharArray();
                                    disks.DiskInfo[disknum].Life = 0;
                                }
                                else
                                {
                                    // The SSD flag is only decided here, from the device's
                                    // seek-penalty property, for drives with SMART data.
                                    disks.DiskInfo[disknum].bIsSsd = VolumeDeviceIoControl.isSSDBySeekPenalty(diskDeviceid);
                                    disks.DiskInfo[disknum].PowerOnCount = poweroncount;
                                    disks.DiskInfo[disknum].PowerOnHours = poweronhours;
                                    // Estimated wear from power-on hours out of 1,500,000 hours,
                                    // in whole percent with integer division: 30000 hours gives
                                    // 3000000 / 1500000 = 2, so life 98 when SMART reports no life
                                    // value.
                                    int lifet = Convert.ToInt32((poweronhours * 100) / (15 * 100000));
                                    // A non-zero SMART life value wins over the estimate; the cast
                                    // keeps only the low byte of the 32-bit value.
                                    if (life != 0)
                                    {
                                        disks.DiskInfo[disknum].Life = (byte)life;
                                    }
                                    else
                                    {
                                        disks.DiskInfo[disknum].Life = (byte)(100 - lifet);

                                    }
                                    if (disknum == 0)
                                    {
                                        pfVC.Dispatcher.Invoke(new Action(() =>
                                        {
                                            int lifes = disks.DiskInfo[disknum].Life;
                                            pfVC.txtSSDLife.Text = lifes.ToString();
                                            string status = new string(disks.DiskInfo[disknum].Status);
                                            pfVC.txtSSDHealthy.Text = status;
                                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;

                                        }));
                                    }
                                    else if (disknum == 1)
                                    {
                                        pfVC.Dispatcher.Invoke(new Action(() =>
                                        {
                                            int lifes = disks.DiskInfo[disknum].Life;
                                            pfVC.txtSSDLife.Text = lifes.ToString();
                                            string status = new string(disks.DiskInfo[disknum].Status);
                                            pfVC.txtSSDHealthy.Text = status;
                                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                                        }));
                                    }
                                    else
                                    {
                                        pfVC.Dispatcher.Invoke(new Action(() =>
                                        {
                                            int lifes = disks.DiskInfo[disknum].Life;
                                            pfVC.txtSSDLife.Text = lifes.ToString();
                                            string status = new string(disks.DiskInfo[disknum].Status);
                                            pfVC.txtSSDHealthy.Text = status;
                                            pfVC.txtDrvLetter.Text = disks.DiskInfo[disknum].DriverLetter;
                                        }));
                                    }
                                    shownDisk = disknum;
                                }
                            }
                            else
                            {
                                // Identification worked but the SMART read failed, so the slot is
                                // marked "Bad" and not shown.
                                disks.DiskInfo[disknum].Status = "Bad".ToCharArray();
                            }
                        }
                    }
                    // Every fixed-media drive uses one slot whether or not its queries succeeded.
                    disknum++;
                }

                // Rewritten after every drive that reaches this line, so it ends as the number of
                // used slots.
                disks.diskcount = disknum;
                
            }
            objSearcher.Dispose();
            // With exactly one disk, slot 1 is filled with placeholder "No Disk" and "N/A" text;
            // diskcount stays 1, so the letter mapping below does not visit it.
            if (disks.diskcount == 1)
            {
                disks.DiskInfo[1].Model = "No Disk".ToCharArray();
                disks.DiskInfo[1].Status = "N/A".ToCharArray();
                disks.DiskInfo[1].InterFace = "N/A".ToCharArray();
                disks.DiskInfo[1].Life = 0;
            }
            // Maps each used slot to a drive letter by its disk number; only disk numbers '0', '1'
            // and '2' are handled, and any other number leaves DriverLetter null.
            for (int disk_listnumb = 0; disk_listnumb < disks.diskcount; disk_listnumb++)
            {
                if (disks.DiskInfo[disk_listnumb].DiskNumber == '0')
                {
                    // A disk without an entry in the letter list shows "None".
                    if (driverLetterList[0] == null)
                    {
                        disks.DiskInfo[disk_listnumb].DriverLetter = "None";
                    }
                    else
                    {
                        // The stored entry is shown without its final character.
                        disks.DiskInfo[disk_listnumb].DriverLetter = driverLetterList[0].Substring(0, driverLetterList[0].Length - 1);
                    }
                }
                else if (disks.DiskInfo[disk_listnumb].DiskNumber == '1')
                {
                    if (driverLetterList[1] == null)
                    {
                        disks.DiskInfo[disk_listnumb].DriverLetter = "None";
                    }
                    else
                    {
                        disks.DiskInfo[disk_listnumb].DriverLetter = driverLetterList[1].Substring(0, driverLetterList[1].Length - 1);
                    }
                }
                else if (disks.DiskInfo[disk_listnumb].DiskNumber == '2')
                {
                    if (driverLetterList[2] == null)
                    {
                        disks.DiskInfo[disk_listnumb].DriverLetter = "None";
                    }
                    else
                    {
                        disks.DiskInfo[disk_listnumb].DriverLetter = driverLetterList[2].Substring(0, driverLetterList[2].Length - 1);
                    }
                }
            }
            // Runs only if some disk reached the text boxes, and then overwrites the drive letter
            // box with the letter of the last disk shown.
            if (shownDisk >= 0)
            {
                pfVC.Dispatcher.Invoke(new Action(() =>
                {
                    pfVC.txtDrvLetter.Text = disks.DiskInfo[shownDisk].DriverLetter;
                }));
            }
            // The battery calls run inside the UI-thread delegate, and the worker waits for them
            // because Invoke is synchronous.
            pfVC.Dispatcher.Invoke(new Action(() =>
            {
                int Crt = 0;
                if (CPOWERAPI.GetBatteryInfo(ref Crt) == true)
                {
                    byte pHealth = 0;
                    CWMI.getBatteryHealth(ref pHealth);

                    // Health code 1 shows "OK", 2 shows "AGING" and any other value, including the
                    // untouched 0, shows "REPLACEMENT".
                    if (pHealth == 1)
                    {
                        pfVC.txtBattery1.Text = "OK";
                    }
                    else if (pHealth == 2)
                    {
                        pfVC.txtBattery1.Text = "AGING";
                    }
                    else
                    {
                        pfVC.txtBattery1.Text = "REPLACEMENT";
                    }
                }
                else
                {
                    // Shown when GetBatteryInfo returns false.
                    pfVC.txtBattery1.Text = "NO BATTERY";
                }
                // Called on the UI thread; any result it may return is not used here.
                CWMI.GetFanHealth();
            }));
            // Frees the block from the zeroing round trip; the disks struct no longer refers to
            // it.
            Marshal.FreeHGlobal(ptrdisks);
        }

        /// <summary>
        /// Not attached to the worker, and WorkerReportsProgress is false, so it is never called.
        /// </summary>
        private static void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Attached in the constructor but empty: the worker's result and any e.Error are not read.
        /// </summary>
        private static void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// Reads the active power scheme name on the UI thread and shows it; other code can call it
        /// from any thread because the work goes through Dispatcher.Invoke.
        /// </summary>
        public void powerplan(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                string schemename = String.Empty;
                // sender must be convertible to an integer, otherwise this conversion throws
                // before the scheme is read.
                int mode = Convert.ToInt32(sender);
                // The three scheme names are handed to CPOWERAPI on every call; a new instance is
                // created each time.
                CPOWERAPI api = new CPOWERAPI(new string[] { "Norrano Balanced", "Norrano High Performance", "Norrano Power Saver" });
                api.GetActiveScheme(ref schemename);
                txtPowerPlan.Text = schemename;
            }));
        }

        /// <summary>
        /// Sets the battery bar from any thread; the WPF ProgressBar coerces the value into its
        /// Minimum to Maximum range, so out-of-range levels are clamped.
        /// </summary>
        public void BatteryLevel(int level)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                pbBattery.Value = Convert.ToDouble(level);
            }));
        }

        /// <summary>
        /// Click handler with no body; clicking does nothing.
        /// </summary>
        private void CardViewMove_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Only writes a trace line to the console on load.
        /// </summary>
        void OnLoad(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("OnLoad entry");
        }

        /// <summary>
        /// One disk's data in a packed, sequential layout with ANSI characters, so each char field
        /// takes one byte in the native form.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct DISKINFO
        {
            /// <summary>
            /// SizeConst fixes the array length only in the native layout; the assignments in
            /// DoWork replace these arrays with ones as long as their text.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public char[] Model;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] Status;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] InterFace;
            public byte Life;
            /// <summary>
            /// Holds the last character of the WMI DeviceID, compared against '0', '1' and '2'
            /// during the drive letter mapping.
            /// </summary>
            public char DiskNumber;
            public UInt64 PowerOnCount;
            public UInt64 PowerOnHours;
            /// <summary>
            /// Set only for NVMe drives and for ATA drives with SMART data.
            /// </summary>
            public bool bIsSsd;
            /// <summary>
            /// Filled after the disk loop from the drive letter list, or "None"; it stays null for
            /// disks the mapping does not cover.
            /// </summary>
            public string DriverLetter;
        };
        /// <summary>
        /// Fixed block of three disk entries plus the number of used slots, filled by DoWork.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct DISKINFO_ARRAY
        {
            /// <summary>
            /// Three entries, matching the loop limit in DoWork that stops once disknum passes 2.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public DISKINFO[] DiskInfo;
            /// <summary>
            /// Number of used DiskInfo entries, from 0 to 3.
            /// </summary>
            public int diskcount;
        };

    }
}
