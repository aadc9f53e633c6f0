using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonExtension
{
    /// <summary>
    /// Lets the mouse wheel scroll a ScrollViewer: while enabled, each turn moves the vertical
    /// offset by the wheel's delta.
    /// </summary>
    public static class ScrollViewerExtensions
    {
        public static readonly DependencyProperty IsMouseWheelScrollingEnabledProperty = DependencyProperty.RegisterAttached("IsMouseWheelScrollingEnabled", typeof(Boolean), typeof(ScrollViewerExtensions), new PropertyMetadata(false, new PropertyChangedCallback(IsMouseWheelScrollingEnabledCallback)));

        public static void SetIsMouseWheelScrollingEnabled(this ScrollViewer viewer, Boolean value)
        {
            viewer.SetValue(IsMouseWheelScrollingEnabledProperty, value);
        }

        private static void IsMouseWheelScrollingEnabledCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer viewer = (ScrollViewer)d;
            if ((Boolean)e.NewValue)
            {
                viewer.MouseWheel += new MouseWheelEventHandler(Viewer_MouseWheel);
            }
            else
            {
                viewer.MouseWheel -= new MouseWheelEventHandler(Viewer_MouseWheel);
            }
        }

        static void Viewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive delta (wheel turned away from the user) scrolls up.
            ScrollViewer viewer = (ScrollViewer)sender;
            viewer.ScrollToVerticalOffset(viewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
