using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ucNotebook.UserControls
{
    /// <summary>
    /// The RGB page's direction drop-down. The combo box selects by index, which the view model
    /// sends to the keyboard as index + 1: Up 1, Down 2, Left 3, Right 4.
    /// </summary>
    public partial class DirectionComboBox : UserControl
    {
        private List<Data> listOfStudents = new List<Data>();

        public DirectionComboBox()
        {
            InitializeComponent();
            listOfStudents.Add(new Data() { Name = "UP" });
            listOfStudents.Add(new Data() { Name = "DOWN" });
            listOfStudents.Add(new Data() { Name = "LEFT" });
            listOfStudents.Add(new Data() { Name = "RIGHT" });
            cb1.ItemsSource = listOfStudents;
        }

        /// <summary>
        /// Holds the selected index, as DirectionComboBoxClock does.
        /// </summary>
        public static readonly DependencyProperty PackageFamilyNameProperty =
            DependencyProperty.Register("PackageFamilyName", typeof(int), typeof(DirectionComboBox));

        public int PackageFamilyName
        {
            get { return (int)GetValue(PackageFamilyNameProperty); }
            set { SetValue(PackageFamilyNameProperty, value); }
        }
    }
}
