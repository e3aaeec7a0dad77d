/*
 * Bridges the app and the monitors held in MonitorDev. It reads hardware sensor values from two
 * XML dump files, forwards them to the active monitor through DdcNative, and turns hotkey and app
 * commands into DdcNative setter calls. A DispatcherTimer starts a BackgroundWorker on each tick,
 * and that worker calls Get_SIV, which parses the dumps into SIVData and hw_siv and ends in
 * SendSIV. SetHotKeyFun, APP_Link_SetPicture, GetMonitorFunc and setfunc copy an entry out of
 * MonitorDev, build a handle with HandleConvert and send commands; some then write the entry back
 * so its cached feature values stay in step. Several toggles keep their state in fields (crosshair
 * index, refresh flag, counter, timer mode) because for some DDC_Type values nothing is read back
 * from the monitor.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using System.IO.Ports;
using System.ServiceProcess;
using System.Management;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Runtime.Remoting.Messaging;
using System.CodeDom.Compiler;
using System.Runtime.ExceptionServices;

namespace OSDSidekick
{
    public partial class OSD_Interface
    {
        /// <summary>
        /// Index into MonitorDev of the monitor that SendSIV, SetHotKeyFun, GetMonitorFunc and
        /// setfunc act on. Each of them indexes MonitorDev with it directly, so it must be in range
        /// before they are called.
        /// </summary>
        public int Monitor_act_Index { get; set; }
        /// <summary>
        /// Latest sensor readings, held as strings. Get_SIV fills it, and SendSIV converts each
        /// field to double before sending it.
        /// </summary>
        private SIV_Array SIVData;
        private int freesync_hdmi;
        /// <summary>
        /// Crosshair style remembered between presses of the id 55 hotkey. 0 means off and 1 to 4
        /// pick a style; values above 4 are folded back to 1 there.
        /// </summary>
        public int current_crosshair_index;

        public int Crosshair_Index
        {
            set; get;
        }

        /// <summary>
        /// Sets update_flag on one MonitorDev entry by reading the entry, changing it and storing
        /// it back. The store keeps the change whether All_Monitor is a value type or a reference
        /// type. monitor_index is used as given, so it must be a valid index.
        /// </summary>
        public void Change_Update_Flag(int monitor_index, int flag)
        {
            All_Monitor Monitor_act = new All_Monitor();
            Monitor_act = MonitorDev[monitor_index];
            Monitor_act.update_flag = flag;
            MonitorDev[monitor_index] = Monitor_act;
        }

        const int DISPLAY_DEVICE_ACTIVE = 0x00000001;
        const int DISPLAY_DEVICE_MIRRORING_DRIVER = 0x00000008;
        /// <summary>
        /// Last Freq text read from the CPU dump by DisplayNodes_Clock. It keeps its previous value
        /// when a dump has no Freq child.
        /// </summary>
        string CPU_Freq;

        Thread Dash_thread;

        /// <summary>
        /// Kills every running process whose name matches. Replace removes each ".exe" from the
        /// name because GetProcessesByName expects a name without the extension, so "tool.exe" and
        /// "tool" both match a process named tool. With no match the loop does nothing.
        /// </summary>
        public void EndTask(string taskname)
        {
            foreach (Process process in Process.GetProcessesByName(taskname.Replace(".exe", "")))
            {
                process.Kill();
            }
        }
        /// <summary>
        /// Starts name with arg, hidden and without the shell, waits 100 ms and returns true
        /// without waiting for the process to exit. A start failure comes out as an exception from
        /// Start, not as a false result.
        /// </summary>
        public static bool RunProcess(string name, string arg)
        {
            Process P = new Process();
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = name;
            info.Arguments = arg;
            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            P.StartInfo = info;
            P.Start();
            Thread.Sleep(100);
            return true;

        }
        /// <summary>
        /// shell execution
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation,
           string lpFile, string lpParameters, string lpDirectory, int nShowCmd);


        /// <summary>
        /// Writes the root node's type, name and attributes to the console. It then scans only the
        /// root's direct children for an element named Freq and stores that element's text in
        /// CPU_Freq; when there are several Freq children, the last one wins.
        /// </summary>
        private void DisplayNodes_Clock(XmlNode node)
        {
            if (node.NodeType == XmlNodeType.Text)
                Console.WriteLine("Type = [" + node.NodeType.ToString()
                    + "] Value = " + node.Value);
            else
                Console.WriteLine("Type = [" + node.NodeType.ToString()
                    + "] Name = " + node.Name);

            if (node.Attributes != null)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                    Console.WriteLine("Attribute Name = " + attribute.Name +
                        "; Attribute Value = " + attribute.Value);
            }

            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "Freq")
                {
                    CPU_Freq = child.InnerText;
                }
            }
        }

        /// <summary>
        /// Builds one HardwareSensor from the child elements Type, Title, Value and Unit of a
        /// sensor node and appends it to hw_siv. Other child names are ignored, a missing child
        /// leaves its field at the default, and the sensor is added even when no field matched.
        /// </summary>
        private void DisplayNodes_Sub_HW(XmlNode node)
        {
            var nodes = node.ChildNodes;

            HardwareSensor siv = new HardwareSensor();
            foreach (XmlNode child in nodes)
            {
                switch (child.Name)
                {
                    case "Type":
                        siv.type = child.InnerText;
                        break;
                    case "Title":
                        siv.Title = child.InnerText;
                        break;
                    case "Value":
                        siv.Value = child.InnerText;
                        break;
                    case "Unit":
                        siv.Unit = child.InnerText;
                        break;
                    default: break;
                }
            }
            hw_siv.Add(siv);
        }
        /// <summary>
        /// Logs the root of the hardware dump the same way DisplayNodes_Clock does, then passes
        /// every direct child to DisplayNodes_Sub_HW. Each child therefore becomes one hw_siv
        /// entry, in document order.
        /// </summary>
        private void DisplayNodes_HW(XmlNode node)
        {
            if (node.NodeType == XmlNodeType.Text)
                Console.WriteLine("Type = [" + node.NodeType.ToString()
                    + "] Value = " + node.Value);
            else
                Console.WriteLine("Type = [" + node.NodeType.ToString()
                    + "] Name = " + node.Name);

            if (node.Attributes != null)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                    Console.WriteLine("Attribute Name = " + attribute.Name +
                        "; Attribute Value = " + attribute.Value);
            }

            foreach (XmlNode child in node.ChildNodes)
            {
                DisplayNodes_Sub_HW(child);
            }
        }

        /// <summary>
        /// DashboardRunning gates Get_SIV: only the value 1 makes it read and send anything.
        /// Mouse_Support set to 1 turns on the mouse DPI query inside Get_SIV.
        /// </summary>
        private int DashboardRunning;
        private int Mouse_Support;
        private int mouse_dpi_title;
        /// <summary>
        /// Timer whose Tick runs Show_siv. MyBackgroundTask starts it with a 3 second interval, and
        /// the dashboard hotkey in SetHotKeyFun replaces it with a 1 second one.
        /// </summary>
        public DispatcherTimer timer1;

        /// <summary>
        /// Runs on the worker thread that Show_siv starts. global_timer_check marks a Get_SIV in
        /// progress, so a tick that arrives while the previous read is still running does nothing
        /// instead of overlapping it.
        /// </summary>
        private void DoWork_Dash(object sender, DoWorkEventArgs e)
        {
            if (global_timer_check == 0)
            {
                global_timer_check = 1;
                Get_SIV();
                global_timer_check = 0;
            }

        }
        /// <summary>
        /// Worker handler that calls Monitor_FillDDCBase with 0 for each monitor index in
        /// MonitorDev, in order.
        /// </summary>
        private void DoWork_Read(object sender, DoWorkEventArgs e)
        {
            for (int i = 0; i < MonitorDev.Count; i++)
            {
                Monitor_FillDDCBase(i, 0);
            }

        }
        private void AfterWork_Read(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// Tick handler that starts a new BackgroundWorker on every tick, so the file reads and
        /// DdcNative calls in Get_SIV run off the dispatcher thread.
        /// </summary>
        private void Show_siv(object sender, EventArgs e)

        {
            BackgroundWorker bw = new BackgroundWorker()
            {
                WorkerSupportsCancellation = true,
                WorkerReportsProgress = true
            };

            bw.DoWork += DoWork_Dash;
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Creates and starts the 3 second sensor timer. A DispatcherTimer ticks on the dispatcher
        /// of the thread that creates it, so this must be called on a thread that has a dispatcher,
        /// normally the UI thread.
        /// </summary>
        public void MyBackgroundTask()
        {
            timer1 = new DispatcherTimer();
            timer1.Tick += Show_siv;
            timer1.Interval = TimeSpan.FromSeconds(3);
            timer1.Start();
        }
        public void SendSIV()
        {
            All_Monitor Monitor_act = new All_Monitor();
            Monitor_act = MonitorDev[Monitor_act_Index];
            DdcNative.Monitor_Handle m_handle = HandleConvert(Monitor_act);
            try
            {
                double data;
                data = Convert.ToDouble(SIVData.CPU_temp);
                DdcNative.SetCPU_Temp(m_handle, data);
                data = Convert.ToDouble(SIVData.CPU_freq);
                DdcNative.SetCPU_Freq(m_handle, data);
                data = Convert.ToDouble(SIVData.CPU_fan);
                DdcNative.SetCPU_Fan(m_handle, data);
                data = Convert.ToDouble(SIVData.CPU_usage);
                DdcNative.SetCPU_Usage(m_handle, data);
                data = Convert.ToDouble(SIVData.GPU_temp);
                DdcNative.SetGPU_Temp(m_handle, data);
                data = Convert.ToDouble(SIVData.GPU_freq);
                DdcNative.SetGPU_Freq(m_handle, data);
                data = Convert.ToDouble(SIVData.GPU_fan);
                DdcNative.SetGPU_Fan(m_handle, data);
                data = Convert.ToDouble(SIVData.GPU_usage);
                DdcNative.SetGPU_Usage(m_handle, data);
                // The DPI sent here is always 0, whatever Get_SIV read from the mouse.
                DdcNative.SetMouse_DPI(m_handle, (byte)0);      
            }
            catch
            {}
        }
        /// <summary>
        /// Refreshes SIVData and sends it, but only while DashboardRunning is 1. Any exception
        /// inside, such as a missing or malformed XML file, still ends in SendSIV, so the monitor
        /// receives whatever SIVData held from earlier readings.
        /// </summary>
        public void Get_SIV()
        {
            if (DashboardRunning == 1)
            {
                try
                {
                    int i;
                    // Folder of the running assembly, kept with its trailing backslash so file
                    // names can be appended directly.
                    string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    int n = path.LastIndexOf('\\');
                    path = path.Substring(0, n + 1);

                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the XML loader from fetching external resources, such
                    // as DTDs, referenced by the dump files.
                    doc.XmlResolver = null;
                    string file = path + @"\GPU\CPU_Dump.XML";

                    doc.Load(file);

                    XmlNode node = doc.DocumentElement;

                    // Must run before the next line, because this call is what refreshes CPU_Freq
                    // from this document.
                    DisplayNodes_Clock(node);
                    SIVData.CPU_freq = CPU_Freq;
                    SIVData.Mouse_DPI = " ";

                    if (Mouse_Support == 1)
                    {
                        try
                        {
                            int dpi_mouse;
                            int polling;

                            // The native call writes through pointers to the two locals, so this
                            // block needs unsafe compilation. Its results are not copied into
                            // SIVData.
                            unsafe
                            {
                                DdcNative.dllexp_GetMouseDPI(&dpi_mouse, &polling);
                            }

                            SIVData.Mouse_DPI = " ";
                        }
                        catch
                        {
                        }

                    }
                    XmlDocument doc_hwm = new XmlDocument();
                    doc_hwm.XmlResolver = null;
                    // Two copies of all_hwm.xml may exist, one beside the assembly and one in the
                    // 32-bit system folder, and the newer one is loaded. A missing file reports a
                    // very early default time, so the copy that exists wins. On a tie the system
                    // folder copy is used.
                    DateTime dt1 = File.GetLastWriteTime(path + "all_hwm.xml");
                    string fileName = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);
                    DateTime dt2 = File.GetLastWriteTime(fileName + "\\all_hwm.xml");
                    if (dt1 > dt2)
                        doc_hwm.Load(path + "all_hwm.xml");
                    else
                        doc_hwm.Load(fileName + "\\all_hwm.xml");


                    XmlNode node_hwm = doc_hwm.DocumentElement;

                    // Appends one HardwareSensor per child of the dump root to hw_siv. The loop
                    // below walks the whole list in order, so a later sensor of the same kind
                    // overwrites an earlier one in SIVData.
                    DisplayNodes_HW(node_hwm);
                    for (i = 0; i < hw_siv.Count; i++)
                    {
                        HardwareSensor siv = new HardwareSensor();
                        siv = hw_siv[i];

                        // Sensors are sorted by a case-sensitive substring of Title, with CPU
                        // checked first, so a title containing both CPU and GPU goes to the CPU
                        // fields. For CPU only RPM is told apart, and every other unit lands in
                        // CPU_temp. For GPU, RPM, % and MHz are told apart and the rest lands in
                        // GPU_temp. Example: Title "GPU Clock" with Unit "MHz" sets GPU_freq.
                        if (siv.Title.Contains("CPU"))
                        {
                            if (siv.Unit == "RPM")
                            {
                                SIVData.CPU_fan = siv.Value;
                            }
                            else
                            {
                                
                                SIVData.CPU_temp = siv.Value;
                            }
                        }
                        else if (siv.Title.Contains("GPU"))
                        {
                            if (siv.Unit == "RPM")
                            {
                                SIVData.GPU_fan = siv.Value;
                            }
                            else if (siv.Unit == "%")
                            {

                                SIVData.GPU_usage = siv.Value;
                            }
                            else if (siv.Unit == "MHz")
                            {
                                SIVData.GPU_freq = siv.Value;
                            }
                            else
                            {
                                SIVData.GPU_temp = siv.Value;
                            }

                        }
                    }
                    // A failing usage read leaves " ", which makes SendSIV stop at CPU usage and
                    // skip all the GPU values.
                    try
                    {
                        string usage = MyHelper.CurrentCPUusage;
                        SIVData.CPU_usage = usage;
                    }
                    catch
                    {
                        SIVData.CPU_usage = " ";
                    }

                    SendSIV();
                }
                catch
                {
                    SendSIV();
                }
            }
        }
        /// <summary>
        /// Refresh state remembered by the id 34 hotkey for DDC_Type 2 monitors, whose state is not
        /// read back. 1 means the last command sent was SetRefreshON.
        /// </summary>
        private int GetRefreshOn_Error;

        /// <summary>
        /// Maps a picture mode code from 0 to 9 to the matching DdcNative preset call. Any other
        /// code returns without sending anything.
        /// </summary>
        public void Picture_Command(int cmd, DdcNative.Monitor_Handle m_handle)
        {
            switch (cmd)
            {
                default:
                    return;
                case 0:
                    DdcNative.SetStandard_PRISATRO(m_handle);
                    break;
                case 1:
                    DdcNative.SetSELTEVIA_PRISATRO(m_handle);
                    break;
                case 2:
                    DdcNative.SetFPS_PRISATRO(m_handle);
                    break;
                case 3:
                    DdcNative.SetRTS_PRISATRO(m_handle);
                    break;
                case 4:
                    DdcNative.SetMovie_PRISATRO(m_handle);
                    break;
                case 5:
                    DdcNative.SetReader_PRISATRO(m_handle);
                    break;
                case 6:
                    DdcNative.SetsRGB_PRISATRO(m_handle);
                    break;
                case 7:
                    DdcNative.SetCustom1_PRISATRO(m_handle);
                    break;
                case 8:
                    DdcNative.SetCustom2_PRISATRO(m_handle);
                    break;
                case 9:
                    DdcNative.SetCustom3_PRISATRO(m_handle);
                    break;
            }

        }

        /// <summary>
        /// osd_counter holds the counter value stepped by the id 40 hotkey, which those steps keep
        /// between 0 and 100. global_timer_check is 1 while DoWork_Dash is inside Get_SIV.
        /// extra_cmd selects the timer mode that setfunc applies.
        /// </summary>
        int osd_counter;
        Thread BackgroundRead;
        private int global_timer_check;
        public int globale_read;
        private int extra_cmd;
        private int update_web_index;
        /// <summary>
        /// Handles one hotkey or app command for the monitor at Monitor_act_Index. id picks the
        /// feature, and cmd_value carries the request; for the stepping cases 0 means down or off
        /// and 1 means up. Most cases read the current state, send the next state through DdcNative
        /// and return it as current_value, while unknown ids send nothing and return 0. At the end,
        /// cmd_value (which some cases overwrite with the new level) is stored as current in the
        /// first monitor_ddc entry whose ItemID equals id.
        /// </summary>
        public byte SetHotKeyFun(int id, int cmd_value)
        {
            ushort value;
            byte current_value = 0;
            All_Monitor Monitor_act = new All_Monitor();
            Monitor_act = MonitorDev[Monitor_act_Index];
            DdcNative.Monitor_Handle m_handle = HandleConvert(Monitor_act);
            switch (id)
            {
                // Cycles the input: the value after the one read wraps to 0 at a model-specific
                // top, which is 4 for a Soc_model starting with M, 2 for one starting with G and 3
                // for the listed models. Example: an M model reading 2 selects 3. For other models
                // cmd_value stays as passed, and any value outside 0 to 3 sends nothing.
                case 45:
                    value = DdcNative.GetInput(m_handle, Monitor_act.DDC_Type); 
                    if (Monitor_act.Soc_model[0] == 'M')
                    {
                        if (value >= 4)
                        {
                            cmd_value = 0;
                        }
                        else
                        {

                            cmd_value = value + 1;
                        }
                    }
                    else if (Monitor_act.Soc_model[0] == 'G')
                    {
                        if (value >= 2)
                        {
                            cmd_value = 0;
                        }
                        else
                        {

                            cmd_value = value + 1;
                        }
                    }
                    else if (Monitor_act.Soc_model == "FI27Q" || Monitor_act.Soc_model == "AD27QD" || Monitor_act.Soc_model == "FI27Q-P" || Monitor_act.Soc_model == "FI27Q-X" || Monitor_act.Soc_model == "CV27F" || Monitor_act.Soc_model == "CVI27Q" || Monitor_act.Soc_model == "FI25F" || Monitor_act.Soc_model == "KD25")
                    {
                        if (value >= 3)
                        {
                            cmd_value = 0;
                        }
                        else
                        {

                            cmd_value = value + 1;
                        }
                    }
                    switch (cmd_value)
                    {
                        case 0:
                            DdcNative.SetInput_HDMI1(m_handle);
                            break;
                        case 1:
                            DdcNative.SetInput_HDMI2(m_handle);
                            break;
                        case 2:
                            DdcNative.SetInput_DP(m_handle);
                            break;
                        case 3:
                            DdcNative.SetInput_TYPEC(m_handle);
                            break;
                    }
                    break;

                // Brightness step. When HDIM_USB is 0 the level comes from the cached
                // monitor_ddc[0] instead of the monitor. cmd_value 0 lowers the level by one with
                // a floor of 0 (50 sends 49, and 1 or 0 sends 0). A level above 100 sends nothing
                // and leaves cmd_value at 0.
                case 160:
                    if (cmd_value == 0)
                    {
                        if (Monitor_act.HDIM_USB == 0)
                        {
                            value = (ushort)Monitor_act.monitor_ddc[0].current;
                        }
                        else
                        {
                            value = DdcNative.GetBrightness(m_handle);
                        }

                        
                        if (value <= 100)
                        {
                            
                            if (value - 1 <= 0)
                            {
                                value = 1;
                            }
                            current_value = Convert.ToByte(value - 1);
                            cmd_value = current_value;
                            DdcNative.SetBrightness(m_handle, current_value);
                        }
                    }
                    else if (cmd_value == 1)
                    {
                        
                        if (Monitor_act.HDIM_USB == 0)
                        {
                            value = (ushort)Monitor_act.monitor_ddc[0].current;
                        }
                        else
                        {
                            value = DdcNative.GetBrightness(m_handle);
                        }

                        
                        // Raising is capped at 100: 99 sends 100, and 100 or anything above is
                        // reset to 99 and sends 100.
                        if (value + 1 > 100)
                        {
                            value = 99;
                        }
                        current_value = Convert.ToByte(value + 1);
                        cmd_value = current_value;
                        DdcNative.SetBrightness(m_handle, current_value);
                    }
                    break;
                // Contrast step with the same rules as brightness, but cached in monitor_ddc[1]
                // and sent with SetContrast.
                case 161:
                    if (cmd_value == 0)
                    {
                        if (Monitor_act.HDIM_USB == 0)
                        {
                            value = (ushort)Monitor_act.monitor_ddc[1].current;
                        }
                        else
                        {
                            value = DdcNative.GetContrast(m_handle);
                        }
                        if (value <= 100)
                        {
                            if (value - 1 <= 0)
                            {
                                value = 1;
                            }
                            current_value = Convert.ToByte(value - 1);
                            cmd_value = current_value;
                            DdcNative.SetContrast(m_handle, current_value);
                        }
                    }
                    else if (cmd_value == 1)
                    {
                        if (Monitor_act.HDIM_USB == 0)
                        {
                            value = (ushort)Monitor_act.monitor_ddc[1].current;
                        }
                        else
                        {
                            value = DdcNative.GetContrast(m_handle);
                        }
                        if (value + 1 > 100)
                        {
                            value = 99;
                        }
                        current_value = Convert.ToByte(value + 1);
                        cmd_value = current_value;
                        DdcNative.SetContrast(m_handle, current_value);
                    }
                    break;

                // BlackEQ step with the same rules as brightness. It is cached in monitor_ddc[3],
                // and the monitor read passes DDC_Type.
                case 2:

                    if (cmd_value == 0)
                    {
                        
                        if (Monitor_act.HDIM_USB == 0)
                        {
                            value = (ushort)Monitor_act.monitor_ddc[3].current;
                        }
                        else
                        {
                            value = DdcNative.GetBlackEQ(m_handle, Monitor_act.DDC_Type);
                        }

                        if (value <= 100)
                        {
                            if (value - 1 <= 0)
                            {
                                value = 1;
                            }
                            current_value = Convert.ToByte(value - 1);
                            cmd_value = current_value;
                            DdcNative.SetBlackEQ(m_handle, current_value);
                        }
                    }
                    else if (cmd_value == 1)
                    {
                        
                        if (Monitor_act.HDIM_USB == 0)
                        {
                            value = (ushort)Monitor_act.monitor_ddc[3].current;
                        }
                        else
                        {
                            value = DdcNative.GetBlackEQ(m_handle, Monitor_act.DDC_Type);
                        }


                        if (value + 1 > 100)
                        {
                            value = 99;
                        }
                        current_value = Convert.ToByte(value + 1);
                        cmd_value = current_value;
                        DdcNative.SetBlackEQ(m_handle, current_value);
                    }
                    break;


                // Toggles AIM: any nonzero reading turns it off and 0 turns it on, and
                // current_value reports the new state. Convert.ToByte throws for a reading above
                // 255.
                case 10:
                    
                    value = DdcNative.GetAIM(m_handle, Monitor_act.DDC_Type);
                    current_value = Convert.ToByte(value);
                    if (current_value != 0)
                    {
                        current_value = 0;
                    }
                    else
                    {
                        current_value = 1;
                    }

                    if (current_value == 0)
                    {
                        DdcNative.SetAIMOFF(m_handle);
                    }
                    if (current_value == 1)
                    {
                        DdcNative.SetAIMON(m_handle);
                    }
                    break;
                // Crosshair toggle; current_value stays 0 in this case. DDC_Type 2 monitors are
                // not read: current_crosshair_index 0 becomes 1 (style 1 on), and 1 to 4 becomes 0
                // (off), so the style is forgotten when turned off. Other monitors are read: if
                // off, the remembered style is turned on (0 or above 4 folded to 1); if on, it is
                // turned off and the index is kept.
                case 55:

                    if (Monitor_act.DDC_Type == 2)
                    {
                        if (current_crosshair_index > 4)
                        {
                            current_crosshair_index = 1;
                        }
                        else if (current_crosshair_index == 0)
                        {
                            current_crosshair_index = 1;
                        }
                        else current_crosshair_index = 0;

                        value = (ushort)current_crosshair_index;

                    }
                    else
                    {
                        value = DdcNative.GetCrosshair(m_handle, Monitor_act.DDC_Type);
                        if (value == 0)
                        {
                            if (current_crosshair_index > 4) current_crosshair_index = 1;
                            if (current_crosshair_index == 0) current_crosshair_index = 1;
                            value = (ushort)current_crosshair_index;
                        }
                        else value = 0;
                    }
                    // Values 1 to 4 select the style, and the default does nothing.
                    switch (value)
                    {
                        default: break;
                        case 0:
                            DdcNative.SetCrosshairOFF(m_handle, Monitor_act.DDC_Type);
                            break;
                        case 1:
                            DdcNative.SetCrosshair1ON(m_handle, Monitor_act.DDC_Type);
                            break;
                        case 2:
                            DdcNative.SetCrosshair2ON(m_handle, Monitor_act.DDC_Type);
                            break;
                        case 3:
                            DdcNative.SetCrosshair3ON(m_handle, Monitor_act.DDC_Type);
                            break;
                        case 4:
                            DdcNative.SetCrosshair4ON(m_handle, Monitor_act.DDC_Type);
                            break;


                    }
                    break;
                // Refresh toggle. With DDC_Type 2 the state comes from GetRefreshOn_Error;
                // otherwise the monitor is read, and a reading other than 0 or 1 sends nothing and
                // returns 0.
                case 34:
                    if (Monitor_act.DDC_Type == 2)
                    {
                        if (GetRefreshOn_Error == 1)
                        {
                            DdcNative.SetRefreshOFF(m_handle, Monitor_act.DDC_Type);
                            GetRefreshOn_Error = 0;
                            current_value = 0;
                        }
                        else
                        {
                            DdcNative.SetRefreshON(m_handle, Monitor_act.DDC_Type);
                            GetRefreshOn_Error = 1;
                            current_value = 1;
                        }

                    }
                    else
                    {
                        value = DdcNative.GetRefreshOn(m_handle, Monitor_act.DDC_Type);
                        if (value == 0)
                        {
                            DdcNative.SetRefreshON(m_handle, Monitor_act.DDC_Type);
                            current_value = 1;
                        }
                        if (value == 1)
                        {
                            DdcNative.SetRefreshOFF(m_handle, Monitor_act.DDC_Type);
                            current_value = 0;
                        }
                    }
                    break;
                // Counter. cmd_value 0 turns it off. 2 steps osd_counter down to no less than 0 (5
                // sends 4, and 1 or 0 sends 0). 1 first switches the counter on when the cached
                // monitor_ddc[29] is 0; otherwise it steps up to at most 100 (99 or 100 sends
                // 100). Every branch that leaves the counter on returns 1.
                case 40:
                    
                    if (cmd_value == 0)
                    {
                        DdcNative.SetCounterOFF(m_handle);
                        current_value = 0;
                    }
                    else if (cmd_value == 2)
                    {
                        if (osd_counter <= 1)
                        {
                            osd_counter = 1;
                        }
                        osd_counter--;
                        current_value = Convert.ToByte(osd_counter);
                        DdcNative.SetCounter_value(m_handle, current_value);
                        current_value = 1;
                    }
                    else if (cmd_value == 1)
                    {
                        if (Monitor_act.monitor_ddc[29].current == 0)
                        {
                            DdcNative.SetCounterON(m_handle);
                            current_value = 1;
                        }
                        else
                        {
                            if (osd_counter + 1 > 100)
                            {
                                osd_counter = 99;
                            }
                            osd_counter++;
                            current_value = Convert.ToByte(osd_counter);
                            DdcNative.SetCounter_value(m_handle, current_value);
                            current_value = 1;
                        }
                    }
                    break;
                // Zeroes the timer value, switches the timer off and returns 0.
                case 35:
                    if (Monitor_act.HDIM_USB == 0)
                    {
                        DdcNative.SetGamingTimer(m_handle, 0, 0);
                    }
                    else
                    {
                        DdcNative.SetGamingTimer(m_handle, 0, 0);
                    }

                    DdcNative.SetGamingTimerOFF(m_handle);
                    current_value = 0;
                    break;
                // Pauses or continues the timer. Here the cached monitor_ddc[28] is used when
                // HDIM_USB is 1, the opposite of the brightness cases. A 0 reading continues and
                // anything else pauses, and cmd_value is set to the new state so the cache is
                // updated.
                case 39:
                    if (Monitor_act.HDIM_USB == 1)
                    {
                        value = (ushort)Monitor_act.monitor_ddc[28].current;
                    }
                    else
                    {
                        value = DdcNative.GetGameTimerPauseContinue(m_handle);
                    }
                    if (value == 0)
                    {
                        DdcNative.SetGamingTimerContinue(m_handle);
                        cmd_value = 1;
                        current_value = 1;
                    }
                    else
                    {
                        DdcNative.SetGamingTimerPause(m_handle);
                        cmd_value = 0;
                        current_value = 0;
                    }
                    break;

                // Switches the counting direction, with 200 ms gaps between commands. If the
                // monitor reads 0: mode 1 restarts counting up from zero, mode 2 starts counting
                // down without reloading the time, and any other mode becomes 1 and counts up.
                // Otherwise the timer is paused first; mode 2 reloads game_H_value and
                // game_L_value and counts down, other modes count up from zero, and then the timer
                // continues. Returns the mode.
                case 38:
                    value = DdcNative.GetTimer_UP_DOWN(m_handle, Monitor_act.DDC_Type);
                    Thread.Sleep(200);
                  
                    if (value == 0)
                    {

                        if (game_timer_up_down == 1)
                        {
                            game_timer_up_down = 1;
                            DdcNative.SetGamingTimer(m_handle, 0, 0);
                            DdcNative.SetGamingTimerUP(m_handle);
                            Thread.Sleep(200);
                        }
                        else if (game_timer_up_down == 2)
                        {
                            DdcNative.SetGamingTimerDOWN(m_handle);
                            Thread.Sleep(200);
                        }
                        else
                        {
                            DdcNative.SetGamingTimer(m_handle, 0, 0);
                            game_timer_up_down = 1;
                            DdcNative.SetGamingTimerUP(m_handle);
                        }
                    }
                    else
                    {
                        DdcNative.SetGamingTimerPause(m_handle);
                        Thread.Sleep(200);
                        Thread.Sleep(200);

                        if (game_timer_up_down == 2)
                        {
                            DdcNative.SetGamingTimer(m_handle, game_H_value, game_L_value);
                            DdcNative.SetGamingTimerDOWN(m_handle);
                        }
                        else
                        {
                            game_timer_up_down = 1;
                            DdcNative.SetGamingTimer(m_handle, 0, 0);
                            DdcNative.SetGamingTimerUP(m_handle);
                        }
                        Thread.Sleep(200);
                        DdcNative.SetGamingTimerContinue(m_handle);
                    }
                    current_value = Convert.ToByte(game_timer_up_down);
                    break;

                // Dashboard toggle. Turning it on replaces timer1 with a 1 second timer. The old
                // timer is stopped first because a started DispatcherTimer keeps ticking until
                // stopped, even after its reference is dropped. Turning it off only stops the
                // timer.
                case 24:
                    value = DdcNative.GetDASHOn(m_handle);
                    if (value == 0)
                    {
                        DdcNative.SetDASHON(m_handle);
                        current_value = 1;

                        if (timer1 != null)
                        {
                            timer1.Stop();
                        }
                        timer1 = new DispatcherTimer();
                        timer1.Tick += Show_siv;
                        timer1.Interval = TimeSpan.FromSeconds(1);
                        timer1.Start();
                    }
                    if (value == 1)
                    {
                        DdcNative.SetDASHOFF(m_handle);
                        current_value = 0;
                        if (timer1 != null)
                        {
                            timer1.Stop();
                        }
                    }
                    break;
                // cmd_value is a position in PictureMode_ID, and that entry's value is the code
                // passed to Picture_Command; a position with no entry throws. The 3 second wait
                // blocks the calling thread. The cache later stores the position, unlike
                // APP_Link_SetPicture, which stores the code.
                case 44:
                    byte cmd = (byte)Monitor_act.PictureMode_ID[cmd_value].value;
                    Picture_Command(cmd, m_handle);
                    Thread.Sleep(3000);
                    break;

                // ANC toggle kept in Monitor_act.ANC_ON_OFF instead of being read from the
                // monitor. The entry is written back here and again at the end.
                case 133:

                    if (Monitor_act.ANC_ON_OFF == 0)
                    {
                        ANC_Set_ON(Monitor_act);
                        Monitor_act.ANC_ON_OFF = 1;
                        MonitorDev[Monitor_act_Index] = Monitor_act;
                    }
                    else
                    {
                        ANC_Set_OFF(Monitor_act);
                        Monitor_act.ANC_ON_OFF = 0;
                        MonitorDev[Monitor_act_Index] = Monitor_act;
                    }
                    current_value = Convert.ToByte(Monitor_act.ANC_ON_OFF);
                    break;
                // Toggles by reading the monitor: a reading of 1 turns EagleEye off and anything
                // else turns it on. current_value stays 0.
                case 57:
                    if (1 == DdcNative.GetEagleEye(m_handle))
                    {
                        DdcNative.SetEagleEyeOFF(m_handle);
                    }
                    else
                    {
                        DdcNative.SetEagleEyeON(m_handle);
                    }
                    break;

                // Same pattern for night vision, with the state read through GetNightVision.
                case 73:
                    if (1 == DdcNative.GetNightVision(m_handle))
                    {
                        DdcNative.SetNightVisionOFF(m_handle);
                    }
                    else
                    {
                        DdcNative.SetNightVisionON(m_handle);
                    }
                    break;
            }
            // Only the first matching entry is updated. For toggles such as id 10 or 57, cmd_value
            // is still what the caller passed, so the cache holds that value rather than the new
            // state.
            if(Monitor_act.monitor_ddc!=null)
            { 
            for (int i=0;i<Monitor_act.monitor_ddc.Count;i++)
                {
                    if (Monitor_act.monitor_ddc[i].ItemID == id)
                    {
                        DdcCiFeature temp = new DdcCiFeature();
                        temp = Monitor_act.monitor_ddc[i];
                        temp.current = cmd_value;
                        Monitor_act.monitor_ddc[i] = temp;
                        break;
                    }

                }
            }
            // Writes the possibly changed entry back so MonitorDev sees the new cache.
            MonitorDev[Monitor_act_Index] = Monitor_act;

            return current_value;
        }

        /// <summary>
        /// Applies the picture mode at position cmd_value of PictureMode_ID to monitor num, which
        /// need not be Monitor_act_Index. It then stores the mode code itself as current in the
        /// entry with ItemID 44. Unlike the id 44 hotkey, there is no wait after the command.
        /// </summary>
        public void APP_Link_SetPicture(int num, int cmd_value)
        {
            All_Monitor Monitor_act = new All_Monitor();
            Monitor_act = MonitorDev[num];
            DdcNative.Monitor_Handle m_handle = HandleConvert(Monitor_act);
            byte cmd = (byte)Monitor_act.PictureMode_ID[cmd_value].value;
            Picture_Command(cmd, m_handle);

            if (Monitor_act.monitor_ddc != null)
            {
                for (int i = 0; i < Monitor_act.monitor_ddc.Count; i++)
                {
                    if (Monitor_act.monitor_ddc[i].ItemID == 44)
                    {
                        DdcCiFeature temp = new DdcCiFeature();
                        temp = Monitor_act.monitor_ddc[i];
                        temp.current = cmd;
                        Monitor_act.monitor_ddc[i] = temp;
                        break;
                    }

                }
            }
            MonitorDev[num] = Monitor_act;
        }

        /// <summary>
        /// Only id 132 does anything: it reads the rotation, returns it, and puts a new
        /// DdcCiFeature holding only that reading as current at position 74 of monitor_ddc,
        /// replacing whatever was there. Other ids return 0. The rotation is read twice, once for
        /// the return value and once for the stored entry.
        /// </summary>
        public ushort GetMonitorFunc(int id)
        {
            ushort value = 0;
            All_Monitor Monitor_act = new All_Monitor();
            Monitor_act = MonitorDev[Monitor_act_Index];
            DdcNative.Monitor_Handle m_handle = HandleConvert(Monitor_act);
            List<DdcCiFeature> temp = new List<DdcCiFeature>();
                temp = Monitor_act.monitor_ddc;

            DdcCiFeature item = new DdcCiFeature();

            if (id == 132)
            {
                value = DdcNative.GetRotate(m_handle);
                item.current = DdcNative.GetRotate(m_handle);
                temp[74] = item;
            }
            return value;
        }

        /// <summary>
        /// Applies the timer mode in extra_cmd to the active monitor and records it in
        /// game_timer_up_down for the id 38 hotkey. Its signature fits BackgroundWorker.DoWork, so
        /// on a worker thread the 200 ms gaps do not block the UI. 0 switches the timer off, 1
        /// counts up from zero, and 2 counts down from game_H_value and game_L_value; other values
        /// only change game_timer_up_down.
        /// </summary>
        public void setfunc(object sender, DoWorkEventArgs e)
        {
            All_Monitor Monitor_act = new All_Monitor();
            Monitor_act = MonitorDev[Monitor_act_Index];
            DdcNative.Monitor_Handle m_handle = HandleConvert(Monitor_act);

            byte value = (byte)extra_cmd;

            game_timer_up_down = extra_cmd;
            if (extra_cmd == 0)
            {
                DdcNative.SetGamingTimerOFF(m_handle);
            }
            else if (value == 1)
            {
                // For the listed models, the pause and continue around the reprogramming are left
                // out. Other models are paused first and continued after.
                if (Monitor_act.Soc_model == "GS27Q X" || Monitor_act.Soc_model == "GS27Q" || Monitor_act.Soc_model == "GS27QA" || Monitor_act.Soc_model == "GS27FA" || Monitor_act.Soc_model == "GS27QXA" || Monitor_act.Soc_model == "G34WQCP" || Monitor_act.Soc_model == "GS27U" || Monitor_act.Soc_model == "GS27QXA" || Monitor_act.Soc_model == "GS32QA")
                { }
                else
                {
                    DdcNative.SetGamingTimerPause(m_handle);
                }
                
                Thread.Sleep(200);
                DdcNative.SetGamingTimer(m_handle, 0, 0);
                Thread.Sleep(200);
                DdcNative.SetGamingTimerUP(m_handle);
                Thread.Sleep(200);

                if (Monitor_act.Soc_model == "GS27Q X" || Monitor_act.Soc_model == "GS27Q" || Monitor_act.Soc_model == "GS27QA" || Monitor_act.Soc_model == "GS27FA" || Monitor_act.Soc_model == "GS27QXA" || Monitor_act.Soc_model == "G34WQCP" || Monitor_act.Soc_model == "GS27U" || Monitor_act.Soc_model == "GS27QXA")
                {
                }
                else
                {
                    DdcNative.SetGamingTimerContinue(m_handle);
                }
            }
            else if (value == 2)
            {
                if (Monitor_act.Soc_model == "GS27Q X" || Monitor_act.Soc_model == "GS27Q" || Monitor_act.Soc_model == "GS27QA" || Monitor_act.Soc_model == "GS27FA" || Monitor_act.Soc_model == "GS27QXA" || Monitor_act.Soc_model == "G34WQCP" || Monitor_act.Soc_model == "GS27U" || Monitor_act.Soc_model == "GS27QXA" || Monitor_act.Soc_model == "GS32QA")
                { }
                else
                {
                    DdcNative.SetGamingTimerPause(m_handle);
                }
                Thread.Sleep(200);
                // When both parts are zero, the countdown starts from 5 and 0 instead.
                if (game_H_value == 0 && game_L_value == 0)
                {
                    game_H_value = 5;
                    game_L_value = 0;
                }
                DdcNative.SetGamingTimer(m_handle, game_H_value, game_L_value);
                Thread.Sleep(200);
                DdcNative.SetGamingTimerDOWN(m_handle);
                Thread.Sleep(200);

                if (Monitor_act.Soc_model == "GS27Q X" || Monitor_act.Soc_model == "GS27Q" || Monitor_act.Soc_model == "GS27QA" || Monitor_act.Soc_model == "GS27FA" || Monitor_act.Soc_model == "GS27QXA" || Monitor_act.Soc_model == "G34WQCP" || Monitor_act.Soc_model == "GS27U" || Monitor_act.Soc_model == "GS27QXA")
                {
                }
                else
                {
                    DdcNative.SetGamingTimerContinue(m_handle);
                }
            }
        }
        /// <summary>
        /// 1 means counting up and 2 means counting down, as set by setfunc and read by the id 38
        /// hotkey. game_H_value and game_L_value are the two bytes passed to SetGamingTimer for a
        /// countdown.
        /// </summary>
        public int game_timer_up_down;
        public byte game_H_value, game_L_value;
        public IntPtr Wnd_Handle;
        static string Soc_Model;
    }

}
