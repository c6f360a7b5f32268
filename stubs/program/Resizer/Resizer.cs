// Stands for Kent Boogaart's Resizer control: content resized by dragging a grip. The grip
// (PART_Grip in the style in App.xaml) executes the four commands; the Resizer handles them.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Kent.Boogaart.Windows.Controls
{
    public class Resizer : ContentControl
    {
        public static readonly RoutedCommand ResizeCommand = new RoutedCommand("Resize", typeof(Resizer));
        public static readonly RoutedCommand AutoSizeCommand = new RoutedCommand("AutoSize", typeof(Resizer));
        public static readonly RoutedCommand EndResizeCommand = new RoutedCommand("EndResize", typeof(Resizer));
        public static readonly RoutedCommand ContinueResizeCommand = new RoutedCommand("ContinueResize", typeof(Resizer));

        public static readonly DependencyProperty IsGripEnabledProperty =
            DependencyProperty.Register("IsGripEnabled", typeof(bool), typeof(Resizer), new PropertyMetadata(true));

        // Distance from the pointer to the bottom-right corner when the drag began.
        private Vector offset;

        public Resizer()
        {
            CommandBindings.Add(new CommandBinding(ResizeCommand, OnResize));
            CommandBindings.Add(new CommandBinding(AutoSizeCommand, OnAutoSize));
            CommandBindings.Add(new CommandBinding(EndResizeCommand, OnEndResize));
            CommandBindings.Add(new CommandBinding(ContinueResizeCommand, OnContinueResize));
        }

        public bool IsDragging { get; private set; }

        public bool IsGripEnabled
        {
            get { return (bool)GetValue(IsGripEnabledProperty); }
            set { SetValue(IsGripEnabledProperty, value); }
        }

        // The parameter is the grip; it holds the mouse until the drag ends.
        private void OnResize(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            if (!IsGripEnabled)
                return;
            Point p = Mouse.GetPosition(this);
            offset = new Vector(ActualWidth - p.X, ActualHeight - p.Y);
            IsDragging = true;
            Mouse.Capture(e.Parameter as IInputElement);
        }

        private void OnContinueResize(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            if (!IsDragging)
                return;
            Point p = Mouse.GetPosition(this);
            Width = Math.Max(MinWidth, p.X + offset.X);
            Height = Math.Max(MinHeight, p.Y + offset.Y);
        }

        private void OnEndResize(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            if (!IsDragging)
                return;
            IsDragging = false;
            Mouse.Capture(null);
        }

        // Back to the size of the content.
        private void OnAutoSize(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            if (!IsGripEnabled)
                return;
            Width = double.NaN;
            Height = double.NaN;
        }
    }
}
