/*
 * Toolbar, settings and keyboard handlers for the main window, which shows camera views from a
 * list of hosts. setButtons works out every toolbar button's enabled and on state from the
 * connection toggle, the current Mode, recording data and the DisableChanges setting, and handlers
 * such as MotionButton_Click call it after they flip a toggle. Settings handlers either hide the
 * settings grid and relayout, or push changed values into running timers. Window_KeyDown turns
 * keys into PTZ presets, view switches and full-screen changes, and several handlers write to
 * Properties.Settings.Default and save it.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace torlaNia
{
    public partial class Window1 : System.Windows.Window
    {
        /// <summary>
        /// Button state here is not bound to the data, so this must be rerun after any change to
        /// ConnectButton.IsOn, Mode, MotionButton.IsOn, recording data or the DisableChanges
        /// setting. The first block runs even when Hosts is null.
        /// </summary>
        private void setButtons()
        {
            bool isConnected = ConnectButton.IsOn;

            StretchButton.IsEnabled = isConnected && Mode == ApplicationMode.Camera;

            // The null check on recordday comes before ScenesReceived, so the button stays
            // disabled until recording data exists and reports its scenes.
            RecordingButton.IsEnabled = isConnected && recordday != null && recordday.ScenesReceived;

            MotionButton.IsEnabled = isConnected && Mode != ApplicationMode.Recording;

            // This reads MotionButton.IsEnabled as set just above, so the order of these lines
            // matters. In Recording mode Motion is disabled, which also disables pop-ups and alarm
            // sound even if Motion is still on.
            PopUpButton.IsEnabled = MotionButton.IsEnabled && MotionButton.IsOn;

            AlarmSoundButton.IsEnabled = MotionButton.IsEnabled && MotionButton.IsOn;

            // Recording's on state follows the mode and is not toggled by the user here.
            RecordingButton.IsOn = isConnected && Mode == ApplicationMode.Recording;
            // With two views but only one having a timer, switching stays disabled. Because of
            // short-circuiting, the view counts are only read when connected and in View mode.
            SwitchViewsButton.IsEnabled = isConnected && Mode == ApplicationMode.View && Views.Views.Count > 1 && Views.GetNumberofViewsWithTimer() > 1;

            // When Hosts is null everything below is skipped, leaving the connect label, save-view
            // and settings state as they were.
            if (Hosts == null) return;

            if (Hosts.Hosts.Count == 0)
            {
                ConnectButton.IsEnabled = false;
            }
            else
            {
                ConnectButton.IsEnabled = true;
            }
            if (ConnectButton.IsOn == true)
            {
                ConnectButton.Label = Properties.Resources.Disconnect;
            }
            else
            {
                ConnectButton.Label = Properties.Resources.Connect;
            }
            // Outside View mode the save-view button is forced off; inside it, its state is left
            // to enableSaveViewButton and disableSaveViewButton.
            if (Mode != ApplicationMode.View)
            {
                SaveViewButton.IsEnabled = false;
            }
            DisableChanges.IsOn = Properties.Settings.Default.DisableChanges;
            VertSplitter.IsEnabled = !Properties.Settings.Default.DisableChanges;
            HorSplitter.IsEnabled = !Properties.Settings.Default.DisableChanges;

            // With changes disabled, the last item of each list is hidden rather than removed and
            // shown again in the else branch, and the selected view item gets opacity 0.99 instead
            // of 1.0.
            if (Properties.Settings.Default.DisableChanges == true)
            {
                SettingsButton.IsEnabled = false;
                if (ViewsListView.Items.Count > 0)
                {
                    ((lwListViewItem)ViewsListView.Items[ViewsListView.Items.Count - 1]).Visibility = System.Windows.Visibility.Hidden;
                }
                if (HostsListView.Items.Count > 0)
                {
                    ((lwListViewItem)HostsListView.Items[HostsListView.Items.Count - 1]).Visibility = System.Windows.Visibility.Hidden;
                }

                if (ViewsListView.SelectedItem != null)
                {
                    ((lwListViewItem)ViewsListView.SelectedItem).Opacity = 0.99;
                }
            }
            else
            {
                SettingsButton.IsEnabled = true;
                if (ViewsListView.Items.Count > 0)
                {
                    ((lwListViewItem)ViewsListView.Items[ViewsListView.Items.Count - 1]).Visibility = System.Windows.Visibility.Visible;
                }
                if (HostsListView.Items.Count > 0)
                {
                    ((lwListViewItem)HostsListView.Items[HostsListView.Items.Count - 1]).Visibility = System.Windows.Visibility.Visible;
                }

                if (ViewsListView.SelectedItem != null)
                {
                    ((lwListViewItem)ViewsListView.SelectedItem).Opacity = 1.0;
                }
            }

        }

        /// <summary>
        /// Settings.Save is not called here, so edits stay in memory, whereas Cancel first reloads
        /// the persisted values and discards them. Both then hide the grid and rebuild the layout.
        /// </summary>
        private void SaveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SettingsGrid.Visibility = System.Windows.Visibility.Hidden;
            SetLayout();
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Properties.Settings.Default.Reload();
            SettingsGrid.Visibility = System.Windows.Visibility.Hidden;
            SetLayout();
        }

        /// <summary>
        /// The interval is read from the setting, not from the slider or the event, and is in whole
        /// seconds; a setting of 30 gives a 30-second timer. The timer may not exist yet, hence the
        /// null check.
        /// </summary>
        private void ThumbReloadSlider_ValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ReloadTimer != null)
            {
                ReloadTimer.Interval = new System.TimeSpan(0, 0, Properties.Settings.Default.ReloadTimer);
            }
        }

        /// <summary>
        /// Same pattern for the alarm timer: seconds are taken from the AlarmAllowedTimer setting,
        /// and nothing happens while the timer is null.
        /// </summary>
        private void PopUpTimeOut_ValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (AlarmAllowedTimer != null)
            {
                AlarmAllowedTimer.Interval = new System.TimeSpan(0, 0, Properties.Settings.Default.AlarmAllowedTimer);
            }
        }

        private void SaveViewButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SaveViews();
            SaveViewButton.IsEnabled = false;
        }

        private void enableSaveViewButton()
        {
            SaveViewButton.IsEnabled = true;
        }

        /// <summary>
        /// The prompt only appears while the button is enabled, which marks unsaved view changes.
        /// Cancel is the default answer; OK saves. Either way the button ends up disabled, so
        /// unsaved changes are dropped on Cancel.
        /// </summary>
        private void disableSaveViewButton()
        {
            if (SaveViewButton.IsEnabled == true)
            {
                if (System.Windows.MessageBox.Show(Properties.Resources.SaveChanges, "", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Cancel) == System.Windows.MessageBoxResult.OK)
                {
                    SaveViews();
                }
                SaveViewButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// The order is: block alarms, flip the toggle, refresh the dependent pop-up and sound
        /// buttons, write the mode into the config and settings, then persist. In Camera and View
        /// modes every host with a non-null Wc then has its MJPEG streams reconnected.
        /// </summary>
        private void MotionButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AlarmAllowed = false;
            MotionButton.IsOn = !MotionButton.IsOn;
            setButtons();
            SetMotionMode();
            Properties.Settings.Default.Save();

            if ((Mode == ApplicationMode.Camera) || (Mode == ApplicationMode.View))
            {
                for (var i = 0; i < Hosts.Hosts.Count; i++)
                {
                    if (Hosts.Hosts[i].Wc != null)
                    {
                        Hosts.Hosts[i].Wc.ReconnectMJpegs();
                    }
                }
            }
        }

        /// <summary>
        /// Maps the toggle onto the go1984Mobile config mode and the MotionMode setting without
        /// saving; callers persist. Switching to Live also resets the red view borders.
        /// </summary>
        private void SetMotionMode()
        {
            if (MotionButton.IsOn)
            {
                go1984Mobile.Config.Data.Mode = go1984Mobile.Config.ConfigData.ModeState.Motion;
                Properties.Settings.Default.MotionMode = true;
            }
            else
            {
                go1984Mobile.Config.Data.Mode = go1984Mobile.Config.ConfigData.ModeState.Live;
                Properties.Settings.Default.MotionMode = false;
                ResetDimmRedViewBorders();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Quit();
        }

        private void PopUpButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PopUpButton.IsOn = !PopUpButton.IsOn;
        }

        /// <summary>
        /// A minimized state is never stored, so the saved value keeps the last normal or maximized
        /// state. Settings are saved on every change.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState != System.Windows.WindowState.Minimized)
            {
                Properties.Settings.Default.WindowState = WindowState;
            }
            Properties.Settings.Default.Save();
        }

        private void AlarmSoundButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AlarmSoundButton.IsOn = !AlarmSoundButton.IsOn;
        }

        /// <summary>
        /// The preset number is parsed from the button's caption; a caption of "3" calls preset 3
        /// with all other arguments zero. A non-numeric caption makes Convert.ToInt32 throw.
        /// </summary>
        private void PTZPreset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var presetButton = sender as System.Windows.Controls.Button;
            int preset = Convert.ToInt32(presetButton.Content.ToString());
            CallPtz(preset, 0, 0, 0, 0, 0, 0);
        }

        private void RecordingMonthCalendar_VisibleMonthChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs RefreshCalendar synchronously through the dispatcher at Normal priority.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new del_RefreshCalendar(RefreshCalendar));
        }

        /// <summary>
        /// Zoom travels in the last CallPtz argument: +5 here, -5 for ZoomMinus.
        /// </summary>
        private void ZoomPlus_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CallPtz(0, 0, 0, 0, 0, 0, 5);
        }

        private void ZoomMinus_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CallPtz(0, 0, 0, 0, 0, 0, -5);
        }

        /// <summary>
        /// Three independent stages follow: PTZ presets, view switching and full screen. They are
        /// not chained with else, so F11 and Escape still work while a PTZ camera is active.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (ActiveCamera != null)
            {
                if (ActiveCamera.IsPtz)
                {
                    // Only unshifted keys reach PTZ: 1 to 9 give presets 1 to 9 and A to G give 10
                    // to 16, while 0 is not mapped.
                    if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        switch (e.Key)
                        {
                            case Key.D1:
                                CallPtz(1, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D2:
                                CallPtz(2, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D3:
                                CallPtz(3, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D4:
                                CallPtz(4, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D5:
                                CallPtz(5, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D6:
                                CallPtz(6, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D7:
                                CallPtz(7, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D8:
                                CallPtz(8, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D9:
                                CallPtz(9, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.A:
                                CallPtz(10, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.B:
                                CallPtz(11, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.C:
                                CallPtz(12, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.D:
                                CallPtz(13, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.E:
                                CallPtz(14, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.F:
                                CallPtz(15, 0, 0, 0, 0, 0, 0);
                                break;
                            case Key.G:
                                CallPtz(16, 0, 0, 0, 0, 0, 0);
                                break;
                        }
                    }
                }
            }

            // Shift plus a digit picks a view by position: 1 gives index 0, 9 gives 8 and 0 gives
            // 9.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                int viewIndex = -1;
                switch (e.Key)
                {
                    case Key.D1:
                        viewIndex = 0;
                        break;
                    case Key.D2:
                        viewIndex = 1;
                        break;
                    case Key.D3:
                        viewIndex = 2;
                        break;
                    case Key.D4:
                        viewIndex = 3;
                        break;
                    case Key.D5:
                        viewIndex = 4;
                        break;
                    case Key.D6:
                        viewIndex = 5;
                        break;
                    case Key.D7:
                        viewIndex = 6;
                        break;
                    case Key.D8:
                        viewIndex = 7;
                        break;
                    case Key.D9:
                        viewIndex = 8;
                        break;
                    case Key.D0:
                        viewIndex = 9;
                        break;
                }
                // The bound Items.Count - 1 keeps the last list item out of reach. With four
                // items, only indices 0 to 2 are accepted. The same index addresses both
                // Views.Views and ViewsListView.Items.
                if (viewIndex >= 0 && viewIndex < ViewsListView.Items.Count - 1)
                {
                    createMainWindow(Views.Views[viewIndex].Name);
                    ((System.Windows.Controls.ListViewItem)ViewsListView.Items[viewIndex]).IsSelected = true;
                    // The view's Timer value is used as seconds for the switch timer.
                    SwitchToViewTimer.Interval = new System.TimeSpan(0, 0, Views.Views[viewIndex].Timer);
                }
            }

            // WindowStyle None is taken as the sign of full screen. F11 toggles it, while Escape
            // only leaves full screen.
            if (e.Key == Key.F11)
            {
                if (this.WindowStyle == System.Windows.WindowStyle.None)
                {
                    SetFullScreen(false);
                }
                else
                {
                    SetFullScreen(true);
                }
            }
            else if (e.Key == Key.Escape && this.WindowStyle == System.Windows.WindowStyle.None)
            {
                SetFullScreen(false);
            }
        }
    }
}
