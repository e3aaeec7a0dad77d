using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPF.JoshSmith.Controls
{
    /// <summary>
    /// A Canvas whose children the user drags with the left mouse button (the points of the fan
    /// curves). A drag moves the child's Canvas.Left and Canvas.Bottom, which the fan pages bind to
    /// their table. setPointState(true) holds the point where it is for the rest of the drag, as
    /// the fan page does when a point comes too near its neighbour; pressing a point frees it.
    /// </summary>
    public class DragCanvas : Canvas
    {
        public static readonly DependencyProperty AllowDraggingProperty =
            DependencyProperty.Register("AllowDragging", typeof(bool), typeof(DragCanvas), new PropertyMetadata(true));

        public bool AllowDragging
        {
            get { return (bool)GetValue(AllowDraggingProperty); }
            set { SetValue(AllowDraggingProperty, value); }
        }

        private UIElement dragged;
        private Point origin;
        private double startLeft;
        private double startBottom;
        private bool pointHeld;

        public void setPointState(bool held)
        {
            pointHeld = held;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            dragged = AllowDragging ? ChildOf(e.OriginalSource as DependencyObject) : null;
            if (dragged != null)
            {
                pointHeld = false;
                origin = e.GetPosition(this);
                startLeft = Coordinate(GetLeft(dragged));
                startBottom = Coordinate(GetBottom(dragged));
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (dragged == null || pointHeld || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point now = e.GetPosition(this);
            SetLeft(dragged, startLeft + now.X - origin.X);
            SetBottom(dragged, startBottom - (now.Y - origin.Y));
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            dragged = null;
        }

        private static double Coordinate(double value)
        {
            return double.IsNaN(value) ? 0 : value;
        }

        /// <summary>
        /// The direct child of this canvas that holds the element under the mouse, or null.
        /// </summary>
        private UIElement ChildOf(DependencyObject element)
        {
            while (element != null)
            {
                DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(element);
                if (parent == this)
                {
                    return element as UIElement;
                }
                element = parent;
            }
            return null;
        }
    }
}
