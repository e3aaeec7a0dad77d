/*
 * Backs a drop-down of three action entries. The view binds ActionGroup and ActionIndex, and
 * running DropDownCloseCommand broadcasts the chosen index through FusionEventAggregator under the
 * addActionItem command number, as a decimal string: choosing Mouse sends "1". The constructor
 * subscribes to the aggregator's static OnMessageTransmitted event. On a changeMacroLanguage
 * message the entries are replaced with the first three FusionService.macrocenterTitles strings
 * and the index returns to 0.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Media3D;
using ucNotebook.Service;

namespace ucNotebook.ViewModels
{
    public class ActionViewModel : INotifyPropertyChanged
    {
        #region 公共属性
        // Index
        private int _actionIndex;

        public int ActionIndex
        {
            get { return _actionIndex; }
            set
            {
                if (_actionIndex != value)
                {
                    _actionIndex = value;
                    OnPropertyChange("ActionIndex");
                }
            }
        }

        // Values
        private ObservableCollection<Data> _actionGroup = new ObservableCollection<Data>();
        public ObservableCollection<Data> ActionGroup
        {
            get
            {
                return _actionGroup;
            }
            set
            {
                _actionGroup = value;
                OnPropertyChange("ActionGroup");
            }
        }

        // Command
        public RelayCommand DropDownCloseCommand { get; private set; }

        #endregion

        #region 构造函数
        public ActionViewModel()
        {
            // 添加三组数据，实际项目中有后台开发完成
            this._actionGroup.Add(new Data() { Name = "Keyboard" });
            this._actionGroup.Add(new Data() { Name = "Mouse" });
            this._actionGroup.Add(new Data() { Name = "Position" });

            // 将下拉执行命令赋值
            this.DropDownCloseCommand = new RelayCommand(addActionItem);

            // 初始化Index
            this._actionIndex = 0;

            // The handler receives every message broadcast by any sender, so it must filter on the
            // command number itself.
            FusionEventAggregator.OnMessageTransmitted += OnMessageReceived;
        }

        private void OnMessageReceived(string message, string data, string data2)
        {
            // message carries the command number as text; Convert.ToInt32 throws FormatException
            // for non-numeric text and returns 0 for null.
            if (Convert.ToInt32(message) == (int)CmdChecker.changeMacroLanguage)
            {
                // Clearing first empties the old collection, which a view may still be bound to,
                // until the ActionGroup notification below makes it rebind to the new list.
                this._actionGroup.Clear();
                this._actionGroup = new ObservableCollection<Data> {
                            new Data() { Name = FusionService.macrocenterTitles[0] },
                        new Data() { Name = FusionService.macrocenterTitles[1] },
                    new Data() { Name = FusionService.macrocenterTitles[2] }};
                OnPropertyChange("ActionGroup");

                // 初始化Index
                this._actionIndex = 0;
                // Raised by hand after the field write above, because the ActionIndex setter would
                // stay silent when the index was already 0.
                this.OnPropertyChange("ActionIndex");
            }
        }
        #endregion

        #region 公共函数
        private void addActionItem()
        {
            FusionEventAggregator.BroadCast(((int)CmdChecker.addActionItem).ToString(), this._actionIndex.ToString(), null);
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

    // Datamodel
    public class Data
    {
        public string Name { get; set; }

        public Data()
        {
        }
    }
}
