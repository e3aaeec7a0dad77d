/*
 * Hosts a macro combo box whose content comes from a MacroComboBoxViewModel created in the
 * constructor. That view model is set as DataContext, so the XAML bindings resolve against that
 * one instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using KeyboardDomainLogic;
using ucNotebook.ViewModels;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using ucNotebook.Global;
using System.Xml.XPath;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// MacroComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class MacroComboBox : System.Windows.Controls.UserControl
    {
        public delegate void UserControlClickHandler(object sender, EventArgs e);
        public event UserControlClickHandler InnerButtonClick;

        public ucNotebook.ViewModels.MacroComboBoxViewModel myMacroViewModel { get; set; }
        List<Student> listOfStudents = new List<Student>();

        public MacroComboBox()
        {
            InitializeComponent();
            // Created before the DataContext assignment so bindings never see a null source from
            // this constructor.
            myMacroViewModel = new ucNotebook.ViewModels.MacroComboBoxViewModel();

            this.DataContext = myMacroViewModel;

        }
 

       private void ComboBox_SelectionChanged(object sender, EventArgs e)
        {
        }

        private void GetMacroList()
        {


        }

    }

}
