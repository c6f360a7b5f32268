/*
 * Drives the view canvas's right-click menu (add a camera, set or clear a background image),
 * camera list selection, and the window's reaction to web client connection changes. Each
 * right-click builds a fresh popup in MenuPopup, and each item handler closes it before acting.
 * Edits to the active view re-enable the save-view button. Connection events update the host
 * list's error markers, refresh the camera and IO lists, and reopen the camera or view matching
 * the current Mode. Disconnects clear the camera UI tied to the lost host and reconnect hosts that
 * allow it while the connect button is on.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Kent.Boogaart.Windows.Controls;
using Microsoft.Samples.KMoore.WPFSamples.Zap;
using Microsoft.Win32;
using torlaNia.Properties;
using go1984Mobile;
using System.Runtime.InteropServices;
using LorsaLor;

#pragma warning disable 0168
#pragma warning disable 1591

namespace torlaNia
{
    public partial class Window1 : Window
    {
        private void ViewCanvas_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The menu opens only for a Canvas sender, with the connect button on and changes not
            // disabled in settings.
            if (sender as Canvas == null)
                return;
            if (ConnectButton.IsOn == false)
                return;
            if (ChangesEnabled() == false)
                return;

            // A new popup replaces the previous one on every right-click, so the item handlers
            // always close the latest. StaysOpen false lets a click elsewhere dismiss it.
            MenuPopup = new Popup { AllowsTransparency = true, StaysOpen = false };

            var listBox = new ListBox { Style = FindResource("lwListBoxPopup") as Style };
            {
                var listBoxItem = new ListBoxItem { Style = FindResource("lwListBoxItemPopup") as Style };
                listBoxItem.Content = Properties.Resources.AddCamera;
                listBoxItem.Selected += AddCameraListBoxItem_Selected;
                listBox.Items.Add(listBoxItem);
            }
            {
                var listBoxItem = new ListBoxItem { Style = FindResource("lwListBoxItemPopup") as Style };
                listBoxItem.Content = Properties.Resources.SetBackgroundImage;
                listBoxItem.Selected += AddBackgroundMenuPopupListBoxItem_Selected;
                listBox.Items.Add(listBoxItem);
            }
            {
                var listBoxItem = new ListBoxItem { Style = FindResource("lwListBoxItemPopup") as Style };
                listBoxItem.Content = Properties.Resources.ClearBackgroundImage;
                listBoxItem.Selected += ClearBackgroundMenuPopupListBoxItem_Selected;
                listBox.Items.Add(listBoxItem);
            }
            listBox.InvalidateVisual();
            MenuPopup.Child = listBox;

            // MousePoint opens the menu at the cursor, and marking the event handled stops it from
            // routing further.
            MenuPopup.Placement = PlacementMode.MousePoint;
            MenuPopup.IsOpen = true;

            e.Handled = true;
        }

        private void AddCameraListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            // The mouse position is read when the item is selected, not at the right-click, so the
            // 320x240 control appears at that later position on the canvas.
            var lwCamControl = new LWCamControl
                                   {
                                       Width = 320,
                                       Height = 240,
                                       Left = System.Windows.Input.Mouse.GetPosition(ViewCanvas).X,
                                       Top = System.Windows.Input.Mouse.GetPosition(ViewCanvas).Y
                                   };
            MenuPopup.IsOpen = false;
            // The live quality comes from the host entry whose domain matches the active web
            // client's host.
            int livequality = Hosts.Hosts[Hosts.FindHostbyDomain(GetActiveWC().Host)].LiveQuality;
            lwCamControl.Is3DImage = false;
            lwCamControl.wc = GetActiveWC();
            // The stream always starts on the first camera of the active web client, so CameraList
            // must not be empty.
            MJpeg mjpeg = new MJpeg(GetActiveWC(), GetActiveWC().CameraList[0], 0, 0, livequality, "", 0, false, ACKCount, ACKTimeOut, 100);

            lwCamControl.Visibility = Visibility.Visible;
            lwCamControl.Delete += Delete_Cam;
            lwCamControl.Click += View_Click;
            lwCamControl.Animate = false;
            lwCamControl.NewImage += Cam_NewImage;
            lwCamControl.CameraError += Cam_CameraError;
            lwCamControl.Mjpeg = mjpeg;
            // IsModified flags the new control as unsaved layout, matching the save-view button
            // enabled below.
            lwCamControl.IsModified = true;
            lwCamControl.Hosts = Hosts;
            lwCamControl.LayoutChanged += View_LayoutChanged;
            // The stream is registered with the web client before the control joins the canvas.
            GetActiveWC().AddMJpeg(mjpeg);
            ViewCanvas.Children.Add(lwCamControl);
            enableSaveViewButton();
        }

        private void AddBackgroundMenuPopupListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            // This check repeats the one made when the menu opened.
            if (ChangesEnabled() == false)
                return;
            MenuPopup.IsOpen = false;
            var fileDialog = new OpenFileDialog
                                 {
                                     Filter = "BitMaps |*.bmp;*.gif;*.jpg|All Files | *.*"
                                 };
            bool? dialogResult = fileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true (a chosen file)
            // proceeds.
            if (dialogResult != null && (bool) dialogResult)
            {
                string FileName = fileDialog.FileName;
                // The path is stored on the last active view before loading, and it stays stored
                // even if Load_Bg_image reports a read error.
                Views.Views[Views.LastactiveView].Bg_image = FileName;
                Load_Bg_image(FileName);
                enableSaveViewButton();
            }
        }

        private bool ChangesEnabled()
        {
            // Returns false only when the DisableChanges setting is true.
            if (Settings.Default.DisableChanges == true)
                return false;
            return true;
        }

        private void ClearBackgroundMenuPopupListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            MenuPopup.IsOpen = false;
            // The canvas falls back to the window's own Background brush, and the view's image
            // path is cleared so a saved view has none.
            ViewCanvas.Background = Background;
            Views.Views[Views.LastactiveView].Bg_image = null;
            enableSaveViewButton();
        }

        private void Load_Bg_image(String filename)
        {
            try
            {
                // new Uri expects an absolute path, which the file dialog supplies. Any failure in
                // building the URI or reading the image shows a message and leaves the current
                // background as it is.
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(filename));
                ViewCanvas.Background = new ImageBrush(imgSource);
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.ImageReadError, "goJpeg");
            }
        }



        private void CameraListView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Up and Down both act on the item selected after the key is released, so arrow
            // navigation switches cameras just as a click does.
            if (e.Key == System.Windows.Input.Key.Up)
            {
                CamerListViewAction(CameraListView.SelectedItem);
            }
            if (e.Key == System.Windows.Input.Key.Down)
            {
                CamerListViewAction(CameraListView.SelectedItem);
            }
        }

        private void CameraListViewItem_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CamerListViewAction(sender);
        }

        private void CamerListViewAction(object sender)
        {
            // Alarms are suppressed, and the recording pager is reset to page 0 with both arrows
            // disabled and its panel emptied, before the camera switches.
            AlarmAllowed = false;
            ListViewItem listViewItem;

            disableSaveViewButton();
            ClearThumbImageBorder();
            RecordingPage = 0;
            RecordingPreviouslwArrowButton.IsEnabled = false;
            RecordingNextlwArrowButton.IsEnabled = false;
            RecordingsZapPanel.Children.Clear();

            // Leaving View mode rebuilds the main window with no view name before a single camera
            // is shown.
            if (Mode == ApplicationMode.View)
            {
                Mode = ApplicationMode.Camera;
                createMainWindow(null);
            }

            // The item's Content is cast to string and used as the camera name. State is saved
            // under Camera mode before SwichToCam and SetLayout run.
            listViewItem = sender as ListViewItem;

            SaveOldState(ApplicationMode.Camera, (string)listViewItem.Content);
            SwichToCam((string)listViewItem.Content, null);
            SetLayout();
        }

        public void LogText(string text)
        {
            // Text is appended as given, with no added line break.
            LogTextBox.AppendText(text);
        }

        private void log_NewEntry(object sender, Log.NewEntryEventArgs e)
        {
            // Log entries are echoed to the console.
            Console.WriteLine(e.Entry);
        }

        public void HandleConnectionState(object sender, ConnectionStateEventArgs e)
        {
            // The sender is expected to be a WebClient. The status bar shows its host followed by
            // the state name.
            var wc = sender as WebClient;
            string host = wc.Host;

            ConnectedStatusBarItem.Content = host + " " + e.ConnectionState;

            if (e.ConnectionState == WebClient.StateConnection.Connected)
            {

                // bNeedWindowInit is read again after InitWindow, so the blocks below see whatever
                // value InitWindow leaves.
                if (bNeedWindowInit)
                {
                    InitWindow();
                }

                UpdateCameraListView();
                UpdateIOListView();
                // The lists are refreshed and the reload timer started on every Connected event,
                // whether or not the window was just initialised.
                ReloadTimer.Start();

                if (bNeedWindowInit == false)
                {
                    if (Mode == ApplicationMode.New)
                    {
                        // In New mode, the camera already selected in the list is reopened.
                        if (CameraListView.SelectedItem != null)
                            CamerListViewAction(CameraListView.SelectedItem);
                    }
                }

                if (bNeedWindowInit == false)
                {
                    if (Mode == ApplicationMode.View)
                    {
                        // Load selected view
                        var selectedItem = ViewsListView.SelectedItem as lwListViewItem;
                        // In View mode, the selected view is rebuilt, with its Content taken as
                        // the view name.
                        createMainWindow(selectedItem.Content as string);
                    }
                }
            }

            // Host status markers are refreshed for every state change, not only Connected.
            UpdateHostslistviewStatus();
        }

        public void HandleDisConnected()
        {
            UpdateHostslistviewStatus();

            for (int i = 0; i < Hosts.Hosts.Count; i++)
            {
                try
                {
                    // The single | evaluates both comparisons, which gives the same result as ||
                    // here.
                    if (Hosts.Hosts[i].Wc.ConnectionState ==
                        WebClient.StateConnection.Disconnected |
                        Hosts.Hosts[i].Wc.ConnectionState == WebClient.StateConnection.Disconnecting)
                    {
                        if (Mode == ApplicationMode.Camera || Mode == ApplicationMode.View)
                        {
                            // Only when the active camera's recording comes from this host are the
                            // camera list and thumbnails rebuilt and the "no view" box shown.
                            if (ActiveCamera.Recording.WebClient.Host == Hosts.Hosts[i].Wc.Host)
                            {
                                CameraListView.Items.Clear();

                                ThumbWrapPanel.Children.Clear();
                                createThumbs();
                                Cam.NoViewViewBox.Visibility = Visibility.Visible;
                            }
                            if (ConnectButton.IsOn == true)
                            {
                                if (Hosts.Hosts[i].AllowReconnect)
                                    Hosts.Hosts[i].Wc.Connect();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A failure for one host is logged and the loop goes on to the next host.
                    log.Writeln(Log.LogLevel.logError, "HandleDisConnected - catch exeption!");
                }
            }
        }

        void UpdateHostslistviewStatus()
        {
            foreach (lwListViewItem Listviewitem in HostsListView.Items)
            {
                // List items whose Guid matches no host (-1) keep their current HasError value.
                int i = Hosts.FindHostbyGuid(Listviewitem.Guid);
                if (i != -1)
                {
                    Hostlist.Host Host = Hosts.Hosts[i];
                    // A host without a web client, or one in any state other than Connected, is
                    // marked as having an error.
                    if (Host.Wc != null)
                    {
                        if (Host.Wc.ConnectionState == WebClient.StateConnection.Connected)
                        {
                            Listviewitem.HasError = false;
                        }
                        else
                        {
                            Listviewitem.HasError = true;
                        }
                    }
                    else
                    {
                        Listviewitem.HasError = true;
                    }
                }
            }
        }
    }
}
