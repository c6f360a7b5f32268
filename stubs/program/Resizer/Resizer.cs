// PLACEHOLDER (skeleton): replaced by the recording-control issue.
using System.Windows.Controls;
using System.Windows.Input;

namespace Kent.Boogaart.Windows.Controls
{
    public class Resizer : ContentControl
    {
        public static readonly RoutedCommand ResizeCommand = new RoutedCommand();
        public static readonly RoutedCommand AutoSizeCommand = new RoutedCommand();
        public static readonly RoutedCommand EndResizeCommand = new RoutedCommand();
        public static readonly RoutedCommand ContinueResizeCommand = new RoutedCommand();
        public bool IsDragging { get; private set; }
        public bool IsGripEnabled { get; set; }
    }
}
