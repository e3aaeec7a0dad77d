/*
 * A WPF user control whose code-behind only loads its XAML. Its selection-changed and delete-click
 * handlers have empty bodies.
 */
using Norrano.IC.Profile;
using System;
using System.Windows;
using System.Windows.Controls;


namespace BraleLio.myUserCtrl
{
    /// <summary>
    /// ucProfileComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class ucProfileComboBox : UserControl
    {
        public ucProfileComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An EventArgs parameter still fits a SelectionChanged handler, because delegate parameter
        /// contravariance accepts a broader argument type.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, EventArgs e)
        {
            
        }

        private void deleteClicked(object sender, RoutedEventArgs e)
        {
          
        }
    }
}
