/*
 * Handles the events that camera tiles (LWCamControl) raise in the main window: new motion images,
 * clicks, layout changes and deletes. In view mode a motion image flashes a red border on the
 * tile, and it may restore the window or play an alarm sound, both gated by AlarmAllowed.
 * Ctrl-clicks send either a point click or an area zoom, and double-clicks change the application
 * mode. A single click in view mode selects a tile, switches the active camera and moves the
 * main-camera tile onto the clicked camera's stream. The border helpers walk the ViewCanvas
 * children to clear selection borders and to stop or start the flash and dim animations.
 */
using go1984Mobile;
using torlaNia.Properties;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using Kent.Boogaart.Windows.Controls;
using System.Windows.Shell;

namespace torlaNia
{
    public partial class Window1 : Window
    {
        #region GUI Functions

        private void Cam_NewImage(Object sender, LWCamControl.NewImageEventArgs e)
        {
            LWCamControl cam = sender as LWCamControl;
            if (MotionButton.IsOn)
            {
                // Only tiles that are neither recording nor showing a 3D image flash. Every red
                // border is cleared first, so at most one tile shows it.
                if (Mode == ApplicationMode.View)
                    if (!cam.IsRec && !cam.Is3DImage)
                    {
                        ResetRedViewBorders();
                        cam.ShowRedBorder = true;
                        Storyboard sb = (Storyboard)cam.FindResource("redFlash");
                        // The storyboard is started as controllable, which lets
                        // ResetDimmRedViewBorders remove it from the tile later.
                        sb.Begin(cam, true);
                    }
                // Both actions set AlarmAllowed to false, so the popup and the sound fire once
                // until other code sets it back to true.
                if (!Cam.IsRec && AlarmAllowed)
                {
                    if (PopUpButton.IsOn)
                    {
                        // Restores the window to the state saved in settings.
                        Window.WindowState = Settings.Default.WindowState;
                        AlarmAllowed = false;
                    }
                    if (AlarmSoundButton.IsOn)
                    {
                        this.PlaySoundFile(ExePath + "alarm.wav");
                        AlarmAllowed = false;
                    }
                }
            }
        }

        private void View_LayoutChanged(Object sender, LWCamControl.LayoutChangedEventArgs e)
        {
            this.enableSaveViewButton();
        }

        private void Cam_Click(object sender, LWCamControl.ClickEventArgs e)
        {
            // Ctrl-clicks on a tile that is not recording never reach the double-click handling,
            // because of the return below.
            if ((!(sender as LWCamControl).IsRec) && (Keyboard.Modifiers == ModifierKeys.Control))
            {
                // Moving less than 5 pixels on either axis counts as a point click. For example, a
                // press at (100,100) and a release at (102,180) differ by 2 in x, so CallClickPT
                // runs. Only moves of 5 or more on both axes zoom the area.
                if (e.width > 0 && e.height > 0)
                    if (Math.Abs(e.x - e.x2) < 5 || Math.Abs(e.y - e.y2) < 5)
                        this.CallClickPT(e.x, e.y, e.width, e.height);
                    else
                        this.AreaZoom(e.x, e.y, e.x2, e.y2, e.width, e.height);
                return;
            }
            // A double-click while connected, with a saved goBackTo target, restores that target's
            // mode and layout.
            if (e.ClickCount > 1)
                if (ConnectButton.IsOn)
                    if (goBackTo != null)
                    {
                        if (goBackTo.Mode == ApplicationMode.View)
                        {
                            Mode = ApplicationMode.View;
                            this.SetLayout();
                            // Rebuilds the main window from the saved parameter.
                            createMainWindow(goBackTo.Parameter);
                        }
                        if (goBackTo.Mode == ApplicationMode.Recording)
                        {
                            Mode = ApplicationMode.Recording;
                            this.SetLayout();
                        }
                        else
                            if (goBackTo.Mode == ApplicationMode.Camera)
                            {
                                Mode = ApplicationMode.Camera;
                                this.SetLayout();
                                createMainWindow(null);
                                // The window is rebuilt with no parameter, and then the camera
                                // named by the saved parameter is selected.
                                SwichToCam(goBackTo.Parameter, null);
                            }
                    }
        }

