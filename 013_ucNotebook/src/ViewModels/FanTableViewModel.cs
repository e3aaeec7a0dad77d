/*
 * Holds sixteen numbered pairs of integers, MyX/MyY through MyX16/MyY16, for a view to bind to,
 * plus the INotifyPropertyChanged plumbing. None of the setters raises PropertyChanged; each only
 * stores a value that differs from the current one. A bound view therefore sees a value set from
 * code only when OnPropertyChange is called with that property's name. There is no constructor or
 * field initializer, so every value starts at 0, and no setter clamps or checks range.
 */
using System.ComponentModel;

namespace ucNotebook.ViewModels
{
    public class FanTableViewModel : INotifyPropertyChanged
    {
        #region Fan Speed Data

        /// <summary>
        /// Pair 1 carries no number suffix; pairs 2 to 16 end in their number, so pair n is MyXn
        /// and MyYn.
        /// </summary>
        private int _myX;
        public int MyX
        {
            get
            {
                return this._myX;
            }
            set
            {
                // The inequality test only skips writing an equal value. Since no event is raised
                // in either case, assigning the same number twice has no extra effect.
                if (_myX != value)
                {
                    _myX = value;
                }
            }
        }

        /// <summary>
        /// Stored in its own field, so setting MyY never changes MyX, and nothing keeps the two in
        /// step.
        /// </summary>
        private int _myY;
        public int MyY
        {
            get
            {
                return this._myY;
            }
            set
            {
                if (_myY != value)
                {
                    _myY = value;
                }
            }
        }

        /// <summary>
        /// Pair 2. A two-way binding that writes MyX2 updates the field, but other controls bound
        /// to MyX2 are not refreshed until OnPropertyChange("MyX2") is called.
        /// </summary>
        private int _myX2;
        public int MyX2
        {
            get
            {
                return this._myX2;
            }
            set
            {
                if (_myX2 != value)
                {
                    _myX2 = value;
                }
            }
        }

        private int _myY2;
        public int MyY2
        {
            get
            {
                return this._myY2;
            }
            set
            {
                if (_myY2 != value)
                {
                    _myY2 = value;
                }
            }
        }

        /// <summary>
        /// Pair 3. A pair that has never been set reads 0 through both getters.
        /// </summary>
        private int _myX3;
        public int MyX3
        {
            get
            {
                return this._myX3;
            }
            set
            {
                if (_myX3 != value)
                {
                    _myX3 = value;
                }
            }
        }

        private int _myY3;
        public int MyY3
        {
            get
            {
                return this._myY3;
            }
            set
            {
                if (_myY3 != value)
                {
                    _myY3 = value;
                }
            }
        }

        /// <summary>
        /// Pair 4. Values are plain ints with no limits, so -1 or 100000 are stored unchanged.
        /// </summary>
        private int _myX4;
        public int MyX4
        {
            get
            {
                return this._myX4;
            }
            set
            {
                if (_myX4 != value)
                {
                    _myX4 = value;
                }
            }
        }

        private int _myY4;
        public int MyY4
        {
            get
            {
                return this._myY4;
            }
            set
            {
                if (_myY4 != value)
                {
                    _myY4 = value;
                }
            }
        }

        /// <summary>
        /// Pair 5. The getter returns the field directly, with no computation or fallback value.
        /// </summary>
        private int _myX5;
        public int MyX5
        {
            get
            {
                return this._myX5;
            }
            set
            {
                if (_myX5 != value)
                {
                    _myX5 = value;
                }
            }
        }

        private int _myY5;
        public int MyY5
        {
            get
            {
                return this._myY5;
            }
            set
            {
                if (_myY5 != value)
                {
                    _myY5 = value;
                }
            }
        }

        /// <summary>
        /// Pair 6. Nothing orders the pairs against each other, so MyX6 may be smaller than MyX5.
        /// </summary>
        private int _myX6;
        public int MyX6
        {
            get
            {
                return this._myX6;
            }
            set
            {
                if (_myX6 != value)
                {
                    _myX6 = value;
                }
            }
        }

        private int _myY6;
        public int MyY6
        {
            get
            {
                return this._myY6;
            }
            set
            {
                if (_myY6 != value)
                {
                    _myY6 = value;
                }
            }
        }

        /// <summary>
        /// Pair 7. A change made from code stays invisible to the view until a notification for
        /// "MyX7" is raised.
        /// </summary>
        private int _myX7;
        public int MyX7
        {
            get
            {
                return this._myX7;
            }
            set
            {
                if (_myX7 != value)
                {
                    _myX7 = value;
                }
            }
        }

