/*
 * Shows a combo box listing two fixed custom slots, CUSTOM and CUSTOM 1, filled once in the
 * constructor and never renamed. It also exposes an integer PackageFamilyName dependency property
 * that defaults to 0.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ucNotebook.ViewModels;
using ucNotebook.Service;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// CustomizeComboBoxIone.xaml 的互動邏輯
    /// </summary>
    public partial class CustomizeComboBoxIone : UserControl
    {
        List<Data> listOfStudents = new List<Data>();

        public CustomizeComboBoxIone()
        {

            this.InitializeComponent();

            listOfStudents.Add(new Data() { Name = "CUSTOM" });
            listOfStudents.Add(new Data() { Name = "CUSTOM 1" });

            // The list is assigned after InitializeComponent because cb1 is only created there.
            cb1.ItemsSource = listOfStudents;

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


        }

        public static readonly DependencyProperty PackageFamilyNameProperty =
            DependencyProperty.Register("PackageFamilyName", typeof(int), typeof(CustomizeComboBoxIone), new PropertyMetadata(0));
        public int PackageFamilyName
        {
            get { return (int)GetValue(PackageFamilyNameProperty); }
            set { SetValue(PackageFamilyNameProperty, value); }
        }

    }
}
