/*
 * Backs the shortcut drop-down, an eleven-entry list of window and media actions. Running
 * DropDownCloseCommand broadcasts the selected index through FusionEventAggregator under the
 * switchSCKeySelection command number. On a changelanguage message from the aggregator's static
 * event, the list is rebuilt from entries 3 to 13 of FusionService.kbtoolTitles and the index
 * returns to 0. Each action must therefore sit at the same position in the English list here and
 * in the translated titles.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class KbShortcutComboBoxViewModel : INotifyPropertyChanged
    {
        #region 公共属性
        // Values
        private ObservableCollection<ProfileData> _shortcutGroup = new ObservableCollection<ProfileData>();
        public ObservableCollection<ProfileData> ShortcutGroup
        {
            get
            {
                return _shortcutGroup;
            }
            set
            {
                _shortcutGroup = value;
                OnPropertyChange("ShortcutGroup");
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
        public KbShortcutComboBoxViewModel()
        {
            // 添加十一组数据，实际项目中有后台开发完成
            _shortcutGroup.Add(new ProfileData() { Name = "Minimize", ProfileId = string.Empty, CanSee = 1 });
            // Entry order fixes what each broadcast index refers to: Minimize, added above, is 0,
            // Maximize is 1, and so on to Next at 10. Inserting or reordering entries shifts every
            // later index.
            _shortcutGroup.Add(new ProfileData() { Name = "Maximize", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Zoomin", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Zoomout", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Close program", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Magnifier", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Desktop", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Previous windows", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Play/Pause", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Previous", ProfileId = string.Empty, CanSee = 1 });
            _shortcutGroup.Add(new ProfileData() { Name = "Next", ProfileId = string.Empty, CanSee = 1 });
            // 初始化Index和默认值
            this._selectIndex = 0;

            // 将下拉执行命令赋值
            this.DropDownCloseCommand = new RelayCommand(switchSelection);

            // Subscribing in the constructor makes each instance react to language changes from
            // the moment it is built.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            // The check shares the changelanguage number with the key-mode drop-down, so one
            // broadcast relabels both lists.
            if (Convert.ToInt32(message) == (int)CmdChecker.changelanguage)
            {
                // kbtoolTitles[3] replaces Minimize and kbtoolTitles[13] replaces Next, 11 entries
                // in all. The array needs at least 14 strings; with fewer, the indexer throws
                // after Clear has already emptied the current list.
                this._shortcutGroup.Clear();
                this._shortcutGroup = new ObservableCollection<ProfileData> {
                        new ProfileData() { Name = FusionService.kbtoolTitles[3], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[4], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[5], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[6], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[7], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[8], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[9], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[10], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[11], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[12], ProfileId = string.Empty, CanSee = 1 },
                    new ProfileData() { Name = FusionService.kbtoolTitles[13], ProfileId = string.Empty, CanSee = 1 }};
                OnPropertyChange("ShortcutGroup");

                // 初始化Index
                this._selectIndex = 0;
                // The index was reset through the field, so raising the change explicitly moves
                // the view back to the first entry even if it was already on 0.
                this.OnPropertyChange("SelectIndex");
            }
        }
        #endregion

        #region 公共函数
        /// <summary>
        /// Communicate with backend
        /// </summary>
        private void switchSelection()
        {
            // With Next selected the data argument is "10"; the third argument is always null.
            FusionEventAggregator.BroadCast(((int)CmdChecker.switchSCKeySelection).ToString(), this._selectIndex.ToString(), null);
        }

        /// <summary>
        /// 当属性发生改变时，通知调用者更新绑定值
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The collection swap and index reset above reach the view only through this call; with no
        /// subscribers the event is null and nothing is raised.
        /// </summary>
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
