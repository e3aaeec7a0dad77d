/*
 * Fills the combo box cb1 with two fixed entries, CLOCKWISE and ANTICLOCKWISE, as Data items, and
 * exposes an int dependency property that markup can bind. The list is built once in the
 * constructor, after the XAML has loaded.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ucNotebook.Global;
using System.Windows.Interop;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// Interaction logic for DirectionComboBoxClock.xaml
    /// </summary>
    public partial class DirectionComboBoxClock : UserControl
    {
        private List<Data> listOfStudents = new List<Data>();


        public DirectionComboBoxClock()
        {
            InitializeComponent();

            listOfStudents.Add(new Data() { Name = "CLOCKWISE" });
            listOfStudents.Add(new Data() { Name = "ANTICLOCKWISE" });
            // This line must come after InitializeComponent, because cb1 is created by the loaded
            // markup.
            cb1.ItemsSource = listOfStudents;


        }

        public static readonly DependencyProperty PackageFamilyNameProperty =
            DependencyProperty.Register("PackageFamilyName", typeof(int), typeof(DirectionComboBoxClock));

        public int PackageFamilyName
        {
            get { return (int)GetValue(PackageFamilyNameProperty); }
            set { SetValue(PackageFamilyNameProperty, value); }
        }

    }
}
