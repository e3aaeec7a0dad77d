/*
 * Shows a macro selection list with a select-macro icon that switches between two bitmaps for its
 * enabled and disabled states. The constructor passes this control to MacroListBoxViewModel as a
 * ViewModel_To_Ui_Interface, which gives the view model a path back to the UI; SynchData and
 * UIculture are the entry points shown here for changing the icon and label. Delete buttons carry
 * a macro identifier in their Tag, and deleteClicked passes it to the domain helper. Callers can
 * query the list's visibility and collapse it.
 */
using Microsoft.Win32;
using System;
using System.Management;
using System.Net.Http;
using GalaSoft.MvvmLight.Messaging;
using KeyboardDomainLogic;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using ucNotebook.ViewModels;
using ucNotebook.Global;
using ucNotebook.Service;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Collections.Generic;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// MacroListBox.xaml 的互動邏輯
    /// </summary>
    public partial class MacroListBox : UserControl, ViewModel_To_Ui_Interface
    {
        public delegate void UserControlClickHandler(object sender, EventArgs e);
        public event UserControlClickHandler InnerButtonClick;

        private BitmapImage menuIconOn;
        private BitmapImage menuIconOff;

        public MacroListBoxViewModel myMacroListViewModel { get; set; }
        List<Student> listOfStudents = new List<Student>();
        public MacroListBox()
        {
            InitializeComponent();
            myMacroListViewModel = new ucNotebook.ViewModels.MacroListBoxViewModel(this);
            this.DataContext = myMacroListViewModel;


            // menuIconOn (the default image) marks the enabled state, and menuIconOff (the click
            // image) marks the disabled state.
            menuIconOn = new BitmapImage(new Uri(@"..\Assets\MacroCenter\SelectMacro_Default.png", UriKind.Relative));
            menuIconOff = new BitmapImage(new Uri(@"..\Assets\MacroCenter\click\Select Macro_Click.png", UriKind.Relative));

        }

        /// <summary>
        /// Only the exact strings "setButtonDisable" and "setButtonEnable" have an effect. Any
        /// other value, including null, leaves the icon unchanged. The result matches calling
        /// setButtonDisable or setButtonEnable directly.
        /// </summary>
        public void SynchData(string myData)
        {
            if (myData == "setButtonDisable") 
            {
                imgSelectMacro.Source = menuIconOff;
            }
            if (myData == "setButtonEnable")
            {
                imgSelectMacro.Source = menuIconOn;
            }

        }


        public void UIculture(string myStr)
        {
            tbSelectMacro.Text = myStr;
        }



        public void setButtonEnable()
        {
            imgSelectMacro.Source = menuIconOn;
        }

        public void setButtonDisable() 
        {
            imgSelectMacro.Source = menuIconOff;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }


        private void deleteClicked(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the macro identifier, which is converted with ToString before
            // the delete call.
            var myParam = (sender as System.Windows.Controls.Button).Tag;

            KeyboardDomainLogic.Helpers.DeleteSelectedMacro(myParam.ToString());

        }

        private void listView_Click(object sender, RoutedEventArgs e)
        {

        }

        public void closeListView()
        {
            myList.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Both Hidden and Collapsed report false; only Visible reports true.
        /// </summary>
        public bool checkListViewVisible()
        {

            if (myList.Visibility == Visibility.Visible)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Hovering raises the icon to full opacity, and leaving restores it to 0.7.
        /// </summary>
        private void imgSaveCancel_MouseEnter(object sender, MouseEventArgs e)
        {
            imgSelectMacro.Opacity = 1;
        }

        private void imgSaveCancel_MouseLeave(object sender, MouseEventArgs e)
        {
            imgSelectMacro.Opacity = 0.7;
        }

    }


    /// <summary>
    /// Plain holder with two string properties and no behavior; here it only types the
    /// listOfStudents field.
    /// </summary>
    public sealed class Student
    {
        public string Name { get; set; }
        public string Age { get; set; }
    }

}
