/*
 * Keeps a combo box list of macros in step with the macro store and publishes the chosen macro to
 * shared service state. The constructor and every Macro_Set broadcast rebuild MacroGroup from
 * FusionMacroService._Macros, and the broadcast also resets the selection to the first entry. When
 * the drop-down closes, the command finds the entry at MacroIndex, writes its name and id into
 * FusionService, and broadcasts Macro_RefreshSmallTen with that index.
 */
using KeyboardDomainLogic;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class MacroComboBoxViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Position of the selected entry in MacroGroup, bound to the combo box; -1 means no entry
        /// is selected.
        /// </summary>
        private int _macroIndex;

        public ObservableCollection<Student> MacroGroup
        {
            get
            {
                return _macroGroup;
            }
            set
            {
                _macroGroup = value;
                this.OnPropertyChange("MacroGroup");
            }
        }
        public int MacroIndex
        {
            get
            {
                return _macroIndex;
            }
            set
            {
                if (_macroIndex != value)
                {
                    _macroIndex = value;
                    this.OnPropertyChange("MacroIndex");
                }
            }
        }
        public RelayCommand DropDownCloseCommand { get; private set; }
        private ObservableCollection<Student> _macroGroup = new ObservableCollection<Student>();
        public MacroComboBoxViewModel()
        {
            GetMacroList();
            DropDownCloseCommand = new RelayCommand(addMacroItem);
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
        }
        private void OnMessageReceived(string message, string message2, string message3)
        {
            // 收到廣播刷新巨集列表
            if (Convert.ToInt32(message) == (int)DialogType.Macro_Set)
            {
                GetMacroList();
                // Writes the field and raises the change unconditionally, so the binding is pushed
                // back to the first entry even when the index was already 0, a case in which the
                // setter would stay silent.
                _macroIndex = 0;
                this.OnPropertyChange("MacroIndex");
            }
        }

        private void addMacroItem()
        {
            int i = 0;
            if (_macroIndex != -1)//ComboBox 改變了
            {
                
                // Walks the collection counting positions until it reaches the selected one; for
                // example index 2 with three entries picks the third, and an index past the end
                // matches nothing, so no broadcast is sent.
                foreach (Student _macro in _macroGroup)
                {
                    if (i == _macroIndex)
                    {
                        FusionService.myMacroName = _macro.Name;
                        FusionService.myMacroId = _macro.Age;
                        FusionEventAggregator.BroadCast(((int)DialogType.Macro_RefreshSmallTen).ToString(), _macroIndex.ToString(), null);
                        break;
                    }
                    i++;
                }
            }
        }
        private void GetMacroList()
        {
            // The path is relative, so it is resolved against the process's current directory;
            // without the file the existing list is kept as it is.
            if (!File.Exists("MacroDB.xml"))
            {
                return;
            }
            ParserTool.ClearMacros();
            _macroGroup.Clear();
            ParserTool.PopulateMacros();
            foreach (HotkeyMacroDateTime macro in FusionMacroService._Macros)
            {
                // Title becomes Name and Id becomes Age, the pair that addMacroItem later copies
                // into FusionService.
                _macroGroup.Add(new Student { Name = macro.Title, Age = macro.Id });
            }
            this.OnPropertyChange("MacroGroup");
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
