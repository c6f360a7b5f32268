/*
 * Handles saving and teardown for the main window, plus two UI handlers (the recording calendar
 * and the settings button). SaveViews rebuilds the view whose index is stored in ViewCanvas.Tag
 * from the camera controls on the canvas, then writes the whole Views list to views.xml. Quit
 * stores the last mode and name and the window placement in application settings. It then calls
 * SaveGridLayout, which adds grid proportions and persists every setting. Finally it stops the
 * MJPEG clients, clears the canvas and calls Disconnect.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using Microsoft.Samples.KMoore.WPFSamples.DateControls;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// For each LWCamControl on the canvas, detaches the seven event handlers, clears its image
        /// and sets its MJPEG client's ShutDown flag before dropping and disposing it. Removing
        /// with a new delegate instance works because delegates compare by target and method.
        /// </summary>
        private void ClearViewCanvasMjpegs()
        {
            // control image delegate cleanup
            if (ViewCanvas != null)
                for (int i = 0; i < ViewCanvas.Children.Count; i++)
                    if (ViewCanvas.Children[i] is LWCamControl)
                    {
                        (ViewCanvas.Children[i] as LWCamControl).Click -= new LWCamControl.ClickEventHandler(View_Click);
                        (ViewCanvas.Children[i] as LWCamControl).Delete -= new LWCamControl.DeleteEventHandler(Delete_Cam);
                        (ViewCanvas.Children[i] as LWCamControl).NewImage -= new LWCamControl.NewImageEventHandler(Cam_NewImage);
                        (ViewCanvas.Children[i] as LWCamControl).CameraError -= new LWCamControl.CameraErrorEventHandler(Cam_CameraError);
                        (ViewCanvas.Children[i] as LWCamControl).LayoutChanged -= new LWCamControl.LayoutChangedEventHandler(View_LayoutChanged);
                        (ViewCanvas.Children[i] as LWCamControl).Wheel -= new LWCamControl.WheelEventHandler(View_Wheel);
                        (ViewCanvas.Children[i] as LWCamControl).MainCamera -= new LWCamControl.MainCameraEventHandler(View_MainCamera);
                        (ViewCanvas.Children[i] as LWCamControl).Cam2DImage.Source = null;

                        // just in case
                        if ((ViewCanvas.Children[i] as LWCamControl).Mjpeg != null)
                        {
                            // stop MJPEG client
                            (ViewCanvas.Children[i] as LWCamControl).Mjpeg.ShutDown = true;
                            (ViewCanvas.Children[i] as LWCamControl).Mjpeg = null;
                        }
                        (ViewCanvas.Children[i] as LWCamControl).Dispose();
                    }
            // Clearing only after the loop keeps indexes stable while iterating; it also removes
            // any children that are not LWCamControl.
            if (ViewCanvas != null) 
                ViewCanvas.Children.Clear();
        }

        private void SaveViews()
        {
            Viewlist.View lView;

            // A null Tag becomes -1 so the int casts below don't throw, and -1 means no view is
            // rebuilt.
            if (ViewCanvas.Tag == null)
                ViewCanvas.Tag = -1;

            // The inner if has no braces and belongs to this one. Outside View mode, with no
            // views, or with a negative Tag, the existing Views list is only written to file
            // unchanged.
            if (Views.Views.Count > 0 && Mode == ApplicationMode.View)
                // viewmode views only
                if ((int)ViewCanvas.Tag >= 0)
                {
                    // lView is the stored view object itself, so clearing its items edits the list
                    // entry directly.
                    lView = Views.Views[(int)ViewCanvas.Tag]; // might be views count+1
                    lView.ViewItems.Clear();

                    for (int i = 0; i < ViewCanvas.Children.Count; i++)
                    {
                        (ViewCanvas.Children[i] as LWCamControl).IsModified = false;
                        LWCamControl lCam = (ViewCanvas.Children[i] as LWCamControl);

                        // Only controls with an MJPEG client become view items.
                        if (lCam.Mjpeg != null)
                        {
                            Viewlist.ViewItem lViewItem = new Viewlist.ViewItem();
                            lViewItem.Camera = lCam.Mjpeg.Camera.Name;
                            // Position and size are truncated to int.
                            lViewItem.Left = (int)lCam.Left;
                            lViewItem.Top = (int)lCam.Top;
                            lViewItem.Width = (int)lCam.Resizer.Width;
                            lViewItem.Height = (int)lCam.Resizer.Height;
                            lViewItem.Stretchmode = (int)lCam.Stretchmode;

                            if (lCam.IsMainCamera)
                                lViewItem.Itemtype = Viewlist.Itemtypes.CameraMain;
                            else
                                lViewItem.Itemtype = Viewlist.Itemtypes.Camera;

                            // Ratios relative to the canvas: an int divided by the double canvas
                            // size gives a fraction, e.g. Left 200 on a canvas 800 wide gives
                            // rLeft 0.25.
                            lViewItem.rHeight = lViewItem.Height / ViewCanvas.Height;
                            lViewItem.rLeft = lViewItem.Left / ViewCanvas.Width;
                            lViewItem.rTop = lViewItem.Top / ViewCanvas.Height;
                            lViewItem.rWidth = lViewItem.Width / ViewCanvas.Width;
                            
                            lViewItem.Domain = lCam.wc.Host;
                            lView.ViewItems.Add(lViewItem);
                        }
                    }

                    // remove old and replace with new
                    Views.Views.RemoveAt((int)ViewCanvas.Tag);
                    // Remove and insert at the same index put the same object back, so the list
                    // order is unchanged.
                    Views.Views.Insert((int)ViewCanvas.Tag, lView);
                }

                
            // Overwrites views.xml under AppDataPath with the whole Views list. Any failure,
            // including serializer construction, shows the error text and then the path in two
            // message boxes.
            try
            {
                    XmlSerializer s = new XmlSerializer(typeof(Viewlist));
                    using (TextWriter w = new StreamWriter(AppDataPath + @"\views.xml"))
                    {
                        s.Serialize(w, Views);
                        w.Close();
                    }
            }
            catch (Exception)
            {
                MessageBox.Show(torlaNia.Properties.Resources.ViewSaveError, "Error");
                MessageBox.Show(AppDataPath, "Error");
            }
        } 

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Acts only when dates were added. ActiveCamera is used without a null check.
        /// </summary>
        private void RecordingMonthCalendar_DateSelectionChanged(object sender, DateSelectionChangedEventArgs e)
        {
            if(e.AddedDates.Count > 0)
            {
                // init recording pane
                ResetRecordingPanel();

                RecDay = RecordingMonthCalendar.SelectedDate.Value;

                
                // Scenes are refreshed only for a day the recording already knows; otherwise the
                // panel stays reset.
                if (ActiveCamera.Recording.FindRecordDay(RecDay) != null)
                    ActiveCamera.Recording.RefreshScenesOfDay(RecDay);
            }
        }

        private void QuitButton_Click(object sender, RoutedEventArgs e)
        {
            // Ends the application directly; nothing is saved in this handler.
            Application.Current.Shutdown();            
        }

        private void Quit()
        {
            // LastActiveHost is written only in Live mode with an active camera. In View mode it
            // keeps its previous value.
            if (Mode == ApplicationMode.Live)
                if (ActiveCamera != null)
                {
                    Properties.Settings.Default.LastActiveMode = ApplicationMode.Live.ToString();
                    Properties.Settings.Default.LastActiveName = ActiveCamera.Name;                 
                    Properties.Settings.Default.LastActiveHost = ActiveCamera.Recording.WebClient.Host;
                }
            if (Mode == ApplicationMode.View)
                if (ViewsListView.SelectedItem != null)
                {
                    Properties.Settings.Default.LastActiveMode = ApplicationMode.View.ToString();
                    // The selected item is cast to ListViewItem, and its content text is used as
                    // the view's name.
                    Properties.Settings.Default.LastActiveName = (ViewsListView.SelectedItem as ListViewItem).Content.ToString();
                }

            

            // window placement                                            
            Properties.Settings.Default.WindowLeft = Window.Left;
            // Position is always stored. Size is stored only when not maximized, so the last
            // normal size survives a maximized exit.
            Properties.Settings.Default.WindowTop = Window.Top;
            if (Window.WindowState != WindowState.Maximized)
            {
                Properties.Settings.Default.WindowWidth = Window.Width;
                Properties.Settings.Default.WindowHeight = Window.Height;
            }
            // grid layout
            SaveGridLayout();
      
            // stop log mjpeg client
            if (Cam.Mjpeg != null)
            {
                // The flag tells the client to stop; the reference is dropped afterwards.
                Cam.Mjpeg.ShutDown = true;
                Cam.Mjpeg = null;
            }

            // stop active mjpeg clients
            ClearViewCanvasMjpegs();

            try
            {
            }
            finally
            {
                // Runs last, after settings are saved and all MJPEG clients are stopped.
                Disconnect();
            }
        }

        // saving grid layout
        private void SaveGridLayout()
        {
            // Stores each track as a fraction of the grid size minus 23. Column example: width
            // 1023 and column 250 give 0.9*250/1000 = 0.225. Values of 1 or less, such as 1*, are
            // skipped and keep their old setting.
            if (WindowState != WindowState.Maximized)
            {
                // column spans
                if (LayoutRoot.ColumnDefinitions[0].Width.Value > 1)
                    Properties.Settings.Default.Col1Width = 0.9 / ((LayoutRoot.RenderSize.Width - 23) / LayoutRoot.ColumnDefinitions[0].Width.Value);

                if (LayoutRoot.ColumnDefinitions[1].Width.Value > 1)
                    Properties.Settings.Default.Col2Width = 0.9 / ((LayoutRoot.RenderSize.Width - 23) / LayoutRoot.ColumnDefinitions[1].Width.Value);
                // row spans
                if (LayoutRoot.RowDefinitions[0].Height.Value > 1)
                    Properties.Settings.Default.Row1Height = 1.0 / ((LayoutRoot.RenderSize.Height - 23) / LayoutRoot.RowDefinitions[0].Height.Value);

                if (LayoutRoot.RowDefinitions[1].Height.Value > 1)
                    Properties.Settings.Default.Row2Height = 1.0 / ((LayoutRoot.RenderSize.Height - 23) / LayoutRoot.RowDefinitions[1].Height.Value);

                // The third row uses the full height with factor 1.0, without subtracting 23.
                if (LayoutRoot.RowDefinitions[2].Height.Value > 1)
                    Properties.Settings.Default.Row3Height = 1.0 / ((LayoutRoot.RenderSize.Height) / LayoutRoot.RowDefinitions[2].Height.Value);
            }
            else
            {
                // When maximized, only the third row is stored, and as its raw value rather than a
                // ratio.
                Properties.Settings.Default.Row3Height = LayoutRoot.RowDefinitions[2].Height.Value;
            }                                         
            // This Save also persists the values Quit set before calling here.
            Properties.Settings.Default.Save();
        }


        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the settings grid and hides the thumbnails and splitter before starting the
            // BeginSettings storyboard. FindResource throws if that resource is missing.
            SettingsGrid.Visibility = Visibility.Visible;
            ThumbScrollViewer.Visibility = Visibility.Hidden;
            VertSplitter.Visibility = Visibility.Hidden;

            this.BeginStoryboard((Storyboard)this.FindResource("BeginSettings"));   
        }
    }
}
