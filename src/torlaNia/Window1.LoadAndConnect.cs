/*
 * Pages recording thumbnails, restores the window's saved placement, and connects or disconnects
 * camera hosts. UpdateRecordingPanel fills a WrapPanel with thumbnails for the calendar's selected
 * day, starting at RecordingPage times the number that fit in the panel. The previous-arrow
 * handler moves RecordingPage and the Zap index back together. Connect and ConnectButton_Click add
 * handlers for four web client events on each host and start connecting. Disconnect tears down the
 * camera controls on ViewCanvas, disconnects the hosts, clears the view selection and returns Mode
 * to Camera.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using go1984Mobile;
using System.Net;
using Microsoft.Win32;
using System.Windows.Interop;
using Kent.Boogaart.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Samples.KMoore.WPFSamples.Zap;
using Microsoft.Samples.KMoore.WPFSamples.DateControls;


namespace torlaNia
{
    public partial class Window1 : Window 
    {
        /// <summary>
        /// Steps back one page and one Zap item, clamping both at zero; reaching page zero disables
        /// the previous arrow.
        /// </summary>
        private void RecordingPreviouslwArrowButton_MouseLeftButtonDown(
            object sender, MouseButtonEventArgs e)
        {
            RecordingPage --;

            ClearThumbImageBorder();

            if (RecordingPage <= 0)
            {
                RecordingPage = 0;

                RecordingPreviouslwArrowButton.IsEnabled = false;
            }

            this.Zap.CurrentItemIndex = Zap.CurrentItemIndex - 1;

            if (Zap.CurrentItemIndex < 0)
            {
                this.Zap.CurrentItemIndex = 0;
            }

            // Re-enables the next arrow whenever the clamped Zap index is still below the panel's
            // child count.
            if (Zap.CurrentItemIndex < Zap.ZapPanel.Children.Count)
            {
                RecordingNextlwArrowButton.IsEnabled = true;
            }
        }

        private void UpdateRecordingPanel(WrapPanel p)
        {
            // The calendar refresh is queued at SystemIdle, so it runs after the work already
            // pending on the dispatcher.
            this.Window.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new del_RefreshCalendar(RefreshCalendar));
            
            DateTime date;

            if (this.RecordingMonthCalendar.SelectedDate.HasValue)
            {
                date = this.RecordingMonthCalendar.SelectedDate.Value;
            }
            else
            {
                date = DateTime.Now;
            }

            // When the date has no record day, the panel keeps its current children and only the
            // layout is refreshed.
            if (ActiveCamera.Recording.FindRecordDay(date) == null)
            {
                this.UpdateLayout();
                return;
            }

            // The found day is kept in the recordday field, and every thumbnail created below gets
            // it as its Recordday.
            recordday = ActiveCamera.Recording.FindRecordDay(date);

            // The scenes for this day are not loaded yet. The panel is stored in RecordingFirstPage and a
            // refresh is requested. The panel keeps its old children because the return comes
            // before Clear.
            if (!recordday.ScenesReceived)
            {
                RecordingFirstPage = p;

                ActiveCamera.Recording.RefreshScenesOfDay(date);

                this.UpdateLayout();
                return;
            }

            // Each thumbnail slot takes 204 px across and 136 px down, and integer division drops
            // any partial slot. For example, a width of 840 with margins of 10 and 10 gives 820 /
            // 204 = 4 columns.
            int columns = (int)(p.RenderSize.Width - p.Margin.Left - p.Margin.Right) / 204;


            int rows = (int)(p.RenderSize.Height - p.Margin.Top - p.Margin.Bottom) / 136;

            // With 4 columns and 4 rows a page holds 16 scenes; on page 2, First is 32.
            int max = columns * rows;

            int First = RecordingPage * (max);
            
            p.Children.Clear();

            // The next arrow is disabled when this page reaches the end of the list: with 40
            // scenes, 32 + 16 = 48 >= 40. If the panel is too small for one slot, max is 0 and no
            // thumbnail is added.
            if (First + max >= recordday.SceneList.Count)
            {

                RecordingNextlwArrowButton.IsEnabled = false;

            }
            else
            {
                
                RecordingNextlwArrowButton.IsEnabled = true;
            }

            // Indexes run from First to the smaller of the scene count and First + max, so page 2
            // of 40 scenes shows indexes 32 to 39.
            for (int i=First; i < Math.Min(recordday.SceneList.Count, max + First); i++)
            {
                
                ThumbImage ti;
                
                ti = new ThumbImage();

                ti.Index = i;
                ti.WebClient = this.ActiveCamera.Recording.WebClient;
                // Thumbnail quality comes from the host whose domain matches the host of the
                // recording web client.
                ti.Quality = this.Hosts.Hosts[
                        this.Hosts.FindHostbyDomain(ActiveCamera.Recording.WebClient.Host)
                    ].ThumbsQuality;

                ti.Margin = new Thickness(4, 4, 4, 4);
                ti.Width = ThumbWidth;
                ti.Height = ThumbHeight;

                ti.Camname = this.ActiveCamera.Name;
                ti.Recordday = recordday;

                ti.MouseLeftButtonDown += new MouseButtonEventHandler(Thumb_MouseLeftButtonDown);

                ti.ShowBorder = false;

                p.Children.Add(ti);

                // The image is fetched on the thread pool after the thumbnail has been added, so
                // the panel fills without waiting for any download.
                ThreadPool.QueueUserWorkItem(ti.GetThumb);
            }

            this.UpdateLayout();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {

            InitWindow();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // The saved position is always applied. Width and height are applied only when they
            // are not -1, so -1 keeps the size declared for the window.
            this.Left = torlaNia.Properties.Settings.Default.WindowLeft;
            this.Top = torlaNia.Properties.Settings.Default.WindowTop;


            // Either fullscreen setting skips the saved size and WindowState entirely.
            if (torlaNia.Properties.Settings.Default.FullScreen || torlaNia.Properties.Settings.Default.FullscreenStartup)
            {

                this.SetFullScreen(true);

            }
            else
            {
          
                if (torlaNia.Properties.Settings.Default.WindowWidth != -1)
                {

                    this.Width = torlaNia.Properties.Settings.Default.WindowWidth;

                }

                if (torlaNia.Properties.Settings.Default.WindowHeight != -1)
                {

                    this.Height = torlaNia.Properties.Settings.Default.WindowHeight;

                }


                this.WindowState = torlaNia.Properties.Settings.Default.WindowState;

            }

            OperatingSystem os = System.Environment.OSVersion;

            // On NT 5.x other than 5.0 (for example 5.1 or 5.2), this window's composition target
            // is set to software-only rendering. This runs in Loaded, where the window already has
            // its HwndSource.
            if (os.Platform == System.PlatformID.Win32NT)
            {

                if (os.Version.Major == 5)
                {

                    if (os.Version.Minor != 0)
                    {

                        var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
                        var hwndTarget = hwndSource.CompositionTarget;
                        hwndTarget.RenderMode = RenderMode.SoftwareOnly;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the stay-on-top setting, then adds all four handlers to each host's client and
        /// starts its connection. Unlike ConnectButton_Click, it checks neither Wc nor the
        /// connection state, and it does not remove handlers first.
        /// </summary>
        private void Connect()
        {
            this.Window.Topmost = torlaNia.Properties.Settings.Default.StayOnTop;


            for (int i= 0; i <= Hosts.Hosts.Count - 1; i++)
            {


                Hosts.Hosts[i].Wc.ConnectedEvent    += _ConnectedEventHandler;
                Hosts.Hosts[i].Wc.ConnectionStateEvent += _ConnectionStateEvent;
                Hosts.Hosts[i].Wc.DisconnectedEvent += _DisconnectedEvent;
                Hosts.Hosts[i].Wc.ErrorStateEvent   += _ErrorStateEvent;

                Hosts.Hosts[i].Wc.Connect();
            }
          
        }

        private void Disconnect()
        {
            if (ViewCanvas != null)
            {

                // Each camera control loses its seven handlers, and its Mjpeg stream is flagged
                // ShutDown and detached before the control is disposed. Only then is the canvas
                // cleared.
                for (int i = 0; i <= ViewCanvas.Children.Count - 1; i++)
                {
                    if (ViewCanvas.Children[i] is LWCamControl)
                    {
                        (ViewCanvas.Children[i] as LWCamControl).Delete -= new LWCamControl.DeleteEventHandler(Delete_Cam);
                        (ViewCanvas.Children[i] as LWCamControl).Click -= new LWCamControl.ClickEventHandler(View_Click);
                        (ViewCanvas.Children[i] as LWCamControl).NewImage -= new LWCamControl.NewImageEventHandler(Cam_NewImage);
                        (ViewCanvas.Children[i] as LWCamControl).CameraError -= new LWCamControl.CameraErrorEventHandler(Cam_CameraError);
                        (ViewCanvas.Children[i] as LWCamControl).LayoutChanged -= new LWCamControl.LayoutChangedEventHandler(View_LayoutChanged);
                        (ViewCanvas.Children[i] as LWCamControl).Wheel -= new LWCamControl.WheelEventHandler(View_Wheel);
                        (ViewCanvas.Children[i] as LWCamControl).MainCamera -= new LWCamControl.MainCameraEventHandler(View_MainCamera);
                        if ((ViewCanvas.Children[i] as LWCamControl).Mjpeg != null)
                        {
                            (ViewCanvas.Children[i] as LWCamControl).Mjpeg.ShutDown = true;

                            (ViewCanvas.Children[i] as LWCamControl).Mjpeg = null;
                        }

                        (ViewCanvas.Children[i] as LWCamControl).Dispose();
                    }
                }

                ViewCanvas.Children.Clear();
            }


            for (int i = 0; i <= Hosts.Hosts.Count - 1; i++)
            {

                // The status bar is overwritten for each host, so it ends up showing the last
                // host's text.
                ConnectedStatusBarItem.Content = Hosts.Hosts[i].Domain + " Disconnected";


                if (Hosts.Hosts[i].Wc != null)
                {

                    // Only clients that are not already disconnected are handled. WantDisconnect
                    // is set before ClearMJpegs, Disconnect and LogOff.
                    if (Hosts.Hosts[i].Wc.ConnectionState != go1984Mobile.WebClient.StateConnection.Disconnected)
                    {

                        Hosts.Hosts[i].Wc.WantDisconnect = true;

                        Hosts.Hosts[i].Wc.ClearMJpegs();


                        Hosts.Hosts[i].Wc.Disconnect();
                        Hosts.Hosts[i].Wc.LogOff();

                    }
                }
            }

            // Every entry in the views list is deselected.
            for (int i = 0; i <= ViewsListView.Items.Count - 1; i++)
            {

                ListViewItem item = ViewsListView.Items[i] as ListViewItem;

                item.IsSelected = false;
            }

            // SetLayout rebuilds the layout after Mode has been reset to Camera.
            Mode = ApplicationMode.Camera;

            SetLayout();
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            // IsOn chooses the action: on disconnects, off connects.
            if (ConnectButton.IsOn)
            {
                this.Disconnect();

                ConnectButton.IsOn = false;
            }
            else
            {
                for (int i=0; i <= Hosts.Hosts.Count - 1; i++)
                {
                    // As in Disconnect, the status bar ends up showing the last host's domain.
                    ConnectedStatusBarItem.Content = Hosts.Hosts[i].Domain + " Connecting";


                    if (Hosts.Hosts[i].Wc != null)
                    {

                        // Hosts that are already connected are skipped, so handlers are added only
                        // to clients being connected. Handlers from an earlier connect are removed
                        // first, so each is added once.
                        if (Hosts.Hosts[i].Wc.ConnectionState != go1984Mobile.WebClient.StateConnection.Connected)
                        {
                            Hosts.Hosts[i].Wc.ConnectedEvent -= _ConnectedEventHandler;
                            Hosts.Hosts[i].Wc.ConnectionStateEvent -= _ConnectionStateEvent;
                            Hosts.Hosts[i].Wc.DisconnectedEvent -= _DisconnectedEvent;
                            Hosts.Hosts[i].Wc.ErrorStateEvent -= _ErrorStateEvent;
                            Hosts.Hosts[i].Wc.ConnectedEvent += _ConnectedEventHandler;
                            Hosts.Hosts[i].Wc.ConnectionStateEvent += _ConnectionStateEvent;
                            Hosts.Hosts[i].Wc.DisconnectedEvent += _DisconnectedEvent;
                            Hosts.Hosts[i].Wc.ErrorStateEvent += _ErrorStateEvent;

                            Hosts.Hosts[i].Wc.Connect();
                        }
                    }
                }

                // The button is marked on once connects have been started, whether or not any of
                // them succeed.
                ConnectButton.IsOn = true;
            }

            // setButtons runs after either branch, so the buttons reflect the new IsOn state.
            this.setButtons();
        }
        
        
        private void PanTiltlwJoystik_Move(object sender, lwJoystik.MoveEventArgs e)
        {
            // On the UI thread the pan and tilt values go straight to CallPtz. Otherwise the call
            // is queued on the window's dispatcher.
            if (this.Window.Dispatcher.CheckAccess())
            {
                this.CallPtz(0, e.Pan, e.Tilt, 0, 0, 0, 0);


            }
            else
            {

                // The first argument, 0, is passed on its own and the other six go in the array,
                // which together fill CallPtz's seven parameters in the same order as the direct
                // call.
                this.Window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new del_CallPtz(this.CallPtz), 0, new object[] { e.Pan , e.Tilt , 0, 0, 0, 0 });
            }
        }
        


    }
}