        private int _myY7;
        public int MyY7
        {
            get
            {
                return this._myY7;
            }
            set
            {
                if (_myY7 != value)
                {
                    _myY7 = value;
                }
            }
        }

        /// <summary>
        /// Pair 8 follows the same pattern: equal values are skipped, and different ones are stored
        /// without notification.
        /// </summary>
        private int _myX8;
        public int MyX8
        {
            get
            {
                return this._myX8;
            }
            set
            {
                if (_myX8 != value)
                {
                    _myX8 = value;
                }
            }
        }

        private int _myY8;
        public int MyY8
        {
            get
            {
                return this._myY8;
            }
            set
            {
                if (_myY8 != value)
                {
                    _myY8 = value;
                }
            }
        }

        /// <summary>
        /// Pair 9. Like every pair it starts at 0, because the class has no constructor and its
        /// fields have no initializers.
        /// </summary>
        private int _myX9;
        public int MyX9
        {
            get
            {
                return this._myX9;
            }
            set
            {
                if (_myX9 != value)
                {
                    _myX9 = value;
                }
            }
        }

        private int _myY9;
        public int MyY9
        {
            get
            {
                return this._myY9;
            }
            set
            {
                if (_myY9 != value)
                {
                    _myY9 = value;
                }
            }
        }

        /// <summary>
        /// Pair 10. Properties are independent, so updating one pair leaves all the others as they
        /// were.
        /// </summary>
        private int _myX10;
        public int MyX10
        {
            get
            {
                return this._myX10;
            }
            set
            {
                if (_myX10 != value)
                {
                    _myX10 = value;
                }
            }
        }

        private int _myY10;
        public int MyY10
        {
            get
            {
                return this._myY10;
            }
            set
            {
                if (_myY10 != value)
                {
                    _myY10 = value;
                }
            }
        }

        /// <summary>
        /// Pairs 11 to 16 repeat the same store-without-notify setter; only the field names differ.
        /// </summary>
        private int _myX11;
        public int MyX11
        {
            get
            {
                return this._myX11;
            }
            set
            {
                if (_myX11 != value)
                {
                    _myX11 = value;
                }
            }
        }

        private int _myY11;
        public int MyY11
        {
            get
            {
                return this._myY11;
            }
            set
            {
                if (_myY11 != value)
                {
                    _myY11 = value;
                }
            }
        }

        private int _myX12;
        public int MyX12
        {
            get
            {
                return this._myX12;
            }
            set
            {
                if (_myX12 != value)
                {
                    _myX12 = value;
                }
            }
        }

        private int _myY12;
        public int MyY12
        {
            get
            {
                return this._myY12;
            }
            set
            {
                if (_myY12 != value)
                {
                    _myY12 = value;
                }
            }
        }

        private int _myX13;
        public int MyX13
        {
            get
            {
                return this._myX13;
            }
            set
            {
                if (_myX13 != value)
                {
                    _myX13 = value;
                }
            }
        }

        private int _myY13;
        public int MyY13
        {
            get
            {
                return this._myY13;
            }
            set
            {
                if (_myY13 != value)
                {
                    _myY13 = value;
                }
            }
        }

        private int _myX14;
        public int MyX14
        {
            get
            {
                return this._myX14;
            }
            set
            {
                if (_myX14 != value)
                {
                    _myX14 = value;
                }
            }
        }

        private int _myY14;
        public int MyY14
        {
            get
            {
                return this._myY14;
            }
            set
            {
                if (_myY14 != value)
                {
                    _myY14 = value;
                }
            }
        }

        private int _myX15;
        public int MyX15
        {
            get
            {
                return this._myX15;
            }
            set
            {
                if (_myX15 != value)
                {
                    _myX15 = value;
                }
            }
        }

        private int _myY15;
        public int MyY15
        {
            get
            {
                return this._myY15;
            }
            set
            {
                if (_myY15 != value)
                {
                    _myY15 = value;
                }
            }
        }

        /// <summary>
        /// Pair 16 is the last: there is no MyX17, so the class holds at most sixteen pairs.
        /// </summary>
        private int _myX16;
        public int MyX16
        {
            get
            {
                return this._myX16;
            }
            set
            {
                if (_myX16 != value)
                {
                    _myX16 = value;
                }
            }
        }

        private int _myY16;
        public int MyY16
        {
            get
            {
                return this._myY16;
            }
            set
            {
                if (_myY16 != value)
                {
                    _myY16 = value;
                }
            }
        }

        #endregion

        #region 公共函数

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This method is the only place PropertyChanged is raised in the class. When no handler is
        /// attached the event is null and nothing happens. The name is not checked against the
        /// properties, so a misspelled name reaches listeners unchanged.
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
