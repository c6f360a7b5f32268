/*
 * Switches the main camera view to a chosen camera of a web client, either as a live stream or as
 * playback of a recorded scene, and drives the recording browser that follows. SwichToCam resolves
 * the camera, hooks or refreshes its day list, syncs the host, camera and view list selections,
 * stops the old stream and attaches a new MJpeg to Cam. When the day list arrives, the calendar is
 * marked on the dispatcher and scenes are requested; the scene-list handler then fills thumbnails
 * and, in recording mode, the first recording page. ResetRecordingPanel and the next-arrow handler
 * keep RecordingPage, the WrapPanel pages and Zap.CurrentItemIndex in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Runtime.InteropServices;

using go1984Mobile;	//go1984
using static go1984Mobile.Recording;
using Microsoft.Samples.KMoore.WPFSamples.DateControls;



namespace torlaNia
{
    /// <summary>
    /// Da Menu und die MainView Fenster
    /// </summary>
    public partial class Window1 : System.Windows.Window
    {
        /// <summary>
        /// Erkennt die Kamera anhand des Namens und sorgt fuer die Uebergaenge beim Blaettern im Camview
        /// wenn der Stream neu gestartet werden muss weil das Profil (Szene/Thumb) sich aendert
        /// </summary>
        /// <param name="wc">reference to the WebClient containing the camera</param>
        /// <param name="Camname">Name of the selected Camera</param>
        private void SwichToCam(WebClient wc, string Camname, string sceneFilename)
        {
            // Placeholder only; both branches further down overwrite it from the host's settings.
            int quality = 100;
            // recordday is cleared here, and the next-arrow handler reads recordday.SceneList, so
            // it must be set again before paging.
            recordday = null;
            setButtons();

            // Any exception is written to the log and swallowed, so the switch can stop part way
            // with lists or streams already changed.
            try
            {
                // ActiveCamera is shared with the day-list and scene-list handlers below, which
                // read it when their events fire.
                ActiveCamera = wc.FindCamera(Camname);

                if (bNeedWindowInit)
                    InitWindow();

                // Handlers are only attached on requests for this camera before its day list has
                // arrived, once each, as an earlier request's are removed first; afterwards
                // RefreshDayList is called instead.
                if (!ActiveCamera.Recording.DayListReceived)
                {
                    ActiveCamera.Recording.DayListReceivedEvent -= new System.EventHandler(Recording_DayListReceivedEvent);
                    ActiveCamera.Recording.SceneListReceivedEvent -= new EventHandler<SceneListReceivedEventArgs>(Recording_SceneListReceivedEvent);
                    ActiveCamera.Recording.DayListReceivedEvent += new System.EventHandler(Recording_DayListReceivedEvent);
                    ActiveCamera.Recording.SceneListReceivedEvent += new EventHandler<SceneListReceivedEventArgs>(Recording_SceneListReceivedEvent);
                    ActiveCamera.Recording.RequestDayList();
                }
                else
                {
                    ActiveCamera.Recording.RefreshDayList();
                }

                // Every host item is compared with the Guid of the host whose domain matches
                // wc.Host; matching items are selected and all others deselected.
                int i = 0;
                while (i < HostsListView.Items.Count)
                {
                    lwListViewItem li = HostsListView.Items[i] as lwListViewItem;
                    if (li.Guid == Hosts.Hosts[Hosts.FindHostbyDomain(wc.Host)].Guid)
                    {
                        li.IsSelected = true;
                    }
                    else
                    {
                        li.IsSelected = false;
                    }
                    i++;
                }

                // The camera and IO lists are rebuilt before the camera list is searched for the
                // active camera.
                UpdateCameraListView();
                UpdateIOListView();

                // Kamera in der Kameraliste finden und highlighten
                i = 0;
                // Only the first item whose text equals the camera name is selected and scrolled
                // into view; the loop stops there and deselects nothing.
                while (i < CameraListView.Items.Count)
                {
                    ListViewItem lvi = CameraListView.Items[i] as ListViewItem;
                    if ((string)lvi.Content == ActiveCamera.Name)
                    {
                        lvi.IsSelected = true;
                        CameraListView.ScrollIntoView(lvi);
                        break;
                    }
                    i++;
                }

                // In live mode the previous stream is flagged to shut down and detached before the
                // new one is created.
                if (Mode == ApplicationMode.Live)
                {
                    if (Cam.Mjpeg != null)
                    {
                        Cam.Mjpeg.ShutDown = true;
                        Cam.Mjpeg = null;
                    }
                }
                wc.ClearMJpegs();

                // ViewListe zuruecksetzen
                i = 0;
                while (i < ViewsListView.Items.Count)
                {
                    (ViewsListView.Items[i] as ListViewItem).IsSelected = false;
                    i++;
                }

                // A scene file name means recorded playback, so the host's recording quality is
                // used; without one the live quality applies.
                if (sceneFilename != null)
                {
                    quality = Hosts.Hosts[Hosts.FindHostbyDomain(ActiveCamera.Recording.WebClient.Host)].RecordingQuality;
                }
                else
                {
                    quality = Hosts.Hosts[Hosts.FindHostbyDomain(ActiveCamera.Recording.WebClient.Host)].LiveQuality;
                }

                MJpeg mjpeg = null;
                // Only one dimension is passed as non-zero: for an 800x600 Cam, Height < Width
                // gives SizeX 0 and SizeY 600; for 600x800 it gives SizeX 600 and SizeY 0.
                double SizeX = Cam.Width;
                double SizeY = 0;

                if (Cam.Height < Cam.Width)
                {
                    SizeX = 0;
                    SizeY = Cam.Height;
                }

                if (quality < 100)
                {
                    mjpeg = new go1984Mobile.MJpeg(wc, ActiveCamera, (int)SizeX, (int)SizeY, quality, sceneFilename, 0, false, ACKCount, ACKTimeOut, Cam.RecordingControl.PlaySpeed);
                }
                else
                {
                    mjpeg = new go1984Mobile.MJpeg(wc, ActiveCamera, (int)SizeX, (int)SizeY, quality, sceneFilename, 0, false, ACKCount, ACKTimeOut, Cam.RecordingControl.PlaySpeed);
                }

                Cam.Animate = false;
                Cam.wc = wc;
                Cam.Mjpeg = mjpeg;

                // Removing the RightOut storyboard from Cam stops it and drops its animated
                // values, so the view returns to its base property values.
                Storyboard sb = (Storyboard)Cam.FindResource("RightOut");
                sb.Remove(Cam);

                // IsRec follows whether a scene file was given; the thumbnail scroller is reset to
                // the top only for live view.
                if (sceneFilename != null)
                {
                    Cam.IsRec = true;
                }
                else
                {
                    Cam.IsRec = false;
                    ThumbScrollViewer.ScrollToTop();
                }

                // The PTZ mouse cursor is shown only for a PTZ camera in live view; recorded
                // playback always gets the arrow.
                if (ActiveCamera.IsPtz && !Cam.IsRec)
                {
                    Cam.Cursor = MouseCtrl;
                }
                else
                {
                    Cam.Cursor = Cursors.Arrow;
                }

                // In recording mode the stream just created is flagged to shut down at once, the
                // client's streams are cleared and the recording pages start over.
                if (Mode == ApplicationMode.Recording)
                {
                    Cam.Mjpeg.ShutDown = true;
                    wc.ClearMJpegs();
                    ResetRecordingPanel();
                }

                // In view mode the new stream is also shut down and Cam is hidden.
                if (Mode == ApplicationMode.View)
                {
                    if (Cam.Mjpeg != null)
                    {
                        Cam.Mjpeg.ShutDown = true;
                        Cam.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Writeln(ex);
            }
        }


        /// <summary>
        /// Dispatcher.Invoke runs both updates synchronously on the UI thread at SystemIdle
        /// priority; thumbnails are set only once the day's scenes have arrived, and the first
        /// recording page is refilled only in recording mode.
        /// </summary>
        void Recording_SceneListReceivedEvent(object sender, SceneListReceivedEventArgs e)
        {
            if (e.RecordDay.ScenesReceived)
                Dispatcher.Invoke(DispatcherPriority.SystemIdle, new delSet_Thumb(Set_Thumbs), e.RecordDay);
            if (Mode == ApplicationMode.Recording)
                Dispatcher.Invoke(DispatcherPriority.SystemIdle, new delUpdateRecordingPanel(UpdateRecordingPanel), RecordingFirstPage);
        }

        void Recording_DayListReceivedEvent(object sender, EventArgs e)
        {
            // A camera without recordings has an empty DayList and no scenes to request.
            if (!ActiveCamera.Recording.DayListReceived || ActiveCamera.Recording.DayList.Count == 0)
                return;

            // Outside recording mode the last entry's scenes are requested.
            string year = ActiveCamera.Recording.DayList[ActiveCamera.Recording.DayList.Count - 1].Day.Substring(0, 4);
            string month = ActiveCamera.Recording.DayList[ActiveCamera.Recording.DayList.Count - 1].Day.Substring(4, 2);
            // Characters 4–5 go into DateTime's month parameter and 6–7 into its day parameter, so
            // a Day of "20240315" gives 15 March 2024.
            string day = ActiveCamera.Recording.DayList[ActiveCamera.Recording.DayList.Count - 1].Day.Substring(6, 2);
            // The day is built at midnight; Day is read as a year, month and day string, as in
            // RefreshCalendar.
            DateTime dt = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), 0, 0, 0, 0);			// last day in list

            // The calendar is refreshed on the UI thread before the scene request below is sent.
            Dispatcher.Invoke(DispatcherPriority.SystemIdle, new del_RefreshCalendar(RefreshCalendar));

            // In recording mode the scenes of RecDay are requested instead of the last listed day.
            if (Mode == ApplicationMode.Recording)
                ActiveCamera.Recording.RequestScenesOfDay(RecDay);
            else
                ActiveCamera.Recording.RequestScenesOfDay(dt);
        }
        /// <summary>
        /// First makes every visible day unselectable, then re-enables each listed day that has a
        /// container in the calendar; days outside the shown range get a null container and are
        /// skipped.
        /// </summary>
        private void RefreshCalendar()
        {
            foreach (CalendarDate cd in this.RecordingMonthCalendar.VisibleDays)
                cd.IsSelectable = false;

            for (int i = 0; i < ActiveCamera.Recording.DayList.Count; i++)
            {
                string year = ActiveCamera.Recording.DayList[i].Day.Substring(0, 4);
                string month = ActiveCamera.Recording.DayList[i].Day.Substring(4, 2);
                string day = ActiveCamera.Recording.DayList[i].Day.Substring(6, 2);

                DateTime d = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), 0, 0, 0, 0);

                MonthCalendarItem container = RecordingMonthCalendar.GetContainerFromDate(d);
                if (container != null)
                {
                    (container.Content as CalendarDate).IsSelectable = true;
                }
            }
        }

        private void ResetRecordingPanel()
        {
            RecordingsZapPanel.Children.Clear();
            RecordingFirstPage.Children.Clear();

            // RecordingFirstPage is re-added as the first page, and both arrows stay off until paging code
            // enables them.
            RecordingsZapPanel.Children.Add(RecordingFirstPage);

            // The page counter and Zap's item index both go back to 0 so they match the single
            // first page.
            RecordingPage = 0;
            RecordingPreviouslwArrowButton.IsEnabled = false;
            RecordingNextlwArrowButton.IsEnabled = false;
            Zap.CurrentItemIndex = 0;
            Zap.InvalidateVisual();
        }

        /// <summary>
        /// Moves one page forward: the previous arrow is enabled, thumbnails in all existing pages
        /// are counted, the next arrow stays on while scenes remain unshown or a later page exists,
        /// and a new page is added when the counter passes the last one.
        /// </summary>
        private void RecordingNextlwArrowButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int sceneTotal = 0;
            int page = 0;

            RecordingPage++;
            RecordingPreviouslwArrowButton.IsEnabled = true;
            ClearThumbImageBorder();
            Zap.CurrentItemIndex++;
            while (page < RecordingsZapPanel.Children.Count)
            {
                // Each child of RecordingsZapPanel is a page WrapPanel, so this sums the
                // thumbnails shown so far.
                sceneTotal += (RecordingsZapPanel.Children[page] as WrapPanel).Children.Count;
                page++;
            }

            // Example: pages of 12 and 12 give 24; with 30 scenes and RecordingPage now 1, 24 < 30
            // keeps the arrow on, and 2 pages is not below 2, so no page is added.
            if (sceneTotal < recordday.SceneList.Count || RecordingsZapPanel.Children.Count > RecordingPage + 1)
            {
                RecordingNextlwArrowButton.IsEnabled = true;
            }
            else
            {
                RecordingNextlwArrowButton.IsEnabled = false;
            }

            // The count is taken before the new page is filled, so the arrow state reflects only
            // earlier pages.
            if (RecordingsZapPanel.Children.Count < RecordingPage + 1)
            {
                WrapPanel wp = new WrapPanel();
                wp.Margin = new Thickness(5, 0, 5, 0);

                RecordingsZapPanel.Children.Add(wp);
                // UpdateLayout forces a layout pass so the new page is measured and arranged
                // before UpdateRecordingPanel fills it.
                RecordingsZapPanel.UpdateLayout();
                UpdateRecordingPanel(wp);
            }
        }
    }//Ende der Klasse Window1
}//Ende Namensraum torlaNia
