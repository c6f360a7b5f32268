/*
 * Builds the camera display in the main window according to the application mode. In Edit mode it
 * rewires the single large camera control to the selected host's web client and shows it. In View
 * mode it hides that control, clears each host's MJPEG streams, and rebuilds a fresh canvas inside
 * the viewbox. It then fills the canvas with one tile per item of the named view, each with its
 * own MJPEG stream. Tile events route back to handlers here, such as the main-camera selector and
 * the wheel handlers that forward zoom to CallPtz.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using go1984Mobile;
using Wpf_Ijl;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using torlaNia.Properties;


namespace torlaNia
{
    //------------------------------------------------------------------------
    //--------------------- MAIN WINDOW DECLARATION --------------------------
    //------------------------------------------------------------------------
    public partial class Window1 : Window
    {
        /// <summary>
        /// Create Main window on the Firs tab
        /// </summary>
        private void createMainWindow(String Viewname)
        {
            Int32 i;
            Viewlist.View view = null;
            LWCamControl tile;

            ClearViewCanvasMjpegs();

            if (Mode == ApplicationMode.Edit)
            {

                // Handlers are removed before being added again so repeated calls do not attach
                // them twice; removing a handler that is not attached has no effect.
                Cam.Click -= Cam_Click;
                Cam.NewImage -= Cam_NewImage;
                Cam.CameraError -= Cam_CameraError;
                Cam.Wheel -= Cam_Wheel;

                if (Cam.Mjpeg != null)
                {
                    // The previous stream is flagged to shut down and released before the web
                    // client is replaced; no new stream is created here.
                    Cam.Mjpeg.ShutDown = true;
                    Cam.Mjpeg = null;
                }
                // GetActiveWC returns null when the selected host name is not found, so Cam.wc can
                // end up null.
                Cam.wc = GetActiveWC();                                 // Refresh webclient for Edit mode reSelect Hostlist
                Cam.Click += Cam_Click;
                Cam.NewImage += Cam_NewImage;
                Cam.CameraError += Cam_CameraError;
                Cam.Wheel += Cam_Wheel;

                // With no active camera the cursor keeps its current setting.
                if (ActiveCamera != null)
                {
                    if (ActiveCamera.IsPtz) Cam.Cursor = MouseCtrl;
                    else Cam.Cursor = Cursors.Arrow;
                }

                Cam.Animate = false;

                Cam.Visibility = Visibility.Visible;
                Cam.Cam2DImage.Visibility = Visibility.Visible;
            }

            // Every mode other than View, Edit included, stops here after updating the resizer;
            // the tile canvas below is built only in View mode.
            if (Mode != ApplicationMode.View)
            {
                EnableDisableResizer();
                return;
            }

            Cam.Cam2DImage.Visibility = Visibility.Hidden;
            Cam.Visibility = Visibility.Hidden;

            // Hosts whose web client is null are skipped.
            for (i = 0; i < Hosts.Hosts.Count; i++)
                if (Hosts.Hosts[i].Wc != null) Hosts.Hosts[i].Wc.ClearMJpegs();

            LayoutRoot.Children.Remove(ViewsViewbox);
            if (ViewCanvas != null)
            {
                ViewsViewbox.Child = null;                  // Remove previous canvas to Viewbox if is
                // The old canvas is unhooked from the right-click handler before it is dropped, so
                // it cannot raise that event any more.
                ViewCanvas.MouseRightButtonDown -= ViewCanvas_MouseRightButtonDown;
                ViewCanvas = null;
            }

            ViewCanvas = new Canvas();
            ViewCanvas.MouseRightButtonDown += ViewCanvas_MouseRightButtonDown;
            ViewCanvas.VerticalAlignment = VerticalAlignment.Stretch;
            ViewCanvas.HorizontalAlignment = HorizontalAlignment.Stretch;
            ViewCanvas.Background = Background;
            ViewCanvas.ClipToBounds = true;
            // Canvas size comes from the first grid column and the combined height of the first
            // two rows, matching the two-row span given to the viewbox below.
            ViewCanvas.Width = LayoutRoot.ColumnDefinitions[0].ActualWidth;
            ViewCanvas.Height = LayoutRoot.RowDefinitions[0].ActualHeight + LayoutRoot.RowDefinitions[1].ActualHeight;

            ViewsViewbox.VerticalAlignment = VerticalAlignment.Stretch;
            ViewsViewbox.HorizontalAlignment = HorizontalAlignment.Stretch;
            ViewsViewbox.Width = Double.NaN;
            ViewsViewbox.Height = Double.NaN;
            ViewsViewbox.Margin = new Thickness(5, 5, 5, 5);
            ViewsViewbox.Stretch = Stretch.Uniform;
            Grid.SetRow(ViewsViewbox, 0);
            Grid.SetColumn(ViewsViewbox, 0);
            Grid.SetRowSpan(ViewsViewbox, 2);
            Grid.SetColumnSpan(ViewsViewbox, 1);
            ViewsViewbox.Child = ViewCanvas;
            LayoutRoot.Children.Add(ViewsViewbox);
            // The layout pass sets ViewCanvas.ActualWidth and ActualHeight, which every tile size
            // and position below is computed from.
            ViewsViewbox.UpdateLayout();


            // Search right View from Views
            Int32 wantedView = Views.FindView(Viewname);
            view = Views.Views[wantedView];
            // The same index is written again to ViewCanvas.Tag at the end.
            Views.LastactiveView = wantedView;

            Int32 streamWidth, streamHeight;
            MJpeg stream;
            go1984Mobile.WebClient wc = null;

            for (i = 0; i < view.ViewItems.Count; i++)
            {
                tile = new LWCamControl();
                // Relative item values are fractions of the canvas: rWidth 0.5 on an 800-wide
                // canvas gives 400, and rLeft 0.25 gives 200.
                tile.Width = (view.ViewItems[i].rWidth) * ViewCanvas.ActualWidth;
                tile.Height = (view.ViewItems[i].rHeight) * ViewCanvas.ActualHeight;
                tile.Left = (view.ViewItems[i].rLeft) * ViewCanvas.ActualWidth;
                tile.Top = (view.ViewItems[i].rTop) * ViewCanvas.ActualHeight;
                tile.Hosts = Hosts;
                tile.Is3DImage = false;
                // An item with rWidth zero has only absolute values, on a 1920 x 1600 reference grid.
                // For example, on a 1000 wide canvas, Width 960 gives 500 and Left 480 gives 250.
                if (view.ViewItems[i].rWidth == 0.0)     // on resize if both of it are one it is Bug
                {
                    // Only the canvas size is truncated to an integer before scaling.
                    tile.Width = (Int32)(ViewCanvas.ActualWidth) * (view.ViewItems[i].Width) / 1920;
                    tile.Height = (Int32)(ViewCanvas.ActualHeight) * (view.ViewItems[i].Height) / 1600;
                    tile.Left = (Int32)(ViewCanvas.ActualWidth) * (view.ViewItems[i].Left) / 1920;
                    tile.Top = (Int32)(ViewCanvas.ActualHeight) * (view.ViewItems[i].Top) / 1600;
                }
                tile.Stretchmode = (Stretch)(view.ViewItems[i].Stretchmode);
                // A stored stretch mode of None is replaced with Fill.
                if (tile.Stretchmode == Stretch.None) tile.Stretchmode = Stretch.Fill;    // if Stretchmode is None Errors!

                if (view.ViewItems[i].Itemtype == Viewlist.Itemtypes.CameraMain) tile.IsMainCamera = true;  // Select one camera to show big 3D picture

                tile.ShowBorder = true;
                tile.Visibility = Visibility.Visible;
                try
                {
                    stream = null;
                    // Any exception while finding the host or camera or creating the stream lands
                    // in the catch. The tile is still added to the canvas, but its NoViewViewBox
                    // is shown instead.
                    Int32 hostIndex = Hosts.FindHostbyDomain(view.ViewItems[i].Domain);
                    wc = Hosts.Hosts[hostIndex].Wc;
                    Int32 maxquality;
                    maxquality = Hosts.Hosts[hostIndex].LiveQuality;
                    tile.wc = wc;
                    // Only one dimension is requested and the other stays zero: width when the
                    // image area is at least as tall as it is wide, otherwise height. For example,
                    // a 320 x 240 area gives width 0 and height 240, and a 240 x 320 area gives
                    // width 240 and height 0.
                    streamWidth = (Int32)(tile.Cam2DImage.ActualWidth);
                    streamHeight = 0;
                    if (tile.Cam2DImage.ActualHeight < tile.Cam2DImage.ActualWidth)
                    {
                        streamWidth = 0;
                        streamHeight = (Int32)(tile.Cam2DImage.ActualHeight);
                    }
                    // Hosts at full live quality use FullQualityScene; all other hosts use
                    // ReducedQualityScene.
                    if (maxquality == 100)
                        stream = new MJpeg(wc, wc.FindCamera(view.ViewItems[i].Camera), streamWidth, streamHeight, maxquality, Consts.FullQualityScene, 0, false, ACKCount, ACKTimeOut, 100);
                    else
                    {
                        stream = new MJpeg(wc, wc.FindCamera(view.ViewItems[i].Camera), streamWidth, streamHeight, maxquality, Consts.ReducedQualityScene, 0, false, ACKCount, ACKTimeOut, 100);
                    }
                    tile.Mjpeg = stream;
                    // PTZ cameras get the MouseCtrl cursor; other tiles keep the default.
                    if (wc.FindCamera(view.ViewItems[i].Camera).IsPtz) tile.Cursor = MouseCtrl;
                }
                catch
                {
                    tile.NoViewViewBox.Visibility = Visibility.Visible;                // give error message
                }

                if (ActiveCamera != null)
                {
                    // This overrides the border set above: only a tile whose camera name matches
                    // ActiveCamera.Name keeps its border, and with no active camera no tile has
                    // one.
                    if (view.ViewItems[i].Camera == ActiveCamera.Name) tile.ShowBorder = true;
                    else tile.ShowBorder = false;
                }
                else
                {
                    tile.ShowBorder = false;
                }
                tile.Animate = false;
                tile.Click += View_Click;
                tile.Wheel += View_Wheel;
                tile.Delete += Delete_Cam;
                tile.LayoutChanged += View_LayoutChanged;
                // Cam_NewImage and Cam_CameraError are shared with the Edit-mode camera, so they
                // receive events from both kinds of control.
                tile.NewImage += Cam_NewImage;
                tile.CameraError += Cam_CameraError;
                tile.MainCamera += View_MainCamera;
                ViewCanvas.Children.Add(tile);
            }


            if (view.Bg_image != null) Load_Bg_image(view.Bg_image);                      // Fit Viewbox size to ImageCanvas with the Bg_image
            setButtons();

            ViewCanvas.Tag = Views.FindView(Viewname);                               // For LayoutChanged event from Clbuttonbackground_click
            EnableDisableResizer();
        }

        // Set Bg_Image and IsMainCamera
        void View_MainCamera(object sender, LWCamControl.MainCameraEventArgs e)
        {
            Int32 i;
            LWCamControl camControl;

            for (i = 0; i < ViewCanvas.Children.Count; i++)
                if ((ViewCanvas.Children[i] as LWCamControl) != null)
                {
                    // Children that are not LWCamControl are skipped; among tiles, only the sender
                    // is marked main and all others are cleared.
                    camControl = (ViewCanvas.Children[i] as LWCamControl);
                    if (camControl != sender) camControl.IsMainCamera = false;                                  // take away old main camera
                    else camControl.IsMainCamera = true;
                }

            // Changing the main camera alters the view, so saving is offered.
            enableSaveViewButton();
        }

        // Turn Ptz on
        void View_Wheel(object sender, LWCamControl.WheelEventArgs e)
        {
            // Only the last CallPtz argument is non-zero: the wheel delta divided by ten, so a
            // delta of 120 becomes 12 and -120 becomes -12.
            CallPtz(0, 0, 0, 0, 0, 0, e.Delta / 10);
        }

        void Cam_Wheel(object sender, LWCamControl.WheelEventArgs e)
        {
            // The Edit-mode camera forwards the wheel exactly as View_Wheel does.
            CallPtz(0, 0, 0, 0, 0, 0, e.Delta / 10);
        }




        /// <summary>
        /// Get webclient to refresh Hostlist
        /// </summary>

        go1984Mobile.WebClient GetActiveWC()
        {
            Int32 Hostindex = 0;
            // With no selection, the first host's client is returned.
            if (this.HostsListView.SelectedItem == null) return Hosts.Hosts[0].Wc;
            ListViewItem listitem = this.HostsListView.SelectedItem as ListViewItem;

            // The selected item's content is the host name. A negative index means no host
            // matched, and null is returned.
            Hostindex = Hosts.FindHostbyName(listitem.Content as String);

            if (Hostindex < 0) return null;

            return Hosts.Hosts[Hostindex].Wc;

        }


        /// <summary>
        /// Sound play for messages
        /// </summary>

        private void PlaySoundFile(String Filename)
        {
            try
            {
                // SoundPlayer.Play starts playback asynchronously. Any exception from setting the
                // location or starting playback shows a message box instead of propagating.
                player.SoundLocation = Filename;
                player.Play();
            }
            catch
            {

                MessageBox.Show(go1984Mobile.Resources.CannotLoadSoundFile, Properties.Resources.Information);
            }
        }


        /// <summary>
        /// Camera errors from the Edit-mode camera and from every tile arrive here and take no
        /// action.
        /// </summary>
        void Cam_CameraError(object sender, LWCamControl.CameraErrorEventArgs e)
        {
        }


    }
}
