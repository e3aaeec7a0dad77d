/*
 * Backs a hotkey drop-down of four fixed key-combination entries. Running DropDownCloseCommand
 * broadcasts the bound HotkeyIndex through FusionEventAggregator under the addHotkey command
 * number. changHotkey sends the same command with an index chosen by the caller, so other code can
 * pick an entry without touching HotkeyIndex. The class subscribes to no aggregator messages, so
 * its entries keep their fixed text.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class HotkeyViewModel : INotifyPropertyChanged
    {
        #region 公共属性
        // Values
        private ObservableCollection<ProfileData> _hotkeyGroup = new ObservableCollection<ProfileData>();
        public ObservableCollection<ProfileData> HotkeyGroup
        {
            get
            {
                return _hotkeyGroup;
            }
            set
            {
                _hotkeyGroup = value;
                OnPropertyChange("HotkeyGroup");
            }
        }

        // Index
        private int _hotkeyIndex;
        public int HotkeyIndex
        {
            get { return _hotkeyIndex; }
            set
            {
                if (_hotkeyIndex != value)
                {
                    _hotkeyIndex = value;
                    OnPropertyChange("HotkeyIndex");
                }
            }
        }

        private bool isInit;

        // Command
        public RelayCommand DropDownCloseCommand { get; private set; }

        #endregion

        #region 构造函数
        public HotkeyViewModel()
        {
            // 添加四组数据，实际项目中有后台开发完成
            this._hotkeyGroup.Add(new ProfileData() { Name = "CTRL+F9", ProfileId = string.Empty, CanSee = 1 });
            // Every entry carries an empty ProfileId and CanSee 1; only Name differs. Position in
            // this list is the index that gets broadcast, so CTRL+F9, added above, is 0.
            this._hotkeyGroup.Add(new ProfileData() { Name = "CTRL+C", ProfileId = string.Empty, CanSee = 1 });
            this._hotkeyGroup.Add(new ProfileData() { Name = "CTRL+SHIFT", ProfileId = string.Empty, CanSee = 1 });
            this._hotkeyGroup.Add(new ProfileData() { Name = "CTRL+ALT", ProfileId = string.Empty, CanSee = 1 });

            // 初始化default
            this._hotkeyIndex = 0;

            // 将下拉执行命令赋值
            this.DropDownCloseCommand = new RelayCommand(addHotkeyItem);
        }
        #endregion

        #region 公共函数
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

        #region 公共函数
        private void addHotkeyItem()
        {
            // Sends the field, which the HotkeyIndex setter keeps in step with the view's
            // selection; the third argument is null.
            FusionEventAggregator.BroadCast(((int)CmdChecker.addHotkey).ToString(), this._hotkeyIndex.ToString(), null);
        }
        #endregion

        #region 公共函数
        /// <summary>
        /// myIndex is sent as a decimal string without a range check against the four entries, and
        /// HotkeyIndex and the view's selection are left unchanged.
        /// </summary>
        public void changHotkey(int myIndex)
        {
            FusionEventAggregator.BroadCast(((int)CmdChecker.addHotkey).ToString(), myIndex.ToString(), null);
        }
        #endregion
    }
}
