/*
 * Dispatches the recording bar's button events for this camera view and lets the user drag the
 * view in edit mode. Playback has two sources: when scene is null, frames come from an MJpeg
 * stream, and every restart or seek shuts down the current stream and builds a replacement with
 * the same settings but a new start position; when scene is set, frames come from it directly,
 * advanced by NextJpegTimer or decoded and drawn one at a time. Scene changes either raise
 * OnPrevNextScene for listeners or switch to NextSceneFile or PreviousSceneFile.
 * RecordingControl.ProgressValue is the shared frame position that each branch reads or sets.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.IO;
using System.Windows.Threading;
using System.Windows.Input;
using go1984Mobile;
using System.Net;
using System.Windows.Controls.Primitives;
using Kent.Boogaart.Windows.Controls;
using System.Windows.Media.Animation;
using torlaNia.Properties;
using System.Windows.Interop;
using LorsaLor;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for LWCamControl.xaml
    /// </summary>
    public partial class LWCamControl : UserControl, IDisposable 
    {

        private void RecordingControl_CallbackClick(object sender, lwRecordingControls.RecordingControlEventArgs e)
        {
            _animate = false; // stop animation when clicked.

            switch (e.Event)
            {
            case lwRecordingControls.Event.PlayButton:

                     if(_mjpeg != null)
                    {
                        _mjpeg.ShutDown = true;
                    }

                // Play at the end of a recording restarts from the beginning: with ProgressMax 50
                // and ProgressValue 50, playback starts at 0.
                if(RecordingControl.ProgressValue == RecordingControl.ProgressMax)
                    RecordingControl.ProgressValue = 0;
                if(scene==null)
                    {
                        // The replacement copies every setting from the old stream and starts at
                        // the current position. It is built before the Mjpeg property is
                        // reassigned, so those values are read while the old stream is still
                        // referenced. The boolean is false here, while the step buttons pass
                        // !IsPlaying.
                        MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient,_mjpeg.Camera,_mjpeg.Width,_mjpeg.Height,_mjpeg.CompressionLevel,_mjpeg.SceneFile, RecordingControl.ProgressValue,false,_mjpeg.SyncMaxCount,_mjpeg.SyncTimeout,_mjpeg.PlayFactor );
                        Mjpeg = null;
                        Mjpeg = newMjpeg;
                    }
                else
                    {
                        // With a loaded scene, playing only resumes the timer that steps through
                        // its frames. No stream is rebuilt.
                        NextJpegTimer.Start();
                    }
                RecordingControl.IsPlaying = true;

                break;

            case lwRecordingControls.Event.NextSceneButton:
                    // With a scene and a handler set, choosing the scene is left to OnPrevNextScene's
                    // listeners. Otherwise the stream switches to the adjacent scene file and
                    // plays it from position 1.
                    if (scene != null && prevNextSceneEventHandler != null)
                    {
                        PrevNextSceneEventArgs args = new PrevNextSceneEventArgs();
                        args.Scenedirection = SceneDirection.Next;
                        OnPrevNextScene(args);
                    }
                    else if (NextSceneFile != null)
                    //go to next scene of the same type ...
                    {
                        if (_mjpeg != null)
                            Mjpeg.ShutDown = true;

                        // A new scene file always starts at position 1, not at the current
                        // progress.
                        MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient, _mjpeg.Camera, _mjpeg.Width, _mjpeg.Height,_mjpeg.CompressionLevel, NextSceneFile, 1, false, _mjpeg.SyncMaxCount, _mjpeg.SyncTimeout, _mjpeg.PlayFactor);
                        Mjpeg = null;
                        Mjpeg = newMjpeg;

                        RecordingControl.IsPlaying = true;
                    }
                break;

            case lwRecordingControls.Event.PreviousSceneButton:
                    if (scene != null && prevNextSceneEventHandler != null)
                    {
                        PrevNextSceneEventArgs args = new PrevNextSceneEventArgs();
                        args.Scenedirection = SceneDirection.Previous;
                        OnPrevNextScene(args);
                    }
                    else if (PreviousSceneFile != null)
                    //go to previous scene of the same type ...
                    {
                        if (_mjpeg != null)
                            Mjpeg.ShutDown = true;

                        MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient, _mjpeg.Camera, _mjpeg.Width, _mjpeg.Height, _mjpeg.CompressionLevel, PreviousSceneFile, 1, false, _mjpeg.SyncMaxCount, _mjpeg.SyncTimeout, _mjpeg.PlayFactor);
                        Mjpeg = null;
                        Mjpeg = newMjpeg;

                        RecordingControl.IsPlaying = true;
                    }
                break;

            case lwRecordingControls.Event.PauseButton:
                    // Pausing clears the playing flag and shuts down any running stream. In scene
                    // mode it also halts the frame timer.
                    RecordingControl.IsPlaying = false;

                     if(_mjpeg != null)
                    {
                        _mjpeg.ShutDown = true;
                    }

                if(scene!=null){

                        NextJpegTimer.Stop();
                    }
                break;

            case lwRecordingControls.Event.PreviousButton:
                if(scene==null)
                    {
                         Mjpeg.ShutDown = true;
                         // In stream mode the restart point is two frames back, clamped at 0:
                         // ProgressValue 10 starts at 8, and ProgressValue 1 starts at 0. The
                         // paused state carries over through !IsPlaying.
                         MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient, _mjpeg.Camera, _mjpeg.Width, _mjpeg.Height, _mjpeg.CompressionLevel, _mjpeg.SceneFile, Math.Max(0, RecordingControl.ProgressValue - 2), !RecordingControl.IsPlaying, _mjpeg.SyncMaxCount, _mjpeg.SyncTimeout, _mjpeg.PlayFactor);
                         Mjpeg = null;
                         Mjpeg = newMjpeg;
                    }
                else
                    {
                         // In scene mode the step is one frame back, clamped to the first frame:
                         // ProgressValue 0 gives -1, which becomes 0.
                         int previousjpeg = RecordingControl.ProgressValue - 1;
                    if(previousjpeg < 0)
                        {
                         previousjpeg = 0;
                        }
                    // The frame is read into a GoJpeg and measured. It is decompressed before the
                    // event args are built, and those args pass the bitmapBytes field to
                    // DrawImage. The stream is disposed only after the draw.
                    using (MemoryStream jpegStream = scene.GetJpg(previousjpeg))
                    {
                            GoJpeg jpeg = new GoJpeg(string.Empty);
                            jpeg.LoadFromStream(jpegStream);
                            int width, height;
                            GetImageSize(jpeg.JpegBytes, out width, out height);
                            IJLDecompress(jpeg.JpegBytes);
                            DrawImage(new MJpeg.NewImageEventArgs(null, jpeg, bitmapBytes, previousjpeg, scene.Count, Properties.Resources.ResourceNames.SceneTimeStamp, Properties.Resources.ResourceNames.SystemTimeStamp, width, height));
                    }
                    }
                break;
               
            case lwRecordingControls.Event.NextButton:
                if(scene!=null)
                    {
                         // The step forward is clamped to the last index: with scene.Count 20,
                         // ProgressValue 19 gives 20, which becomes 19.
                         int nextjpeg = RecordingControl.ProgressValue +1;
                    if(nextjpeg >= scene.Count )
                        {
                         nextjpeg = scene.Count - 1;
                        }
                    using (MemoryStream jpegStream = scene.GetJpg(nextjpeg))
                    {
                            GoJpeg jpeg = new GoJpeg(string.Empty);
                            jpeg.LoadFromStream(jpegStream);
                            int width, height;
                            GetImageSize(jpeg.JpegBytes, out width, out height);
                            IJLDecompress(jpeg.JpegBytes);
                            // Same decode and draw as the previous-frame branch.
                            DrawImage(new MJpeg.NewImageEventArgs(null, jpeg, bitmapBytes, nextjpeg, scene.Count, Properties.Resources.ResourceNames.SceneTimeStamp, Properties.Resources.ResourceNames.SystemTimeStamp, width, height));
                    }
                    }
                else
                    {
                         Mjpeg.ShutDown = true;
                         // In stream mode Next restarts at the current ProgressValue itself,
                         // capped at ProgressMax - 1. With ProgressMax 50, ProgressValue 49 stays
                         // 49.
                         MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient, _mjpeg.Camera, _mjpeg.Width, _mjpeg.Height, _mjpeg.CompressionLevel, _mjpeg.SceneFile, Math.Min(RecordingControl.ProgressValue, RecordingControl.ProgressMax - 1), !RecordingControl.IsPlaying, _mjpeg.SyncMaxCount, _mjpeg.SyncTimeout, _mjpeg.PlayFactor);
                         Mjpeg = null;
                         Mjpeg = newMjpeg;
                    }
                break;

            case lwRecordingControls.Event.ProgressBar:
                   if(scene==null)
                    {            
                         Mjpeg.ShutDown = true;
                         // Seeking a stream restarts it at the clicked frame, capped at the last
                         // index. With ProgressMax 50, a SelectedImage of 55 starts at 49.
                         MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient, _mjpeg.Camera, _mjpeg.Width, _mjpeg.Height, _mjpeg.CompressionLevel, _mjpeg.SceneFile, Math.Min(e.SelectedImage, RecordingControl.ProgressMax - 1), !RecordingControl.IsPlaying, _mjpeg.SyncMaxCount, _mjpeg.SyncTimeout, _mjpeg.PlayFactor);             
                         Mjpeg = null;
                         Mjpeg = newMjpeg;
                    }
                   else
                    {
                         // In scene mode the progress is set first, and DrawImageFromLocalScene
                         // then draws the frame at that capped position.
                         RecordingControl.ProgressValue = Math.Min(e.SelectedImage, RecordingControl.ProgressMax-1);
                        DrawImageFromLocalScene(RecordingControl.ProgressValue);
                    }
                break;

            case lwRecordingControls.Event.AutoPlayNextScene:
                    // The setting is toggled and saved at once, so the choice persists across
                    // runs.
                    Settings.Default.AutoPlayNextScene = !Settings.Default.AutoPlayNextScene;
                    Settings.Default.Save();
                break;

            case lwRecordingControls.Event.EndOfScene:

                    // Reaching the end of a stream moves to NextSceneFile only when auto-play is
                    // on and a next file exists. Otherwise playback just stops.
                    if (scene == null)
                    {
                        if (Settings.Default.AutoPlayNextScene == true && NextSceneFile != null)
                        {
                            if (_mjpeg != null)
                                _mjpeg.ShutDown = true;

                            MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient, _mjpeg.Camera, _mjpeg.Width, _mjpeg.Height, _mjpeg.CompressionLevel, NextSceneFile, 1, false, _mjpeg.SyncMaxCount, _mjpeg.SyncTimeout, _mjpeg.PlayFactor);
                            Mjpeg = null;
                            Mjpeg = newMjpeg;
                            RecordingControl.IsPlaying = true;

                        }
                    }
                    else
                        if (prevNextSceneEventHandler != null && Settings.Default.AutoPlayNextScene == true)
                        {
                            PrevNextSceneEventArgs args = new PrevNextSceneEventArgs();
                            args.Scenedirection = SceneDirection.Next;
                            Animate = false;
                            OnPrevNextScene(args);
                        }

                    break;

                case lwRecordingControls.Event.PlayFactor:

                   // Any running stream is stopped, even in scene mode. In that mode nothing else
                   // happens, so the new factor is not applied there.
                   if(_mjpeg != null)
                    {
                        _mjpeg.ShutDown = true;
                    }

                   if(scene == null)
                    {
                        // Stream mode restarts at e.SelectedImage with e.PlayFactor in place of
                        // the old factor, always unpaused.
                        MJpeg newMjpeg = new MJpeg(_mjpeg.WebClient, _mjpeg.Camera, _mjpeg.Width, _mjpeg.Height, _mjpeg.CompressionLevel,_mjpeg.SceneFile, e.SelectedImage, false , _mjpeg.SyncMaxCount, _mjpeg.SyncTimeout, e.PlayFactor);             
                        Mjpeg = null;
                        Mjpeg = newMjpeg;
                    }       
                break;

            case lwRecordingControls.Event.JPEGExport:

                saveJPegToDisk();

                break;
               
            case lwRecordingControls.Event.AVIExport:

                saveAVIToDisk();

                break;
            }
        }

        void WushStoryBoard_Completed(object sender, EventArgs e)
        {

        }


        void UserControl_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Mouse moves with Control held are ignored here.
            if (Keyboard.Modifiers == ModifierKeys.Control)
                return;

            // A drag needs the left button down and a recorded press position. A zero on either
            // axis of oldMousePosition counts as no recorded press, so no drag happens.
            if (e.LeftButton == MouseButtonState.Pressed && oldMousePosition.X != 0 && oldMousePosition.Y != 0)
            {
                // While the resizer is dragging, or in Default edit mode, the view stays put.
                if (Resizer.IsDragging || Window1.Mode == EditMode.Default)
                    return;

                // drag the whole thing
                Double DiffX = oldMousePosition.X - e.GetPosition(this).X;
                // The offset is measured from the recorded press point, and the new position is
                // taken from CamposLeft and CamposTop, not from the current Left and Top. With
                // CamposLeft 100, old X 30 and current X 40, DiffX is -10, so Left becomes 110.
                Double DiffY = oldMousePosition.Y - e.GetPosition(this).Y;

                Left = (CamposLeft) - DiffX;
                Top = (CamposTop) - DiffY;

                // Moving marks the layout as changed.
                IsModified = true;

                // The label shows the new position and the resizer's current size, truncated to
                // integers.
                CoordLabel.Content = torlaNia.Properties.Resources.X + ": " + ((int)Left).ToString()
                    + " " + torlaNia.Properties.Resources.Y + ": " + ((int)Top).ToString()
                    + " " + torlaNia.Properties.Resources.Width + ": " + ((int)Resizer.Width).ToString()
                    + " " + torlaNia.Properties.Resources.Height + ": " + ((int)Resizer.Height).ToString();

                CoordDockPanel.Visibility = Visibility.Visible;
            }
        }

    }
}
