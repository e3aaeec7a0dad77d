namespace BraleLio.myUserCtrl {
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;
    using System.Runtime;
    using System.Windows.Media.Animation;
    using System.Windows.Interop;
    using System.Text.RegularExpressions;

    public partial class myListBox : UserControl
    {
        /// <summary>
        /// Each read re-parses the text. Valid text from 5 to 60 replaces iValue; otherwise the
        /// last stored value is returned. Each write updates the text at once.
        /// </summary>
        public int m_Value
        {
            get
            {
                GetValue();
                return iValue;
            }

            set
            {
                iValue = value;
                SetValue();
            }
        }
        /// <summary>
        /// Starts at 5, the lower bound of the allowed range.
        /// </summary>
        private int iValue = 5;

        /// <summary>
        /// My GOT Focus Event [Delegate]. This will notify the modication of value.
        /// </summary>
        public EventHandler myGotFocusEvent ;

        /// <summary>
        /// Initializes a new instance of the <see cref="myListBox"/> class.
        /// </summary>
        public myListBox()
        {
            InitializeComponent();
            
            // Pasted text does not pass through PreviewTextInput, so pasting is cancelled
            // separately.
            DataObject.AddPastingHandler(txbx_Time, OnPaste);
        }

        /// <summary>
        /// Removes input focus from the value input field.
        /// </summary>
        /// <returns></returns>
        public void RemoveFocus()
        {
            Keyboard.ClearFocus();
            // An empty field is refilled from the stored value.
            if (string.IsNullOrEmpty(txbx_Time.Text))
            {
                SetValue();
                return;
            }
            else
            {
                int reqValue = 5;
                // TryParse fails on digit strings beyond int range, leaving both the text and the
                // value as they were.
                if ( int.TryParse(txbx_Time.Text, out reqValue))
                {
                    if (IsValidNum(reqValue))
                    {
                        if (m_Value != reqValue)
                        {
                            m_Value = reqValue;
                        }
                    }
                    else
                    {
                        // Out-of-range input is clamped: 3 becomes 5 and 75 becomes 60.
                        if (reqValue<5)
                        {
                            m_Value = 5;
                        }
                        else 
                        {
                            m_Value = 60;
                        }

                    }
                }
            }
        }
        
        /// <summary>
        /// Makes the value input field the focus.
        /// </summary>
        /// <returns></returns>
        public void SetFocus()
        {
            txbx_Time.Focus();
            Keyboard.Focus(txbx_Time);
        }

        /// <summary>
        /// Prevent input a non-numeric value from keyboard.
        /// </summary>
        /// <param name="sender">Event
        /// the value input field which's input event caller.
        /// </param>
        /// <param name="e">Event
        /// the TextComposition Event Args.
        /// </param>
        /// <returns></returns>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Any composed text with a non-digit is rejected, including a minus sign or decimal
            // point. The text can then hold only digits.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Sets the value in the input field by the member value.
        /// </summary>
        /// <returns></returns>
        private void SetValue()
        {
            txbx_Time.Text = iValue.ToString();
        }

        /// <summary>
        /// Gets the value by value filed :: text data
        /// </summary>
        /// <returns></returns>
        private void GetValue()
        {
            int iValue_by_filed=8;

            // Empty text leaves iValue as it is.
            if (string.IsNullOrEmpty (txbx_Time.Text))
            {
                return;
            }
            // The initial 8 is always overwritten by TryParse. Parsed numbers outside 5 to 60 are
            // ignored.
            if (int.TryParse(txbx_Time.Text, out iValue_by_filed))
            {
                if (IsValidNum(iValue_by_filed))
                {
                    iValue = iValue_by_filed;
                }
            }
        }

        /// <summary>
        /// Determines whether [is valid number] [the specified input number].
        /// </summary>
        /// <param name="_num">The input number.</param>
        /// <returns></returns>
        private bool IsValidNum(int _num)
        {
            // Both bounds are inclusive.
            if ((_num >= 5) && (_num <= 60))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Handles the TextChanged event of the txbx control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txbx_TextChanged(object sender, EventArgs e)
        {
            //Always place the cursor at the last character.
            txbx_Time.CaretIndex = txbx_Time.Text.Length;
        }

        /// <summary>
        /// Handles the KeyDown event of the txbx control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void txbx_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter is marked handled so it does not reach parent controls.
                case Key.Return:
                    //Ignore carriage return (ENTER)
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Handles the Clicked event of the repeat button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RepeatBtn_Clicked(Object sender, RoutedEventArgs e)
        {
            int iValue_by_filed = 5;    // default set 5

            RepeatButton s = sender as RepeatButton;
            if (s == null)
            {
                return;
            }
            if ( !string.IsNullOrEmpty(txbx_Time.Text))
            {
                // The text holds only digits, so a string beyond int range is treated as too large.
                if (!int.TryParse(txbx_Time.Text, out iValue_by_filed))
                {
                    iValue_by_filed = int.MaxValue;
                }
                if(IsValidNum(iValue_by_filed))
                {
                    if (iValue_by_filed != iValue)
                    {
                        iValue = iValue_by_filed;
                    }
                }else
                {
                    // Clamped the same way as RemoveFocus: 2 becomes 5 and 99 becomes 60.
                    if (iValue_by_filed < 5)
                    {
                        iValue = 5;
                    }
                    else
                    {
                        iValue = 60;
                    }
                }
            }

            // Dispatch is by x:Name, so renaming either button in XAML stops it stepping.
            switch (s.Name)
            {
                case "incRepBtn":
                    // Stepping stops at the bounds: + at 60 and - at 5 leave the value unchanged.
                    if (iValue < 60)
                    {
                        iValue++;
                    }
                    break;
                case "decRepBtn":
                    if (iValue > 5)
                    {
                        iValue--;
                    }
                    break;
            }

            // Writes the text directly instead of through the m_Value setter; the result is the
            // same.
            txbx_Time.Text = iValue.ToString();

            // Listeners are notified after every step, the same as on focus.
            OnGotFocusNotify(new EventArgs());
        }

        /// <summary>
        /// Blocks pasting into the value input field.
        /// </summary>
        void OnPaste(object sender, DataObjectPastingEventArgs args)
        {
            args.CancelCommand();
        }

        /// <summary>
        /// Handles the lose focus events.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void txbx_Time_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clears keyboard focus for the whole window, not only this field.
            Keyboard.ClearFocus();

            if (string.IsNullOrEmpty(txbx_Time.Text))
            {
                SetValue();
                return;
            }

            // Only out-of-range text is corrected here. In-range text updates iValue only on the
            // next read of m_Value.
            int reqValue;
            if (!int.TryParse(txbx_Time.Text, out reqValue))
            {
                reqValue = int.MaxValue;
            }
            // 2 becomes 5 and 99 becomes 60; 5 to 60 is left as typed.
            if (reqValue < 5)
            {
                m_Value = 5;
            }
            else if (reqValue > 60)
            {
                m_Value = 60;
            }
        }

        /// <summary>
        /// Handles the GotFocus event. Selects the text in the input field for easy clearing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private void txbx_Time_GotFocus(object sender, RoutedEventArgs e)
        {
            // Logged to the trace and the log file on every focus gain.
            LogFile.wrLog("[msg_458]: txbx_Time_GotFocus() is called.");

            //Automatically select all to easily clear input when selected
            txbx_Time.SelectAll();

            // Lets the owner know the field is being edited.
            OnGotFocusNotify(new EventArgs());
        }

        /// <summary>
        /// Called when got focus notify.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected virtual void OnGotFocusNotify(EventArgs e)
        {
            // With no subscribers nothing happens.
            myGotFocusEvent?.Invoke(this, e);
        }
    }
}
