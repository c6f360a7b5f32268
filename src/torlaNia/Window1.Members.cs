using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using go1984Mobile;

namespace torlaNia
{
    public partial class Window1 : Window
    {
        // delegates for the dispatcher calls
        private delegate void del_HandleConnected(object sender);
        private delegate void del_HandleConnectionState(object sender, ConnectionStateEventArgs e);
        private delegate void del_HandleDisConnected();
        private delegate void del_HandleErrorState(object sender, ErrorStateEventArgs e);
        private delegate void del_RefreshCalendar();
        private delegate void delSet_Thumb(Recording.RecordDay r);
        private delegate void delUpdateRecordingPanel(WrapPanel p);
        private delegate void del_CallPtz(int Preset, int rPan, int rTilt, int Zoom, int rFocus, int rIris, int StepZoom);

        /// <summary>
        /// The "New" view item: a popup offers the layouts "2" to "7" that
        /// MenuPopupListBoxItem_Selected builds. e is null when called from ViewsListView_KeyUp.
        /// </summary>
        private void AddViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AddViewMenuPopup = new Popup { AllowsTransparency = true, StaysOpen = false, Placement = PlacementMode.MousePoint };

            var listBox = new ListBox { Style = FindResource("lwListBoxPopup") as Style };
            for (int layout = 2; layout <= 7; layout++)
            {
                var listBoxItem = new ListBoxItem { Style = FindResource("lwListBoxItemPopup") as Style };
                listBoxItem.Content = layout.ToString();
                listBoxItem.Selected += MenuPopupListBoxItem_Selected;
                listBox.Items.Add(listBoxItem);
            }
            AddViewMenuPopup.Child = listBox;
            AddViewMenuPopup.IsOpen = true;

            // The "New" item itself is not selected.
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// Sets the poll interval of the IO list from the slider, in whole seconds. Without restart
        /// a running timer keeps its interval.
        /// </summary>
        private void timerSlider_ValueChanged(RoutedEventArgs e, bool restart)
        {
            Slider slider = e.OriginalSource as Slider;
            // The slider's XAML value raises this before the constructor creates the timer.
            if (IOUpdateTimer == null || slider == null)
                return;
            if (restart || !IOUpdateTimer.IsEnabled)
                IOUpdateTimer.Interval = new TimeSpan(0, 0, (int)slider.Value);
        }
    }
}
