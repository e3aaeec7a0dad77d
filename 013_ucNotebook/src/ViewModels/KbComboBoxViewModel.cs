/*
 * Backs the drop-down that picks a key mode from three entries, DEFAULT, SHORTCUT and MACRO, until
 * a language change relabels them. Running DropDownCloseCommand broadcasts the selected index
 * through FusionEventAggregator under the switchSelection command number. The model also listens
 * on the aggregator's static OnMessageTransmitted event. On a changelanguage message it swaps in
 * entries 0 to 2 of FusionService.kbtoolTitles and resets the index to 0. The shortcut drop-down
 * model reads entries 3 to 13 of the same array on the same message.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ucNotebook.Model;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class KbComboBoxViewModel : INotifyPropertyChanged
    {
        #region 公共属性
        // Values
        private ObservableCollection<ProfileData> _selectGroup = new ObservableCollection<ProfileData>();
        public ObservableCollection<ProfileData> SelectGroup
        {
            get
            {
                return _selectGroup;
            }
            set
            {
                _selectGroup = value;
                OnPropertyChange("SelectGroup");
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
        public KbComboBoxViewModel()
        {
            // 添加三组数据，实际项目中有后台开发完成
            _selectGroup.Add(new ProfileData() { Name = "DEFAULT", ProfileId = string.Empty, CanSee = 1 });
            _selectGroup.Add(new ProfileData() { Name = "SHORTCUT", ProfileId = string.Empty, CanSee = 1 });
            _selectGroup.Add(new ProfileData() { Name = "MACRO", ProfileId = string.Empty, CanSee = 1 });
            // 初始化Index和默认值
            this._selectIndex = 0;

            // 将下拉执行命令赋值
            this.DropDownCloseCommand = new RelayCommand(switchSelection);

            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            // Only changelanguage is handled; the changeMacroLanguage number used by the action
            // drop-down is ignored here. A non-numeric message makes Convert.ToInt32 throw.
            if (Convert.ToInt32(message) == (int)CmdChecker.changelanguage)
            {
                // Clearing first leaves a view still bound to the old instance empty until the
                // SelectGroup notification points it at the new three-item list. kbtoolTitles
                // needs at least three strings, or the indexer throws after the clear.
                this._selectGroup.Clear();
                this._selectGroup = new ObservableCollection<ProfileData> {
                        new ProfileData() { Name = FusionService.kbtoolTitles[0], ProfileId = string.Empty, CanSee = 1 },
                        new ProfileData() { Name = FusionService.kbtoolTitles[1], ProfileId = string.Empty, CanSee = 1 },
                    new ProfileData() { Name = FusionService.kbtoolTitles[2], ProfileId = string.Empty, CanSee = 1 }};
                OnPropertyChange("SelectGroup");

                // 初始化Index
                this._selectIndex = 0;
                // The index was reset through the field, so raising the change by hand makes the
                // view return to the first entry even if it was already on 0.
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
            // With MACRO selected, this sends "2" as the data argument and null as the third.
            FusionEventAggregator.BroadCast(((int)CmdChecker.switchSelection).ToString(), this._selectIndex.ToString(), null);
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
