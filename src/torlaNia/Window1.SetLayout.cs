/*
 * Drives the main window's camera control and its switching between camera, view and recording
 * modes. The arrow buttons and the zoom slider all go through CallPtz. CallPtz, CallClickPT and
 * AreaZoom each build one request string from a camera-specific base plus named parameters. They
 * send it through GetActiveWC() only when the active camera is a PTZ camera whose recording web
 * client is Connected, and they swallow any failure. RecordingButton_Click uses goBackTo to decide
 * where to return, and it sets Mode before calling SetLayout, which reads Mode and ActiveCamera to
 * show, hide, enable and dim the panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using go1984Mobile;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;
using torlaNia.Properties;
using Microsoft.Win32;
using Microsoft.Samples.KMoore.WPFSamples.Zap;
using Microsoft.Samples.KMoore.WPFSamples.DateControls;
using System.Net;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Sends a click point together with the frame size it refers to. The request is the base
        /// from PTZButton.CallClickPT, then X, Y, Width and Height in that order, each written as
        /// the LWCamControl.ClickEventArgs field followed by the value.
        /// </summary>
        void CallClickPT(int x, int y, int width, int height)
        {
            if (ActiveCamera.Name != null)
                if (ActiveCamera.IsPtz)
                    if (ActiveCamera.Recording.WebClient.ConnectionState == go1984Mobile.WebClient.StateConnection.Connected)
                    {
                        string request = PTZButton.CallClickPT(Config.Data.Connect.Web, ActiveCamera.Name);
                        request += LWCamControl.ClickEventArgs.X + x;
                        request += LWCamControl.ClickEventArgs.Y + y;
                        request += LWCamControl.ClickEventArgs.Width + width;
                        request += LWCamControl.ClickEventArgs.Height + height;
                        try
                        {
                            // The response is closed at once because only the camera's reaction
                            // matters. Exceptions from the request or the close are dropped, so a
                            // failed command leaves the UI unchanged.
                            System.Net.HttpWebResponse response = GetActiveWC().Get(request);
                            response.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
        }


        /// <summary>
        /// Uses the same sending path as CallClickPT, but for a rectangle from (x, y) to (x2, y2).
        /// The corner keys come from lwRecordingControls.RecordingControlEventArgs, while the frame
        /// size keys are the ClickEventArgs ones that the click uses.
        /// </summary>
        void AreaZoom(int x, int y, int x2, int y2, int width, int height)
        {
            if (ActiveCamera.Name != null)
                if (ActiveCamera.IsPtz)
                    if (ActiveCamera.Recording.WebClient.ConnectionState == go1984Mobile.WebClient.StateConnection.Connected)
                    {
                        string request = PTZButton.CallClickPT(Config.Data.Connect.Web, ActiveCamera.Name);
                        request += lwRecordingControls.RecordingControlEventArgs.ItemX + x;
                        request += lwRecordingControls.RecordingControlEventArgs.ItemY + y;
                        request += lwRecordingControls.RecordingControlEventArgs.ItemX2 + x2;
                        request += lwRecordingControls.RecordingControlEventArgs.ItemY2 + y2;
                        request += LWCamControl.ClickEventArgs.Width + width;
                        request += LWCamControl.ClickEventArgs.Height + height;
                        try
                        {
                            System.Net.HttpWebResponse response = GetActiveWC().Get(request);
                            response.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
        }



        /// <summary>
        /// Zero means leave the parameter out: each argument is appended only when it is non-zero,
        /// so a call can never send a value of zero. A call with every argument zero still sends
        /// the bare base request. Parameters are appended as preset, pan, tilt, zoom, step zoom,
        /// focus, iris, which is not the argument order. Unlike the click methods, this one also
        /// checks that ActiveCamera itself is not null.
        /// </summary>
        void CallPtz(int Preset, int rPan, int rTilt, int Zoom, int rFocus, int rIris, int StepZoom)
        {

            if (ActiveCamera != null)
                if (ActiveCamera.Name != null)
                    if (ActiveCamera.IsPtz)
                        if (ActiveCamera.Recording.WebClient.ConnectionState == go1984Mobile.WebClient.StateConnection.Connected)
                        {
                            string request = PTZButton.CallClickPT(Config.Data.Connect.Web, ActiveCamera.Name);
                            if (Preset != 0)
                                request += Preset1EventArgs.Preset + Preset;
                            if (rPan != 0)
                                request += Preset1EventArgs.Pan + rPan;
                            if (rTilt != 0)
                                request += Preset1EventArgs.Tilt + rTilt;
                            if (Zoom != 0)
                                request += Preset1EventArgs.Zoom + Zoom;
                            if (StepZoom != 0)
                                request += Preset1EventArgs.StepZoom + StepZoom;
                            // The focus and iris keys come from Hostlist.Host.DescendingComparer,
                            // not from Preset1EventArgs.
                            if (rFocus != 0)
                                request += Hostlist.Host.DescendingComparer.Focus + rFocus;
                            if (rIris != 0)
                                request += Hostlist.Host.DescendingComparer.Iris + rIris;

                            // Failures are ignored, as for a click or an area zoom.
                            try
                            {
                                System.Net.HttpWebResponse response = GetActiveWC().Get(request);
                                response.Close();
                            }
                            catch (Exception)
                            {
                            }
                        }

        }

        /// <summary>
        /// Each arrow button sends one relative step of 5: left is pan -5, right is pan +5, up is
        /// tilt +5 and down is tilt -5.
        /// </summary>
        void LeftPTZButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CallPtz(0, -5, 0, 0, 0, 0, 0);
        }

        void RightPTZButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CallPtz(0, 5, 0, 0, 0, 0, 0);
        }

        void UpPTZButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CallPtz(0, 0, 5, 0, 0, 0, 0);
        }

        void DownPTZButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CallPtz(0, 0, -5, 0, 0, 0, 0);
        }

        void ZoomSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The cast to int truncates, so 3.7 sends zoom 3. Any value below 1 gives zoom 0,
            // which CallPtz leaves out, so only the base request is sent.
            CallPtz(0, 0, 0, (int)ZoomSlider.Value, 0, 0, 0);
        }
        void RecordingButton_Click(object sender, RoutedEventArgs e)
        {
            // Every path first disables the save view button and clears the calendar selection.
            disableSaveViewButton();

            RecordingMonthCalendar.SelectedDates.Clear();

            if (Mode == ApplicationMode.Recording)
            {
                // When leaving recording, goBackTo gives the mode and parameter to return to.
                // Without it, the window falls back to camera mode on the active camera.
                if (goBackTo != null)
                {
                    if (goBackTo.Mode == ApplicationMode.View)
                    {
                        // Mode must be set before SetLayout, because SetLayout picks the panels
                        // from Mode. In view mode SetLayout also clears RecordingsZapPanel, so
                        // this branch needs no explicit clear.
                        Mode = ApplicationMode.View;
                        SetLayout();
                        createMainWindow(goBackTo.Parameter);
                    }
                    if (goBackTo.Mode == ApplicationMode.Camera)
                    {
                        Mode = ApplicationMode.Camera;
                        // SwichToCam runs before SetLayout here, so the layout and its PTZ check
                        // are computed after the switch.
                        SwichToCam(goBackTo.Parameter, null);
                        SetLayout();
                        RecordingsZapPanel.Children.Clear();
                    }
                    // A goBackTo that points at recording mode can't be the target when leaving
                    // recording. It falls back to camera mode on the active camera, as when
                    // goBackTo is missing.
                    if (goBackTo.Mode == ApplicationMode.Recording)
                    {
                        Mode = ApplicationMode.Camera;
                        SwichToCam(ActiveCamera.Name, null);
                        SetLayout();
                        RecordingsZapPanel.Children.Clear();
                    }
                }
                else
                {
                    Mode = ApplicationMode.Camera;
                    SwichToCam(ActiveCamera.Name, null);
                    SetLayout();
                    RecordingsZapPanel.Children.Clear();
                }
            }
            else
            {
                // When entering recording with goBackTo in recording mode, the first page is not
                // added again. The panel is only made visible and rewound.
                if (goBackTo.Mode == ApplicationMode.Recording)
                {
                    Mode = ApplicationMode.Recording;
                    SetLayout();

                    RecordingsZapPanel.UpdateLayout();
                    RecordingsZapPanel.Visibility = Visibility.Visible;
                    // Setting CurrentItemIndex to 0 and invalidating makes the zap control redraw
                    // at its first item.
                    Zap.CurrentItemIndex = 0;
                    Zap.InvalidateVisual();
                }
                else
                {
                    Mode = ApplicationMode.Recording;
                    SetLayout();


                    // RecordingFirstPage is added only when not returning from recording mode. Every way
                    // out of recording mode clears RecordingsZapPanel, either here or through
                    // SetLayout in view mode.
                    RecordingsZapPanel.Children.Add(RecordingFirstPage);
                    RecordingsZapPanel.UpdateLayout();
                    Zap.CurrentItemIndex = 0;
                    Zap.InvalidateVisual();
                }
                // Both ways into recording mode refresh the first page's contents.
                UpdateRecordingPanel(RecordingFirstPage);
            }

        }

        /// <summary>
        /// Brings the window's panels in line with Mode. Topmost and the buttons are refreshed on
        /// every call. The rest runs only when ActiveCamera is set, and a Mode other than the three
        /// handled here leaves the panels untouched.
        /// </summary>
        private void SetLayout()
        {
            Window.Topmost = Settings.Default.StayOnTop;
            setButtons();
            if (ActiveCamera != null)
            {
                if (Mode == ApplicationMode.Camera)
                {
                    // ViewCanvas is skipped when it is null.
                    if (ViewCanvas != null)
                        ViewCanvas.Visibility = Visibility.Hidden;
                    Cam.Visibility = Visibility.Visible;
                    RecordingsZapPanel.Visibility = Visibility.Hidden;
                    ThumbScrollViewer.Visibility = Visibility.Visible;
                    VertSplitter.Visibility = Visibility.Visible;
                    RecordingControlViewBox.Visibility = Visibility.Hidden;
                    ViewsListView.IsEnabled = true;
                    RecordingMonthCalendar.IsEnabled = false;
                    // The PTZ panel is enabled at full opacity only for a PTZ camera. Otherwise it
                    // is dimmed to 0.3 and disabled.
                    if (ActiveCamera.IsPtz)
                    {
                        PTZBorder.Opacity = 1;
                        PTZViewBox.IsEnabled = true;
                    }
                    else
                    {
                        PTZBorder.Opacity = .3;
                        PTZViewBox.IsEnabled = false;
                    }
                }
                else
                    if (Mode == ApplicationMode.View)
                    {
                        // View mode also drops the calendar selection and removes the pages from
                        // RecordingsZapPanel. RecordingButton_Click relies on this when it leaves
                        // recording for a view.
                        RecordingMonthCalendar.SelectedDates.Clear();
                        if (ViewCanvas != null)
                            ViewCanvas.Visibility = Visibility.Visible;
                        Cam.Visibility = Visibility.Hidden;
                        RecordingsZapPanel.Children.Clear();
                        ThumbScrollViewer.Visibility = Visibility.Visible;
                        VertSplitter.Visibility = Visibility.Visible;
                        RecordingControlViewBox.Visibility = Visibility.Hidden;
                        ViewsListView.IsEnabled = true;
                        RecordingMonthCalendar.IsEnabled = false;
                        if (ActiveCamera.IsPtz)
                        {
                            PTZBorder.Opacity = 1;
                            PTZViewBox.IsEnabled = true;
                        }
                        else
                        {
                            PTZBorder.Opacity = 0.3;
                            PTZViewBox.IsEnabled = false;
                        }
                    }
                    else
                        if (Mode == ApplicationMode.Recording)
                        {
                            if (ViewCanvas != null)
                                ViewCanvas.Visibility = Visibility.Hidden;
                            Cam.Visibility = Visibility.Hidden;
                            // Entering recording stops live video: the camera's MJPEG stream is
                            // flagged to shut down, then the view canvas streams and the active
                            // web client's streams are cleared.
                            if (Cam.Mjpeg != null)
                                Cam.Mjpeg.ShutDown = true;
                            ClearViewCanvasMjpegs();
                            GetActiveWC().ClearMJpegs();

                            RecordingFirstPage.Visibility = Visibility.Visible;
                            RecordingsZapPanel.Visibility = Visibility.Visible;
                            ThumbScrollViewer.Visibility = Visibility.Hidden;
                            VertSplitter.Visibility = Visibility.Hidden;
                            RecordingControlViewBox.Visibility = Visibility.Visible;
                            // In recording mode the views list is disabled and the calendar is
                            // enabled. PTZ is always disabled and dimmed here, whatever the
                            // camera.
                            ViewsListView.IsEnabled = false;
                            RecordingMonthCalendar.IsEnabled = true;
                            PTZViewBox.IsEnabled = false;
                            PTZBorder.Opacity = 0.3;
                        }
            }
        }
    }

}
