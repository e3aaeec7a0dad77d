/*
 * Hosts a user control whose XAML bindings resolve against an ActionViewModel that the constructor
 * creates and sets as its data context.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ucNotebook.ViewModels;
using ucNotebook.Service;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// ActionComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class ActionComboBox : UserControl
    {
        List<Data> listOfStudents = new List<Data>();

        public delegate void UserControlClickHandler(object sender, EventArgs e);
        public event UserControlClickHandler InnerButtonClick;
        public ActionViewModel myActionViewModel { get; set; }
        public ActionComboBox()
        {
            this.InitializeComponent();
            // The view model is assigned to DataContext right after InitializeComponent; replacing
            // myActionViewModel later does not change DataContext, so bindings keep the first
            // instance.
            myActionViewModel = new ActionViewModel();
            this.DataContext = myActionViewModel;
        }

        private void ComboBox_SelectionChanged(object sender, EventArgs e)
        {
        }
    }
}
