/*
 * Warning dialog shown around overclocking, whose header, summary, description and button texts
 * are dependency properties. Changes to Summary or Description run static callbacks that rebuild
 * DescriptionTextBox as the summary, a blank line, then the description. The constructor closes an
 * already open instance, then sets Summary and Description, which fills the text box. The close
 * button reports the do-not-show-again check box through DialogResult.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MB.TORDARA.EZTune.Overclock
{
    public partial class OverclockWarningMessageBox : Window
    {
        /// <summary>
        /// These defaults apply until a caller or binding sets a value. Only Summary and
        /// Description register change callbacks that rewrite the text box.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
                DependencyProperty.Register("Header", typeof(string), typeof(OverclockWarningMessageBox),
                    new PropertyMetadata("WARNING"));

        public static readonly DependencyProperty SummaryProperty =
                DependencyProperty.Register("Summary", typeof(string), typeof(OverclockWarningMessageBox),
                    new PropertyMetadata(string.Empty, OnSummaryChanged));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(OverclockWarningMessageBox),
                new PropertyMetadata(string.Empty, OnDescriptionChanged));

        public static readonly DependencyProperty DoNotShowAgainContentProperty =
            DependencyProperty.Register("DoNotShowAgainContent", typeof(string), typeof(OverclockWarningMessageBox),
                new PropertyMetadata("Never Show Again"));

        public static readonly DependencyProperty CloseContentProperty =
            DependencyProperty.Register("CloseContent", typeof(string), typeof(OverclockWarningMessageBox),
                new PropertyMetadata("OK"));

        public OverclockWarningMessageBox()
        {
            InitializeComponent();

            // In the designer the constructor stops after loading the layout, so no window is
            // closed and the texts keep their defaults.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // A count above one means another instance is open besides this one. The first
            // instance in the collection is closed so that only one warning stays up.
            if (Application.Current.Windows.OfType<OverclockWarningMessageBox>().Count() > 1)
            {
                OverclockWarningMessageBox firstMsgBox = Application.Current.Windows.OfType<OverclockWarningMessageBox>().FirstOrDefault();
                if (firstMsgBox != null) firstMsgBox.Close();
            }

            var lowSummary = "Operating your system hardware outside of official manufacturer specifications or "
                             + "factory settings, including but not limited to the conducting of overclocking"
                             + "(including use of overclocking software from CONTOSO) may cause damage to your "
                             + "system components which could lead to system failure."
                             + "Please make sure you have saved all important data before continuing.";
            var lowDescription = "DAMAGES CAUSED BY THE USE OF YOUR SYSTEM HARDWARE OUTSIDE OF OFFICIAL SPECIFICATIONS OR OUTSIDE OF FACTORY SETTINGS ARE NOT COVERED UNDER CONTOSO OR ANY OTHER MANUFACTURER PRODUCT WARRANTY.";

            // Setting Summary first shows it with the still-empty Description, and setting
            // Description next produces the final text. The box then reads the short summary, a
            // blank line, the longer notice, and the warranty text on the next line.
            Summary = "Altering clock frequency and/Or voltage may cause damage to the "
                      + "system, please make sure you have saved all important data before operating.";

            Description = $"{lowSummary}{Environment.NewLine}{lowDescription}";
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string Summary
        {
            get { return (string)GetValue(SummaryProperty); }
            set { SetValue(SummaryProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string DoNotShowAgainContent
        {
            get { return (string)GetValue(DoNotShowAgainContentProperty); }
            set { SetValue(DoNotShowAgainContentProperty, value); }
        }

        public string CloseContent
        {
            get { return (string)GetValue(CloseContentProperty); }
            set { SetValue(CloseContentProperty, value); }
        }

        /// <summary>
        /// Pairs the new summary with the current Description so that a change to either property
        /// redraws both parts.
        /// </summary>
        private void HandleOnSummaryChanged(string newSummaryText)
        {
            var lowDescriptionText = string.Empty;

            lowDescriptionText = Description;

            DisplayText(newSummaryText, lowDescriptionText);
        }

        private void HandleOnDescriptionChanged(string newDescriptionText)
        {
            var lowSummaryText = string.Empty;

            lowSummaryText = Summary;

            DisplayText(lowSummaryText, newDescriptionText);
        }

        private void DisplayText(string newSummaryText, string newDescriptionText)
        {
            // Example: summary S and description D give S, two line breaks, then D.
            var InformationText = $"{newSummaryText}{Environment.NewLine}{Environment.NewLine}{newDescriptionText}";

            DescriptionTextBox.Text = InformationText;
        }

        /// <summary>
        /// DialogResult is true only when the check box is ticked, and ShowDialog returns it to the
        /// caller. Setting DialogResult throws InvalidOperationException if the window was opened
        /// with Show rather than ShowDialog.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var lowDoNotShowAgain = false;

            lowDoNotShowAgain = DoNotShowAgainCheckBox.IsChecked == true;

            DialogResult = lowDoNotShowAgain;

            Close();
        }

        /// <summary>
        /// Static callback from the property system that routes to the instance handler. It
        /// swallows any exception, such as a failed cast or a failed text-box update, so setting
        /// the property never throws from here.
        /// </summary>
        private static void OnSummaryChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as OverclockWarningMessageBox;
            var value = string.Empty;

            if (self == null)
            {
                return;
            }

            try
            {
                value = (string)args.NewValue;

                self.HandleOnSummaryChanged(value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors OnSummaryChanged for Description and also swallows any failure.
        /// </summary>
        private static void OnDescriptionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as OverclockWarningMessageBox;
            var value = string.Empty;

            if (self == null)
            {
                return;
            }

            try
            {
                value = (string)args.NewValue;

                self.HandleOnDescriptionChanged(value);
            }
            catch (Exception)
            {
            }
        }
    }
}
