/*
 * Backs the macro drop-down, whose entries come from MacroDB.xml rather than fixed text.
 * GetMacroList reloads macros through ParserTool and has FusionMacroService refill its shared
 * numbers list. It then copies each string into MacrosGroup and resets the index to 0.
 * GetMacroList runs whenever a changeMacroList message arrives on FusionEventAggregator, and it is
 * public, so it can also be called directly. Running DropDownCloseCommand broadcasts the selected
 * index under switchMacroSelection, and until the first successful load the list is empty.
 */
using KeyboardDomainLogic;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class KbMacroComboBoxViewModel : INotifyPropertyChanged
    {
        #region 公共属性
        // Values
        private ObservableCollection<ProfileData> _macrosGroup = new ObservableCollection<ProfileData>();
        public ObservableCollection<ProfileData> MacrosGroup
        {
            get
            {
                return _macrosGroup;
            }
            set
            {
                _macrosGroup = value;
                OnPropertyChange("MacrosGroup");
            }
        }

        // Index
        private int _selectIndex;
        public int SelectIndex
        {
            get { return _selectIndex; }
            set
            {
                if (_selectIndex != value)
                {
                    _selectIndex = value;
                    OnPropertyChange("SelectIndex");
                }
            }
        }

        // Command
        public RelayCommand DropDownCloseCommand { get; private set; }

        #endregion

        #region 构造函数
        public KbMacroComboBoxViewModel()
        {
            // 将下拉执行命令赋值
            this.DropDownCloseCommand = new RelayCommand(switchSelection);

            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
        }

        private void OnMessageReceived(string message, string message2, string message3)
        {
            if (Convert.ToInt32(message) == (int)CmdChecker.changeMacroList)
            {
                GetMacroList();
            }
        }
        #endregion

        #region 公共函数
        public void GetMacroList()
        {
            // The relative name is resolved against the current working directory. If the file is
            // absent, the existing entries and index stay as they were.
            if (!File.Exists("MacroDB.xml"))
            {
                return;
            }
            ParserTool.ClearMacros();
            ParserTool.PopulateMacros();
            // numbers is shared static state; clearing it before GetList means the loop below
            // copies only what GetList adds on this call.
            FusionMacroService.numbers.Clear();
            FusionMacroService.GetList();
            // The same collection instance is refilled rather than replaced, so bindings keep
            // their reference and ObservableCollection notifies the view of each clear and add.
            this._macrosGroup.Clear();
            foreach (var s in FusionMacroService.numbers)
            {
                this._macrosGroup.Add(new ProfileData() { Name = s, ProfileId = string.Empty, CanSee = 1 });
            }
            // 初始化Index和默认值
            this._selectIndex = 0;

            this.OnPropertyChange("MacrosGroup");
            // The index was set through the field, so this notification fires even when the index
            // was already 0 and the setter would have stayed silent.
            this.OnPropertyChange("SelectIndex");
        }

        /// <summary>
        /// Communicate with backend
        /// </summary>
        private void switchSelection()
        {
            FusionEventAggregator.BroadCast(((int)CmdChecker.switchMacroSelection).ToString(), this._selectIndex.ToString(), null);
        }

        /// <summary>
        /// 当属性发生改变时，通知调用者更新绑定值
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
