/*
 * A WPF dialog window that imitates the standard message box, with its header, button labels,
 * button set, icon and result all exposed as dependency properties. Changing DisplayButton or
 * DisplayIcon runs a static callback, which forwards to an instance handler that toggles button
 * visibility or sets the glyph text. Each button click records the choice twice: DialogResult as
 * true or false for ShowDialog, and DisplayResult as the exact MessageBoxResult. Constructing a
 * new box closes one other box that is still open in the application.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;

namespace MB.TORDARA.EZTune
{
    /// <summary>
    /// CommonMessageBox.xaml 的互動邏輯
    /// </summary>
    public partial class CommonMessageBox : Window
    {
        #region Constructor/Destructor
        public CommonMessageBox()
        {
            InitializeComponent();

            // Design-time instances stop here, so only running copies inspect the application's
            // open windows.
            if (DesignerProperties.GetIsInDesignMode(this) == true)
            {
                return;
            }

            // 移除先前的MessageBox.
            if (Application.Current.Windows.OfType<CommonMessageBox>().Count() > 1)
            {
                // The count includes this new window, which WPF adds to Application.Windows during
                // construction, so a count above one means another box is open. The first one in
                // the collection is closed, and only one box is closed per new box.
                CommonMessageBox prevousWindow = Application.Current.Windows.OfType<CommonMessageBox>().FirstOrDefault();
                if (prevousWindow != null)
                {
                    // If the closed box was shown with ShowDialog, that ShowDialog call returns
                    // false and its DisplayResult stays None.
                    prevousWindow.Close();
                }
            }
        }
        #endregion

        #region Class dependency properties declaration region
        /// <summary>
        /// Header and the four button-label properties below carry plain defaults and have no
        /// change callbacks.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
                                                                                "Header",
                                                                                typeof(string),
                                                                                typeof(CommonMessageBox),
                                                                                new PropertyMetadata("WARNING"));

        public static readonly DependencyProperty YesContentProperty = DependencyProperty.Register(
                                                                                "YesContent",
                                                                                typeof(string),
                                                                                typeof(CommonMessageBox),
                                                                                new PropertyMetadata("Yes"));

        public static readonly DependencyProperty NoContentProperty = DependencyProperty.Register(
                                                                                "NoContent",
                                                                                typeof(string),
                                                                                typeof(CommonMessageBox),
                                                                                new PropertyMetadata("No"));

        public static readonly DependencyProperty OkContentProperty = DependencyProperty.Register(
                                                                                "OkContent",
                                                                                typeof(string),
                                                                                typeof(CommonMessageBox),
                                                                                new PropertyMetadata("Ok"));

        public static readonly DependencyProperty CancelContentProperty = DependencyProperty.Register(
                                                                                "CancelContent",
                                                                                typeof(string),
                                                                                typeof(CommonMessageBox),
                                                                                new PropertyMetadata("Cancel"));

        /// <summary>
        /// WPF does not invoke a property-changed callback for the default value. Until
        /// DisplayButton is set to something other than OK, button visibility is whatever the XAML
        /// declares.
        /// </summary>
        public static readonly DependencyProperty DisplayButtonProperty = DependencyProperty.Register(
                                                                                "DisplayButton",
                                                                                typeof(MessageBoxButton),
                                                                                typeof(CommonMessageBox),
                                                                                new PropertyMetadata(MessageBoxButton.OK, new PropertyChangedCallback(OnDisplayButtonPropertyChanged)));

        /// <summary>
        /// Information has the same numeric value as Asterisk. The default, or an explicit
        /// Information, therefore leaves the glyph from the XAML until a different icon is set.
        /// </summary>
        public static readonly DependencyProperty DisplayIconProperty = DependencyProperty.Register(
                                                                                "DisplayIcon",
                                                                                typeof(MessageBoxImage),
                                                                                typeof(CommonMessageBox),
                                                                                new PropertyMetadata(MessageBoxImage.Information, new PropertyChangedCallback(OnDisplayIconPropertyChanged)));

        /// <summary>
        /// Stays None when the window closes without a button click, for example through the
        /// title-bar close button.
        /// </summary>
        public static readonly DependencyProperty DisplayResultProperty = DependencyProperty.Register(
                    "DisplayResult",
                    typeof(MessageBoxResult),
                    typeof(CommonMessageBox),
                    new PropertyMetadata(MessageBoxResult.None));
        #endregion

        #region Class properties declaration region
        /// <summary>
        /// The CLR wrappers below only call GetValue and SetValue. WPF bindings and XAML bypass
        /// them, so logic placed in a wrapper would not run for those callers.
        /// </summary>
        public string Header
        {
            get
            {
                return (string)this.GetValue(CommonMessageBox.HeaderProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.HeaderProperty, value);
            }
        }

        public string YesContent
        {
            get
            {
                return (string)this.GetValue(CommonMessageBox.YesContentProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.YesContentProperty, value);
            }
        }

        public string NoContent
        {
            get
            {
                return (string)this.GetValue(CommonMessageBox.NoContentProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.NoContentProperty, value);
            }
        }

        public string OkContent
        {
            get
            {
                return (string)this.GetValue(CommonMessageBox.OkContentProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.OkContentProperty, value);
            }
        }

        public string CancelContent
        {
            get
            {
                return (string)this.GetValue(CommonMessageBox.CancelContentProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.CancelContentProperty, value);
            }
        }

        public MessageBoxButton DisplayButton
        {
            get
            {
                return (MessageBoxButton)this.GetValue(CommonMessageBox.DisplayButtonProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.DisplayButtonProperty, value);
            }
        }

        public MessageBoxImage DisplayIcon
        {
            get
            {
                return (MessageBoxImage)this.GetValue(CommonMessageBox.DisplayIconProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.DisplayIconProperty, value);
            }
        }

        public MessageBoxResult DisplayResult
        {
            get
            {
                return (MessageBoxResult)this.GetValue(CommonMessageBox.DisplayResultProperty);
            }
            set
            {
                this.SetValue(CommonMessageBox.DisplayResultProperty, value);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Removes only the document's first block, then appends each paragraph in order; an empty
        /// list removes that block and adds nothing. Calling the method twice removes the first
        /// paragraph added by the earlier call.
        /// </summary>
        public void AddText(List<Paragraph> contentTable)
        {
            this.DescriptionRichTextBox.Document.Blocks.Remove(this.DescriptionRichTextBox.Document.Blocks.FirstBlock);
            foreach (Paragraph item in contentTable)
            {
                this.DescriptionRichTextBox.Document.Blocks.Add(item);
            }
        }
        #endregion

        #region Event handling method
        /// <summary>
        /// Hidden, rather than Collapsed, keeps each button's layout space, so visible buttons stay
        /// where the XAML places them. OK, and any value without its own case, shows only the OK
        /// button.
        /// </summary>
        private void HandleOnDisplayButtonPropertyChanged(MessageBoxButton newDisplayButton)
        {
            switch (newDisplayButton)
            {
                case MessageBoxButton.OKCancel:
                    this.OkButton.Visibility = System.Windows.Visibility.Visible;
                    this.YesButton.Visibility = System.Windows.Visibility.Hidden;
                    this.NoButton.Visibility = System.Windows.Visibility.Hidden;
                    this.CancelButton.Visibility = System.Windows.Visibility.Visible;
                    break;
                case MessageBoxButton.YesNoCancel:
                    this.OkButton.Visibility = System.Windows.Visibility.Hidden;
                    this.YesButton.Visibility = System.Windows.Visibility.Visible;
                    this.NoButton.Visibility = System.Windows.Visibility.Visible;
                    this.CancelButton.Visibility = System.Windows.Visibility.Visible;
                    break;
                case MessageBoxButton.YesNo:
                    this.OkButton.Visibility = System.Windows.Visibility.Hidden;
                    this.YesButton.Visibility = System.Windows.Visibility.Visible;
                    this.NoButton.Visibility = System.Windows.Visibility.Visible;
                    this.CancelButton.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case MessageBoxButton.OK:
                default:
                    this.OkButton.Visibility = System.Windows.Visibility.Visible;
                    this.YesButton.Visibility = System.Windows.Visibility.Hidden;
                    this.NoButton.Visibility = System.Windows.Visibility.Hidden;
                    this.CancelButton.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Question and Asterisk share one glyph. Error and Stop share Hand's value, and Warning
        /// shares Exclamation's, so those values reach the same cases. None, and any other value,
        /// leaves the glyph text unchanged.
        /// </summary>
        private void HandleOnDisplayIconPropertyChanged(MessageBoxImage newDisplayIcon)
        {
            switch (newDisplayIcon)
            {
                case MessageBoxImage.Question:
                case MessageBoxImage.Asterisk:
                    this.SymbolTextBlock.Text = "\xE946";
                    break;
                case MessageBoxImage.Hand:
                    this.SymbolTextBlock.Text = "\xE783";
                    break;
                case MessageBoxImage.Exclamation:
                    this.SymbolTextBlock.Text = "\xE7BA";
                    break;
            }
        }

        /// <summary>
        /// Setting DialogResult is only allowed while the window is shown with ShowDialog; on a
        /// window opened with Show it throws InvalidOperationException. Yes and OK both give true,
        /// and No and Cancel both give false, so DisplayResult is what tells them apart.
        /// </summary>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.DisplayResult = MessageBoxResult.Yes;
            this.Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.DisplayResult = MessageBoxResult.No;
            this.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.DisplayResult = MessageBoxResult.OK;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.DisplayResult = MessageBoxResult.Cancel;
            this.Close();
        }
        #endregion

        #region Static method
        /// <summary>
        /// Registered once for the class and called for every instance. It ignores objects of other
        /// types and swallows any exception from the cast or the visibility update, so a failure is
        /// silent.
        /// </summary>
        private static void OnDisplayButtonPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CommonMessageBox area = null;
            MessageBoxButton newDisplayButton = MessageBoxButton.OK;

            area = obj as CommonMessageBox;
            if (area == null)
            {
                return;
            }

            try
            {
                newDisplayButton = (MessageBoxButton)args.NewValue;
                area.HandleOnDisplayButtonPropertyChanged(newDisplayButton);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same pattern as the button callback: it forwards the new MessageBoxImage to
        /// the instance handler and silences any exception.
        /// </summary>
        private static void OnDisplayIconPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CommonMessageBox area = null;
            MessageBoxImage newDisplayIcon = MessageBoxImage.Asterisk;

            area = obj as CommonMessageBox;
            if (area == null)
            {
                return;
            }

            try
            {
                newDisplayIcon = (MessageBoxImage)args.NewValue;
                area.HandleOnDisplayIconPropertyChanged(newDisplayIcon);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
