/*
 * Shows one step of a multi-step walkthrough and reports the user's moves as bubbling routed
 * events, so a parent overlay can listen on itself or on any ancestor. m_value holds the current
 * step and m_maximizeValue the step count. Every change to either one goes through Show_Step,
 * which rewrites the "n / max" text and shows either Skip and Next or Finish alone. Next moves
 * forward one step at a time and never past the count. Skip and Finish only raise the close event
 * and leave the step where it is.
 */
using System.Windows;
using System.Windows.Controls;

namespace GCC
{
    /// <summary>
    /// The message box of the tutorial overlays: a title, a subtitle and a text, the step
    /// "n / MaximizeValue", and an arrow tail on its left or top edge. Next moves to the next step
    /// and raises ValueChanged; Skip and Finish (shown on the last step) raise CloseButtonClick.
    /// </summary>
    public partial class InstructionMessageBox : UserControl
    {
        /// <summary>
        /// Bubbling routing lets a handler on any ancestor element catch the close request.
        /// </summary>
        public static readonly RoutedEvent CloseButtonClickEvent =
            EventManager.RegisterRoutedEvent("CloseButtonClick", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(InstructionMessageBox));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<int>), typeof(InstructionMessageBox));

        public event RoutedEventHandler CloseButtonClick
        {
            add { AddHandler(CloseButtonClickEvent, value); }
            remove { RemoveHandler(CloseButtonClickEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// The current step, counted from 1; only NextButton_Click changes it, and only by one.
        /// </summary>
        private int m_value = 1;
        private int m_maximizeValue = 1;

        public InstructionMessageBox()
        {
            InitializeComponent();
            // Both counts start at 1, so the box starts on its last step: this first refresh shows
            // "1 / 1" with Finish alone until MaximizeValue is set.
            Show_Step();
        }

        public string Title { get { return TitleText.Text; } set { TitleText.Text = value; } }
        public string SubTitle { get { return SubTitleText.Text; } set { SubTitleText.Text = value; } }
        public string Text { get { return DescriptionText.Text; } set { DescriptionText.Text = value; } }
        public object SkipButtonContent { get { return SkipButton.Content; } set { SkipButton.Content = value; } }
        public object FinishButtonContent { get { return FinishButton.Content; } set { FinishButton.Content = value; } }
        public Visibility ArrowLeftTailVisibility { get { return ArrowLeftTail.Visibility; } set { ArrowLeftTail.Visibility = value; } }
        public Thickness ArrowLeftTailMargin { get { return ArrowLeftTail.Margin; } set { ArrowLeftTail.Margin = value; } }
        public Visibility ArrowUpTailVisibility { get { return ArrowUpTail.Visibility; } set { ArrowUpTail.Visibility = value; } }
        public Thickness ArrowUpTailMargin { get { return ArrowUpTail.Margin; } set { ArrowUpTail.Margin = value; } }

        /// <summary>The number of steps; the box starts at step 1.</summary>
        public int MaximizeValue
        {
            get { return m_maximizeValue; }
            set
            {
                // The value is not checked against the current step; if it drops to or below the
                // current step, Show_Step treats the box as being on its last step.
                m_maximizeValue = value;
                Show_Step();
            }
        }

        private void Show_Step()
        {
            // For example, step 3 of 5 shows "3 / 5" with Skip and Next, while step 5 of 5 shows
            // "5 / 5" with Finish only.
            bool Last_Step = m_value >= m_maximizeValue;
            StepText.Text = m_value + " / " + m_maximizeValue;
            SkipButton.Visibility = Last_Step ? Visibility.Collapsed : Visibility.Visible;
            NextButton.Visibility = Last_Step ? Visibility.Collapsed : Visibility.Visible;
            FinishButton.Visibility = Last_Step ? Visibility.Visible : Visibility.Collapsed;
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // On the last step a click does nothing and raises no event.
            if (m_value < m_maximizeValue)
            {
                int Old_Value = m_value;
                m_value++;
                // The display is refreshed before the event is raised, so handlers already see the
                // new step text and buttons.
                Show_Step();
                // The old and new step go out with the event; the second click from the start
                // reports 2 and 3.
                RaiseEvent(new RoutedPropertyChangedEventArgs<int>(Old_Value, m_value, ValueChangedEvent));
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The step is left unchanged; what closing means is left to the handlers.
            RaiseEvent(new RoutedEventArgs(CloseButtonClickEvent));
        }
    }
}