        private void View_Click(object sender, LWCamControl.ClickEventArgs e)
        {
            LWCamControl cam = sender as LWCamControl;
            // Clicks are ignored unless connected and unless this tile's web client reports
            // Connected.
            if (!ConnectButton.IsOn)
                return;
            if (cam.wc.ConnectionState != go1984Mobile.WebClient.StateConnection.Connected)
                return;
            // A double-click opens the clicked camera in camera mode. The save-view button is
            // turned off before leaving view mode.
            if (e.ClickCount > 1)
            {
                disableSaveViewButton();
                Mode = ApplicationMode.Camera;
                createMainWindow(null);
                SwichToCam(cam.wc, e.Cam, null);
                SetLayout();
                return;
            }
            if (sender is LWCamControl)
            {
                this.ResetViewBorders();
                cam.ShowBorder = true;
                // The active camera is switched only when the clicked camera's name differs from
                // it, and the thumbnails then scroll to the bottom.
                if (!ActiveCamera.Name.Equals(cam.Mjpeg.Camera.Name))
                {
                    this.SwichToCam(cam.wc, cam.Mjpeg.Camera.Name, null);
                    ThumbScrollViewer.ScrollToBottom();
                    this.SetLayout();
                }
                if (cam.IsMainCamera)
                {
                    // On the main-camera tile, Ctrl-clicks use the same 5-pixel rule as Cam_Click.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                        if (e.width > 0 && e.height > 0)
                            if (Math.Abs(e.x - e.x2) < 5 || Math.Abs(e.y - e.y2) < 5)
                                this.CallClickPT(e.x, e.y, e.width, e.height);
                            else
                                this.AreaZoom(e.x, e.y, e.x2, e.y2, e.width, e.height);
                }
                else if (ViewCanvas != null)
                {
                    // For other tiles, the first child flagged as main camera is found and rebound
                    // to the clicked camera. The break stops after that one.
                    Int32 i = 0;
                    LWCamControl item;
                    while (i < ViewCanvas.Children.Count)
                    {
                        item = ViewCanvas.Children[i] as LWCamControl;
                        if (item != null && item.IsMainCamera)
                        {
                            // The old stream is flagged to shut down and removed from its web
                            // client before the reference is dropped. The thread then pauses 20 ms
                            // before the new stream is created.
                            item.Mjpeg.ShutDown = true;
                            item.wc.RemoveMJpeg(item.Mjpeg);
                            item.Mjpeg = null;
                            System.Threading.Thread.Sleep(20);
                            // The main view stays in place but gets a new stream for the clicked
                            // camera, on that camera's web client, with the same size, compression
                            // and sync settings. The old stream is shut down and detached from its
                            // web client first.
                            item.wc = cam.wc;
                            item.Mjpeg = new MJpeg(cam.wc, cam.Mjpeg.Camera, cam.Mjpeg.Width, cam.Mjpeg.Height, cam.Mjpeg.CompressionLevel, EyeImage.MainCameraScene, 0, false, cam.Mjpeg.SyncMaxCount, cam.Mjpeg.SyncTimeout, 100);
                            break;
                        }
                        i = i + 1;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Stops the red flash by removing the redFlash storyboard from each camera tile. Other
        /// children are skipped.
        /// </summary>
        private void ResetDimmRedViewBorders()
        {
            Int32 i = 0;
            if (ViewCanvas != null)
                while (i < ViewCanvas.Children.Count)
                {
                    if (ViewCanvas.Children[i] is LWCamControl)
                    {
                        LWCamControl item = (LWCamControl)ViewCanvas.Children[i];
                        Storyboard sb = (Storyboard)item.FindResource("redFlash");
                        sb.Remove(item);
                    }
                    i++;
                }
        }   

        /// <summary>
        /// Clears the red border on each camera tile. When MotionMode is set, it also starts the
        /// redFade dimming on tiles that are fully opaque and not under the mouse.
        /// </summary>
        private void ResetRedViewBorders()
        {
            Int32 i = 0;
            SplineDoubleKeyFrame keyFrame;
            Storyboard sb;
            DoubleAnimationUsingKeyFrames animation;
            if (ViewCanvas != null)
                while ((i < ViewCanvas.Children.Count))
                {
                    if (ViewCanvas.Children[i] is LWCamControl)
                        ((LWCamControl)ViewCanvas.Children[i]).ShowRedBorder = false;
                    if (Settings.Default.MotionMode) //Jspcial Camaera Feature Begin
                    {
                        LWCamControl cam = (LWCamControl)ViewCanvas.Children[i];
                        if (cam.Opacity == 1.0F)
                            if (!cam.IsMouseOver)
                            {
                                sb = (Storyboard)cam.FindResource("redFade");
                                animation = sb.Children.ElementAt(0) as DoubleAnimationUsingKeyFrames;
                                if (animation != null)
                                {
                                    keyFrame = animation.KeyFrames[1] as SplineDoubleKeyFrame;
                                    if (keyFrame != null)
                                    {
                                        // Target opacity comes from DimmLevel. With DimmLevel 49
                                        // it is 1 - 50/100 = 0.5, and with 99 it is 0. With
                                        // DimmSpeed 3 the fade reaches that value after 3 seconds.
                                        keyFrame.Value = 1 - (Settings.Default.DimmLevel + 1d) / 100d;
                                        keyFrame.KeyTime = new TimeSpan(0, 0, Settings.Default.DimmSpeed);
                                    }
                                }
                                // The fade starts with the key frame values just set on the shared
                                // storyboard resource.
                                sb.Begin(cam, true);
                            }
                    }//Special Camaera Feature End                
                    i++;
                }
        }

        /// <summary>
        /// Clears the selection border on each camera tile before View_Click marks the clicked one.
        /// </summary>
        private void ResetViewBorders()
        {
            Int32 i = 0;
            if (ViewCanvas != null)
                while (i < ViewCanvas.Children.Count)
                {
                    if (ViewCanvas.Children[i] is LWCamControl)
                        ((LWCamControl)ViewCanvas.Children[i]).ShowBorder = false;
                    i++;
                }
        }

        #region Delete Camera from Viewview
        /// <summary>
        /// Drops the tile's stream reference, takes the tile off the canvas and disposes it.
        /// Because the layout changed, the save-view button is enabled.
        /// </summary>
        private void Delete_Cam(object sender, LWCamControl.DeleteEventArgs e)
        {
            LWCamControl cam = sender as LWCamControl;
            cam.Mjpeg = null;
            ViewCanvas.Children.Remove(cam);
            cam.Dispose(); 
            this.enableSaveViewButton();
        }
        #endregion
    }
}
