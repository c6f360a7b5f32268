// Stands for the WpfScreenHelper library's WpfScreen: the screen that holds a WPF window,
// taken from Windows Forms' Screen.
using System.Windows;
using System.Windows.Interop;

namespace torlaNia
{
    public class WpfScreen
    {
        private readonly System.Windows.Forms.Screen screen;

        private WpfScreen(System.Windows.Forms.Screen screen)
        {
            this.screen = screen;
        }

        public static WpfScreen GetScreenFrom(Window window)
        {
            return new WpfScreen(System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle));
        }

        /// <summary>
        /// The whole screen in device pixels, taskbar included.
        /// </summary>
        public Rect DeviceBounds
        {
            get
            {
                System.Drawing.Rectangle r = screen.Bounds;
                return new Rect(r.X, r.Y, r.Width, r.Height);
            }
        }

        // Named only inside typeof(...) by a hidden string's call.
        internal class a { }
    }
}
