/*
 * Backs a delay drop-down with two fixed entries, 160 ms and 250 ms. When DropDownCloseCommand
 * runs, the selected index is turned into a millisecond string stored in
 * FusionService.myMacroDelayTime. The index is then broadcast through FusionEventAggregator under
 * the addDelaytime command number, by which time the shared field already holds the new delay.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class DelayViewModel : INotifyPropertyChanged
    {
        #region 公共属性
        // Index
        private int _delayIndex;

        public int DelayIndex
        {
            get { return _delayIndex; }
            set
            {
                if (_delayIndex != value)
                {
                    _delayIndex = value;
                    OnPropertyChange("DelayIndex");
                }
            }
        }

        // Values
        private ObservableCollection<Data> _delayGroup = new ObservableCollection<Data>();
        public ObservableCollection<Data> DelayGroup
        {
            get
            {
                return _delayGroup;
            }
            set
            {
                _delayGroup = value;
                OnPropertyChange("DelayGroup");
            }
        }

        // Command
        public RelayCommand DropDownCloseCommand { get; private set; }

        #endregion

        #region 构造函数
        public DelayViewModel()
        {
            // 添加两组数据，实际项目中有后台开发完成
            this._delayGroup.Add(new Data() { Name = "160 ms" });
            // Entry order must match the mapping in addDelayItem: position 0 is 160 ms and
            // position 1 is 250 ms.
            this._delayGroup.Add(new Data() { Name = "250 ms" });

            // 将下拉执行命令赋值
            this.DropDownCloseCommand = new RelayCommand(addDelayItem);

            // 初始化Index
            this._delayIndex = 0;
        }
        #endregion

        #region 公共函数
        private void addDelayItem()
        {
            // Index 0 stores "160" and index 1 stores "250". Any other index leaves the stored
            // delay as it was, but that index is still broadcast below.
            if (this._delayIndex == 0)
            {
                FusionService.myMacroDelayTime = "160";
            }
            else if (this._delayIndex == 1)
            {
                FusionService.myMacroDelayTime = "250";
            }
            // The field is written before this call, so anything reading myMacroDelayTime once the
            // broadcast is sent sees the new value.
            FusionEventAggregator.BroadCast(((int)CmdChecker.addDelaytime).ToString(), this._delayIndex.ToString(), null);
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
