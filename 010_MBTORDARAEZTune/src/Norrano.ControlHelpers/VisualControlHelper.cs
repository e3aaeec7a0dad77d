namespace Norrano.ControlHelpers
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Finds the controls inside an element (a list row's template).
    /// </summary>
    public static class VisualControlHelper
    {
        /// <summary>
        /// The first descendant of type T, depth first; null for none.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? GetVisualChild<T>(child);

                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Every descendant of type T, depth first.
        /// </summary>
        public static List<T> GetVisualChildCollection<T>(DependencyObject parent) where T : DependencyObject
        {
            List<T> found = new List<T>();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T match)
                {
                    found.Add(match);
                }
                found.AddRange(GetVisualChildCollection<T>(child));
            }
            return found;
        }
    }
}
