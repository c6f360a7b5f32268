/*
 * Switches the main window between a borderless full-screen layout and a bordered one, saving the
 * choice and the grid sizes in application settings. It also handles the toolbar toggles for view
 * rotation and layout locking. Locking the layout disables both splitters and the camera resize
 * grips shown in the current mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;

using go1984Mobile;
using torlaNia.Properties;


namespace torlaNia
{
   public partial class Window1 : Window
   {
      private void SetFullScreen(bool fullScreen)
      {
         if (fullScreen)
         {
            // Called before the grid sizes below are overwritten with pixel values.
            SaveGridLayout();
            Window.WindowStyle = WindowStyle.None;
            // Pixel width from the current screen: a 1920-wide screen gives a 1760-pixel first
            // column, leaving 160 pixels for the other columns.
            LayoutRoot.ColumnDefinitions[0].Width = new GridLength(WpfScreen.GetScreenFrom(Window).DeviceBounds.Width - 160);
            LayoutRoot.RowDefinitions[0].Height   = new GridLength(WpfScreen.GetScreenFrom(Window).DeviceBounds.Height - 220);
            Window.WindowState = WindowState.Maximized;

            Settings.Default.WindowState   = WindowState.Maximized;
            Settings.Default.FullScreen    = true;
         }
         else
         {
            Window.WindowStyle = WindowStyle.SingleBorderWindow;
            Window.WindowState = WindowState.Normal;

            Settings.Default.WindowState = WindowState.Normal;
            Settings.Default.FullScreen = false;
            // Restores proportional star widths from settings. The third column is Auto, so its
            // width comes from its content rather than the stored number.
            LayoutRoot.ColumnDefinitions[0].Width = new GridLength(Settings.Default.Col1Width, GridUnitType.Star);
            LayoutRoot.ColumnDefinitions[1].Width = new GridLength(Settings.Default.Col2Width, GridUnitType.Star);
            LayoutRoot.ColumnDefinitions[2].Width = new GridLength(Settings.Default.Col3Width, GridUnitType.Auto);

            LayoutRoot.RowDefinitions[0].Height   = new GridLength(Settings.Default.Row1Height, GridUnitType.Star);
         }
         // Runs in both branches, so the mode flags persist either way.
         Settings.Default.Save();
      }

      private void ThumbScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         // Rebuilds the thumbnails for the new size, then reloads them at once rather than waiting
         // for the timer.
         createThumbs();
         ReloadTimer_Tick(this, null);
      }

      private void RefreshSlider_ValueChanged(object sender, RoutedEventArgs e)
      {
         timerSlider_ValueChanged(e, true);
      }

      #region Event Handlers
      private void SwitchViewsButton_Click(object sender, RoutedEventArgs e)
      {
         SwitchViewsButton.IsOn = !SwitchViewsButton.IsOn;
         Settings.Default.Save();
         // The timer runs only while the button is on.
         SwitchToViewTimer.IsEnabled = SwitchViewsButton.IsOn;
      }

      private void DisableChanges_Click(object sender, RoutedEventArgs e)
      {
         Settings.Default.DisableChanges = !Settings.Default.DisableChanges;

         setButtons();
         VertSplitter.IsEnabled = !Settings.Default.DisableChanges;
         HorSplitter.IsEnabled = !Settings.Default.DisableChanges;
         EnableDisableResizer();
      }



      #endregion


      private void EnableDisableResizer()
      {
         // Desktop mode has one camera resizer. View mode updates the grip of every camera control
         // on the canvas. Other modes change nothing.
         if (Mode == ApplicationMode.Desktop)
         {
            Cam.Resizer.IsEnabled = !Settings.Default.DisableChanges;
         }
         if (Mode == ApplicationMode.View)
         {
            if (ViewCanvas != null)
               for (int i = 0; i < ViewCanvas.Children.Count; i++)
               {
                  if (ViewCanvas.Children[i] is LWCamControl)
                     ((LWCamControl)ViewCanvas.Children[i]).Resizer.IsGripEnabled = !Settings.Default.DisableChanges;
               }
         }
      }
   }
}
