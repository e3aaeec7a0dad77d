using KeyboardDomainLogic;
using Helpers = KeyboardDomainLogic.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using ucNotebook.Global;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    /// <summary>
    /// The macro page: records key steps, adds hotkeys, delays and saved macros to the list, and
    /// saves the macro into MacroDB.xml (root Company; Macro elements with an ID attribute and
    /// Name, Mode and Data), which the macro lists and the keyboard tool read. Data is the macro
    /// content as the firmware holds it, in hex: 00 01, then two bytes a step: 01 and 81 press
    /// and release a key (HID usage), 00 waits a number of 10 ms.
    /// </summary>
    public class MacroCenterPageViewModel : INotifyPropertyChanged
    {
        private const string MacroFile = "MacroDB.xml";
        private const int MaxContent = 192;
        private const string Icons = "pics\\action\\macro-rec\\";

        private readonly ViewModel_To_Ui_Plus_Interface myView;
        private IGetSetData nbMain;
        private string editId = string.Empty;
        private readonly List<int> keysDown = new List<int>();
        private readonly Stopwatch lastStep = new Stopwatch();
        private MacroDetail waitingKey;

        public ObservableCollection<MacroDetail> MacroDetails { get; } = new ObservableCollection<MacroDetail>();

        private string _macroName = string.Empty;
        public string MacroName { get { return _macroName; } set { _macroName = value; OnPropertyChange("MacroName"); } }

        /// <summary>The play mode saved with the macro, the key-matrix type: 3 one time, 4 toggle, 10 repeat while holding.</summary>
        private string _macroMode = "3";
        public string MacroMode { get { return _macroMode; } set { _macroMode = value; OnPropertyChange("MacroMode"); } }

        private bool _delayAuto = true;
        public bool DelayAuto { get { return _delayAuto; } set { _delayAuto = value; OnPropertyChange("DelayAuto"); } }

        private string _delayTime = "100";
        public string DelayTime { get { return _delayTime; } set { _delayTime = value; OnPropertyChange("DelayTime"); } }

        private bool _recordKeyboard = true;
        public bool RecordKeyboard { get { return _recordKeyboard; } set { _recordKeyboard = value; OnPropertyChange("RecordKeyboard"); } }

        private bool _isRecording;
        public bool IsRecording { get { return _isRecording; } set { _isRecording = value; OnPropertyChange("IsRecording"); } }

        public RelayCommand NewCommand { get; private set; }
        public RelayCommand ImportCommand { get; private set; }
        public RelayCommand<string> ModeCommand { get; private set; }
        public RelayCommand<string> DelayModeCommand { get; private set; }
        public RelayCommand KeyboardCommand { get; private set; }
        public RelayCommand RecordCommand { get; private set; }
        public RelayCommand StopCommand { get; private set; }
        public RelayCommand ClearAllCommand { get; private set; }
        public RelayCommand ApplyCommand { get; private set; }

        public MacroCenterPageViewModel(ViewModel_To_Ui_Plus_Interface view)
        {
            myView = view;
            NewCommand = new RelayCommand(NewMacro);
            ImportCommand = new RelayCommand(ImportMacro);
            ModeCommand = new RelayCommand<string>(mode => MacroMode = mode);
            DelayModeCommand = new RelayCommand<string>(mode => DelayAuto = mode == "auto");
            KeyboardCommand = new RelayCommand(() => RecordKeyboard = !RecordKeyboard);
            RecordCommand = new RelayCommand(StartRecord);
            StopCommand = new RelayCommand(StopRecord);
            ClearAllCommand = new RelayCommand(() => MacroDetails.Clear());
            ApplyCommand = new RelayCommand(SaveMacro);
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
        }

        /// <summary>NB_Controler, which tells the selected tab; keys are taken only while the macro tab is shown.</summary>
        public void setNbMain(IGetSetData o)
        {
            nbMain = o;
        }

        /// <summary>A key went down in the window: it fills the key step that waits for one, or is recorded.</summary>
        public void MyHotKeyManager_LocalHotKeyPressed()
        {
            if (nbMain != null && nbMain.GetData(string.Empty) != ((int)TABPage.Macro).ToString()) return;
            List<int> down = KeysDownNow();
            if (waitingKey != null)
            {
                int index = MacroDetails.IndexOf(waitingKey);
                waitingKey = null;
                if (index < 0 || down.Count == 0) return;
                MacroDetails.RemoveAt(index);
                MacroDetails.Insert(index, KeyStep(0x01, down[down.Count - 1]));
                MacroDetails.Insert(index + 1, KeyStep(0x81, down[down.Count - 1]));
                return;
            }
            if (!IsRecording || !RecordKeyboard) return;
            foreach (int usage in keysDown.ToArray())
            {
                if (!down.Contains(usage)) RecordKey(0x81, usage);
            }
            foreach (int usage in down)
            {
                if (!keysDown.Contains(usage)) RecordKey(0x01, usage);
            }
        }

        private void RecordKey(int type, int usage)
        {
            if (MacroDetails.Count > 0)
            {
                AddDelay(DelayAuto ? (int)lastStep.ElapsedMilliseconds : Number(DelayTime));
            }
            MacroDetails.Add(KeyStep(type, usage));
            if (type == 0x01) keysDown.Add(usage); else keysDown.Remove(usage);
            lastStep.Restart();
        }

        private void StartRecord()
        {
            keysDown.Clear();
            lastStep.Restart();
            IsRecording = true;
            FusionEventAggregator.BroadCast(((int)DialogType.Macro_Starting).ToString(), null, null);
            FusionEventAggregator.BroadCast(((int)DialogType.Macro_DisableWaving).ToString(), null, null);
        }

        /// <summary>Keys still held when the recording stops are released at its end.</summary>
        private void StopRecord()
        {
            foreach (int usage in keysDown.ToArray())
            {
                RecordKey(0x81, usage);
            }
            IsRecording = false;
            FusionEventAggregator.BroadCast(((int)DialogType.Macro_EnableWaving).ToString(), null, null);
        }

        private void NewMacro()
        {
            editId = string.Empty;
            MacroName = string.Empty;
            MacroMode = "3";
            MacroDetails.Clear();
            FusionEventAggregator.BroadCast(((int)DialogType.Macro_Set).ToString(), "0", null);
        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            int code;
            if (!int.TryParse(message, out code)) return;
            if (code == (int)CmdChecker.addHotkey)
            {
                // The hotkeys of the record-hotkey list, in its order: keys go down in order and up in reverse.
                int[][] hotkeys = { new[] { 0xE0, 0x42 }, new[] { 0xE0, 0x06 }, new[] { 0xE0, 0xE1 }, new[] { 0xE0, 0xE2 } };
                int index = Number(data);
                if (index >= hotkeys.Length) return;
                foreach (int usage in hotkeys[index]) MacroDetails.Add(KeyStep(0x01, usage));
                for (int i = hotkeys[index].Length - 1; i >= 0; i--) MacroDetails.Add(KeyStep(0x81, hotkeys[index][i]));
            }
            else if (code == (int)CmdChecker.addActionItem)
            {
                // A keyboard action shows the page's prompt and waits for the next key. The page
                // hands the view model no mouse input, so mouse actions add no step.
                if (data != "0") return;
                waitingKey = new MacroDetail { Text = myView?.SynchData(data) ?? string.Empty, Icon = Icons + "macro-rec_key-in_off.png" };
                MacroDetails.Add(waitingKey);
            }
            else if (code == (int)CmdChecker.addDelaytime)
            {
                AddDelay(Number(FusionService.myMacroDelayTime));
            }
            else if (code == (int)DialogType.Macro_RefreshSmallTen)
            {
                foreach (MacroDetail step in Parse(Helpers.LoadMacroDetailsFromXml(Number(FusionService.myMacroId)))) MacroDetails.Add(step);
            }
            else if (code == (int)DialogType.Macro_Apply)
            {
                LoadMacro(FusionService.myMacroId);
            }
        }

        /// <summary>A saved macro to edit: Apply then saves it under the same ID.</summary>
        private void LoadMacro(string id)
        {
            editId = id;
            MacroName = FusionService.myMacroName;
            string mode = Helpers.LoadModeFromXml(Number(id));
            MacroMode = mode == string.Empty ? "3" : mode;
            MacroDetails.Clear();
            foreach (MacroDetail step in Parse(Helpers.LoadMacroDetailsFromXml(Number(id)))) MacroDetails.Add(step);
        }

        private void ImportMacro()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "xml files (*.xml)|*.xml";
            if (dialog.ShowDialog() != true) return;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(dialog.FileName);
            XmlElement macro = xmlDoc.DocumentElement["Macro"];
            if (macro == null) return;
            editId = string.Empty;
            MacroName = macro["Name"]?.InnerText ?? string.Empty;
            MacroMode = macro["Mode"]?.InnerText ?? "3";
            MacroDetails.Clear();
            foreach (MacroDetail step in Parse(macro["Data"]?.InnerText ?? string.Empty)) MacroDetails.Add(step);
        }

        /// <summary>Writes the macro into MacroDB.xml (a new ID is the highest plus one) and has the macro lists reload.</summary>
        private void SaveMacro()
        {
            if (IsRecording) StopRecord();
            if (MacroName.Trim() == string.Empty || MacroDetails.Count == 0) return;
            XmlDocument xmlDoc = new XmlDocument();
            if (File.Exists(MacroFile)) xmlDoc.Load(MacroFile); else xmlDoc.AppendChild(xmlDoc.CreateElement("Company"));
            XmlElement macro = null;
            int lastId = 0;
            foreach (XmlElement entry in xmlDoc.DocumentElement.SelectNodes("Macro"))
            {
                int id;
                if (int.TryParse(entry.GetAttribute("ID"), out id)) lastId = Math.Max(lastId, id);
                if (entry.GetAttribute("ID") == editId) macro = entry;
            }
            if (macro == null)
            {
                macro = (XmlElement)xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Macro"));
                editId = (lastId + 1).ToString();
                macro.SetAttribute("ID", editId);
            }
            SetField(macro, "Name", MacroName.Trim());
            SetField(macro, "Mode", MacroMode);
            SetField(macro, "Data", Content());
            xmlDoc.Save(MacroFile);
            FusionEventAggregator.BroadCast(((int)DialogType.Macro_Set).ToString(), "1", null);
        }

        private static void SetField(XmlElement entry, string name, string value)
        {
            XmlElement field = entry[name] ?? (XmlElement)entry.AppendChild(entry.OwnerDocument.CreateElement(name));
            field.InnerText = value;
        }

        /// <summary>The steps as firmware content; steps past the size the keyboard tool compares are left out.</summary>
        private string Content()
        {
            StringBuilder content = new StringBuilder("0001");
            foreach (MacroDetail step in MacroDetails)
            {
                if (step.Type < 0 || content.Length + 4 > MaxContent * 2) continue;
                content.Append(step.Type.ToString("X2")).Append(step.Value.ToString("X2"));
            }
            return content.ToString();
        }

        private static IEnumerable<MacroDetail> Parse(string content)
        {
            for (int i = 4; i + 3 < content.Length; i += 4)
            {
                int type = Convert.ToInt32(content.Substring(i, 2), 16);
                int value = Convert.ToInt32(content.Substring(i + 2, 2), 16);
                yield return type == 0x00 ? DelayStep(value) : KeyStep(type, value);
            }
        }

        /// <summary>A wait of more than 2.55 s takes several delay steps; a wait under 10 ms none.</summary>
        private void AddDelay(int ms)
        {
            for (int units = ms / 10; units > 0; units -= 255)
            {
                MacroDetails.Add(DelayStep(Math.Min(units, 255)));
            }
        }

        private static int Number(string text)
        {
            int value;
            return int.TryParse(text, out value) && value > 0 ? value : 0;
        }

        private static MacroDetail DelayStep(int units)
        {
            return new MacroDetail { Type = 0x00, Value = units, Text = (units * 10) + " ms", Icon = Icons + "macro-rec_time_off.png" };
        }

        private static MacroDetail KeyStep(int type, int usage)
        {
            string name = KeyNames.ContainsKey(usage) ? KeyNames[usage] : usage.ToString("X2");
            return new MacroDetail { Type = type, Value = usage, Text = name, Icon = Icons + (type == 0x01 ? "macro-rec_key-in_off.png" : "macro-rec_key-out_off.png") };
        }

        /// <summary>The HID usages of the keys held down now, found from their virtual-key codes.</summary>
        private static List<int> KeysDownNow()
        {
            List<int> down = new List<int>();
            foreach (KeyValuePair<int, int> key in VirtualKeyUsages)
            {
                if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.KeyInterop.KeyFromVirtualKey(key.Key))) down.Add(key.Value);
            }
            return down;
        }

        private static readonly Dictionary<int, int> VirtualKeyUsages = new Dictionary<int, int>();
        private static readonly Dictionary<int, string> KeyNames = new Dictionary<int, string>();

        static MacroCenterPageViewModel()
        {
            for (int i = 0; i < 26; i++) Key(0x41 + i, 0x04 + i, ((char)('A' + i)).ToString());
            for (int i = 1; i <= 9; i++) Key(0x30 + i, 0x1D + i, i.ToString());
            Key(0x30, 0x27, "0");
            for (int i = 0; i < 12; i++) Key(0x70 + i, 0x3A + i, "F" + (i + 1));
            for (int i = 1; i <= 9; i++) Key(0x60 + i, 0x58 + i, "Num " + i);
            int[] vk = { 0x0D, 0x1B, 0x08, 0x09, 0x20, 0xBD, 0xBB, 0xDB, 0xDD, 0xDC, 0xBA, 0xDE, 0xC0, 0xBC, 0xBE, 0xBF, 0x14, 0x2C, 0x91, 0x13,
                0x2D, 0x24, 0x21, 0x2E, 0x23, 0x22, 0x27, 0x25, 0x28, 0x26, 0x90, 0x6F, 0x6A, 0x6D, 0x6B, 0x60, 0x6E, 0xE2, 0x5D,
                0xA2, 0xA0, 0xA4, 0x5B, 0xA3, 0xA1, 0xA5, 0x5C };
            int[] usage = { 0x28, 0x29, 0x2A, 0x2B, 0x2C, 0x2D, 0x2E, 0x2F, 0x30, 0x31, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x46, 0x47, 0x48,
                0x49, 0x4A, 0x4B, 0x4C, 0x4D, 0x4E, 0x4F, 0x50, 0x51, 0x52, 0x53, 0x54, 0x55, 0x56, 0x57, 0x62, 0x63, 0x64, 0x65,
                0xE0, 0xE1, 0xE2, 0xE3, 0xE4, 0xE5, 0xE6, 0xE7 };
            string[] name = { "Enter", "Esc", "Backspace", "Tab", "Space", "-", "=", "[", "]", "\\", ";", "'", "`", ",", ".", "/", "Caps Lock", "Print Screen", "Scroll Lock", "Pause",
                "Insert", "Home", "Page Up", "Delete", "End", "Page Down", "Right", "Left", "Down", "Up", "Num Lock", "Num /", "Num *", "Num -", "Num +", "Num 0", "Num .", "\\ (ISO)", "Menu",
                "Left Ctrl", "Left Shift", "Left Alt", "Left Win", "Right Ctrl", "Right Shift", "Right Alt", "Right Win" };
            for (int i = 0; i < vk.Length; i++) Key(vk[i], usage[i], name[i]);
        }

        private static void Key(int virtualKey, int usage, string name)
        {
            VirtualKeyUsages[virtualKey] = usage;
            KeyNames[usage] = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>One line of the macro page's step list. Type is -1 for a key step still waiting for its key.</summary>
    public class MacroDetail
    {
        public int Type { get; set; } = -1;
        public int Value { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
    }
}
